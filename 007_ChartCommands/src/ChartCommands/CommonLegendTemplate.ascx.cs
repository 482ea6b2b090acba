/*
 * Shows the settings of the legend being edited and writes posted form values back to legends.
 * InitPage sets the caption and icon. OnPreRender copies the target legend into the checkbox,
 * drop-down and radio buttons. ApplyChanges passes every context item to SetLegend, which reads
 * each posted field by its qualified name and updates the legend.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
	internal class LegendPropertyPage : LegendPageLayout
	{
    protected void HandleLegendChange(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Defaults to the chart's own legend; the first Legend found in the context takes precedence.
    /// </summary>
    private Legend GetLegendRef()
    {
      Legend leg = this.Chart.Legend;
      foreach (object ctx in this.Chartings)
      {
        if ((ctx is Legend))
        {
          leg = (Legend)ctx;
          break;
        }
      }
      return leg;
    }

    /// <summary>
    /// The page shows when any context item is null, a Chart or a Legend; a context holding only
    /// other types hides it.
    /// </summary>
    internal override bool IsVisible()
    {
      foreach (object ctx in this.Chartings)
      {
        if ((ctx == null || (ctx is Chart) || (ctx is Legend)))
          return true;
      }

      return false;
    }

    private void SetLegend(Legend leg)
    {
      HttpRequest Request = HttpContext.Current.Request;
      // Legend enabled
      string tmp = Request[this.GetQualifiedName(StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒮᓗᓊᓕᓋᓎᓕᓍ"))];
      // An unchecked checkbox posts nothing, so an absent field switches the legend off.
      leg.Enabled = (!string.IsNullOrEmpty(tmp) && tmp.ToLower() == StringDecoder.Decode("ᓘᓗ"));

      // Dock inside chart area
      tmp = Request[this.GetQualifiedName(StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒲᓜᓒᓍᓎ"))];
      if (!string.IsNullOrEmpty(tmp) && tmp.ToLower() == StringDecoder.Decode("ᓘᓗ"))
      {
        leg.DockInsideChartArea = true;
        // Keeps DockToChartArea if it names an existing area, otherwise falls back to the first
        // area; with no areas it is left unchanged.
        string areaName = leg.DockToChartArea;
        if (this.Chart.ChartAreas.GetIndex(areaName) == -1)
          areaName = string.Empty;

        if (string.IsNullOrEmpty(areaName) && this.Chart.ChartAreas.Count > 0)
          leg.DockToChartArea = this.Chart.ChartAreas[0].Name;
      }
      else
        leg.DockInsideChartArea = false;

      tmp = Request[this.GetQualifiedName(StringDecoder.Decode("ᓈᓙᓕᓊᓌᓎᓖᓎᓗᓝᓈ"))];
      if (!string.IsNullOrEmpty(tmp))
      {
        // Drops the first three characters of the posted value and splits the rest on underscores;
        // a value shorter than three characters makes Substring throw.
        string[] values = tmp.Substring(3).Split('_');
        // Auto positioning lets Docking and Alignment decide placement instead of a fixed
        // position.
        leg.Position.Auto = true;

        LegendDocking doc;
        StringAlignment align;
        ChartWebHelpers.ParseLegendDocking(values, out doc, out align);

        leg.Docking = doc;
        leg.Alignment = align;
      }

      // Legend style
      string legendStyle = GetRequestValue(StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍᒼᓝᓢᓕᓎ"));
      if (!string.IsNullOrEmpty(legendStyle))
      {
        try
        {
          // Parses case-insensitively; an unknown name is ignored and the previous style stays.
          leg.LegendStyle = (LegendStyle)Enum.Parse(typeof(LegendStyle), legendStyle, true);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Each Legend in the context is updated directly, and a Chart or null updates the chart's own
    /// legend. A context holding both the chart and its legend therefore applies the same values
    /// twice.
    /// </summary>
    internal override void ApplyChanges()
    {
      base.ApplyChanges();

      foreach (object ctx in this.Chartings)
      {
        if (ctx is Legend)
          SetLegend((Legend)ctx);
        else if ((ctx is Chart) || ctx == null)
          SetLegend(this.Chart.Legend);
      }
    }

    internal override void InitPage(PropertyPagesClassControl control)
    {
      base.InitPage(control);
      this.CaptionText = StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍ");

      // The icon is set only when a ToggleLegend command exists; otherwise ImageUrl stays empty.
      Command tlLegendCommand = this.Chart.UI.Commands.FindCommand(ChartCommandType.ToggleLegend);
      if (tlLegendCommand != null)
        this.ImageUrl = ChartHttpHandler.GetCommandImageUrl(tlLegendCommand);
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      Legend leg = GetLegendRef();
      this.LegendEnabledCheckBox.Checked = leg.Enabled;
      // Builds a client-side attribute from fixed pieces and the ClientIDs of LegendPanel, this
      // checkbox and its label, so the browser script can reach those elements.
      this.LegendEnabledCheckBox.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ") + this.LegendPanel.ClientID + StringDecoder.Decode("ᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒕᒉᒐ") + this.LegendEnabledCheckBox.ClientID + StringDecoder.Decode("ᒕ") + this.LegendEnabledLabel.ClientID + StringDecoder.Decode("ᒐᒒ");
      // The list is cleared and rebuilt from the LegendStyle names on every call, so repeated
      // prerenders never duplicate items.
      this.StyleDropDown.Items.Clear();
      foreach (string ls in Enum.GetNames(typeof(LegendStyle)))
        this.StyleDropDown.Items.Add(new ListItem(ls, ls));

      ListItem item = this.StyleDropDown.Items.FindByValue(leg.LegendStyle.ToString());
      if (item != null)
        item.Selected = true;

      this.StyleDropDown.Enabled = this.LegendEnabledCheckBox.Checked;

      // A docking radio is checked only under auto positioning; with a manual position none is
      // selected.
      if (leg.Position.Auto)
      {
        // The radio ID is a three-character prefix plus the value resolved from the current
        // docking and alignment; if no control has that ID, nothing is checked.
        string controlId = StringDecoder.Decode("ᒽᒹᓈ") + ChartWebHelpers.ResolveDockingValue(leg.Docking.ToString(), leg.Alignment.ToString());
        HtmlInputRadioButton r = FindControl(controlId) as HtmlInputRadioButton;
        if (r != null)
          r.Checked = true;
      }

      // Disable controls
      if (!this.LegendEnabledCheckBox.Checked)
      {
        // When the legend is off, every radio in DockingTable, nested ones included, is disabled.
        foreach (Control c in FindControlsOfType(this.DockingTable.Controls, typeof(HtmlInputRadioButton)))
        {
          HtmlInputRadioButton rb = (HtmlInputRadioButton)c;
          rb.Disabled = true;
        }
      }
    }
	}
}
