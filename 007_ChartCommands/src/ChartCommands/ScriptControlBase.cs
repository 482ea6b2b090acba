/*
 * Declares the color dialog's child controls as protected fields, filled from the dialog's
 * markup: the color list, the alpha, red, green and blue editors, the preview panel and the
 * OK and Cancel buttons.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
    internal class ScriptControlBase : UserControl
    {
        internal Table ColorTable;
        internal DundasNumericEditor scroller_alpha;
        internal DundasNumericEditor scroller_red;
        internal DundasNumericEditor scroller_green;
        internal DundasNumericEditor scroller_blue;
        internal Panel colorPanel;
        internal Button okButton;
        internal Button cancelButton;
    }
}

namespace Dundas.Olap.WebUIControls.Ajax
{
    /// <summary>An entry of the color dialog's list: a color and its name.</summary>
    internal class ColorItem
    {
        public ColorItem()
        {
        }

        public ColorItem(System.Drawing.Color c)
        {
            this.Color = c;
            this.Text = c.IsNamedColor ? c.Name : System.Drawing.ColorTranslator.ToHtml(c);
        }

        public System.Drawing.Color Color { get; set; }

        public string Text { get; set; }
    }
}
