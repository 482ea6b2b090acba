/*
 * Implements a server-side ASP.NET tree control that renders its node collection inside a div and
 * keeps selection, expanded, closed and checked paths and scroll offsets in hidden form fields,
 * which it reads back from the request on the next postback. OnLoad restores select-all mode from
 * session, queues client scripts and registers the control for postback data, and LoadPostData
 * parses the posted scroll offsets and selected path into the selected node. OnPreRender writes
 * the hidden fields through RegisterStateFields; during a callback, Render does this instead.
 * Render builds row controls for each top-level node, writes them and clears them again. Client
 * callbacks are stored by RaiseCallbackEvent and answered by GetCallbackResult, which raises
 * Populate on a detached node and returns its child markup with any queued startup scripts, while
 * derived classes supply the callback state string.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Displays OlapTreeView input interface. 
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxData("<{0}:TreeView runat=\"server\" width=\"100px\" height=\"200px\"></{0}:TreeView>")]
    public class OlapTreeView : WebControl, IPostBackDataHandler, IPostBackEventHandler, ICallbackEventHandler
    {
        #region Fields & Constructors

        /// <summary>
        /// Format strings for request field names; each is formatted with the control's UniqueID
        /// when the matching posted value is read.
        /// </summary>
        static private string s_scriptValueFieldName = ClientScripts.StringDecoder.Decode("ᓤᒙᓦᓈᒼᓌᓛᓘᓕᓕᒽᓘ");
        static private string s_selectedNodeFieldName = ClientScripts.StringDecoder.Decode("ᓤᒙᓦᓈᒼᓎᓕᓎᓌᓝᓎᓍᒷᓘᓍᓎ");
        /// <summary>
        /// Used as format strings with UniqueID to read the closed-node and checked-node lists from
        /// the request in GetClosedNodePaths and GetCheckedNodePaths.
        /// </summary>
        internal static string ClosedNodesKeyFormat = ClientScripts.StringDecoder.Decode("ᓤᒙᓦᓈᒬᓑᓎᓌᓔᓎᓍᒷᓘᓍᓎᓜ");
        internal static string CheckedNodesKeyFormat = ClientScripts.StringDecoder.Decode("ᓤᒙᓦᓈᒾᓗᓌᓑᓎᓌᓔᓎᓍᒷᓘᓍᓎᓜ");
        static private string s_expandedNetesFieldName = ClientScripts.StringDecoder.Decode("ᓤᒙᓦᓈᒮᓡᓙᓊᓗᓍᓎᓍᒷᓘᓍᓎᓜ");
        /// <summary>
        /// Raw selected path as posted; GetSelectedNodeName takes its last '/' segment.
        /// </summary>
        private string _selectPath = string.Empty;
        /// <summary>
        /// Argument saved by RaiseCallbackEvent and parsed by GetCallbackResult, so the first call
        /// must come before the second in a callback.
        /// </summary>
        private string _callbackEvent = string.Empty;
        /// <summary>
        /// Scroll offsets start at 0, are overwritten from the posted scroll field, and are written
        /// back into the hidden field and client scripts.
        /// </summary>
        private int _scrollLeft = 0;
        private int _scrollTop = 0;
        /// <summary>
        /// Lazily built path caches; null means the request has not been read yet, and once built
        /// they are reused for the rest of this instance's life.
        /// </summary>
        private StringCollection _clientSelectedNodes = null;
        private StringCollection _clientCheckedNodes = null;
        private StringCollection _clientExpandedNodes = null;
        /// <summary>
        /// Chooses how RegisterHiddenField emits a field: as a child HtmlInputHidden control when
        /// true, or through the page when false.
        /// </summary>
        internal bool hiddenFieldsAsControls = true;

        /// <summary>
        /// Set after EnsureNodesLoaded first calls SetSelectAll, so later unprotected calls do not
        /// repeat it.
        /// </summary>
        private bool _needSelectAllItems = false;

        /// <summary>
        /// Result of the early LoadPostData call made in OnLoad when view state is off; a later
        /// LoadPostData then reports a change even if the selected node is the same.
        /// </summary>
        private bool _selectionChangedOnLoad = false;

        /// <summary>
        /// Set at the start of LoadPostData so derived code can tell that posted data was read in
        /// this request.
        /// </summary>
        protected bool postbackProcessed = false;

        protected Dundas.Olap.Manager.OlapManager olapManager;

        /// <summary>
        /// Keys into the inherited Events list for the Click, Populate and command handlers.
        /// </summary>
        static private readonly object EventClick = new object();
        static private readonly object EventPopulate = new object();
        static private readonly object EventPostBack = new object();

        /// <summary>
        /// Field to track select all check for TreeView.
        /// </summary>
        internal static string SelectAllSessionKey = ClientScripts.StringDecoder.Decode("ᒬᒯᒮᒞᒚᒞᒭᒬᒖᒚᒟᒮᒭᒖᒝᒟᒚᒟᒖᒢᒙᒡᒫᒖᒪᒬᒞᒝᒪᒛᒪᒪᒬᒠᒛᒝ");

        /// <summary>
        /// Per-instance cache of resolved, URL-encoded image paths keyed by image type, filled by
        /// GetImageUrl.
        /// </summary>
        private Hashtable _imagesUrl = new Hashtable();

        /// <summary>
        /// Initializes a new instance of an OlapTreeView class.
        /// </summary> 
        public OlapTreeView()
            : base(HtmlTextWriterTag.Div)
        {

            // Gives the node collection a back-reference to this tree before any nodes are added.
            this.Nodes.SetOwner(this);
            DundasGetResPage.ResetState();
        }

        #endregion
        #region Properties
        /// <summary>
        /// Sets or retrives the value determining automatic
        /// postabck when node selection or checking is changed.
        /// </summary>        
        [Category("Behavior")]
        [Description("Determines automatic postback when a node is selected.")]
        [DefaultValue(false)]
        virtual public bool AutoPostBack
        {
            get
            {
                // Stored in ViewState so it survives postbacks; an unset entry means false.
                object o = ViewState["AutoPostBack"];
                return (o != null) ? (bool)o : false;
            }
            set
            {
                ViewState["AutoPostBack"] = value;
            }
        }


        /// <summary>
        /// Determines if show boxes to check on each node
        /// or not.
        /// </summary>        
        [Category("Behavior")]
        [Description("Determines if show boxes on each node to be shown.")]
        [DefaultValue(false)]
        virtual public bool ShowCheckBoxes
        {
            get
            {
                object o = ViewState["ShowCheckBoxes"];
                return (o != null) ? (bool)o : false;
            }
            set
            {
                ViewState["ShowCheckBoxes"] = value;
            }
        }

        /// <summary>
        /// Determines if only one node can be selected or more
        /// </summary>        
        [Category("Behavior")]
        [Description("Determines if only one node can be selected.")]
        [DefaultValue(true)]
        virtual public bool MultiSelectCheck
        {
            get
            {
                object o = ViewState["MultiSelectCheck"];
                // Unlike the other flags, an unset entry means true, so multiple checks are
                // allowed unless turned off.
                return (o != null) ? (bool)o : true;
            }
            set
            {
                ViewState["MultiSelectCheck"] = value;
            }
        }

        /// <summary>
        /// Undelining the node text when hover the mouse.
        /// </summary>  
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Undelining the node text when hover the mouse.")]
        virtual public bool HoverUnderline
        {
            get
            {
                object o = ViewState["HoverUnderline"];
                return (o != null) ? (bool)o : true;
            }
            set
            {
                ViewState["HoverUnderline"] = value;
            }
        }
        /// <summary>
        /// Style of node element
        /// </summary>  
        [Category("Appearance")]
        [Description("The style of node elements")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OlapWebItemStyle NodeStyle
        {
            get
            {
                return _nodeStyle;
            }
        }
        /// <summary>
        /// Created per instance and never replaced; GetNodeStyle copies it and layers the control's
        /// font and fore color on top.
        /// </summary>
        OlapWebItemStyle _nodeStyle = new OlapWebItemStyle();

        /// <summary>
        /// Style of selected node element
        /// </summary> 
        [Category("Appearance")]
        [Description("The style of selected node element")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OlapWebItemSelectedStyle SelectedNodeStyle
        {
            get
            {
                return _selectedNodeStyle;
            }
        }
        /// <summary>
        /// Copied by GetSelectedNodeStyle and then merged with the node style, so its own set
        /// properties take precedence.
        /// </summary>
        OlapWebItemSelectedStyle _selectedNodeStyle = new OlapWebItemSelectedStyle();

        /// <summary>
        /// Get curently selected node in tree.
        /// </summary>  
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OlapTreeNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }
        }
        /// <summary>
        /// Changed only through SetSelectedNode, from a path restored from view state, a posted
        /// path or other internal callers.
        /// </summary>
        OlapTreeNode _selectedNode = null;

        /// <summary>
        /// Nodes managing interface.
        /// </summary> 
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        [Description("The OlapTreeView nodes.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        virtual public OlapTreeNodeCollection Nodes
        {
            get
            {
                return _nodes;
            }
        }
        /// <summary>
        /// The collection receives its owner in the constructor.
        /// </summary>
        private OlapTreeNodeCollection _nodes = new OlapTreeNodeCollection();

        /// <summary>
        /// True if Nodes.Count>0
        /// </summary>
        internal bool HasNodes()
        {
            return this.Nodes.Count > 0;
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when node is clicked.
        /// </summary>
        [Description("Fires when a node is clicked.")]
        [Category("Action")]
        public event System.EventHandler Click
        {
            // Handlers are kept in the shared Events list; OnClick raises them when posted data
            // reports a selection change.
            add { Events.AddHandler(EventClick, value); }
            remove { Events.RemoveHandler(EventClick, value); }
        }

        internal void AddCommandHandler(CommandEventHandler handler)
        {
            // Command handlers receive every postback argument that is not a populate request of
            // the form "p;path".
            Events.AddHandler(EventPostBack, handler);
        }

        internal void RemoveCommandHandler(CommandEventHandler handler)
        {
            Events.RemoveHandler(EventPostBack, handler);
        }

        /// <summary>
        /// Occurs when node is clicked on selector "arrow".
        /// </summary>        
        [Category("Action")]
        [Description("Fires when a node needed to be populated.")]
        public event TreeViewPopulateEventHandler Populate
        {
            add { Events.AddHandler(EventPopulate, value); }
            remove { Events.RemoveHandler(EventPopulate, value); }
        }
        #endregion

        #region internal methods

        internal bool GetSelectAllMode()
        {
            // A session entry keyed by the session key plus UniqueID overrides the collection's
            // flag; with no context, no session or no entry, the collection's own flag is
            // returned.
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session[SelectAllSessionKey + this.UniqueID] != null)
            {
                return (bool)HttpContext.Current.Session[SelectAllSessionKey + this.UniqueID];
            }
            return Nodes.SelectAllMode;
        }

        internal void SetSelectAllMode(bool selectAll)
        {
            // Acts only when the mode actually changes; it writes to the session, so a current
            // HttpContext with a session is required at that point.
            if (Nodes.SelectAllMode != selectAll)
            {
                Nodes.SelectAllMode = selectAll;
                HttpContext.Current.Session[SelectAllSessionKey + this.UniqueID] = selectAll;
                // The return value is discarded; the call only makes sure the closed-path cache is
                // read from the request.
                this.GetClosedNodePaths();
            }
        }

        /// <summary>
        /// For selection
        /// </summary>
        internal void SetSelectedNode(OlapTreeNode node)
        {
            _selectedNode = node;
        }

        internal string GetSelectedNodeName()
        {
            // Example: "a/b/c" splits into three parts and returns "c"; "a/b/" returns an empty
            // string, and an empty path returns empty.
            if (this._selectPath != string.Empty)
            {
                string[] parts = this._selectPath.Split('/');
                if (parts.Length > 0)
                {
                    return parts[parts.Length - 1];
                }
            }

            return string.Empty;
        }
        #endregion

        #region private methods

        internal StringCollection GetOpenNodePaths()
        {
            // Built once from the posted expanded-nodes field; segments split on ';' are stripped
            // of a leading ']' and a trailing '[' but empty segments are kept. Example: "]x[;y"
            // gives "x" and "y".
            if (_clientSelectedNodes == null)
            {
                _clientSelectedNodes = new StringCollection();

                // With no page or in design mode the cache stays empty but is still stored, so the
                // request is never consulted later.
                if (this.Page != null && !Utils.IsInDesignMode(this))
                {
                    string key_client = string.Format(s_expandedNetesFieldName, this.UniqueID);
                    string selectPath_client = this.Page.Request[key_client];
                    if (selectPath_client != null)
                    {
                        foreach (string path in selectPath_client.Split(';'))
                        {
                            _clientSelectedNodes.Add(RemoveBoundaryRootSelector(path));
                        }
                    }
                }
            }
            return _clientSelectedNodes;

        }

        internal StringCollection GetClosedNodePaths()
        {
            // Same lazy pattern as GetOpenNodePaths, reading the closed-nodes field; empty
            // segments are kept here too.
            if (_clientCheckedNodes == null)
            {
                _clientCheckedNodes = new StringCollection();
                if (this.Page != null && !Utils.IsInDesignMode(this))
                {
                    string key_client_check = string.Format(ClosedNodesKeyFormat, this.UniqueID);
                    string selectPath_client_checks = this.Page.Request[key_client_check];
                    if (selectPath_client_checks != null)
                    {
                        string[] check = selectPath_client_checks.Split(';');
                        foreach (string path in check)
                        {
                            _clientCheckedNodes.Add(RemoveBoundaryRootSelector(path));
                        }
                    }

                }
            }
            return _clientCheckedNodes;
        }

        internal StringCollection GetCheckedNodePaths()
        {
            // Same lazy pattern for the checked-nodes field, except that empty paths are dropped.
            if (_clientExpandedNodes == null)
            {
                _clientExpandedNodes = new StringCollection();
                if (this.Page != null && !Utils.IsInDesignMode(this))
                {
                    string key_client_expand = string.Format(CheckedNodesKeyFormat, this.UniqueID);
                    string selectPath_client_expand = this.Page.Request[key_client_expand];
                    if (selectPath_client_expand != null)
                    {
                        string path;
                      
                        foreach (string currentNode in selectPath_client_expand.Split(new char[] { ';' }))
                        {
                            path = RemoveBoundaryRootSelector(currentNode);
                            // Example: "a;b;" yields "a" and "b"; the empty segment after the
                            // final ';' is skipped.
                            if (!string.IsNullOrEmpty(path))
                            {
                                _clientExpandedNodes.Add(path);
                            }
                           
                        }
                    }

                }
            }
            return _clientExpandedNodes;
        }

        internal string GetImageUrl(OlapTreeViewImageType imageType)
        {
            // Each image type is resolved once per instance: the resource helper gives a path,
            // Page.ResolveUrl makes it client-usable and the result is path-encoded before
            // caching. Page must be set.
            if (!this._imagesUrl.Contains(imageType))
            {
                string imageName = string.Empty;
                switch (imageType)
                {
                    case OlapTreeViewImageType.Expanded:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓎᓡᓙᓊᓗᓍᓎᓍᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Colapsed:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓌᓘᓕᓊᓙᓜᓎᓍᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Checked:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓌᓋᓌᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Unchecked:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓌᓋᓞᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Multiple:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓌᓋᓖᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Folder:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓏᓘᓕᓍᓎᓛᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Empty:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓎᓖᓙᓝᓢᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.NodeList:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓎᓗᓍᓕᓒᓜᓝᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Next:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓍᓛᓘᓙᒗᓐᓒᓏ")));
                        break;
                    case OlapTreeViewImageType.Previous:
                        imageName = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓍᓜᓋᓝᓗᓙᓛᓎᓟᒗᓐᓒᓏ")));
                        break;
                    default:
                        // An image type without a case throws, with the type name appended to the
                        // message.
                        throw new ApplicationException(ClientScripts.StringDecoder.Decode("ᒾᓗᓔᓗᓘᓠᓗᒉᓒᓖᓊᓐᓎᒉᓝᓢᓙᓎᒉ") + imageType.ToString());
                }
                // Encoding happens before caching, so every later lookup returns the encoded form.
                imageName = HttpUtility.UrlPathEncode(imageName);
                this._imagesUrl[imageType] = imageName;
            }
            return (string)this._imagesUrl[imageType];

        }
        protected override object SaveViewState()
        {
            // State is saved as a triplet of base state, node state and selected path; when all
            // three are null nothing is stored.
            object stateBase = base.SaveViewState();
            object nodesState = ((IStateManager)Nodes).SaveViewState();
            object SelectedPath = null;
            if (null != SelectedNode)
                SelectedPath = SelectedNode.Path;

            if ((SelectedPath == null) && (nodesState == null) && (stateBase == null))
                return null;

            return new Triplet(stateBase, nodesState, SelectedPath);
        }


        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                // Order matters: nodes are restored before the selected path is looked up in them.
                Triplet state = (Triplet)savedState;
                base.LoadViewState(state.First);
                ((IStateManager)Nodes).LoadViewState(state.Second);
                if (state.Third is string)
                {
                    OlapTreeNode node = Nodes.FindNodeByPath((string)state.Third);
                    SetSelectedNode(node);
                }
            }
        }

        protected override void TrackViewState()
        {
            // Starts tracking on the nodes too, so their later changes are included in
            // SaveViewState.
            base.TrackViewState();
            ((IStateManager)Nodes).TrackViewState();
        }

        #endregion
        #region Protected methods

        /// <summary>
        /// Raises OnClick event.
        /// </summary>
        /// <param name="EventArgs">Click event arguments.</param>
        protected virtual void OnClick(EventArgs e)
        {
            // Invokes only the handlers registered through the Click event, if any.
            System.EventHandler handler = (System.EventHandler)Events[EventClick];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal bool IsDesignMode()
        {
            // True only when the control is sited in a designer that reports design mode.
            return (null != Site) && Site.DesignMode;
        }

        /// <summary>
        /// Renders an empty anchor carrying the style's attributes, lowercases the markup and
        /// strips the anchor wrapper to leave only the declarations. Example: `&lt;a
        /// style="color:red;"&gt;&lt;/a&gt;` becomes `color:red;`; markup without the checked
        /// marker yields an empty string before the fixed suffixes are added.
        /// </summary>
        private string GetStyleInlineStyle(System.Web.UI.WebControls.Style style)
        {
            StringBuilder sb = new StringBuilder();
            using  (TextWriter sw = new StringWriter(sb))
            {
                using (HtmlTextWriter w = new HtmlTextWriter(sw))
                {
                    style.AddAttributesToRender(w);
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.RenderEndTag();
                    w.Flush();
                }
            }
            string resultingStyle = sb.ToString().ToLower();
            if (resultingStyle.IndexOf(ClientScripts.StringDecoder.Decode("ᓜᓝᓢᓕᓎᒦ")) != -1)
            {
                resultingStyle = resultingStyle.Replace("<a style=\"", "").Replace("\"></a>", "");
            }
            else
            {
                resultingStyle = string.Empty;
            }
            // One fixed declaration is appended only when the result lacks the checked property
            // name; the next one is always appended.
            if (resultingStyle.IndexOf(ClientScripts.StringDecoder.Decode("ᓝᓎᓡᓝᒖᓍᓎᓌᓘᓛᓊᓝᓒᓘᓗ")) == -1)
            {
                resultingStyle += ClientScripts.StringDecoder.Decode("ᓝᓎᓡᓝᒖᓍᓎᓌᓘᓛᓊᓝᓒᓘᓗᒣᓗᓘᓗᓎᒤ");
            }
            resultingStyle += ClientScripts.StringDecoder.Decode("ᓌᓞᓛᓜᓘᓛᒣᓍᓎᓏᓊᓞᓕᓝᒤ");
            return resultingStyle;
        }

        private System.Web.UI.WebControls.Style GetNodeStyle()
        {
            // NodeStyle is copied first; MergeWith fills in only font properties the node style
            // leaves unset, and a set control ForeColor replaces the node's color.
            System.Web.UI.WebControls.Style style = new System.Web.UI.WebControls.Style();
            style.CopyFrom(this.NodeStyle);
            style.Font.MergeWith(this.ControlStyle.Font);
            if (!this.ControlStyle.ForeColor.IsEmpty)
            {
                style.ForeColor = this.ControlStyle.ForeColor;
            }
            return style;
        }

        private System.Web.UI.WebControls.Style GetSelectedNodeStyle(System.Web.UI.WebControls.Style nodeStyle)
        {
            // MergeWith copies only properties not already set, so selected-style values win and
            // the node style fills the gaps.
            System.Web.UI.WebControls.Style selectedStyle = new System.Web.UI.WebControls.Style();
            selectedStyle.CopyFrom(this.SelectedNodeStyle);
            selectedStyle.MergeWith(nodeStyle);
            return selectedStyle;
        }

        //if the control is used in design mode, apply the node style to it
        internal void ApplyDesignerStyle(WebControl control)
        {
            // Outside the designer, this method does nothing.
            if (this.IsDesignMode())
            {
                using (Style style = GetNodeStyle())
                {
                    control.ApplyStyle(style);
                }
            }
        }

        /// <summary>
        /// Writes three lines, each formatted with ClientID and a computed inline style between two
        /// fixed delimiters: the plain node style, a copy whose underline follows HoverUnderline,
        /// and the selected style merged over the node style.
        /// </summary>
        internal string BuildStylesheet()
        {
            StringBuilder sb = new StringBuilder();
            using (TextWriter sw = new StringWriter(sb))
            {
                using (Style style = GetNodeStyle())
                {

                    sw.WriteLine(ClientScripts.StringDecoder.Decode("ᒗᓜᓤᒙᓦᒕᒉᓊᒣᓊᓌᓝᓒᓟᓎᒗᓜᓤᒙᓦᒕᒉᓊᒣᓟᓒᓜᓒᓝᓎᓍᒗᓜᓤᒙᓦᒕᒉᓊᒣᓕᓒᓗᓔᒗᓜᓤᒙᓦᒉᓤᒚᓦ"), this.ClientID, ClientScripts.StringDecoder.Decode("ᓤ") + GetStyleInlineStyle(style) + ClientScripts.StringDecoder.Decode("ᓦ"));
                    using (Style undelinedStyle = new Style())
                    {
                        undelinedStyle.CopyFrom(style);
                        undelinedStyle.Font.Underline = HoverUnderline;
                        sw.WriteLine(ClientScripts.StringDecoder.Decode("ᓊᒣᓑᓘᓟᓎᓛᒗᓜᓤᒙᓦᒉᓤᒚᓦ"), this.ClientID, ClientScripts.StringDecoder.Decode("ᓤ") + GetStyleInlineStyle(undelinedStyle) + ClientScripts.StringDecoder.Decode("ᓦ"));
                    }


                    using (Style selectedStyle = GetSelectedNodeStyle(style))
                    {
                        sw.WriteLine(ClientScripts.StringDecoder.Decode("ᒗᓜᓜᓤᒙᓦᒕᒉᓊᒣᓊᓌᓝᓒᓟᓎᒗᓜᓜᓤᒙᓦᒕᒉᓊᒣᓟᓒᓜᓒᓝᓎᓍᒗᓜᓜᓤᒙᓦᒕᒉᓊᒣᓕᓒᓗᓔᒗᓜᓜᓤᒙᓦᒉᓤᒚᓦ"), this.ClientID, ClientScripts.StringDecoder.Decode("ᓤ") + GetStyleInlineStyle(selectedStyle) + ClientScripts.StringDecoder.Decode("ᓦ"));
                    }
                }
            }
            return sb.ToString();

        }



        //renders client-side functions (only once for this object on page)
        private void RenderClientFunctions()
        {
            // Nothing is registered in the designer. The registration check uses a key made of
            // ClientID plus a fixed suffix.
            if (this.IsDesignMode())
            {
                return;
            }
            if (!this.Page.IsClientScriptBlockRegistered(this.ClientID + ClientScripts.StringDecoder.Decode("ᒖᓜᓝᓢᓕᓎ")))
            {
                ChartCommands.ChartWebHelpers.RegisterHashedScriptBlock(this.Page, this.BuildStylesheet());
            }
           

        }

        //used to store tree state during postbacks
        protected internal virtual void RegisterValueState()
        {
            // The hidden field's value comes from GetCallBackState, which is empty in this class
            // and filled by derived classes.
            HtmlInputHidden scriptValueField = new HtmlInputHidden();
            scriptValueField.ID = this.ID + ClientScripts.StringDecoder.Decode("ᒿᓊᓕᓞᓎ");
            scriptValueField.Value = GetCallBackState();
            this.Controls.Add(scriptValueField);
        }

        //detects any change of state during postback. Useful, if the tree is not covered by a UpdatePanel
        protected internal virtual bool IsChanged()
        {
            // True when there is no page, the request is not a callback, or the posted value
            // differs from the current callback state. Example: during a callback with the field
            // absent, null differs from the base class's empty state, so the result is true.
            return Page == null || !Page.IsCallback || this.Page.Request[this.UniqueID + ClientScripts.StringDecoder.Decode("ᒿᓊᓕᓞᓎ")] != GetCallBackState();
        }

        /// <summary>
        /// Registers hidden field, and depends on whether the component is included in design mode or not, registers it in this.Page, or adds
        /// it directly to the component controls list.
        /// </summary>
        /// <param name="fieldName">Name of the field, postfixed to the tree uniqueid</param>
        /// <param name="fieldValue">Value of the field</param>
        protected void RegisterHiddenField(string fieldName, string fieldValue)
        {
            // As a child control, the field's ID is ID + "_" + fieldName; otherwise it is
            // registered on the page under ClientID + "_" + fieldName.
            if (this.hiddenFieldsAsControls)
            {
                HtmlInputHidden scriptValueField = new HtmlInputHidden();
                scriptValueField.ID = this.ID + "_" + fieldName;
                scriptValueField.Value = fieldValue;
                this.Controls.Add(scriptValueField);
            }
            else
            {
                 this.Page.RegisterHiddenField(this.ClientID + "_" + fieldName, fieldValue);
            }
        }

        #region IPostBackDataHandler

        protected override void OnLoad(EventArgs e)
        {
            // Select-all mode is restored from session before any posted data is loaded, so node
            // selection sees the right mode.
            base.OnLoad(e);
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session[SelectAllSessionKey + this.UniqueID] != null)
            {
                this.SetSelectAllMode((bool)HttpContext.Current.Session[SelectAllSessionKey + this.UniqueID]);
            }
            if (!EnableViewState && Page.IsPostBack)
            {
                //if the tree is not covered by UpdatePanel, it might not be here locally, so, load data here first
                if (this.Nodes.Count > 0)
                {
                    // The result is kept in _selectionChangedOnLoad so the regular LoadPostData
                    // pass still reports the change.
                    _selectionChangedOnLoad = ((IPostBackDataHandler)this).LoadPostData(this.ClientID, this.Page.Request.Params);
                }
            }

            // Queues a script line keyed by ClientID plus a suffix and formatted with ClientID and
            // the current scroll offsets.
            Utils.QueueScriptLine(this.ClientID + ClientScripts.StringDecoder.Decode("ᒖᒯᓁ"), string.Format(ClientScripts.StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓏᓒᓡᒼᓌᓛᓘᓕᓕᒑᒉᒐᓤᒙᓦᒐᒕᒉᓤᒚᓦᒕᒉᓤᒛᓦᒉᒒ"), this.ClientID, _scrollLeft, _scrollTop));
            ChartCommands.ChartWebHelpers.RegisterPageScriptBlock(this.Page, DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓝᓛᓎᓎᓟᓒᓎᓠᒗᓓᓜ")));
            Utils.RegisterChartHandler();
            // The returned reference is discarded; calling it registers the framework's client
            // callback script on the page.
            this.Page.ClientScript.GetCallbackEventReference(ClientScripts.StringDecoder.Decode("ᓌᓘᓗᓝᓛᓘᓕᒷᓊᓖᓎ"), ClientScripts.StringDecoder.Decode("ᓊᓛᓐᓜ"), ClientScripts.StringDecoder.Decode("ᓌᓕᓒᓎᓗᓝᒬᓊᓕᓕᓋᓊᓌᓔ"), ClientScripts.StringDecoder.Decode("ᓌᓘᓗᓝᓎᓡᓝ"), ClientScripts.StringDecoder.Decode("ᓌᓕᓒᓎᓗᓝᒮᓛᓛᓘᓛᒬᓊᓕᓕᓋᓊᓌᓔ"), true);
            ChartCommands.OlapHelpers.InitializePage(this.Page);

            // Makes the page call LoadPostData on each postback even when no posted field carries
            // this control's UniqueID.
            this.Page.RegisterRequiresPostBack(this);
            // The client-state script is keyed by GetClientStateKey, the same key the mousedown
            // handler passes to the client.
            Utils.QueueStartupBlock(this.GetClientStateKey(), GetCallBackStateInitializationScript());

            // Only on the first request from a browser reported as "IE" with major version below
            // 7, a startup script lists one image for each OlapTreeViewImageType value, formatted
            // with its URL and name between fixed opening and closing fragments.
            if ((!this.Page.IsPostBack)
                && this.Page.Request.Browser.Browser == "IE"
                && this.Page.Request.Browser.MajorVersion < 7)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ClientScripts.StringDecoder.Decode("ᑶᑳᒥᓍᓒᓟᒉᓜᓝᓢᓕᓎᒦᒋᓍᓒᓜᓙᓕᓊᓢᒣᓗᓘᓗᓎᒋᒧ"));
                foreach (OlapTreeViewImageType currentOlapTreeViewImage in Enum.GetValues(typeof(OlapTreeViewImageType)))
                {
                    sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᑶᑳᒥᓒᓖᓐᒉᓜᓛᓌᒦᒋᓤᒙᓦᒋᒉᓊᓕᓝᒦᒋᓤᒚᓦᒋᒉᒘᒧ"), GetImageUrl(currentOlapTreeViewImage), currentOlapTreeViewImage);
                }
                sb.Append(ClientScripts.StringDecoder.Decode("ᑶᑳᒥᒘᓍᓒᓟᒧ"));

                this.Page.ClientScript.RegisterStartupScript(typeof(OlapTreeView), ClientScripts.StringDecoder.Decode("ᒖᒖᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒿᓒᓎᓠᒖᒖ"), sb.ToString(), false);
            }

        }


        /// <summary>
        /// Builds a script from fixed fragments: a name made of ClientID plus a suffix, URLs for
        /// six image types that each pass through the same substring replacement, the single-select
        /// flag, the select-all mode as 1 or 0 and ClientID.
        /// </summary>
        private string GetCallBackStateInitializationScript()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓠᓒᓗᓍᓘᓠᒗᓤᒙᓦᒉᒦᒉ"), this.ClientID + ClientScripts.StringDecoder.Decode("ᓈᒲᓗᓏᓘ"));
            sb.Append(ClientScripts.StringDecoder.Decode("ᓤ"));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓎᓡᓙᓊᓗᓍᓎᓍᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Expanded).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓌᓘᓕᓊᓙᓜᓎᓍᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Colapsed).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓕᓎᓊᓏᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Empty).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓒᓖᓐᓌᓋᓌᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Checked).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓒᓖᓐᓌᓋᓞᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Unchecked).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓒᓖᓐᓌᓋᓖᒣᒐᓤᒙᓦᒐᒕ"), this.GetImageUrl(OlapTreeViewImageType.Multiple).Replace(ClientScripts.StringDecoder.Decode("ᒐ"), ClientScripts.StringDecoder.Decode("ᓅᒐ")));
            // Example: MultiSelectCheck true writes "false" here, because the value is negated and
            // then lowercased.
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓜᓒᓗᓐᓕᓎᒣᓤᒙᓦᒕ"), (!this.MultiSelectCheck).ToString().ToLower());
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓜᓎᓕᓎᓌᓝᒶᓘᓍᓎᒣᓤᒙᓦᒕ"), this.Nodes.SelectAllMode?1:0);
            sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓌᓘᓗᓝᓛᓘᓕᒣᒐᓤᒙᓦᒐ"), this.ClientID);
            sb.Append(ClientScripts.StringDecoder.Decode("ᓦᒤ"));
            return sb.ToString();
        }

        /// <summary>
        /// SetSelectAll runs only when nodes exist and either protect is set, or it has not run yet
        /// and IsChanged is false. LoadPostData passes true when a selected node is posted, and
        /// OnPreRender passes false.
        /// </summary>
        internal void EnsureNodesLoaded(bool protect)
        {
            if (this.Nodes.Count > 0 && ((!_needSelectAllItems && !IsChanged()) || protect))
            {
                this.Nodes.SetSelectAll();
                _needSelectAllItems = true;
            }

        }

        internal string GetClientStateKey()
        {
            // The same key names the client-state script and is passed to the client mousedown
            // handler.
            return this.ClientID + ClientScripts.StringDecoder.Decode("ᓈᒲᓗᓏᓘ");
        }
        internal void ApplyOverflowStyle()
        {
            // Two fixed style entries are added only when Width or Height is set; with neither
            // set, the control's style is left as is.
            if (this.Width != System.Web.UI.WebControls.Unit.Empty || this.Height != System.Web.UI.WebControls.Unit.Empty)
            {
                Style[ClientScripts.StringDecoder.Decode("ᓘᓟᓎᓛᓏᓕᓘᓠ")] = ClientScripts.StringDecoder.Decode("ᓊᓞᓝᓘ");
                Style[ClientScripts.StringDecoder.Decode("ᓍᓒᓜᓙᓕᓊᓢ")] = ClientScripts.StringDecoder.Decode("ᓗᓘᓗᓎ");
            }
        }

        internal void RegisterStateFields()
        {
            // Overflow style and stylesheet registration come before the hidden fields so they
            // apply to the same render.
            ApplyOverflowStyle();
            RenderClientFunctions();

            // An empty string is posted back when nothing is selected, which resolves through
            // FindNodeByPath on the next request.
            string selectedPath = (this.SelectedNode != null) ? this.SelectedNode.Path : string.Empty;
            StringBuilder sb = new StringBuilder();
            // The collection appends the expanded paths into the builder that becomes the
            // expanded-nodes field.
            this.Nodes.GetExpandedNodes(sb);

            RegisterHiddenField(ClientScripts.StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᓎᓍᒷᓘᓍᓎ"), selectedPath);
            RegisterHiddenField(ClientScripts.StringDecoder.Decode("ᒮᓡᓙᓊᓗᓍᓎᓍᒷᓘᓍᓎᓜ"), sb.ToString());
            // Offsets are joined by a fixed format; LoadPostData splits the posted value on ';'
            // and accepts only exactly two parts.
            RegisterHiddenField(ClientScripts.StringDecoder.Decode("ᒼᓌᓛᓘᓕᓕᒽᓘ"), string.Format(ClientScripts.StringDecoder.Decode("ᓤᒙᓦᒤᓤᒚᓦ"), _scrollLeft, _scrollTop));

            // Adds the callback-state field that IsChanged compares against on callbacks.
            RegisterValueState();

            if (this.ShowCheckBoxes)
            {
                // The builder is cleared and then replaced, so the checked list does not contain
                // the expanded paths.
                sb.Length = 0;
                sb = new StringBuilder();
                this.Nodes.GetCheckedNodes(sb, this);
                RegisterHiddenField(ClientScripts.StringDecoder.Decode("ᒬᓑᓎᓌᓔᓎᓍᒷᓘᓍᓎᓜ"), sb.ToString());
                // In single-check mode the div gets an extra attribute the client script can read.
                if (!this.MultiSelectCheck)
                {
                    this.Attributes[ClientScripts.StringDecoder.Decode("ᓜᓒᓗᓐᓕᓎ")] = ClientScripts.StringDecoder.Decode("ᓝᓛᓞᓎ");
                }

                // Checked paths read from this request are written back, each wrapped by a fixed
                // format, so checked states carry across postbacks.
                sb = new StringBuilder();
                StringCollection checks = GetCheckedNodePaths();
                foreach (string check in checks)
                {
                    sb.AppendFormat(ClientScripts.StringDecoder.Decode("ᓤᓤᓤᒙᓦᓦᓦᒤ"), check);
                }
                //used to track checked states during postback
                RegisterHiddenField(ClientScripts.StringDecoder.Decode("ᒾᓗᒬᓑᓎᓌᓔᓎᓍᒷᓘᓍᓎᓜ"), sb.ToString());
            }
            // A disabled tree gets no mousedown handler, so clicks are not routed to the client
            // script; the handler receives the state key and select-all mode as 1 or 0.
            if (this.Enabled)
            {
                Attributes["onmousedown"] = string.Format(ClientScripts.StringDecoder.Decode("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓌᓕᓒᓌᓔᒑᓎᓟᓎᓗᓝᒕᒉᓝᓑᓒᓜᒕᓤᒙᓦᒕᓤᒚᓦᒒ"), this.GetClientStateKey(), this.GetSelectAllMode() ? 1 : 0);
                if (Utils.IsMatchingUserAgentOrNoContext())
                {
                    //for IE (don't know why it selects the text on double click)
                    Attributes["onselectstart"] = ClientScripts.StringDecoder.Decode("ᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
                }
            }
            // The scroll handler is attached whether or not the tree is enabled.
            Attributes[ClientScripts.StringDecoder.Decode("ᓘᓗᓜᓌᓛᓘᓕᓕ")] = ClientScripts.StringDecoder.Decode("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓜᓌᓛᓘᓕᓕᒑᓎᓟᓎᓗᓝᒕᒉᓝᓑᓒᓜᒒ");

        }

        protected virtual void PopulateInternalControls()
        {
            // Only top-level nodes are walked; each returns its own row controls, which become
            // temporary children until Render clears them.
            foreach (OlapTreeNode node in this.Nodes)
            {
                foreach (Control currentNode in node.BuildRowControls())
                {
                    this.Controls.Add(currentNode);
                }
            }
        }

        /// <summary>
        /// Raises OnPreRender event.
        /// </summary>
        /// <param name="EventArgs">PreRender event arguments.</param>
        protected override void OnPreRender(EventArgs e)
        {
            //if the controls is not covered in UpdatePanel
            //Populates nodes to have tree values within Render method
            if (this.Page != null)
            {

                // On postback, nodes are brought into select-all state without protection, so this
                // does nothing if it already ran or the state changed.
                if (this.Page.IsPostBack)
                {
                    EnsureNodesLoaded(false);
                }
                // On callbacks the hidden fields are registered in Render instead, so they are not
                // added twice.
                if (!this.Page.IsCallback)
                {
                    RegisterStateFields();
                }
            }

            base.OnPreRender(e);

        }

        protected virtual int AddMembers(OlapTreeNode lastNode, int startPos)
        {
            // The base implementation adds no members and returns 0; derived classes override it.
            return 0;
        }

        /// <summary>
        /// Renders OlapTreeView control.
        /// </summary>
        /// <param name="output">HTML writer.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Pending lists are flushed before any node markup is written.
            Utils.FlushPendingLists();
            //needed for UpdatePanel
            if (this.Page != null && this.Page.IsCallback)
            {
                RegisterStateFields();
            }
            // Row controls are rebuilt on every render and cleared afterward, so repeated renders
            // do not duplicate them or leave them in the control tree.
            PopulateInternalControls();
            base.Render(writer);
            this.Controls.Clear();

            if (this.Page != null && this.Page.IsCallback)
            {
                // In a callback, the scroll-restore script and the client-state initialization are
                // queued again as anonymous startup scripts, since no full page load runs them.
                ChartCommands.ScriptRegistry.RegisterAnonymousStartupScript(string.Format(ClientScripts.StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒽᓛᓎᓎᒗᓏᓒᓡᒼᓌᓛᓘᓕᓕᒑᒉᒐᓤᒙᓦᒐᒕᒉᓤᒚᓦᒕᒉᓤᒛᓦᒉᒒᒤ"), this.ClientID, _scrollLeft, _scrollTop));
                ChartCommands.ScriptRegistry.RegisterAnonymousStartupScript(GetCallBackStateInitializationScript());
            }

        }



        #endregion
        #endregion

        #region Internal methods

        private string RemoveBoundaryRootSelector(string path)
        {
            // Strips at most one leading ']' and one trailing '['. Example: "]a/b[" becomes "a/b",
            // and an empty path is returned unchanged.
            if (path.Length > 0)
            {
                if (path.StartsWith("]"))
                    path = path.Substring(1);
                if (path.EndsWith("["))
                    path = path.Substring(0, path.Length - 1);
            }
            return path;
        }
        #endregion
        #region IPostBackDataHandler Members

        //reads data from the request collection
        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Marks that posted data was read, whether or not anything changed.
            postbackProcessed = true;
            if (postCollection[string.Format(s_selectedNodeFieldName, this.UniqueID)] != null)
            {
                // A posted selected node forces SetSelectAll even if it already ran in this
                // request.
                this.EnsureNodesLoaded(true);
            }

            string szSize = string.Format(s_scriptValueFieldName, this.UniqueID);
            if (postCollection[szSize] != null)
            {
                // Example: "10;250" sets left 10 and top 250. With any other number of parts
                // nothing changes; with "10;x" left becomes 10 while the parse error is swallowed
                // and top keeps its value.
                string[] postbackclientSize = postCollection[szSize].Split(';');
                if (postbackclientSize.Length == 2)
                {
                    try
                    {
                        _scrollLeft = int.Parse(postbackclientSize[0]);
                        _scrollTop = int.Parse(postbackclientSize[1]);
                    }
                    catch
                    {
                    }
                }
            }

            // check whether node is selected or not
            szSize = string.Format(s_selectedNodeFieldName, this.UniqueID);
            if (postCollection[szSize] != null)
            {
                // The posted path is kept even when it resolves to no node.
                _selectPath = postCollection[szSize];
                OlapTreeNode previousNode = SelectedNode;
                SetSelectedNode(Nodes.FindNodeByPath(_selectPath));
                // Returning true makes the page call RaisePostDataChangedEvent, which raises
                // Click.
                if (previousNode != SelectedNode || _selectionChangedOnLoad)
                    return true;
            }           


            return false;
        }

        //event on RaisePostBackDataChanged


        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            // Runs only after LoadPostData returned true, so Click fires only for a changed
            // selection or an early-load change.
            OnClick(EventArgs.Empty);
        }
        #endregion
        #region RaisePopulate methods
        internal void RaisePopulate(OlapTreeNode node)
        {
            // Wraps the node in populate arguments so handlers can add its children.
            OnPopulate(new TreeViewPopulateEventArgs(node));
        }

        /// <summary>
        /// Raises OnPopulate event.
        /// </summary>
        /// <param name="EventArgs">Populate event arguments.</param>
        protected virtual void OnPopulate(TreeViewPopulateEventArgs e)
        {
            // Invokes only handlers registered through the Populate event, if any.
            TreeViewPopulateEventHandler handler = (TreeViewPopulateEventHandler)Events[EventPopulate];
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region raisepostback event
        protected virtual void OnPostBackEvent(CommandEventArgs e)
        {
            // Invokes the handlers added through AddCommandHandler, if any.
            CommandEventHandler handler = (CommandEventHandler)Events[EventPostBack];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        ///event on RaisePostBackEvent
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // An empty argument is ignored. "p;path" raises Populate for a node that is found and
            // does nothing otherwise; any other argument, including a bare "p", is raised as a
            // command whose name is the whole argument.
            if(eventArgument.Length >0 )
            {
                string[] parameters = eventArgument.Split(';');
                if ((parameters.Length >1) && (parameters[0] == "p"))
                {
                    OlapTreeNode node = Nodes.FindNodeByPath(parameters[1]);
                    if (node != null)
                    {
                        OnPopulate(new TreeViewPopulateEventArgs(node));
                        return;
                    }
                }
                else
                    OnPostBackEvent(new CommandEventArgs(eventArgument, string.Empty));
            }
        }

        #endregion

#region fields and methods used for xml binding
        internal virtual string GetCallBackState()
        {
            // The base class has no callback state; derived classes override this pair.
            return string.Empty;
        }

        internal virtual void SetCallBackState(string state)
        { }
#endregion

#region Callbacks

        //for Callbacks
        //gets result of callavcallback
        protected internal virtual string GetCallbackResult()
        {
            // A disabled tree returns an empty result. The saved argument splits on '$': any text
            // after the first '$' goes to SetCallBackState, and the text before it splits on ';'
            // into kind, path, a value passed to the node constructor and, for kinds "l" and "s",
            // an integer.
            string sRet = string.Empty;
            if (!this.Enabled)
            {
                return sRet;
            }
            string[] getsangdrequest = _callbackEvent.Split('$');
            string[] sangdrequest = null;
            if (getsangdrequest.Length > 1)
            {
                SetCallBackState(getsangdrequest[1]);
            }
            sangdrequest = getsangdrequest[0].Split(';');
            // Fewer than three fields or a kind other than "p", "l" or "s" returns an empty
            // string.
            if (sangdrequest.Length > 2)
            {
                if (sangdrequest[0] == "p" || sangdrequest[0] == "l" || sangdrequest[0] == "s")
                {
                    OlapTreeNode node = new OlapTreeNode(string.Empty, sangdrequest[2]);
                    node.SetPath(sangdrequest[1]);
                    node.SetTreeView(this);
                    OlapTreeNodeCollection collection = null;
                    if (sangdrequest[0].Equals("l"))
                    {
                        // Example: "l;a/b;x;3" builds a detached node at path "a/b", sets its sort
                        // key to 3 and marks it loaded. Kinds "l" and "s" expect a fourth field
                        // holding an integer.
                        int level = Int32.Parse(sangdrequest[3]);
                        node.SetSortKey(level);
                        node.SetLoadedFlag(true);
                        collection = node.Nodes;
                    }
                    else
                    {
                        collection = node.Nodes;
                        if (sangdrequest[0].Equals("s"))
                        {
                            int pageIndex = Int32.Parse(sangdrequest[3]);
                            node.SetSortKey(pageIndex);
                            node.SetLoadedFlag(true);
                        }

                    }
                    // Populate handlers are expected to fill node.Nodes; the node is not attached
                    // to this tree's collection.
                    OnPopulate(new TreeViewPopulateEventArgs(node));
                    Utils.RenderBuffer output = new Utils.RenderBuffer();
                    ArrayList collectionChildNodes = new ArrayList();
                    // When children were added, each child's row controls are rendered after one
                    // fixed marker; otherwise the node's own child controls are rendered after a
                    // different marker.
                    if (node.HasNodes())
                    {
                        foreach (OlapTreeNode item in collection)
                        {
                            collectionChildNodes.AddRange(item.BuildRowControls());
                        }
                        foreach (WebControl item in collectionChildNodes)
                        {
                            item.RenderControl(output.HtmlTextWriter);
                        }
                        sRet = ClientScripts.StringDecoder.Decode("ᓘᓞᓝᓕᓒᓜᓝᒣ");
                    }
                    else
                    {
                        collectionChildNodes = node.BuildChildControls();
                        foreach (WebControl item in collectionChildNodes)
                        {
                            item.RenderControl(output.HtmlTextWriter);
                        }
                        sRet = ClientScripts.StringDecoder.Decode("ᓘᓞᓝᒣ");
                    }
                    // The reply is marker, "$", flushed startup scripts, "#$", then the rendered
                    // markup, so the client can separate scripts from HTML.
                    sRet += "$" + ChartCommands.ScriptRegistry.FlushStartupScripts() + "#$";
                    sRet += output.GetText().ToString();
                }

            }
            return sRet;

        }

        //non-visible, called from JavaScript, calls GetCallBackResult
        string ICallbackEventHandler.GetCallbackResult()
        {
            // Delegates to the overridable method so derived classes can change the result.
            return this.GetCallbackResult();
        }

        //saves text to local variable
        protected internal void RaiseCallbackEvent(string eventArgument)
        {
            
            // The argument is only stored here; the framework then calls GetCallbackResult, which
            // parses it.
            this._callbackEvent = eventArgument;
            
            
        }
        /// <summary>
        /// Callback, lets you update something in the control without performing post back
        /// </summary>
        /// <param name="eventArgument"></param>
        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            this.RaiseCallbackEvent(eventArgument);
        }
#endregion

    }

}
