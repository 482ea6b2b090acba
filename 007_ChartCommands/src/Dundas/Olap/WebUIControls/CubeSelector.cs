/*
 * A drop-down list that shows the visible cubes reported by an OLAP manager and sets that
 * manager's current cube when the user picks one. The manager is looked up from OlapManagerID in
 * the naming container and cached. On init the control registers for localization and on load for
 * callbacks. At pre-render, render and callback time PopulateCubeList fills the items, and a flag
 * stops it from refilling once it has done so. A callback or postback passes the chosen cube name
 * to CubeSelect, and callback output writes each item as a tagData element.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.ComponentModel.Design;
using Dundas.Olap;
using Dundas.Olap.Manager;
using System.ComponentModel;
using Dundas.Olap.Data;
using System.Xml;
using System.Drawing.Design;
using System.Drawing;
using System.Security.Permissions;
using ChartCommands;



namespace Dundas.Olap.WebUIControls
{
    [ToolboxData("<{0}:CubeSelector runat=\"server\" width=\"60px\"></{0}:CubeSelector>")]
    [Designer(typeof(OlapManagerSiteDesigner))]
    [ToolboxBitmap(typeof(CubeSelector), "OLAP-CubeSelector.ico")]
    public class CubeSelector : DropDownList, IPostBackEventHandler, IOlapCallbackHandler, IOlapConditionalCallbackHandler, ILocalizableControl
    {
        /// <summary>
        /// Set once the items have been filled from a non-null cube list, so later calls to
        /// PopulateCubeList in the same instance do nothing.
        /// </summary>
        private bool _isCubeListPopulated;
        private OlapManager _olapManager = null;
        private string _defaultCurrentOlapReportName = Resource.DEFAULT_TREEVIEW_REPORT_NAME;
        private string _text = "Data Source:";
        private string _olapManagerID = string.Empty;

        public CubeSelector()
        {
            // Items are not kept in view state, so the list is rebuilt from the manager whenever
            // one is available.
            EnableViewState = false;

        }

        public string DefaultCurrentOlapReportName
        {
            get { return _defaultCurrentOlapReportName; }
            set { _defaultCurrentOlapReportName = value; }
        }

        public string Caption
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        [
        Description("Gets or sets the Olap Manager object.")
        ]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual OlapManager OlapManager
        {
            get
            {
                // Looked up on first read and cached. If the ID is empty or there is no naming
                // container, the getter returns null and tries again on the next read.
                if (_olapManager == null && OlapManagerID != string.Empty && NamingContainer != null)
                {
                    _olapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, OlapManagerID);
                }

                return _olapManager;
            }
            set
            {

                _olapManager = value;
            }
        }

        [
        Description("Gets or sets the ID of Olap Manager object."),
        TypeConverter(typeof(OlapManagerNameConverter))
        ]
        public string OlapManagerID
        {
            get
            {
                // At design time with no ID set, a fixed name is reported. The field stays empty,
                // so ShouldSerializeOlapManagerID still returns false.
                if (_olapManagerID == string.Empty && Site != null && Site.DesignMode)
                {
                    return "ArrayOlapManager";
                }
                return _olapManagerID;
            }
            set
            {
                // Null is treated as empty. A changed ID first clears the cached manager, so a
                // missing naming container leaves it null for the getter to resolve later.
                string newOlapManagerID = value == null ? string.Empty : value;
                if (_olapManagerID != newOlapManagerID)
                {
                    OlapManager = null;
                    _olapManagerID = newOlapManagerID;
                    if (_olapManagerID != string.Empty && NamingContainer != null)
                    {
                        OlapManager = (OlapManager)OlapHelpers.FindControlOrField(NamingContainer, _olapManagerID);
                    }
                }
            }
        }

        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public bool ShouldSerializeOlapManagerID()
        {
            // False for the design-time name or an empty ID, so only a real ID is written into
            // markup.
            if (_olapManagerID.Equals("ArrayOlapManager"))
                return false;
            if (_olapManagerID.Length == 0)
                return false;
            return true;
        }

        #region Not used properties
        /// <summary>
        /// The data-binding setters in this region discard their value, so the items come only from
        /// PopulateCubeList.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public override string DataMember
        {
            get { return base.DataMember; }
            set { }
        }
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override object DataSource
        {
            get { return base.DataSource; }
            set { }
        }
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public override string DataValueField
        {
            get { return base.DataValueField; }
            set { }
        }
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public override string DataTextField
        {
            get { return base.DataTextField; }
            set { }
        }
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override ListItemCollection Items
        {
            get
            {
                return base.Items;
            }
        }
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override string DataTextFormatString
        {
            get { return base.DataTextFormatString; }
            set { }
        }
        [
        DefaultValue(false)
        ]
        public override bool EnableViewState
        {
            get { return base.EnableViewState; }
            set { base.EnableViewState = value; }
        }
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AutoPostBack
        {
            get { return base.AutoPostBack; }
            set {  }
        }
        #endregion



        private void PopulateCubeList()
        {
            // Runs only before the list has been filled, and only when a manager with a data
            // provider exists.
            if (_isCubeListPopulated == false && OlapManager != null && OlapManager.DataProvider != null)
            {
                Items.Clear();
                if (OlapManager != null && OlapManager.DataProvider != null)
                {
                    CubeInfoCollection cubeCollection = OlapManager.GetCubesInfo();
                    // A null cube list returns before the flag is set and before onchange is
                    // wired, so the next call tries again.
                    if (cubeCollection == null)
                        return;

                    foreach (CubeInfo cubeInfo in cubeCollection)
                    {
                        if (cubeInfo.Visible)
                        {
                            // Caption is the visible text and Name the value. Selection, postback
                            // and callback output therefore use the cube name.
                            ListItem li = new ListItem(cubeInfo.Caption, cubeInfo.Name);
                            Items.Add(li);
                        }
                    }
                    _isCubeListPopulated = true;
                    // Marks the manager's current cube as selected when it is among the visible
                    // cubes; otherwise no item is marked.
                    if (Items.FindByValue(OlapManager.CurrentCubeName) != null)
                        Items.FindByValue(OlapManager.CurrentCubeName).Selected = true;
                }
                AutoPostBack = false;

                // The onchange handler is the manager's callback reference for this control, with
                // AxisBuilder, OlapChart and CubeDimensionBrowser passed as the related types.
                this.Attributes["onchange"] = OlapManager.GetCallbackEventReference(this, "document.cubeselectcombo_", new Type[] { typeof(AxisBuilder), typeof(OlapChart), typeof(CubeDimensionBrowser) });

            }
        }

        private void CubeSelect(string selectCubeName)
        {
            OlapManager.CurrentCubeName = selectCubeName;
        }

        #region Control life cycle methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Skipped when no manager can be resolved yet, in which case this control is not
            // registered for localization.
            if (OlapManager != null)
                OlapManager.LocalizationManager.RegisterLocalizableControl(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The page is initialized before the control registers with the manager as a callback
            // control.
            OlapHelpers.InitializePage(Page);
            if (OlapManager != null)
                OlapManager.RegisterCallBackControl(this);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Filled before the localization manager loads this control and before the base
            // pre-render runs.
            PopulateCubeList();
            if (OlapManager != null)
                OlapManager.LocalizationManager.LoadControl(this);
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // In the designer, one placeholder item is added for drawing and cleared after
            // base.Render, so it never stays in Items. Otherwise the fill is repeated, and it does
            // nothing if pre-render already filled the list.
            if (Utils.IsInDesignMode(this))
            {
                Items.Add(new ListItem(Resource.CubeSelector_DesignTime_Caption));
            }
            else
            {
                PopulateCubeList();
            }

            base.Render(writer);


            if (Utils.IsInDesignMode(this))
            {
                Items.Clear();
            }
        }
        #endregion

        #region IPostBackEventHandler Members

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // A callback carries the cube name as the event argument. A normal postback reads it
            // from the form value posted under this control's UniqueID.
            if (Page.IsCallback)
                CubeSelect(eventArgument);
            else
                CubeSelect(Page.Request[UniqueID]);
        }

        #endregion

        #region IOlapCallbackHandler Members

        void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
        {
            // The list is filled first, so callback output works even before pre-render.
            PopulateCubeList();

            foreach (ListItem li in this.Items)
            {
                // Value and text are attribute-encoded and the flag is lower-cased. For example, a
                // selected cube named Sales with caption Sales Cube is written as tag="Sales"
                // name="Sales Cube" isSelected="true".
                output.Write("<tagData tag=\"{0}\" name=\"{1}\" isSelected=\"{2}\"></tagData>", HttpUtility.HtmlAttributeEncode(li.Value), HttpUtility.HtmlAttributeEncode(li.Text), li.Selected.ToString().ToLower());
            }
        }

        #endregion

        #region IOlapConditionalCallbackHandler Members

        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
            // Content is written only when a manager exists and its IsStateChanged returns true
            // for OlapManagerState.NullOlapChart.
            return (OlapManager != null) && (OlapManager.IsStateChanged(OlapManagerState.NullOlapChart));
        }

        #endregion

        #region ILocalizableControl Memebers
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Dundas.Olap.Manager.LocalizationParams Parameters
        {
            get
            {
                // A new parameter object is built on every read.
                return new CubeSelectorParams();
            }
        }

        /// <summary>
        /// Save localization file with current UI controls
        /// </summary>
        public void SaveLocalization(XmlElement dialogs)
        {
            // Reads the field rather than the property, so a manager never resolved from
            // OlapManagerID is not looked up here and nothing is saved.
            if (_olapManager == null) return;
            _olapManager.LocalizationManager.SaveControl(dialogs, this);
        }
        #endregion
    }

    public class CubeSelectorParams : Dundas.Olap.Manager.LocalizationParams
    {
        public CubeSelectorParams()
        {
            // Registers CubeSelector with Caption as its only localizable property.
            ControlClassNames.Add(typeof(CubeSelector));
            ArrayList list = new ArrayList();
            list.Add("Caption");
            ClassPropertyHash.Add(typeof(CubeSelector), list);
        }
    }
}
