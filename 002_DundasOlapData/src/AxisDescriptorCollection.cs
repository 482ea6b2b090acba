namespace Dundas.Olap.Data
{
	using System;
	using System.Collections;
	
	/// <summary>
	/// Represents a collection of axis descriptors.
	/// </summary>
	public class AxisDescriptorCollection : CollectionBase
	{

		/// <summary>
		/// Axis descriptor collection indexer.
		/// </summary>
		[System.ComponentModel.Description("Member collection indexer.")]
		public AxisDescriptor this[int index]
		{
			get { return ((AxisDescriptor)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Removes the specified axis descriptor.
		/// </summary>
		public void Remove(AxisDescriptor axisDescriptor)
		{
			List.Remove(axisDescriptor);
		}

		/// <summary>
		/// Adds a new axis descriptor.
		/// </summary>
		/// <returns>Index of the new axis descriptor.</returns>
		public int Add(AxisDescriptor axisDescriptor)
		{
			return List.Add(axisDescriptor);
		}

		/// <summary>
		/// Inserts the specified axis descriptor at the specified index.
		/// </summary>
		public void Insert(int index, AxisDescriptor axisDescriptor)
		{
			List.Insert(index, axisDescriptor);
		}
	}
}
