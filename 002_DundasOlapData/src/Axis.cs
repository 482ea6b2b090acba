/*
 * Holds the result axes of a cell set: each Axis owns one TupleCollection, and an AxisCollection
 * groups the axes of a CellSet. When a tuple is inserted into or replaced in a TupleCollection,
 * the collection hook points the tuple back at its parent axis and stamps its current index as
 * OrdinalPosition. So tuples should enter through the collection rather than being linked by hand.
 * LastTuple is a plain slot that the code filling the axis reads and writes while it builds tuple
 * members. Disposal runs top-down: AxisCollection disposes each Axis, and each Axis empties every
 * tuple's members, detaches the tuple and then clears its list.
 */
using System;
using System.ComponentModel;
#region Namespaces
#endregion Namespaces

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represents a collection of the axis tuples
	/// </summary>
	public class TupleCollection : System.Collections.CollectionBase
	{
		#region Fields

		/// <summary>
		/// Axis handed to every tuple that enters this collection. It is set once by the public
		/// constructor and never changed here.
		/// </summary>
		private Axis tuplesParentAxis;

		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the TupleSet class.
		/// </summary>
		/// <param name="parentAxis">The axis object if which this tuple belongs.</param>
		public TupleCollection (Axis parentAxis)
		{
			// A null axis is accepted and then given to every inserted tuple as its axis. The
			// private parameterless constructor keeps outside callers from skipping this argument.
			this.tuplesParentAxis = parentAxis;
		}

		/// <summary>
		/// Initializes a new instance of the TupleSet class.
		/// </summary>
		private TupleCollection ()
		{
		}
		#endregion

		#region Indexers
		/// <summary>
		/// Gets tuple object by index.
		/// </summary>
		[Description ("Gets tuple object by index.")]
		public Tuple this [int index] 
		{
			get 
			{
				// The cast throws InvalidCastException if a non-Tuple object was stored through
				// the untyped IList interface.
				return (Tuple) this.List[index]; 
			}
			set 
			{
				// Setting through List rather than InnerList makes CollectionBase call
				// OnSetComplete, which stamps the new tuple's axis and ordinal.
				this.List[index] = value; 
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Removes the tuple from the collection.
		/// </summary>
		/// <param name="tuple">Tuple to remove.</param>
		public void Remove( Tuple tuple )
		{
			// No remove hook is overridden, so the remaining tuples keep the OrdinalPosition they
			// were given. For example, after removing index 0 of three tuples, the tuple now at
			// index 0 still reports 1.
			this.List.Remove( tuple );
		}

		/// <summary>
		/// Adds new tuple object to the collection.
		/// </summary>
		/// <param name="tuple">Tuple object to add.</param>
		/// <returns>Index position of the added tuple object.</returns>
		public int Add( Tuple tuple )
		{
			// The returned IList index equals the OrdinalPosition that the insert hook assigns to
			// the new tuple.
			return this.List.Add( tuple );
		}

		/// <summary>
		/// Inserts a tuple object into the tuple collection.
		/// </summary>
		/// <param name="index">Tuple object position index.</param>
		/// <param name="tuple">Tuple object to insert.</param>
		public void Insert( int index, Tuple tuple )
		{
			// Inserting shifts later tuples up, but only the inserted tuple gets a new
			// OrdinalPosition. For example, inserting at 1 into three tuples stamps the new one
			// with 1, while the tuple that moved from 1 to 2 still reports 1.
			this.List.Insert( index, tuple );
		}

		/// <summary>
		/// Occurs after each time the list element is inserted.
		/// </summary>
		/// <param name="index">The zero-based index at which the list item is inserted.</param>
		/// <param name="value">The tuple object being inserted.</param>
		protected override void OnInsertComplete ( int index, object value )
		{
			// Add reaches this hook too, because CollectionBase raises OnInsertComplete for both
			// List.Add and List.Insert.
			this.InitializeTupleItem( index, value );
		}
		
		/// <summary>
		/// On each time the tuple axis list item is set, tuple ordinal position property is defined too.
		/// </summary>
		/// <param name="index">Tuple object position index.</param>
		/// <param name="oldValue">The previous value of the tuple.</param>
		/// <param name="newValue">The new value of the tuple.</param>
		protected override void OnSetComplete ( int index, object oldValue, object newValue )
		{
			// Only the incoming tuple is initialised; the replaced tuple keeps its old axis and
			// ordinal.
			this.InitializeTupleItem( index, newValue );
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Initializes the tuple axis position.
		/// </summary>
		/// <param name="index">Position index</param>
		/// <param name="value">Tuple object</param>
		private void InitializeTupleItem(int index, object value)
		{
			// CollectionBase rejects null before this point. The as-cast lets non-Tuple objects
			// added through IList pass without effect instead of throwing.
			Tuple tuple = value as Tuple;
			if ( tuple != null )
			{
				tuple.SetTupleAxis(this.tuplesParentAxis);
				// The ordinal is the tuple's index at the moment it was inserted or set.
				tuple.OrdinalPosition = index;
			}
		}
		#endregion
	}

	/// <summary>
	/// This class represents an OLAP axis.
	/// </summary>
	public class Axis
	{
		#region Fields

		/// <summary>
		/// Starts as empty rather than null, so Name is null only if a caller assigns null.
		/// </summary>
		private string name = String.Empty;
		/// <summary>
		/// Created in the parameterless constructor and never replaced, so TupleSet is never null.
		/// </summary>
		private TupleCollection tupleCollection;
		// The data base object to which this axis is belong
		private CellSet axisParentCellSet;
		// The last tuple on an axis
		private Tuple lastTuple;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Axis class.
		/// </summary>
		public Axis ()
		{
			// Passing this lets every tuple added later be pointed back at this axis.
			this.tupleCollection = new TupleCollection (this);
		}
		/// <summary>
		/// Initializes a new instance of the Axis class.
		/// </summary>
		/// <param name="parentCellSet">CellSet object to which this Axis belong.</param>
		public Axis (CellSet parentCellSet):this()
		{
			// The chained this() runs first, so the tuple collection exists before the parent is
			// stored. The parameterless constructor leaves Parent null.
			this.axisParentCellSet = parentCellSet;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the name of the Axis
		/// </summary>
		[DefaultValue( "" )]
		[Description( "Gets or sets the axis name." )]
		public string Name 
		{
			get {return name;}
			set {name =value;}
		}

		/// <summary>
		/// Gets the axis tuple set collection object.
		/// </summary>
		[ DefaultValue( (string) null ) ]
		[ Description( "Gets the axis tuple set collection." ) ]
		public TupleCollection TupleSet
		{
			// Callers fill the axis by adding to this collection; the property has no setter.
			get { return this.tupleCollection; }
		}
		/// <summary>
		/// Gets the Cellset object to which this axis belong.
		/// </summary>
		public CellSet Parent
		{
			get { return this.axisParentCellSet; }
		}

		/// <summary>
		/// CubeDataProvider uses this property to buils the tuple objects members collection.
		/// </summary>
		public Tuple LastTuple
		{
			// This class only stores the value and clears it in Dispose.
			get	{ return this.lastTuple; }
			set	{ this.lastTuple = value; }
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Releases all resources used by this axis.
		/// </summary>
		public void Dispose()
		{
			// Dispose of all tuple items
			foreach( Tuple tuple in this.tupleCollection )
			{
				// Members are emptied before the tuple is detached. A tuple still held elsewhere
				// therefore ends with no members and no axis.
				tuple.Members.Clear();
				tuple.SetTupleAxis( null );
			}
			// The list is cleared only after the loop, so foreach never sees the collection change
			// while it enumerates.
			this.tupleCollection.Clear();
			this.lastTuple = null;
			// The tuple collection object itself remains, so TupleSet stays non-null after
			// disposal.
			this.axisParentCellSet = null;
		}
		
		#endregion
	}

	#region Class AxisCollection

	/// <summary>
	/// A collection of cube axis objects
	/// </summary>
	public class AxisCollection : System.Collections.CollectionBase, IDisposable, System.Collections.ICollection
	{
		/// <summary>
		/// We use this variable to define the Axis Type property
		/// </summary>
		private CellSet axisParentCellSet;

		/// <summary>
		/// Initializes a new instance of the AxisCollection class.
		/// </summary>
		/// <param name="parentCellSet">Parent CellSet object.</param>
		public AxisCollection (CellSet parentCellSet)
		{
			// Kept only for Parent and nulled on dispose. Axes added here are not given this cell
			// set, because no insert hook is overridden.
			this.axisParentCellSet = parentCellSet;
		}
		/// <summary>
		/// Initializes a new instance of the AxisCollection class.
		/// </summary>
		private AxisCollection ()
		{
		}

		/// <summary>
		/// Gets the CellSet object to wich this axis belong.
		/// </summary>
		public CellSet Parent
		{
			get { return this.axisParentCellSet; }
		}
		#region Indexers

		/// <summary>
		/// Indexes a collection of axis.
		/// </summary>
		[Description ("Axis collection indexer.")]
		public Axis this [int index] 
		{
			get 
			{
				// The cast throws InvalidCastException if a non-Axis object was stored through
				// IList.
				return (Axis) this.List[index]; 
			}
			set 
			{
				this.List[index] = value; 
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Removes an axis from the collection.
		/// </summary>
		/// <param name="axis">Axis to remove.</param>
		public void Remove( Axis axis )
		{
			this.List.Remove( axis );
		}

		/// <summary>
		/// Adds an axis to collection
		/// </summary>
		/// <param name="axis">Axis object to be added to the collection</param>
		/// <returns>Axis index position</returns>
		public int Add( Axis axis )
		{
			// The added axis keeps whatever Parent it was constructed with.
			return this.List.Add( axis );
		}

		/// <summary>
		/// Inserts an axis object into the collection.
		/// </summary>
		/// <param name="index">Axis position index.</param>
		/// <param name="axis">Axis object to insert.</param>
		public void Insert( int index, Axis axis )
		{
			this.List.Insert( index, axis );
		}

		/// <summary>
		/// The function copies the entire axis collection into a compatible one -
		/// dimensional array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">The zero-based index in the target array at which copying begins.	</param>
		public void CopyTo( System.Array array, int index )
		{
			// Copies straight from InnerList. ArrayList.CopyTo throws if the target is not
			// one-dimensional or lacks room from index onward.
			base.InnerList.CopyTo( array, index );
		}

		/// <summary>
		/// Releases all resources used by the AxesCollection.
		/// </summary>
		public void Dispose()
		{
			// Finalization is suppressed only after cleanup has finished.
			Dispose( true );
			System.GC.SuppressFinalize(this) ;
		}

		/// <summary>
		/// Releases all resources used by the Axis.
		/// Called by the Dispose method.
		/// </summary>
		/// <param name="disposing">Determines if the method was called by Dispose or inside the finalizer.</param>
		protected virtual void Dispose ( bool disposing )
		{
			// When disposing is false, nothing is released.
			if ( disposing )
			{
				this.axisParentCellSet = null;
				for( int i = 0; i < this.Count; i++ )
				{
					Axis axis = this[i];
					// Each axis releases its own tuples before the axis list itself is cleared.
					axis.Dispose();
					axis = null;
				}
				// The list is emptied last, after every axis has been disposed, so the loop above
				// still sees every item.
				Clear();
			}
		}
		#endregion
	}
	#endregion
}
