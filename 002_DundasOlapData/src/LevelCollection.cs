using System;
using System.Collections;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represents a collection of levels.
	/// </summary>
	[Serializable()]
	public class LevelCollection : CollectionBase
	{

		#region Private Methods and Constructors

		private Hierarchy parentHierarchy;

		/// <summary>
		/// Creates a level collection that belongs to the specified hierarchy.
		/// </summary>
		/// <param name="parentHierarchy">Parent hierarchy.</param>
		public LevelCollection(Hierarchy parentHierarchy)
		{
			this.parentHierarchy = parentHierarchy;
		}

		private LevelCollection()
		{
		}


		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Level collection indexer. Returns Level object by index.
		/// </summary>
		[System.ComponentModel.Description("Gets a level object by the index.")]
		public Level this[int index]
		{
			get { return ((Level)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Removes the specified level.
		/// </summary>
		public void Remove(Level level)
		{
			List.Remove(level);
		}

		/// <summary>
		/// Adds a new level.
		/// </summary>
		/// <returns>Index of the new level.</returns>
		public int Add(Level level)
		{
			return List.Add(level);
		}

		/// <summary>
		/// Inserts the specified level at the specified index.
		/// </summary>
		public void Insert(int index, Level level)
		{
			List.Insert(index, level);
		}

		/// <summary>
		/// Returns a first level which name matches the specified on.
		/// Returns null if no such level found.
		/// </summary>
		public Level FindByName(string name)
		{
			foreach (Level l in List)
				if (l.Name == name)
					return l;
			return null;
		}

		/// <summary>
		/// Returns a first level which uniqueName matches the specified on.
		/// Returns null if no such level found.
		/// </summary>
		/// <param name="uniqueName"></param>
		/// <returns></returns>
		public Level FindByUniqueName(string uniqueName)
		{
			foreach (Level l in List)
				if (l.UniqueName == uniqueName)
					return l;
			return null;
		}

		#endregion

		#region Overriden methods

		protected override void OnInsertComplete(int index, object value)
		{
			for (int i = index; i < InnerList.Count; i++)
				OnInsertComplete(InnerList[i], i);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			for (int i = index; i < InnerList.Count; i++)
				OnInsertComplete(InnerList[i], i);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnInsertComplete(newValue, index);
		}


		private void OnInsertComplete(object value, int index)
		{
			Level l = value as Level;
			if (l != null)
			{
				l.ParentHierarchy = parentHierarchy;
				l.SetLevelDepth(index);
			}
		}

		#endregion
	}
}
