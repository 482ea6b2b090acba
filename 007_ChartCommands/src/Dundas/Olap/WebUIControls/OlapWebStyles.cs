// Styles of the OLAP web controls' parts (tree nodes, dimension browser, axis builders, frames,
// toolbar) and the menu entries of the grid and axis builder menus.
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.Manager;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>Style of a tree node.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OlapWebItemStyle : Style
    {
    }

    /// <summary>Style of the selected tree node.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OlapWebItemSelectedStyle : OlapWebItemStyle
    {
    }

    /// <summary>Style of the dimension browser of the OLAP client, with its node styles.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DimensionBrowserStyle : Style
    {
        private readonly Style nodeStyle = new Style();
        private readonly Style selectedNodeStyle = new Style();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public Style NodeStyle
        {
            get { return this.nodeStyle; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public Style SelectedNodeStyle
        {
            get { return this.selectedNodeStyle; }
        }
    }

    /// <summary>Style of the axis builders of the OLAP client, with the style of their buttons.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AxisBuilderStyle : Style
    {
        private readonly Style buttonStyle = new Style();
        private AxisButtonStyle axisButtonStyle = AxisButtonStyle.Rounded;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public Style ButtonStyle
        {
            get { return this.buttonStyle; }
        }

        [DefaultValue(AxisButtonStyle.Rounded), NotifyParentProperty(true)]
        public AxisButtonStyle AxisButtonStyle
        {
            get { return this.axisButtonStyle; }
            set { this.axisButtonStyle = value; }
        }
    }

    /// <summary>Border of the labelled frames of the OLAP client.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FrameStyle
    {
        private Color borderColor = Color.FromArgb(177, 187, 201);
        private Unit borderWidth = Unit.Pixel(1);

        [NotifyParentProperty(true)]
        public Color BorderColor
        {
            get { return this.borderColor; }
            set { this.borderColor = value; }
        }

        [NotifyParentProperty(true)]
        public Unit BorderWidth
        {
            get { return this.borderWidth; }
            set { this.borderWidth = value; }
        }
    }

    /// <summary>The style of the OLAP client's toolbar, starting from the toolbar's own control style.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OlapToolbarAppearanceStyle : Style
    {
        public OlapToolbarAppearanceStyle()
        {
        }

        public OlapToolbarAppearanceStyle(OlapToolbar olapToolbar)
        {
            if (olapToolbar != null)
            {
                base.CopyFrom(olapToolbar.ControlStyle);
            }
        }
    }

    /// <summary>An entry of a grid or axis builder menu: its localizable text and tooltip.</summary>
    public class OlapMenuItem
    {
        public LocalizationInfo ItemText { get; set; }

        public LocalizationInfo ItemTooltip { get; set; }
    }
}
