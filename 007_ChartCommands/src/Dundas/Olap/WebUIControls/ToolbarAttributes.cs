#region Using directives

using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using Dundas.Charting.WebControl.Utilities;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.SourceCode.Ajax;
using Dundas.Olap;
using ChartCommands;

#endregion

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Toolbar attributes.
    /// </summary>
    public class ToolbarAttributes : ChartElement
    {
        #region Constants

        /// <summary>
        /// Toolbar border size.
        /// </summary>
        private const int Border = 3;

        /// <summary>
        /// Toolbar items height.
        /// </summary>
        private const int ItemsHeight = 16;

        /// <summary>
        /// Toolbar items margin.
        /// </summary>
        private const int ItemMargin = 2;

        /// <summary>
        /// Toolbar moving control image size.
        /// </summary>
        private const int MovingControlImageSize = 7;

        #endregion

        #region Fields

        /// <summary>
        /// Parent attribute field.
        /// </summary>
        private ChartElement _parentAttributes = null;

        /// <summary>
        /// Chart reference.
        /// </summary>
        private ChartPicture _chart = null;

        /// <summary>
        /// Flag that indicates if this object is enabled.
        /// </summary>
        private bool _enabled = false;

        /// <summary>
        /// Toolbar background color.
        /// </summary>
        private Color _backColor = Color.Empty;

        /// <summary>
        /// Border color field.
        /// </summary>
        private Color _borderColor = Color.Black;

        /// <summary>
        /// Border width field.
        /// </summary>
        private int _borderWidth = 1;

        /// <summary>
        /// Border style field.
        /// </summary>
        private ChartDashStyle _borderStyle = ChartDashStyle.Solid;

        /// <summary>
        /// Shadow color field.
        /// </summary>
        private Color _shadowColor = Color.FromArgb(128, 0, 0, 0);

        /// <summary>
        /// Shadow offset.
        /// </summary>
        private int _shadowOffset = 0;

        /// <summary>
        /// Allow mouse move field.
        /// </summary>
        private bool _allowMoving = true;

        /// <summary>
        /// Docking field.
        /// </summary>
        private ToolbarDocking _docking = ToolbarDocking.Top;

        /// <summary>
        /// Placement field.
        /// </summary>
        private ToolbarPlacement _placement;

        /// <summary>
        /// Toolbar position.
        /// </summary>
        private ElementPosition _position = new ElementPosition();

        /// <summary>
        /// Toolbar items.
        /// </summary>
        private CommandUIItemCollection _items;

        /// <summary>
        /// Toolbar border skin style field.
        /// </summary>
        private BorderSkinAttributes _borderSkinAttributes;

        /// <summary>
        /// Defines if toolbar items has been changed.
        /// Changing of enabled and toggled items will be automatically tracked.
        /// </summary>
        private bool _itemsChanged = false;

        /// <summary>
        /// Flag indicates that object is in update process.
        /// </summary>
        private bool _updateInProcess = false;

        /// <summary>
        /// Toolbar bounding rectangle.
        /// </summary>
        private RectangleF _toolbarRectangle = RectangleF.Empty;

        /// <summary>
        /// Moving control rectangle.
        /// </summary>
        private RectangleF _movingRectangle = RectangleF.Empty;

        /// <summary>
        /// Commands cache.
        /// </summary>
        private ArrayList _lastCommands = new ArrayList();

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToolbarAttributes()
            : base()
        {
            // Collection for chart commands
            _items = new CommandUIItemCollection(this);

            // Create border skin attributes
            _borderSkinAttributes = new BorderSkinAttributes();
            _borderSkinAttributes.Parent = this;
            _borderSkinAttributes.PageColor = Color.Empty;
        }

        /// <summary>
        /// Toolbar attributes constructor.
        /// </summary>
        /// <param name="parent">Toolbar parent.</param>
        internal ToolbarAttributes(ChartElement parent)
            : this()
        {
            // Check arguments
            if (parent == null)
                throw new ArgumentNullException("parent");

            _parentAttributes = parent;
            ((ChartElement)this).Parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the flag that indicates if toolbar is enabled.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets the flag that indicates if toolbar is enabled."),
        DefaultValue(false),
        RefreshProperties(RefreshProperties.Repaint),
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false),
        NotifyParentProperty(true),
        ParenthesizePropertyName(true)
        ]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if(_enabled != value)
                {
                    _enabled = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag that indicates if the toolbar is allowed
        /// to be moved with the mouse.
        /// </summary>
        [
        Category("Misc"),
        Description("Gets or sets a flag that indicates if the toolbar is allowed to be moved with the mouse."),
        DefaultValue(true),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public bool AllowMouseMoving
        {
            get
            {
                return _allowMoving;
            }
            set
            {
                _allowMoving = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Toolbar items collection.
        /// </summary>
        [
        Description("Toolbar items collection."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),
        NotifyParentProperty(true),
        Editor(typeof(CommandItemsEditor), typeof(UITypeEditor)),
        ParenthesizePropertyName(true)]
        public CommandUIItemCollection Items
        {
            get
            {
                // Check if Ajax is enabled and scripting is enabled
                ChartUI chartUI = GetChartUI();
                if(chartUI != null && chartUI.AjaxEnabled && chartUI.GetChart() != null && chartUI.GetChart().ScriptingEnabled &&
                    !_items.IsModified())
                {
                    return new CommandUIItemCollection(null);
                }

                return _items;
            }
        }

        /// <summary>
        /// Gets or sets the toolbar docking position.
        /// </summary>
        [
        Category("Position"),
        Description("Gets or sets the toolbar docking position."),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(ToolbarDocking.Top)
        ]
        public ToolbarDocking Docking
        {
            get
            {
                return _docking;
            }
            set
            {
                _docking = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar placement relative to the chart.
        /// </summary>
        [
        Category("Position"),
        Description("Gets or sets toolbar placement relative to the chart."),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(ToolbarPlacement.InsideChart)
        ]
        public ToolbarPlacement Placement
        {
            get
            {
                return _placement;
            }
            set
            {
                _placement = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Chart toolbar rectangle position.
        /// </summary>
        [
        Category("Position"),
        Description("Chart toolbar rectangle position."),
        Bindable(true),
        DefaultValue(typeof(ElementPosition), "Auto"),
        TypeConverter(typeof(ElementPositionConverter)),
        NotifyParentProperty(true),
        Browsable(false),
        SerializationVisibility(SerializationVisibility.Element),
        PersistenceMode(PersistenceMode.InnerProperty),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public ElementPosition Position
        {
            get
            {
                // Do not serialize position property when it is auto.
                ChartUI chartUI = GetChartUI();
                if(chartUI != null && chartUI.GetChart() != null &&
                    chartUI.GetChart()._serializationStatus == SerializationStatus.Saving)
                {
                    if(_position.Auto)
                    {
                        return new ElementPosition();
                    }

                    ElementPosition pos = new ElementPosition();
                    pos.Auto = false;
                    pos.SetPositionNoAuto( _position.X, _position.Y, _position.Width, _position.Height );
                    return pos;
                }

                return _position;
            }
            set
            {
                _position = value;
                _position._ignoreKeepAspectRatio = true;
                if(GetChartUI() != null)
                {
                    _position._chartPicture = GetChartUI().GetChart().ChartPicture;
                }
                NotifyChanged();
            }
        }

        /// <summary>
        /// Toolbar border skin style.
        /// </summary>
        [
        Category("Appearance"),
        Description("Toolbar border skin style."),
        Bindable(true),
        TypeConverter(typeof(BorderSkinConverter)),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public BorderSkinAttributes BorderSkin
        {
            get
            {
                return _borderSkinAttributes;
            }
            set
            {
                _borderSkinAttributes = value;
                _borderSkinAttributes.Parent = this;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar background color.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar background color."),
        Bindable(true),
        DefaultValue( typeof(Color), "" ),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar border color.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar border color."),
        Bindable(true),
        DefaultValue(typeof(Color), "Black"),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar border width.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar border width."),
        DefaultValue(1),
        Bindable(true),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                if(value < 0)
                    throw (new ArgumentOutOfRangeException("value", SR.ExceptionChartBorderWidthIsNotPositive));
                _borderWidth = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar border style.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar border style."),
        Bindable(true),
        DefaultValue(ChartDashStyle.Solid),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public ChartDashStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar shadow color.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar shadow color."),
        Bindable(true),
        DefaultValue(typeof(Color), "128,0,0,0"),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Color ShadowColor
        {
            get
            {
                return _shadowColor;
            }
            set
            {
                _shadowColor = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Gets or sets toolbar shadow offset.
        /// </summary>
        [
        Category("Appearance"),
        Description("Gets or sets toolbar shadow offset."),
        Bindable(true),
        DefaultValue(0),
        NotifyParentProperty(true),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public int ShadowOffset
        {
            get
            {
                return _shadowOffset;
            }
            set
            {
                _shadowOffset = value;
                NotifyChanged();
            }
        }
        #endregion

        #region Internal

        /// <summary>
        /// Gets chart UI object.
        /// </summary>
        /// <returns>Chart UI object.</returns>
        internal ChartUI GetChartUI()
        {
            if(((ChartElement)this).Chart != null)
            {
                return ((ChartElement)this).Chart.ChartPictureObject;
            }
            return null;
        }

        /// <summary>
        /// Gets or sets parent element.
        /// </summary>
        ChartElement ChartElement.Parent
        {
            get
            {
                return this._parentAttributes;
            }
            set
            {
                this._parentAttributes = value;
            }
        }

        /// <summary>
        /// Gets parent chart object.
        /// </summary>
        ChartPicture ChartElement.Chart
        {
            get
            {
                return this._chart;
            }
            set
            {
                if(this._chart != value)
                {
                    this._chart = value;

                    // Initialize toolbar from the chart
                    if(this._chart != null)
                    {
                        InitializeFromChart();
                    }

                    // Set chart reference to the items collection
                    ((ChartElement)this._items).Chart = value;
                }
            }
        }

        #endregion

        #region ShouldSerialize and Reset methods

        /// <summary>
        /// Checks when items should be serialized to code.
        /// </summary>
        /// <returns>True or false.</returns>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)
        ]
        public bool ShouldSerializeItems()
        {
            return _items.IsModified();
        }

        /// <summary>
        /// Reset items collection.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)
        ]
        public void ResetItems()
        {
            // Check if Ajax is disabled
            if(GetChartUI() != null && !GetChartUI().AjaxEnabled)
            {
                // Clear all items
                this._items.Clear();
                return;
            }

            // Restore primary commands
            if(_items.IsModified())
            {
                // Clear items
                this._items.Clear();

                // Restore primary items
                foreach(ChartCommandType commandType in defaultCommands)
                {
                    this._items.Add(new CommandUIItem(commandType.ToString(), string.Empty));
                }

                this._items.SetModified(false);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize parameters.
        /// </summary>
        internal void InitializeFromChart()
        {
            this._position._chartPicture = this.GetChartUI().GetChart().ChartPicture;
            this._borderSkinAttributes.ChartControl = this.GetChartUI().GetChart();

            // Add default toolbar commands
            if(this._items.Count == 0)
            {
                foreach(ChartCommandType commandType in defaultCommands)
                {
                    this._items.Add(new CommandUIItem(commandType.ToString(), string.Empty));
                }
                this._items.SetModified(false);
            }
        }

        /// <summary>
        /// Called before the toolbar is rendered.
        /// </summary>
        internal void OnBeforeRender()
        {
        }

        /// <summary>
        /// Called after the toolbar is rendered.
        /// </summary>
        internal void OnAfterRender()
        {
        }

        /// <summary>
        /// Process manager messages.
        /// </summary>
        /// <param name="message">Message ID.</param>
        /// <param name="arg1">First argument passed with the message.</param>
        /// <param name="arg2">Second argument passed with the message.</param>
        internal void HandleCommandMessage( CommandMessage message, object arg1, object arg2 )
        {
            // Check message type ID
            switch(message)
            {
                case CommandMessage.EndInit:

                    // Add default toolbar commands
                    if(this._items.Count == 0)
                    {
                        foreach(ChartCommandType commandType in defaultCommands)
                        {
                            this._items.Add(new CommandUIItem(commandType.ToString(), string.Empty));
                        }
                        this._items.SetModified(false);
                    }

                    break;
                case CommandMessage.BeginInit:
                    break;
            }

            // Pass message to command UI items collection
            _items.OnCommandMessage(message, arg1, arg2);
        }

        /// <summary>
        /// Takes the chart's background and border colors, after a chart style was applied.
        /// </summary>
        internal void ApplyColorScheme()
        {
            if (GetChartUI() == null || GetChartUI().GetChart() == null)
            {
                return;
            }

            Chart chart = GetChartUI().GetChart();
            this.BackColor = chart.BackColor;
            this.BorderColor = chart.BorderLineColor;
        }

        /// <summary>
        /// Marks the toolbar as changed and invalidates the chart.
        /// </summary>
        internal void NotifyChanged()
        {
            if(_updateInProcess)
            {
                return;
            }

            _itemsChanged = true;
            if(GetChartUI() != null)
            {
                GetChartUI().Invalidate();
            }
        }

        /// <summary>
        /// Checks if toolbar rendering is enabled.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool Visible()
        {
            if(GetChartUI() == null || GetChartUI().GetChart() == null)
            {
                return false;
            }
            Chart chart = GetChartUI().GetChart();
            if(chart.IsAjaxScriptingEnabled())
            {
                return Enabled;
            }
            if(chart._walkChartingTree || chart._isWalking)
            {
                return false;
            }

            return Enabled;
        }

        /// <summary>
        /// Gets bounding rectangle.
        /// </summary>
        /// <returns>Bounding rectangle.</returns>
        internal Rectangle GetToolbarBounds()
        {
            if(GetChartUI() != null && GetChartUI().GetChart() != null)
            {
                Chart chart = GetChartUI().GetChart();

                // Get rectangle
                RectangleF position = this.Position.ToRectangleF();

                // Get toolbar border skin differences
                RectangleF skinPos = this.GetSkinMargins(chart._graph);

                RectangleF toolbarPadding;
                // If skin style is None placed toolbar need to adjust, no need for floating toolbar.
                if((this.BorderSkin.SkinStyle == BorderSkinStyle.None) &&
                    (this.Position.Auto) &&
                    (this.Placement == ToolbarPlacement.OutsideChart))
                {
                    toolbarPadding = GetPadding();
                    position.X += toolbarPadding.X;
                    position.Width -= toolbarPadding.X + toolbarPadding.Width;
                    position.Y += toolbarPadding.Y;
                    position.Height -= toolbarPadding.Y + toolbarPadding.Height;
                }

                // Get total toolbar rectangle height in percents
                float totalHeight = ((float)ItemsHeight + (float)Border * 2.0f) * 100.0f / ((float)chart.Height.Value - 1);

                // Check total rectangle height
                float minimumHeight = totalHeight + skinPos.Y + skinPos.Height;
                if(position.Height < minimumHeight)
                {
                    position.Height = minimumHeight;
                }

                // Update X and width
                position.X += skinPos.X;
                position.Width -= (skinPos.X + skinPos.Width);

                // Update Y and height
                position.Y += skinPos.Y;
                position.Height -= (skinPos.Y + skinPos.Height);

                // Check height
                if(position.Height > totalHeight)
                {
                    position.Y += (position.Height - totalHeight) / 2;
                    position.Height = totalHeight;
                }

                if(this.Position.Width <= 0)
                {
                    position.Width = (1000.0f / ((float)chart.Width.Value - 1.0f));
                    float width = 2.0f * skinPos.Width;

                    if(position.X + position.Width > 100.0f - width)
                    {
                        position.Width = 100.0f - width - position.X;
                    }
                }

                // Convert to rectangle
                Point pos = Point.Empty;
                pos.X = (int)System.Math.Round((position.X * (float)((float)chart.Width.Value - 1)) / 100.0f);
                pos.Y = (int)System.Math.Round((position.Y * (float)((float)chart.Height.Value - 1)) / 100.0f);

                Size size = Size.Empty;
                size.Width = (int)System.Math.Round((position.Width * (float)((float)chart.Width.Value - 1)) / 100.0f);
                size.Height = (int)System.Math.Round((position.Height * (float)((float)chart.Height.Value - 1)) / 100.0f);

                // +1 pixel - necessary when the chart is too small
                size.Width += 1;

                return new Rectangle(pos, size);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Gets Toolbar height.
        /// </summary>
        /// <param name="g">Chart Graphics.</param>
        /// <returns>Toolbar height.</returns>
        internal float GetToolbarHeight(ChartGraphics g)
        {
            if(!Visible())
            {
                return 0f;
            }

            // Calculate retangle height (in percent)
            float totalHeight = (float)(ItemsHeight + Border * 2);
            totalHeight = (totalHeight * 100) / (float)(GetChartUI().GetChart().Height.Value - 1);

            // Calculate skin adjustment size
            RectangleF skinSize = this.GetSkinMargins(g);
            totalHeight += skinSize.Y + skinSize.Height;

            if((this.BorderSkin.SkinStyle == BorderSkinStyle.None) &&
                (this.Position.Auto) &&
                (this.Placement == ToolbarPlacement.OutsideChart))
            {
                RectangleF toolbarPadding = GetPadding();
                totalHeight += toolbarPadding.Y + toolbarPadding.Height;
            }
            return totalHeight;
        }

        /// <summary>
        /// Adjusts areas position.
        /// </summary>
        /// <param name="outsideChart">Adjust for outside placed item.</param>
        /// <param name="graph">Chart Graphics.</param>
        /// <param name="elementsRect">Rectangle to adjust.</param>
        virtual internal void AdjustAreasPosition(bool outsideChart, ChartGraphics graph, ref RectangleF elementsRect)
        {
            if(Enabled)
            {
                // Check if manual position was specified
                if(this.Position.Auto)
                {
                    // Adjust position
                    if((this.Placement == ToolbarPlacement.OutsideChart && outsideChart) ||
                        (this.Placement == ToolbarPlacement.InsideChart && !outsideChart))
                    {
                        float height = this.GetToolbarHeight(graph);

                        // Adjust position
                        if(this.Docking == ToolbarDocking.Top)
                        {
                            this.Position.SetPositionNoAuto(elementsRect.X, elementsRect.Y, elementsRect.Width, height);
                        }
                        else
                        {
                            this.Position.SetPositionNoAuto(elementsRect.X, elementsRect.Bottom - height, elementsRect.Width, height);
                        }

                        // Adjust element area position
                        elementsRect.Height -= height;
                        if(this.Docking == ToolbarDocking.Top)
                        {
                            elementsRect.Y += height;
                        }
                    }
                }
                else
                {
                    // Do not adjust elements rectangle position
                }
            }
        }

        /// <summary>
        /// Get toolbar border skin settings.
        /// </summary>
        /// <param name="graph">Chart graphics object.</param>
        /// <returns>Toolbar border skin position.</returns>
        internal RectangleF GetSkinMargins(ChartGraphics graph)
        {
            // Adjustment to height and width
            RectangleF skinSize = GetPadding();
            if(this.BorderSkin.SkinStyle != BorderSkinStyle.None)
            {
                // Get skin styles
                IBorderSkin skin = this.GetChartUI().GetChart().ChartPicture.GetImageLoader().GetSkin(this.BorderSkin.SkinStyle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if(skin != null)
                {
                    // Get skin adjust position
                    RectangleF skinAdjust = new RectangleF(0, 0, 100, 100);
                    skin.AdjustAreasPosition(graph, ref skinAdjust);

                    // Set border skin adjustments
                    skinSize.X = skinAdjust.X;
                    skinSize.Y = skinAdjust.Y;
                    skinSize.Width = 100 - skinAdjust.Right;
                    skinSize.Height = 100 - skinAdjust.Bottom;

                    // Adjust emboss and raised styles
                    if(this.BorderSkin.SkinStyle == BorderSkinStyle.Emboss)
                    {
                        skinSize.X *= 2f;
                        skinSize.Width *= 2f;
                        skinSize.Y *= 1.2f;
                        skinSize.Height *= 1.2f;
                    }
                    else if(this.BorderSkin.SkinStyle == BorderSkinStyle.Raised)
                    {
                        skinSize.Y *= 0.5f;
                        skinSize.X *= 2;
                        skinSize.Width *= 2;
                    }
                    else if(this.BorderSkin.SkinStyle == BorderSkinStyle.Sunken)
                    {
                        skinSize.X *= 2.0f;
                        skinSize.Width *= 2;
                        skinSize.Y *= 0.7f;
                        skinSize.Height *= 0.8f;
                    }
                    else if(this.BorderSkin.SkinStyle == BorderSkinStyle.FrameTitle5)
                    {
                        skinSize.X *= 1.6f;
                        skinSize.Width *= 1.6f;
                        skinSize.Y *= 0.9f;
                        skinSize.Height *= 0.9f;
                    }
                    else if(this.BorderSkin.SkinStyle == BorderSkinStyle.FrameThin5)
                    {
                        skinSize.X *= 1.6f;
                        skinSize.Width *= 1.6f;
                        skinSize.Y *= 0.9f;
                        skinSize.Height *= 0.9f;
                    }
                    else
                    {
                        skinSize.X *= 1.2f;
                        skinSize.Width *= 1.2f;
                        skinSize.Y *= 0.9f;
                        skinSize.Height *= 0.9f;
                    }               
                }
            }

            // Adjust position of the toolbar area by the size of the moving control.
            if(this.AllowMouseMoving)
            {
                // Image size in units (percents)
                SizeF size = new SizeF((float)MovingControlImageSize, (float)MovingControlImageSize);
                size = graph.GetRelativeSize(size);
                skinSize.X += size.Width;
            }

            return skinSize;
        }

        /// <summary>
        /// Gets the percentage padding from the chart border based on the constants.
        /// </summary>
        /// <remarks>
        /// The values are adjusted by the width of the borders.
        /// </remarks>
        /// <returns>A Rectangle containing the percentages for the paddings.</returns>
        private RectangleF GetPadding()
        {
            const float leftPadding = 4F;
            const float rightPadding = 4F;
            const float topPadding = 1F;
            const float bottomPadding = 1F;

            Chart chart = GetChartUI().GetChart();

            var padding = new RectangleF(leftPadding + BorderWidth / 2.0F, topPadding + BorderWidth / 2.0F, rightPadding + BorderWidth / 2.0F, bottomPadding + BorderWidth / 2.0F);

            // Convert to percentage value.
            padding.X = padding.X * 100 / ((float)chart.Width.Value - 1);
            padding.Width = padding.Width * 100 / ((float)chart.Width.Value - 1);

            padding.Y = padding.Y * 100 / ((float)chart.Height.Value - 1);
            padding.Height = padding.Height * 100 / ((float)chart.Height.Value - 1);

            return padding;
        }

        /// <summary>
        /// Paints object.
        /// </summary>
        /// <param name="graph">Chart Graphics.</param>
        /// <param name="repaint">Indicates if toolbar is locked.</param>
        internal void Paint(ChartGraphics graph, bool repaint)
        {
            if(!Visible())
            {
                return;
            }
            Chart chart = GetChartUI().GetChart();
            try
            {
                _updateInProcess = true;

                // Get toolbar bounding rectangle
                RectangleF boundingRect = this.Position.ToRectangleF();

                // Adjust toolbar according to border skin settings
                RectangleF skinSize;
                if((this.BorderSkin.SkinStyle == BorderSkinStyle.None) && (this.Position.Auto) && (this.Placement == ToolbarPlacement.OutsideChart))
                {
                    skinSize = GetPadding();
                    boundingRect.X += skinSize.X;
                    boundingRect.Width -= skinSize.X + skinSize.Width;
                    boundingRect.Y += skinSize.Y;
                    boundingRect.Height -= skinSize.Y + skinSize.Height;
                }

                // Get border skin rectangle adjustments
                RectangleF skinPos = this.GetSkinMargins(graph);

                // Adjust relative coordinates for skins
                skinPos = graph.GetAbsoluteRectangle(skinPos);
                boundingRect = graph.GetAbsoluteRectangle(boundingRect);

                // Adjust to the default width
                if(this.Position.Width <= 0f)
                {
                    boundingRect.Width = (float)chart.Width.Value;
                    if(boundingRect.X + boundingRect.Width > (float)chart.Width.Value - skinPos.Width)
                    {
                        boundingRect.Width = (float)chart.Width.Value - skinPos.Width - boundingRect.X;
                    }
                }

                // Get total rectangle height
                float totalHeight = (float)(ItemsHeight + Border * 2);

                // Check total rectangle height
                float minimumHeight = totalHeight + skinPos.Y + skinPos.Height;
                if(boundingRect.Height < minimumHeight)
                {
                    boundingRect.Height = minimumHeight;
                }

                // Calculate background color
                Color backColor = _backColor;
                if(backColor.IsEmpty)
                {
                    Color backColorChartPicture = chart.BackColor;
                    if(backColorChartPicture.A == 255)
                    {
                        backColor = chart.BackColor;
                    }
                    else
                    {
                        backColor = Color.FromArgb(255,
                            (int)(chart.BackColor.R),
                            (int)(chart.BackColor.G),
                            (int)(chart.BackColor.B));
                    }
                    // Do not allow to use empty or transparent color - use white instead
                    if(backColor.IsEmpty || backColor == Color.Transparent)
                    {
                        backColor = Color.White;
                    }
                }

                // check if there is a skin
                // draw rectangle with skin
                if(this.BorderSkin.SkinStyle != BorderSkinStyle.None)
                {
                    // Backup page color
                    Color pageColor = this.BorderSkin.PageColor;

                    // draw skin page color
                    if(!pageColor.IsEmpty && pageColor != Color.Transparent)
                    {
                        // Paint chart background
                        graph.FillRectangle(graph.GetRelativeRectangle(boundingRect), this.BorderSkin.PageColor, ChartHatchStyle.None, "", ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center,
                            GradientType.None, Color.Empty, this._borderSkinAttributes.PageColor, 1, ChartDashStyle.Solid, PenAlignment.Inset);
                    }

                    // Set page color to default
                    if(pageColor.IsEmpty)
                    {
                        // Use background color for the skinned chart area
                        if(this.BorderSkin.SkinStyle != BorderSkinStyle.None &&
                            chart.BorderSkinAttributes.SkinStyle != BorderSkinStyle.None &&
                            this.Placement == ToolbarPlacement.OutsideChart &&
                            this.Position.Auto)
                        {
                            this.BorderSkin.PageColor = chart.BorderSkinAttributes.PageColor;
                        }
                        else
                        {
                            // Use toolbar back color for page color
                            Color backColorForSkin = chart.BackColor;
                            if(backColorForSkin.IsEmpty || chart.BackColor == Color.Transparent)
                            {
                                this.BorderSkin.PageColor = Color.White;
                            }
                            else
                            {
                                this.BorderSkin.PageColor = chart.BackColor;
                            }

                            if(chart.BackGradientType != GradientType.None ||
                                chart.BackHatchStyle != ChartHatchStyle.None ||
                                chart.BackImage.Length > 0)
                            {
                                this.BorderSkin.PageColor = Color.Transparent;
                            }
                        }
                    }

                    // Use bitmap for SVG
                    if(graph.GetRenderingType() == RenderingType.Svg)
                    {
                        using(Bitmap bmp = new Bitmap((int)boundingRect.Width, (int)boundingRect.Height))
                        using(Graphics tempGraph = Graphics.FromImage(bmp))
                        {
                            tempGraph.SmoothingMode = graph.Graphics.SmoothingMode;
                            using(ChartGraphics tempChartGraph = new ChartGraphics(chart.ChartPicture))
                            {
                                tempChartGraph.Graphics = tempGraph;

                                // draw the skin and background color
                                tempChartGraph.DrawUsingBorderSkinAttributes(
                                    this.BorderSkin,
                                    boundingRect,
                                    backColor,
                                    ChartHatchStyle.None,
                                    string.Empty,
                                    ChartImageWrapMode.Tile,
                                    Color.Empty,
                                    ChartImageAlign.Center,
                                    GradientType.None,
                                    Color.Empty,
                                    this.BorderColor,
                                    this.BorderWidth,
                                    this.BorderStyle,
                                    true);

                                graph.DrawImage(bmp, new RectangleF(boundingRect.X, boundingRect.Y, boundingRect.Width - 1, boundingRect.Height - 1));
                            }
                        }
                    }
                    else // usual way of drawing
                    {
                        // draw the skin and background color
                        graph.DrawUsingBorderSkinAttributes(
                            this.BorderSkin,
                            boundingRect,
                            backColor,
                            ChartHatchStyle.None,
                            string.Empty,
                            ChartImageWrapMode.Tile,
                            Color.Empty,
                            ChartImageAlign.Center,
                            GradientType.None,
                            Color.Empty,
                            this.BorderColor,
                            this.BorderWidth,
                            this.BorderStyle,
                            true);
                    }
                    
                    // Restore page color
                    this.BorderSkin.PageColor = pageColor;
                }
                else // there is no skin
                {
                    // adjust width
                    if(this.BorderWidth == 0 || this.BorderStyle == ChartDashStyle.NotSet ||
                        this.BorderColor.IsEmpty || this.BorderColor == Color.Transparent)
                    {
                        boundingRect.Width += 1;
                    }

                    // draw rectangle with no skin
                    graph.FillRectangle(graph.GetRelativeRectangle(boundingRect), backColor,
                        ChartHatchStyle.None, "", ChartImageWrapMode.Tile, Color.Empty, ChartImageAlign.Center,
                        GradientType.None, Color.Empty, this.BorderColor,
                        this.BorderWidth, this.BorderStyle, this.ShadowColor, this.ShadowOffset, PenAlignment.Outset);
                }

                // Draw toolbar trigger
                if(chart.IsAjaxScriptingEnabled())
                {
                    DrawMenu(graph, GetToolbarBounds());
                }

                // Store toolbar rectangles
                _movingRectangle = RectangleF.Empty;
                _toolbarRectangle = boundingRect;

                // Add toolbar hot region
                if(chart.ChartPicture.ProcessModeRegions)
                {
                    chart.ChartPicture.HotRegionsList.AddHotRegion(
                        boundingRect,
                        (object)this,
                        ChartElementType.Toolbar,
                        false);
                }
            }
            finally
            {
                _updateInProcess = false;
            }
        }

        /// <summary>
        /// Draws toolbar menu with commands.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="menuRect">Rectangle to draw commands in.</param>
        private void DrawMenu(ChartGraphics g, Rectangle menuRect)
        {
            Point menuPoint = menuRect.Location;
            menuPoint.Offset(ChartWebHelpers.GetBorderSkinYOffset(BorderSkin.SkinStyle));

            foreach(CommandUIItem item in this.Items)
            {
                Command command = item.Command;
                if(command != null)
                {
                    Image img = command.LoadImage(true);
                    RectangleF itemRect = new RectangleF(menuPoint.X, menuPoint.Y, img.Width, img.Height);

                    // Draw only if it is visible
                    if(Rectangle.Round(itemRect).IntersectsWith(menuRect))
                    {
                        g.DrawImage(img, itemRect);
                        if(command.SubCommands.Count > 0)
                        {
                            using(Image arrow = Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.tbdown)
                            {
                                menuPoint.X += img.Width;
                                g.DrawImage(arrow, new RectangleF(menuPoint.X, menuPoint.Y, arrow.Width, arrow.Height));

                                menuPoint.X += arrow.Width + ItemMargin * 2;
                            }
                        }
                        else
                        {
                            menuPoint.X += img.Width + ItemMargin * 2;
                        }
                    }
                }
            }
        }

        #region AJAX Callbacks support

        /// <summary>
        /// Class serves as a cache for command information.
        /// </summary>
        [
            SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Internal class")
        ]
        private class ItemSnapshot
        {
            #region Fields

            /// <summary>
            /// Item command.
            /// </summary>
            internal Command command;

            /// <summary>
            /// Command UI item.
            /// </summary>
            internal CommandUIItem commandItem;

            /// <summary>
            /// Determines if command is enabled.
            /// </summary>
            internal bool currentEnabled, initialEnabled;
            /// <summary>
            /// Determines if command is toggled.
            /// </summary>
            internal bool currentToggled, initialToggled;


            /// <summary>
            /// Stores old values of command properties.
            /// </summary>
            internal ListDictionary initialValues = new ListDictionary();

            /// <summary>
            /// Stores new values of command properties.
            /// </summary>
            internal ListDictionary currentValues = new ListDictionary();

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="cmdUI">Command UI item.</param>
            internal ItemSnapshot(CommandUIItem cmdUI)
            {
                command = cmdUI.Command;
                commandItem = cmdUI;
                initialEnabled = command.IsEnabled(null, commandItem.Parameters);
                initialToggled = command.IsToggled(null, commandItem.Parameters);

                // Save values
                initialValues.Add(CommandProperty.Text.GetHashCode(), command.Text);
                initialValues.Add(CommandProperty.Description.GetHashCode(), command.Description);
                initialValues.Add(CommandProperty.Image.GetHashCode(), command.Image);
            }

            #endregion 

            #region Methods

            /// <summary>
            /// Gets new values.
            /// </summary>
            internal void CaptureState()
            {
                currentEnabled = command.IsEnabled(null, commandItem.Parameters);
                currentToggled = command.IsToggled(null, commandItem.Parameters);

                // Save values
                currentValues[CommandProperty.Text.GetHashCode()] = command.Text;
                currentValues[CommandProperty.Description.GetHashCode()] = command.Description;
                currentValues[CommandProperty.Image.GetHashCode()] = command.Image;
            }

            /// <summary>
            /// Determines if command properties have changed.
            /// </summary>
            /// <returns>Have command properties changed.</returns>
            internal bool HasValueChanges()
            {
                foreach(int key in initialValues.Keys)
                {
                    if(initialValues[key] is string)
                    {
                        if(string.Compare((string)initialValues[key], (string)currentValues[key]) != 0)
                        {
                            return true;
                        }
                    }
                    else if(initialValues[key] != currentValues[key])
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Determines if command data have changed.
            /// </summary>
            /// <returns>Have command data changed.</returns>
            internal bool HasStateChanged()
            {
                return (initialEnabled != currentEnabled) || (initialToggled != currentToggled) || HasValueChanges();
            }

            #endregion
        }

        /// <summary>
        /// Stores the current state of the toolbar commands.
        /// </summary>
        internal void RefreshItemStates()
        {
            _lastCommands.Clear();
            foreach(CommandUIItem cmdUI in this.Items)
            {
                Command com = cmdUI.Command;
                if(com != null)
                {
                    _lastCommands.Add(new ItemSnapshot(cmdUI));
                }
            }
            _itemsChanged = false;
        }

        /// <summary>
        /// Compares all commands in the toolbar to see
        /// if any have changed.
        /// </summary>
        /// <param name="fullUpdate">Set to true if the toolbar has to be rendered again.</param>
        /// <returns>True if toolbar items differ from the cached ones.</returns>
        internal bool CheckItemsChanged(ref bool fullUpdate)
        {
            // Compare complete items
            int pos = 0;
            fullUpdate = _itemsChanged;
            if(!fullUpdate)
            {
                foreach(CommandUIItem cmdUI in this.Items)
                {
                    Command com = cmdUI.Command;

                    // Ignore empty commands
                    if(com != null)
                    {
                        // Check if there more commands
                        if(pos >= _lastCommands.Count)
                        {
                            fullUpdate = true;
                            break;
                        }
                        else
                        {
                            ItemSnapshot holder = (ItemSnapshot)_lastCommands[pos];

                            // Compare command instance
                            if(holder.command != com)
                            {
                                fullUpdate = true;
                                break;
                            }

                            // Update properties
                            holder.CaptureState();
                        }
                    }

                    pos++;
                }

                // Compare properties
                if(!fullUpdate)
                {
                    foreach(ItemSnapshot holder in _lastCommands)
                    {
                        if(holder.HasStateChanged())
                        {
                            fullUpdate = fullUpdate || holder.HasValueChanges();
                            return true;
                        }
                    }
                }
            }

            return fullUpdate;
        }

        /// <summary>
        /// Generates and sends AJAX callback.
        /// </summary>
        /// <param name="imageLocationNames">Extra server side image names.</param>
        internal void RenderCallbackScripts(string[] imageLocationNames)
        {
            // Compare complete items
            int pos = 0;
            bool haveChanged = _itemsChanged;
            if(!haveChanged)
            {
                foreach(CommandUIItem cmdUI in this.Items)
                {
                    Command com = cmdUI.Command;

                    // Ignore empty commands
                    if(com != null)
                    {
                        // Check if there more commands
                        if(pos >= _lastCommands.Count)
                        {
                            haveChanged = true;
                            break;
                        }
                        else
                        {
                            ItemSnapshot holder = (ItemSnapshot)_lastCommands[pos];

                            // Compare command instance
                            if(holder.command != com)
                            {
                                haveChanged = true;
                                break;
                            }

                            // Compare properties
                            holder.CaptureState();
                            if(holder.HasValueChanges() == true)
                            {
                                haveChanged = true;
                                break;
                            }
                        }
                    }

                    pos++;
                }
            }

            // Process callbacks
            Chart chart = this.GetChartUI().GetChart();
            ChartToolbar toolbar = ChartToolbar.Create(chart);
            if(haveChanged)
            {
                // Render control
                if(Enabled)
                {
                    using(StringHtmlWriter writer = new StringHtmlWriter())
                    {
                        ChartWebHelpers.LayoutChart(chart, true);

                        toolbar.Attributes["CallbackControl"] = "true";
                        toolbar.CheckMenuButtons();
                        toolbar.RenderControl(writer);

                        chart.CallbackManager.AddCallbackOutput(toolbar.ClientID, writer.ToString());
                    }
                }

                // Delete other toolbars
                List<ChartToolbar> toolbars = chart.CallbackManager.GetToolbarControlsForRemoval();
                foreach(ChartToolbar tb in toolbars)
                {
                    using(StringHtmlWriter writer = new StringHtmlWriter())
                    {
                        tb.Attributes["CallbackControl"] = "true";
                        tb.RenderControl(writer);
                        chart.CallbackManager.AddCallbackOutput(tb.ClientID, writer.ToString());
                        tb.Attributes.Remove("CallbackControl");
                    }
                }
            }
            else
            {
                // Update command images only
                StringBuilder js = new StringBuilder();
                foreach(ItemSnapshot holder in _lastCommands)
                {
                    // Get callback script
                    string callbackScript;
                    if(holder.command.SubCommands.Count > 0)
                    {
                        callbackScript = toolbar.GetDropDownCallback(toolbar.CreateCommandStub(
                            holder.command.Name, holder.commandItem.Parameters, true, Point.Empty));
                    }
                    else
                    {
                        callbackScript = toolbar.GetPostBackEventReference(toolbar.CreateCommandStub(
                            holder.command.Name, holder.commandItem.Parameters, false, Point.Empty));
                    }
                    callbackScript = callbackScript.Replace("'", @"\'");

                    // Toolbar commands
                    if(holder.HasStateChanged())
                    {
                        // Current toolbar
                        js.AppendFormat(
                                CultureInfo.InvariantCulture,
                                "DundasImageList.resetImageList(DundasImageList.getImageByID('{0}'));" +
                                "DundasImageList.setEnabled(DundasImageList.getImageByID('{0}'), {2});" +
                                "DundasImageList.setPressed(DundasImageList.getImageByID('{0}'), {1});" +
                                "DundasImageList.setClickScript(DundasImageList.getImageByID('{0}'), '{3}');" +
                                "DundasImageList.setUniqueID(DundasImageList.getImageByID('{0}'), '{4}');",
                                string.Concat(chart.ClientID, ".", holder.command.Name),
                                holder.currentToggled ? "true" : "false",
                                holder.currentEnabled ? "true" : "false",
                                callbackScript,
                                toolbar.ClientID);

                        // Other toolbars
                        foreach(string imageLocation in imageLocationNames)
                        {
                            js.AppendFormat(
                                CultureInfo.InvariantCulture,
                                "DundasImageList.resetImageList(DundasImageList.getImageByID('{0}'));" +
                                "DundasImageList.setEnabled(DundasImageList.getImageByID('{0}'), {2});" +
                                "DundasImageList.setPressed(DundasImageList.getImageByID('{0}'), {1});" +
                                "DundasImageList.setClickScript(DundasImageList.getImageByID('{0}'), '{3}');" +
                                "DundasImageList.setUniqueID(DundasImageList.getImageByID('{0}'), '{4}');",
                                string.Concat(imageLocation, ".", holder.command.Name),
                                holder.currentToggled ? "true" : "false",
                                holder.currentEnabled ? "true" : "false",
                                callbackScript,
                                imageLocation);
                        }
                    }
                }

                // Execute common client script 
                if(js.Length > 0)
                {
                    chart.CallbackManager.ExecuteClientScript(js.ToString());
                }
            }
        }

        #endregion

        #endregion

        #region Constants and Fields

        /// <summary>
        /// Commands that are always present in the toolbar.
        /// </summary>
        internal static ChartCommandType[] defaultCommands = new ChartCommandType[] {
                    ChartCommandType.SaveImage,
                    ChartCommandType.Copy,
                    ChartCommandType.Print,
                    ChartCommandType.PrintPreview,
                    ChartCommandType.Separator,
                    ChartCommandType.SelectChartGroup,
                    ChartCommandType.SelectPaletteGroup,
                    ChartCommandType.ToggleLegend,
                    ChartCommandType.Separator,
                    ChartCommandType.Properties
                };

        #endregion
    }
}
