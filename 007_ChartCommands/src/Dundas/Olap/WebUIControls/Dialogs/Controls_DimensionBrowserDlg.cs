/*
 * Shows a dialog for choosing a cube dimension and adding it to a data axis, hosted through the
 * IOlapPopupDialog contract. The host sets the OLAP manager, parameter string and postback flag
 * through the interface members before load. OnLoad hands the manager to the embedded
 * CubeDimensionBrowser, then reads the selected position and axis type from the parameter string.
 * BtnOK_Click adds the chosen dimension using those values. Render first calls
 * AddCleanUpInvisibleWebService, which rewires the OK button to a client callback and emits the
 * browser's transfer script, then renders.
 */
namespace Dundas.Olap.WebUIControls.Dialogs
{
	using System;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Dundas.Olap.Manager;
	using ChartCommands;
 
	using Dundas.Olap;

	/// <summary>
	///	Dimension browser dialog...
	/// </summary>
	[
    ToolboxItem(false)
    ]
	public class Controls_DimensionBrowserDlg : ASP.Controls_DimensionBrowserDlg_Ascx, IOlapPopupDialog
	{
        /// <summary>
        /// Stays -1 when the parameters carry no position, and that -1 is what BtnOK_Click passes
        /// on.
        /// </summary>
        private int selectedDimensionIndex = -1;
        private Dundas.Olap.Manager.OlapManager m_olapManager = null;
        private string m_dialogParameters = string.Empty;
        private bool m_DialogPostBack = false;
        /// <summary>
        /// Default caption, decoded once per instance and replaceable through Caption.
        /// </summary>
        private string m_Caption = StringDecoder.Decode("ᒪᓍᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᒉᓝᓘᒉᒌᒪᓁᒲᒼᒷᒪᒶᒮ");

		/// <summary>
		///	Dialog init...
		///</summary>
		protected override void FrameworkInitialize()
		{
			// Base initialization runs first so that the designer-declared child controls, such as
			// BtnOK, exist before handlers are wired to them.
			base.FrameworkInitialize();
			// Wiring the Click handler here, before postback events are raised, is what lets
			// BtnOK_Click run on a postback.
			this.InitializeComponent();
			ChartWebHelpers.ApplyDefaultCssClassRecursive(this);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Null unless the host assigned a manager before load.
            this.CubeDimensionBrowser.OlapManager = OlapManager;
            // Parameters is empty unless the host set it, in which case nothing below is applied.
            QueryStringCollection UP = QueryStringCollection.Parse(PopupDialog.Parameters);
            // The manager passes the position as dimensionDescriptorIndex.
            string position = UP[StringDecoder.Decode("ᒭᓎᓜᓌᓛᒲᒭ")] ?? UP["dimensionDescriptorIndex"];
            if (position != null)
            {
                // int.Parse throws FormatException for non-numeric text; a value of "3" makes
                // SelectedDimensionIndex 3.
                SetSelectedIndex(int.Parse(position));
            }
            if (UP[StringDecoder.Decode("ᒪᓡᓒᓜᒽᓢᓙᓎ")] != null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown
                // name; numeric text is also accepted as a member value.
                SetAxisType((DataAxisType)Enum.Parse(typeof(DataAxisType), UP[StringDecoder.Decode("ᒪᓡᓒᓜᒽᓢᓙᓎ")]));
            }
            
			DivDialog.Style[StringDecoder.Decode("ᓠᓒᓍᓝᓑ")] = StringDecoder.Decode("ᒛᒞᒟᓙᓡ");
			DivDialog.Style[HtmlTextWriterStyle.TextAlign] = StringDecoder.Decode("ᓕᓎᓏᓝ");
			// The left padding is added only when the requesting browser's name matches the
			// decoded value.
			if (Request.Browser.Browser == StringDecoder.Decode("ᒲᒮ"))
				DivDialog.Style[HtmlTextWriterStyle.PaddingLeft] = StringDecoder.Decode("ᒛᓙᓡ"); 
        }

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		///	</summary>
		private void InitializeComponent()
		{
			BtnOK.Click += new EventHandler(BtnOK_Click);
		}

        #region IOlapPopupDialog
        /// <summary>
        /// Returns this, so the explicit interface members below can be read from inside the class.
        /// </summary>
        private IOlapPopupDialog PopupDialog
        {
            get { return this; }
        }

        internal Dundas.Olap.Manager.OlapManager OlapManager
        {
            get { return m_olapManager; }
        }

        internal void SetOlapManager(Dundas.Olap.Manager.OlapManager value)
        {
            m_olapManager = value;
        }

        /// <summary>
        /// The explicit implementation routes through the internal property and setter, so both
        /// paths share m_olapManager.
        /// </summary>
        Dundas.Olap.Manager.OlapManager IOlapPopupDialog.OlapManager
        {
            get { return OlapManager; }
            set { SetOlapManager(value); }
        }

        string IOlapPopupDialog.Parameters
        {
            get { return m_dialogParameters; }
            set { m_dialogParameters = value; }
        }

        bool IOlapPopupDialog.DialogPostBack
        {
            get { return m_DialogPostBack; }
            set { m_DialogPostBack = value; }
        }

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }
        
        internal int SelectedDimensionIndex
        {
            get { return selectedDimensionIndex; }
        }

        internal void SetSelectedIndex(int value)
        {
            selectedDimensionIndex = value;
        }

        /// <summary>
        /// The axis type is not stored here; it lives on CubeDimensionBrowser, so that control must
        /// exist before this is read or set.
        /// </summary>
        internal DataAxisType AxisType
        {
            get { return CubeDimensionBrowser.AxisType; }
        }

        internal void SetAxisType(DataAxisType value)
        {
            CubeDimensionBrowser.AxisType = value;
        }

        /// <summary>
        /// Define OnClick event handler for the BtnOK button
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Uses the index and axis type that OnLoad read from the parameters.
            this.CubeDimensionBrowser.AddSelectedDimension(AxisType, SelectedDimensionIndex);
            ScriptRegistry.RegisterAnonymousStartupScript(StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒬᓑᓊᓛᓝᒗᓝᓘᓙᒭᓒᓊᓕᓘᓐᒑᒒᒗᓌᓕᓘᓜᓎᒑᒒᒤ"));
        }

        private void AddCleanUpInvisibleWebService()
        {
            // Throws NullReferenceException if no OLAP manager was supplied.
            BtnOK.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = OlapManager.GetCallbackEventReference(BtnOK, string.Empty, StringDecoder.Decode("ᒬᓞᓋᓎᒭᓒᓖᓎᓗᓜᓒᓘᓗᒫᓛᓘᓠᓜᓎᓛ")) + StringDecoder.Decode("ᒤᒉᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
            // Removing an equal delegate detaches the handler wired in FrameworkInitialize; the
            // next request wires it again.
            BtnOK.Click -= new EventHandler(BtnOK_Click);
            try
            {
                // The same transfer script is emitted either through the script registry or as a
                // literal inserted first in DivDialog, depending on the browser.
                if (Request.Browser.Browser == StringDecoder.Decode("ᒲᒮ"))
                {
                    ScriptRegistry.RegisterScript(StringDecoder.Decode("ᓈ") + CubeDimensionBrowser.ClientID + StringDecoder.Decode("ᒼᓝᓢᓕᓎ"),
                        string.Format(StringDecoder.Decode("ᒥᓜᓝᓢᓕᓎᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓌᓜᓜᒋᒉᓒᓍᒦᒋᓤᒛᓦᒋᒉᒧᓤᒚᓦᒉᓤᒙᓦᒉᓤᒚᓦᒥᒘᓜᓝᓢᓕᓎᒧ"), CubeDimensionBrowser.DataManager.GetJavaScriptGetTransferStringForWebService(),
                                Environment.NewLine, CubeDimensionBrowser.ClientID + StringDecoder.Decode("ᒼᓝᓢᓕᓎ")));
                }
                else
                {
                    DivDialog.Controls.AddAt(0, new LiteralControl(string.Format(StringDecoder.Decode("ᓤᒚᓦᒥᓜᓝᓢᓕᓎᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓌᓜᓜᒋᒉᓒᓍᒦᒋᓤᒛᓦᒋᒉᒧᓤᒚᓦᒉᓤᒙᓦᒉᓤᒚᓦᒥᒘᓜᓝᓢᓕᓎᒧᓤᒚᓦ"), CubeDimensionBrowser.DataManager.GetJavaScriptGetTransferStringForWebService(),
                        Environment.NewLine, CubeDimensionBrowser.ClientID + StringDecoder.Decode("ᒼᓝᓢᓕᓎ"))));
                }
            }
            catch (Exception )
            {
                // On any failure in the branches above, this falls back to registering the script;
                // the key combines the browser's ClientID, so there is one per instance.
                ScriptRegistry.RegisterScript(StringDecoder.Decode("ᓈ") + CubeDimensionBrowser.ClientID + StringDecoder.Decode("ᒼᓝᓢᓕᓎ"),
                    string.Format(StringDecoder.Decode("ᒥᓜᓝᓢᓕᓎᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓌᓜᓜᒋᒉᓒᓍᒦᒋᓤᒛᓦᒋᒉᒧᓤᒚᓦᒉᓤᒙᓦᒉᓤᒚᓦᒥᒘᓜᓝᓢᓕᓎᒧ"), CubeDimensionBrowser.DataManager.GetJavaScriptGetTransferStringForWebService(),
                            Environment.NewLine, CubeDimensionBrowser.ClientID + StringDecoder.Decode("ᒼᓝᓢᓕᓎ")));
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // This must run before base.Render so the new onclick attribute and the inserted
            // literal are written to the output.
            AddCleanUpInvisibleWebService();
            base.Render(writer);
        }

        #endregion
    }
}
