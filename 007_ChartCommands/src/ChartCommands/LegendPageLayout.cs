/*
 * Declares the server controls of the legend page markup so the code-behind subclass can read and
 * set them. These are labels, the enable and dock-inside checkboxes, the style drop-down, and a
 * grid of docking and alignment radio buttons held in DockingTable. It also gives typed access to
 * the request's profile and application instance.
 */
using System.Web;
using System.Web.Profile;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ChartCommands
{
	internal class LegendPageLayout : ChartEditorContext
	{
    protected Label LegendLabel;
    protected HtmlTableRow LegendRow;
    protected Label LegendEnabledLabel;
    protected HtmlInputCheckBox LegendEnabledCheckBox;
    protected Label DockInsideLabel;
    protected HtmlInputCheckBox DockInsideCheckBox;
    protected Label StyleLabel;
    protected DropDownList StyleDropDown;
    protected HtmlTableCell StyleCell;
    protected Label DockingLabel;
    protected Label AlignmentLabel;
    protected HtmlInputRadioButton TopLeftRadio;
    protected HtmlInputRadioButton TopCenterRadio;
    protected HtmlInputRadioButton TopRightRadio;
    protected HtmlInputRadioButton BottomLeftRadio;
    protected HtmlInputRadioButton BottomCenterRadio;
    protected HtmlTableRow AlignmentRow;
    protected HtmlInputRadioButton MiddleLeftRadio;
    protected HtmlInputRadioButton MiddleCenterRadio;
    protected HtmlInputRadioButton MiddleRightRadio;
    protected HtmlInputRadioButton BottomRightRadio;
    protected HtmlInputRadioButton CenterLeftRadio;
    protected HtmlInputRadioButton CenterRightRadio;
    protected HtmlInputRadioButton DockNoneRadio;
    protected HtmlTable DockingTable;
    protected HtmlTableCell DockingCell;
    protected Panel LegendPanel;

    /// <summary>
    /// The cast throws InvalidCastException if the configured profile is not a DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
      get
      {
        return (DefaultProfile)this.Context.Profile;
      }
    }

    protected HttpApplication Application
    {
      get
      {
        return this.Context.ApplicationInstance;
      }
    }
	}
}
