using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;

namespace Dundas.Olap.Data
{
	#region MeasureCollection Class

	/// <summary>
	/// Contains a collection of measures.
	/// </summary>
	[Serializable]
	public class MeasureCollection : CollectionBase
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parentCubeDataSchema">Parent cube's data schema.</param>
		public MeasureCollection(
			 CubeDataSchema parentCubeDataSchema
			 )
		{
			this._parentCubeDataSchema = parentCubeDataSchema;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		private MeasureCollection()
		{
		}

		#endregion Constructor

		#region Private Variables

		private CubeDataSchema _parentCubeDataSchema;

		#endregion // Private Variables
		
		#region Properties

		/// <summary>
		/// Gets measure by index.
		/// </summary>
        [Description("Gets measure by index.")]
		public Measure this[int index]
		{
			get { return (Measure)List[index]; }
			set { List[index] = value; }
		}

		#endregion // Properties
		
		#region Methods

		/// <summary>
		/// Removes the measure from the collection.
		/// </summary>
		/// <param name="measure">Measure to remove.</param>
		public void Remove(Measure measure)
		{
			List.Remove(measure);
		}

		/// <summary>
		/// Adds measure to the collection.
		/// </summary>
		/// <param name="measure">Measure to add.</param>
		/// <returns>Integer index of the inserted measure.</returns>
		public int Add(Measure measure)
		{
			return List.Add(measure);
		}

		/// <summary>
		/// Insert's measure into the collection at the given index.
		/// </summary>
		/// <param name="index">Index in the list, at which to insert the measure.</param>
		/// <param name="measure">Measure to insert.</param>
		public void Insert(int index, Measure measure)
		{
			List.Insert(index, measure);
		}

		#endregion // Methods

		#region Other Methods

		/// <summary>
		/// Returns filtered and sorted copy of the measure collection.
		/// </summary>
		/// <param name="dataSchema">Cube data schema object.</param>
		/// <param name="memberSortOrder">Sorting order.</param>
		/// <returns>Filtered and sorted copy of the measure collection.</returns>
		public MeasureCollection GetFilteredAndSortedMeasureList(CubeDataSchema dataSchema, MemberSortOrder memberSortOrder)
		{
			MeasureCollection result = new MeasureCollection(dataSchema);

			foreach(Measure member in this.InnerList)
			{
				if(member.Visible)
					result.Add(member);
			}

			// Sort measures if needed
			result.Sort(memberSortOrder);

			return result;

		}

		/// <summary>
		/// Sorts the measure collection.
		/// </summary>
		/// <param name="sortOrder">Sort order</param>
		public void Sort(MemberSortOrder sortOrder)
		{
			if(sortOrder != MemberSortOrder.None)
				this.InnerList.Sort(new MemberSortComparer(sortOrder));
		}

		/// <summary>
		/// Returns the measure with the given name from the collection, if it exists.
		/// </summary>
		/// <param name="name">Required measure name.</param>
		/// <returns>Measure with the matching name or null.</returns>
		public Measure FindByName(string name)
		{
			foreach(Measure item in this.List)
			{
				if(item.Name == name)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Returns the measure with the given unique name from the collection, if it exists.
		/// </summary>
		/// <param name="uniqueName">Required measure unique name.</param>
		/// <returns>Measure with the matching unique name or null.</returns>
		public Measure FindByUniqueName(string uniqueName)
		{
			foreach(Measure item in this.List)
			{
				if(item.UniqueName == uniqueName)
					return item;
			}
			return null;
		}

		#endregion // Other Methods

		#region Protected Methods

        /// <summary>
        /// Method is called after the measure item is inserted into the inner list.
        /// </summary>
        /// <param name="index">Index at which the measure is inserted.</param>
        /// <param name="value">Measure item.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			this.SetParentMeasure(value, index);
		}

        /// <summary>
        /// Method is called after the measure inner list item is changed.
        /// </summary>
        /// <param name="index">Measure index.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			this.SetParentMeasure(newValue, index);
		}

		#endregion // Protected Methods

		#region Private Methods

        /// <summary>
        /// Sets the parent cube data schema for the measure that is inserted in collection.
        /// </summary>
        /// <param name="value">Measure value.</param>
        /// <param name="index">Measure index.</param>
		private void SetParentMeasure(object value, int index)
		{
			Measure measure = value as Measure;

			if(measure != null)
			{
				measure.ParentCubeDataSchema = this._parentCubeDataSchema;
			}
		}

		#endregion // Private Methods
	}

	#endregion // MeasureCollection Class
}
