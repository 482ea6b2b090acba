/*
 * One position on a result axis: an ordered list of members, one per hierarchy of the axis. The
 * TupleCollection of an axis stamps each tuple with that axis and with its index. ToUniqueString
 * joins the member unique names with commas; the cell set indexes tuples by that string and the
 * report stores expanded tuples as such strings.
 */
using System;
using System.Text;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represents an axis tuple: a combination of members, one from each axis hierarchy.
	/// </summary>
	public class Tuple
	{
		#region Fields

		/// <summary>
		/// The collection has no owner, so adding a member leaves its level and parent unchanged.
		/// </summary>
		private MemberCollection members = new MemberCollection( null );
		private Axis tupleAxis;
		private int ordinalPosition;
		private bool isTotals;

		#endregion

		/// <summary>
		/// Initializes a new instance of the Tuple class.
		/// </summary>
		public Tuple()
		{
		}

		#region Properties

		/// <summary>
		/// Gets the tuple members.
		/// </summary>
		public MemberCollection Members
		{
			get { return this.members; }
		}

		/// <summary>
		/// Gets or sets the tuple position on its axis.
		/// </summary>
		public int OrdinalPosition
		{
			get { return this.ordinalPosition; }
			set { this.ordinalPosition = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the tuple holds totals.
		/// </summary>
		public bool IsTotals
		{
			get { return this.isTotals; }
			set { this.isTotals = value; }
		}

		/// <summary>
		/// Gets a flag that indicates if every member of the tuple is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				foreach( Member member in this.members )
				{
					if( !member.Visible )
						return false;
				}
				return true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the axis this tuple belongs to.
		/// </summary>
		internal void SetTupleAxis( Axis axis )
		{
			this.tupleAxis = axis;
		}

		/// <summary>
		/// Returns the unique names of the tuple members separated by commas.
		/// </summary>
		public string ToUniqueString()
		{
			StringBuilder uniqueString = new StringBuilder();
			foreach( Member member in this.members )
			{
				if( uniqueString.Length > 0 )
					uniqueString.Append( ',' );
				uniqueString.Append( member.UniqueName );
			}
			return uniqueString.ToString();
		}

		/// <summary>
		/// Returns a copy of the tuple that shares the member objects but not the member list.
		/// </summary>
		public Tuple Clone()
		{
			Tuple clone = new Tuple();
			clone.members.AddRange( this.members );
			clone.tupleAxis = this.tupleAxis;
			clone.ordinalPosition = this.ordinalPosition;
			clone.isTotals = this.isTotals;
			return clone;
		}

		#endregion
	}
}
