/*
 * Holds the controls of a chart property page built on ChartPropertyPageBase: labels, a default
 * radio button, four numeric period editors, and a legend check box with text box, all grouped by
 * tables and a panel. It also has two accessors that read the application and profile from the
 * current request context.
 */
namespace ChartCommands
{
    using Dundas.Olap;
    using Dundas.Olap.WebUIControls;
    using Dundas.Olap.WebUIControls.Ajax;
    using System.Web.Profile;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    internal class ChartPageControls : ChartPropertyPageBase
    {
        protected Label TitleLabel;
        protected HtmlInputRadioButton DefaultRadio;
        protected Label NoteLabel;
        protected HtmlTable CommandTable;
        protected HtmlTable RadioTable;
        protected Label PeriodLabel;
        protected Label FirstLengthLabel;
        protected DundasNumericEditor PeriodEditor;
        protected Label SecondLengthLabel;
        protected DundasNumericEditor FirstPeriodEditor;
        protected Label ThirdLengthLabel;
        protected DundasNumericEditor SecondPeriodEditor;
        protected Label FourthLengthLabel;
        protected DundasNumericEditor ThirdPeriodEditor;
        protected HtmlTable OptionsTable;
        protected Label LegendLabel;
        protected CheckBox CustomLegendCheck;
        protected TextBox LegendTextBox;
        protected HtmlTable LegendTable;
        protected Panel OptionsPanel;

        /// <summary>
        /// Read from the control's context on every access, so nothing is cached between requests.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return base.Context.ApplicationInstance;
            }
        }

        /// <summary>
        /// The direct cast throws InvalidCastException, rather than returning null, when the
        /// context's profile is not a DefaultProfile.
        /// </summary>
        protected DefaultProfile Profile
        {
            get
            {
                return (DefaultProfile) base.Context.Profile;
            }
        }
    }
}
