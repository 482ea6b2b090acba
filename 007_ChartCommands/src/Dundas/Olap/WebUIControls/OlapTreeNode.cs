/*
 * Represents one node of a server-built tree view, holding its display text, its value, its place
 * in a slash-separated path, its check state, an optional link and image, and free-form attributes
 * that also carry paging instructions. Rendering is recursive: BuildRowControls emits a one-row
 * table for the node, then BuildChildControls wraps every child's rows in a div that Expanded
 * shows or hides. Node clicks, lazy expansion and paging are wired to a client-side handler
 * through callback argument strings that begin with "e" or "v" and are escaped for a single-quoted
 * script literal. The node saves part of its state into ASP.NET view state together with its
 * children, and it exposes its properties to designers through ICustomTypeDescriptor and a nested
 * type converter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Class represents tree view item.
    /// </summary>
    [TypeConverter(typeof(OlapTreeNode.OlapTreeNodeConverter))]
    public class OlapTreeNode : IStateManager, IComponentProvider, ICustomTypeDescriptor
    {
        #region Private Fields

        /// <summary>
        /// Created lazily by the Attributes getter and used only as the backing store of the
        /// attribute collection.
        /// </summary>
        private StateBag _viewState;
        private System.Web.UI.AttributeCollection _attributes;
        private OlapTreeView _control;

        internal int nodeIndex;
        /// <summary>
        /// Stays at Int64.MinValue until SetSortKey assigns it; its value is written into the pager
        /// callback arguments built in CreatePagingCell.
        /// </summary>
        private long _uniqueID = Int64.MinValue;

        /// <summary>
        /// Prefix of the path set by SetPath; Path reads it only when the node has no parent node.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Backing field of Value; SetPath also writes it, so setting a path replaces the node's
        /// value.
        /// </summary>
        private string _fullName = "OlapTreeNode";
        /// <summary>
        /// Backing field of Text.
        /// </summary>
        private string _name = "OlapTreeNode";

        private bool _enabled = false;
        private bool _expanded = false;

        private OlapTreeNodeCollection _parentCollection = null;

        private bool _onDemand = false;
        private string _href = string.Empty;
        private string _imageURL = string.Empty;
        private string _tooltip = string.Empty;
        private bool _trackingViewState = false;
        /// <summary>
        /// The stored state only; the CheckedState getter may report Multiple even when this holds
        /// Unchecked.
        /// </summary>
        private NodeCheckState _checkedState = NodeCheckState.Unchecked;

        private bool _isBold = false;

        /// <summary>
        /// Created together with the node, so Nodes is never null for a constructed node.
        /// </summary>
        private OlapTreeNodeCollection _nodes = new OlapTreeNodeCollection();

        #endregion

        #region Ctor

        /// <summary>
        /// Creates an instance of OlapTreeNode class.
        /// </summary>
        public OlapTreeNode()
        {
            // Makes this node the owner of its child collection; a child's ParentNode finds its
            // parent by reading its own collection's Owner.
            _nodes.SetCollectionOwner(this);
        }

        /// <summary>
        /// Creates an instance of OlapTreeNode class.
        /// </summary>
        public OlapTreeNode(string text, string value)
            : this()
        {
            this.Text = text;
            this.Value = value;
        }

        #endregion

        #region Public/Internal Properties


        internal Int64 GetUniqueID()
        {
            return _uniqueID;
        }

        /// <summary>
        /// Writes the same field that GetUniqueID reads, so the sort key and the id in pager
        /// callbacks are one value.
        /// </summary>
        internal void SetSortKey(Int64 id)
        {
            _uniqueID = id;
        }

        internal bool GetEnabled()
        {
            return _enabled;
        }

        /// <summary>
        /// Sets the same flag that GetEnabled returns; nothing in this class's rendering reads it.
        /// </summary>
        internal void SetLoadedFlag(bool enabled)
        {
            _enabled = enabled;
        }

        /// <summary>
        /// Gets treeview item parent control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Tree view item parent control")]
        [DefaultValue(null)]
        public OlapTreeView Control
        {
            // A node inside a collection takes its tree from that collection, so the value from
            // SetTreeView is used only while the node belongs to no collection.
            get
            {
                if (GetCollection() != null)
                {
                    return GetCollection().Control;
                }
                else
                {
                    return _control;
                }
            }
        }

        /// <summary>
        /// Gives a detached node a tree to render against; it is ignored once SetParentCollection
        /// assigns a collection.
        /// </summary>
        internal void SetTreeView(OlapTreeView control)
        {
            _control = control;
        }

        /// <summary>
        /// Determines whether node is expanded.
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines expanded state of this node")]
        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        /// <summary>
        /// Gets treeview item parent collection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Tree view item parent collection")]
        [DefaultValue(null)]
        public OlapTreeNodeCollection ParentCollection
        {
            get
            {
                return _parentCollection;
            }
        }

        /// <summary>
        /// Same value as ParentCollection; it is used internally where the public property is not
        /// needed.
        /// </summary>
        private OlapTreeNodeCollection GetCollection()
        {
            return _parentCollection;
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Tree view item parent collection text")]
        [DefaultValue(null)]
        public OlapTreeNode ParentNode
        {
            // Returns null for a node that is not in a collection or whose collection belongs to
            // something other than a node, such as the tree view itself.
            get
            {
                if ((GetCollection() != null) && (GetCollection().Owner is OlapTreeNode))
                {
                    return GetCollection().Owner as OlapTreeNode;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets treeview item path text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Tree view item path text")]
        [DefaultValue(null)]
        public string Path
        {
            // Built recursively from the root down: a root "Sales" with a child "2020" gives the
            // child the path "Sales/2020". A node with a '/' in its Value adds extra segments.
            get
            {
                if (ParentNode != null)
                {
                    return ParentNode.Path + "/" + this.Value;
                }
                else if (_path != string.Empty)
                {
                    // A root node that received a prefix through SetPath rebuilds its full path
                    // from that prefix, for example "Sales" + "/" + "2020".
                    return _path + "/" + this.Value;
                }
                else
                {
                    return this.Value;
                }
            }
        }

        /// <summary>
        /// Gets the node level.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the node level")]
        [DefaultValue(0)]
        public int Level
        {
            get
            {
                // Counts separators: the path "Sales/2020/Q1" splits into 3 parts, which gives
                // level 2, and a root gives 0.
                return (this.Path.Split('/').Length - 1);
            }
        }

        /// <summary>
        /// Splits at the last slash: "Sales/2020/Q1" gives Value "Q1" and prefix "Sales/2020".
        /// </summary>
        internal void SetPath(string path)
        {
            int index = path.LastIndexOf("/");
            // A path with no slash, or with a slash only at index 0, becomes the whole Value and
            // leaves the earlier prefix unchanged.
            if (index > 0)
            {
                _fullName = path.Substring(index + 1);
                _path = path.Substring(0, index);
            }
            else
            {
                _fullName = path;
            }
        }

        /// <summary>
        /// This collection drives Control, ParentNode and, through them, Path and Level, so
        /// re-parenting a node changes all of them.
        /// </summary>
        internal void SetParentCollection(OlapTreeNodeCollection treeViewItems)
        {
            _parentCollection = treeViewItems;
        }


        /// <summary>
        /// Gets treeview item text.
        /// </summary>
        [Description("Tree view item text")]
        [DefaultValue("OlapTreeNode")]
        public string Text
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }


        /// <summary>
        /// Gets treeview item value.
        /// </summary>
        [Description("Tree view item text")]
        [DefaultValue("OlapTreeNode")]
        public string Value
        {
            get
            {
                return _fullName;
            }
            set
            {
                _fullName = value;
            }
        }

        /// <summary>
        /// Determines whether node is populated on demand.
        /// </summary>
        [DefaultValue(false)]
        [Description("Populate nodes on demand")]
        public bool OnDemand
        {
            get
            {
                return _onDemand;
            }
            set
            {
                _onDemand = value;
            }
        }

        /// <summary>
        /// Gets/Sets the node check state.
        /// </summary>
        [DefaultValue(NodeCheckState.Unchecked)]
        [Description("Determines node checked state")]
        public NodeCheckState CheckedState
        {
            // Reports a derived state: a node that is not itself Checked shows Multiple as soon as
            // any child, checked recursively in the same way, is not Unchecked.
            get
            {
                // A Checked node returns Checked without looking at its children.
                if (_checkedState != NodeCheckState.Checked)
                {
                    if (this.Nodes != null)
                    {
                        foreach (OlapTreeNode item in this.Nodes)
                        {
                            if (item.CheckedState != NodeCheckState.Unchecked)
                            {
                                return NodeCheckState.Multiple;
                            }
                        }
                    }
                }

                return _checkedState;

            }

            // Updates the parent before the node's own state; every assignment that changes the
            // value goes up the tree through the parent's setter.
            set
            {
                if (_checkedState != value)
                {
                    // Checking, or marking Multiple, sets the parent to Multiple, and that repeats
                    // up to the root for each ancestor whose stored state is not already Multiple.
                    if (value != NodeCheckState.Unchecked)
                    {
                        if (ParentNode != null)
                        {
                            ParentNode.CheckedState = NodeCheckState.Multiple;
                        }
                    }
                    else if (ParentNode != null && ParentNode._checkedState == NodeCheckState.Multiple)
                    {
                        // Clearing a node resets a parent stored as Multiple to Unchecked,
                        // although other children may still be checked; the parent's getter still
                        // reports Multiple while any child is not Unchecked.
                        ParentNode.CheckedState = NodeCheckState.Unchecked;
                    }

                    // Assigning a value equal to the stored state does nothing, parents included.
                    _checkedState = value;
                }
            }
        }

        /// <summary>
        /// Gets collection of node attributes (useful for additional paging attributes).
        /// </summary>
        [Description("Additional attributes")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Web.UI.AttributeCollection Attributes
        {
            get
            {
                // Created on first access so that nodes without attributes carry no state bag;
                // BuildRowControls checks the field directly to avoid creating one.
                if (_attributes == null)
                {
                    if (_viewState == null)
                    {
                        // The state bag is case-insensitive, so "PAGERDIRECTION" and
                        // "PagerDirection" name the same attribute.
                        _viewState = new StateBag(true);
                        // A bag created after tracking started would otherwise miss changes made
                        // during this request.
                        if (((IStateManager)this).IsTrackingViewState)
                        {
                            ((IStateManager)_viewState).TrackViewState();
                        }
                    }

                    _attributes = new System.Web.UI.AttributeCollection(_viewState);
                }

                return _attributes;
            }
        }

        /// <summary>
        /// Gets/Sets the URL to navigate to when user clicks on this node.
        /// </summary>
        [Editor(typeof(Design.CollectionItemUrlEditor), typeof(UITypeEditor))]
        [Description("Additional attributes")]
        [DefaultValue("")]
        public string Href
        {
            get
            {
                return _href;
            }
            set
            {
                _href = value;
            }
        }

        /// <summary>
        /// Use this to override the default item icons.
        /// </summary>
        [Editor(typeof(Design.CollectionItemUrlEditor), typeof(UITypeEditor))]
        [Description("Image list URL")]
        [DefaultValue("")]
        public string ImageUrl
        {
            get
            {
                return _imageURL;
            }
            set
            {
                _imageURL = value;
            }
        }

        /// <summary>
        /// Sets the Item tooltip. If empty, this will default to the item text.
        /// </summary>
        [Description("Tool tip")]
        [DefaultValue("")]
        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                _tooltip = value;
            }
        }

        /// <summary>
        /// Determines whether the node will be bolded or not.
        /// </summary>
        [Description("Bold the node")]
        [DefaultValue("")]
        public bool Bold
        {
            get
            {
                return _isBold;
            }
            set
            {
                _isBold = value;
            }
        }

        /// <summary>
        /// Collection of child nodes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public OlapTreeNodeCollection Nodes { get { return _nodes; } }

        /// <summary>
        /// Counts only direct children; an on-demand node that has not loaded its children yet
        /// reports false.
        /// </summary>
        internal bool HasChildNodes()
        {
            return _nodes.Count > 0;
        }

        /// <summary>
        /// Same result as HasChildNodes.
        /// </summary>
        internal bool HasNodes()
        {
            return this.HasChildNodes();
        }

        /// <summary>
        /// Determines whether this node is seleted or not.
        /// </summary>
        /// <returns>true if selected, otherwise false.</returns>
        public bool IsSelected()
        {
            // A selected node object on the tree takes precedence and is compared by reference;
            // otherwise the match is by Value, so any nodes with equal values all render as
            // selected.
            if (Control != null)
            {
                if (Control.SelectedNode != null)
                {
                    return this == Control.SelectedNode;
                }
                else
                {
                    return Value == Control.GetSelectedNodeName();
                }
            }
            return false;
        }

        /// <summary>
        /// True when this node or any sibling in the same collection has children; false for a node
        /// outside a collection.
        /// </summary>
        private bool CollectionHasChildNodes()
        {
            if (ParentCollection != null)
            {
                foreach (OlapTreeNode node in ParentCollection)
                {
                    if (node.Nodes.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds the indentation cell placed before the expand sign.
        /// </summary>
        private TableCell CreateLevelCell(int currentLevel)
        {
            TableCell levelCell = new TableCell();

            WebControl div = new WebControl(HtmlTextWriterTag.Div);

            // Indents by 16 pixels per level: a node at level 2 gets a 32-pixel-wide, 1-pixel-high
            // spacer.
            div.Width = new Unit((16 * currentLevel));
            div.Height = new Unit(1);

            levelCell.Controls.Add(div);

            return levelCell;
        }

        /// <summary>
        /// Chooses the expand sign: a blank spacer for a finished leaf, a collapsed sign for an
        /// on-demand node without children, and otherwise an expanded or collapsed sign depending
        /// on Expanded.
        /// </summary>
        private TableCell CreateSignCell()
        {
            TableCell NodeImageCell = new TableCell();
            NodeImageCell.HorizontalAlign = HorizontalAlign.Center;
            NodeImageCell.VerticalAlign = VerticalAlign.Middle;

            Image childsimage = Utils.CreateEmptyImage();

            // A node without children that is not on demand can't expand, so it only gets a
            // 16-pixel spacer to keep columns aligned.
            if (Nodes.Count == 0)
            {
                if (OnDemand == false)
                {
                    childsimage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Empty);
                    childsimage.Width = Unit.Pixel(16);
                }
                else
                {
                    childsimage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Colapsed);

                    if (Control.Enabled == true)
                    {
                        // The "e" prefix introduces an expand request made of path, text and the
                        // tree's callback state joined by '$'; a root "Sales" with text "Sales"
                        // gives "eSales$Sales$" followed by the state.
                        string args = "e" + this.Path + "$" + this.Text + "$" + Control.GetCallBackState();

                        //escape the argument for use inside a quoted script string
                        args = EscapeScriptString(args);

                        // The click calls a script function named after the tree's UniqueID and
                        // passes the escaped arguments plus the id of the tree's callback target.
                        childsimage.Attributes["onclick"] = "javascript:" + Control.UniqueID +
                                                            "_HandleClick('" + args + @"','" + String.Format("{0}_Cb", Control.ClientID) + "');";
                    }

                    NodeImageCell.Controls.Add(childsimage);

                    return NodeImageCell;
                }
            }
            else
            {
                // Only the image changes here; showing or hiding the children is done by the div
                // built in BuildChildControls.
                if (Expanded == true)
                {
                    childsimage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Expanded);
                }
                else
                {
                    childsimage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Colapsed);
                }
            }

            NodeImageCell.Controls.Add(childsimage);

            return NodeImageCell;
        }

        /// <summary>
        /// Builds the cell between the sign and the text: a label, then either the folder icon and
        /// check box or a pager arrow when the node carries a PAGERDIRECTION attribute.
        /// </summary>
        private TableCell CreatePagingCell()
        {
            TableCell NodeImageCell = new TableCell();
            NodeImageCell.HorizontalAlign = HorizontalAlign.Left;
            NodeImageCell.VerticalAlign = VerticalAlign.Middle;
            NodeImageCell.Wrap = false;

            // Requires the node to be in a collection. Nodes whose collection is not owned by the
            // tree view get a label that shows their value.
            if (GetCollection().Owner is OlapTreeView == false)
            {
                Label l = new Label();

                string escapedString = System.Web.HttpUtility.HtmlEncode(Value).Replace(" ", "&nbsp;");
                // The suffix is the first letter of the reported check state in lower case, so
                // Value "Q1" with a Multiple state shows "Q1 (m)".
                l.Text = escapedString + "&nbsp;(" + CheckedState.ToString().Substring(0, 1).ToLower() + ")";
                
                l.Style["text-decoration"] = "underline";

                NodeImageCell.Controls.Add(l);
            }

            // Ordinary nodes have no PAGERDIRECTION attribute and take this branch.
            if (Attributes["PAGERDIRECTION"] == null)
            {
                Image nodeImage = Utils.CreateEmptyImage();
                nodeImage.ImageAlign = ImageAlign.Middle;

                if (this.ImageUrl == string.Empty)
                {
                    nodeImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Folder);
                }
                else
                {
                    nodeImage.ImageUrl = ImageUrl;
                }

                NodeImageCell.Controls.Add(nodeImage);

                // The check box is drawn as one of three images chosen from the reported state, so
                // a parent with checked children shows the Multiple image.
                if (Control.ShowCheckBoxes == true)
                {
                    //render check box..
                    Image checkBoxImage = Utils.CreateEmptyImage();
                    checkBoxImage.ImageAlign = ImageAlign.Middle;

                    switch (this.CheckedState)
                    {
                        case NodeCheckState.Checked:
                            checkBoxImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Checked);
                            break;
                        case NodeCheckState.Multiple:
                            checkBoxImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Multiple);
                            break;
                        case NodeCheckState.Unchecked:
                            checkBoxImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Unchecked);
                            break;
                    }

                    NodeImageCell.Controls.Add(checkBoxImage);
                }
            }
            else
            {
                // A pager node stands in a list of siblings, so the request names the parent it
                // pages through.
                OlapTreeNode parent = this.ParentNode;

                string javascript;
                string direction = string.Empty;

                // Only the exact value "NEXT" pages forward; any other value, whatever its text,
                // pages backward.
                if ("NEXT" == Attributes["PAGERDIRECTION"])
                {
                    direction = ">";
                }
                else
                {
                    direction = "<";
                }

                if (parent == null)
                {
                    // Paging a root list sends "e", the pager's Value, its unique id, the callback
                    // state and the direction, all joined by '$'.
                    javascript = string.Format("e{0}${1}${2}${3}", this.Value, this.GetUniqueID().ToString(), Control.GetCallBackState(), direction);
                }
                else
                {
                    // Paging under a parent sends the parent's path, text and callback state
                    // first, then this pager's unique id and the direction.
                    javascript = string.Format("e{0}${1}${2}${3}${4}", parent.Path, parent.Text, parent.Control.GetCallBackState(), this.GetUniqueID().ToString(), direction);
                }

                Image pagerImage = Utils.CreateEmptyImage();
                pagerImage.ImageAlign = ImageAlign.Left;

                if ("NEXT" == Attributes["PAGERDIRECTION"])
                {
                    pagerImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Next);
                }
                else
                {
                    pagerImage.ImageUrl = Control.GetImageUrl(OlapTreeViewImageType.Previous);
                }

                // Escaping keeps quotes, backslashes and line breaks in paths or text from ending
                // the quoted argument in the generated script.
                pagerImage.Attributes["onclick"] = "javascript:" + Control.UniqueID + "_HandleClick('" + EscapeScriptString(javascript) + "','" + String.Format("{0}_Cb", Control.ClientID) + "');";

                NodeImageCell.Controls.Add(pagerImage);
            }

            return NodeImageCell;
        }

        /// <summary>
        /// Renders the node's text as an anchor. The text is HTML-encoded and its spaces become
        /// non-breaking, so one node never wraps across lines.
        /// </summary>
        private TableCell CreateHyperLink()
        {
            TableCell hyperLinkCell = new TableCell();
            hyperLinkCell.HorizontalAlign = HorizontalAlign.Left;
            hyperLinkCell.VerticalAlign = VerticalAlign.Middle;

            hyperLinkCell.Wrap = false;

            HyperLink hyperLink = new HyperLink();

            // Encoding comes before the replacement, so the inserted "&nbsp;" entities are not
            // encoded again.
            hyperLink.Text = "&nbsp;" + System.Web.HttpUtility.HtmlEncode(this.Text).Replace(" ", "&nbsp;") + "&nbsp;";

            hyperLink.Font.Bold = _isBold;

            // The CSS class name includes the tree's ClientID, which keeps the on and off styles
            // of several trees on one page apart.
            if (IsSelected())
            {
                hyperLink.CssClass = "on" + Control.ClientID;
            }
            else
            {
                hyperLink.CssClass = "off" + Control.ClientID;
            }

            if (Href.Length == 0)
            {
                hyperLink.NavigateUrl = "javascript:return false;";
            }
            else
            {
                hyperLink.NavigateUrl = Href;
            }

            hyperLink.ToolTip = ((Tooltip == string.Empty) ? (this.Text) : (Tooltip));
            // Pressing the mouse writes the tree's UniqueID into a field whose id is the tree's
            // ClientID plus "_clicked", before any click or postback is handled.
            hyperLink.Attributes["onmousedown"] = "javascript:document.getElementById('" + Control.ClientID + "_clicked').value = '" + Control.UniqueID + "';";

            // Every node attribute, including the PAGERDIRECTION and PAGERPROGRESS paging keys, is
            // copied onto the rendered element.
            foreach (string i in this.Attributes.Keys)
            {
                hyperLink.Attributes.Add(i, this.Attributes[i]);
            }

            //submit the form
            if (Control.AutoPostBack == true && this.Href.Length == 0)
            {
                // A postback link is set only when the node has no Href of its own and the tree is
                // enabled.
                if (Control.Enabled)
                {
                    hyperLink.NavigateUrl = Utils.GetPostBackHref(Control, string.Empty);
                }
            }

            // Applied last, so the tree's design-time styling can override what this method set.
            Control.ApplyDesignerStyle(hyperLink);

            hyperLinkCell.Controls.Add(hyperLink);
            return hyperLinkCell;
        }

        /// <summary>
        /// Nodes with an Href are rendered as real links; all others become a pointer-styled span
        /// that acts through script or postback.
        /// </summary>
        private TableCell CreateLink()
        {
            if (this.Href.Length > 0)
            {
                return CreateHyperLink();
            }

            TableCell hyperLinkCell = new TableCell();
            hyperLinkCell.HorizontalAlign = HorizontalAlign.Left;
            hyperLinkCell.VerticalAlign = VerticalAlign.Middle;

            hyperLinkCell.Wrap = false;

            WebControl webControl = new WebControl(HtmlTextWriterTag.Span);
            webControl.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(this.Text).Replace(" ", "&nbsp;")));
            webControl.Font.Bold = _isBold;

            if (IsSelected())
            {
                webControl.CssClass = "on" + Control.ClientID;
            }
            else
            {
                webControl.CssClass = "off" + Control.ClientID;
            }

            // The tree's own CSS class is appended after the on/off class so that both apply.
            if ((Control.CssClass != null) && (Control.CssClass.Length > 0))
            {
                webControl.CssClass += " " + Control.CssClass;
            }

            webControl.ToolTip = ((Tooltip == string.Empty) ? (this.Text) : (Tooltip));
            webControl.Attributes["onmousedown"] = "javascript:document.getElementById('" + Control.ClientID + "_clicked').value = '" + Control.UniqueID + "';";
            // Keeps the hand cursor on a span, which unlike an anchor has no default link cursor.
            webControl.Style[HtmlTextWriterStyle.Cursor] = "pointer";

            foreach (string i in Attributes.Keys)
            {
                webControl.Attributes.Add(i, Attributes[i]);
            }

            //submit the form
            if (Control.AutoPostBack == true && this.Href.Length == 0)
            {
                if (Control.Enabled)
                {
                    // The postback is set as the onclick attribute because a span has no
                    // navigation URL.
                    webControl.Attributes["onclick"] = Utils.GetPostBackHref(Control, string.Empty);
                }
            }

            Control.ApplyDesignerStyle(webControl);

            hyperLinkCell.Controls.Add(webControl);

            return hyperLinkCell;
        }

        /// <summary>
        /// Paging logic for derived controls.
        /// </summary>
        protected virtual void ProcessPagingAttributes()
        {
        }

        /// <summary>
        /// Makes a value safe to put inside a single-quoted script string in an HTML attribute.
        /// Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Backslashes are doubled first so that the backslashes added by the later
            // replacements are not doubled again; angle brackets become hex escapes so a value
            // can't close a script block.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
                        .Replace("\r", "\\r").Replace("\n", "\\n")
                        .Replace("<", "\\x3C").Replace(">", "\\x3E");
        }

        /// <summary>
        /// Returns this node's one-row table followed by the div of its children. A PAGERPROGRESS
        /// attribute turns the row into a page navigator, or hides the node entirely.
        /// </summary>
        internal ArrayList BuildRowControls()
        {
            ArrayList renderableObjects = new ArrayList();

            TableRow row = null;

            Table table = new Table();
            table.CellPadding = 0;
            table.CellSpacing = 0;

            // Stops the browser from selecting text when the user clicks or drags over the tree.
            table.Attributes["onselectstart"] = "return false";

            row = new TableRow();

            // Root nodes, at level 0, get no indentation cell.
            int currentLevel = this.Level;

            if (currentLevel > 0)
            {
                row.Cells.Add(CreateLevelCell(currentLevel));
            }

            //Cell 1
            row.Cells.Add(CreateSignCell());

            //Cell 2
            TableCell linkCell = CreateLink();

            // Reads the field instead of Attributes so that checking does not create a state bag.
            bool pagingInProgress = (_attributes != null && (!(null == _attributes["PAGERPROGRESS"])));
            int startPage = 0;
            int endPage = 0;

            if (pagingInProgress)
            {
                // PAGERPROGRESS holds "start/end/current", for example "2/5/3"; missing parts or
                // non-numeric text make parsing throw.
                string[] args = Attributes["PAGERPROGRESS"].Split('/');
                startPage = Int32.Parse(args[0]);
                endPage = Int32.Parse(args[1]);
                int currentPage = Int32.Parse(args[2]);

                // With "2/5/3" the start page 2 is above 1, so the paging cell is added, and with
                // it the backward pager when PAGERDIRECTION is set.
                if (startPage > 1)
                {
                    row.Cells.Add(CreatePagingCell());
                }

                // An end page of 1 or less means there is nothing to page through.
                if (endPage > 1)
                {
                    string javascript = string.Empty;
                    string direction = string.Empty;

                    if (this.ParentNode == null)
                    {
                        // The "v" prefix marks a page-view request; the direction is empty here,
                        // so the formatted argument ends with '$'.
                        javascript = string.Format("v{0}${1}${2}${3}", this.Value, Control.GetCallBackState(), currentPage, direction);
                    }
                    else
                    {
                        javascript = string.Format("v{0}${1}${2}${3}${4}", this.ParentNode.Path, this.ParentNode.Text, Control.GetCallBackState(), currentPage, direction);
                    }

                    //Cell 3
                    linkCell.Controls.Add(new PageNavigator(startPage, endPage, "javascript:" + Control.UniqueID + "_HandleClick('" + EscapeScriptString(javascript) + "','" + String.Format("{0}_Cb", Control.ClientID) + "');"));
                }
                else
                {
                    // Returns an empty list, so this node and all of its children produce no
                    // output.
                    return new ArrayList();
                }
            }
            else
            {
                // Nodes that are not paging always get the icon and check box cell.
                row.Cells.Add(CreatePagingCell());
            }

            row.Cells.Add(linkCell);

            table.Rows.Add(row);

            renderableObjects.Add(table);

            // Children follow their parent's table in the same list, which keeps the tree order
            // when the caller renders the list.
            renderableObjects.AddRange(BuildChildControls());

            return renderableObjects;
        }

        /// <summary>
        /// Recursively collects every descendant row into one div; without children nothing is
        /// returned, not even an empty div.
        /// </summary>
        internal ArrayList BuildChildControls()
        {
            ArrayList renderableObjects = new ArrayList();

            if (_nodes.Count > 0)
            {
                WebControl divControl = new WebControl(HtmlTextWriterTag.Div);

                foreach (OlapTreeNode item in _nodes)
                {
                    foreach (Control control in item.BuildRowControls())
                    {
                        divControl.Controls.Add(control);
                    }
                }

                // Collapsed children are still rendered but hidden, so the client can expand them
                // without asking the server.
                divControl.Style[HtmlTextWriterStyle.Display] = (Expanded == true) ? "block" : "none";

                renderableObjects.Add(divControl);
            }

            return renderableObjects;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Gets the item text. Will eventually render inner HTML.
        /// </summary>
        /// <returns>String. The item text.</returns>
        public override string ToString()
        {
            // Falls back to the type name only for an empty Text; a null Text is returned as is.
            if (Text != string.Empty)
            {
                return Text;
            }
            else
            {
                return this.GetType().Name;
            }
        }

        #endregion


        /// <summary>
        /// Tracking is passed on to the child collection so that changes made later in the request
        /// to the whole subtree reach view state.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            _trackingViewState = true;

            ((IStateManager)Nodes).TrackViewState();
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return _trackingViewState;
            }
        }

        /// <summary>
        /// Saves Value, Text, Tooltip, Href and OnDemand in nested triplets, paired with the
        /// children's state. Expanded, CheckedState, Bold, ImageUrl and Attributes are not part of
        /// this state.
        /// </summary>
        object IStateManager.SaveViewState()
        {
            Triplet first = new Triplet(Value, Text);
            Triplet href = new Triplet(Tooltip, Href, OnDemand);

            first.Third = href;

            return new Pair(
                first,
                ((IStateManager)Nodes).SaveViewState()
                );

        }

        /// <summary>
        /// Reads the layout written by SaveViewState, so both must change together. Input that is
        /// not a Pair restores nothing, and a first item that is not a Triplet restores only the
        /// children.
        /// </summary>
        void IStateManager.LoadViewState(object state)
        {
            if (state is Pair)
            {
                Pair pair = (Pair)state;

                if (pair.First is Triplet)
                {
                    Value = (string)(((Triplet)pair.First).First);
                    Text = (string)(((Triplet)pair.First).Second);

                    Triplet viewState = ((Triplet)((Triplet)pair.First).Third);

                    Tooltip = (string)viewState.First;
                    Href = (string)viewState.Second;
                    OnDemand = (bool)viewState.Third;
                }

                ((IStateManager)Nodes).LoadViewState(pair.Second);
            }
        }

        /// <summary>
        /// Reports the owning tree as the component, or null for a node that belongs to no tree.
        /// </summary>
        IComponent IComponentProvider.Component
        {
            get
            {
                return Control;
            }
        }

        #region ICustomTypeDescriptor

        [EditorBrowsable(EditorBrowsableState.Never)]
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Passing true makes TypeDescriptor skip custom descriptors for this object, so it
            // does not call back into these methods and recurse.
            return TypeDescriptor.GetProperties(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(this, attributes, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        System.ComponentModel.AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // The node itself owns every property that the descriptors return.
            return this;
        }

        #endregion

        /// <summary>
        /// Type converter exposing the node properties.
        /// </summary>
        internal class OlapTreeNodeConverter : DefaultConstructorConverter
        {
            public OlapTreeNodeConverter()
                : base(typeof(OlapTreeNode))
            {
            }

            /// <summary>
            /// Lets property grids expand a node and edit its sub-properties.
            /// </summary>
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Takes the properties from the node instance, so they pass through its
            /// ICustomTypeDescriptor implementation and are filtered by the given attributes.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value, attributes);
            }
        }
    }
}
