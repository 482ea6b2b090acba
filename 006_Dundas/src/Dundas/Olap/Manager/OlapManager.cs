using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using Dundas.Olap.Data;
using ManagerSupport;
using Dundas.Olap.WebUIControls.Design;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Dundas.Olap.Manager
{
    [
        Serializable(), 
        ToolboxBitmap(typeof(OlapManager), "OLAP-Manager.ico"), 
        ParseChildren(true), 
        Description("Dundas OLAP Manager."), 
        ToolboxItemFilter("System.Web.UI", ToolboxItemFilterType.Require), PersistChildren(false), 
        ToolboxData("<{0}:OlapManager runat=server></{0}:OlapManager>"), 
        Designer(typeof(OlapManagerDesigner))
    ]
    public partial class OlapManager : Control, ICallbackEventHandler, ITollbarClientProvider, IToolbarClient, IPostBackEventHandler, ILocalizableControl
	{
		#region Members

		/// <summary>
		/// Dimension tree page size.
		/// </summary>
		private int dimensionTreePageSize;

		/// <summary>
		/// Current cube info collection.
		/// </summary>
		private CubeInfoCollection cubeInfoCollection;

		/// <summary>
		/// Cache of the CellSet.
		/// </summary>
		private CellSet cellSet;

		/// <summary>
		/// The data provider currently in use.
		/// </summary>
		private IDataProvider activeDataProvider;

		/// <summary>
		/// Collection of OlapReports in the report manager
		/// </summary>
		private OlapReportCollection reportCollection;

		/// <summary>
		/// The current OLAP Report.
		/// </summary>
		private OlapReport activeReport = new OlapReport();

		/// <summary>
		/// The loaded OLAP Report.
		/// </summary>
		private OlapReport loadedReport;

		/// <summary>
		/// The OLAP Report used as a new report template in the OlapReportList control.
		/// </summary>
		private OlapReport newOlapReportTemplate;

		/// <summary>
		/// Number of cell set pages.
		/// </summary>
		private int cellSetPageCount;

		/// <summary>
		/// Indicates if the control is initialized.
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Indicates if data is being loaded.
		/// </summary>
		private bool isLoadingData;

		/// <summary>
		/// Indicates if the control is being rendered.
		/// </summary>
		private bool isRendering;

		/// <summary>
		/// Indicates if the data schema is loaded.
		/// </summary>
		private bool isSchemaLoaded;

		/// <summary>
		/// Indicates if the cell set is dirty.
		/// </summary>
		private bool isCellSetDirty;

		/// <summary>
		/// Indicates if the axis is dirty.
		/// </summary>
		private bool isAxisDirty;

		/// <summary>
		/// Indicates if the report is dirty.
		/// </summary>
		private bool isReportDirty;

		/// <summary>
		/// Indicates if a callback is pending.
		/// </summary>
		private bool isCallbackPending;

		/// <summary>
		/// Indicates if a post back is pending.
		/// </summary>
		private bool isPostBackPending;

		/// <summary>
		/// Settings for cube browser control which is being used for query creation.
		/// </summary>
		private CubeBrowserSettings browserSettingsCache = new CubeBrowserSettings();

		/// <summary>
		/// Indicates whether the measures button can be removed from the axis.
		/// </summary>
        private bool allowRemoveMeasures;

		/// <summary>
		/// Olap data schema cache pool.
		/// </summary>
		private Hashtable dataSchemaCache = new Hashtable();

		/// <summary>
		/// Cell set pager object.
		/// </summary>
		private CellSetPaging cellSetPaging = new CellSetPaging();

		/// <summary>
		/// Tells whether to create template OLAP report when Control is loaded first time.
		/// </summary>
		private bool autoGenerateFirstQuery = true;

		/// <summary>
		/// ID of the DataProvider component associated with the OLAP Manager.
		/// </summary>
		private string dataProviderId = string.Empty;

		/// <summary>
		/// Indicates if the state is being restored.
		/// </summary>
		private bool isRestoringState;

		/// <summary>
		/// Indicates if the persisted data is loaded.
		/// </summary>
		private bool persistenceLoaded;

		/// <summary>
		/// Localization manager.
		/// </summary>
		private LocalizationManager localizationManager = null;

		/// <summary>
		/// Exposes olap toolbar serrings and commands.
		/// </summary>
		private OlapManagerToolbarSettings toolbarSettings;

		/// <summary>
		/// Indicates if all members should be drilled up.
		/// </summary>
		private bool shouldDrillUpAllMembers = true;

		/// <summary>
		/// Localization information for sort orders, axis types and the report name.
		/// </summary>
		private ArrayList localizationInfos = null;

		/// <summary>
		/// Executes when current OLAP report changes.
		/// </summary>
		private CurrentOlapReportChangedEventHandler currentReportChangedHandler = null;

		/// <summary>
		/// Raised before query execution
		/// </summary>
		private CurrentOlapReportUpdateEventHandler currentReportUpdateHandler = null;

		/// <summary>
		/// Executes when error is detected.
		/// </summary>
		private ErrorDetectedEventHandler errorDetectedHandler = null;

		/// <summary>
		/// Executes when data schema changes.
		/// </summary>
		private DataSchemaChangedEventHandler dataSchemaChangedHandler = null;

		/// <summary>
		/// Executes when current cube changes.
		/// </summary>
		private CurrentCubeChangedEventHandler currentCubeChangedHandler = null;

		/// <summary>
		/// Executes when the list of OLAP reports has changed.
		/// </summary>
		private OlapReportsChangedEventHandler olapReportsChangedHandler = null;

		/// <summary>
		/// Executes when cellset changes.
		/// </summary>
		private CellSetChangedEventHandler cellSetChangedHandler = null;

		/// <summary>
		/// Executes when axis dimensions change.
		/// </summary>
		private DataAxisDimensionsChangedEventHandler dataAxisDimensionsChangedHandler = null;

		/// <summary>
		/// Executes when axis dimensions change.
		/// </summary>
		private DataAxisDimensionCollectionChangingEventHandler dataAxisDimensionCollectionChangingHandler = null;

		/// <summary>
		/// Controls registered for callbacks.
		/// </summary>
		private ArrayList callbackControls = new ArrayList();

		/// <summary>
		/// Represents current state of the OLAP Manager.
		/// </summary>
		private OlapManagerState managerState;

		/// <summary>
		/// Current cube name.
		/// </summary>
		private string currentCubeName = string.Empty;

		/// <summary>
		/// Indicates if the control is being updated.
		/// </summary>
		private bool isUpdating;

		/// <summary>
		/// Callback argument.
		/// </summary>
		private string callbackArgument = string.Empty;

		/// <summary>
		/// Exception pending to be reported.
		/// </summary>
		private Exception pendingException = null;

		/// <summary>
		/// Indicates if an internal refresh is performed.
		/// </summary>
		internal bool isInternalRefresh = false;

		/// <summary>
		/// Indicates if the control is disposed.
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Contains cell set rendering resources.
		/// </summary>
		private OlapManagerStrings managerStrings = new OlapManagerStrings();

		/// <summary>
		/// Localized messages for cell set rendering.
		/// </summary>
		private MessageStrings messageStrings = new MessageStrings();

		/// <summary>
		/// Handler executed when localized strings change.
		/// </summary>
		private EventHandler localizedHandler;

		/// <summary>
		/// Cache of control entries.
		/// </summary>
		private Dictionary<string, Dictionary<string, DecimalRangeMap>> controlEntries = new Dictionary<string, Dictionary<string, DecimalRangeMap>>();

		/// <summary>
		/// Current level.
		/// </summary>
		private Level currentLevel;

		/// <summary>
		/// Hybrid dictionary.
		/// </summary>
		private HybridDictionary hybridDictionary = new HybridDictionary();

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OlapManager"/> class.
		/// </summary>
		public OlapManager()
		{
			// initialize report manager collection
			this.reportCollection = new OlapReportCollection(this);

			// set default report name for first report in the collection
			this.CurrentOlapReport.Name = LocalizableStrings.CurrentReportName;
			this.reportCollection.Add(this.CurrentOlapReport);

			this.toolbarSettings = new OlapManagerToolbarSettings(this);

			this.localizationManager = new LocalizationManager();
			this.localizationInfos = new ArrayList();

			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(MemberSortOrder), MemberSortOrder.Ascending, "g"), this.LocalizableStrings.MemberSortOrderAscending));
			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(MemberSortOrder), MemberSortOrder.Descending, "g"), this.LocalizableStrings.MemberSortOrderDescending));
			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(MemberSortOrder), MemberSortOrder.None, "g"), this.LocalizableStrings.MemberSortOrderNone));
			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(DataAxisType), DataAxisType.Categorical, "g"), this.LocalizableStrings.DataAxisTypeCategorical));
			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(DataAxisType), DataAxisType.Series, "g"), this.LocalizableStrings.DataAxisTypeSeries));
			this.localizationInfos.Add(new LocalizationInfo(Enum.Format(typeof(DataAxisType), DataAxisType.Slicer, "g"), this.LocalizableStrings.DataAxisTypeSlicer));
			this.localizationInfos.Add(new LocalizationInfo(this.LocalizableStrings.CurrentReportName, this.LocalizableStrings.CurrentReportName));
			this.localizationInfos.Sort(new ItemOrderComparer());
			this.AddLocalizedHandler(new EventHandler(OnCurrentReportNameChanged));

			this.localizationManager.RegisterLocalizableControl(this);
			cellSetPaging.PageNumberUpdated += new EventHandler(OnCellSetPageNumberUpdated);
		}

		/// <summary>
		/// Marks the cell set page as changed and drops the cached cell set.
		/// </summary>
		/// <param name="sender">Cell set paging object</param>
		/// <param name="e">Empty event args</param>
		private void OnCellSetPageNumberUpdated(object sender, EventArgs e)
		{
			this.managerState |= OlapManagerState.CellSetPageChanged;
			if (this.cellSet != null)
			{
				this.cellSet.Dispose();
				this.cellSet = null;
			}
		}

		/// <summary>
		/// Updates localized report names when strings are changed
		/// </summary>
		/// <param name="sender">OlapManager</param>
		/// <param name="e">Empty event args</param>
		private void OnCurrentReportNameChanged(object sender, EventArgs e) {

			//the only way to change name in the collection is to remove and add the object
			OlapReport report = this.reportCollection.FindByName(this.CurrentOlapReport.Name);
			if (report != null) {
				report.Name = this.LocalizableStrings.CurrentReportName;
				reportCollection.Remove(report);
				reportCollection.Add(report);
			}
			this.CurrentOlapReport.Name = this.LocalizableStrings.CurrentReportName;
		}

		/// <summary>
		/// Renames the current report; the report is put back in its place in the collection, so that
		/// the report list hears of the change.
		/// </summary>
		internal void RenameCurrentReport(string name)
		{
			OlapReport report = this.CurrentOlapReport;
			int index = this.reportCollection.IndexOf(report);
			report.Name = name;
			if (index >= 0)
			{
				this.reportCollection[index] = report;
			}
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Gets or sets OlapManager localization manager which provides methodes for control localization.
		/// </summary>
		[
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		Description("Localization manager.")
		]
		public LocalizationManager LocalizationManager
		{
			get
			{
				return this.localizationManager;
			}
			set
			{
				this.localizationManager = value;
			}
		}

		/// <summary>
		/// Gets or sets value for dimension tree page size
		/// </summary>
		[
		Category("Paging"),
		DefaultValue(0),
		Description("Gets or sets value for dimension tree page size")
		]
		public int DimensionTreePageSize
		{
			get
			{
				return this.dimensionTreePageSize;
			}
			set
			{
				this.dimensionTreePageSize = value;
			}
		}
			
		/// <summary>
		/// Gets or sets value for cellset paging object.
		/// </summary>
		[
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		Description("Gets or sets value for cellset paging object."),
		Category("Paging")
		]
		public CellSetPaging CellSetPaging
		{
			get
			{
				return cellSetPaging;
			}
			set
			{
				cellSetPaging = value;
			}
		}

		/// <summary>
		/// Gets or sets property to allow measures button to be removed from the axis.
		/// </summary>
		[
		DefaultValue(false),
		Description("Gets or sets property to allow measures button to be removed from the axis.")
		]
		public bool AllowRemoveMeasures
		{
			get
			{
				return this.allowRemoveMeasures;
			}
			set
			{
				this.allowRemoveMeasures = value;
			}
		}

		/// <summary>
		/// Gets or sets a CubeBrowserSettings object that defines the multidimensional Cube Dimension Browser settings.
		/// </summary>
		[
		DefaultValue(null),
		Description("Gets or sets a CubeBrowserSettings object that defines the multidimensional Cube Dimension Browser settings."),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.Attribute),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(NoNameExpandableObjectConverter)),
		MergableProperty(false)
		]
		public CubeBrowserSettings CubeBrowserSettings
		{
			get
			{
				return this.browserSettingsCache;
			}
			set
			{
				this.browserSettingsCache = value;
			}
		}

		/// <summary>
		/// Sets or gets OlapManager data schema cache object.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Sets or gets OlapManager data schema cache object."),
		Browsable(false),
		DefaultValue(null)
		]
		public Hashtable DataSchemaCacheObject
		{
			get
			{
				return this.dataSchemaCache;
			}
			set
			{
				if (value != null)
				{
					this.dataSchemaCache = value;
				}
			}
		}

		/// <summary>
		/// Checks if the OLAP Manager is connected to the data source.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Checks if the OLAP Manager is connected to the data source.")
		]
		public bool IsConnected
		{
			get
			{
				if (this.DataProvider == null)
				{
					return false;
				}
				return this.DataProvider.IsConnected;
			}
		}

		/// <summary>
		/// Gets the current OLAP Report.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets the current OLAP Report."),
		Browsable(false),
		DefaultValue(null)
		]
		public OlapReport CurrentOlapReport
		{
			get
			{
				return this.activeReport;
			}
		}

		/// <summary>
		/// Gets current OLAP Manager report list.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets current OLAP Manager report list."),
		Browsable(false),
		DefaultValue(null)
		]
		public OlapReportCollection OlapReports
		{
			get
			{
				return this.reportCollection;
			}
		}

		/// <summary>
		/// Gets or sets the OLAP Report used as a new report template in the OlapReportList control.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets the OLAP Report used as a new report template in the OlapReportList control."),
		Browsable(false),
		DefaultValue(null)
		]
		public OlapReport NewOlapReportTemplate
		{
			get
			{
				return this.newOlapReportTemplate;
			}
			set
			{
				this.newOlapReportTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if any empty axis descriptors should automatically be filled.
		/// </summary>
		[
		Description("Gets or sets a flag that indicates if any empty axis descriptors should automatically be filled."),
		DefaultValue(true)
		]
		public bool AutoGenerateFirstQuery
		{
			get
			{
				return autoGenerateFirstQuery;
			}
			set
			{
				autoGenerateFirstQuery = value;
			}
		}

		/// <summary>
		/// Gets or sets a DataProvider associated with the OLAP Manager.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets a DataProvider associated with the OLAP Manager."),
		Browsable(false),
		DefaultValue(null)
		]
		public IDataProvider DataProvider
		{
			get
			{
				if (activeDataProvider == null && dataProviderId != string.Empty && this.NamingContainer != null)
				{
					DataProvider = (IDataProvider)ControlHelper.FindControlValue(this.NamingContainer, dataProviderId);
				}
				return activeDataProvider;
			}
			set
			{
				this.activeDataProvider = value;
				if (this.activeDataProvider != null && this.activeDataProvider.IsConnected)
				{
					// NOTE: we should drop paging on data provider
					this.cellSetPaging.Reset();
					this.activeReport.ExpandedTuples.Clear();
					if (CanRaiseEvents())
					{
						this.ReloadDataSchema();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a ID of DataProvider component associated with the OLAP Manager.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets a ID of DataProvider component associated with the OLAP Manager."),
		TypeConverter(typeof(DataProviderNameConverter))
		]
		public string DataProviderID
		{
			get
			{
				if (dataProviderId == string.Empty && this.Site != null && this.Site.DesignMode)
				{
					return DundasResSR.NotSet;
				} 
				return dataProviderId;
			}
			set
			{
				if (this.dataProviderId != value)
				{
					DataProvider = null;
					dataProviderId = value == null ? string.Empty : value;
					if (dataProviderId != string.Empty && this.Page != null)
					{
						// create new data provider according to ID
						DataProvider = (IDataProvider)ControlHelper.FindControlValue(this.Page, dataProviderId);
					}
				}
			}
		}

		/// <summary>
		/// Set flag to hide DataProviderID property.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public bool ShouldSerializeDataProviderID()
		{
			if (this.dataProviderId.Equals(DundasResSR.NotSet))
			{
				return false;
			}
			if (this.dataProviderId.Length == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines where internal report data is saved (session state or page view state).
		/// </summary>
		[
		Browsable(false),
		Category("Behavior"),
		DefaultValue(false),
		Description("Determines where internal report data is saved (session state or page view state)."),
		ObsoleteAttribute("The property is obsolete. The page view is not supported in Framework 2.0 bacause AJAX technology."),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public bool UsePageViewState
		{
			get
			{
				if (this.ViewState["UsePageViewState"] == null)
				{
					return false;
				}
				return (bool)this.ViewState["UsePageViewState"];
			}
			set
			{
			}
		}

		/// <summary>
		/// Determines whether to include scripts which prevent Back browser navigation.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		Category("Behavior"),
		DefaultValue(PreventBackNavigation.False),
		Description("Determines whether to include scripts which prevent Back browser navigation.")
		]
		public PreventBackNavigation PreventBackNavigation
		{
			get
			{
				if (this.ViewState["PreventBackNavigation"] == null)
				{
					return PreventBackNavigation.False;
				}
				return (PreventBackNavigation)this.ViewState["PreventBackNavigation"];
			}
			set
			{
				this.ViewState["PreventBackNavigation"] = value;
			}
		}

		/// <summary>
		/// Exposes olap toolbar serrings and commands.
		/// </summary>
		[
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		Description("Exposes olap toolbar serrings and commands.")
		]
		public OlapManagerToolbarSettings ToolbarSettings
		{
			get{
				return this.toolbarSettings;
			}
		}

		/// <summary>
		/// Gets the flag that indicates if current data provider supports multiple cubes.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets the flag that indicates if current data provider supports multiple cubes.")
		]
		public virtual bool SupportsCubes
		{
			get
			{
				EnsureDataProvider(false);
				return (this.activeDataProvider == null) ? true : this.activeDataProvider.SupportsCubes;
			}
		}

		/// <summary>
		/// Gets or sets the flag that indicates if empty series or categories should be filtered out.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets the flag that indicates if empty series or categories should be filtered out."),
		DefaultValue(true)
		]
		public bool NonEmptyCellsOnly
		{
			get
			{
				return this.CurrentOlapReport.NonEmptyCellsOnly;
			}
			set
			{
				this.CurrentOlapReport.NonEmptyCellsOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the current cube name.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets the current cube name."),
		DefaultValue("")
		]
		public string CurrentCubeName
		{
			get
			{
				return this.CurrentOlapReport.CubeName;
			}
			set
			{
				if (this.CurrentOlapReport.CubeName != value)
				{
					this.CurrentOlapReport.CubeName = value;
					if (this.cellSet != null)
					{
						this.cellSet.Dispose();
					}
					this.cellSet = null;
					if (this.activeReport != null) {
						this.activeReport.ExpandedTuples.Clear();
					}
					this.CurrentOlapReport.AxisDescriptors = new Dundas.Olap.Data.AxisDescriptor[3];
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Categorical] = new AxisDescriptor();
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Series] = new AxisDescriptor();
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Slicer] = new AxisDescriptor();
					this.GenerateDefaultQuery(false);
					this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
					this.OnDataAxisDimensionsChanged(DataAxisType.Series);
					this.OnDataAxisDimensionsChanged(DataAxisType.Slicer);
					this.OnCurrentCubeChanged();
					this.OnDataSchemaChanged();
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Splits a unique name into its parts.
		/// </summary>
		/// <param name="uniqueName">Unique name to be splited to parts</param>
		/// <returns>Unique name parts</returns>
		internal static string[] SplitUniqueName(string uniqueName)
		{
			string[] parts = uniqueName.Split(new string[] { ResourceStrings.a("ᓆᒕᓄ"), ResourceStrings.a("ᓆᒕᒉᓄ") }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length > 1)
			{
				parts[0] = parts[0] + ResourceStrings.a("ᓆ");
				for (int i = 1; i < parts.Length - 1; i++)
				{
					parts[i] = ResourceStrings.a("ᓄ") + parts[i] + ResourceStrings.a("ᓆ");
				}
				parts[parts.Length - 1] = ResourceStrings.a("ᓄ") + parts[parts.Length - 1];
			}
			return parts;
		}

		/// <summary>
		/// Removes all tuples from the report.
		/// </summary>
		public void DrillUpAllMembers()
		{
			bool refreshRequired = false;

			foreach(DataAxisType DataAxis in Enum.GetValues(typeof(DataAxisType)))
			{
				if (this.DrillUpAxisMembers(DataAxis, false))
				{
					this.OnDataAxisDimensionsChanged(DataAxis);
					refreshRequired = true;
				}
			}

			if (refreshRequired)
			{
				// after resettin all member expand states reload cellset
				this.LoadData();
			}
		}

		/// <summary>
		/// Removes all tuples for specified axis from the report.
		/// </summary>
		/// <param name="axisType">Axis type for removing all tuples</param>
		public void DrillUpAllMembers(DataAxisType axisType)
		{
			this.DrillUpAxisMembers(axisType, true);
		}

		/// <summary>
		/// Removes all tuples for specified axis from the report.
		/// </summary>
		/// <param name="axisType">Axis type for removing all tuples</param>
		/// <param name="updateCellSet">True to reload the cell set when tuples were removed</param>
		/// <returns>True if some tuples were removed.</returns>
		private bool DrillUpAxisMembers(	DataAxisType axisType, bool updateCellSet )
		{
			bool refreshRequired = false;

			if( this.CurrentOlapReport.ExpandedTuples.Count > 0 && this.GetAxisDescriptor(axisType) != null )
			{
				Dundas.Olap.Data.AxisDescriptor axisDescriptor = this.CurrentOlapReport.AxisDescriptors[(int)axisType];
				foreach (Dundas.Olap.Data.DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
				{
					// NOTE: we use the for loop here, because during processing the
					// number of  members en dimension collection can be changed
					// when we use the "foreach" we have enumeration exception
					for (int i = 0; i < dimensionDescriptor.Members.Count; i++)
					{
						DimensionMemberDescriptor dimMemDescriptor = dimensionDescriptor.Members[i];
						if( dimMemDescriptor.Properties.FindByName( "TUPLE_NEW" ) != null )
						{
							for (int j = 0; j < dimensionDescriptor.ParentList.Count; j++)
							{
								string s = dimensionDescriptor.ParentList[j];
								if (s.Contains(dimMemDescriptor.MemberUniqueName))
								{
									dimensionDescriptor.ParentList.RemoveAt(j);
									break;
								}
							}

							dimensionDescriptor.ParentList.Clear();
							dimensionDescriptor.Members.RemoveAt(i);
							Member member = this.GetDataSchema().FindMemberByUniqueName(dimMemDescriptor.MemberUniqueName, false);
							Member parentMember = member.ParentMember;

							for (int index = 0; index < this.CurrentOlapReport.ExpandedTuples.Count; )
							{
								string tuple = this.CurrentOlapReport.ExpandedTuples[index] as string;
								if (tuple.EndsWith(parentMember.UniqueName))
								{
									string item = this.CurrentOlapReport.ExpandedTuples[index] as string;
									this.CurrentOlapReport.ExpandedTuples.RemoveAt(index);
									axisDescriptor.ExpandedTuples.Remove(item);
								}
								else index++;
							}
							refreshRequired = true;
							--i;
						}
					}
				}
				if (refreshRequired)
				{	
					if( updateCellSet )
					{
						this.OnDataAxisDimensionsChanged(axisType, false);
						this.ResetAxisPageIndex(axisType);
						this.LoadData();
					}
				}	
			}
			return refreshRequired;
		}

		/// <summary>
		/// Resets the page index of the specified axis.
		/// </summary>
		/// <param name="axisType">Axis type which page index is reset</param>
		private void ResetAxisPageIndex(DataAxisType axisType)
		{
			switch (axisType)
			{
				case DataAxisType.Categorical:
					this.cellSetPaging.CategoricalPageIndex = 0;
					break;
				case DataAxisType.Series:
					this.cellSetPaging.SeriesPageIndex = 0;
					break;
			}
		}

		/// <summary>
		/// Drills up specified level if it is possible.
		/// </summary>
		/// <param name="dimensionName">Dimension name which level is drilled up</param>
		/// <returns>True if level is drilled up successfully</returns>
		/// <exception cref="ArgumentException">Dimension name is not valid.</exception>
		public bool DrillUpLevel(string dimensionName)
		{
			return ChangeDrillLevel(dimensionName, true);
		}

		/// <summary>
		/// Drills down specified level if it is possible.
		/// </summary>
		/// <param name="dimensionName">Dimension name which level is drilled down</param>
		/// <returns>True if level is drilled down successfully</returns>
		/// <exception cref="ArgumentException">Dimension name is not valid.</exception>
		public bool DrillDownLevel(string dimensionName)
		{
			return ChangeDrillLevel(dimensionName, false);
		}

		/// <summary>
		/// Drills up or down specified level if it is possible.
		/// </summary>
		/// <param name="dimensionName">Dimension name which level is drilled up or down</param>
		/// <param name="up">True when dimension level is drilled up, false when dimension level is drilled down</param>
		/// <returns>True if level is drill up or down successfully</returns>
		/// <exception cref="ArgumentException">Dimension name is not valid.</exception>
		private bool ChangeDrillLevel(string dimensionName, bool up)
		{
			DimensionDescriptor dimensionDescriptor = null;
			DataAxisType axisType = DataAxisType.Categorical;
			{
#pragma warning disable 618
				axisType = DataAxisType.Categorical;
				dimensionDescriptor = CurrentOlapReport.AxisDescriptorCategorical.Dimensions.FindByName( dimensionName );
				if( dimensionDescriptor == null )
				{
					axisType = DataAxisType.Series;
					dimensionDescriptor = CurrentOlapReport.AxisDescriptorSeries.Dimensions.FindByName( dimensionName );
				}
#pragma warning restore 618

				if( dimensionDescriptor == null )
				{
					throw new ArgumentException( managerStrings.UnableToFindDimensionException1 + dimensionName +
						managerStrings.UnableToFindDimensionException2, "The supplied axis type and dimension name combination was not considered valid." );
				}
			}

			// Get the previously used level name for the dimension
			CubeDataSchema schema = this.GetDataSchema();
			Dimension dimension = null;
			dimension = schema.Dimensions.FindByUniqueName( dimensionName );
			if( dimension == null )
			{
				dimension = schema.Dimensions.FindByName( dimensionName );
			}

			if( dimension == null )
			{
				throw new ArgumentException( managerStrings.UnableToFindDimensionException1 + dimensionName +
					managerStrings.UnableToFindDimensionException2, "Unable to find dimension in the cached schema.");
			}

			string levelUniqueName = dimensionDescriptor.LevelName;
			if( levelUniqueName.Length == 0 )
			{
				levelUniqueName = dimension.GetDefaultLevel().UniqueName; 
			}

			// Find the Level object that corresponds to the level name
			Level currentLevel = null;
			Hierarchy currentHierarchy = null;
			foreach( Hierarchy hierarchy in dimension.Hierarchies )
			{
				currentLevel = hierarchy.Levels.FindByUniqueName( levelUniqueName );
				if( currentLevel != null )
				{
					currentHierarchy = hierarchy;
					break;
				}
			}

			if( currentLevel == null )
			{
				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					currentLevel = hierarchy.Levels.FindByName( levelUniqueName );
					if( currentLevel != null )
					{
						currentHierarchy = hierarchy;
						break;
					}
				}
			}

			if( currentHierarchy == null )
			{
				currentHierarchy = dimension.GetDefaultHierarchy();
			}

			// Get the next level in the list if there is one to get
			string nextLevelUniqueName = string.Empty;
			Level newLevel = null;
			// Get the Iterator in the right place
			{
				int currentLevelIndex;
				for( currentLevelIndex = 0; currentLevelIndex < currentHierarchy.Levels.Count; currentLevelIndex++ )
				{
					if( currentHierarchy.Levels[currentLevelIndex].Name == levelUniqueName ||
						currentHierarchy.Levels[currentLevelIndex].UniqueName == levelUniqueName )
					{
						if( up && currentLevelIndex > 0 )
						{
							if( currentHierarchy.Levels[currentLevelIndex-1].LevelType == LevelType.All )
							{
								break;
							}
							else
							{
								nextLevelUniqueName = currentHierarchy.Levels[currentLevelIndex-1].UniqueName;
								newLevel = currentHierarchy.Levels[currentLevelIndex-1];
							}
							break;
						}
						else if( !up && currentLevelIndex < currentHierarchy.Levels.Count - 1 )
						{
							nextLevelUniqueName = currentHierarchy.Levels[currentLevelIndex + 1].UniqueName;
							newLevel = currentHierarchy.Levels[currentLevelIndex + 1];
						}

						break;
					}
				}

				// found follow/precede level
				if( nextLevelUniqueName.Length > 0 )
				{
					List<string> oldParentList = new List<string>();
					if (dimensionDescriptor.ShowAllParentLevels)
					{
						oldParentList.AddRange(dimensionDescriptor.ParentList.ToArray());
						this.DrillPathUpdate( dimensionDescriptor, newLevel);
					}

					// The level must be set before the descriptor is applied, which loads the data.
					DimensionDescriptor oldDescriptor = dimensionDescriptor.Clone();
					dimensionDescriptor.LevelName = nextLevelUniqueName;
					dimensionDescriptor.Members.Clear();
					if( SetAxisDimensionDescriptor(axisType, dimensionDescriptor) )
					{
						this.OnDrillUpDown(new System.Web.UI.WebControls.CommandEventArgs(up ? "DrillUp" : "DrillDown", dimensionName));
						return true;
					}
					else
					{
						dimensionDescriptor.LevelName = oldDescriptor.LevelName;
						foreach (DimensionMemberDescriptor member in oldDescriptor.Members)
						{
							dimensionDescriptor.Members.Add(member);
						}
						// if new levl has not been applied then keep the old parent list
						dimensionDescriptor.ParentList.Clear();
						dimensionDescriptor.ParentList.AddRange(oldParentList.ToArray());
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Removes the tuple from the parent lists of all dimension descriptors.
		/// </summary>
		/// <param name="tuple">Tuple of dimension member which level is drilled up</param>
		private void RemoveParentFromDescriptors(Tuple tuple)
		{
			foreach( AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors )
			{
				foreach( DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions )
				{
					dimensionDescriptor.ParentList.Remove( tuple.ToUniqueString() );
				}
			}
		}

		/// <summary>
		/// Drills up specified member if it is possible.
		/// </summary>
		/// <param name="tuple">Member tuple which level is drilled up</param>
		public void DrillUpMember( Tuple tuple )
		{
			if (tuple.Members.Count > 0) {
				if (tuple.Members[tuple.Members.Count - 1].HasChildMembers && tuple.Members[tuple.Members.Count - 1].ChildMembers.Count > 0) {
					Member member = tuple.Members[tuple.Members.Count - 1];
					DimensionDescriptor dimensionDescriptor = null;
					AxisDescriptor axisDescriptor = null;
					DimensionMemberDescriptor dimensionMemberDescriptor = new DimensionMemberDescriptor(member.Name, member.UniqueName);
					{
						foreach (AxisDescriptor other in this.activeReport.AxisDescriptors) {
							foreach (DimensionDescriptor other2 in other.Dimensions)
							{
								if (other2.Members.Contains(dimensionMemberDescriptor) || other2.ParentList.Contains(member.UniqueName))
								{
									dimensionDescriptor = other2;
									axisDescriptor = other;
									break;
								}
							}
							if (dimensionDescriptor != null)
								break;
						}

						if (dimensionDescriptor != null)
						{
							Level currentLevelDefinition = null;
							currentLevelDefinition = this.ResolveLevel(dimensionDescriptor);
							if (dimensionDescriptor.Members.Count == 0 && currentLevelDefinition != null && member.LevelDepth < currentLevelDefinition.LevelDepth)
							{
								dimensionDescriptor.LevelName = member.LevelUniqueName;
								dimensionDescriptor.ParentList.Clear();
								this.AddParentsToMembers(dimensionDescriptor, currentLevelDefinition.Members.Clone(), this.GetDataSchema(), true);
								this.RemoveDimensionFromExpandedTuples(axisDescriptor, dimensionDescriptor);
								this.UpdateExpandedTuples(axisDescriptor, dimensionDescriptor);
							}
						}

						this.CollapseExpandedChildren(member.UniqueName, tuple, axisDescriptor);
						string uniqueString = tuple.ToUniqueString();
						if (this.CurrentOlapReport.ExpandedTuples.Contains(uniqueString))
							this.CurrentOlapReport.ExpandedTuples.Remove(uniqueString);

						if (axisDescriptor != null)
						{
							axisDescriptor.ExpandedTuples.Remove(uniqueString);
						}
						else
						{
							throw new ArgumentException("The axis descriptor is null for tuple: " + uniqueString);
						}

						Level levelDefinition;
						if (dimensionDescriptor != null && !string.IsNullOrEmpty(dimensionDescriptor.LevelName))
						{
							levelDefinition = this.GetDataSchema().FindLevelByUniqueName(dimensionDescriptor.LevelName);
							if (levelDefinition == null)
								levelDefinition = this.GetDataSchema().FindLevelByName(dimensionDescriptor.DimensionName, dimensionDescriptor.LevelName);
							if (levelDefinition != null && member.ParentLevel != null && levelDefinition.LevelDepth > member.ParentLevel.LevelDepth)
							{
								dimensionDescriptor.LevelName = member.ParentLevel.UniqueName;
							}
						}

						foreach (string value in this.CurrentOlapReport.ExpandedTuples) {
							if (value.EndsWith(member.UniqueName)) {
								this.LoadData();
								this.OnDrillUpDown(new System.Web.UI.WebControls.CommandEventArgs("DrillUp", uniqueString));
								return;
							}
						}

						this.ReplaceMemberWithChildren(tuple, member, true);

						dimensionDescriptor.ParentList.Remove(member.UniqueName);
						this.OnDrillUpDown(new System.Web.UI.WebControls.CommandEventArgs("DrillUp", uniqueString));
					}
				}
			}
		}

        #endregion Public Methods

		#region Properties

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool EnableViewState
		{
			get
			{
				return base.EnableViewState;
			}
			set
			{
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
			}
		}

		[
		DefaultValue(true),
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ShouldDrillUpAllMembers
		{
			get
			{
				return this.shouldDrillUpAllMembers;
			}
			set
			{
				this.shouldDrillUpAllMembers = value;
			}
		}
		#endregion Properties
    }
}
