/*
 * Edits the sorting, value filter and top/bottom filter of one axis of the current OLAP report.
 * Init copies a session key from the request into the manager. On each request, Load parses the
 * axis from the request, takes that axis descriptor's MemberSortingAndFiltering and passes it to
 * Initialize. Initialize fills the controls only on the first request, and SetControlStates then
 * enables the inputs according to the three checkboxes. On OK, btnOK_Click validates the numbers,
 * writes the choices into the same settings object and sets m_bCloseWindow, which Render turns
 * into a startup script. A session-expired error sets m_bError, registers a script once and
 * throws.
 */
using System;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using template = Dundas.Olap.WebUIControls.Pages;

namespace Dundas.Olap.WebUIControls.Pages
{
    /// <summary>
    /// Summary description for FilterDlg.
    /// </summary>
    public class FilterDlg : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button btnOK;

        protected System.Web.UI.WebControls.CheckBox checkBoxFilter;
        protected System.Web.UI.WebControls.CheckBox checkBoxFiltertopBottom;

        protected System.Web.UI.WebControls.CheckBox checkBoxSorting;

        protected System.Web.UI.WebControls.DropDownList comboBoxFilterCondition;
        protected System.Web.UI.WebControls.TextBox textBoxFilterValue;
        protected System.Web.UI.WebControls.TextBox textBoxFilterValue2;

        protected System.Web.UI.WebControls.DropDownList comboBoxFilterMeasure;

        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomFilterType;
        protected System.Web.UI.WebControls.TextBox numericUpDownTopBottomValue;
        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomValueType;
        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomFilterMeasure;

        protected System.Web.UI.WebControls.CheckBox checkBoxTopFilterBreakHirarchy;
        protected System.Web.UI.WebControls.CheckBox checkBoxSortBreakHirarchy;


        protected OlapManager OlapManager;

        /// <summary>
        /// Assigned by Initialize from Page_Load on every request, including postbacks, so it is
        /// already set when btnOK_Click writes to it later in the same request.
        /// </summary>
        MemberSortingAndFiltering m_memberSortingAndFiltering = null;

        // true is set if the session expires during a web-service call
        bool m_bError = false;

        /// <summary>
        /// Creates a new instance of the FilterDlg class.
        /// </summary>
        public FilterDlg()
        {

        }


        protected System.Web.UI.WebControls.DropDownList comboBoxSortOrder;
        protected System.Web.UI.WebControls.DropDownList comboBoxSortingMeasure;
        DataAxisType m_axisType;
        /// <summary>
        /// Set only at the end of a successful btnOK_Click and read in Render, which runs after the
        /// click event.
        /// </summary>
        bool m_bCloseWindow = false;


        #region Event Handler
        void Page_Load(Object sender, EventArgs e)
        {

            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetMaxAge(new TimeSpan(0));

            if (OlapManager != null)
            {
                if (!IsPostBack)
                    OlapManager.LoadPersistenceData();

                // Once the session has expired, the axis settings are not loaded.
                if (!m_bError && Request[ClientScripts.StringDecoder.Decode("ᓊᓡᓝᓢᓙᓎ")] != null)
                {
                    // The parse ignores case. A value that names no DataAxisType makes Enum.Parse
                    // throw. The enum value cast to int is used as the index into AxisDescriptors.
                    DataAxisType axisType =
                        (DataAxisType)Enum.Parse(typeof(DataAxisType),
                        Request[ClientScripts.StringDecoder.Decode("ᓊᓡᓝᓢᓙᓎ")], true);
                    MemberSortingAndFiltering memberSorting =
                        OlapManager.CurrentOlapReport.AxisDescriptors[(int)axisType].SortingAndFiltering;

                    // On postbacks, Initialize only stores the fields, and SetControlStates works
                    // from the checkbox states that were posted back.
                    Initialize(memberSorting, axisType);
                    SetControlStates();
                }
            }
        }

        /// <summary>
        /// Handlers must be attached before base.OnInit raises Init, so FilterDlg_Init sets the
        /// session key before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #region Web Form Designer generated code        
      
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.OlapManager.ErrorDetected += new Dundas.Olap.Manager.OlapManager.ErrorDetectedEventHandler(this.OlapManager_ErrorDetected);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FilterDlg_Init);
            this.PreRender += new System.EventHandler(this.Page_PreRender);
        }

        protected string GetStyleSheetURL()
        {
            // The resource path is resolved by DundasGetResPage.ResolveImageUrl, and ResolveUrl
            // then turns the result into a client path.
            return this.ResolveUrl(DundasGetResPage.ResolveImageUrl(ClientScripts.StringDecoder.Decode("ᓛᒦᓒᓗᓝᓎᓛᓗᓜᓝᓢᓕᓎᓜᒗᓌᓜᓜ")));
        }

        #endregion

        // called be parent; initialize ui etc.
        public void Initialize(MemberSortingAndFiltering sortingAndFiltering,
            DataAxisType axisType)
        {
            this.m_axisType = axisType;
            this.m_memberSortingAndFiltering = sortingAndFiltering;

            if (!IsPostBack)
            {
                this.InitializeControls();
            }

        }

        /// <summary>
        /// Writes four inline CSS properties, taken from decoded strings, onto the given checkbox.
        /// </summary>
        void BoxAppereance(CheckBox appearanceBox)
        {
            appearanceBox.Attributes.CssStyle[ClientScripts.StringDecoder.Decode("ᓙᓘᓜᓒᓝᓒᓘᓗ")] = ClientScripts.StringDecoder.Decode("ᓛᓎᓕᓊᓝᓒᓟᓎ");
            appearanceBox.Attributes.CssStyle[ClientScripts.StringDecoder.Decode("ᓝᓘᓙ")] = ClientScripts.StringDecoder.Decode("ᒖᒚᒝᓙᓡ");
            appearanceBox.Attributes.CssStyle[ClientScripts.StringDecoder.Decode("ᓣᒖᓒᓗᓍᓎᓡ")] = ClientScripts.StringDecoder.Decode("ᒚᒙᒙ");
            appearanceBox.Attributes.CssStyle[ClientScripts.StringDecoder.Decode("ᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛ")] = ClientScripts.StringDecoder.Decode("ᓠᓑᓒᓝᓎ");
        }

        /// <summary>
        /// Runs on every request, so the three checkboxes are styled on first load and on postbacks
        /// alike.
        /// </summary>
        void Page_PreRender(Object sender, EventArgs e)
        {
            BoxAppereance(checkBoxFilter);
            BoxAppereance(checkBoxFiltertopBottom);
            BoxAppereance(checkBoxSorting);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // numbers that do not parse keep the dialog open and change nothing
            double number;
            // textBoxFilterValue2 is checked only while enabled. SetControlStates enables it only
            // for certain filter conditions, so a stale second value does not block OK.
            // Double.TryParse uses the current culture.
            if ((checkBoxFiltertopBottom.Checked && !Double.TryParse(this.numericUpDownTopBottomValue.Text, out number))
                || (checkBoxFilter.Checked && !Double.TryParse(this.textBoxFilterValue.Text, out number))
                || (checkBoxFilter.Checked && this.textBoxFilterValue2.Enabled && !Double.TryParse(this.textBoxFilterValue2.Text, out number)))
                return;

            if (checkBoxFiltertopBottom.Checked)
            {
                // List index and enum value differ by one, and InitializeControls subtracts the
                // one back. For example, index 0 stores value 1, and value 3 shows as index 2.
                this.m_memberSortingAndFiltering.FilterTopBottomType =
                    (FilterTopBottomType)(this.comboBoxTopBottomFilterType.SelectedIndex + 1);

                this.m_memberSortingAndFiltering.FilterTopBottomBreaksHierarchy =
                    checkBoxTopFilterBreakHirarchy.Checked;

                this.m_memberSortingAndFiltering.FilterTopBottomValue =
                    Double.Parse(this.numericUpDownTopBottomValue.Text);

                // Value type is stored as the plain list index, with no offset.
                this.m_memberSortingAndFiltering.FilterTopBottomValueType =
                    (FilterTopBottomValueType)comboBoxTopBottomValueType.SelectedIndex;

                // SelectedItem is null when the schema gave no measures, and an empty string is
                // stored then.
                if (this.comboBoxTopBottomFilterMeasure.SelectedItem != null)
                    this.m_memberSortingAndFiltering.FilterTopBottomMeasure =
                        this.comboBoxTopBottomFilterMeasure.SelectedItem.Value;
                else
                    this.m_memberSortingAndFiltering.FilterTopBottomMeasure = string.Empty;
            }
            else
            {
                this.m_memberSortingAndFiltering.FilterTopBottomType = FilterTopBottomType.None;
            }

            if (checkBoxFilter.Checked)
            {
                if (this.comboBoxFilterMeasure.SelectedItem != null)
                    this.m_memberSortingAndFiltering.FilterMeasure =
                        this.comboBoxFilterMeasure.SelectedItem.Value;
                else
                    m_memberSortingAndFiltering.FilterMeasure = string.Empty;

                // The list holds FilterCondition names as plain items, so the item's value is the
                // name itself and parses straight back to the enum.
                this.m_memberSortingAndFiltering.FilterCondition =
                    (FilterCondition)Enum.Parse(typeof(FilterCondition), this.comboBoxFilterCondition.SelectedItem.Value);
                // FilterValue is assigned before FilterValue2. If the second parse fails, the new
                // FilterValue stays, FilterValue2 keeps its old value, and the exception is
                // swallowed.
                try
                {
                    this.m_memberSortingAndFiltering.FilterValue =
                        double.Parse(this.textBoxFilterValue.Text);

                    this.m_memberSortingAndFiltering.FilterValue2 =
                        double.Parse(this.textBoxFilterValue2.Text);
                }
                catch
                {
                }
            }
            else
            {
                // Zero is the value InitializeControls reads as an unchecked value filter.
                this.m_memberSortingAndFiltering.FilterCondition = 0;
            }

            if (checkBoxSorting.Checked)
            {
                // Same one-off offset between list index and enum value as the top/bottom type.
                this.m_memberSortingAndFiltering.SortOrder =
                    (MemberSortOrder)(this.comboBoxSortOrder.SelectedIndex + 1);

                this.m_memberSortingAndFiltering.SortBreaksHierarchy =
                    checkBoxSortBreakHirarchy.Checked;

                if (this.comboBoxSortingMeasure.SelectedItem != null)
                    this.m_memberSortingAndFiltering.SortMeasure =
                        this.comboBoxSortingMeasure.SelectedItem.Value;
                else
                    m_memberSortingAndFiltering.SortMeasure = string.Empty;
            }
            else
            {
                // Zero is compared against MemberSortOrder.None when the dialog reloads.
                this.m_memberSortingAndFiltering.SortOrder = 0;
            }

            // Reached only after every numeric check above has passed.
            m_bCloseWindow = true;
        }

        private void FilterDlg_Init(Object sender, EventArgs e)
        {
            if (Request[ClientScripts.StringDecoder.Decode("ᓔᓎᓢ")] != null)
                OlapManager.SessionKey = Request[ClientScripts.StringDecoder.Decode("ᓔᓎᓢ")];
        }
        #endregion

        private void SetControlStates()
        {
            this.comboBoxFilterCondition.Enabled = this.checkBoxFilter.Checked;
            this.textBoxFilterValue.Enabled = this.checkBoxFilter.Checked;
            // Needs comboBoxFilterCondition to have a selected item, since SelectedItem is
            // dereferenced. The second value box is enabled only when the condition's value
            // contains a fixed decoded substring.
            this.textBoxFilterValue2.Enabled = this.checkBoxFilter.Checked && 
                this.comboBoxFilterCondition.SelectedItem.Value.IndexOf(ClientScripts.StringDecoder.Decode("ᒫᓎᓝᓠᓎᓎᓗ")) != -1;
            this.comboBoxFilterMeasure.Enabled = this.checkBoxFilter.Checked;

            this.comboBoxTopBottomFilterType.Enabled = this.checkBoxFiltertopBottom.Checked;
            this.numericUpDownTopBottomValue.Enabled = this.checkBoxFiltertopBottom.Checked;
            this.comboBoxTopBottomFilterMeasure.Enabled = this.checkBoxFiltertopBottom.Checked;
            this.checkBoxTopFilterBreakHirarchy.Enabled = this.checkBoxFiltertopBottom.Checked;
            this.comboBoxTopBottomValueType.Enabled = this.checkBoxFiltertopBottom.Checked;

            this.comboBoxSortOrder.Enabled = this.checkBoxSorting.Checked;
            this.comboBoxSortingMeasure.Enabled = this.checkBoxSorting.Checked;
            this.checkBoxSortBreakHirarchy.Enabled = this.checkBoxSorting.Checked;
        }

        /// <summary>
        /// Selects the item whose value matches. When none matches, the current selection stays as
        /// it is.
        /// </summary>
        private void SelectListItem(DropDownList cb, string value)
        {
            ListItem item = cb.Items.FindByValue(value);
            if (item != null)
                item.Selected = true;
        }

        /// <summary>
        /// Rebuilds every list from the schema and the enum, then copies the stored settings into
        /// the controls. It runs only on the first request.
        /// </summary>
        private void InitializeControls()
        {
            comboBoxTopBottomFilterMeasure.Items.Clear();
            comboBoxFilterMeasure.Items.Clear();
            comboBoxSortingMeasure.Items.Clear();
            if (OlapManager != null)
            {
                // Each measure is shown by Name, but its UniqueName is the item value, and saved
                // settings are matched against that value.
                foreach (Measure measure in OlapManager.GetDataSchema().Measures)
                {
                    comboBoxTopBottomFilterMeasure.Items.Add(new ListItem(measure.Name, measure.UniqueName));
                    comboBoxFilterMeasure.Items.Add(new ListItem(measure.Name, measure.UniqueName));
                    comboBoxSortingMeasure.Items.Add(new ListItem(measure.Name, measure.UniqueName));
                }
            }

            comboBoxFilterCondition.Items.Clear();

            // Enum.GetNames orders names by value, so the lowest-valued condition is never
            // offered. An unchecked checkBoxFilter stands for filtering off instead.
            bool toskip = true;
            foreach (string filterConditionName in Enum.GetNames(typeof(FilterCondition)))
            {
                if (!toskip)
                    comboBoxFilterCondition.Items.Add(filterConditionName);
                toskip = false;
            }



            if (this.m_memberSortingAndFiltering != null)
            {
                this.checkBoxFiltertopBottom.Checked =
                    !(this.m_memberSortingAndFiltering.FilterTopBottomType
                        == FilterTopBottomType.None);

                // Reverses the one-off offset used when saving.
                this.comboBoxTopBottomFilterType.SelectedIndex =
                    (int)this.m_memberSortingAndFiltering.FilterTopBottomType - 1;

                this.checkBoxTopFilterBreakHirarchy.Checked =
                    this.m_memberSortingAndFiltering.FilterTopBottomBreaksHierarchy;

                // Only values from 0 to 100 inclusive are shown. For example, a stored 150 leaves
                // the text box as it was.
                if (this.m_memberSortingAndFiltering.FilterTopBottomValue >= 0 &&
                        this.m_memberSortingAndFiltering.FilterTopBottomValue <= 100)
                    this.numericUpDownTopBottomValue.Text =
                        this.m_memberSortingAndFiltering.FilterTopBottomValue.ToString();

                this.comboBoxTopBottomValueType.SelectedIndex =
                    (int)this.m_memberSortingAndFiltering.FilterTopBottomValueType;

                SelectListItem(this.comboBoxTopBottomFilterMeasure,
                    this.m_memberSortingAndFiltering.FilterTopBottomMeasure);

                this.checkBoxFilter.Checked =
                    !(this.m_memberSortingAndFiltering.FilterCondition == 0);

                // An empty stored measure falls back to the first measure in the list.
                if (this.m_memberSortingAndFiltering.FilterMeasure.Length > 0)
                    SelectListItem(this.comboBoxFilterMeasure,
                        this.m_memberSortingAndFiltering.FilterMeasure);
                else
                    this.comboBoxFilterMeasure.SelectedIndex = 0;

                // A condition that is not in the list, such as the skipped lowest member, matches
                // nothing and leaves the default selection.
                this.SelectListItem(this.comboBoxFilterCondition,
                    this.m_memberSortingAndFiltering.FilterCondition.ToString());

                this.textBoxFilterValue.Text =
                    this.m_memberSortingAndFiltering.FilterValue.ToString();

                this.textBoxFilterValue2.Text =
                    this.m_memberSortingAndFiltering.FilterValue2.ToString();

                this.checkBoxSorting.Checked =
                    !(this.m_memberSortingAndFiltering.SortOrder
                        == MemberSortOrder.None);

                this.comboBoxSortOrder.SelectedIndex =
                    (int)this.m_memberSortingAndFiltering.SortOrder - 1;

                this.checkBoxSortBreakHirarchy.Checked =
                    this.m_memberSortingAndFiltering.SortBreaksHierarchy;

                if (this.m_memberSortingAndFiltering.SortMeasure.Length > 0)
                    this.SelectListItem(this.comboBoxSortingMeasure,
                        this.m_memberSortingAndFiltering.SortMeasure);
                else
                    this.comboBoxSortingMeasure.SelectedIndex = 0;
            }

            // Enables the controls that match the checkbox states just loaded.
            this.SetControlStates();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The script is registered before base.Render writes the page, so it is still included
            // in this response.
            if (m_bCloseWindow)
            {
                RegisterStartupScript(ClientScripts.StringDecoder.Decode("ᓣᓣᓣᓣᓣᓣᓈᓌᓕᓘᓜᓎᓈᓙᓊᓐᓎ"),
                    ClientScripts.StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᒉᓌᓕᓘᓜᓎᓈᓏᓛᓊᓖᓎᒸᒴᒑᒒᒤᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
            }

            base.Render(writer);
        }

        private void OlapManager_ErrorDetected(object sender, ErrorDetectedEventArgs e)
        {
            if (e.ErrorException is OlapSessionExpiredException)
            {
                // Makes a later Page_Load in this request skip the axis setup.
                m_bError = true;

                Utils.RegisterStartupScriptOnce(this, 
                    ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎᓈᓈ"),
                    ClientScripts.StringDecoder.Decode("ᓌᓕᓘᓜᓎᓈᓏᓛᓊᓖᓎᒑᓏᓊᓕᓜᓎᒒ"));
                // Throwing ends the current event's processing after the script has been queued.
                throw new ApplicationException(ClientScripts.StringDecoder.Decode("ᓏᓘᓛᓌᓎᓈᓛᓎᓕᓘᓊᓍᓎᓍ"));
            }
        }
    }// end of class definition

}// end of namespace
