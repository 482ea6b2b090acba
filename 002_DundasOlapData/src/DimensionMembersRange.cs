using System;
using System.Collections;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// A range of dimension members, from the Left member to the Right member inclusive.
    /// </summary>
    public class DimensionMembersRange
    {
        private DimensionMemberDescriptor left;
        private DimensionMemberDescriptor right;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DimensionMembersRange()
        {
        }

        /// <summary>
        /// Gets or sets the first member of the range.
        /// </summary>
        public DimensionMemberDescriptor Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// Gets or sets the last member of the range.
        /// </summary>
        public DimensionMemberDescriptor Right
        {
            get { return right; }
            set { right = value; }
        }

        /// <summary>
        /// Indicates if both ends are set and name a member.
        /// </summary>
        public bool IsValid()
        {
            return left != null && right != null && left.ToString().Length > 0 && right.ToString().Length > 0;
        }

        /// <summary>
        /// Returns a copy with copies of both ends.
        /// </summary>
        public DimensionMembersRange Clone()
        {
            DimensionMembersRange clone = new DimensionMembersRange();
            clone.left = left == null ? null : left.Clone();
            clone.right = right == null ? null : right.Clone();
            return clone;
        }

        /// <summary>
        /// Returns the range as an MDX range of the two member unique names (or names).
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", left, right);
        }
    }

    /// <summary>
    /// Represents the collection of member ranges of a dimension descriptor.
    /// </summary>
    public class DimensionMemberRangeCollection : CollectionBase
    {
        private DimensionDescriptor owner;

        /// <summary>
        /// Creates a range collection that belongs to the specified dimension descriptor.
        /// </summary>
        public DimensionMemberRangeCollection(DimensionDescriptor owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Range collection indexer.
        /// </summary>
        public DimensionMembersRange this[int index]
        {
            get { return (DimensionMembersRange)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a range.
        /// </summary>
        /// <returns>Index of the new range.</returns>
        public int Add(DimensionMembersRange range)
        {
            return List.Add(range);
        }
    }
}
