using System;
using System.Collections;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represents a collection of named sets.
	/// </summary>
	[Serializable()]
	public class NamedSetCollection : CollectionBase
	{

		#region Private Methods and Constructors

		private CubeDataSchema parentCubeDataSchema;

		/// <summary>
		/// Creates a named set collection that belongs to the specified cube data schema.
		/// </summary>
		/// <param name="parentCubeDataSchema">Parent cube data schema.</param>
		public NamedSetCollection(CubeDataSchema parentCubeDataSchema)
		{
			this.parentCubeDataSchema = parentCubeDataSchema;
		}

		private NamedSetCollection()
		{
		}


		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Named set collection indexer.
		/// </summary>
		[System.ComponentModel.Description("Gets NamedSet by index.")]
		public NamedSet this[int index]
		{
			get { return ((NamedSet)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Removes the specified named set.
		/// </summary>
		public void Remove(NamedSet namedSet)
		{
			List.Remove(namedSet);
		}

		/// <summary>
		/// Adds a new named set.
		/// </summary>
		/// <returns>Index of the new NamedSet.</returns>
		public int Add(NamedSet namedSet)
		{
			return List.Add(namedSet);
		}

		/// <summary>
		/// Adds a new named set with only name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns>Index of the new NamedSet.</returns>
		public int Add(string name)
		{
			return List.Add(new NamedSet(name));
		}

		/// <summary>
		/// Adds a new named set with name and expression.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="expression"></param>
		/// <returns>Index of the new NamedSet.</returns>
		public int Add(string name, string expression)
		{
			return List.Add(new NamedSet(name, expression));
		}

		/// <summary>
		/// Inserts the specified named set at the specified index.
		/// </summary>
		public void Insert(int index, NamedSet namedSet)
		{
			List.Insert(index, namedSet);
		}

		/// <summary>
		/// Returns a first named set which name matches the specified on.
		/// Returns null if no such named set found.
		/// </summary>
		public NamedSet FindByName(string name)
		{
			foreach (NamedSet n in List)
				if (n.Name == name)
					return n;
			return null;
		}

		#endregion

		#region Overriden Methods

		protected override void OnInsertComplete(int index, object value)
		{
			OnInsertComplete(value, index);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnInsertComplete(newValue, index);
		}

		private void OnInsertComplete(object value, int index)
		{
			NamedSet namedSet = value as NamedSet;
			if (namedSet != null)
			{
				namedSet.ParentCubeDataSchema=parentCubeDataSchema;
			}
		}
		#endregion

	}
}
