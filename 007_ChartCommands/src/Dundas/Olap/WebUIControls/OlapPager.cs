/*
 * Draws a page-navigation strip for an OLAP manager's cell-set paging along one data axis, either
 * categorical or series. The strip is a table holding previous/next images, a totals caption and
 * the page count, followed by a client script object that navigates through the manager's callback
 * reference. Paging state lives in fields. UpdateFromCellset syncs these fields from the manager's
 * CellSetPaging object, and they persist as a semicolon-delimited string in the current report's
 * ControlStateBag under this control's ID. That string is loaded in OnPreRender and on report
 * change, and saved on unload and after postback events. Manager events, postbacks and Invalidate
 * set flags that decide when CreateChildControlsAux rebuilds the child controls and when callback
 * content is sent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using ChartCommands;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using System.Web.UI.WebControls;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Represents class for overview control. 
    /// </summary>
    [
    ToolboxBitmap( typeof( OlapPager ), "OLAP-Pager.ico" ),
    Designer( typeof( OlapManagerSiteDesigner ) ),
    ToolboxData( "<{0}:OlapPager runat=\"server\" height=\"16px\" width=\"100px\"></{0}:OlapPager>")
    ]
    public class OlapPager : WebControl, INamingContainer, IOlapCallbackHandler, IPostBackEventHandler, IOlapConditionalCallbackHandler
    {
        /// <summary>
        /// Represents image type for overview control.
        /// </summary>
        private enum PagerImageType
        {
            /// <summary>
            /// Selects one of the four navigation images that GetImageURL resolves, each with its
            /// own settable URL and a built-in fallback sprite.
            /// </summary>
            ActiveNextPage,
            DisablesNextPage,
            ActivePrevPage,
            DisabledPrevPage
        }

        #region Fields

        /// <summary>
        /// Image URL overrides. GetImageURL falls back to a built-in sprite only when a field is
        /// null, so an empty string is returned as is.
        /// </summary>
        private string pagerNextPageImageURL;
        private string pagerPreviousPageImageURL;
        private string pagerDisabledNextPageImageURL;
        private string pagerDisabledPreviousPageImageURL;
        /// <summary>
        /// Four independent FontInfo objects, created in the constructor from separate Style
        /// instances so that changing one never alters the others or the base control font.
        /// </summary>
        private FontInfo pagerFontInfo;
        private FontInfo pagerFontInfoCurrentPage;
        private FontInfo pagerTotalFontInfo;
        private FontInfo pagerPageFontInfo;
        /// <summary>
        /// Backs TotalsColor; the constructor sets it to Blue to match the designer default.
        /// </summary>
        private Color pagerColor = Color.Empty;
        private Color pagerColorCurrentPage = Color.Empty;
        /// <summary>
        /// Width of the visible page window, that is, how many page numbers are shown at once. It
        /// is also the step by which the window start moves on next/previous.
        /// </summary>
        private int pagerPageSize = 5;


        /// <summary>
        /// Zero-based index of the first page in the visible window. With a window size of 5 it
        /// steps 0, 5, 10, and so on.
        /// </summary>
        private int pagerCurrentPage = 0;

        /// <summary>
        /// Page count derived from the manager's cell-set size and page size. It is read and
        /// written through GetPageCount and SetPageCount.
        /// </summary>
        private int currentNumberOfPages = 0;
        /// <summary>
        /// Page count as of the last CreateChildControlsAux run, compared with the new count to
        /// detect a shrinking cell set.
        /// </summary>
        private int totalNumberOfPages = 0;
        /// <summary>
        /// Zero-based index of the selected page, kept equal to the manager's page index for this
        /// pager's axis.
        /// </summary>
        private int currentPageNumber = 0;

        /// <summary>
        /// True only while there are at least two pages. Render turns it into display:block or
        /// display:none.
        /// </summary>
        internal bool pagerVisible = false;

        private Dundas.Olap.Manager.DataAxisType axisType = Manager.DataAxisType.Categorical;
        private OlapManager olapManager = null;

        /// <summary>
        /// True only while the constructor runs; OnPageChange defers PageChange while it is set.
        /// </summary>
        private bool inRender = false;
        /// <summary>
        /// Set when CreateChildControlsAux applies a 1px placeholder width, so CreateStateString
        /// persists width 0 instead of the placeholder.
        /// </summary>
        private bool invalidateAfterEndingInit = false;
        private bool invalidateAfterEndingRender = false;
        /// <summary>
        /// Set by Invalidate and cleared after Render emits the client script; forces a rebuild in
        /// UpdateFromCellset.
        /// </summary>
        private bool invalidatePageSizeFromCellset = false;
        /// <summary>
        /// Set after a postback changes the manager's page index. UpdateFromCellset then re-queries
        /// data before reading sizes.
        /// </summary>
        private bool invalidatedPageNumberFromPaging = false;
        /// <summary>
        /// General rebuild marker, set by every path that changes page count, index, window or
        /// visibility. It also makes ShouldPopulateCallbackContent return true.
        /// </summary>
        private bool invalidatedPageSizeFromPaging = false;
        private bool twoLines = false;

        /// <summary>
        /// Static key under which PageChange handlers are stored in the control's Events list, so
        /// no per-instance delegate field is needed.
        /// </summary>
        private static readonly object PageChangeEventKey = new object();
        #endregion

        /// <summary>
        ///	Gets or sets the border width of the control.
        /// </summary>
        [DefaultValue( typeof( Unit ), "1px" )]
        public override Unit BorderWidth
        {
            // Overridden only to attach a designer default of 1px, matching what the constructor
            // assigns.
            get
            {
                return base.BorderWidth;
            }
            set
            {
                base.BorderWidth = value;
            }
        }

		
        /// <summary>
        ///	Gets or sets the border color of the control.
        /// </summary>
        [DefaultValue( typeof( Color ), "Gray" )]
        public override System.Drawing.Color BorderColor
        {
            // Overridden only to attach a designer default of Gray, matching what the constructor
            // assigns.
            get
            {
                return base.BorderColor;
            }
            set			
            {
                base.BorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of page links to be shown in pager control.
        /// </summary>
        [
        DefaultValue( 5 ),
        Description( "Gets or sets the maximum number of page links to be shown in pager control." )
        ]
        public int PagerPageSize
        {
            get
            {
                return pagerPageSize;
            }
            set
            {
                // No range check is made. A value of zero makes the window empty because the
                // window end equals its start.
                if ( pagerPageSize != value )
                {
                    pagerPageSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets url for next page image.
        /// </summary>
        [
        Category( "Images" ),
        Description( "Gets or sets url for next page image." )
        ]
        public string PagerNextPageImageUrl
        {
            // Reads and writes the raw field; a null value makes GetImageURL use the built-in
            // active-next sprite.
            get
            {
                return pagerNextPageImageURL;
            }
            set
            {
                pagerNextPageImageURL = value;
            }
        }

        /// <summary>
        /// Gets or sets url for previous page image.
        /// </summary>
        [
        Category( "Images" ),
        Description( "Gets or sets url for previous page image." )
        ]
        public string PagerPreviousPageImageUrl
        {
            get
            {
                return pagerPreviousPageImageURL;
            }
            set
            {
                pagerPreviousPageImageURL = value;
            }
        }
        /// <summary>
        /// Gets or sets url for disabled next page image.
        /// </summary>
        [
        Category( "Images" ),
        Description( "Gets or sets url for disabled next page image." )
        ]
        public string PagerDisabledNextPageImageUrl
        {
            get
            {
                return pagerDisabledNextPageImageURL;
            }
            set
            {
                pagerDisabledNextPageImageURL = value;
            }
        }
        /// <summary>
        /// Gets or sets url for disabled previous page image.
        /// </summary>
        [
        Category( "Images" ),
        Description( "Gets or sets url for disabled previous page image." )
        ]
        public string PagerDisabledPreviousPageImageUrl
        {
            get
            {
                return pagerDisabledPreviousPageImageURL;
            }
            set
            {
                pagerDisabledPreviousPageImageURL = value;
            }
        }
        /// <summary>
        /// Gets font for page links.
        /// </summary>
        [
        Category( "Appearance" ),
        DefaultValue( typeof( FontInfo ), "Trebuchet MS, 7pt" ),
        Description( "Gets font for page links." ),
        NotifyParentProperty( true ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )
        ]
        public FontInfo LinkFont
        {
            // Returns the link FontInfo object itself, so callers change the pager's link font in
            // place.
            get
            {
                return pagerFontInfo;
            }
        }
        /// <summary>
        /// Gets control font and font for current page.
        /// </summary>
        [
        Category( "Appearance" ),
        Description( "Gets control font and font for current page." ),
        NotifyParentProperty( true ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )
        ]
        public override FontInfo Font
        {
            // Overrides the base Font to return the bold current-page FontInfo, not the
            // WebControl's own font. The stylesheet in OnInit reads it through GetFont.
            get
            {
                return pagerFontInfoCurrentPage;
            }
        }

        /// <summary>
        /// Gets totals font.
        /// </summary>
        [
        Category( "Appearance" ),
        Description( "Gets totals font." ),
        NotifyParentProperty( true ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )
        ]
        public FontInfo TotalsFont
        {
            get
            {
                return pagerTotalFontInfo;
            }
        }
        /// <summary>
        /// Gets totals font.
        /// </summary>
        [
        Category( "Appearance" ),
        Description( "Gets totals font." ),
        NotifyParentProperty( true ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )
        ]
        public FontInfo PagesNumberFont
        {
            get
            {
                return pagerPageFontInfo;
            }
        }

        /// <summary>
        /// Color used for page numbers in the stylesheet; the constructor sets it to Blue.
        /// </summary>
        public Color PageNumbersColor
        {
            get
            {
                return pagerColorCurrentPage;
            }
            set
            {
                pagerColorCurrentPage = value;
            }
        }

        /// <summary>
        /// Gets totals color.
        /// </summary>
        [
        Category( "Appearance" ),
        Description( "Gets totals color." ),
        DefaultValue( typeof( Color ), "Blue" ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) 
        ]
        public Color TotalsColor
        {
            get
            {
                return pagerColor;
            }
            set
            {
                pagerColor = value;
            }
        }

        /// <summary>
        /// Pager current page.
        /// </summary>
        [DefaultValue( 0 ), Description( "Pager current page." )]
        public int PagerCurrentPage
        {
            get { return pagerCurrentPage; }
            // No bounds check is made. RaisePostBackEvent only moves the window when the new start
            // stays within range, and CreateChildControlsAux resets it to 0 when the page count
            // shrinks.
            set
            {
                pagerCurrentPage = value;
            }
        }

        /// <summary>
        /// Returns the selected page index, not the window start.
        /// </summary>
        internal int GetCurrentPageIndex()
        {
            return currentPageNumber;
        }

        internal void SetCurrentPageIndex( int value )
        {
            // Returning early on an equal value keeps PageChange from firing when nothing changed.
            if ( this.currentPageNumber == value )
            {
                return;
            }
            this.currentPageNumber = value;
            this.OnPageChange( this, EventArgs.Empty );
        }

        internal int GetPageCount()
        {
            return currentNumberOfPages;
        }

        internal void SetPageCount( int value )
        {
            // Sets the count without raising any event or rebuilding; callers set the rebuild
            // flags themselves.
            currentNumberOfPages = value;
        }

        /// <summary>
        /// Gets or sets pager type.
        /// </summary>
        [Description( "Gets or sets pager type." )]
        [DefaultValue( DataAxisType.Categorical )]
        public DataAxisType AxisType
        {
            get
            {
                return axisType;
            }
            set
            {
                // None is rejected because the pager must follow exactly one axis's page index.
                // UpdateFromCellset treats every value other than Categorical as Series.
                if ( value == DataAxisType.None )
                {
                    throw new ArgumentException( Strings.SC0071_PropertyIncorrectAixsType );
                }
                axisType = value;
            }
        }

        private string backgroundImageUrl = string.Empty;

        /// <summary>
        /// Gets or sets background image.
        /// </summary>
        [Description( "Gets or sets background image." ),
         DefaultValue( "" ),
         Category( "Images" )]
        public string BackgroundImageUrl
        {
            get { return backgroundImageUrl; }
            set { backgroundImageUrl = value; }
        }

        private void RegisterEvents()
        {
            // Subscribes four manager handlers. Without a manager nothing is subscribed, and the
            // OlapManager getter retries resolution on its next access.
            if ( this.olapManager != null )
            {
                this.olapManager.CellSetChanged += new Manager.OlapManager.CellSetChangedEventHandler( CellSetChanged );
                this.olapManager.CurrentOlapReportChanged += new Manager.OlapManager.CurrentOlapReportChangedEventHandler( CurrentOlapReportChanged );
                this.olapManager.DataAxisDimensionsChanged += new Manager.OlapManager.DataAxisDimensionsChangedEventHandler( DataAxisDimensionsChanged );
                this.olapManager.CellSetPaging.PageNumberUpdated += new EventHandler( CellSetPaging_PageNumberUpdated );
            }
        }

        private void UnregisterEvents()
        {
            if ( this.olapManager != null )
            {
                // New delegate instances remove the earlier subscriptions because delegate removal
                // matches on target and method, not on instance.
                this.olapManager.CellSetChanged -= new Manager.OlapManager.CellSetChangedEventHandler( CellSetChanged );
                this.olapManager.CurrentOlapReportChanged -= new Manager.OlapManager.CurrentOlapReportChangedEventHandler( CurrentOlapReportChanged );
                this.olapManager.DataAxisDimensionsChanged -= new Manager.OlapManager.DataAxisDimensionsChangedEventHandler( DataAxisDimensionsChanged );
                this.olapManager.CellSetPaging.PageNumberUpdated -= new EventHandler( CellSetPaging_PageNumberUpdated );
            }
        }

        private void CellSetPaging_PageNumberUpdated( object sender, EventArgs e )
        {
            // Only PagingEventArgs carry the old values that CheckPaging needs; other argument
            // types are ignored.
            Data.PagingEventArgs args = e as Data.PagingEventArgs;
            if ( args == null )
            {
                return;
            }
            // The rebuild flag is set before UpdateFromCellset, so the child controls are rebuilt
            // even if the recomputed numbers turn out unchanged.
            if ( CheckPaging( args ) )
            {
                invalidatedPageSizeFromPaging = true;
                this.UpdateFromCellset(); // the curent here needs to be updated
            }
        }

        /// <summary>
        /// Reports whether a paging update concerns this pager. A page-size change (PageSize
        /// compared with OldPage) counts for either axis, while an index change counts only for
        /// this pager's axis. Example: a series pager with unchanged page size sees the categorical
        /// index go from 0 to 1 and returns false.
        /// </summary>
        private bool CheckPaging( Data.PagingEventArgs args )
        {
            if ( OlapManager == null )
            {
                return false;
            }

            if ( OlapManager.CellSetPaging.PageSize != args.OldPage )
            {
                return true;
            }

            if ( ( this.axisType == DataAxisType.Categorical ) && ( OlapManager.CellSetPaging.CategoricalPageIndex != args.OldCategorical ) )
            {
                return true;
            }

            if ( ( DataAxisType.Series == this.axisType ) && ( OlapManager.CellSetPaging.SeriesPageIndex != args.OldSeries ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the Olap Manager object.
        /// </summary>
        [
        Description( "Gets or sets the Olap Manager object." ),
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        ]
        public virtual OlapManager OlapManager
        {
            get
            {
                // Lazily resolves the manager by ID within the naming container and subscribes
                // once it is found. A null result leaves the field null, so the lookup is repeated
                // on the next access.
                if ( olapManager == null && OlapManagerID != string.Empty && this.NamingContainer != null )
                {
                    olapManager = (OlapManager)OlapHelpers.FindControlOrField( NamingContainer, OlapManagerID );
                    RegisterEvents();
                }

                return olapManager;
            }
            set
            {
                // Unsubscribes from the old manager before swapping, so the old manager no longer
                // calls back into this pager.
                UnregisterEvents();
                olapManager = value;
                RegisterEvents();
            }
        }

        private void CreateStateStructure( string stateString )
        {
            // A null or empty stored string leaves every field as it is.
            if ( string.IsNullOrEmpty( stateString ) )
            {
                return;
            }
            // Field order matches CreateStateString: selected page, window size, window start,
            // page count, visibility, height, width, previous total, and optionally base64 totals
            // text. Example: "2;5;0;12;True;16px;100px;12;..." selects page 3 of 12 in the window
            // 0–4. Malformed numbers or fewer than eight fields throw from the parse calls.
            string[] arrays = stateString.Split( ';' );
            currentPageNumber = Int32.Parse( arrays[0] );
            pagerPageSize = Int32.Parse( arrays[1] );
            PagerCurrentPage = Int32.Parse( arrays[2] );
            this.SetPageCount( Int32.Parse( arrays[3] ) );
            this.pagerVisible = Boolean.Parse( arrays[4] );
            this.Height = Unit.Parse( arrays[5] );
            this.Width = Unit.Parse( arrays[6] );
            this.totalNumberOfPages = Int32.Parse( arrays[7] );
            // The optional ninth field holds the totals caption as UTF-8 in base64, so a caption
            // containing ';' cannot break the split.
            if ( arrays.Length > 8 )
            {
                byte[] bytes = Convert.FromBase64String( arrays[8] );
                this.unencodedText = System.Text.Encoding.UTF8.GetString( bytes );
            }
        }

        private string CreateStateString()
        {
            // A null caption is written as an empty base64 field, which keeps the nine-field
            // layout.
            byte[] bytes = new byte[0];
            if ( unencodedText != null )
            {
                bytes = System.Text.Encoding.UTF8.GetBytes( unencodedText );
            }
            // Width is written as 0px while the 1px placeholder is active, so a reload never
            // adopts the placeholder as a real width. Booleans and Units are written in forms that
            // Boolean.Parse and Unit.Parse read back.
            return String.Format( "{0};{1};{2};{3};{4};{5};{6};{7};{8}",
                                  GetCurrentPageIndex(), 
                                  this.PagerPageSize,
                                  this.PagerCurrentPage, 
                                  this.GetPageCount(),
                                  this.pagerVisible, 
                                  this.Height, 
                                  this.invalidateAfterEndingInit ? Unit.Pixel( 0 ) : this.Width,
                                  this.totalNumberOfPages,
                                  Convert.ToBase64String( bytes ) );
        }

        /// <summary>
        /// Gets or sets the ID of Olap Manager object.
        /// </summary>
        [
        Category( "Olap" ),
        Description( "Gets or sets the ID of Olap Manager object." ),
        TypeConverter( typeof( OlapManagerNameConverter ) )
        ]
        public string OlapManagerID
        {
            get
            {
                // At design time an empty ID is reported as a fixed placeholder name, which
                // ShouldSerializeOlapManagerID then refuses to persist.
                if ( ( olapManagerId == string.Empty ) && ( this.Site != null && this.Site.DesignMode ) )
                {
                    return ( ChartCommands.StringDecoder.Decode("ᒷᓘᓝᒼᓎᓝ") );
                }

                return olapManagerId;
            }
            set
            {
                if ( olapManagerId != value )
                {
                    // Assigning null through the OlapManager setter first unsubscribes from the
                    // previous manager.
                    OlapManager = null;
                    // Null is normalized to empty, so olapManagerId is never null and the string
                    // comparisons elsewhere cannot throw.
                    olapManagerId = ( value == null ) ? string.Empty : value;
                    // Resolves immediately when a naming container exists; otherwise the
                    // OlapManager getter resolves the manager lazily later.
                    if ( olapManagerId != string.Empty && this.NamingContainer != null )
                    {
                        OlapManager = (OlapManager)OlapHelpers.FindControlOrField( NamingContainer, olapManagerId );
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the ID of Olap Manager object is serialized.
        /// </summary>
        /// <returns></returns>
        [
        EditorBrowsable( EditorBrowsableState.Never ),
        Browsable( false )
        ]
        public bool ShouldSerializeOlapManagerID()
        {
            // The design-time placeholder name and an empty ID are both kept out of the serialized
            // markup.
            if ( olapManagerId.Equals( ChartCommands.StringDecoder.Decode("ᒷᓘᓝᒼᓎᓝ") ) )
            {
                return false;
            }

            //IF ID is empty, don't serialize
            if ( olapManagerId.Length == 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        [
        DefaultValue( "Total&nbsp;Pages: " )
        ]
        public string TotalsText
        {
            // Caption shown before the page count. It is placed into a Label unencoded, so the
            // default's HTML entity renders as a non-breaking space.
            get { return this.unencodedText; }
            set { this.unencodedText = value; }
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        [
        DefaultValue( false )
        ]
        public bool TwoLines
        {
            // When true, CreateChildControls puts the totals caption and page count in a second
            // table below the navigation row.
            get { return this.twoLines; }
            set { this.twoLines = value; }
        }

        #region Event Handlers

        /// <summary>
        /// Occurs when pager's current page changes event is fired.
        /// </summary>
        public event EventHandler PageChange
        {
            // Reads the current combined delegate, adds to it and stores it back, so several
            // handlers can subscribe.
            add
            {
                EventHandler handler = (EventHandler)Events[PageChangeEventKey];
                handler += value;
                Events[PageChangeEventKey] = handler;
            }

            remove
            {
                EventHandler handler = (EventHandler)Events[PageChangeEventKey];
                handler -= value;
                Events[PageChangeEventKey] = handler;
            }
        }

        /// <summary>
        /// Raises pager's current page changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPageChange( object sender, EventArgs e )
        {
            // While the constructor runs, the event is deferred by setting a flag instead of
            // invoking handlers.
            if ( inRender )
            {
                invalidateAfterEndingRender = true;
                return;
            }
            EventHandler handler = (EventHandler)Events[ PageChangeEventKey ];
            if ( handler != null )
            {
                handler( sender, e );
            }
        }

        /// <summary>
        /// Rebuilds first; it then syncs with the cell set only when a rebuild is not already
        /// pending, since UpdateFromCellset would rebuild again.
        /// </summary>
        private void RefreshPager( object sender, EventArgs e )
        {
            CreateChildControlsAux();
            if ( !invalidatedPageSizeFromPaging )
            {
                UpdateFromCellset();
            }
        }

        private void CurrentOlapReportChanged( object sender, ReportEventArgs e )
        {
            // Takes the new report's saved state for this ID; a null or empty entry leaves the
            // current state in place.
            if ( OlapManager.CurrentOlapReport != null )
            {
                CreateStateStructure( OlapManager.CurrentOlapReport.ControlStateBag[ this.ID ] );
            }
        }

        private void DataAxisDimensionsChanged( object sender, DataAxisDimensionsChangedEventArgs e )
        {
            // A dimension change on this pager's own axis returns the window to the first page and
            // requests a rebuild; changes on the other axis are ignored.
            if ( e.AxisType == this.axisType )
            {
                this.pagerCurrentPage = 0;
                this.invalidatedPageSizeFromPaging = true;
            }
        }

        private void CellSetChanged( object sender, EventArgs e )
        {
            // Any new cell set can change page count or index, so the pager resyncs.
            UpdateFromCellset();
        }

        #endregion

        /// <summary>
        /// Raises OnUnload event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnUnload( EventArgs e )
        {
            // State is saved during unload, after rendering, so the report's bag holds the final
            // values for the next request.
            OnSavedState();
            base.OnUnload( e );
        }

        /// <summary>
        ///  Raises OnPreRender event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender( EventArgs e )
        {
            // Reloads the state saved by an earlier request or by RaisePostBackEvent before Render
            // syncs and draws.
            OnBeforeRender();
            base.OnPreRender( e );
        }

        /// <summary>
        /// Raises OnInit event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit( EventArgs e )
        {
            // The inline stylesheet is registered only when no CssClass is set. It is scoped by
            // ClientID and built from height, width, background image, fonts via FontToString and
            // colors via ColorToString. Doubled braces are literal braces for String.Format.
            if ( string.IsNullOrEmpty( CssClass ) )
            {
                const string style =
@"
	.{8}  {{ overflow: hidden; margin:none; FONT-WEIGHT: normal; FONT-SIZE: 7pt; HEIGHT: {0}; WIDTH: {1}; 
			BACKGROUND-REPEAT: no-repeat; BACKGROUND-IMAGE: {2};
			filter: alpha(opacity=1); -moz-opacity: 1; opacity: 1;
       }}
	.{7} A:link, 
	.{7} A:visited, 
	.{7} A:active  {{TEXT-DECORATION: none;FONT:{3}; COLOR: {4}; }}
	.{7}.{8}  {{TEXT-DECORATION: underline;FONT:{3}; COLOR: {10};}}
	.{7} A:hover  {{ TEXT-DECORATION: underline; FONT:{3}; COLOR: {9}; }}
	.{7} TD  {{ LINE-HEIGHT: {0}; BACKGROUND-REPEAT: no-repeat; FONT: {3};	COLOR: {9}; FILTER: progid:DXImageTransform.Microsoft.AlphaImageLoader(src='{11}', sizingMethod='scale'); }}
    .{7} .{12} {{ FONT:{3}; COLOR:{13}; }}
    .{7} .{7}totalpages {{ FONT:{5}; COLOR:{6}; }}";

				ChartWebHelpers.RegisterHashedScriptBlock( this.Page, String.Format( style,
				                                                                 this.Height,
				                                                                 this.Width,
				                                                                 Backimage(),
				                                                                 FontToString( GetFont() ),
				                                                                 FontToString( GetLinkFont() ),
				                                                                 GetCssClass(),
				                                                                 ColorToString( this.ForeColor ),
				                                                                 this.ClientID,
				                                                                 FontToString( this.pagerTotalFontInfo ),
				                                                                 ColorToString( this.TotalsColor ),
				                                                                 this.Height,
				                                                                 ColorToString( PageNumbersColor ),
				                                                                 FontToString( this.pagerPageFontInfo ), ColorToString( PageNumbersColor ) ) );
            }

            // The localized caption is set here, but a ninth state field loaded later in
            // OnPreRender replaces it with the saved caption.
            if ( ( OlapManager != null ) && ( OlapManager.LocalizationManager.Enabled ) )
            {
                TotalsText = OlapManager.LocalizableStrings.PagerTotalPagesCaption;
            }
            base.OnInit( e );
        }

        /// <summary>
        /// Raises OnLoad event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad( EventArgs e )
        {
            // Registers with the manager as a callback control once the manager is resolvable.
            if ( OlapManager != null )
            {
                OlapManager.RegisterCallBackControl( this );
            }
            base.OnLoad( e );
        }

        private string ColorToString( Color color )
        {
            // An empty color becomes the CSS keyword none.
            if ( color.IsEmpty )
            {
                return "none";
            }
            // Hex digits in R, G, B, A order. For example, Color.Blue (0, 0, 255, 255) gives
            // "#0000FFFF".
            return "#" + color.R.ToString( "X2" ) + color.G.ToString( "X2" ) + color.B.ToString( "X2" ) + color.A.ToString( "X2" );
        }

        private FontInfo GetDefaultLinkFontInfo()
        {
            // Returns a FontInfo taken from a temporary Style, with its name set and its size set
            // to 8pt.
            using ( Style style = new Style() )
            {
                FontInfo fontInfo = style.Font;
                fontInfo.Name = "Trebuchet MS";
                fontInfo.Size = FontUnit.Point( 8 );
                return fontInfo;
            }
        }

        /// <summary>
        /// Gets base LinkFont property.
        /// </summary>
        /// <returns></returns>
        private FontInfo GetLinkFont()
        {
            return pagerFontInfo;
        }
        /// <summary>
        /// Gets base Font property. 
        /// </summary>
        /// <returns></returns>
        private FontInfo GetFont()
        {
            return pagerFontInfoCurrentPage;
        }

        /// <summary>
        /// Gets base TotalsFont property.
        /// </summary>
        /// <returns></returns>
        private FontInfo GetTotalsFont()
        {
            return pagerTotalFontInfo;
        }

        private string FontToString( FontInfo fontInfo )
        {
            // Builds a CSS font value in the order style, weight, size, family, each followed by a
            // space. A bold 8pt font gives "bold 8pt " plus the lowercased name and a space. A
            // font with nothing set gives an empty string.
            string str = "";
            if ( fontInfo.Italic )
            {
                str += "italic ";
            }
            if ( fontInfo.Bold )
            {
                str += "bold ";
            }
            FontUnit size = fontInfo.Size;
            if ( !size.IsEmpty )
            {
                str = str + fontInfo.Size.ToString() + " ";
            }

            if ( !string.IsNullOrEmpty( fontInfo.Name ) )
            {
                str = str + fontInfo.Name.ToLower() + " ";
            }

            return str;           
        }

        private void SetupPager()
        {
            // Design-time preview: rebuilds the base structure, then fills it with sample figures
            // instead of manager data.
            Controls.Clear();
            this.ChildControlsCreated = false;
            EnsureChildControls();
            // Sample figures: with the default window size of 5 the preview shows a page count of
            // 10.
            this.totalNumberOfPages = 5;
            this.SetPageCount( this.PagerPageSize * 2 );

            System.Web.UI.WebControls.Image img = (System.Web.UI.WebControls.Image)FindControl( "imgPrev" );
            img.ImageUrl = GetImageURL( PagerImageType.DisabledPrevPage );
            img = (System.Web.UI.WebControls.Image)FindControl( "imgNext" );
            img.ImageUrl = GetImageURL( PagerImageType.ActiveNextPage );

            // Next is shown disabled when the window already reaches the last page. With the
            // defaults, 0 + 5 >= 10 is false, so next stays active.
            if ( ( this.PagerCurrentPage + PagerPageSize ) >= (decimal)Math.Ceiling( (decimal)this.GetPageCount() ) )
            {
                img.ImageUrl = GetImageURL( PagerImageType.DisablesNextPage );
            }

            int cnt = this.GetPageCount();
            if ( cnt != 0 )
            {
                int end = this.PagerCurrentPage + PagerPageSize;
                if ( end > cnt )
                {
                    end = cnt;
                }

                Table table = (Table)this.Controls[ 0 ];
                //Set up Back image
                table.Width = this.Width;
                table.Height = this.Height;
                table.BackImageUrl = ( string.IsNullOrEmpty( backgroundImageUrl ) ) ? ( ChartHttpHandler.BackgroundImageUrl ) : ( backgroundImageUrl );

                TableRow row = table.Rows[ 0 ];
                // The selected page is drawn as plain text and the other pages as links. The
                // displayed number is i + 1, while the link ID uses the zero-based GetPageText
                // value.
                for ( int i = PagerCurrentPage; i < end; i++ )
                {
                    TableCell cell = new TableCell();
                    cell.CssClass = "pgrlink";
                    Panel panel = new Panel();
                    cell.Controls.Add( panel );

                    string pageText = GetPageText( i );

                    if ( i != currentPageNumber )
                    {
                        LinkButton linkButton = new LinkButton();
                        linkButton.Text = ( i + 1 ).ToString();
                        linkButton.ID = "link" + pageText;
                        panel.Controls.Add( linkButton );
                    }
                    else
                    {
                        LiteralControl label = new LiteralControl();
                        label.Text = ( i + 1 ).ToString();
                        panel.Controls.Add( label );
                    }

                    // Inserting at Count - 3 keeps the last three cells at the end. In the
                    // single-row layout the row starts as prev, next, caption and count, so the
                    // first link lands at index 1 and each later link follows the previous one.
                    row.Cells.AddAt( row.Cells.Count - 3, cell );
                }
            }
        }

        private void CreateChildControlsAux()
        {
            // Clearing Controls and resetting ChildControlsCreated forces EnsureChildControls to
            // rebuild the base structure from scratch.
            Controls.Clear();
            this.ChildControlsCreated = false;
            EnsureChildControls();

            if ( OlapManager != null )
            {
                int before = this.totalNumberOfPages;
                this.totalNumberOfPages = this.GetPageCount();
                // If the page count dropped below the previous total, the window returns to the
                // start. For example, a window starting at 10 would otherwise point past a new
                // count of 3.
                if ( before > this.totalNumberOfPages )
                {
                    this.PagerCurrentPage = 0;
                }

                //get controls with Image
                System.Web.UI.WebControls.Image img;
                img = (System.Web.UI.WebControls.Image)FindControl( "imgPrev" );
                // Previous is active only when the window does not start at 0. Its onclick calls a
                // client function whose name ends in ClientID, with ClientID as the argument.
                if ( PagerCurrentPage > 0 )
                {
                    img.ImageUrl = GetImageURL( PagerImageType.ActivePrevPage );
                    img.Attributes.Add( "onclick", "pagePrev" + this.ClientID + "('" + this.ClientID + "')" );
                }
                else
                {
                    img.ImageUrl = GetImageURL( PagerImageType.DisabledPrevPage );
                }

                img = (System.Web.UI.WebControls.Image)FindControl( "imgNext" );
                // Next is active while pages remain past the window. Start 0, size 5, count 12
                // gives 5 < 12 (active); start 10 gives 15 < 12 false (disabled).
                if ( ( this.PagerCurrentPage + PagerPageSize ) < (decimal)Math.Ceiling( (decimal)this.GetPageCount() ) )
                {
                    img.ImageUrl = GetImageURL( PagerImageType.ActiveNextPage );
                    img.Attributes.Add( "onclick", "pageNext" + this.ClientID + "('" + this.ClientID + "')" );
                }
                else
                {
                    img.ImageUrl = GetImageURL( PagerImageType.DisablesNextPage );
                }

                int cnt = this.GetPageCount();
                if ( cnt != 0 )
                {
                    int end = this.PagerCurrentPage + PagerPageSize;
                    if ( end > cnt )
                    {
                        end = cnt;
                    }

                    Table table = (Table)this.Controls[ 0 ];
                    TableRow tableRow = table.Rows[ 0 ];

                    // The caption cell is located by its ID and emptied first, so repeated
                    // rebuilds do not stack captions.
                    TableCell tableCell = this.FindControl( "pagerControlTotalsText" ) as TableCell;
                    if ( tableCell != null )
                    {
                        tableCell.Controls.Clear();
                        Panel panel = new Panel();
                        Label label = new Label();

                        string tmpStr = this.TotalsText;

                        label.Text = tmpStr;
                        panel.Controls.Add( label );

                        tableCell.Controls.Add( panel );
                        
                    }

                    // In the two-line layout the count goes into the second table's row, which
                    // holds the caption cell.
                    if ( twoLines )
                    {
                        tableRow = tableCell.Parent as TableRow;
                    }

                    if ( tableRow != null )
                    {
                        // The last cell of the row receives the page count. In the default layout
                        // this is the empty cell that CreateChildControls adds last.
                        tableCell = tableRow.Cells[ tableRow.Cells.Count - 1 ];
                        if ( tableCell != null )
                        {
                            Panel panel = new Panel();
                            Label label = new Label();

                            label.Text = Convert.ToString( cnt );

                            panel.CssClass = "totalpages";
                            panel.ID = "pagerControlLabel";

                            panel.Controls.Add( label );
                            tableCell.Controls.Add( panel );
                        }
                    }

                    // An empty width gets a 1px placeholder; the flag set here makes saved state
                    // record 0px instead.
                    if ( this.Width.IsEmpty )
                    {
                        this.invalidateAfterEndingInit = true;
                        this.Width = Unit.Pixel( 1 );
                    }
                }
            }
        }

        /// <summary>
        /// Gets control Width property.
        /// </summary>
        public override Unit Width
        {
            // Plain passthrough to the base Width.
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Fired in <see cref="OnPreRender">OnPreRender stage</see>.
        /// </summary>
        public void UpdateFromCellset()
        {
            // Syncs page count, selected index and visibility from the manager's paging object and
            // rebuilds when anything changed. Render and ShouldPopulateCallbackContent call it
            // before using the fields.
            if ( OlapManager == null )
            {
                return;
            }

            // After a page or size change the manager is asked for current data before the sizes
            // are read. Only the page-number flag is cleared here.
            if ( invalidatedPageNumberFromPaging || invalidatedPageSizeFromPaging )
            {
                invalidatedPageNumberFromPaging = false;
                OlapManager.GetCurrentData();
            }
            if ( OlapManager.CellSetPaging.PageSize > 0 )
            {
                if ( this.axisType == DataAxisType.Categorical )
                {
                    // Page count is the ceiling of the axis cell count over the page size. For
                    // example, 23 categories with page size 10 give 3 pages.
                    int cellSize = ( int )Math.Ceiling( this.olapManager.CellSetPaging.CellSetSize.CategoricalCellSetCount / ( decimal )this.olapManager.CellSetPaging.PageSize );
                    if ( cellSize != this.GetPageCount() )
                    {
                        this.SetPageCount( cellSize );
                        this.invalidatedPageSizeFromPaging = true;
                    }
                    // The manager's index is the source of truth; a difference overwrites the
                    // local index and requests a rebuild.
                    if ( this.olapManager.CellSetPaging.CategoricalPageIndex != this.currentPageNumber )
                    {
                        this.currentPageNumber = this.olapManager.CellSetPaging.CategoricalPageIndex;
                        this.invalidatedPageSizeFromPaging = true;
                    }
                }
                else // Series
                {
                    int cellSize = ( int )Math.Ceiling( this.olapManager.CellSetPaging.CellSetSize.SeriesCellSetCount / ( decimal )this.olapManager.CellSetPaging.PageSize );
                    if ( cellSize != this.GetPageCount() )
                    {
                        this.SetPageCount( cellSize );
                        this.invalidatedPageSizeFromPaging = true;
                    }
                    if ( this.currentPageNumber != this.olapManager.CellSetPaging.SeriesPageIndex )
                    {
                        this.currentPageNumber = this.olapManager.CellSetPaging.SeriesPageIndex;
                        this.invalidatedPageSizeFromPaging = true;
                    }
                }
            }
            else
            {
                // A page size of 0 or less means no paging, so count and index drop to 0 and the
                // pager hides below.
                this.currentNumberOfPages = 0;
                this.currentPageNumber = 0;
            }
            // At most one page hides the pager and two or more show it. Only an actual change in
            // visibility requests a rebuild.
            if ( this.currentNumberOfPages < 2 )
            {
                if ( this.pagerVisible )
                {
                    this.pagerVisible = false;
                    this.invalidatedPageSizeFromPaging = true;
                }
            }
            else if ( ( currentNumberOfPages > 1 ) && ( !this.pagerVisible ) )
            {
                this.pagerVisible = true;
                this.invalidatedPageSizeFromPaging = true;
            }

            // Rebuilds when paging changed or when Invalidate asked for it.
            if ( this.invalidatedPageSizeFromPaging || this.invalidatePageSizeFromCellset )
            {
                CreateChildControlsAux();
            }

        }

        /// <summary>
        /// Loads state.
        /// </summary>
        private void OnBeforeRender()
        {
            // Requires a current report; without one the fields keep their in-memory values.
            if ( OlapManager != null && OlapManager.CurrentOlapReport != null )
            {
                CreateStateStructure( OlapManager.CurrentOlapReport.ControlStateBag[ this.ID ] );
            }
        }

        /// <summary>
        /// Saves state.
        /// </summary>
        private void OnSavedState()
        {
            // Writes the same string that CreateStateStructure reads, under this control's ID.
            if ( OlapManager != null && OlapManager.CurrentOlapReport != null )
            {
                OlapManager.CurrentOlapReport.ControlStateBag[ this.ID ] = CreateStateString();
            }
        }

        private string GetRelativeUrl( string url )
        {
            // Returns its argument unchanged.
            string s = url;
            return s;
        }

        private string GetImageURL( PagerImageType buttonIndex )
        {
            // Each image type maps to its configured URL or, when that is null, to a named sprite
            // from the chart HTTP handler.
            switch ( buttonIndex )
            {
                case PagerImageType.ActiveNextPage:
                    if ( pagerNextPageImageURL != null )
                    {
                        return pagerNextPageImageURL.ToString();
                    }
                    else
                    {
                        return ChartHttpHandler.GetChartImageUrl( "pagerSprite.png", null );
                    }
                case PagerImageType.ActivePrevPage:
                    if ( pagerPreviousPageImageURL != null )
                    {
                        return pagerPreviousPageImageURL.ToString();
                    }
                    else
                    {
                        return ChartHttpHandler.GetChartImageUrl( "pagerSprite2.png", null );
                    }
                case PagerImageType.DisablesNextPage:
                    if ( pagerDisabledNextPageImageURL != null )
                    {
                        return pagerDisabledNextPageImageURL.ToString();
                    }
                    else
                    {
                        return ChartHttpHandler.GetChartImageUrl( "pagerSprite2disabled.png", null );
                    }
                case PagerImageType.DisabledPrevPage:
                    if ( pagerDisabledPreviousPageImageURL != null )
                    {
                        return pagerDisabledPreviousPageImageURL.ToString();
                    }
                    else
                    {
                        return ChartHttpHandler.GetChartImageUrl( "pagerSpritedisabled.png", null );
                    }
                default:
                    // Reached only for values outside the four defined image types.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets Pager Page Text.
        /// </summary>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        protected virtual string GetPageText( int pageNum )
        {
            // Overriding this changes the IDs of design-time page links, not the numbers displayed
            // in them.
            return pageNum.ToString();
        }

        /// <summary>
        /// Called by the ASP.NET page framework to notify server controls that use composition-based implementation to create any child controls they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            // Builds the fixed skeleton that CreateChildControlsAux and SetupPager fill in.
            // Controls[0] is the main table, and imgPrev and imgNext are found by ID, so that
            // order and those IDs must stay.
            Controls.Clear();

            Table table = new Table();

            TableRow row = new TableRow();
            TableCell cell = new TableCell();

            // The background image is also added as an alpha image-loader filter under both the
            // filter and ms-filter style names.
            string backImg = Backimage();

            this.Attributes.CssStyle.Add( HtmlTextWriterStyle.Filter, "progid:DXImageTransform.Microsoft.AlphaImageLoader(src='" + backImg + "', sizingMethod='scale')" );
            this.Attributes.CssStyle.Add( "ms-filter", "progid:DXImageTransform.Microsoft.AlphaImageLoader(src='" + backImg + "', sizingMethod='scale')" );

            this.Controls.Add( table );

            table.CellPadding = 0;
            table.CellSpacing = 0;
            // Zero height lets the table size to its contents; CreateChildControlsAux does not set
            // it, while SetupPager replaces it.
            table.Height = Unit.Parse( "0px" );


            row.Cells.Add( cell );
            cell.Attributes.CssStyle.Add( HtmlTextWriterStyle.TextAlign, "left" );

            table.Rows.Add( row );

            // Both images start disabled; CreateChildControlsAux activates them according to the
            // window position.
            System.Web.UI.WebControls.Image imgPrev = new System.Web.UI.WebControls.Image();
            imgPrev.ImageUrl = GetImageURL( PagerImageType.DisabledPrevPage );

            System.Web.UI.WebControls.Image imgNext = new System.Web.UI.WebControls.Image();
            imgNext.ImageUrl = GetImageURL( PagerImageType.DisablesNextPage );

            imgPrev.ID = "imgPrev";
            Panel panel = new Panel();
            panel.Controls.Add( imgPrev );
            cell.Controls.Add( panel );

            imgNext.ID = "imgNext";
            cell = new TableCell();
            panel = new Panel();
            panel.Controls.Add( imgNext );
            cell.Controls.Add( panel );
            cell.CssClass = "pgrcell";

            row.Cells.Add( cell );

            cell.Attributes.CssStyle.Add( HtmlTextWriterStyle.TextAlign, "right" );

            // In the two-line layout the caption and count cells go into a second table instead of
            // the navigation row.
            if ( this.twoLines )
            {
                Table tableTmp = new Table();
                tableTmp.ID = "pagerControlStart";
                row = new TableRow();
                tableTmp.Rows.Add( row );
                this.Controls.Add( tableTmp );
            }

            // Caption cell, found later by this ID.
            cell = new TableCell();
            cell.ID = "pagerControlTotalsText";
            cell.CssClass = "pgrTextTotals";
            row.Cells.Add( cell );

            // Count cell. CreateChildControlsAux takes it as the last cell of its row.
            cell = new TableCell();
            row.Cells.Add( cell );

            base.CreateChildControls();
        }

        private string Backimage()
        {
            // Uses the configured image or the handler's default background. Outside design mode
            // the request's scheme, host and port are prepended, so the filter receives an
            // absolute URL.
            string s = ( string.IsNullOrEmpty( backgroundImageUrl ) ) ? ( ChartHttpHandler.GetChartImageUrl( ChartHttpHandler.BackgroundImageUrl, null ) ) : ( backgroundImageUrl );
            if ( !this.DesignMode && this.Page != null && this.Page.Request != null )
            {
                string host = this.Page.Request.Url.GetLeftPart( System.UriPartial.Authority );
                s = string.Format( "{0}{1}", host, s );
            }
            return s;
        }

        private void PgrText_Click( object sender, CommandEventArgs e )
        {
            // A command named "link" moves the window forward by one window size; any other
            // command moves it back.
            if ( e.CommandName == "link" )
            {
                this.PagerCurrentPage += this.PagerPageSize;
            }
            else
            {
                this.PagerCurrentPage -= this.PagerPageSize;
            }
        }

        /// <summary>
        /// Renders the control output.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render( HtmlTextWriter writer )
        {
            // In design mode SetupPager draws a sample strip; at run time the state is synced with
            // the manager first.
            if ( DesignMode )
            {
                this.SetupPager();
                base.Render( writer );
            }
            else
            {
                EnsureChildControls();

                UpdateFromCellset();

                bool changed = false;
                // The table class is applied only for this render and reset afterwards, so
                // CssClass stays empty and OnInit keeps emitting the inline stylesheet.
                if ( CssClass == string.Empty )
                {
                    changed = true;
                    CssClass = GetCssClass();
                }

                // Hidden pagers are still rendered with display:none, so the client object and a
                // later callback can reveal them.
                if ( this.pagerVisible == false ) //hidden
                {
                    Attributes.CssStyle.Add( HtmlTextWriterStyle.Display, "none" );
                }
                else
                {
                    Attributes.CssStyle.Add( HtmlTextWriterStyle.Display, "block" );
                }

                base.Render( writer );

                if ( changed )
                {
                    CssClass = string.Empty;
                }

                if ( OlapManager != null )
                {
                    // Builds the client pager object from the current state. The navigation
                    // function embeds the manager's callback reference, with "'+args+'" spliced in
                    // so the client's args string is concatenated into the generated call. The
                    // axis flag is written as 1 for categorical and 0 for series.
                    string script = string.Format(
@"Dundas.olap[""{0}""] = new $OlapPager();
Dundas.olap[""{0}""].currentPageNumber = {1};
Dundas.olap[""{0}""].axisIsCategorical = {10};
Dundas.olap[""{0}""].pagerPageSize = {3};
Dundas.olap[""{0}""].currentNumberOfPages = {4};
Dundas.olap[""{0}""].pagerPreviousImageUrl = ""{5}"";
Dundas.olap[""{0}""].pagerNextImageUrl = ""{6}"";
Dundas.olap[""{0}""].pagerDisabledPreviousImageUrl = ""{7}"";
Dundas.olap[""{0}""].pagerDisabledNextImageUrl = ""{8}"";
Dundas.olap[""{0}""].hasNavigation = function(args) {{ {9} }};
Dundas.olap[""{0}""].page = {2};
Dundas.olap[""{0}""].init();
",
                                  this.ClientID,
                                  this.GetCurrentPageIndex(),
                                  this.PagerCurrentPage,
                                  this.pagerPageSize,
                                  this.currentNumberOfPages,
                                  GetImageURL( PagerImageType.ActivePrevPage ),
                                  GetImageURL( PagerImageType.ActiveNextPage ),
                                  GetImageURL( PagerImageType.DisabledPrevPage ),
                                  GetImageURL( PagerImageType.DisablesNextPage ),
                                  olapManager.GetCallbackEventReference( this, "'+args+'", new Type[] { typeof( OlapPager ), typeof( OlapChart ), typeof( OlapGrid ), typeof( AxisBuilder ) } ),
                                  this.AxisType == DataAxisType.Categorical ? 1 : 0 );
                    if ( this.Page != null )
                    {
                        // During a callback the script is handed to the manager keyed by "pager"
                        // plus UniqueID; on a full page it is written with the markup.
                        if ( this.Page.IsCallback )
                        {
                            OlapManager.RegisterCallbackScriptExpression( "pager" + this.UniqueID, script );
                        }
                        else
                        {
                            ReportScriptHelper.RenderScriptOrMessage( script, this, writer );
                        }
                    }
                    // The Invalidate request counts as handled once the script has been produced.
                    invalidatePageSizeFromCellset = false;
                }
            }
        }

        private string GetCssClass()
        {
            // CSS class used by Render whenever no CssClass is set.
            return "pgrTable";
        }

        /// <summary>
        /// Marks the pager for refreshing from the cell set.
        /// </summary>
        public void Invalidate()
        {
            // Forces a rebuild on the next UpdateFromCellset and makes
            // ShouldPopulateCallbackContent return true until the next render with a manager.
            invalidatePageSizeFromCellset = true;
        }

        private string olapManagerId = string.Empty;
        /// <summary>
        /// Default totals caption; CreateStateString and CreateStateStructure carry it through
        /// state as base64.
        /// </summary>
        private string unencodedText = @"Total&nbsp;Pages: ";

        internal bool isEnabled = true;

        /// <summary>
        /// Initializes a new instance of the OlapPager class.
        /// </summary>
        public OlapPager()
            : base( System.Web.UI.HtmlTextWriterTag.Div )
        {
            // Page window starts at 0 with size 5, matching the designer defaults.
            EnableViewState = true;

            this.PagerCurrentPage = 0;
            pagerPageSize = 5;

            // Any page-change event raised while the constructor runs is deferred.
            inRender = true;

            // Each font copies the base font and then sets its own name and an 8pt size; the
            // current-page font is also bold.
            using ( Style style = new Style() )
            {
                pagerFontInfo = style.Font;
                pagerFontInfo.CopyFrom( base.Font );
                pagerFontInfo.Size = FontUnit.Point( 8 );
                pagerFontInfo.Name = "Trebuchet MS";
            }
            using ( Style style = new Style() )
            {
                pagerFontInfoCurrentPage = style.Font;
                pagerFontInfoCurrentPage.CopyFrom( base.Font );
                pagerFontInfoCurrentPage.Name = "Trebuchet MS";
                pagerFontInfoCurrentPage.Size = FontUnit.Point( 8 );
                pagerFontInfoCurrentPage.Bold = true;
            }
            using ( Style style = new Style() )
            {
                pagerTotalFontInfo = style.Font;
                pagerTotalFontInfo.CopyFrom( base.Font );
                pagerTotalFontInfo.Name = "Trebuchet MS";
                pagerTotalFontInfo.Size = FontUnit.Point( 8 );
            }
            pagerColor = System.Drawing.Color.Blue;
            using ( Style style = new Style() )
            {
                pagerPageFontInfo = style.Font;
                pagerPageFontInfo.CopyFrom( base.Font );
                pagerPageFontInfo.Name = "Trebuchet MS";
                pagerPageFontInfo.Size = FontUnit.Point( 8 );
            }

            pagerColorCurrentPage = System.Drawing.Color.Blue;

            // Border settings match the DefaultValue attributes on BorderWidth and BorderColor.
            BorderWidth = new Unit( 1 );
            BorderStyle = BorderStyle.Solid;
            BorderColor = Color.Gray;

            inRender = false;
        }
        #region IOlapCallbackHandler Members

        /// <summary>
        /// Populate Callback Content with Text
        /// </summary>
        /// <param name="output"></param>
        /// <param name="contentType"></param>
        public void PopulateCallbackContent( HtmlTextWriter output, string contentType )
        {
            // Answers every callback with the full rendered control, whatever the content type.
            this.Render( output );
        }

        #endregion

        #region IPostBackEventHandler Members

        /// <summary>
        /// Raise postback event according it's argument.
        /// </summary>
        /// <param name="eventArgument">Argument of postback event.</param>
        public void RaisePostBackEvent( string eventArgument )
        {
            // Three argument forms are accepted: "imgNext", "imgPrev", or "page;windowStart". Next
            // moves the window only if the new start stays below the page count: start 5, size 5,
            // count 12 moves to 10, while start 10 stays.
            if ( eventArgument == "imgNext" )
            {
                if ( ( this.PagerCurrentPage + this.pagerPageSize ) < this.currentNumberOfPages )
                {
                    this.PagerCurrentPage += this.pagerPageSize;
                }
            }
            else if ( eventArgument == "imgPrev" )
            {
                // Previous moves only when the new start is 0 or more, so start 3 with size 5
                // stays put.
                if ( ( this.PagerCurrentPage - this.pagerPageSize ) > ( -1 ) )
                {
                    this.PagerCurrentPage -= this.pagerPageSize;
                }
            }
            else
            {
                string[] values = eventArgument.Split( ';' );
                int page = 0;
                // The first field must be an integer page index, otherwise ArgumentException is
                // thrown; an unparseable second field leaves the window start as it is.
                if ( !int.TryParse( values[ 0 ], out page ) )
                {
                    throw new ArgumentException( "Wrong text format." + eventArgument );
                }

                int current = -1;
                if ( int.TryParse( values[ 1 ], out current ) )
                {
                    pagerCurrentPage = current;
                }

                if ( olapManager != null )
                {
                    this.invalidatedPageNumberFromPaging = false;
                    // The chosen page goes to the manager's index for this pager's axis, and the
                    // flag makes UpdateFromCellset re-query data.
                    if ( this.AxisType == DataAxisType.Categorical )
                    {
                        olapManager.CellSetPaging.CategoricalPageIndex = page;
                    }
                    else
                    {
                        olapManager.CellSetPaging.SeriesPageIndex = page;
                    }
                    invalidatedPageNumberFromPaging = true;
                }

                currentPageNumber = page;
            }
            // State is saved immediately, so the reload in OnPreRender picks up these values
            // rather than the older stored ones.
            this.invalidatedPageSizeFromPaging = true;
            if ( OlapManager != null )
            {
                OlapManager.CurrentOlapReport.ControlStateBag[ this.ID ] = CreateStateString();
            }
        }
        #endregion

        #region IOlapConditionalCallbackHandler Members

        bool IOlapConditionalCallbackHandler.ShouldPopulateCallbackContent()
        {
            // Syncs first, so the answer reflects the manager's latest paging.
            this.UpdateFromCellset();
            return this.invalidatedPageSizeFromPaging || this.invalidatePageSizeFromCellset;
        }

        #endregion

        /// <summary>
        /// Helper function which unregisters the events.
        /// </summary>
        public override void Dispose()
        {
            // Detaches from the manager's events before base disposal, so the manager no longer
            // calls into this control.
            UnregisterEvents();
            base.Dispose();
        }

    }

}
