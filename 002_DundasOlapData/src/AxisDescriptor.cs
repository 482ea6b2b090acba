/*
 * Holds the settings used to build one result axis: a list of dimension descriptors, a sorting and
 * filtering object, a list of expanded tuple path strings and a totals flag. GetMembersSortOrder
 * lets a level find its dimension's sort order among the descriptors. SaveAsXmlNode writes the
 * descriptors, the sorting settings and the expanded paths into a given node, in that order.
 * LoadFromXmlNode reads the same layout back, validates element names and throws FormatException
 * on a mismatch. Clone copies the descriptors and the sorting settings through their own Clone
 * methods, plus the expanded paths and the totals flag, and Dispose disposes the descriptors one by one.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// Provides settings to create a cellset Axis object. DimensionDescriptors collection encapsulates
    /// commands to retrieve dimension members. ExpandedTuples collection provides functionality to define
    /// multi-dimensional members layout. MemberSorting collection defines sorting rules for the members retreived from a dimension
    /// </summary>
    public class AxisDescriptor : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Each entry is a path string saved and loaded verbatim as an attribute value; this class
        /// never parses it.
        /// </summary>
        private StringCollection m_expandedTuples = new StringCollection();
        private DimensionDescriptorCollection m_dimensions = new DimensionDescriptorCollection();
        private MemberSortingAndFiltering m_sortingAndFiltering = new MemberSortingAndFiltering();
        /// <summary>
        /// Defaults to true; saved only when false.
        /// </summary>
        private bool m_useTotals = true;

        #endregion

        public AxisDescriptor()
        {
        }
      
        #region Properties

        /// <summary>
        /// Gets or sets the MemberSortingAndFiltering object that defines sorting and filtering rules for the members of this axis.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets or sets the MemberSortingAndFiltering object that defines sorting and filtering rules for the members of this axis.")]
        public MemberSortingAndFiltering SortingAndFiltering
        {
            get { return m_sortingAndFiltering; }
            set { m_sortingAndFiltering = value; }
        }

        /// <summary>
        /// Gets collection of the DimensionDescriptor objects.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets collection of the DimensionDescriptor objects.")]
        public DimensionDescriptorCollection Dimensions
        {
            get
            {
                return m_dimensions;
            }
        }

        /// <summary>
        /// Collection of ordinal position path to expanded tuple. Expanded Tuple is an axis tuple that contains expanded member.
        /// </summary>
        public StringCollection ExpandedTuples
        {
            get { return m_expandedTuples; }
            set { m_expandedTuples = value; }
        }

        public bool UseTotals
        {
			get { return m_useTotals; }
			set { m_useTotals = value; }
		}

        #endregion

        /// <summary>
        /// Returns a copy of the object.
        /// </summary>
        /// <returns></returns>
        public AxisDescriptor Clone()
        {
            AxisDescriptor clone = new AxisDescriptor();
            // The sorting object and each dimension descriptor are copied through their own Clone
            // methods, and the descriptor copies are added to the clone's new collection.
            clone.SortingAndFiltering = m_sortingAndFiltering.Clone();
            
            foreach (DimensionDescriptor dimensionDescriptor in m_dimensions)
            {
                clone.Dimensions.Add(dimensionDescriptor.Clone());
            }
            foreach (string tuplePath in this.ExpandedTuples)
            {
                clone.ExpandedTuples.Add(tuplePath);
            }
            clone.UseTotals = this.UseTotals;

            return clone;
        }

        /// <summary>
        /// Finds a member sort order for the specified dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public MemberSortOrder GetMembersSortOrder(Dimension dimension)
        {
            // Descriptors are scanned in order, and the first whose DimensionName exactly equals
            // either the dimension's Name or its UniqueName wins. Example: a descriptor named
            // "[Time]" matches a dimension with Name "Time" and UniqueName "[Time]". With no
            // match, the result is MemberSortOrder.None.
            foreach (DimensionDescriptor dimDescriptor in this.Dimensions)
            {
                if (dimDescriptor.DimensionName == dimension.Name || dimDescriptor.DimensionName == dimension.UniqueName)
                {
                    return dimDescriptor.MemberSortOrder;
                }
            }
            return MemberSortOrder.None;
        }

        #region Xml Methods

        /// <summary>
        /// Loads settings from an XmlNode
        /// </summary>
        /// <param name="xmlNode"></param>
        public void LoadFromXmlNode(XmlNode xmlNode)
        {
            // The node passed in must be the axis descriptor element itself, not its parent; any
            // other name raises FormatException before anything is changed.
            if (xmlNode.Name != Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName)
            {
                throw new System.FormatException(String.Format(Resources_MONIKERS.Resource_InvalidXmlSchema, Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName));
            }

            XmlAttribute useTotalsAttr = xmlNode.Attributes[Resources_MONIKERS.Resource_UseTotalsXmlAttributeName];
            this.UseTotals = useTotalsAttr == null || Boolean.Parse(useTotalsAttr.Value);

            //fetch DimensionDescriptors
            this.Dimensions.Clear();
            // A missing dimension container is valid, because SaveAsXmlNode omits it for an empty
            // list; in that case the list stays empty after the Clear above.
            XmlNode dimsNode = FindChildNode(xmlNode, Resources_MONIKERS.Resource_DimensionDescriptorsXmlNodeName);
            if (dimsNode != null)
            {
                // Every child node becomes a descriptor, and its content is interpreted by
                // DimensionDescriptor.LoadFromXmlNode rather than here.
                foreach (XmlNode dimNode in dimsNode.ChildNodes)
                {
                    DimensionDescriptor dimD = new DimensionDescriptor();
                    dimD.LoadFromXmlNode(dimNode);
                    this.Dimensions.Add(dimD);
                }
            }
            
            // The sorting settings receive the axis node itself, the same node SaveAsXmlNode hands
            // to their save method, so they locate their own data within it.
            this.SortingAndFiltering.LoadFromXmlNode(xmlNode);


            this.ExpandedTuples.Clear();
            XmlNode expandedMembersNode = FindChildNode(xmlNode, (Resources_MONIKERS.Resource_ExpandedTuplePathsXmlNodeName));
            if (expandedMembersNode != null)
            {
                // As with dimensions, this container exists only when paths were saved, so its
                // absence leaves ExpandedTuples empty after the Clear above.
                LoadExpandedMembers(expandedMembersNode);
            }
        }

        private void LoadExpandedMembers(XmlNode parentNode)
        {
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                // Any child other than a tuple path element aborts the load with FormatException;
                // descriptors and sorting settings read before this point stay loaded.
                if (node.Name != Resources_MONIKERS.Resource_TuplePathXmlNodeName)
                {
                    throw new System.FormatException(String.Format(Resources_MONIKERS.Resource_InvalidXmlSchema, Resources_MONIKERS.Resource_TuplePathXmlNodeName));
                }
                // The value attribute is required, and values are appended in document order.
                XmlAttribute attr = node.Attributes[Resources_MONIKERS.Resource_ValueXmlAttributeName];
                this.ExpandedTuples.Add(attr.Value);
            }
        }

        private void SaveExpandedMembersToXmlNode(XmlNode parentNode)
        {
            foreach (string tuplePath in this.ExpandedTuples)
            {
                // Elements are created from the parent's owner document, so the parent must
                // already belong to a document, as the container built in SaveAsXmlNode does.
                XmlNode nodeToAdd = parentNode.OwnerDocument.CreateElement(Resources_MONIKERS.Resource_TuplePathXmlNodeName);
                XmlAttribute attr = parentNode.OwnerDocument.CreateAttribute(Resources_MONIKERS.Resource_ValueXmlAttributeName);
                attr.Value = tuplePath;
                nodeToAdd.Attributes.Append(attr);
                parentNode.AppendChild(nodeToAdd);
            }
        }

        /// <summary>
        /// Modified the input XmlNode by creating a node that contains object
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlNodeAxisDescriptor"></param>
        public void SaveAsXmlNode(XmlDocument xmlDocument, XmlNode xmlNodeAxisDescriptor)
        {
            if (!this.UseTotals)
            {
                XmlAttribute useTotalsAttr = xmlDocument.CreateAttribute(Resources_MONIKERS.Resource_UseTotalsXmlAttributeName);
                useTotalsAttr.Value = Boolean.FalseString;
                xmlNodeAxisDescriptor.Attributes.Append(useTotalsAttr);
            }

            //save DimensionDescriptors
            if (this.Dimensions.Count > 0)
            {
                // The container is written only for a non-empty list, and LoadFromXmlNode treats
                // its absence as an empty list.
                XmlNode dimsDescriptorsNode = xmlDocument.CreateElement(Resources_MONIKERS.Resource_DimensionDescriptorsXmlNodeName);

                foreach (DimensionDescriptor dimD in this.Dimensions)
                {
                    // Each descriptor builds its own node from the same document, and the nodes
                    // are appended in collection order, which a later load reproduces.
                    XmlNode dimNode = dimD.SaveAsXmlNode(xmlDocument);
                    dimsDescriptorsNode.AppendChild(dimNode);
                }

                xmlNodeAxisDescriptor.AppendChild(dimsDescriptorsNode);
            }

            //save sorting and filtering
            this.SortingAndFiltering.SaveAsXmlNode(xmlDocument, xmlNodeAxisDescriptor);

            //save expanded tuples
            if (this.ExpandedTuples.Count > 0)
            {
                // The paths are added to the container before it is attached to the axis node.
                // LoadFromXmlNode finds this container and the dimension container by name, not by
                // position.
                XmlNode expandedTuplesNode = xmlDocument.CreateElement(Resources_MONIKERS.Resource_ExpandedTuplePathsXmlNodeName);
                SaveExpandedMembersToXmlNode(expandedTuplesNode);
                xmlNodeAxisDescriptor.AppendChild(expandedTuplesNode);
            }
        }



        /// <summary>
        /// Searches direct children only, by exact case-sensitive name, and returns the first match
        /// or null; nested elements with the same name are not found.
        /// </summary>
        internal static XmlNode FindChildNode(XmlNode parentNode, string nodeName)
        {
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                if (node.Name == nodeName)
                {
                    return node;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Releases the dimension descriptors held by the axis descriptor.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes and removes the dimension descriptors.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dimensions != null)
                {
                    // Descriptors are taken from the front, disposed and removed until the
                    // collection is empty. The field is then nulled, so Dimensions returns null
                    // afterwards.
                    while (this.Dimensions.Count > 0)
                    {
                        DimensionDescriptor member = m_dimensions[0] as DimensionDescriptor;
                        member.Dispose();
                        member = null;
                        m_dimensions.RemoveAt(0);
                    }
                    m_dimensions = null;
                }
            }
        }
    }
}
