/*
 * Holds a chart's context menu settings: an enabled flag and the collection of command items shown
 * in the menu. Attaching a chart through the ChartElement interface fills in the default items
 * when the collection is empty and then passes the chart on to the collection. From then on, the
 * chart's UI properties decide what Items exposes and how reset works. Command messages from the
 * chart are forwarded to the items, and the end of initialization is used to fill the defaults
 * again when the collection is empty.
 */
namespace Dundas.Olap.WebUIControls
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.Web.UI;
    using System.Web.UI.Design;
    using Dundas.Charting.WebControl;
    using ChartCommands;

    /// <summary>
    /// ContextMenuAttributes class determines the items in
    /// ContextMenu and other ContextMenu related attributes
    /// (i.e. Enabled).
    /// </summary>
    public class ContextMenuAttributes : ChartCommands.ChartElement
    {
        #region Fields

        // Parent element reference
        private ChartCommands.ChartElement    _parentClient = null;
        /// <summary>
        /// Set only through the explicitly implemented ChartElement.Chart; it is null until a chart
        /// is attached, which also makes ChartUI null.
        /// </summary>
        private ChartPicture    _chart;
        private bool			_isEnabled;
        private CommandUIItemCollection _items;
        
        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Chart context menu attributes constructor.
        /// </summary>
        public ContextMenuAttributes()
        {
            // The collection is created once with this object as its owner and is never replaced;
            // Items may hand out a separate empty collection instead.
            this._items = new CommandUIItemCollection( this);
        }
        /// <summary>
        /// Chart context menu attributes constructor.
        /// </summary>
        /// <param name="parent">Parent element</param>
        internal ContextMenuAttributes(ChartCommands.ChartElement parent) : this()
        {
            ((ChartCommands.ChartElement)this).Parent = parent;
        }
        
        #endregion // Constructors

        #region ChartElement Support

        /// <summary>
        /// The parent object that contains this object. The user should
        /// use object model to access this property.
        /// </summary>
        ChartCommands.ChartElement ChartCommands.ChartElement.Parent
        {
            get
            {
                return this._parentClient;
            }

            set
            {
                this._parentClient = value;
            }
        }


        ChartPicture ChartCommands.ChartElement.Chart
        {
            get
            {
                return this._chart;
            }

            // The defaults are added before the chart is passed on, so the collection receives the
            // chart with its default items already present.
            set
            {
                this._chart = value;
                this.EnsureDefaultItems();                
                ((ChartCommands.ChartElement)this._items).Chart = value;
            }
        }

        #endregion // ChartElement Support

        #region Properties

        [
        DefaultValue(false),
        PersistenceMode(PersistenceMode.Attribute),
        Description("Determines if the context menu should be shown or hidden.")
        ]
        public bool Enabled
        {
            get
            {
                return this._isEnabled;
            }

            // The value is stored first and then reported to the chart; without an attached chart
            // no event is raised.
            set
            {
                this._isEnabled = value;            
                ((ContextMenuAttributes)this).ContextMenuChanged();
            }
        }

       

        [
        Editor(typeof(CommandItemsEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
	    PersistenceMode(PersistenceMode.InnerProperty),
        Description("Context menu items collection.")
        ]
        public CommandUIItemCollection Items
        {
            get
            {
                // With a commanding control whose client events allow empty content, a stored
                // collection for which IsEmpty(false) is true is replaced by a new, ownerless
                // collection, so changes made through that returned instance do not reach the
                // stored items.
                if ( 
                    this.ChartUI != null &&
                    this.ChartUI._commandingControl &&
                    this.ChartUI.ContextMenuClientEvents != null && 
                    this.ChartUI.ContextMenuClientEvents.AllowEmptyContent &&
                    this._items.IsEmpty( false ) )
                {
                    return new CommandUIItemCollection( null );
                }
                return this._items;
            }
        }

        /// <summary>
        /// This method is used by the property grid to determine whether to persist the
        /// content of the property or not.
        /// </summary>
        /// <returns>Boolean to show if this property should be persisted.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
        public bool ShouldSerializeItems()
        {
            // Persistence follows IsEmpty(false) on the stored items, not on the collection the
            // Items getter may return.
            return this._items.IsEmpty( false ); 
        }

        /// <summary>
        /// This method is used by the property grid to reset the property to the default value.
        /// There is a Browsable(false) attribute so that this method isn't shown explictly in 
        /// the property grid.
        /// </summary>
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
        public void ResetItems()
        {
            // Without a chart, or outside a commanding control, the items are simply cleared;
            // otherwise they are cleared and rebuilt with the defaults, but only when
            // IsEmpty(false) holds.
            if (this.ChartUI == null || !this.ChartUI._commandingControl)
            {
                this._items.Clear();
            }
            else
            {
                if (this._items.IsEmpty( false ))
                {
                    this._items.Clear();
                    this.EnsureDefaultItems();
                }
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Does nothing when the collection has any item, so repeated calls never duplicate the
        /// defaults. Otherwise it adds thirteen entries, among them separators with empty text, and
        /// then calls NotifyDirty(false) on the collection.
        /// </summary>
        internal void EnsureDefaultItems()
        {
            if ( this._items.Count == 0 )
            {
                // Add default menu items
                this._items.Add( new CommandUIItem( ChartCommandType.Properties.ToString(), Strings.ChartProperties ) );
                this._items.Add( new CommandUIItem( ChartCommandType.Separator.ToString(), string.Empty ) );
                this._items.Add( new CommandUIItem( ChartCommandType.SelectChartGroup.ToString(), Strings.SelectStyle ) );
                this._items.Add( new CommandUIItem( ChartCommandType.Separator.ToString(), string.Empty ) );
                this._items.Add( new CommandUIItem( ChartCommandType.ToggleMajorGridLines.ToString(), Strings.ToggleMajorGridLines ) );
                this._items.Add( new CommandUIItem( ChartCommandType.ToggleMinorGridLines.ToString(), Strings.ToggleMinorGridLines ) );
                this._items.Add( new CommandUIItem( ChartCommandType.ToggleInterlacedAxes.ToString(), Strings.ToggleInterlacedAxes ) );
                this._items.Add( new CommandUIItem( ChartCommandType.ToggleReverseAxes.ToString(), Strings.ToggleReverseAxes ) );
                this._items.Add( new CommandUIItem( ChartCommandType.Separator.ToString(), string.Empty ) );
                this._items.Add( new CommandUIItem( ChartCommandType.BringToFront.ToString(), Strings.MoveToFront ) );
                this._items.Add( new CommandUIItem( ChartCommandType.SendToBack.ToString(), Strings.MoveToBack ) );
                this._items.Add( new CommandUIItem( ChartCommandType.Separator.ToString(), string.Empty ) );
                this._items.Add( new CommandUIItem( ChartCommandType.Delete.ToString(), Strings.Delete) );                
                this._items.NotifyDirty( false );            
            }
        }

        /// <summary>
        /// Chart UI properties of the owning chart.
        /// </summary>
        private ChartUI ChartUI
        {
            // Reached through the ChartElement interface because Chart is implemented explicitly;
            // returns null when no chart is attached.
            get
            {
                if( ((ChartCommands.ChartElement)this).Chart != null )
                {
                    return ((ChartCommands.ChartElement)this).Chart._properties;
                }
                return null;
            }
        }
        /// <summary>
        /// EndInit fills the defaults when the collection is still empty; after the switch, every
        /// message, BeginInit included, is passed on to the items collection.
        /// </summary>
        internal void HandleCommandMessage( CommandMessage message, object arg1, object arg2 )
        {
            switch( message )
            {
                case CommandMessage.BeginInit:
                    break;

                case CommandMessage.EndInit:
                    if ( this._items.Count == 0 )
                    {
                        this.EnsureDefaultItems();
                    }
                    break;
            }
            this._items.OnCommandMessage( message, arg1, arg2 );
        }

        /// <summary>
        /// Notify Chart about the changes.
        /// </summary>
        private void ContextMenuChanged()
        {
            if( this.ChartUI != null )
            {
                this.ChartUI.RaiseContextMenuChangedEvent();
            }
        }

        #endregion // Methods
    }
}
