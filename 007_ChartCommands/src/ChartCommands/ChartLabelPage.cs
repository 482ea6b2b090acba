/*
 * Declares, as protected fields, the server controls of the chart label property page. The class
 * has no logic of its own. ChartLabelSeriesPage inherits these fields and fills, enables and reads
 * them. The fields cover the show-value and smart-label toggles, the font angle, color and font
 * editors, a label format list with a digits editor, a row of format radio buttons and a row
 * holding a text format list.
 */
namespace ChartCommands
{
    #region Namespaces

    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Dundas.Olap.WebUIControls;
    using Dundas.Olap.WebUIControls.Ajax;

    #endregion

    /// <summary>
    /// Chart labels property page controls.
    /// </summary>
    internal class ChartLabelPage : ChartPropertyPageBase
    {
        protected System.Web.UI.WebControls.Label TitleLabel;
        protected System.Web.UI.WebControls.Label ShowValueLabel;
        /// <summary>
        /// Its checked state gates most other inputs: the derived page enables the smart label box,
        /// font editors, format lists and radio buttons only while this box is checked.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox ShowValueCheckBox;
        protected System.Web.UI.WebControls.Label SmartLabelsLabel;
        /// <summary>
        /// Checked only when the series has smart labels on and the chart-wide series type supports
        /// them.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox SmartLabelsCheckBox;
        protected System.Web.UI.WebControls.Label FontAngleLabel;
        /// <summary>
        /// Enabled only while values are shown and smart labels are off.
        /// </summary>
        protected Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor FontAngleEditor;
        protected System.Web.UI.WebControls.Label FontColorLabel;
        protected ColorEditor FontColorEditor;
        protected System.Web.UI.WebControls.Label FontLabel;
        protected Dundas.Olap.WebUIControls.Ajax.DundasFontEditor FontEditor;
        protected System.Web.UI.HtmlControls.HtmlTable LabelFormatTable;
        protected System.Web.UI.WebControls.Label LabelFormatLabel;
        /// <summary>
        /// Rebuilt with seven items on every pre-render, and index 0 is the fallback when the
        /// series format does not start with one of the six recognised letters.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList LabelFormatList;
        /// <summary>
        /// Its Tag receives the characters after the format letter, and its Value receives them
        /// parsed as a number when they parse.
        /// </summary>
        protected Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor LabelFormatDigitsEditor;
        protected System.Web.UI.HtmlControls.HtmlTable FormatTypeTable;
        protected System.Web.UI.WebControls.Label FormatDigitsLabel;
        protected System.Web.UI.WebControls.Label RadioLabel;
        /// <summary>
        /// The derived page checks exactly one of these radio buttons, picked by comparing the
        /// series' alignment attribute against a fixed series of strings.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioGeneral;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioFixed;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioCurrency;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioScientific;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioNumber;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioPercent;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioExponent;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioLongDate;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioShortDate;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FormatRadioOther;
        /// <summary>
        /// Shown only when the series uses the default alignment attribute, and its radio button
        /// children are disabled when values are hidden.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow NumericFormatRow;
        /// <summary>
        /// Refilled with the member names of the enum that belongs to the series' chart type, and
        /// its ClientID is embedded in the callback script.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList TextFormatList;
        protected System.Web.UI.HtmlControls.HtmlTableRow TextFormatRow;
        protected System.Web.UI.HtmlControls.HtmlTable OptionsTable;
        /// <summary>
        /// Its ClientID is passed into the show-value checkbox's client click script.
        /// </summary>
        protected System.Web.UI.WebControls.Panel SettingsPanel;
    }
}
