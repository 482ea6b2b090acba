/*
 * Fills an image list box with one 16-by-16 swatch per gradient type or per hatch style, drawn
 * through ChartHttpHandler from the two stored colors. The colors, the gradient-or-hatch switch
 * and both current selections live in ViewState, so they survive postbacks. The chart reference is
 * a plain field and must be set again on every request. Items are rebuilt in CreateChildControls,
 * which OnPreRender forces to run. Each item's text is translated, and the matching entry is
 * marked selected and copied onto the box itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
    /// <summary>
    /// Image list box that shows gradient or hatch style swatches.
    /// </summary>
    [DefaultProperty("Color1")]
    [ToolboxData("<{0}:DundasHatchGradientListBox runat=server></{0}:DundasHatchGradientListBox>")]
    internal class HatchGradientListBox : DundasImageListBox
    {
        /// <summary>
        /// Kept only in this field, not in ViewState, so it is lost between requests; while it is
        /// null, CreateChildControls adds no items.
        /// </summary>
        private Chart chart;

        public HatchGradientListBox()
        {
        }

        /// <summary>First color of the swatches.</summary>
        public Color Color1
        {
            get
            {
                if (ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒚ")] != null)
                    return (Color)ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒚ")];
                // Unset colors come back as Color.Empty, and that is the value passed on to the
                // swatch URL builders.
                return Color.Empty;
            }
            set
            {
                ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒚ")] = value;
            }
        }

        /// <summary>Second color of the swatches.</summary>
        public Color Color2
        {
            get
            {
                if (ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒛ")] != null)
                    return (Color)ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒛ")];
                return Color.Empty;
            }
            set
            {
                ViewState[StringDecoder.a("ᒬᓘᓕᓘᓛᒛ")] = value;
            }
        }

        /// <summary>True to list gradient styles, false to list hatch styles.</summary>
        public new bool RightToLeft
        {
            get
            {
                // A missing entry counts as true, so a new box lists gradient swatches until this
                // is set to false.
                return ViewState[StringDecoder.a("ᒭᓘᒰᓛᓊᓍᓒᓎᓗᓝ")] == null || (bool)ViewState[StringDecoder.a("ᒭᓘᒰᓛᓊᓍᓒᓎᓗᓝ")];
            }
            set
            {
                ViewState[StringDecoder.a("ᒭᓘᒰᓛᓊᓍᓒᓎᓗᓝ")] = value;
            }
        }

        /// <summary>Currently selected gradient.</summary>
        public GradientType SelectedGradient
        {
            get
            {
                if (ViewState[StringDecoder.a("ᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")] != null)
                    return (GradientType)ViewState[StringDecoder.a("ᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")];
                // Defaults to None, which is itself one of the enumerated values, so with nothing
                // stored the None swatch is the one shown as selected.
                return GradientType.None;
            }
            set
            {
                ViewState[StringDecoder.a("ᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")] = value;
            }
        }

        /// <summary>Currently selected hatch style.</summary>
        public ChartHatchStyle HatchStyle
        {
            get
            {
                if (ViewState[StringDecoder.a("ᒱᓊᓝᓌᓑᓒᓗᓐᒽᓢᓙᓎ")] != null)
                    return (ChartHatchStyle)ViewState[StringDecoder.a("ᒱᓊᓝᓌᓑᓒᓗᓐᒽᓢᓙᓎ")];
                return ChartHatchStyle.None;
            }
            set
            {
                ViewState[StringDecoder.a("ᒱᓊᓝᓌᓑᓒᓗᓐᒽᓢᓙᓎ")] = value;
            }
        }

        /// <summary>Chart used to render the swatch images.</summary>
        public Chart ChartControl
        {
            get { return chart; }
            set { chart = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Builds the items now if they were not built earlier in the request, so they exist
            // before rendering.
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            // Clears first so the list holds only the items built below.
            Items.Clear();
            if (ChartControl != null)
            {
                // The chart must really be an OlapChart, because its OlapManager supplies the
                // localization; a chart of another type fails this cast.
                OlapChart olapChart = (OlapChart)(object)ChartControl;
                string id = Attributes[StringDecoder.a("ᓕᓒᓍ")];
                // The id is computed once and stored in Attributes, so later builds reuse the same
                // localization key.
                if (string.IsNullOrEmpty(id))
                {
                    id = olapChart.OlapManager.LocalizationManager.GetCtrlID(this);
                    Attributes.Add(StringDecoder.a("ᓕᓒᓍ"), id);
                }

                if (RightToLeft)
                {
                    foreach (GradientType gradient in Enum.GetValues(typeof(GradientType)))
                    {
                        // Both colors and the fixed 16x16 size go into every swatch URL, so
                        // changing a color changes every image.
                        string imageUrl = ChartHttpHandler.GetGradientImageUrl(ChartControl, gradient, Color1, Color2, 16, 16);
                        AddStyleItem(olapChart, id, new DundasImageListBoxItem(gradient.ToString(), gradient.ToString(), imageUrl), SelectedGradient == gradient);
                    }
                }
                else
                {
                    foreach (ChartHatchStyle hatch in Enum.GetValues(typeof(ChartHatchStyle)))
                    {
                        string imageUrl = ChartHttpHandler.GetHatchImageUrl(ChartControl, hatch, Color1, Color2, 16, 16);
                        AddStyleItem(olapChart, id, new DundasImageListBoxItem(hatch.ToString(), hatch.ToString(), imageUrl), HatchStyle == hatch);
                    }
                }
            }
            // The base implementation runs only after the items are in place.
            base.CreateChildControls();
        }

        private void AddStyleItem(OlapChart olapChart, string id, DundasImageListBoxItem item, bool isCurrent)
        {
            // Only the displayed text is translated; the value keeps the raw enum name, so
            // postbacks still carry a parseable name.
            item.Text = olapChart.OlapManager.LocalizationManager.GetTranslatedValue(id, GetType(), item.Text);
            item.SetSelected(isCurrent);
            Items.Add(item);
            if (isCurrent)
            {
                // The item is read back from Items after adding, and its text, value and image are
                // copied onto the box so the closed box shows the current style.
                DundasImageListBoxItem added = Items[Items.Count - 1];
                Text = added.Text;
                Value = added.GetValue();
                ImageUrl = added.GetImageUrl();
            }
        }
    }
}
