/*
 * Holds the controls of the chart property page (labels, two image list boxes, the title text box,
 * docking and alignment radio buttons, a color picker, a font editor, a hidden state field and an
 * options panel) for ChartPropertyPage to fill before rendering and read back when changes are
 * applied. It also holds a memory stream for a chart snapshot, and gives typed access to the
 * request's profile and application instance.
 */
namespace ChartCommands {
internal class ChartPropertyControls : ChartEditorContext {

    /// <summary>
    /// ChartPropertyPage.ApplyChanges saves the serialized chart into this stream, so other code
    /// must assign it before that call.
    /// </summary>
    internal global::System.IO.MemoryStream SnapshotStream;

    protected global::System.Web.UI.WebControls.Label TitleLabel;

    protected global::System.Web.UI.WebControls.Label AppearanceLabel;

    protected global::ChartCommands.DundasImageListBox ChartAppearanceList;

    protected global::System.Web.UI.WebControls.Label StyleLabel;

    protected global::ChartCommands.DundasImageListBox CustomAppearanceList;

    protected global::System.Web.UI.WebControls.Label PaletteLabel;

    protected global::System.Web.UI.WebControls.Label FontLabel;

    protected global::System.Web.UI.WebControls.TextBox TitleTextBox;

    protected global::System.Web.UI.WebControls.Label ColorLabel;

    /// <summary>
    /// The docking and alignment radios are not used through these fields: OnPreRender finds the
    /// radio to check by building its control ID and calling FindControl.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockTopRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockBottomRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockLeftRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockRightRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockCenterRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton DockNoneRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignNearRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignCenterRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignFarRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignTopRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignMiddleRadio;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AlignBottomRadio;

    protected global::System.Web.UI.WebControls.Label PositionLabel;

    protected global::System.Web.UI.WebControls.Label DockLabel;

    protected global::ChartCommands.ColorEditor ColorPicker;

    protected global::System.Web.UI.WebControls.Label ChartTypeLabel;

    protected global::Dundas.Olap.WebUIControls.Ajax.DundasFontEditor FontEditor;

    /// <summary>
    /// Carries the signed appearance state that OnPreRender writes and ApplyChanges reads back on
    /// postback.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField AppearanceStateField;

    protected global::System.Web.UI.WebControls.Panel OptionsPanel;

    protected global::System.Web.Profile.DefaultProfile Profile {

        get {

            // The cast expects the request's profile to be a DefaultProfile.
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));

        }

    }

    protected global::System.Web.HttpApplication ApplicationInstance {

        get {

            return this.Context.ApplicationInstance;

        }

    }
}

}
