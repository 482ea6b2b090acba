namespace Dundas.Olap.Data {
    using System;
    using System.ComponentModel;
    using System.Collections;

    /// <summary>
    /// Collection of <see cref="CubeInfo"/> objects.
    /// </summary>
    public class CubeInfoCollection : CollectionBase, IList, ICollection, IEnumerable {

        /// <summary>
        /// Accesses elements by index.
        /// </summary>
        [Description("Gets CubeInfo object using integer index.")]
        public CubeInfo this[int index] {
            get {
                return (CubeInfo)List[index];
            }
            set {
                List[index] = value;
            }
        }


        /// <summary>
        /// Removes specified <see cref="CubeInfo" /> object from collection.
        /// </summary>
        /// <param name="cubeInfo">CubeInfo object to remove.</param>
        public void Remove(CubeInfo cubeInfo) {
            List.Remove(cubeInfo);
        }


        /// <summary>
        /// Adds a <see cref="CubeInfo" /> to the collection.
        /// </summary>
        /// <param name="cubeInfo">CubeInfo object to add.</param>
        /// <returns>Index of newly added CubeInfo.</returns>
        public int Add(CubeInfo cubeInfo) {
            return List.Add(cubeInfo);
        }

        /// <summary>
        /// Inserts specified <see cref="CubeInfo" /> object at specified index.
        /// </summary>
        /// <param name="index">Index as integer.</param>
        /// <param name="cubeInfo">CubeInfo object to insert.</param>
        public void Insert(int index, CubeInfo cubeInfo) {
            List.Insert(index, cubeInfo);
        }

        /// <summary>
        /// Find CubeInfo by name.
        /// </summary>
        /// <returns>CubeInfo object or null if not found.</returns>
        public CubeInfo FindByName(string name) {
            foreach( CubeInfo cubeInfo in List ) {
                if( cubeInfo.Name == name ) {
                    return cubeInfo;
                }
            }
            return null;
        }

		/// <exclude/>
		public CubeInfoCollection() {
		}

		/// <exclude/>
		public void CopyTo(Array array, int index) {
			InnerList.CopyTo(array, index);
		}

		/// <exclude/>
		public bool Contains(object value) {
			return InnerList.Contains(value);
		}

		/// <exclude/>
		public int IndexOf(object value) {
			return InnerList.IndexOf(value);
		}
	}
}
