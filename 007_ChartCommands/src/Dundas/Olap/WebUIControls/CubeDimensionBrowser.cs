namespace Dundas.Olap.WebUIControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Dundas.Olap.Data;
    using Dundas.Olap.Manager;
    using System.Xml;

    using Dundas.Olap.WebUIControls;
    using ChartCommands;

    /// <summary>
    /// Web control that shows the measures, KPIs, named sets and dimensions of the cube as a tree.
    /// </summary>
    [
    ToolboxData("<{0}:CubeDimensionBrowser runat=\"server\" width=\"160px\" height=\"240px\"></{0}:CubeDimensionBrowser>"),
    Designer(typeof(OlapManagerSiteDesigner)),
    System.Drawing.ToolboxBitmap(typeof(CubeDimensionBrowser), "OLAP-DimensionBrowser.ico")
    ]
    public class CubeDimensionBrowser : WebControl, IOlapCallbackHandler, IOlapConditionalCallbackHandler, ILocalizableControl
    {
        private OlapTreeView _olapTree;

        /// <summary>The client-side state the browser's dialog hands to the page.</summary>
        internal DimensionBrowserDataManager DataManager
        {
            get { return new DimensionBrowserDataManager(this._olapTree); }
        }
        private DataAxisType _axisType;
        private OlapManager _olapManager;
        private bool _bDataCreated;
        private LocalizationParams _parameters;
        private bool _showKpis = true;
        private string _olapManagerID = string.Empty;				// the ID of the Olap Manager object

        /// <summary>
        /// Hashtable that contains cached URLs of images used inside of the tree
        /// </summary>
        private Hashtable resourcesHashtable = new Hashtable();

        /// <summary>
        /// Initializes a new instance of the <see cref="CubeDimensionBrowser"/> class.
        /// </summary>
        public CubeDimensionBrowser()
        {
            DundasGetResPage.ResetState();

            _olapTree = new OlapTreeView();
            _olapTree.AddCommandHandler(new CommandEventHandler(SyncPopulateNodeCommand));
            _olapTree.Populate += new TreeViewPopulateEventHandler(OlapTree_Populate);
            this.EnableViewState = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [we can show kpis].
        /// </summary>
        /// <value><c>true</c> if [we can show kpis]; otherwise, <c>false</c>.</value>
        public bool ShowKpis
        {
            get
            {
                return this._showKpis;
            }
            set
            {
                this._showKpis = value;
            }
        }

        /// <summary>
        /// Gets or sets a value which defines to which axis the result of double-clicking on the current item will be added.
        /// </summary>
        /// <value>The type of the axis.</value>
        [Browsable(false), DefaultValue(DataAxisType.None)]
        public virtual DataAxisType AxisType
        {
            get { return _axisType; }
            set { _axisType = value; }
        }

        /// <summary>
        /// Gets the dimensions style.
        /// </summary>
        /// <value>The style of tree nodes</value>
        [Category("Appearance"),
         Description("The style of tree nodes"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
         PersistenceMode(PersistenceMode.InnerProperty)]
        public OlapWebItemStyle NodeStyle
        {
            get
            {
                return this._olapTree.NodeStyle;
            }
        }

        /// <summary>
        /// Gets the selected item style.
        /// </summary>
        /// <value>The style of selected tree node.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance")]
        public OlapWebItemSelectedStyle SelectedNodeStyle
        {
            get
            {
                return this._olapTree.SelectedNodeStyle;
            }
        }

        /// <summary>
        /// Gets or sets OlapManager property.
        /// </summary>
        /// <value>The associated OlapManager object.</value>
        [Browsable(false),
        Description("The associated OlapManager object."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual OlapManager OlapManager
        {
            get
            {
                if (_olapManager == null && this.OlapManagerID != string.Empty && this.NamingContainer != null)
                {
                    _olapManager = (OlapManager)OlapHelpers.FindControlOrField(this.NamingContainer, this.OlapManagerID);
                }
                return _olapManager;
            }
            set
            {
                _olapManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the olap manager object
        /// </summary>
        [Description("Gets or sets the ID of Olap Manager object."), TypeConverter(typeof(OlapManagerNameConverter))]
        public string OlapManagerID
        {
            get
            {
                if (_olapManagerID == string.Empty && this.Site != null && this.Site.DesignMode)
                {
                    // put a default value here                
                    return (_DimensionBrowser.DefaultOlapManagerID);
                }
                else
                {
                    return (_olapManagerID);
                }
            }

            set
            {
                string newID = ((value == null) ? string.Empty : value);

                if (_olapManagerID != newID)
                {
                    this.OlapManager = null;
                    this._olapManagerID = newID;
                    if (_olapManagerID != string.Empty && this.NamingContainer != null)
                    {
                        this.OlapManager = (OlapManager)OlapHelpers.FindControlOrField(this.NamingContainer, _olapManagerID);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a real olap manager ID has been assigned.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if an olap manager ID is set; otherwise, <c>false</c>.
        /// </returns>
        internal bool HasValidOlapManagerId()
        {
            if (this._olapManagerID.Equals(_DimensionBrowser.DefaultOlapManagerID))
            {
                return false;
            }
            else if (this._olapManagerID.Length == 0)
            {
                return false;
            }

            // return true by default
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the server control persists its view state, and the view state of any child controls it contains, to the requesting client.
        /// </summary>
        /// <returns>true if the server control maintains its view state; otherwise false. The default is true.</returns>
        [DefaultValue(false)]
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }
            set
            {
                base.EnableViewState = value;
                this._olapTree.EnableViewState = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:System.Web.UI.WebControls.WebControl"></see> is enabled.
        /// </summary>
        /// <returns>true if this control is enabled; otherwise, false.</returns>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                this._olapTree.Enabled = value;
            }
        }

        internal OlapTreeView GetTreeView()
        {
            return _olapTree;
        }

        /// <summary>
        /// Adds the item selected in the tree to the given axis at the given position.
        /// </summary>
        /// <param name="axisType">Type of the axis.</param>
        /// <param name="position">The position.</param>
        /// <returns>Returns true if selected node is not empty.</returns>
        public virtual bool AddSelectedDimension(DataAxisType axisType, int position)
        {
            this.EnsureProcessPostBack(false);

            string path = this._olapTree.GetSelectedNodeName();
            if (path != string.Empty)
            {
                OlapHelpers.SetAxisDescriptor(path, axisType, OlapManager, position);
                return true;
            }

            return false;
        }

        #region Overrides

        /// <summary>
        /// Creates the child controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            _olapTree.Site = this.Site;
            this.Controls.Add(_olapTree);
        }

        #endregion

        #region Tree node processing.

        private OlapTreeNode PopulateTreeNodes(
            IList measures, string text, string value, string treeProviderImagePath, string groupImagePath,
            string measureImagePath, bool processFolders, string pathPrefix)
        {
            return PopulateTreeNodes(measures, text, value, treeProviderImagePath, groupImagePath, measureImagePath,
                processFolders, pathPrefix, null);
        }

        private OlapTreeNode PopulateTreeNodes(
            IList measures, string text, string value, string treeProviderImagePath, string groupImagePath,
            string measureImagePath, bool processFolders, string pathPrefix, NodeAction nodeForeachCallback)
        {
            SortedList<string, OlapTreeNode> nodesByPath = new SortedList<string, OlapTreeNode>();
            OlapTreeNode measuresNode = this._olapTree.Nodes.Add(text, value);
            OlapTreeNode parentNode = measuresNode;

            nodesByPath.Add(string.Empty, measuresNode);

            measuresNode.ImageUrl = this.GetResourceUrl(treeProviderImagePath);

            // Calculate folders statistics for the given set of measures
            // Some folders might contain only a single entry and should not be displayed 
            // depending on the value of folders usage setting
            Dictionary<string, int> folderGroupCounter = GetMeasuresFolders(measures, processFolders);


            List<MeasureBase> measuresInFolders = new List<MeasureBase>();

            foreach (MeasureBase measure in measures)
            {
                if (measure.Visible)
                {
                    string str = measure.GetParentName();
                    if (nodesByPath.ContainsKey(str))
                    {
                        // Parent node of this measure already exists on the tree. 
                        // Assign it and process next measure
                        parentNode = nodesByPath[str];
                    }
                    else if (folderGroupCounter.ContainsKey(str)) // previously found folder ends with this group
                    {
                        if (folderGroupCounter[str] != -1)
                        {
                            parentNode = measuresNode;

                            string[] folderNames = str.Split(new char[] { '\\' });
                            StringBuilder path = new StringBuilder();

                            foreach (string folder in folderNames)
                            {
                                if (path.Length > 0)
                                    path.AppendFormat(@"\{0}", folder);
                                else
                                    path.Append(folder);

                                bool isMeasure = true;
                                Kpi kpi = null;
                                if (measures is KpiCollection)
                                {
                                    KpiCollection allKpis = measures as KpiCollection;
                                    kpi = allKpis.FindByName(folder);
                                    if (kpi != null)
                                    {
                                        isMeasure = false;
                                    }
                                }

                                if (!nodesByPath.ContainsKey(path.ToString()))
                                {
                                    OlapTreeNode folderNode;
                                    if (isMeasure == false)
                                    {
                                        measuresInFolders.Add(kpi);
                                        folderNode = new OlapTreeNode(kpi.ToString(), kpi.UniqueName);
                                    }
                                    else
                                    {
                                        folderNode = new OlapTreeNode(folder, pathPrefix + folder);
                                    }
                                    folderNode.ImageUrl = this.GetResourceUrl(groupImagePath);
                                    folderNode.OnDemand = true;
                                    parentNode.Nodes.Insert(parentNode.nodeIndex++, folderNode);
                                    parentNode = folderNode;
                                    nodesByPath.Add(path.ToString(), folderNode);
                                }
                                else
                                {
                                    parentNode = nodesByPath[path.ToString()];
                                }
                            }

                            // Change folder group counter to reference this folder as 'already defined' for next measures
                            folderGroupCounter[measure.GroupName] = -1;
                        }
                    }
                    else
                    {
                        parentNode = measuresNode;
                    }

                    // The kpis for status and trend must not appear in the KPIs browser 
                    // because they can only be added to KPIs via KPI-Manager.
                    bool addMeasure = true;
                    if (measures is KpiCollection)
                    {
                        Dictionary<string, int> nodes = folderGroupCounter;
                        Func<KeyValuePair<string, int>, bool> isInFolder = folder => folder.Key.EndsWith(@"\" + measure.Name);
                        IEnumerable<KeyValuePair<string, int>> nodesWithThisKpi = nodes.Where(isInFolder);
                        addMeasure = (nodesWithThisKpi.Count() == 0);
                    }

                    if (addMeasure == true)
                    {
                        if (this.Page != null && this.Page.Server != null)
                        {
                            OlapTreeNode measureNode = parentNode.Nodes.Add(measure.ToString(), this.Page.Server.UrlEncode(measure.UniqueName));
                            measureNode.ImageUrl = this.GetResourceUrl(measureImagePath);
                        }
                        else
                        {
                            OlapTreeNode measureNode = parentNode.Nodes.Add(measure.ToString(), measure.UniqueName);
                            measureNode.ImageUrl = this.GetResourceUrl(measureImagePath);
                        }
                    }
                }
            }

            if (nodeForeachCallback != null)
            {
                foreach (OlapTreeNode child in measuresNode.Nodes)
                {
                    nodeForeachCallback(child);
                }
            }

            return measuresNode;
        }


        /// <summary>
        /// Adds the expression nodes of each KPI (such as value, status and trend) under the KPI nodes of the given node.
        /// </summary>
        /// <param name="node">The node to process.</param>
        private void FillKPIs(OlapTreeNode node)
        {
            Kpi measure = OlapManager.GetDataSchema().KPIs.FindByUniqueName(HttpUtility.UrlDecode(node.Value));

            foreach (OlapTreeNode child in node.Nodes)
            {
                FillKPIs(child);
            }

            if (measure == null)
            {
                return;
            }

            // this nested foreach block will add all methods Value(), Status() and Trend() to the tree
            foreach (KpiExpression expression in measure.Methods)
            {
                OlapTreeNode measureExpressionNode = new OlapTreeNode(expression.Caption, expression.UniqueName);
                string measureImagePath = OlapHelpers.GetResourceName(expression.Name);
                if (!string.IsNullOrEmpty(measureImagePath))
                {
                    measureExpressionNode.ImageUrl = this.GetResourceUrl(measureImagePath);
                }

                node.Nodes.Add(measureExpressionNode);
            }
        }

        #endregion

        #region Aggregnation functions.

        /// <summary>
        /// Populates the tree hierarchy of dimensions, measures and KPIs on  demand.
        /// </summary>		
        public virtual void FillTreeOfDimensionsOnDemand()
        {
            _olapTree.Nodes.Clear();
            SortedList<string, OlapTreeNode> nodesByPath = new SortedList<string, OlapTreeNode>();

            // we cannot add nodes to the tree if the OlapManager is not set
            if (this.OlapManager != null && this.OlapManager.DataProvider != null)
            {
                CubeDataSchema cds = this.OlapManager.GetDataSchema();

                // We cannot generate dimension tree if the schema does not exist
                if (cds == null)
                {
                    return;
                }

                if (cds.Measures.Count > 0 && this.AxisType != DataAxisType.Page)
                {
                    OlapTreeNode measuresNode = this.PopulateTreeNodes(cds.Measures, this.OlapManager.LocalizableStrings.MeasuresCaption, Dundas.Olap.Manager.OlapManager.MeasuresName, @"measures.gif", @"measuresfolder.gif", @"measure.gif", true, @"Measure\");
                    measuresNode.Expanded = true;
                }

                if (this._showKpis && cds.KPIs.Count > 0 && this.AxisType != DataAxisType.Page)
                {
                    OlapTreeNode kpisNode = this.PopulateTreeNodes(cds.KPIs, this.OlapManager.LocalizableStrings.KpisCaption, Dundas.Olap.Manager.OlapManager.KpisName, @"kpi.gif", @"kpifolder.gif", @"kpi.gif", false, @"Measure\", delegate(OlapTreeNode node) { this.FillKPIs(node); });
                    kpisNode.Expanded = false;
                }

                NamedSetPlacement nsPlacement = this.OlapManager.CubeBrowserSettings.ShowNamedSets;
                if ((nsPlacement & NamedSetPlacement.Dimension) == NamedSetPlacement.Dimension && cds.NamedSets.Count > 0)
                {
                    OlapTreeNode namedSetsFolder = _olapTree.Nodes.Add(@"_NamedSets", @"_NamedSets");
                    namedSetsFolder.ImageUrl = this.GetResourceUrl(@"measuresfolder.gif");
                    namedSetsFolder.OnDemand = true;
                }

                if (cds.Dimensions.Count > 0)
                {
                    foreach (Dimension dimension in cds.Dimensions)
                    {
                        if (dimension.DimensionType != DimensionType.Measure && dimension.Visible == true)
                        {
                            OlapTreeNode dimNode = _olapTree.Nodes.Add(dimension.ToString(), dimension.UniqueName);
                            dimNode.ImageUrl = this.GetResourceUrl(@"dimension.gif");
                            dimNode.OnDemand = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populates the hierarchy of dimensions, measures and KPIs.
        /// </summary>
        public virtual void FillTreeOfDimensions()
        {
            _olapTree.Nodes.Clear();

            if (this.OlapManager != null)
            {

                CubeDataSchema cds = this.OlapManager.GetDataSchema();

                // We cannot generate dimension tree if the schema does not exist
                if (cds == null)
                {
                    return;
                }

                if (cds.Measures.Count > 0 && this.AxisType != DataAxisType.Page)
                {
                    // top-level measures node
                    OlapTreeNode measuresNode = _olapTree.Nodes.Add(Dundas.Olap.Manager.OlapManager.MeasuresName, Dundas.Olap.Manager.OlapManager.MeasuresName);
                    measuresNode.Attributes["ExpressionCustomDrag"] = "Source.ExpressionHelper.GetMeasureDragString(Source);";
                    measuresNode.ImageUrl = this.GetResourceUrl(@"measures.gif");

                    // measure nodes
                    foreach (Measure measure in cds.Measures)
                    {
                        if (measure.Visible)
                        {
                            OlapTreeNode measureNode = measuresNode.Nodes.Add(measure.ToString(), measure.UniqueName);
                            measureNode.ImageUrl = this.GetResourceUrl(@"measure.gif");
                            measureNode.Attributes["ExpressionCustomDrag"] = "Source.ExpressionHelper.GetMeasureDragString(Source);";
                        }
                    }

                    // expand measures node by default
                    measuresNode.Expanded = true;
                }



                // dimension/hierarchy/level nodes
                if (cds.Dimensions.Count > 0)
                {
                    foreach (Dimension dimension in cds.Dimensions)
                    {
                        if (dimension.DimensionType != DimensionType.Measure && dimension.Visible == true)
                        {
                            // node for a dimension
                            OlapTreeNode dimNode = _olapTree.Nodes.Add(dimension.ToString(), dimension.UniqueName);
                            dimNode.ImageUrl = this.GetResourceUrl(@"dimension.gif");
                            dimNode.Attributes["ExpressionCustomDrag"] = "Source.ExpressionHelper.GetDimensionDragString(Source);";
                            OlapTreeNodeCollection currentNodeCollection = dimNode.Nodes;

                            // see how many hierarchies (non-attribute) are visible 
                            int count = 0;
                            foreach (Hierarchy hierarchy in dimension.Hierarchies)
                            {
                                if (hierarchy.Visible == true)
                                {
                                    count++;
                                }
                            }

                            foreach (Hierarchy hierarchy in dimension.Hierarchies)
                            {
                                if (hierarchy.Visible == true)
                                {
                                    int visibleLevelsCount = 0;
                                    bool isAllMemberLevelVisible = false;
                                    Level detailHierachyLevel = null;
                                    foreach (Level level in hierarchy.Levels)
                                    {
                                        if (level.LevelType == LevelType.All)
                                        {
                                            isAllMemberLevelVisible = true;
                                        }
                                        else if (level.Visible == true)
                                        {
                                            detailHierachyLevel = level;
                                            visibleLevelsCount++;
                                        }
                                    }

                                    if (visibleLevelsCount == 1 && count > 1)
                                    {
                                        Level level = detailHierachyLevel;

                                        // node for a level 
                                        OlapTreeNode levelNode = dimNode.Nodes.Add(hierarchy.ToString(), level.UniqueName);
                                        levelNode.ImageUrl = this.GetResourceUrl(@"SingleLevelHierarchy.gif");
                                        levelNode.Attributes["ExpressionCustomDrag"] = "Source.ExpressionHelper.GetLevelDragString(Source);";
                                    }
                                    else
                                    {
                                        if (count > 1)
                                        {
                                            // node for a hierarchy
                                            OlapTreeNode hierNode = dimNode.Nodes.Add(hierarchy.ToString(), hierarchy.UniqueName);
                                            hierNode.ImageUrl = this.GetResourceUrl(@"hierarchy.gif");
                                            currentNodeCollection = hierNode.Nodes;
                                        }

                                        foreach (Level level in hierarchy.Levels)
                                        {
                                            if (level.LevelType != LevelType.All && level.Visible == true)
                                            {
                                                // node for a level
                                                OlapTreeNode levelNode = currentNodeCollection.Add(level.ToString(), level.UniqueName);

                                                // ugly way to calculate the image index for the level images (in case the 'All member' level is not there, image needs to be server-generated)
                                                int imageIndex = Math.Min(level.LevelDepth + (isAllMemberLevelVisible ? 0 : 1), 9);
                                                levelNode.ImageUrl = this.GetResourceUrl(@"level" + imageIndex.ToString() + @".gif");

                                                levelNode.Attributes["ExpressionCustomDrag"] = "Source.ExpressionHelper.GetLevelDragString(Source);";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }
        #endregion

        #region Tree helpers.

        /// <summary>
        /// Determine if given dimension and optional level are used in any axis or parameter of current olap manager.
        /// </summary>
        /// <param name="dim">instance of IOlapDimension</param>
        /// <param name="lvl">instance of IOlapLevel</param>
        /// <returns>true if given level is used in current olap manager axis; false - otherwise.</returns>
        private bool DimAndLevelUsed(Dimension dim, Level lvl)
        {
            if (this.OlapManager != null && dim != null)
            {
                foreach (DataAxisType axisType in Enum.GetValues(typeof(DataAxisType)))
                {
                    AxisDescriptor axis = this.OlapManager.GetAxisDescriptor(axisType);
                    if (axis != null)
                    {
                        foreach (DimensionDescriptor descriptor in axis.Dimensions)
                        {
                            if (descriptor.DimensionName == dim.Name)
                            {
                                if (lvl == null || lvl.UniqueName == descriptor.LevelName)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determine if given measure is used in any axis or parameter of the current olap manager.
        /// </summary>
        /// <param name="measure">The measure to look for; null matches any measure.</param>
        /// <returns>true if the measure is used; otherwise false.</returns>
        private bool MeasureUsed(Measure measure)
        {
            if (this.OlapManager != null)
            {
                foreach (DataAxisType axisType in Enum.GetValues(typeof(DataAxisType)))
                {
                    AxisDescriptor axis = this.OlapManager.GetAxisDescriptor(axisType);
                    if (axis != null)
                    {
                        foreach (DimensionDescriptor descriptor in axis.Dimensions)
                        {
                            if (descriptor.DimensionName == Dundas.Olap.Manager.OlapManager.MeasuresName)
                            {
                                if (measure == null)
                                {
                                    return true;
                                }

                                foreach (DimensionMemberDescriptor member in descriptor.Members)
                                {
                                    if (member.MemberName == measure.Name)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets corresponding folder for a given measure, if any, depending on current measures folder usage setting.
        /// </summary>
        /// <param name="parentNode">Parent node to create new folder under.</param>
        /// <param name="measure">The measure which gets a new parent folder within the tree.</param>
        /// <returns>The folder node, or the parent node when no folder is used.</returns>
        private OlapTreeNode GetMeasureFolder(OlapTreeNode parentNode, Measure measure)
        {
            OlapTreeNode resultNode = parentNode;

            if (measure.GroupName.Length > 0 && this.OlapManager.CubeBrowserSettings.ShowMeasuresInFolders != FolderUsageCondition.Hide)
            {
                if (this.OlapManager.CubeBrowserSettings.ShowMeasuresInFolders == FolderUsageCondition.HideSingle)
                {
                    CubeDataSchema cds = this.OlapManager.GetDataSchema();
                    int groupCounter = 0;
                    foreach (Measure m in cds.Measures)
                    {
                        if (m.Visible && m.GroupName == measure.GroupName)
                        {
                            groupCounter++;
                        }
                    }

                    if (groupCounter <= 1)
                    {
                        return parentNode;
                    }
                }

                bool folderFound = false;
                foreach (OlapTreeNode childNode in parentNode.Nodes)
                {
                    if (childNode.Text == measure.GroupName && childNode.Value == string.Empty)
                    {
                        resultNode = childNode;
                        folderFound = true;
                    }
                }

                if (!folderFound)
                {
                    resultNode = parentNode.Nodes.Add(measure.GroupName, string.Empty);
                    resultNode.ImageUrl = this.GetResourceUrl(@"measuresfolder.gif");
                }
            }

            return resultNode;
        }

        /// <summary>
        /// for a given set of measures, calculates a set of their folders, each of which is mapped with a number of measures
        /// the corresponding folder resides in.
        /// </summary>
        /// <param name="measures">The measures to process.</param>
        /// <param name="useSingleFolders">Whether folders holding a single measure are dropped when so configured.</param>
        /// <returns>The folders mapped to their measure counts.</returns>
        private Dictionary<string, int> GetMeasuresFolders(IList measures, bool useSingleFolders)
        {
            Dictionary<string, int> groups = new Dictionary<string, int>();

            if (this.OlapManager.CubeBrowserSettings.ShowMeasuresInFolders != FolderUsageCondition.Hide || !useSingleFolders)
            {
                // for each measure find all its folders from top to bottom
                // bottom folder contains only an actual measure, other ones reside in their parent folders
                foreach (MeasureBase m in measures)
                {
                    string pn = m.GetParentName();
                    if (m.Visible)
                    {
                        if (pn.Length > 0)
                        {
                            if (groups.ContainsKey(pn))
                            {
                                groups[pn]++;
                            }
                            else
                            {
                                groups[pn] = 1;
                            }
                        }
                    }

                }

                if (this.OlapManager.CubeBrowserSettings.ShowMeasuresInFolders == FolderUsageCondition.HideSingle)
                {
                    if (useSingleFolders)
                    {
                        ArrayList toRemove = new ArrayList();

                        // mark single folder (not containing other folders) for removal
                        foreach (KeyValuePair<string, int> pair in groups)
                        {
                            if (pair.Value == 1)
                            {
                                toRemove.Add(pair.Key);
                            }
                        }

                        // remove all single folders from list of visible folders
                        // (stating that all measures from this folder should be hidden)
                        foreach (string s in toRemove)
                        {
                            groups.Remove(s);
                        }
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// For a given dimension, finds all folders its hierarchies can reside in.
        /// </summary>
        /// <param name="dim">The dimension whose hierarchies are mapped with a list of visible folders.</param>
        /// <returns>list of folder paths represented by strings as keys, number of visible folders in each path
        /// as its value.</returns>
        private Hashtable GetHierarchyFoldersUsed(Dimension dim)
        {
            Hashtable groups = new Hashtable();

            if (this.OlapManager.CubeBrowserSettings.ShowHierarchiesInFolders != FolderUsageCondition.Hide)
            {
                foreach (Hierarchy h in dim.Hierarchies)
                {
                    if (h.Visible == true && h.DisplayFolder.Length > 0)
                    {
                        if (!h.IsAttributeHierarchy || this.OlapManager.CubeBrowserSettings.ShowAttributeHierarchies)
                        {
                            string[] paths = h.DisplayFolder.Split(',');

                            foreach (string p in paths)
                            {
                                if (groups.ContainsKey(p))
                                {
                                    groups[p] = (int)groups[p] + 1;
                                }
                                else
                                {
                                    groups[p] = 1;
                                }
                            }
                        }
                    }
                }


                if (this.OlapManager.CubeBrowserSettings.ShowHierarchiesInFolders == FolderUsageCondition.HideSingle)
                {
                    ArrayList toRemove = new ArrayList();

                    // mark single folder (not containing other folders) for removal
                    foreach (DictionaryEntry de in groups)
                    {
                        if ((int)de.Value == 1)
                        {
                            toRemove.Add((string)de.Key);
                        }
                    }

                    // remove all single folders from list of visible folders
                    // (stating that all hierarchies from this folder should be hidden)
                    foreach (string s in toRemove)
                    {
                        groups.Remove(s);
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// Adds the nodes of the items used in the current report.
        /// </summary>
        internal void AddReportItemNodes(string currentNodePath, OlapTreeNodeCollection nodes)
        {
            StringCollection reports = BrowserItem.BuildReportStrings(OlapManager.GetDataSchema(), OlapManager.CurrentOlapReport);
            foreach (string n in reports)
            {
                if (currentNodePath.Length > 0)
                {
                    if (n.StartsWith(currentNodePath))
                    {
                        nodes.AddEditNode(n.Substring(currentNodePath.Length + 1));
                    }
                }
                else
                {
                    nodes.AddEditNode(n);
                }
            }

        }

        /// <summary>
        /// Gets a URL of the given resource.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <returns>The resolved URL.</returns>
        private string GetResourceUrl(string resourceName)
        {
            string resourceKey = @"DundasDimensionBrowser." + resourceName;


            if (!resourcesHashtable.Contains(resourceKey))
            {
                // get resource URL
                string resourceUrl = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(resourceKey));

                // add resource URL to the hashtable so it can be cached
                resourcesHashtable[resourceKey] = resourceUrl;

                return resourceUrl;
            }
            else
            {
                return (string)resourcesHashtable[resourceKey];
            }
        }

        #endregion

        #region Callback handler.

        /// <summary>
        /// Copies the current control styles to the inner tree control,
        /// that is rendered as inner content of the dimension browser control.
        /// </summary>
        private void CopyAttributes()
        {
            foreach (string attName in this.Attributes.Keys)
            {
                this._olapTree.Attributes.Add(attName, this.Attributes[attName]);
            }
        }

        #endregion


        #region Page	

        /// <summary>
        /// Raises the Init event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            this._olapTree.ID = this.ID + "_Tree";
            this.EnsureChildControls();

            if (this.OlapManager != null)
            {
                this.OlapManager.LocalizationManager.RegisterLocalizableControl(this);
            }

            base.OnInit(e);
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            OlapHelpers.RegisterPageScripts(this.Page);
            Utils.RegisterRequiredScripts(this.Page);

            if (this.OlapManager != null)
            {
                // register the tree as drag source and drop target on the client
                string script = string.Format("DimensionBrowserAddDragSource('{0}','{1}','{2}');", this._olapTree.UniqueID, this._olapTree.ClientID, this.OlapManager.UniqueID);
                script += string.Format("DimensionBrowserAddDropTarget('{0}','{1}','{2}');", this._olapTree.UniqueID, this._olapTree.ClientID, this.OlapManager.UniqueID);
                Utils.QueueScriptLine(this.ClientID + "_Script", script);
                this.OlapManager.RegisterCallBackControl(this);
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Renders the control; in design mode a sample tree is shown.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            this.EnsureChildControls();

            if (this.Page != null && this.Page.IsCallback)
            {
                this.OnPreRender(EventArgs.Empty);
            }

            Utils.FlushPendingLists();

            if (Utils.IsInDesignMode(this))
            {
                this.CopyAttributes();
                this._olapTree.ControlStyle.CopyFrom(this.ControlStyle);
                this._olapTree.CssClass = this.CssClass;
                this._olapTree.Width = this.Width;
                this._olapTree.Height = this.Height;

                OlapTreeNode measuresNode = new OlapTreeNode("Measures", "Measures");
                measuresNode.ImageUrl = this.GetResourceUrl(@"measures.gif");
                measuresNode.Nodes.Add(new OlapTreeNode("Measure", "Measure"));
                measuresNode.Nodes[0].ImageUrl = this.GetResourceUrl(@"measure.gif");
                measuresNode.Expanded = true;

                OlapTreeNode dimensionsNode = new OlapTreeNode("Dimensions", "Dimensions");
                dimensionsNode.ImageUrl = this.GetResourceUrl(@"MeasuresFolderLock.gif");
                dimensionsNode.Nodes.Add(new OlapTreeNode("Dimension", "Dimension"));
                dimensionsNode.Nodes[0].ImageUrl = this.GetResourceUrl(@"dimension.gif");
                dimensionsNode.Expanded = true;

                this._olapTree.Nodes.Add(measuresNode);
                this._olapTree.Nodes.Add(dimensionsNode);
                this._olapTree.SetSelectedNode(dimensionsNode);
            }

            this._olapTree.RenderControl(writer);

            if (Utils.IsInDesignMode(this))
            {
                this._olapTree.Nodes.Clear();
            }
        }

        /// <summary>
        /// Handles the Populate event of the OlapTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewPopulateEventArgs"/> instance containing the event data.</param>
        private void OlapTree_Populate(object sender, TreeViewPopulateEventArgs e)
        {
            CubeDataSchema cds = this.OlapManager.GetDataSchema();

            if (e.Node.Value.StartsWith(@"_F"))
            {
                // populate measure group
                string groupName = e.Node.Value.Substring(5);
                foreach (Measure m in cds.Measures)
                {
                    if (m.GroupName == groupName)
                    {
                        OlapTreeNode measureNode = e.Node.Nodes.Add(m.ToString(), m.UniqueName);
                        measureNode.ImageUrl = this.GetResourceUrl(@"measure.gif");
                    }
                }
            }
            else if (e.Node.Path == @"_NamedSets")
            {
                foreach (NamedSet ns in cds.NamedSets)
                {
                    if (ns.Visible == true)
                    {
                        OlapTreeNode namedSetNode = e.Node.Nodes.Add(ns.ToString(), @"[NamedSet]." + ns.Name);
                        namedSetNode.ImageUrl = this.GetResourceUrl(@"measuresfolder.gif");
                    }
                }
            }
            else if (e.Node.Value.StartsWith(@"#F"))
            {
                string[] paths = e.Node.Path.Split(new char[] { '/' });
                if (paths.Length == 2)
                {
                    string dimUniqueName = paths[0];
                    string displayFolder = paths[1].Substring(2);
                    Dimension dimension = cds.Dimensions.FindByUniqueName(dimUniqueName);
                    if (dimension != null)
                    {
                        ArrayList attributeHierarchies = new ArrayList();
                        ArrayList nonAttributeHierarchies = new ArrayList();

                        foreach (Hierarchy h in dimension.Hierarchies)
                        {
                            if (h.Visible == true && h.DisplayFolder.Length > 0)
                            {
                                string[] paths2 = h.DisplayFolder.Split(',');

                                foreach (string p in paths2)
                                {
                                    if (displayFolder == p)
                                    {
                                        if (h.IsAttributeHierarchy)
                                        {
                                            attributeHierarchies.Add(h);
                                        }
                                        else
                                        {
                                            nonAttributeHierarchies.Add(h);
                                        }
                                    }
                                }
                            }
                        }

                        foreach (Hierarchy h in attributeHierarchies)
                        {
                            AddHierarchyNodes(e.Node, h);
                        }

                        foreach (Hierarchy h in nonAttributeHierarchies)
                        {
                            AddHierarchyNodes(e.Node, h);
                        }
                        AddHierarchiesNamedSets(e.Node, cds, dimension, displayFolder);
                    }
                }
            }
            else if (e.Node.Value.StartsWith(@"_F_"))
            {
                string[] paths = e.Node.Path.Split(new char[] { '/' });
                if (paths.Length > 1)
                {
                    String dimUniqueName = paths[0];
                    String folderName = paths[paths.Length - 1].Substring(5);

                    Dimension dimension = cds.Dimensions.FindByUniqueName(dimUniqueName);
                    AddHierarchiesNamedSets(e.Node, cds, dimension, folderName);
                }
            }
            else if (e.Node.Value != e.Node.Path)
            {
                string[] paths = e.Node.Path.Split(new char[] { '/' });
                if (paths.Length > 1)
                {
                    string dimUniqueName = paths[0];
                    string hierarchyUniqueName = paths[paths.Length - 1];
                    Dimension dimension = cds.Dimensions.FindByUniqueName(dimUniqueName);
                    if (dimension != null)
                    {
                        Hierarchy hierarchy = dimension.Hierarchies.FindByUniqueName(hierarchyUniqueName);
                        if (hierarchy != null)
                        {
                            AddHierarchyLevelNodes(e.Node, hierarchy);
                        }
                        else
                        {
                            this.AddLevelMemberNodes(e.Node, dimension, hierarchyUniqueName);
                        }
                    }
                }
            }
            else if (e.Node.Value == e.Node.Path)
            {
                // this is a dimension node with no parent
                // node may contain other dimensions' children (eg. measures, named sets and display folders)
                Dimension dimension = cds.Dimensions.FindByUniqueName(e.Node.Value);
                if (dimension != null)
                {
                    Hashtable foldersUsed = this.GetHierarchyFoldersUsed(dimension);

                    // insert folders
                    foreach (DictionaryEntry de in foldersUsed)
                    {
                        OlapTreeNode folderNode = e.Node.Nodes.Add((string)de.Key, @"#F" + (string)de.Key);
                        folderNode.ImageUrl = this.GetResourceUrl(@"MeasuresFolderLock.gif");
                        folderNode.OnDemand = true;
                    }

                    // insert visible named sets without any folder
                    NamedSetPlacement nsPlacement = this.OlapManager.CubeBrowserSettings.ShowNamedSets;
                    if ((nsPlacement & NamedSetPlacement.Hierarchy) == NamedSetPlacement.Hierarchy)
                    {
                        this.AddHierarchiesNamedSets(e.Node, cds, dimension, string.Empty);
                    }

                    // need to process all non-attribute hierarchies fully to check if we need to gray-out any display folders
                    ArrayList attributeHierarchies = new ArrayList();
                    ArrayList nonAttributeHierarchies = new ArrayList();

                    foreach (Hierarchy h in dimension.Hierarchies)
                    {
                        if (h.Visible == true)
                        {
                            bool include = true;

                            if (h.DisplayFolder.Length > 0)
                            {
                                // if we gray out one of the display folder it means all hierarchies having this display folder
                                // should be hidden -- we won't add this hierarchy to tree ...
                                string[] folders = h.DisplayFolder.Split(',');
                                include = false;
                                foreach (string f in folders)
                                {
                                    if (!foldersUsed.ContainsKey(f))
                                    {
                                        include = true;
                                        break;
                                    }
                                }
                            }

                            if (include)
                            {
                                if (h.IsAttributeHierarchy)
                                {
                                    attributeHierarchies.Add(h);
                                }
                                else
                                {
                                    nonAttributeHierarchies.Add(h);
                                }
                            }
                        }
                    }

                    bool oneNodesOnly = (attributeHierarchies.Count + nonAttributeHierarchies.Count) == 1;

                    // first take attribute hierarchies without any display folder mapping and create nodes for them
                    foreach (Hierarchy h in attributeHierarchies)
                    {
                        if (oneNodesOnly)
                        {
                            this.AddHierarchyLevelNodes(e.Node, h);
                        }
                        else
                        {
                            this.AddHierarchyNodes(e.Node, h);
                        }
                    }

                    // next take non-attribute hierarchies without any display folder mapping and create nodes for them
                    foreach (Hierarchy h in nonAttributeHierarchies)
                    {
                        if (oneNodesOnly)
                        {
                            this.AddHierarchyLevelNodes(e.Node, h);
                        }
                        else
                        {
                            this.AddHierarchyNodes(e.Node, h);
                        }
                    }
                }
            }

            this.AddReportItemNodes(e.Node.Path, e.Node.Nodes);

            e.Node.Expanded = e.Node.Nodes.Count > 0;
        }

        #endregion

        #region IOlapCallbackHandler Members

        /// <summary>
        /// Gets the callback content.
        /// </summary>
        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            if (contentType == string.Empty)
            {
                // We should only return the control content if it is not suppose to be hidden.
                if (this.OlapManager != null && this.OlapManager.IsStateChanged(OlapManagerState.All))
                {
                    // Shortcut for getting control rendering.
                    this.Render(output);
                }
            }
            else if (contentType == @"text")
            {
                if (this.OlapManager != null && this.OlapManager.IsConnected)
                {
                    // This logic is exactly the same as the logic for filling the tree view.
                    StringCollection reports = BrowserItem.BuildReportStrings(OlapManager.GetDataSchema(), OlapManager.CurrentOlapReport);
                    for (int i = 0; i < reports.Count; i++)
                    {
                        output.Write(reports[i]);

                        if (i < reports.Count - 1)
                        {
                            output.Write(@"|$|");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the callback content conditional.
        /// </summary>
        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
            return this.OlapManager != null && this.OlapManager.IsStateChanged(OlapManagerState.Measures
                                                                               | OlapManagerState.AllDimensions
                                                                               | OlapManagerState.NamedSets);
        }

        #endregion

        #region ILocalizableControl Members

        /// <summary>
        /// Gest static control localization parameters.
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public LocalizationParams Parameters
        {
            get
            {
                if (this._parameters == null)
                {
                    this._parameters = new DimensionBrowserLocalizationParams();
                }
                return _parameters;
            }
        }

        /// <summary>
        /// Saves all control localization into the XML element.
        /// </summary>
        public void SaveLocalization(XmlElement dialogs)
        {
            if (this._olapManager == null)
            {
                return;
            }

            LocalizationManager localizations = this._olapManager.LocalizationManager;
            localizations.SaveControl(dialogs, this);
        }
        #endregion

        #region OlapManager organization.
        
        /// <summary>
        /// Ensure postback processing has been done
        /// </summary>
        /// <param name="forceProcess">if set to <c>true</c> [force process].</param>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public void EnsureProcessPostBack(bool forceProcess)
        {
            if ((_bDataCreated == false || forceProcess == true))
            {
                this.FillTreeOfDimensionsOnDemand();

                if (this.Page.IsPostBack)
                {
                    ((IPostBackDataHandler)this._olapTree).LoadPostData(this._olapTree.ClientID, this.Page.Request.Form);
                }

                _bDataCreated = true;
            }
        }

        /// <summary>
        /// Raises the PreRender event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            if (this.OlapManager == null || this.OlapManager.DataProvider == null)
            {
                return;
            }

            // determine if we need to add up the initial client side tree state
            this.EnsureProcessPostBack(false);

            // Copy the attributes onto the actual tree control about to be rendered.
            this.CopyAttributes();

            // copy ControlStyle to the tree
            this._olapTree.ControlStyle.CopyFrom(this.ControlStyle);
            this._olapTree.Width = this.Width;
            this._olapTree.Height = this.Height;

            // check if any report names are used in the OlapManager
            this.AddReportItemNodes(string.Empty, this._olapTree.Nodes);

            if (this.Page != null && this.OlapManager != null)
            {
                this.OlapManager.RegisterCallbackScriptExpression(this.ClientID, "Dundas.Olap.DimensionBrowserClientTreeConstructCallback('" + this.ClientID + "');");
            }

            // Continue with all of the other pre-rendering logic.
            base.OnPreRender(e);
        }

        /// <summary>
        /// Synchronizes the populate node command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CommandEventArgs"/> instance containing the event data.</param>
        private void SyncPopulateNodeCommand(object sender, CommandEventArgs e)
        {
            // removing kpi/measure
            if (e.CommandName.StartsWith(_DimensionBrowser.RemoveCommandName))
            {
                string commandName = e.CommandName.Replace(_DimensionBrowser.RemoveCommandName, "");
                string axisCommandName = commandName.Replace(OlapWebTreeNodeUtils.TagPrefix, "");
                string[] args = axisCommandName.Split(new char[] { ',' });
                if (args.Length > 1)
                {
                    DataAxisType type = (DataAxisType)Enum.Parse(typeof(DataAxisType), args[0], true);
                    int dimensionDescriptorPosition = int.Parse(args[1]);

                    AxisDescriptor axis = this.OlapManager.GetAxisDescriptor(type);
                    if (axis.Dimensions.Count > dimensionDescriptorPosition)
                    {
                        DimensionDescriptor dimensionDescriptor = axis.Dimensions[dimensionDescriptorPosition];
                        this.OlapManager.RemoveAxisDimensionDescriptor(dimensionDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the hierarchy level nodes.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="hierarchy">The hierarchy.</param>
        private void AddHierarchyLevelNodes(OlapTreeNode treeNode, Hierarchy hierarchy)
        {
            bool isAllMemberLevelVisible = false;
            foreach (Level level in hierarchy.Levels)
            {
                if (level.LevelType == LevelType.All)
                {
                    isAllMemberLevelVisible = true;
                    break;
                }
            }

            foreach (Level level in hierarchy.Levels)
            {
                if (level.Visible == true && level.LevelType != LevelType.All)
                {
                    int imageIndex = Math.Min(level.LevelDepth + (isAllMemberLevelVisible ? 0 : 1), 9);
                    // node for a level
                    OlapTreeNode levelNode = treeNode.Nodes.Add(level.ToString(), level.UniqueName);
                    levelNode.ImageUrl = this.GetResourceUrl(@"level" + imageIndex.ToString() + @".gif");
                    levelNode.OnDemand = true;
                }
            }
        }

        /// <summary>
        /// Adds the members of a level under its node: with a dimension tree page size set on the OLAP manager, one page
        /// of them (the page the node's sort key asks for, else the first) between nodes that page back and forward.
        /// </summary>
        /// <param name="treeNode">The level node.</param>
        /// <param name="dimension">The dimension of the level.</param>
        /// <param name="levelUniqueName">The unique name of the level.</param>
        private void AddLevelMemberNodes(OlapTreeNode treeNode, Dimension dimension, string levelUniqueName)
        {
            foreach (Hierarchy hierarchy in dimension.Hierarchies)
            {
                Level level = hierarchy.Levels.FindByUniqueName(levelUniqueName);
                if (level != null)
                {
                    int pageSize = Math.Max(this.OlapManager.DimensionTreePageSize, 0);
                    int page = treeNode.GetEnabled() ? (int)treeNode.GetUniqueID() : 0;
                    if (page > 0)
                    {
                        OlapTreeNode previousNode = treeNode.Nodes.Add(@"...", @"PREVIOUS");
                        previousNode.Attributes[@"PAGERDIRECTION"] = @"PREVIOUS";
                        previousNode.SetSortKey(page - 1);
                    }

                    foreach (Member member in level.GetFilteredAndSortedMemberList(MemberSortOrder.None, (long)page * pageSize, pageSize))
                    {
                        treeNode.Nodes.Add(member.ToString(), member.UniqueName);
                    }

                    if (pageSize > 0 && (page + 1L) * pageSize < level.MemberCount)
                    {
                        OlapTreeNode nextNode = treeNode.Nodes.Add(@"...", @"NEXT");
                        nextNode.Attributes[@"PAGERDIRECTION"] = @"NEXT";
                        nextNode.SetSortKey(page + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the hierarchy nodes.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="hierarchy">The hierarchy.</param>
        private void AddHierarchyNodes(OlapTreeNode treeNode, Hierarchy hierarchy)
        {
            if (hierarchy.IsAttributeHierarchy)
            {
                // add only default level
                if (this.OlapManager.CubeBrowserSettings.ShowAttributeHierarchies)
                {
                    Level level = hierarchy.GetDefaultLevel();

                    if (level != null)
                    {
                        OlapTreeNode levelNode = treeNode.Nodes.Add(hierarchy.ToString(), level.UniqueName);
                        levelNode.ImageUrl = this.GetResourceUrl(@"SingleLevelHierarchy.gif");
                        levelNode.OnDemand = true;
                    }
                }
            }
            else
            {
                OlapTreeNode hierNode = treeNode.Nodes.Add(hierarchy.ToString(), hierarchy.UniqueName);
                hierNode.ImageUrl = this.GetResourceUrl(@"hierarchy.gif");
                hierNode.OnDemand = true;
            }
        }

        /// <summary>
        /// Adds the named sets of the given dimension, and their display folder nodes, under the given tree node,
        /// depending on given display folder.
        /// </summary>
        /// <param name="treeNode">The node to add the named sets to.</param>
        /// <param name="cds">The cube data schema.</param>
        /// <param name="d">The dimension whose hierarchies the named sets use.</param>
        /// <param name="displayFolder">The display folder by which the named sets are filtered.</param>
        private void AddHierarchiesNamedSets(OlapTreeNode treeNode, CubeDataSchema cds, Dimension d, string displayFolder)
        {
            // add named sets first
            foreach (NamedSet ns in cds.NamedSets)
            {
                if (ns.Visible == true && ns.Dimensions.Length > 0)
                {
                    // named set may contain several hierarchies separated by comma
                    foreach (string h in ns.Dimensions.Split(','))
                    {
                        Hierarchy nsHier = d.Hierarchies.FindByUniqueName(h);
                        if (nsHier != null)
                        {
                            if (displayFolder != string.Empty)
                            {
                                if (String.Compare(ns.DisplayFolder, displayFolder, true) == 0)
                                {
                                    OlapTreeNode nsNode = treeNode.Nodes.Add(ns.ToString(), @"[NamedSet]." + ns.Name);
                                    nsNode.ImageUrl = this.GetResourceUrl(@"measuresfolder.gif");
                                }
                            }
                            else
                            {
                                // for named sets use display folder of first hierarchy used as named set dimensions
                                // at least until we make named sets a separate element of olap report

                                if (ns.DisplayFolder.Length > 0)
                                {
                                    OlapTreeNode currentNode = null;

                                    // look for an existing folder
                                    foreach (OlapTreeNode child in treeNode.Nodes)
                                    {
                                        if (child.Text == ns.DisplayFolder)
                                        {
                                            currentNode = child;
                                            break;
                                        }
                                    }

                                    // create a new folder if needed
                                    if (currentNode == null)
                                    {
                                        currentNode = treeNode.Nodes.Add(ns.DisplayFolder, @"#F" + ns.DisplayFolder);
                                        currentNode.ImageUrl = this.GetResourceUrl(@"MeasuresFolderLock.gif");
                                        currentNode.OnDemand = true;
                                    }
                                }
                                else
                                {
                                    OlapTreeNode nsNode = treeNode.Nodes.Add(ns.ToString(), @"[NamedSet]." + ns.Name);
                                    nsNode.ImageUrl = this.GetResourceUrl(@"measuresfolder.gif");
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        private class MeasureGroupKey
        {
            private int groupCount;
            private string groupName = string.Empty;

            private MeasureGroupKey(string groupName, int groupCount)
            {
                this.groupName = groupName;
                this.groupCount = groupCount;
            }
        }

        private class BrowserItem
        {
            private Measure _measure;
            private Level _level;
            private NamedSet _nameSet;
            private KpiExpression _kpi;

            private BrowserItem(Level level)
            {
                this._level = level;
            }

            private BrowserItem(Measure measure)
            {
                this._measure = measure;
            }

            private BrowserItem(NamedSet nameSet)
            {
                this._nameSet = nameSet;
            }

            private BrowserItem(KpiExpression kpi)
            {
                this._kpi = kpi;
            }

            private void GetFullReportNames(StringCollection names, CubeDataSchema schema)
            {
                if (this._level != null)
                {
                    Hierarchy hier = this._level.ParentHierarchy;

                    if (hier.IsAttributeHierarchy)
                    {
                        Level defaultLevel = hier.GetDefaultLevel();
                        if (defaultLevel != null)
                        {
                            names.Add(string.Format(@"[Dimensions].[{0}].[{1}]", hier.ParentDimension.UniqueName, hier.GetDefaultLevel().UniqueName));
                        }
                    }
                    else
                    {
                        names.Add(string.Format(@"[Dimensions].[{0}].[{1}]", hier.ParentDimension.UniqueName, this._level.UniqueName));
                        names.Add(string.Format(@"[Dimensions].[{0}].[{1}].[{2}]", hier.ParentDimension.UniqueName, hier.UniqueName, this._level.UniqueName));
                    }

                    if (hier.DisplayFolder.Length > 0)
                    {
                        string[] folders = hier.DisplayFolder.Split(',');

                        foreach (String f in folders)
                        {
                            if (hier.IsAttributeHierarchy)
                            {
                                Level defaultLevel = hier.GetDefaultLevel();
                                if (defaultLevel != null)
                                {
                                    names.Add(string.Format(@"[Dimensions].[{0}]/@_D_{1}.[{2}]", hier.ParentDimension.UniqueName, f, hier.GetDefaultLevel().UniqueName));
                                }
                            }
                            else
                            {
                                names.Add(string.Format(@"[Dimensions].[{0}]/@_D_{1}.[{2}].[{3}]", hier.ParentDimension.UniqueName, f, hier.UniqueName, this._level.UniqueName));
                                names.Add(string.Format(@"[Dimensions].[{0}]/@_D_{1}.[{2}]", hier.ParentDimension.UniqueName, f, this._level.UniqueName));
                            }
                        }
                    }
                }
                else if (this._measure != null)
                {
                    names.Add(string.Format(@"{0}.[{1}]", OlapManager.MeasuresName, HttpContext.Current.Server.UrlEncode(this._measure.UniqueName)));
                    names.Add(string.Format(@"[{0}]/@_F_{1}.[{2}]", OlapManager.MeasuresName, this._measure.GroupName, HttpContext.Current.Server.UrlEncode(this._measure.UniqueName)));
                }
                else if (this._nameSet != null)
                {
                    names.Add(string.Format(@"{0}.[{1}]", @"_NamedSets", this._nameSet.Name));

                    foreach (string h in this._nameSet.Dimensions.Split(','))
                    {
                        Hierarchy nsHier = schema.FindHierarchyByUniqueName(h);
                        if (nsHier != null)
                        {
                            names.Add(string.Format(@"[Dimensions].[{0}].[{1}]/{2}", nsHier.ParentDimension.UniqueName, nsHier.UniqueName, this._nameSet.Name));

                            if (this._nameSet.DisplayFolder != string.Empty)
                            {
                                names.Add(string.Format(@"[Dimensions].[{0}]/@_D_{1}/{2}", nsHier.ParentDimension.UniqueName, this._nameSet.DisplayFolder, this._nameSet.Name));
                            }
                        }
                    }
                }
                else if (this._kpi != null)
                {
                    String group = this._kpi.Parent.GetParentName();
                    group = group.Replace(@"[", @"[@_F_");

                    names.Add(string.Format(@"{0}/@{1}.[{2}].[{3}]", OlapManager.KpisName, group, this._kpi.Parent.UniqueName, this._kpi.UniqueName));
                }
            }

            private static ArrayList GetExpressions(CubeDataSchema cds, OlapReport report)
            {
                ArrayList exprs = new ArrayList();
                CubeDataSchema schema = cds;

                foreach (AxisDescriptor axis in report.AxisDescriptors)
                {
                    foreach (DimensionDescriptor d in axis.Dimensions)
                    {
                        if (d.IsNamedSetUsed == true)
                        {
                            NamedSet ns = schema.NamedSets.FindByName(d.NamedSetName);
                            if (ns != null)
                            {
                                exprs.Add(new BrowserItem(ns));
                            }
                        }

                        if (d.DimensionName != OlapManager.MeasuresName && d.DimensionName != OlapManager.KpisName)
                        {
                            Level level = schema.FindLevelByUniqueName(d.LevelName);
                            if (level == null)
                            {
                                level = schema.FindLevelByName(d.DimensionName, d.LevelName);
                            }

                            if (level != null)
                            {
                                exprs.Add(new BrowserItem(level));
                            }
                        }
                        else
                        {
                            // we don't need the KPIs themselves in the tree report names
                            if (d.DimensionName != OlapManager.KpisName)
                            {
                                foreach (DimensionMemberDescriptor member in d.Members)
                                {
                                    Measure measure = schema.Measures.FindByUniqueName(member.MemberName);
                                    if (measure == null)
                                    {
                                        measure = schema.Measures.FindByName(member.MemberName);
                                    }

                                    if (measure != null)
                                    {
                                        exprs.Add(new BrowserItem(measure));
                                    }
                                }
                            }
                            else
                            {
                                foreach (DimensionMemberDescriptor member in d.Members)
                                {
                                    KpiExpression kpi = schema.KPIs.FindExpressionByMdx(member.MemberUniqueName);

                                    if (kpi != null)
                                    {
                                        exprs.Add(new BrowserItem(kpi));
                                    }
                                }
                            }
                        }
                    }
                }

                return exprs;
            }

            internal static StringCollection BuildReportStrings(CubeDataSchema cds, OlapReport report)
            {
                ArrayList exprs = BrowserItem.GetExpressions(cds, report);
                StringCollection names = new StringCollection();

                foreach (BrowserItem expr in exprs)
                {
                    expr.GetFullReportNames(names, cds);
                }

                return names;
            }
        }

        private delegate void NodeAction(OlapTreeNode node);
    }
}
