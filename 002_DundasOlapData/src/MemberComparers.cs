using System;
using System.Collections;
using System.Xml.Serialization;

using Dundas.Olap.Data;

#region MemberSortComparer Class

/// <summary>
/// Comparer for members and measures.
/// </summary>
internal class MemberSortComparer : IComparer
{
	private MemberSortOrder _sortOrder;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="sortOrder">Sort order.</param>
	public MemberSortComparer(MemberSortOrder sortOrder)
	{
		this._sortOrder = sortOrder;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	private MemberSortComparer()
	{}

	/// <summary>
	/// Compare two objects.
	/// </summary>
	/// <param name="x">Object x.</param>
	/// <param name="y">Object y.</param>
	/// <returns>Compare result.</returns>
	public virtual int Compare(object x, object y)
	{
		int result = 0;

		// Compares two members
		if(x is Dundas.Olap.Data.Member)
		{
			// Cast objects to member objects
			Dundas.Olap.Data.Member memberX = x as Dundas.Olap.Data.Member;
			Dundas.Olap.Data.Member memberY = y as Dundas.Olap.Data.Member;

			// Compare two members
			if(memberX != null && memberY != null)
			{
				if(memberX.Name != null && memberX.Name.Length > 0)
					result = memberX.Name.CompareTo(memberY.Name);
				else 
					result = memberX.UniqueName.CompareTo(memberY.UniqueName);

				// Check sort order
				if(this._sortOrder == MemberSortOrder.Descending)
					result = -result;
			}
		}
		else if(x is Dundas.Olap.Data.Measure)
		{
			// Cast objects to measure objects
			Dundas.Olap.Data.Measure memberX = x as Dundas.Olap.Data.Measure;
			Dundas.Olap.Data.Measure memberY = y as Dundas.Olap.Data.Measure;

			// Compare two members
			if(memberX != null && memberY != null)
			{
				if(memberX.Caption != null && memberX.Caption.Length > 0 && memberY.Caption != null && memberY.Caption.Length > 0)
					result = memberX.Caption.CompareTo(memberY.Caption);
				else if(memberX.Name != null && memberX.Name.Length > 0)
					result = memberX.Name.CompareTo(memberY.Name);
				else 
					result = memberX.UniqueName.CompareTo(memberY.UniqueName);
				
				// Check sort order
				if(this._sortOrder == MemberSortOrder.Descending)
					result = -result;
			}
		}
		else if(x is Dundas.Olap.Data.DimensionMemberDescriptor)
		{
			// Cast objects to dimension member descriptors
			Dundas.Olap.Data.DimensionMemberDescriptor memberX = x as Dundas.Olap.Data.DimensionMemberDescriptor;
			Dundas.Olap.Data.DimensionMemberDescriptor memberY = y as Dundas.Olap.Data.DimensionMemberDescriptor;

			// Compare two members
			if(memberX != null && memberY != null)
			{
				if(memberX.MemberName.Length > 0)
					result = memberX.MemberName.CompareTo(memberY.MemberName);
				else 
					result = memberX.MemberUniqueName.CompareTo(memberY.MemberUniqueName);

				// Check sort order
				if(this._sortOrder == MemberSortOrder.Descending)
					result = -result;
			}
		}

		return result;
	}
}

#endregion // MemberSortComparer Class

#region LevelDepthComparer Class

/// <summary>
/// Comparer that compares members at a common level depth.
/// </summary>
internal class LevelDepthComparer : MemberSortComparer
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="sortOrder">Sort order.</param>
	public LevelDepthComparer(MemberSortOrder sortOrder) : base(sortOrder)
	{
	}

	/// <summary>
	/// Overriding the base Compare function on member list.
	/// </summary>
	/// <param name="x">Object x.</param>
	/// <param name="y">Object y.</param>
	/// <returns>Compare result.</returns>
	public override int Compare(object x, object y)
	{			
		if(x is Dundas.Olap.Data.Measure)
			return base.Compare (x, y);

		if(x is Dundas.Olap.Data.Member)
		{
			// Cast objects to member objects
			Dundas.Olap.Data.Member memberX = x as Dundas.Olap.Data.Member;
			Dundas.Olap.Data.Member memberY = y as Dundas.Olap.Data.Member;

			// Compare two members of the same level
			if(memberX != null && memberY != null)
			{
				while(memberX.LevelDepth != memberY.LevelDepth)
				{
					if(memberX.LevelDepth > memberY.LevelDepth)
						memberX = memberX.ParentMember;
					else 
						memberY = memberY.ParentMember;
				}

				return base.Compare (memberX, memberY);
			}
		}

		return 0;
	}
}

#endregion // LevelDepthComparer Class
