// What the property pages read through their editing context: the chart, the selected objects,
// the posted field values, the page's caption and image, and whether the page is shown.
using System;
using System.Collections;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
    internal partial class ChartEditorContext
    {
        /// <summary>
        /// Set by SetRightToLeft and read only by Render.
        /// </summary>
        private bool rightToLeft;

        public Chart GetChart()
        {
            return this.Chart;
        }

        /// <summary>The objects being edited; a null entry stands for the chart itself.</summary>
        public object[] GetSelectedObjects()
        {
            // Builds a new array from Chartings on each call, so an empty Chartings gives an empty
            // array, and the axis page's IsVisible then returns false.
            ArrayList list = new ArrayList();
            foreach (object item in this.Chartings)
            {
                list.Add(item);
            }

            return list.ToArray();
        }

        internal PropertyPagesClassControl GetPagesControl()
        {
            return this.PropertyPage;
        }

        internal PropertyPagesClassControl Control
        {
            get { return this.PropertyPage; }
        }

        public string GetFormValue(string name)
        {
            // GetFormValue, GetFieldValue and GetFieldObject all return GetRequestValue, and the
            // last returns the same string typed as object.
            return this.GetRequestValue(name);
        }

        public string GetFieldValue(string name)
        {
            return this.GetRequestValue(name);
        }

        public object GetFieldObject(string name)
        {
            return this.GetRequestValue(name);
        }

        /// <summary>The posted number, rounded; 0 when the field is absent or not a number.</summary>
        public int GetNumericFieldValue(string name)
        {
            double value = this.GetRequestDouble(name);
            // Midpoints round away from zero, so 2.5 gives 3 and -2.5 gives -3.
            return double.IsNaN(value) ? 0 : (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public bool GetCheckBoxValue(string name)
        {
            return this.GetRequestFlag(name);
        }

        public ArrayList GetControlList(ControlCollection controls, Type type)
        {
            return new ArrayList(this.FindControlsOfType(controls, type));
        }

        public string PageTitle
        {
            // PageTitle, PageName and captionText all share CaptionText, so setting any one of
            // them changes the others; the axis page's InitPage sets "Title" through captionText.
            get { return this.CaptionText; }
            set { this.CaptionText = value; }
        }

        public string PageName
        {
            get { return this.CaptionText; }
            set { this.CaptionText = value; }
        }

        public string captionText
        {
            get { return this.CaptionText; }
            set { this.CaptionText = value; }
        }

        public string PageImageUrl
        {
            // PageImageUrl and imageUrl share ImageUrl.
            get { return this.ImageUrl; }
            set { this.ImageUrl = value; }
        }

        public string imageUrl
        {
            get { return this.ImageUrl; }
            set { this.ImageUrl = value; }
        }

        /// <summary>Shows the page's content (the selected tab) or hides it.</summary>
        public void SelectDisplay(bool selected)
        {
            this.ContentShown = selected;
        }

        public bool IsSelected()
        {
            return this.ContentShown;
        }

        public void SetRightToLeft(bool value)
        {
            this.rightToLeft = value;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Only the first child control gets dir="rtl", and only when it is a WebControl. The
            // attribute is set before base.Render so that it appears in the output.
            if (this.rightToLeft && this.Controls.Count > 0 && this.Controls[0] is WebControl)
            {
                ((WebControl)this.Controls[0]).Attributes["dir"] = "rtl";
            }

            base.Render(writer);
        }
    }

    /// <summary>Base of the property pages that edit the formatting of the selected chart elements.</summary>
    internal class ChartPropertyPageBase : ChartEditorContext
    {
    }

    /// <summary>The controls of the appearance page.</summary>
    internal partial class ChartFormatPage
    {
        internal Dundas.Olap.WebUIControls.Ajax.DundasFontEditor dlgFont;
        internal DropDownList cmbLineStyle;
        internal ColorEditor backColorPopup;
        internal ColorEditor backEndColorPopup;
        internal HatchGradientListBox backGradientPopup;
        internal HatchGradientListBox backHatchPopup;
        public System.Web.UI.HtmlControls.HtmlGenericControl backGroup;
        public System.Web.UI.HtmlControls.HtmlGenericControl borderGroup;
        internal ColorEditor borderColorPopup;
        internal Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor borderWidthEditor;
        public System.Web.UI.HtmlControls.HtmlGenericControl labelGroup;
        internal ColorEditor labelBackColorPopup;
        public CheckBox chkShowEndLabels;
        protected Panel FormatPanel;
    }
}
