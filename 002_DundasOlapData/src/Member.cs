/*
 * Holds a cube hierarchy's members and loads their parents and children from the schema's data
 * provider only on first access. A member finds its data provider through the chain level,
 * hierarchy, dimension, schema and provider. When its level is not set, it finds the dimension
 * through its parent member instead. MemberCollection sets each added member's ParentLevel or
 * ParentMember from the collection's owner and keeps a side index keyed by the hash code of
 * UniqueName. Ordering, visibility filtering, paging and full captions are built over the lazily
 * loaded children. MeasureBase keeps a measure's cube name, schema and group name.
 */
namespace Dundas.Olap.Data
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Member of a dimension level, with its parent and children loaded from the data provider when
    /// first needed.
    /// </summary>
    [Serializable]
    public class Member : IDisposable
    {
        /// <summary>
        /// Owning level; GetDimension and GetFullCaption fill it in by level unique name when it is
        /// null.
        /// </summary>
        private Dundas.Olap.Data.Level parentLevel;
        /// <summary>
        /// Backing field for ParentMember; GetDimension reads it directly so that walking up never
        /// starts a provider call.
        /// </summary>
        private Member parentMember;
        /// <summary>
        /// Set once a provider lookup for the parent has run, even when it returned null, so the
        /// lookup is never repeated.
        /// </summary>
        private bool parentOnDemandLoadTried;
        private bool drilledDown;
        private bool hasChildMembers;
        private MemberCollection childMembers;
        private string name = string.Empty;
        private string uniqueName = string.Empty;
        private string caption = string.Empty;
        private string description = string.Empty;
        private string levelUniqueName = string.Empty;
        /// <summary>
        /// -1 stands for an unknown depth; with that value ParentMember never queries the provider
        /// because it needs a depth above zero.
        /// </summary>
        private long levelDepth = -1L;
        private bool visible = true;
        private PropertyCollection properties;
        private bool isTopLevelMember;
        /// <summary>
        /// -1 means the count has not been fetched yet; ChildMemberCount caches the provider's
        /// answer here.
        /// </summary>
        private long childCount = -1L;

        public Member()
        {
        }

        [DefaultValue(false), Browsable(false), Description("Gets or sets a flag that indicates whether no children immediately follow the member on the axis."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrilledDown
        {
            get => 
                this.drilledDown;
            set => 
                this.drilledDown = value;
        }

        /// <summary>
        /// True once the child collection exists, whether the provider filled it or the getter
        /// created an empty one.
        /// </summary>
        [Browsable(false), DefaultValue((string) null), Description("Gets or sets a flag that indicates that child member collection is pre-populated with members."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MembersOnDemandLoaded =>
            !ReferenceEquals(this.childMembers, null);

        [DefaultValue((string) null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets a flag that indicates that parent member is loaded from the data source.")]
        public bool ParentOnDemandLoaded
        {
            // A root member (depth 0, no parent) counts as loaded. A parentless member whose
            // lookup has not been tried counts as not loaded. Otherwise the parent is known, or
            // the lookup has already failed. For example, depth 2 with no parent and no lookup
            // gives false.
            get
            {
                if (ReferenceEquals(this.parentMember, null) && (this.LevelDepth == 0L))
                {
                    return true;
                }
                if (ReferenceEquals(this.parentMember, null) && !this.parentOnDemandLoadTried)
                {
                    return false;
                }
                return true;
            }
        }

        [Description("Gets or sets a flag that indicates if the member is visible in the end user interface."), DefaultValue(true)]
        public bool Visible
        {
            get => 
                this.visible;
            set => 
                this.visible = value;
        }

        [Description("Gets or sets the member level ordinal position."), DefaultValue(true)]
        public long LevelDepth
        {
            get => 
                this.levelDepth;
            set => 
                this.levelDepth = value;
        }

        [Description("Gets or sets the member level's unique name."), DefaultValue("")]
        public string LevelUniqueName
        {
            get => 
                this.levelUniqueName;
            set => 
                this.levelUniqueName = value;
        }

        [Description("Gets or sets the member name."), DefaultValue("")]
        public string Name
        {
            get => 
                this.name;
            set => 
                this.name = value;
        }

        [Description("Gets or sets the member unique name."), DefaultValue("")]
        public string UniqueName
        {
            get => 
                this.uniqueName;
            set => 
                this.uniqueName = value;
        }

        [DefaultValue(""), Description("Gets or sets the member caption.")]
        public string Caption
        {
            get => 
                this.caption;
            set => 
                this.caption = value;
        }

        [Description("Gets or sets the member description."), DefaultValue("")]
        public string Description
        {
            get => 
                this.description;
            set => 
                this.description = value;
        }

        [DefaultValue((string) null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets or sets the dimension level which this member belongs to.")]
        public Dundas.Olap.Data.Level ParentLevel
        {
            get => 
                this.parentLevel;
            set => 
                this.parentLevel = value;
        }

        [DefaultValue((string) null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets or sets the parent member that contains this member object.")]
        public Member ParentMember
        {
            // Asks the provider at most once, and only for a member below depth 0 that has no
            // parent yet.
            get
            {
                if (((this.parentMember == null) && (this.LevelDepth > 0L)) && !this.parentOnDemandLoadTried)
                {
                    Dimension dimension = this.GetDimension();
                    if (((dimension != null) && (dimension.ParentCubeDataSchema != null)) && (dimension.ParentCubeDataSchema.DataProvider != null))
                    {
                        // The flag is set before the call, so a null result or a later failure
                        // still stops repeated lookups.
                        this.parentOnDemandLoadTried = true;
                        this.parentMember = dimension.ParentCubeDataSchema.DataProvider.GetParentMember(this);
                        // When the provider asks for it, the returned parent is replaced by the
                        // instance already in the schema, so that every child shares one parent
                        // object. The instance is looked up in the level one above this member's
                        // level, or across the whole schema when no level is set.
                        if ((this.parentMember != null) && dimension.ParentCubeDataSchema.DataProvider.ShouldUpdateParentLevel)
                        {
                            if (!ReferenceEquals(this.ParentLevel, null))
                            {
                                Level level = this.ParentLevel.ParentHierarchy.Levels[(int) this.ParentLevel.LevelDepth - 1];
                                MemberCollection members = level.Members;
                                Member member = members.FindByUniqueName(this.parentMember.UniqueName);
                                if (!ReferenceEquals(member, null))
                                {
                                    this.parentMember = member;
                                }
                            }
                            else
                            {
                                Member member2 = dimension.ParentCubeDataSchema.FindMemberByUniqueName(this.parentMember.UniqueName, true);
                                if (!ReferenceEquals(member2, null))
                                {
                                    this.parentMember = member2;
                                }
                            }
                            // Reading ChildMembers here loads the parent's children once. Each
                            // sibling is then marked as tried, so the siblings do not each query
                            // the provider again for the same parent.
                            if (ReferenceEquals(this.parentMember.childMembers, null))
                            {
                                foreach (Member member3 in this.parentMember.ChildMembers)
                                {
                                    member3.parentOnDemandLoadTried = true;
                                }
                            }
                        }
                    }
                }
                return this.parentMember;
            }
            set => 
                this.parentMember = value;
        }

        [DefaultValue(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets or sets a flag that indicates that this members has child members.")]
        public bool HasChildMembers
        {
            get => 
                this.hasChildMembers;
            set => 
                this.hasChildMembers = value;
        }

        [Description("Gets or sets a flag indicating this member is a top level member"), DefaultValue(false)]
        public bool IsTopLevelMember
        {
            get => 
                this.isTopLevelMember;
            set => 
                this.isTopLevelMember = value;
        }

        [Browsable(false), DefaultValue((string) null), Description("Gets collection of the child members. May return null if no child members exist."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MemberCollection ChildMembers
        {
            // Builds the collection on first read and returns the same instance until
            // ResetChildInfo or Dispose drops it. Without an on-demand provider the result is an
            // empty collection owned by this member.
            get
            {
                if (ReferenceEquals(this.childMembers, null))
                {
                    Dimension dimension = this.GetDimension();
                    if (((dimension != null) && (dimension.ParentCubeDataSchema != null)) && ((dimension.ParentCubeDataSchema.DataProvider != null) && dimension.ParentCubeDataSchema.DataProvider.SupportsMembersOnDemand))
                    {
                        this.childMembers = dimension.ParentCubeDataSchema.DataProvider.GetChildMembers(this);
                        // With a preloaded cache, returned children are swapped for the instances
                        // already held by the next level, when that level exists. For example, at
                        // depth 1 a hierarchy with 3 levels has a level at index 2 and the swap
                        // runs. With 2 levels it does not run.
                        if (((dimension.ParentCubeDataSchema.DataProvider.CacheType == SchemaCacheType.PreloadedCache) && ((this.childMembers.Count > 0) && !ReferenceEquals(this.ParentLevel, null))) && (this.ParentLevel.ParentHierarchy.Levels.Count > ((int) (this.ParentLevel.LevelDepth + 1L))))
                        {
                            Level level = this.ParentLevel.ParentHierarchy.Levels[(int) (this.ParentLevel.LevelDepth + 1L)];
                            for (int i = 0; i < this.childMembers.Count; i++)
                            {
                                for (int j = 0; j < level.Members.Count; j++)
                                {
                                    // Each child is matched by UniqueName against the next level's
                                    // members in a linear scan. The first match wins, and children
                                    // with no match stay as the provider returned them.
                                    if (this.childMembers[i].UniqueName == level.Members[j].UniqueName)
                                    {
                                        // Writing through the indexer also updates the
                                        // collection's unique-name index. The shared instance is
                                        // then tied back to this member and marked so it will not
                                        // look up its parent again.
                                        this.childMembers[i] = level.Members[j];
                                        this.childMembers[i].parentMember = this;
                                        this.childMembers[i].parentOnDemandLoadTried = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.childMembers = new MemberCollection(this);
                    }
                }
                return this.childMembers;
            }
        }

        [Description("Gets member dynamic property collection"), DefaultValue((string) null)]
        public PropertyCollection Properties
        {
            // Created empty on first read, so this never returns null.
            get
            {
                if (this.properties == null)
                {
                    this.properties = new PropertyCollection();
                }
                return this.properties;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets or sets child member collection count. Used for paging "), Browsable(false)]
        public long ChildMemberCount
        {
            // Fetched from the provider only when the count is still unknown and the whole chain
            // up to the provider exists. Otherwise the stored value is returned, which is -1 if it
            // was never fetched.
            get
            {
                if (((this.childCount < 0L) && !ReferenceEquals(this.parentLevel, null)) && (!ReferenceEquals(this.parentLevel.ParentHierarchy, null) && (!ReferenceEquals(this.parentLevel.ParentHierarchy.ParentDimension, null) && (!ReferenceEquals(this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema, null) && !ReferenceEquals(this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider, null)))))
                {
                    this.childCount = this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.GetChildMembersCount(this);
                }
                return this.childCount;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the visible children sorted by the order the axis descriptor gives for this
        /// member's dimension. The children are left unsorted when the dimension cannot be
        /// resolved. The schema is used only to resolve a missing level.
        /// </summary>
        public MemberCollection GetFilteredAndSortedChildMemberList(CubeDataSchema dataSchema, AxisDescriptor axisDescriptor)
        {
            // The new collection takes the child collection's owner, because the constructor
            // unwraps a MemberCollection argument. Each Add therefore runs setParent with that
            // same owner.
            MemberCollection memberCollection = new MemberCollection(this.ChildMembers);
            foreach (Member member in this.ChildMembers)
            {
                if (member.Visible)
                {
                    memberCollection.Add(member);
                }
            }
            Dimension dimension = this.GetDimension(dataSchema);
            if (!ReferenceEquals(dimension, null))
            {
                memberCollection.Sort(axisDescriptor.GetMembersSortOrder(dimension));
            }
            return memberCollection;
        }

        /// <summary>
        /// Asks the provider for one page of children in the given order. Order None with start 0
        /// and count 0 means no paging or sorting, and that case is answered from the visible
        /// children in memory.
        /// </summary>
        public MemberCollection GetFilteredAndSortedChildMemberList(CubeDataSchema dataSchema, MemberSortOrder memberSortOrder, long start, long count)
        {
            if ((memberSortOrder == MemberSortOrder.None) && ((0L == start) && (0L == count)))
            {
                return this.GetFilteredAndSortedChildMemberList(dataSchema, memberSortOrder);
            }
            if (((this.parentLevel != null) && (this.parentLevel.ParentHierarchy != null)) && ((this.parentLevel.ParentHierarchy.ParentDimension != null) && ((this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema != null) && (this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider != null))))
            {
                return this.parentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.GetChildMembers(this, start, count, memberSortOrder);
            }
            // When the chain to the provider is incomplete, an empty collection owned by this
            // member is returned.
            return new MemberCollection(this);
        }

        /// <summary>
        /// Filters to visible children and sorts them in memory; order None keeps the children's
        /// existing order.
        /// </summary>
        public MemberCollection GetFilteredAndSortedChildMemberList(CubeDataSchema dataSchema, MemberSortOrder memberSortOrder)
        {
            MemberCollection memberCollection = new MemberCollection(this.ChildMembers);
            foreach (Member member in this.ChildMembers)
            {
                if (member.Visible)
                {
                    memberCollection.Add(member);
                }
            }
            memberCollection.Sort(memberSortOrder);
            return memberCollection;
        }

        public Dimension GetDimension() => 
            this.GetDimension(null);

        /// <summary>
        /// Resolves the dimension through the level first and otherwise through the parent member,
        /// recursively. The recursion reads the parentMember field, so no provider call is made,
        /// and it passes no schema. The result is null when neither link leads to a dimension.
        /// </summary>
        public Dimension GetDimension(CubeDataSchema dataSchema)
        {
            // A level found by unique name is stored in parentLevel, so later calls skip the
            // lookup.
            if (ReferenceEquals(this.parentLevel, null) && (!ReferenceEquals(dataSchema, null) && (this.LevelUniqueName.Length > 0)))
            {
                this.parentLevel = dataSchema.FindLevelByUniqueName(this.LevelUniqueName);
            }
            if (((this.parentLevel != null) && (this.parentLevel.ParentHierarchy != null)) && (this.parentLevel.ParentHierarchy.ParentDimension != null))
            {
                return this.parentLevel.ParentHierarchy.ParentDimension;
            }
            if (this.parentMember != null)
            {
                return this.parentMember.GetDimension();
            }
            return null;
        }

        /// <summary>
        /// The caption is used when it is not empty; otherwise the name is used.
        /// </summary>
        public override string ToString()
        {
            if (this.Caption.Length > 0)
            {
                return this.Caption;
            }
            return this.Name;
        }

        /// <summary>
        /// Builds the dimension caption followed by a separator, then the ancestors' captions from
        /// outermost to nearest, each followed by a second separator, then this member's own
        /// caption. For example, C under B under A, where A is on an All level, gives dimension, B,
        /// then C.
        /// </summary>
        public string GetFullCaption(CubeDataSchema cubeDataSchema, bool forceGetParent)
        {
            string str = string.Empty;
            Dimension dimension = this.GetDimension();
            if (dimension != null)
            {
                str = str + dimension.Caption + global::TextResolver.Resolve("ᒣᒉ");
            }
            Member parentMember = this;
            string str2 = string.Empty;
            // Without forceGetParent the walk stops at the first ancestor whose parent has not
            // been loaded, so no provider call is made. With forceGetParent, ParentMember may
            // query the provider at each step.
            while ((parentMember.ParentOnDemandLoaded || forceGetParent) && !ReferenceEquals(parentMember.ParentMember, null))
            {
                parentMember = parentMember.ParentMember;
                if (!ReferenceEquals(cubeDataSchema, null) && (ReferenceEquals(parentMember.ParentLevel, null) && (parentMember.LevelUniqueName.Length > 0)))
                {
                    // A missing ancestor level is looked up and stored on that ancestor, so that
                    // its level type can be checked.
                    parentMember.ParentLevel = cubeDataSchema.FindLevelByUniqueName(parentMember.LevelUniqueName);
                }
                // Ancestors on an All level are left out. Ancestors whose level cannot be resolved
                // are still included.
                if (ReferenceEquals(parentMember.ParentLevel, null) || (parentMember.ParentLevel.LevelType != Dundas.Olap.Data.LevelType.All))
                {
                    // Prepending puts each more distant ancestor in front of the nearer ones
                    // already added.
                    str2 = parentMember.Caption + global::TextResolver.Resolve("ᒉᒖᒧᒉ") + str2;
                }
            }
            str = str + str2;
            return (str + this.Caption);
        }

        /// <summary>
        /// Empties the child collection and drops it, so the next ChildMembers read loads the
        /// children again. The cached ChildMemberCount is kept. Anyone else holding the old
        /// collection instance sees it emptied.
        /// </summary>
        public void ResetChildInfo()
        {
            if (!ReferenceEquals(this.childMembers, null))
            {
                this.childMembers.Clear();
                this.childMembers = null;
            }
        }

        /// <summary>
        /// Returns the members at positions start up to start+count, stopping at the end of the
        /// list. When start is 0 and count covers the whole list, the input collection itself is
        /// returned. For example, 10 members with start 8 and count 5 give members 8 and 9, and a
        /// start of 10 or more gives an empty collection.
        /// </summary>
        internal static MemberCollection SliceMembers(object parent, MemberCollection members, long start, long count)
        {
            if ((start == 0L) && (count >= members.Count))
            {
                return members;
            }
            long num = ((start + count) < members.Count) ? (start + count) : members.Count;
            // When parent is a Level or a Member, adding to the new collection reassigns each
            // copied member's ParentLevel or ParentMember to it.
            MemberCollection memberCollection = new MemberCollection(parent);
            for (long i = start; i < num; i++)
            {
                memberCollection.Add(members[(int) i]);
            }
            return memberCollection;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reading Properties creates an empty collection first if none exists. The child
        /// collection is disposed, which only empties it, so child Member objects are not disposed
        /// here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Properties.Clear();
                this.parentMember = null;
                this.parentLevel = null;
                if (this.childMembers != null)
                {
                    this.childMembers.Dispose();
                }
                this.childMembers = null;
            }
        }

        /// <summary>
        /// Uses only the level that is already set, and does not resolve a level by name as
        /// GetDimension does.
        /// </summary>
        public Hierarchy GetHierarchy()
        {
            if (this.ParentLevel != null)
            {
                return this.ParentLevel.ParentHierarchy;
            }
            return null;
        }
    }

    /// <summary>
    /// List of members with an index keyed by the hash code of each UniqueName. Members added
    /// through this class get their parent link set from the collection's owner.
    /// </summary>
    [Serializable]
    public class MemberCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// Owner of the collection: a Level, a Member, a data provider, or null. It decides both
        /// setParent and cacheType.
        /// </summary>
        private object parent;
        /// <summary>
        /// Only the first member added under a given hash code is stored. Later members with the
        /// same code are not indexed until that entry is removed.
        /// </summary>
        private Dictionary<int, Member> uniqueNameCache = new Dictionary<int, Member>();

        public MemberCollection(object parent)
        {
            // A collection passed as the owner is replaced by its own owner, so collections built
            // from another collection share its owner.
            if (parent is MemberCollection)
            {
                this.parent = ((MemberCollection) parent).parent;
            }
            else
            {
                this.parent = parent;
            }
        }

        private MemberCollection()
        {
        }

        [Description("Gets a member object by index.")]
        public Member this[int index]
        {
            get => 
                (Member) base.List[index];
            // The index entry for the old member's unique-name hash is removed before the new
            // member's entry is added. OnSetComplete then sets the new member's parent link.
            set
            {
                this.removeUniqueNameHashCode((Member) base.List[index]);
                base.List[index] = value;
                this.addUniqueNameHashCode(value);
            }
        }

        /// <summary>
        /// The index entry is removed by hash code even when the member is not in the list, or when
        /// a different member holds that entry.
        /// </summary>
        public void Remove(Member member)
        {
            this.removeUniqueNameHashCode(member);
            base.List.Remove(member);
        }

        /// <summary>
        /// List.Add triggers OnInsertComplete, which sets the member's parent link from this
        /// collection's owner.
        /// </summary>
        public int Add(Member member)
        {
            this.addUniqueNameHashCode(member);
            return base.List.Add(member);
        }

        public void Insert(int index, Member member)
        {
            base.List.Insert(index, member);
            this.addUniqueNameHashCode(member);
        }

        /// <summary>
        /// Adds each member one at a time, so the parent link is set for each and the index keeps
        /// only the first member with a given hash code.
        /// </summary>
        public void AddRange(MemberCollection memberCollection)
        {
            foreach (Member member in memberCollection)
            {
                base.List.Add(member);
                this.addUniqueNameHashCode(member);
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison; returns the first match or null.
        /// </summary>
        public Member FindByName(string name)
        {
            foreach (Member member in base.List)
            {
                if (member.Name == name)
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the hash code alone; the stored member's UniqueName is not compared again.
        /// </summary>
        public Member FindByHashCode(int code)
        {
            SchemaCacheType? cacheType = this.cacheType;
            if (this.uniqueNameCache.ContainsKey(code))
            {
                return this.uniqueNameCache[code];
            }
            return null;
        }

        /// <summary>
        /// A null uniqueName throws, because GetHashCode is called on it. The index entry is
        /// checked against the name; when another name holds that hash code, the list is scanned.
        /// </summary>
        public Member FindByUniqueName(string uniqueName)
        {
            Member member = this.FindByHashCode(uniqueName.GetHashCode());
            if ((member == null) || (member.UniqueName == uniqueName))
            {
                return member;
            }
            foreach (Member candidate in base.List)
            {
                if (candidate.UniqueName == uniqueName)
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts the inner list directly, which skips the collection's insert and set hooks. The
        /// index is keyed by name, not position, so it stays valid. Order None leaves the list
        /// unchanged.
        /// </summary>
        public void Sort(MemberSortOrder sortOrder)
        {
            if (sortOrder != MemberSortOrder.None)
            {
                base.InnerList.Sort(new MemberSortComparer(sortOrder));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SortWithParents(MemberSortOrder sortOrder)
        {
            // Always sorts, even for order None, using the level-depth comparer.
            base.InnerList.Sort(new LevelDepthComparer(sortOrder));
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clear runs OnClear, which empties the index. The index is then set to null, so the
        /// collection cannot be used after Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.parent = null;
                this.Clear();
                this.uniqueNameCache.Clear();
                this.uniqueNameCache = null;
            }
        }

        /// <summary>
        /// CollectionBase calls this before the list is emptied, and the index is emptied with it.
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();
            this.uniqueNameCache.Clear();
        }

        protected override void OnInsertComplete(int index, object value)
        {
            this.setParent(value);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            this.setParent(newValue);
        }

        /// <summary>
        /// A Level owner sets the member's ParentLevel. A Member owner sets ParentMember through
        /// its setter, which does not trigger a provider lookup. Any other owner leaves the member
        /// unchanged.
        /// </summary>
        private void setParent(object obj)
        {
            if (obj is Member)
            {
                Member member = (Member) obj;
                if (this.parent is Dundas.Olap.Data.Level)
                {
                    member.ParentLevel = (Dundas.Olap.Data.Level) this.parent;
                }
                else if (this.parent is Member)
                {
                    member.ParentMember = (Member) this.parent;
                }
            }
        }

        private void addUniqueNameHashCode(Member member)
        {
            SchemaCacheType? cacheType = this.cacheType;
            int hashCode = member.UniqueName.GetHashCode();
            if (!this.uniqueNameCache.ContainsKey(hashCode))
            {
                this.uniqueNameCache.Add(hashCode, member);
            }
        }

        private void removeUniqueNameHashCode(Member member)
        {
            SchemaCacheType? cacheType = this.cacheType;
            int hashCode = member.UniqueName.GetHashCode();
            if (this.uniqueNameCache.ContainsKey(hashCode))
            {
                this.uniqueNameCache.Remove(hashCode);
            }
        }

        /// <summary>
        /// Follows the owner chain to a data provider's cache type, recursing through a collection
        /// owner. Any missing link, or any other exception on the way, gives null.
        /// </summary>
        private SchemaCacheType? cacheType
        {
            get
            {
                try
                {
                    return this.parent is IDataProvider ? new SchemaCacheType?(((IDataProvider) this.parent).CacheType) : ((this.parent is Member) ? new SchemaCacheType?(((Member) this.parent).GetDimension().ParentCubeDataSchema.DataProvider.CacheType) : ((this.parent is MemberCollection) ? ((MemberCollection) this.parent).cacheType : ((this.parent is Level) ? new SchemaCacheType?(((Level) this.parent).ParentHierarchy.ParentDimension.ParentCubeDataSchema.DataProvider.CacheType) : ((SchemaCacheType?) null))));
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shallow copy with the same owner and the same Member instances; AddRange re-applies the
        /// owner's parent links to those members.
        /// </summary>
        public MemberCollection Clone()
        {
            MemberCollection memberCollection = new MemberCollection(this.parent);
            memberCollection.AddRange(this);
            return memberCollection;
        }
    }

    /// <summary>
    /// Measure with the cube name, schema and group name it belongs to.
    /// </summary>
    [Serializable]
    public class MeasureBase : MeasureItemBase, IDisposable
    {
        private string parentCubeName = string.Empty;
        private CubeDataSchema parentCubeDataSchema;
        private string groupName = string.Empty;

        public MeasureBase()
        {
        }

        [Description("Gets or sets the parent cube name."), DefaultValue("")]
        public string ParentCubeName
        {
            get => 
                this.parentCubeName;
            set => 
                this.parentCubeName = value;
        }

        [Description("Gets or sets the parent cube data schema object."), DefaultValue((string) null)]
        public CubeDataSchema ParentCubeDataSchema
        {
            get => 
                this.parentCubeDataSchema;
            set => 
                this.parentCubeDataSchema = value;
        }

        [DefaultValue(""), Description("Gets or sets the measure group name.")]
        public string GroupName
        {
            get => 
                this.groupName;
            set => 
                this.groupName = value;
        }

        public override string ToString()
        {
            if (base.Caption.Length > 0)
            {
                return base.Caption;
            }
            return base.Name;
        }

        /// <summary>
        /// The group name serves as the parent name; derived types may override this.
        /// </summary>
        public virtual string GetParentName() => 
            this.GroupName;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases nothing at this level; derived types may override it to release their own
        /// resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
