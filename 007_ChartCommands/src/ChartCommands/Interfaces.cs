/*
 * Declares internal contracts that chart and grid parts implement: image map areas, border skin
 * drawing, property pages, image and component providers, capabilities of circular chart types,
 * and elements linked to a parent and a chart. Two delegates give the signatures for string
 * callbacks and for writing a grid element style to an HtmlTextWriter.
 */
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;

namespace ChartCommands
{
    /// <summary>
    /// Element that is rendered as an image map area.
    /// </summary>
    internal interface IMapArea
    {
        string ToolTip { get; set; }

        string Href { get; set; }

        string MapAreaAttributes { get; set; }
    }

    /// <summary>
    /// Border skin drawing.
    /// </summary>
    internal interface IBorderSkin
    {
        string Name { get; }

        /// <summary>
        /// Every background, image, gradient and border setting arrives as its own argument, so an
        /// implementation gets the whole look in a single call along with the graphics and target
        /// rectangle.
        /// </summary>
        void DrawBorder(Dundas.Olap.WebUIControls.ChartGraphics graph, Dundas.Olap.WebUIControls.BorderSkinAttributes borderSkin, RectangleF rect, Color backColor, Dundas.Olap.WebUIControls.ChartHatchStyle backHatchStyle, string backImage, Dundas.Olap.WebUIControls.ChartImageWrapMode backImageMode, Color backImageTranspColor, Dundas.Olap.WebUIControls.ChartImageAlign backImageAlign, Dundas.Olap.WebUIControls.GradientType backGradientType, Color backGradientEndColor, Color borderColor, int borderWidth, Dundas.Olap.WebUIControls.ChartDashStyle borderStyle);

        /// <summary>
        /// areasRect is passed by ref, so an implementation can shrink or move the areas rectangle
        /// in place for the caller.
        /// </summary>
        void AdjustAreasPosition(Dundas.Olap.WebUIControls.ChartGraphics graph, ref RectangleF areasRect);

        RectangleF GetTitlePositionInBorder();

        bool HasShadow { get; }
    }

    /// <summary>
    /// Callback with a string argument.
    /// </summary>
    internal delegate void CallbackAction(string arg);

    /// <summary>
    /// Property page.
    /// </summary>
    internal interface IPropertyPage
    {
        string PageName { get; }

        string PageControlClientID { get; }

        bool Visible { get; set; }

        string ImageUrl { get; }

        bool IsContextSupported { get; }

        void Apply();

        void Load();

        /// <summary>
        /// Gives each page a reference back to the container control that holds it.
        /// </summary>
        Dundas.Olap.WebUIControls.Ajax.PropertyPagesClassControl PropertyPages { get; }
    }

    /// <summary>
    /// Provides an image.
    /// </summary>
    internal interface IImageProvider
    {
        Image GetImage();
    }

    /// <summary>
    /// Capabilities of circular chart types.
    /// </summary>
    internal interface IChartTypeCapabilities
    {
        bool RequireClosedFigure();

        bool XAxisCrossingSupported();

        bool XAxisLabelsSupported();

        bool RadialGridLinesSupported();

        /// <summary>
        /// Receives both the chart area and the full series collection, so the result can depend on
        /// every series in the area.
        /// </summary>
        int GetNumerOfSectors(Dundas.Olap.WebUIControls.ChartArea area, Dundas.Olap.WebUIControls.SeriesCollection seriesCollection);

        float[] GetYAxisLocations(Dundas.Olap.WebUIControls.ChartArea area);
    }

    /// <summary>
    /// Provides a component.
    /// </summary>
    internal interface IComponentProvider
    {
        IComponent Component { get; }
    }

    /// <summary>
    /// Applies a grid element style to the writer.
    /// </summary>
    internal delegate void StyleApplierDelegate(HtmlTextWriter writer, Dundas.Olap.WebUIControls.OlapGridElementStyle style);

    /// <summary>
    /// Chart element with a parent.
    /// </summary>
    internal interface ChartElement
    {
        /// <summary>
        /// Parent has this same interface type, so elements can be walked upward through their
        /// chain of parents.
        /// </summary>
        ChartElement Parent { get; set; }

        Dundas.Olap.WebUIControls.ChartPicture Chart { get; set; }
    }
}
