namespace Dundas.Olap.Data
{
	using System;
	using System.Collections;

	/// <summary>
	/// Represents a collection of dimension descriptors.
	/// </summary>
	public class DimensionDescriptorCollection : CollectionBase
	{
		/// <summary>
		/// Dimension descriptor collection indexer.
		/// </summary>
		[System.ComponentModel.Description("Dimension descriptor collection indexer.")]
		public DimensionDescriptor this[int index]
		{
			get { return ((DimensionDescriptor)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Removes the specified dimension descriptor.
		/// </summary>
		public void Remove(DimensionDescriptor dimensionDescriptor)
		{
			List.Remove(dimensionDescriptor);
		}

		/// <summary>
		/// Adds a new dimension descriptor.
		/// </summary>
		/// <returns>Index of the new dimension descriptor.</returns>
		public int Add(DimensionDescriptor dimensionDescriptor)
		{
			return List.Add(dimensionDescriptor);
		}

		/// <summary>
		/// Inserts the specified dimension descriptor at the specified index.
		/// </summary>
		public void Insert(int index, DimensionDescriptor dimensionDescriptor)
		{
			List.Insert(index, dimensionDescriptor);
		}

		/// <summary>
		/// Returns the index of the specified dimension descriptor, or -1.
		/// </summary>
		public int IndexOf(DimensionDescriptor dimensionDescriptor)
		{
			return List.IndexOf(dimensionDescriptor);
		}

		/// <summary>
		/// Returns the first dimension descriptor which dimension name matches the specified one, or null.
		/// </summary>
		public DimensionDescriptor FindByName(string dimensionName)
		{
			foreach (DimensionDescriptor d in List)
				if (d.DimensionName == dimensionName)
					return d;
			return null;
		}
	}
}
