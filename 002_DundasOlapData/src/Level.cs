/*
 * Describes one level of a dimension hierarchy: its names, caption, type, depth and visibility,
 * plus a lazily built member list, a member count and a property bag. Members and counts come from
 * the data provider, reached through the chain ParentHierarchy, ParentDimension,
 * ParentCubeDataSchema, DataProvider. Every provider call first checks each link for null and
 * falls back to an empty collection, or to a count of -1, when the chain is incomplete. The member
 * list and the count are fetched once and cached, while sorted and filtered lists are fetched
 * fresh on every call and never cached. Dispose releases the cached members and properties and
 * detaches the level from its hierarchy.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// <para>The Level class is equivalent to ADOMD Level object.</para>
    /// <para>A Level object represents a position in a Dimension hierarchy, such as Country, State, or City, or Year, Quarter, or Month.
    /// Each hierarchy must have at least one level.Multiple hierarchies for the same dimension can use the same level object,
    /// because they occupy the same position in more than one hierarchy. For example, a time dimension might use levels named Year, Quarter, and Month in each hierarchy it has.</para>
    /// <para>ADOMD.NET uses a Dimension object, one or more Hierarchy objects, and one or more Level objects
    /// to describe a tree structure. The elements of the tree are represented by Member objects.</para>
    /// </summary>
    [Serializable]
    public class Level : IDisposable
    {
        #region Fields
        private string m_Name = String.Empty; // Level name        
        private string m_UniqueName = string.Empty; // Level unique name                
        private string m_Caption = string.Empty;    // Level caption (defaults to Level name)
        private string m_Description = string.Empty;    // Level description                
        private LevelType m_LevelType;                  // level type
        private Hierarchy m_ParentHierarchy;            // Level's parent Hierarchy object
        /// <summary>
        /// Changed only through SetLevelDepth; the public LevelDepth property is read-only.
        /// </summary>
        private int m_Depth = 0;                        // Level's depth in a hierarchy
        /// <summary>
        /// Null until Members is first read. After that it holds either the provider's collection
        /// or an empty collection owned by this level, until Dispose clears it.
        /// </summary>
        private MemberCollection m_Members = null;      // internal Members collection
        private PropertyCollection m_Properties = null; // internal Properties collection
        private bool m_visible = true; 
        /// <summary>
        /// Starts true and is set true again whenever Members loads from the provider; nothing in
        /// this class sets it false.
        /// </summary>
        private bool m_membersOnDemandLoaded = true;
        /// <summary>
        /// A value of -1 marks a count not yet fetched. MemberCount replaces it with the provider's
        /// answer the first time the provider chain is complete.
        /// </summary>
        private long m_memberCount = -1;
        #endregion

        ///<summary>
        /// Constructor
        ///</summary>
        public Level()
        {
        }
        /// <summary>
        /// Gets or sets a flag that indicates if the Level is visible in the end user interface.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets a flag that indicates if the Level is visible in the end user interface.")]
        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }
        #region Public Properties
        /// <summary>        
        ///Gets or sets the dimension level type.
        /// </summary>
        [Description("Gets or sets the dimension level type.")]
        [DefaultValue(Dundas.Olap.Data.LevelType.Regular)]
        public LevelType LevelType
        {
            get { return m_LevelType; }
            set { m_LevelType = value; }
        }
        /// <summary>
        /// Gets or sets the dimension level name.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets the dimension level name.")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// Gets or sets the dimension level unique name.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets the dimension level unique name.")]
        public string UniqueName
        {
            get { return m_UniqueName; }
            set { m_UniqueName = value; }
        }
        /// <summary>
        /// Gets or sets the dimension level caption.
        /// </summary>
        [Description("Gets or sets the dimension level caption.")]
        [DefaultValue("")]
        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }
        /// <summary>		
        /// Gets or sets the dimension level description.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets the dimension level description.")]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        /// <summary>
        /// Gets or sets the dimension Hierarchy which this level belongs to.
        /// </summary>
        [Description("Gets or sets the dimension Hierarchy which this level belongs to.")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public Hierarchy ParentHierarchy
        {
            get { return m_ParentHierarchy; }
            set { m_ParentHierarchy = value; }
        }
        /// <summary>
        /// Gets or sets a flag that indicates that the members collection is pre-populated with members.
        /// </summary>
        [Description("Gets or sets a flag that indicates that the members collection is pre-populated with members.")]
        [DefaultValue(null)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool MembersOnDemandLoaded
        {
            get
            {
                return m_membersOnDemandLoaded;
            }
            set
            {
                m_membersOnDemandLoaded = value;
            }
        }
        /// <summary>
        /// Gets a collection of the child members.
        /// </summary>
        [Description("Gets a collection of the child members.")]
        [DefaultValue(null)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual MemberCollection Members
        {
            get		
            {
                // when the data provider supports members on demand, use IDataProvider's GetLevelMembers method,
                // otherwise an empty Members collection is created

                if (m_Members == null)
                {
                	// Every link from the hierarchy up to the provider is null-checked, so a level
                	// not yet attached to a schema still returns a usable empty collection instead
                	// of throwing.
                	if(ParentHierarchy != null && 
                       ParentHierarchy.ParentDimension != null &&
                       ParentHierarchy.ParentDimension.ParentCubeDataSchema != null &&
                       ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider != null &&
                       ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.SupportsMembersOnDemand  == true)
                    {
                        m_membersOnDemandLoaded = true;
                        // The provider decides the contents. The returned collection is cached, so
                        // later reads return this same instance without asking the provider again.
                        m_Members = ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.GetLevelMembers(this);
                    }
                    else
                    {
                        // The empty collection is cached as well. Members added to it persist
                        // across reads, and the provider is not consulted even if the hierarchy
                        // chain is attached later.
                        m_Members = new MemberCollection(this);
                    }
                }
                return m_Members;               
            }
        }		
        /// <summary>
        /// Gets dimension level dynamic property collection
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets dimension level dynamic property collection")]
        public PropertyCollection Properties
        {
            get
            {
                if (m_Properties == null)
                {
                    // Created on first read, so a level whose properties are never touched
                    // allocates no collection.
                    m_Properties = new PropertyCollection();
                }
                return m_Properties;
            }
        }
        /// <summary>
        /// Gets the level depth in the hierarchy.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets the level depth in the hierarchy.")]
        public int LevelDepth
        {
            get { return m_Depth; }
        }
        #endregion

        public long MemberCount
        {
            get
            {
                // The provider is asked only while the cached value is still -1 and the chain is
                // complete. Example: a first read with the chain attached and the provider
                // reporting 250 stores 250, and later reads return it without a call. A read with
                // no hierarchy returns -1, and the next read tries again.
                if (m_memberCount == -1 &&  ParentHierarchy != null && ParentHierarchy.ParentDimension != null &&
                    ParentHierarchy.ParentDimension.ParentCubeDataSchema != null && ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider != null)
                {
                    m_memberCount = ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.GetLevelMembersCount(this);
                }
                return m_memberCount;
            }
            set { }
        }



        /// <summary>
        /// This is the only way to change the value returned by LevelDepth, and being internal, it
        /// can be called only from the same assembly.
        /// </summary>
        internal void SetLevelDepth(int depth)
        {
            m_Depth = depth;
        }

        #region Sorting and Filtering

        /// <summary>
        /// Fetches sorted and filtered list of members. Uses settings in MemberSortingAndFiltering and start to return only count
        /// of data. Useful for scroling members list in chunks.
        /// </summary>
        /// <returns></returns>
        public MemberCollection GetFilteredAndSortedMemberList(AxisDescriptor axisDescriptor)
        {
            // The sort order comes from the axis descriptor entry whose name matches the parent
            // dimension's Name or UniqueName, or is None when no entry matches. Zero start and
            // zero count are passed unchanged to the paged overload. axisDescriptor must not be
            // null here, since it is dereferenced; without a hierarchy and dimension, an empty
            // collection is returned.
            if (ParentHierarchy != null && ParentHierarchy.ParentDimension != null)
            {
                return GetFilteredAndSortedMemberList(axisDescriptor.GetMembersSortOrder(this.ParentHierarchy.ParentDimension), 0, 0);
            }
            
            return new MemberCollection(this);           
        }
        
        /// <summary>
        /// Fetches sorted and filtered list of members. Uses settings in MemberSortingAndFiltering and start to return only count
        /// of data. Useful for scroling members list in chunks. 
        /// </summary>
        /// <returns></returns>
        public MemberCollection GetFilteredAndSortedMemberList(MemberSortOrder memberSortOrder)
        {            
            // Shorthand for the paged overload with zero start and zero count; the provider
            // decides what those zeros mean.
            return GetFilteredAndSortedMemberList(memberSortOrder, 0, 0);
        }

        /// <summary>
        /// Fetches sorted and filtered list of members. Uses settings in MemberSortingAndFiltering and start to return only count
        /// of data. Useful for scroling members list in chunks.
        /// </summary>
        /// <returns></returns>
        public MemberCollection GetFilteredAndSortedMemberList(MemberSortOrder memberSortOrder, long start, int count)
        {
            // This empty collection is returned only when the provider chain is incomplete;
            // otherwise the provider's own collection is returned and this one is dropped.
            MemberCollection members = new MemberCollection(this);
            if(ParentHierarchy != null && 
                ParentHierarchy.ParentDimension != null &&
                ParentHierarchy.ParentDimension.ParentCubeDataSchema != null && 
                ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider != null)    
            {
                // Each call goes to the provider with the start offset, count and sort order, so
                // paging through a long list means calling again with a larger start. The result
                // is never stored in the cached Members collection.
                return ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.GetLevelMembers(this, start, count, memberSortOrder);
            }

            return members;
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Overridden ToString() method returns the value of the Caption property.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Caption wins when it is non-empty. Example: an empty Caption with Name "Year" gives
            // "Year", while Caption "Calendar Year" gives that caption. Caption must not be null,
            // since its Length is read.
            if(Caption.Length > 0)
            {
                return Caption;
            }
            return Name;
        }

        /// <summary>
        /// Returns a value of the UniqueName member. If UniqueName is not set, returns value of the Name property.
        /// </summary>
        /// <returns></returns>
        public string ToUniqueString()
        {
            // Uses the same fallback for identification: a non-empty UniqueName is returned as is,
            // and an empty one yields Name. UniqueName must not be null, since its Length is read.
            if (UniqueName.Length > 0)
            {
                return UniqueName;
            }
            return Name;
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose methods are meant to free memory intensive collections.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Members != null)
                {
                    // Each member is disposed before the collection itself. Because the field is
                    // nulled and the hierarchy link is cleared below, a later read of Members
                    // builds a new empty collection.
                    foreach (Member member in m_Members)
                    {
                        member.Dispose();
                    }
                    m_Members.Dispose();
                    m_Members = null;
                }
                if (m_Properties != null)
                {
                    m_Properties.Clear();
                    m_Properties = null;
                }
                
                // Only the reference is dropped; the parent hierarchy is not disposed here.
                m_ParentHierarchy = null;
            }
        }
    }
}
