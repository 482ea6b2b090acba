namespace Dundas.Olap.Data {
    using System;
    using System.ComponentModel;
    using System.Collections;

    /// <summary>
    /// Holds collection of <see cref="Dimension"/> objects.
    /// </summary>
    [Serializable]
    public class DimensionCollection : CollectionBase {
        /// <summary>Parent CubeDataSchema</summary>
        private CubeDataSchema _parentCubeDataSchema;

        /// <summary>
        /// Initializes new instance of DimensionCollection class.
        /// </summary>
        /// <param name="parentCubeDataSchema">Dimension collection parent.</param>
        public DimensionCollection(CubeDataSchema parentCubeDataSchema) {
            _parentCubeDataSchema = parentCubeDataSchema;
        }

        /// <summary>
        /// Empty constructor so that it can be serialized.
        /// </summary>
        private DimensionCollection() {
        }

        /// <summary>
        /// Accesses elements by index.
        /// </summary>
        [Description("Gets or sets a dimension by index.")]
        public Dimension this[int index] {
            get {
                return (Dimension)List[index];
            }
            set {
                List[index] = value;
            }
        }

        /// <summary>
        /// Remove the specified <see cref="Dimension" />
        /// from the collection.
        /// </summary>
        /// <param name="dimension">Dimension to be removed.</param>
        public void Remove(Dimension dimension) {
            List.Remove(dimension);
        }

        /// <summary>
        /// Add a specified <see cref="Dimension" />
        /// to the collection.
        /// </summary>
        /// <param name="dimension">Dimension to be added.</param>
        /// <returns>Index of newly added Dimension.</returns>
        public int Add(Dimension dimension) {
            return List.Add(dimension);
        }

        /// <summary>
        /// Insert specified <see cref="Dimension" />
        /// into the collection.
        /// </summary>
        /// <param name="index">Index as integer.</param>
        /// <param name="dimension">Dimension to be inserted.</param>
        public void Insert(int index, Dimension dimension) {
            List.Insert(index, dimension);
        }

        /// <summary>
        /// Find <see cref="Dimension" /> by name.
        /// </summary>
        /// <returns>Dimension object or null if not found.</returns>
        public Dimension FindByName(string name) {
            foreach (Dimension d in List) {
                if (d.Name == name) {
                    return d;
                }
            }
            return null;
        }

        /// <summary>
        /// Find <see cref="Dimension" /> by unique name.
        /// </summary>
        /// <returns>Dimension object or null if not found.</returns>
		public Dimension FindByUniqueName(string uniqueName)
		{
			foreach (Dimension d in List)
			{
				if (d.UniqueName == uniqueName)
				{
					return d;
				}
			}
			return null;
		}
        /// <summary>
        /// Handles insert operation of the Dimension collection.
        /// </summary>
        /// <param name="index">Index at which Dimension is inserted.</param>
        /// <param name="value">Dimension object.</param>
        protected override void OnInsertComplete(int index, object value) {
            updateItem(value, index);
        }

        /// <summary>
        /// Handles set operation of the Dimension collection.
        /// </summary>
        /// <param name="index">Index at which Dimension is set.</param>
        /// <param name="oldValue">Old Dimension object.</param>
        /// <param name="newValue">New Dimension object.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue) {
            updateItem(newValue, index);
        }

        /// <summary>
        /// Update Dimension with ParentCubeDataSchema.
        /// </summary>
        private void updateItem(object item, int index) {
            Dimension dimension = item as Dimension;
            if (dimension != null) {
                dimension.ParentCubeDataSchema = _parentCubeDataSchema;
            }
        }
    }
	
}
