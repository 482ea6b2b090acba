/*
 * Groups the hierarchies of one dimension and keeps each hierarchy's ParentDimension pointing at
 * the dimension given to the constructor. Insert and set hooks assign the parent, so hierarchies
 * added through Add, Insert or the indexer are linked automatically. Removal leaves a removed
 * hierarchy's ParentDimension unchanged. Lookups scan the list in order and return the first
 * hierarchy whose Name or UniqueName matches exactly, or null.
 */
using System;
using System.ComponentModel;
using Dundas.Olap.Data;
namespace Dundas.Olap.Data
{
	/// <summary>
	/// A collection of cube dimension hierarchies.
	/// </summary>
	[ Serializable ]
	public class HierarchyCollection : System.Collections.CollectionBase
	{
		#region Fields

		/// <summary>
		/// Only SetParent reads this value. The private parameterless constructor leaves it null,
		/// so hierarchies added then would get a null parent.
		/// </summary>
		private Dimension parentDimension;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the HierarchyCollection class.
		/// </summary>
		/// <param name="parentDimension">Dimension object.</param>
		public HierarchyCollection ( Dimension parentDimension )
			{ this.parentDimension = parentDimension; }
		
		/// <summary>
		/// Initializes a new instance of the HierarchyCollection class.
		/// </summary>
		private HierarchyCollection()
			{}

		#endregion Constructors
		
		#region Indexers

		/// <summary>
		/// Returns a hierarchy object by index.
		/// </summary>
		[ Description( "Gets a Hierarchy object by index." ) ]
		public Hierarchy this[ int index ]
		{
			// The getter throws InvalidCastException if a non-Hierarchy object was stored through
			// IList. The setter raises OnSetComplete, which links the new item.
			get { return (Hierarchy)(List[ index ]); }
			set { List[ index ] = value; }
		}
		#endregion Indexers

		#region Methods

		/// <summary>
		/// Removes an hierarchy object from the collection.
		/// </summary>
		/// <param name="hierarchy">Dimension hierarchy object.</param>
		public void Remove ( Hierarchy hierarchy )
			{ List.Remove( hierarchy ); }
		
		/// <summary>
		/// Adds an dimension hierarchy object to the collection.
		/// </summary>
		/// <param name="hierarchy">Dimension hierarchy object.</param>
		/// <returns>Index position of the added dimension hierarchy object.</returns>
		public int Add ( Hierarchy hierarchy )
			{ return List.Add( hierarchy ); }
		
		/// <summary>
		/// Inserts an dimension hierarchy object into the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which the Hierarchy should be insterted.</param>
		/// <param name="hierarchy">Hierarchy to insert.</param>
		public void Insert ( int index, Hierarchy hierarchy )
			{ List.Insert( index, hierarchy ); }
		
		/// <summary>
		/// Searches for the specific hierarchy object having the specified name.
		/// </summary>
		/// <param name="name">Hierarchy name.</param>
		/// <returns>Hierarchy object if found,otherwise null</returns>
		public Hierarchy FindByName( string name )
		{
			// A linear scan using ordinal, case-sensitive string ==. With duplicate names, the
			// earliest hierarchy wins.
			foreach( Hierarchy hier in this.List )
				if( hier.Name == name )
					return hier;
			// Also reached for a null name, unless some hierarchy's Name is itself null.
			return null;
		}

		/// <summary>
		/// Searches for the specific hierarchy object having the specified name.
		/// </summary>
		/// <param name="uniqueName">Hierarchy unique name.</param>
		/// <returns>Hierarchy object if found,otherwise null</returns>
		public Hierarchy FindByUniqueName( string uniqueName )
		{
			// Same first-match rule as FindByName, applied to UniqueName.
			foreach( Hierarchy hier in this.List )
				if( hier.UniqueName == uniqueName )
					return hier;
			// Null means no hierarchy in the list has exactly this unique name.
			return null;
		}

		/// <summary>
		/// Handles the add new hierarchy event.
		/// </summary>
		/// <param name="value">Hierarchy Object.</param>
		/// <param name="index">Position index value.</param>
		protected override void OnInsertComplete( int index, Object value )
			{ this.SetParent( value, index ); }
		
		/// <summary>
		/// Handles the set hierarchy event.
		/// </summary>
		/// <param name="index">Position index value.</param>
		/// <param name="oldValue">Previous hierarchy object.</param>
		/// <param name="newValue">Hierarchy Object.</param>
		protected override void OnSetComplete( int index, Object oldValue, Object newValue )
			{ this.SetParent( newValue, index ); }
		
		/// <summary>
		/// Assigns the parent dimension property of the add/set hierarchy object.
		/// </summary>
		/// <param name="value">Hierarchy object.</param>
		/// <param name="index">Position index.</param>
		private void SetParent( Object value, int index )
		{	
			// The as-cast lets non-Hierarchy objects added through IList pass without a parent
			// being set, instead of throwing.
			Hierarchy hierarchy = value as Hierarchy;
			if( hierarchy != null )
				hierarchy.ParentDimension = parentDimension;
		}
		#endregion 
	}
}
