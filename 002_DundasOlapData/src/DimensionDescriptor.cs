/*
 * Describes one cube dimension for a report: its name, the level in use, the chosen members with
 * their properties, an optional named set, parent member unique names, member ranges and a sort
 * order. The drill methods and GetHierarchy take a CubeDataSchema and resolve the stored dimension
 * and level names against it by plain name or unique name. LoadFromXmlNode and SaveAsXmlNode write
 * and read the same "Dimension" element, with optional "Members", "Parents" and
 * "MemberRangeCollection" children, through private helpers. Equality compares only the name,
 * level, flag, sort order and member list, and Clone copies every setting into a new instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// Dimension/hierarchy settings.
    /// </summary>
    public class DimensionDescriptor : IDisposable
    {
        #region " private fields "

        /// <summary>
        /// Flag that indicates if the full dimension hierarchy should be displayed.
        /// </summary>
        bool showAllParentLevels = false;


        /// <summary>
        /// Hierarchy/Dimesion members by unique name sort order.
        /// </summary>
        MemberSortOrder memberSortOrder;


        /// <summary>
        /// Ranges for the dimension.
        /// </summary>
        DimensionMemberRangeCollection dimensionMemberRanges;

        #endregion
        #region " private field accessors "

        /// <summary>
        /// Stored trimmed when set through the constructors or DimensionName, but LoadFromXmlNode
        /// assigns the attribute text untrimmed.
        /// </summary>
        private string dimensionName = String.Empty;
        /// <summary>
        /// Holds either a level name or a level unique name; an empty value means the dimension's
        /// default level, which GetHierarchy and GetPrevNextLevelNames both handle.
        /// </summary>
        private string levelName = String.Empty;
        /// <summary>
        /// Created once per instance and reused, so loading, drilling or changing the sort order
        /// clears it in place and never replaces it.
        /// </summary>
        private DimensionMemberDescriptorCollection members = new DimensionMemberDescriptorCollection();
        /// <summary>
        /// An empty string means no named set is used, which is what IsNamedSetUsed tests.
        /// </summary>
        private string namedSetName = String.Empty;
        /// <summary>
        /// Unique names of parent members, written as "Parents/Member" elements and read back by
        /// LoadParentList; it is never filled from the schema here.
        /// </summary>
        private List<string> parentList = new List<string>();

        #endregion

        #region " constructors "

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DimensionDescriptor()
        {
            // Every constructor builds the range collection with this instance as its owner, so
            // the field is never null after construction.
            dimensionMemberRanges = new DimensionMemberRangeCollection(this);
        }

        /// <summary>
        /// Constructor. Set dimension descriptor properties.
        /// </summary>
        public DimensionDescriptor(string dimensionName)
        {
            // Calling Trim on a null name throws a NullReferenceException, so callers must pass a
            // string.
            this.dimensionName = dimensionName.Trim();
            dimensionMemberRanges = new DimensionMemberRangeCollection(this);
        }

        /// <summary>
        /// Constructor. Set dimension descriptor properties.
        /// </summary>
        public DimensionDescriptor(string dimensionName, string levelName)
        {
            this.dimensionName = dimensionName.Trim();
            this.levelName = levelName.Trim();
            dimensionMemberRanges = new DimensionMemberRangeCollection(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DimensionDescriptor(string dimensionName, string levelName, params string[] memberNames)
        {
            // The level name is trimmed, but member names are handed to the collection's Add
            // unchanged.
            this.dimensionName = dimensionName.Trim();
            this.levelName = levelName.Trim();
            foreach (string member in memberNames)
            {
                // Members are added before the range collection exists, which works because the
                // members field is initialised at its declaration.
                Members.Add(member);
            }
            dimensionMemberRanges = new DimensionMemberRangeCollection(this);
        }
        #endregion

        /// <summary>
        /// List of members parents unique names
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Description("For Internal use")]
        public List<string> ParentList
        {
            // Returns the live list, so callers can change it directly, and those changes are
            // saved by SaveAsXmlNode.
            get { return parentList; }
        }

        /// <summary>
        /// Ranges for the given DimensionDescriptor.
        /// </summary>
        [Description("Gets ranges for the given DimensionDescriptor.")]
        public DimensionMemberRangeCollection MembersRangeCollection
        {
            get { return dimensionMemberRanges; }
        }

        /// <summary>
        /// Gets if the NamedSet is used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool IsNamedSetUsed
        {
            // Because the setter trims, a name made only of spaces becomes empty and counts as not
            // used.
            get { return NamedSetName.Length > 0; }
        }

        /// <summary>
        /// Gets or sets the Named Set name.
        /// </summary>
        [Description("Gets or sets the Named Set name."), DefaultValue("")]
        public string NamedSetName
        {
            get { return namedSetName; }
            set { namedSetName = value.Trim(); }
        }

        /// <summary>
        /// Gets hierarchy/dimension members sorting order.
        /// </summary>
        [DefaultValue(MemberSortOrder.None), Description("Gets or sets dimension members sorting order.")]
        public MemberSortOrder MemberSortOrder
        {
            get { return memberSortOrder; }
            set
            {
                // Members are cleared only when the order actually changes; setting the same value
                // keeps the current selection.
                if (memberSortOrder != value)
                {
                    memberSortOrder = value;
                    // A change of sort order drops every chosen member. SetMemberSort and
                    // LoadFromXmlNode set the field directly and skip this clearing.
                    Members.Clear();
                }
            }
        }

        /// <summary>
        /// Gets a flag that indicates if full dimension hierarchy should be
        /// displayed for this dimension in the UI controls.
        /// By default - this property is set to 'false'.
        /// </summary>
        [Description("Gets or sets a flag that indicates if full dimension hierarchy should be displayed for this dimension in the UI controls."), DefaultValue(false)]
        public bool ShowAllParentLevels
        {
            get { return showAllParentLevels; }
            set { this.showAllParentLevels = value; }
        }

        /// <summary>
        /// Gets a dimension name.
        /// </summary>
        [Description("Gets or sets the dimension name."), DefaultValue("")]
        public string DimensionName
        {
            get { return dimensionName; }
            set { dimensionName = value.Trim(); }
        }

        /// <summary>
        /// Gets the dimension default level name.
        /// </summary>
        [Description("Gets or sets the dimension default level name."), DefaultValue("")]
        public string LevelName
        {
            get { return levelName; }
            set { levelName = value.Trim(); }
        }

        /// <summary>
        /// Gets a dimension member names collection.
        /// </summary>
        [Description("Gets the collection of dimension members."), DefaultValue("")]
        public DimensionMemberDescriptorCollection Members
        {
            get { return members; }
        }

        /// <summary>
        /// Equal operator.
        /// </summary>
        public static bool operator ==(DimensionDescriptor left, DimensionDescriptor right)
        {
            // Two null references are equal, and a single null is unequal to any instance. The
            // casts to object stop this operator from calling itself.
            if (((object)left == null) && ((object)right == null))
            {
                return true;
            }
            if ((object)left == null)
            {
                return false;
            }
            if ((object)right == null)
            {
                return false;
            }
            // String comparison here is ordinal and case-sensitive, so "Year" and "year" give
            // unequal descriptors.
            if ((left.DimensionName != right.DimensionName) ||
                (left.LevelName != right.LevelName))
            {
                return false;
            }
            if (left.ShowAllParentLevels != right.ShowAllParentLevels)
            {
                return false;
            }
            if (left.MemberSortOrder != right.MemberSortOrder)
            {
                return false;
            }
            // Members are compared in order, so the same members in a different order are unequal.
            // NamedSetName, ParentList and the ranges are not compared.
            if (left.Members.Count != right.Members.Count)
            {
                return false;
            }
            for (int index = 0; index < left.Members.Count; index++)
            {
                // Uses the member descriptor type's own inequality for each pair at the same
                // index.
                if (left.Members[index] != right.Members[index])
                {
                    return false;
                }
            }

            return true;
        }

        public static bool operator !=(DimensionDescriptor left, DimensionDescriptor right)
        {
            // Defined as the negation of the equality operator, so both always agree.
            return !(left == right);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any non-descriptor argument, including null, goes to the base reference comparison
            // instead.
            DimensionDescriptor dd = obj as DimensionDescriptor;
            if ((DimensionDescriptor)null != dd)
            {
                return (this == dd);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Sets the sort order without clearing Members, unlike the MemberSortOrder property
        /// setter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public void SetMemberSort(MemberSortOrder memberSort)
        {
            memberSortOrder = memberSort;
        }

        /// <summary>
        /// Returns a new descriptor with every member descriptor and range cloned, so changes to
        /// the copy's collections do not reach this instance's collections.
        /// </summary>
        public DimensionDescriptor Clone()
        {
            DimensionDescriptor clonedDimension =
                new DimensionDescriptor(DimensionName, LevelName);

            // Assigns the fields directly rather than through the property, because the
            // MemberSortOrder setter would clear the members copied next.
            clonedDimension.memberSortOrder = memberSortOrder;
            clonedDimension.showAllParentLevels = showAllParentLevels;

            foreach(DimensionMemberDescriptor memberDesc in Members)
            {
                clonedDimension.Members.Add(memberDesc.Clone());
            }

            // The parent list is not copied, so the clone starts with an empty ParentList.
            clonedDimension.namedSetName = namedSetName;

            foreach(DimensionMembersRange range in MembersRangeCollection)
            {
                clonedDimension.MembersRangeCollection.Add
                    (range.Clone()); 
            }

            return clonedDimension;
        }

        public bool DrillUpLevel(CubeDataSchema dataSchema)
        {
            // Defaults to skipping an "All" level, so drilling up never lands on the top "All"
            // level.
            return DrillUpLevel(dataSchema, true);
        }

        /// <summary>
        /// Moves to the level just above the current one in the first hierarchy that contains it.
        /// For example, with levels All, Year, Quarter and LevelName "Year", ignoreAllLevel true
        /// gives an empty up name and returns false, while false moves to the All level.
        /// </summary>
        public bool DrillUpLevel(CubeDataSchema dataSchema, bool ignoreAllLevel)
        {
            string levelDown;
            string levelUp;

            GetPrevNextLevelNames(dataSchema, ignoreAllLevel, out levelDown, out levelUp);

            if (levelUp.Length > 0)
            {
                // Chosen members belong to the old level, so they are dropped before the level
                // changes.
                Members.Clear();
                LevelName = levelUp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always skips the "All" level check, which does not matter here because only the level
        /// below is used.
        /// </summary>
        public bool DrillDownLevel(CubeDataSchema dataSchema)
        {
            string levelDown;
            string levelUp;

            GetPrevNextLevelNames(dataSchema, true, out levelDown, out levelUp);

            if (levelDown.Length > 0)
            {
                // Stores the lower level's ToUniqueString form, so after a drill LevelName holds
                // that form rather than a plain name.
                LevelName = levelDown;
                Members.Clear();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the hierarchy that owns the current level. With no level set it returns the
        /// dimension's default hierarchy. Otherwise it searches the schema by unique name and then
        /// by name within this dimension, and it returns null when neither search finds a level.
        /// </summary>
        public Hierarchy GetHierarchy(CubeDataSchema dataSchema)
        {
            if (string.IsNullOrEmpty(LevelName))
            {
                // Default level specified.
                Dimension dimension = GetDimension(dataSchema);
                if(dimension != null)
                {
                    return dimension.GetDefaultHierarchy();
                }
            }
            else
            {
                // Unlike GetDimension, this branch does not check dataSchema for null before using
                // it.
                Level level = dataSchema.FindLevelByUniqueName(LevelName);
                if (level == null)
                {
                    // Try to look it up by name.
                    level = dataSchema.FindLevelByName(DimensionName, LevelName);
                }
                if (level != null)
                {
                    return level.ParentHierarchy;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first schema dimension whose Name or UniqueName equals DimensionName
        /// exactly, or null when the schema is null or nothing matches.
        /// </summary>
        public Dimension GetDimension(CubeDataSchema dataSchema)
        {
            if (null != dataSchema)
            {
                foreach (Dimension dim in dataSchema.Dimensions)
                {
                    if (dim.Name == DimensionName ||
                        dim.UniqueName == DimensionName)
                    {
                        return dim;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both outputs start as empty strings, and an empty string means "no such level". The
        /// search stops at the first matching level in the first hierarchy, in the order the
        /// dimension lists its hierarchies.
        /// </summary>
        public void GetPrevNextLevelNames(CubeDataSchema dataSchema, bool ignoreLevelTypeAll, out string levelDownName, out string levelUpName)
        {
            levelUpName = string.Empty;
            levelDownName = string.Empty;

            Dimension dimension = GetDimension(dataSchema);
            if (null != dimension)
            {
                foreach (Hierarchy hierarchy in dimension.Hierarchies)
                {
                    for (int index = 0; index < hierarchy.Levels.Count; index++)
                    {
                        Level level = hierarchy.Levels[index];
                        // An empty LevelName matches the first level of the first hierarchy, so
                        // with levels All, Year, Quarter the up name stays empty and the down name
                        // is Year's unique string.
                        if (level.Name == LevelName ||
                            level.UniqueName == LevelName ||
                            LevelName.Length == 0)
                        {
                            if (index > 0)
                            {
                                levelUpName = hierarchy.Levels[index - 1].ToUniqueString();
                                // Clears the up name only when the level above is of type All; the
                                // down name is never filtered.
                                if (true == ignoreLevelTypeAll)
                                {
                                    if (hierarchy.Levels[index - 1].LevelType == LevelType.All)
                                    {
                                        levelUpName = string.Empty;
                                    }
                                }
                            }
                            if (index < hierarchy.Levels.Count - 1)
                            {
                                levelDownName = hierarchy.Levels[index + 1].ToUniqueString();
                            }
                            // Returning here keeps a level name that appears in more than one
                            // hierarchy from being matched again in a later one.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces this descriptor's state from a "Dimension" element. Attributes that are absent
        /// keep their current values, while members, parents and ranges are cleared and reloaded,
        /// so loading into a used instance keeps old scalar settings but replaces all collections.
        /// </summary>
        public void LoadFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode.Name != "Dimension")
            {
                throw (new FormatException("Corrupted XML data file. Should be 'Dimension' tag."));
            }

            foreach (XmlAttribute attribute in xmlNode.Attributes)
            {
                switch (attribute.Name)
                {
                    case "Name":
                        // Values are taken as written, without the trimming the property setters
                        // apply.
                        dimensionName = attribute.Value;
                        break;
                    case "NamedSetName":
                        namedSetName = attribute.Value;
                        break;
                    case "DefaultLevelName":
                        levelName = attribute.Value;
                        break;
                    case "ShowAllParentLevels":
                        // Boolean.Parse accepts only "True" or "False" in any letter case plus
                        // surrounding spaces, matching what bool.ToString writes in SaveAsXmlNode,
                        // and throws a FormatException for anything else.
                        showAllParentLevels = System.Boolean.Parse(attribute.Value);
                        break;
                    case "SortOrder":
                        // Enum.Parse is case-sensitive here and throws an ArgumentException for a
                        // name that MemberSortOrder does not define.
                        memberSortOrder = (MemberSortOrder)Enum.Parse(typeof(MemberSortOrder), attribute.Value);
                        break;
                    default:
                        // Any attribute outside the five written by SaveAsXmlNode rejects the
                        // whole element.
                        throw (new FormatException("Corrupted XML data file. Unknown attribute name '" + attribute.Name + "' in the 'Dimension' tag."));
                }
            }

            // Load member names.
            LoadMembersCollection(xmlNode);

            //Load the parent list.
            LoadParentList(xmlNode);
            
                // Load the member ranges list.
            LoadMembersRangeCollection(xmlNode);

            
        }

        /// <summary>
        /// Builds a detached "Dimension" element owned by xmlDocument; the caller must append it.
        /// All five scalar attributes are always written, even when empty, so LoadFromXmlNode sets
        /// every one of them on reload.
        /// </summary>
        public XmlNode SaveAsXmlNode(XmlDocument xmlDocument)
        {
            // Create dimension tag.
            XmlNode xmlNode = xmlDocument.CreateElement("Dimension");
            XmlAttribute xmlAttrib;
            xmlAttrib = xmlDocument.CreateAttribute("Name");
            xmlAttrib.Value = dimensionName;
            xmlNode.Attributes.Append(xmlAttrib);
            xmlAttrib = xmlDocument.CreateAttribute("DefaultLevelName");
            xmlAttrib.Value = levelName;
            xmlNode.Attributes.Append(xmlAttrib);
            xmlAttrib = xmlDocument.CreateAttribute("NamedSetName");
            xmlAttrib.Value = namedSetName;
            xmlNode.Attributes.Append(xmlAttrib);
            xmlAttrib = xmlDocument.CreateAttribute("ShowAllParentLevels");
            xmlAttrib.Value = showAllParentLevels.ToString();
            xmlNode.Attributes.Append(xmlAttrib);
            xmlAttrib = xmlDocument.CreateAttribute("SortOrder");
            xmlAttrib.Value = memberSortOrder.ToString();
            xmlNode.Attributes.Append(xmlAttrib);
            // No "Members" element is written for an empty collection, and on load its absence
            // leaves Members empty.
            if (Members.Count > 0)
            {
                // Create <Members> tag.
                XmlNode membersNode = xmlDocument.CreateElement("Members");
                xmlNode.AppendChild(membersNode);
                // Add members.
                foreach (DimensionMemberDescriptor desc in Members)
                {
                    // A member with neither a name nor a unique name is skipped, so such entries
                    // do not survive a save and reload.
                    if (desc.MemberName.Length > 0 || desc.MemberUniqueName.Length > 0)
                    {
                        // Create <Member> tag.
                        XmlNode memberNode = xmlDocument.CreateElement("Member");
                        membersNode.AppendChild(memberNode);
                        if (desc.MemberName.Length > 0)
                        {
                            xmlAttrib = xmlDocument.CreateAttribute("Name");
                            xmlAttrib.Value = desc.MemberName;
                            memberNode.Attributes.Append(xmlAttrib);
                        }
                        if (desc.MemberUniqueName.Length > 0)
                        {
                            xmlAttrib = xmlDocument.CreateAttribute("UniqueName");
                            xmlAttrib.Value = desc.MemberUniqueName;
                            memberNode.Attributes.Append(xmlAttrib);
                        }
                        // The "PropertyCollection" element is written as the member's only child,
                        // which LoadMembersCollection relies on by reading FirstChild.
                        if (desc.Properties.Count > 0)
                        {
                            XmlNode PropertiesNode = xmlDocument.CreateElement("PropertyCollection");
                            memberNode.AppendChild(PropertiesNode);
                            for (int i = 0; i < desc.Properties.Count; i++)
                            {
                                Property prop = desc.Properties[i];
                                XmlNode PropertyNode = xmlDocument.CreateElement("Property");
                                xmlAttrib = xmlDocument.CreateAttribute("Name");
                                xmlAttrib.Value = prop.Name;
                                PropertyNode.Attributes.Append(xmlAttrib);

                                xmlAttrib = xmlDocument.CreateAttribute("Value");
                                // Formatting with "{0}" turns a null value into an empty string
                                // and any other value into its ToString text, so values come back
                                // as strings after loading.
                                xmlAttrib.Value = String.Format("{0}", prop.Value);
                                PropertyNode.Attributes.Append(xmlAttrib);
                                PropertiesNode.AppendChild(PropertyNode);
                            }
                        }
                    }
                }
            }

            //Save the parent list.
            SaveParentList(xmlDocument, xmlNode);
            
                //Save the Member ranges

            SaveMembersRangeCollection(xmlDocument, xmlNode);
            
            return xmlNode;
        }


        /// <summary>
        /// Writes a member as an element with the given tag, adding Name and UniqueName only when
        /// they are non-empty. Used for the "Left" and "Right" ends of a range.
        /// </summary>
        private static XmlNode SaveMember(XmlDocument xmlDoc, DimensionMemberDescriptor member, string xmlNodeName)
        {
            XmlNode xmlNode = xmlDoc.CreateElement(xmlNodeName);
            XmlAttribute xmlAttrib;
            
            if (member.MemberName.Length > 0)
            {
                xmlAttrib = xmlDoc.CreateAttribute("Name");
                xmlAttrib.Value = member.MemberName;
                xmlNode.Attributes.Append(xmlAttrib);
            }
            if (member.MemberUniqueName.Length > 0)
            {
                xmlAttrib = xmlDoc.CreateAttribute("UniqueName");
                xmlAttrib.Value = member.MemberUniqueName;
                xmlNode.Attributes.Append(xmlAttrib);
            }
            return xmlNode;
        }

        /// <summary>
        /// Reads the element that SaveMember writes. An attribute that is absent leaves the new
        /// descriptor's default value in place.
        /// </summary>
        private static DimensionMemberDescriptor LoadMember(XmlNode xmlNode)
        {
            DimensionMemberDescriptor member = new DimensionMemberDescriptor();
            XmlAttribute xmlAttrib = xmlNode.Attributes["Name"];
            if (null != xmlAttrib)
            {
                member.MemberName = xmlAttrib.Value;
            }
            xmlAttrib = xmlNode.Attributes["UniqueName"];
            if (null != xmlAttrib)
            {
                member.MemberUniqueName = xmlAttrib.Value;
            }
            return member;
        }

        /// <summary>
        /// Clears Members first, then rebuilds it from "Members/Member" elements. Any other child
        /// element under "Members" throws a FormatException.
        /// </summary>
        private void LoadMembersCollection(XmlNode xmlNode)
        {
            Members.Clear();

            XmlNode membersNode = AxisDescriptor.FindChildNode(xmlNode, "Members");

            if (membersNode != null)
            {
                foreach (XmlNode memberNode in membersNode.ChildNodes)
                {
                    if (memberNode.Name != "Member")
                    {
                        throw (new FormatException("Corrupted XML data file. Should be 'Member' inside the 'Members' tag"));
                    }
                    DimensionMemberDescriptor member =
                        new DimensionMemberDescriptor();
                    XmlAttribute xmlAttrib = memberNode.Attributes["Name"];
                    if (null != xmlAttrib)
                    {
                        member.MemberName = xmlAttrib.Value;
                    }
                    xmlAttrib = memberNode.Attributes["UniqueName"];
                    if (null != xmlAttrib)
                    {
                        member.MemberUniqueName = xmlAttrib.Value;
                    }


                    //Read Member's properties
                    if (memberNode.ChildNodes.Count > 0)
                    {
                        // The member's first child is taken as the property container whatever its
                        // name, and each of its children must carry both Name and Value
                        // attributes.
                        XmlNode node = memberNode.FirstChild;
                        foreach (XmlNode item in node.ChildNodes)
                        {
                            XmlNode nam = item.Attributes.GetNamedItem("Name");
                            XmlNode val = item.Attributes.GetNamedItem("Value");
                            try
                            {
                                member.Properties.Add(nam.Value, val.Value);
                            }
                            catch (Exception)
                            {
                                // The exception is rethrown unchanged, so a failed property add
                                // stops the whole load.
                                throw;
                            }
                        }                        
                    }
                    Members.Add(member);
                }
            }
        }

        /// <summary>
        /// Load the parent list.
        /// </summary>
        private void LoadParentList(XmlNode xmlNode)
        {
            // Cleared first, so a missing "Parents" element gives an empty list rather than
            // keeping the old entries.
            parentList.Clear();
            XmlNode parentsNode = AxisDescriptor.FindChildNode(xmlNode, "Parents");
            if (parentsNode != null)
            {
                foreach(XmlNode parentNode  in parentsNode.ChildNodes)
                {
                    if (parentNode.Name != "Member")
                    {
                        throw (new FormatException("Corrupted XML data file. Should be 'Member' inside the 'Members' tag"));
                    }
                    XmlAttribute xmlAttrib = parentNode.Attributes["UniqueName"];
                    // Each parent element must have a UniqueName attribute; its value is added in
                    // document order.
                    parentList.Add(xmlAttrib.Value);
                }
            }
        }

        /// <summary>
        /// Load memebers Ranges
        /// </summary>
        private void LoadMembersRangeCollection(XmlNode xmlNode)
        {
            
            // Reads the Left/Right pairs that SaveMembersRangeCollection writes; each "Left" starts
            // a new range. A "Right" with no open range, a second "Right", or any other tag throws a
            // FormatException.
            XmlNode memberRangesNode = AxisDescriptor.FindChildNode(xmlNode, "MemberRangeCollection");
            MembersRangeCollection.Clear();
            if (memberRangesNode != null)
            {
                // An empty "MemberRangeCollection" element gives no range.
                DimensionMembersRange range = null;
                foreach (XmlNode memberRangesChildNode  in memberRangesNode.ChildNodes)
                {
                    if (memberRangesChildNode.Name == "Left")
                    {
                        range = new DimensionMembersRange();
                        MembersRangeCollection.Add(range);
                        range.Left = LoadMember(memberRangesChildNode);
                    }
                    else if(memberRangesChildNode.Name == "Right" && null != range && null == range.Right)
                    {
                        range.Right = LoadMember(memberRangesChildNode);
                    }
                    else
                    {
                        throw (new FormatException("Corrupted XML data file. Should be only two tags 'Left' and 'Right' inside the 'MemberRange' tag"));
                    }
                }
            }
        }

        /// <summary>
        /// Save the parent Names.
        /// </summary>
        private void SaveParentList(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            // Writes "Parents/Member" elements with UniqueName only, which is the shape
            // LoadParentList expects, and writes nothing for an empty list.
            if(parentList.Count > 0)
            {
                XmlNode parentsNode = xmlDoc.CreateElement("Parents");
                xmlNode.AppendChild(parentsNode);

                for (int i = 0; i < parentList.Count; i++)
                {
                    XmlNode memberNode = xmlDoc.CreateElement("Member");
                    parentsNode.AppendChild(memberNode);

                    XmlAttribute xmlAttrib = xmlDoc.CreateAttribute("UniqueName");
                    xmlAttrib.Value = parentList[i];
                    memberNode.Attributes.Append(xmlAttrib);

                }
            }
        }

        /// <summary>
        /// Save the ranges
        /// </summary>
        private void SaveMembersRangeCollection(XmlDocument xmlDoc, XmlNode xmlNode)
        {
             // The container element is written whenever the collection is non-empty, even if no
             // range passes IsValid.
             if (MembersRangeCollection.Count > 0)
             {
                    XmlNode memberRangeNode = xmlDoc.CreateElement("MemberRangeCollection");
                    xmlNode.AppendChild(memberRangeNode);

                    foreach(DimensionMembersRange range in MembersRangeCollection)
                    {
                        // Only ranges that report themselves valid are written, as a Left element
                        // followed by a Right element.
                        if (range.IsValid())
                        {
                            memberRangeNode.AppendChild(SaveMember(xmlDoc, range.Left, "Left"));
                            memberRangeNode.AppendChild(SaveMember(xmlDoc, range.Right, "Right"));
                        }
                    }
            }
        }

        #region " IDisposable "

        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        public void Dispose()
        {

            // Standard dispose pattern: the managed work is done in Dispose(true), and
            // finalisation is then suppressed for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the members collection is released. After this, Members returns null, so the
            // descriptor should not be used again.
            if (disposing)
            {
                // Dispose members
                if (null != Members)
                {
                    members.Dispose();
                    members = null;
                }
            }
        }
        #endregion
    }
}
