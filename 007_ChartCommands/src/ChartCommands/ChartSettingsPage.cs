/*
 * Edits the 3D display settings of a chart's areas through a property page. Before render, the
 * page copies the 3D style of the chosen chart area into its check boxes and numeric editors and
 * enables or disables them to match. When changes are applied, the posted values are written back
 * to every area the current selection refers to. GetChartArea chooses which area is shown,
 * ApplyChanges decides which areas are written, and both work from the same selected-object list.
 */
namespace ChartCommands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing.Configuration;
    using ChartCommands;

    internal class ChartSettingsPage : ChartSettingsPageBase
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Each numeric editor on the page is bound to the current chart before any value is
            // assigned to it.
            foreach (Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor editor in base.FindControlsOfType(this.Controls, typeof(Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor)))
            {
                editor.Chart = base.GetChart();
            }
            // With no chart areas there is nothing to show, so the controls keep their default
            // state.
            if (base.GetChart().ChartAreas.Count > 0)
            {
                Dundas.Olap.WebUIControls.ChartArea chartArea = this.GetChartArea();
                this.Enable3DCheckBox.Checked = chartArea.Area3DStyle.Enable3D;
                // Sets a decoded attribute on the check box, whose value embeds the client IDs of
                // the outer and inner tables, the perspective editor and the right-angle check
                // box, so the browser can find those elements.
                this.Enable3DCheckBox.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ") + this.OuterTable.ClientID + StringDecoder.Decode("ᒕ") + this.InnerTable.ClientID + StringDecoder.Decode("ᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒤᒉᓒᓏᒉᒑᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒉᓤᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒬᓘᓗᓝᓛᒫᓢᒲᓍᒑᒐ") + this.PerspectiveEditor.ClientID + StringDecoder.Decode("ᒿᓊᓕᓞᓎᒐᒕ") + this.RightAngleAxesCheckBox.ClientID + StringDecoder.Decode("ᒗᓌᓑᓎᓌᓔᓎᓍᒒᓦᒤ");
                this.RightAngleAxesCheckBox.Checked = chartArea.Area3DStyle.RightAngleAxes;
                this.RightAngleAxesCheckBox.Attributes[StringDecoder.Decode("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒬᓘᓗᓝᓛᒫᓢᒲᓍᒑᒐ") + this.PerspectiveEditor.ClientID + StringDecoder.Decode("ᒿᓊᓕᓞᓎᒐᒕᒉᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒ");
                this.PerspectiveEditor.Value = (double) chartArea.Area3DStyle.Perspective;
                // Perspective can only be edited when right-angle axes are off, because the two
                // settings exclude each other on the page.
                this.PerspectiveEditor.Enabled = !this.RightAngleAxesCheckBox.Checked;
                this.ClusteredCheckBox.Checked = chartArea.Area3DStyle.Clustered;
                this.PointDepthEditor.Value = (double) chartArea.Area3DStyle.PointDepth;
                this.PointGapDepthEditor.Value = (double) chartArea.Area3DStyle.PointGapDepth;
                this.XAngleEditor.Value = (double) chartArea.Area3DStyle.XAngle;
                this.YAngleEditor.Value = (double) chartArea.Area3DStyle.YAngle;
                // This runs after the per-control states above, so when 3D is off every 3D control
                // ends up disabled, including a perspective editor enabled at the step before.
                if (!this.Enable3DCheckBox.Checked)
                {
                    this.RightAngleAxesCheckBox.Disabled = true;
                    this.PerspectiveEditor.Enabled = false;
                    this.ClusteredCheckBox.Disabled = true;
                    this.PointDepthEditor.Enabled = false;
                    this.PointGapDepthEditor.Enabled = false;
                    this.YAngleEditor.Enabled = false;
                    this.XAngleEditor.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Falls back to the first chart area, or null if the chart has none. A selected ChartArea
        /// wins outright. In a list, the first ChartArea or Series in order decides the result: if
        /// a Series comes first, the result is its area, looked up through the series' ChartArea
        /// value.
        /// </summary>
        private Dundas.Olap.WebUIControls.ChartArea GetChartArea()
        {
            object selectedObject = base.GetSelectedObjects();
            Dundas.Olap.WebUIControls.ChartArea area2 = null;
            if (base.GetChart().ChartAreas.Count > 0)
            {
                area2 = base.GetChart().ChartAreas[0];
            }
            if (selectedObject is Dundas.Olap.WebUIControls.ChartArea)
            {
                return (Dundas.Olap.WebUIControls.ChartArea) selectedObject;
            }
            if (selectedObject is IEnumerable)
            {
                foreach (object obj3 in (IEnumerable) selectedObject)
                {
                    if (obj3 is Dundas.Olap.WebUIControls.ChartArea)
                    {
                        return (Dundas.Olap.WebUIControls.ChartArea) obj3;
                    }
                    if (obj3 is Dundas.Olap.WebUIControls.Series)
                    {
                        Dundas.Olap.WebUIControls.Series series = (Dundas.Olap.WebUIControls.Series) obj3;
                        area2 = base.GetChart().ChartAreas[series.ChartArea];
                        // The loop stops at the first series, so an area listed after it is never
                        // reached.
                        break;
                    }
                }
            }
            return area2;
        }

        /// <summary>
        /// Writes the posted 3D settings to each selected area and to the area of each selected
        /// series. An area can be written more than once, with the same values each time. A
        /// selected Chart or a null entry writes every area and ends the loop, so items after it
        /// are skipped.
        /// </summary>
        internal override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (object obj2 in base.GetSelectedObjects())
            {
                if (obj2 is Dundas.Olap.WebUIControls.ChartArea)
                {
                    this.ApplyArea3DStyle((Dundas.Olap.WebUIControls.ChartArea) obj2);
                }
                else if (obj2 is Dundas.Olap.WebUIControls.Series)
                {
                    Dundas.Olap.WebUIControls.Series series = (Dundas.Olap.WebUIControls.Series) obj2;
                    this.ApplyArea3DStyle(base.GetChart().ChartAreas[series.ChartArea]);
                }
                else if ((obj2 is Dundas.Olap.WebUIControls.Chart) || (obj2 == null))
                {
                    foreach (Dundas.Olap.WebUIControls.ChartArea area in base.GetChart().ChartAreas)
                    {
                        this.ApplyArea3DStyle(area);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The page takes its icon from the Toggle3D command, and only when the chart's UI defines
        /// that command.
        /// </summary>
        internal override void InitPage(Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl control)
        {
            base.InitPage(control);
            base.CaptionText = StringDecoder.Decode("ᒜᒭ");
            Dundas.Olap.WebUIControls.Command command = base.GetChart().UI.Commands.FindCommand(Dundas.Olap.WebUIControls.ChartCommandType.Toggle3D);
            if (command != null)
            {
                base.ImageUrl = Dundas.Olap.WebUIControls.ChartHttpHandler.GetCommandImageUrl(command);
            }
        }

        /// <summary>
        /// The page is shown if any selected item is null, a chart, a series or a chart area, the
        /// same kinds that ApplyChanges handles.
        /// </summary>
        internal override bool IsVisible()
        {
            foreach (object obj2 in base.GetSelectedObjects())
            {
                if (((obj2 == null) || (obj2 is Dundas.Olap.WebUIControls.Chart)) || ((obj2 is Dundas.Olap.WebUIControls.Series) || (obj2 is Dundas.Olap.WebUIControls.ChartArea)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each check box counts as on only when its posted value equals one fixed decoded string.
        /// Numeric values are read as doubles and cast to int, which truncates toward zero, so 29.9
        /// becomes 29 and -1.5 becomes -1. Light is always set to Realistic, whatever was posted.
        /// </summary>
        public void ApplyArea3DStyle(Dundas.Olap.WebUIControls.ChartArea cha)
        {
            cha.Area3DStyle.Enable3D = base.GetRequestValue(StringDecoder.Decode("ᒮᓗᓊᓋᓕᓎᒜᒭ")) == StringDecoder.Decode("ᓘᓗ");
            cha.Area3DStyle.Light = Dundas.Olap.WebUIControls.LightStyle.Realistic;
            cha.Area3DStyle.RightAngleAxes = base.GetRequestValue(StringDecoder.Decode("ᒻᓒᓐᓑᓝᒪᓗᓐᓕᓎ")) == StringDecoder.Decode("ᓘᓗ");
            cha.Area3DStyle.XAngle = (int) base.GetRequestDouble(StringDecoder.Decode("ᒿᓎᓛᓝᓒᓌᓊᓕᒿᓊᓕᓞᓎ"));
            cha.Area3DStyle.YAngle = (int) base.GetRequestDouble(StringDecoder.Decode("ᒱᓘᓛᓒᓣᓘᓗᓝᓊᓕᒿᓊᓕᓞᓎ"));
            cha.Area3DStyle.Clustered = base.GetRequestValue(StringDecoder.Decode("ᒬᓕᓞᓜᓝᓎᓛᓎᓍ")) == StringDecoder.Decode("ᓘᓗ");
            cha.Area3DStyle.PointDepth = (int) base.GetRequestDouble(StringDecoder.Decode("ᒭᓎᓙᓝᓑᒿᓊᓕᓞᓎ"));
            cha.Area3DStyle.PointGapDepth = (int) base.GetRequestDouble(StringDecoder.Decode("ᒰᓊᓙᒭᓎᓙᓝᓑᒿᓊᓕᓞᓎ"));
            cha.Area3DStyle.Perspective = (int) base.GetRequestDouble(StringDecoder.Decode("ᒹᓎᓜᓙᓎᓌᓝᓒᓟᓎᒿᓊᓕᓞᓎ"));
        }
    }
}
