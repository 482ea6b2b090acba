/*
 * Names one member chosen for a report dimension, by name and/or unique name, with a bag of
 * properties. Two descriptors are equal when they name the same member: equal non-empty unique
 * names, or, when neither has a unique name, equal names. Properties do not take part.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// Describes a dimension member used by a <see cref="DimensionDescriptor"/>.
    /// </summary>
    public class DimensionMemberDescriptor
    {
        private string memberName = String.Empty;
        private string memberUniqueName = String.Empty;
        private PropertyCollection properties;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DimensionMemberDescriptor()
        {
        }

        /// <summary>
        /// Creates a descriptor of the member with the specified name and unique name.
        /// </summary>
        public DimensionMemberDescriptor(string memberName, string memberUniqueName)
        {
            MemberName = memberName;
            MemberUniqueName = memberUniqueName;
        }

        /// <summary>
        /// Gets or sets the member name.
        /// </summary>
        [Description("Gets or sets the member name."), DefaultValue("")]
        public string MemberName
        {
            get { return memberName; }
            set { memberName = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets or sets the member unique name.
        /// </summary>
        [Description("Gets or sets the member unique name."), DefaultValue("")]
        public string MemberUniqueName
        {
            get { return memberUniqueName; }
            set { memberUniqueName = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets the member dynamic property collection.
        /// </summary>
        [Description("Gets the member dynamic property collection.")]
        public PropertyCollection Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = new PropertyCollection();
                }
                return properties;
            }
        }

        /// <summary>
        /// Returns a copy with the same names and properties.
        /// </summary>
        public DimensionMemberDescriptor Clone()
        {
            DimensionMemberDescriptor clone = new DimensionMemberDescriptor(memberName, memberUniqueName);
            if (properties != null)
            {
                // Property objects are read-only, so the copy can share them.
                foreach (Property property in properties)
                {
                    clone.Properties.Add(property);
                }
            }
            return clone;
        }

        public static bool operator ==(DimensionMemberDescriptor left, DimensionMemberDescriptor right)
        {
            if ((object)left == null || (object)right == null)
            {
                return (object)left == (object)right;
            }
            if (left.MemberUniqueName != right.MemberUniqueName)
            {
                return false;
            }
            return left.MemberUniqueName.Length > 0 || left.MemberName == right.MemberName;
        }

        public static bool operator !=(DimensionMemberDescriptor left, DimensionMemberDescriptor right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as DimensionMemberDescriptor);
        }

        public override int GetHashCode()
        {
            return memberUniqueName.Length > 0 ? memberUniqueName.GetHashCode() : memberName.GetHashCode();
        }

        /// <summary>
        /// Returns the unique name, or the name when no unique name is set.
        /// </summary>
        public override string ToString()
        {
            return memberUniqueName.Length > 0 ? memberUniqueName : memberName;
        }
    }

    /// <summary>
    /// Represents a collection of dimension member descriptors.
    /// </summary>
    public class DimensionMemberDescriptorCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// Member descriptor collection indexer.
        /// </summary>
        [Description("Gets a member descriptor by index.")]
        public DimensionMemberDescriptor this[int index]
        {
            get { return (DimensionMemberDescriptor)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a member descriptor.
        /// </summary>
        /// <returns>Index of the new member descriptor.</returns>
        public int Add(DimensionMemberDescriptor member)
        {
            return List.Add(member);
        }

        /// <summary>
        /// Adds a descriptor of the member with the specified name.
        /// </summary>
        public int Add(string memberName)
        {
            return List.Add(new DimensionMemberDescriptor(memberName, String.Empty));
        }

        /// <summary>
        /// Adds a descriptor of the member with the specified name and unique name.
        /// </summary>
        public int Add(string memberName, string memberUniqueName)
        {
            return List.Add(new DimensionMemberDescriptor(memberName, memberUniqueName));
        }

        /// <summary>
        /// Inserts a member descriptor at the specified index.
        /// </summary>
        public void Insert(int index, DimensionMemberDescriptor member)
        {
            List.Insert(index, member);
        }

        /// <summary>
        /// Indicates if a descriptor naming the same member is in the collection.
        /// </summary>
        public bool Contains(DimensionMemberDescriptor member)
        {
            return List.Contains(member);
        }

        /// <summary>
        /// Returns the first descriptor with the specified unique name, or null.
        /// </summary>
        public DimensionMemberDescriptor FindByUniqueName(string memberUniqueName)
        {
            foreach (DimensionMemberDescriptor member in List)
            {
                if (member.MemberUniqueName == memberUniqueName)
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>
        /// Empties the collection.
        /// </summary>
        public void Dispose()
        {
            Clear();
            GC.SuppressFinalize(this);
        }
    }
}
