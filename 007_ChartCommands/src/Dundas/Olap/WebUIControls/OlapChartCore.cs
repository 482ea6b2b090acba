/*
 * Plots an OLAP cell set on a chart and builds a multi-row category axis from the member
 * hierarchies. BindData or OlapDataBind passes the cell set to PopulateChartData, which clears old
 * content, keeps the user's chart type and formulas, and calls BindCellSet. BindCellSet fills
 * _emptyTuples with row tuples to skip and adds a series per usable column tuple, or one series
 * for a one-axis set, with a point per kept row tuple. ProcessAxisData then builds custom labels
 * in level rows held by _customLabelInformation and _customLabels. Pie, Doughnut, Funnel and
 * Pyramid types get an area per series through ExtendChartAreas; other types get a limited X view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;

using Dundas.Charting.WebControl;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using ChartCommands;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Dundas.Olap.WebUIControls
{

	/// <summary>
	/// WinChart Control 
	/// </summary>
	[DisplayName("OlapChart")]
	public abstract class OlapChartCore : Chart
	{
		#region Fields

		protected const string axisLabelPlusImage = "AXIS_LABEL_PLUS";
		protected const string axisLabelMinusImage = "AXIS_LABEL_MINUS";

		/// <summary>
		/// Image key set on row labels whose member has child members. EnsureImagesLoaded registers
		/// it with the bitmap from the _OFF resource, not from a resource of the same name.
		/// </summary>
		internal const string ExpandableCustomLabelImage = "CUBEBROWSER_CHART_EXPAND_DISABLED.gif";
		/// <summary>
		/// Image key for the parent-member labels that AssignImagesOnCustomLabels adds above groups
		/// of child labels.
		/// </summary>
		private const string CollapsableCustomLabelImage = "CUBEBROWSER_CHART_EXPAND_DOWN.gif";

		private Dundas.Olap.Manager.OlapManager _olapManager;
		/// <summary>
		/// True while the bound chart type is Pie, Doughnut, Funnel or Pyramid. PopulateChartData
		/// decides it from the type remembered before rebinding. It hides series from the legend,
		/// turns off KPI images and selects the per-series area layout.
		/// </summary>
		private bool _isAccumilative;
		/// <summary>
		/// Guard for EnsureInitialized. LoadTemplateFromString calls OnInitializeChart directly and
		/// does not consult it.
		/// </summary>
		private bool _chartControlInitialized;
		/// <summary>
		/// Set by ProcessAxisData before PopulateAxisCategories reads it. When false, members of
		/// the measure dimension get no label row of their own.
		/// </summary>
		private bool _isMultipleDemincions;
		/// <summary>
		/// One-shot flag read by RemoveAllStuff. When true, the X view position and size survive
		/// the next clear, and the flag is then reset to false.
		/// </summary>
		protected bool doNotResetZoom;
		/// <summary>
		/// Set at the end of PopulateChartData. BindData(false) only binds while this is false, and
		/// OnCommandFired only rebinds after it is true.
		/// </summary>
		private bool _populated;
		private MarkerStyle _errMarkerStyle = MarkerStyle.Diamond;
		private string _errStr = string.Empty;
		private System.Drawing.Color _errMarkerColor = System.Drawing.Color.Red;
		private int _errMarkerSize = 5;
		private bool _showKpiImages = true;
		private string _zoomedSeriesName = string.Empty;
		/// <summary>
		/// Semicolon-separated snapshot of the first series' label and font settings, written by
		/// SaveSeriesProperties. RestoreSeriesProperties applies it to each series that
		/// AddOlapSeries creates; while it is empty, nothing is restored.
		/// </summary>
		protected string seriesProperties = string.Empty;
		/// <summary>
		/// Limit read by UpdateViewLimits; 0 or less leaves the X view untouched.
		/// </summary>
		private int _maxNumberOfPointsInView = 16;
		/// <summary>
		/// PositionedName entries, one per level that gets a label row, named by level unique name.
		/// After PopulateAxisCategories their Position is the sorted index 0..n-1.
		/// </summary>
		private ArrayList _customLabelInformation = new ArrayList();
		/// <summary>
		/// Parallel to _customLabelInformation: entry k is an ArrayList of CustomLabel objects for
		/// the row that GetCustomLabelPosition returns as k.
		/// </summary>
		private ArrayList _customLabels = new ArrayList();
		/// <summary>
		/// Unique strings of row tuples that PopulateRestrictedMembers marks as skipped.
		/// IsTupleRestricted reads this list, so no points or labels are made for these tuples.
		/// </summary>
		private ArrayList _emptyTuples = new ArrayList();
		/// <summary>
		/// Series colors keyed by the hash code of the series name. A series that comes back under
		/// the same name after rebinding gets the same color from GetSeriesColor.
		/// </summary>
		protected Hashtable seriesColorTable = new Hashtable();
		/// <summary>
		/// Keys are series-name hash codes; a new series whose name hash is present is put on the
		/// secondary Y axis.
		/// </summary>
		protected Hashtable seriesUsingSecondaryYAxis = new Hashtable();
		private bool _enableDrillDown = true;
		/// <summary>
		/// Template text that LoadTemplateFromString uses when it is given an empty string.
		/// </summary>
		internal string fallbackTemplate = string.Empty;
		/// <summary>
		/// 0 means no limit in ExtendChartAreas; the setter rejects negatives.
		/// </summary>
		private int _maxNumberOfSeries = 4;
		/// <summary>
		/// Kept between 10 and 70 by SetLabelFontSize. It is written to each accumulative series as
		/// the RADIAL_CHART_TOP_SPACE attribute.
		/// </summary>
		private int _labelFontSize = 10;
		private BarDrawingStyle _barDrawingStyle = BarDrawingStyle.Cylinder;
		private PieDrawingStyle _pieDrawingStyle = PieDrawingStyle.Concave;
		/// <summary>
		/// Base vertical anchor offset for KPI image annotations, before the image height is added.
		/// </summary>
		private int annotationYOffset = 5;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// OlapChartCore default constructor
		/// </summary>
		public OlapChartCore()
		{
		}

		#endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the marker style for the error values.
        /// </summary>
        public MarkerStyle ErrorMarkerStyle
        {
            get { return _errMarkerStyle; }
            set { _errMarkerStyle = value; }
        }

        /// <summary>
        /// Replaces the whole point tooltip, not appending to it, on points whose cell carries an
        /// ERROR_RECORD property. The error marker style, size and color around it are applied to
        /// the same points in AddOlapSeries.
        /// </summary>
        public string ErrorTooltipText
        {
            get { return _errStr; }
            set { _errStr = value; }
        }

        public int ErrorMarkerSize
        {
            get { return _errMarkerSize; }
            set { _errMarkerSize = value; }
        }

        public System.Drawing.Color ErrorMarkerColor
        {
            get { return _errMarkerColor; }
            set { _errMarkerColor = value; }
        }

		/// <summary>
		/// When true, non-accumulative charts with an OlapManager ask OlapHelpers.GetChartKpiImage
		/// about each cell. A returned image replaces the plotted value with an annotation anchored
		/// on an empty point.
		/// </summary>
		[
			DefaultValue(true),
			Category("Appearance"),
			Description("Enables KPI images.")
		]
		public bool ShowKpiImages
		{
			get { return _showKpiImages; }
			set { _showKpiImages = value; }
		}

		/// <summary>
		/// Gets or sets the Olap Manager object.
		/// </summary>
		[
		DefaultValue(null),
		Description("Gets or sets the Olap Manager object."),
        Dundas.Charting.WebControl.Utilities.SerializationVisibilityAttribute(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)
		]
		public virtual Dundas.Olap.Manager.OlapManager OlapManager
		{
			// Supplies data, schema, report descriptors and error reporting. BindData does nothing
			// while it is null, and drill images, localized titles and tooltip captions are
			// skipped without it.
			get { return _olapManager; }
			set { _olapManager = value; }
		}

		/// <summary>
		/// Enables individual, member-based drill down on the categorical axis of the chart.
		/// </summary>
		[
		Description("Enables individual, member-based drill down on the categorical axis of the chart."),
		DefaultValue(true)
		]
		public virtual bool EnableMemberDrillDown
		{
			// When false, ProcessAxisData forces canCollapse to false, so row labels get no expand
			// or collapse images.
			set { _enableDrillDown = value; }
			get { return _enableDrillDown; }
		}

		/// <summary>
		/// Gets or sets maximum number of data points displayed in the chart view.
		/// </summary>
		[
		DefaultValue(16),
		Description("Gets or sets maximum number of data points displayed in the chart view.")
		]
		public virtual int MaxNumberOfPointsInView
		{
			// Read by UpdateViewLimits, which runs for non-accumulative types only.
			get { return _maxNumberOfPointsInView; }
			set { _maxNumberOfPointsInView = value; }
		}

		/// <summary>
		/// Gets or sets the bar/column drawing style.  Applies to bar and column chart types only.     
		/// </summary>
		[
		Category("Chart Drawing Styles"),
		Description("Gets or sets the bar/column drawing style.  Applies to bar and column chart types only."),
		DefaultValue(BarDrawingStyle.Cylinder)
		]
		public BarDrawingStyle BarDrawingStyle
		{
			// Copied into each series' BarDrawingStyle attribute by PopulateChartData, and only
			// when ChartAppearance is empty.
			set { _barDrawingStyle = value; }
			get { return _barDrawingStyle; }
		}

		/// <summary>
		/// Gets or sets the pie and doughnut drawing style.  Applies to pie and doughnut chart types only.     
		/// </summary>
		[
		DefaultValue(PieDrawingStyle.Concave),
		Description("Gets or sets the pie and doughnut drawing style.  Applies to pie and doughnut chart types only."),
		Category("Chart Drawing Styles")
		]
		public PieDrawingStyle PieDrawingStyle
		{
			// Written together with BarDrawingStyle to the same series, under the same
			// empty-ChartAppearance condition.
			set { _pieDrawingStyle = value; }
			get { return _pieDrawingStyle; }
		}
		/// <summary>
		/// Gets or sets the maximum number of series that can be drawn on the chart.  Applies to Accumulative chart types (Pie, Doughnut, Funnel and Pyramid) only.     
		/// </summary>
		[
		DefaultValue(4),
		Description("Gets or sets the maximum number of series that can be drawn on the chart.  Applies to Accumulative chart types (Pie, Doughnut, Funnel and Pyramid) only."),
		Category("Accumulative")
		]
		public int MaxNumberOfSeries
		{
			set
			{
				// Negatives throw. Zero is accepted and makes ExtendChartAreas give every series
				// its own area, with no '...' title.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("Value must be greater than zero");
				}
				else
				{
					_maxNumberOfSeries = value;
				}

			}
			get { return _maxNumberOfSeries; }
		}

		internal int GetLabelFontSize()
		{
			return _labelFontSize;
		}

		internal void SetLabelFontSize(int value)
		{
			// Values outside 10 to 70 throw ArgumentOutOfRangeException; an accepted value feeds
			// RADIAL_CHART_TOP_SPACE in ExtendChartAreas.
			if (value>70 || value<10) throw new ArgumentOutOfRangeException("MaxNumberOfAccumulative should be between 10 and 70!");
			_labelFontSize=value;
		}
		#endregion Properties

		#region Public Methods
	
	
		/// <summary>
		/// Loads the named GIF as a manifest resource scoped to this type's namespace and registers
		/// it in the chart's Images under the same name. A missing resource makes the Bitmap
		/// constructor throw.
		/// </summary>
		private void AddImage(string imageName)
		{
			Images.Add(imageName, new Bitmap(typeof(OlapChartCore), imageName));
		}

		/// <summary>
		/// Registers the drill, drill-up and expand images that EnsureImagesLoaded does not add
		/// itself.
		/// </summary>
		private void InitializeResources()
		{
			this.AddImage("CUBEBROWSER_RESTRICT_COLLAPSE_MINUS.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_COLLAPSE_DISABLED.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_COLLAPSE_PLUS.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_DRILLDOWN_MINUS.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_DRILLDOWN_DISABLED.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_DRILLDOWN_PLUS.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_DRILLUP_UP.gif");
			this.AddImage("CUBEBROWSER_RESTRICT_DRILLUP_DISABLED.gif");
			this.AddImage("CUBEBROWSER_CHART_DRILLDOWN_UP.gif");
			this.AddImage("CUBEBROWSER_CHART_DRILLDOWN_DISABLED.gif");
			this.AddImage("CUBEBROWSER_CHART_DRILLDOWN_DOWN.gif");
			this.AddImage("CUBEBROWSER_CHART_EXPAND_UP.gif");
		}

		internal void EnsureImagesLoaded()
		{
			// The expand-disabled key acts as the marker for the whole set. When it is present
			// everything was registered earlier, so no image is added twice.
			if (this.Images.GetIndex("CUBEBROWSER_CHART_EXPAND_DISABLED.gif") == -1)
			{
				// The key uses the _DISABLED name while the bitmap comes from the _OFF resource,
				// so labels that reference ExpandableCustomLabelImage show that picture.
				this.Images.Add("CUBEBROWSER_CHART_EXPAND_DISABLED.gif", new Bitmap(typeof(OlapChartCore), "CUBEBROWSER_CHART_EXPAND_OFF.gif"));
				this.Images.Add("CUBEBROWSER_CHART_EXPAND_DOWN.gif", new Bitmap(typeof(OlapChartCore), "CUBEBROWSER_CHART_EXPAND_DOWN.gif"));

				InitializeResources();
			}
		}

		/// <summary>
		/// Prepares the chart: ensures a first area exists, registers images, styles the axes on
		/// full page requests, and creates the hidden DATA_TITLE and NO_DATA titles if they are
		/// missing. It runs once through EnsureInitialized and again after each template load.
		/// RemoveAllStuff and ProcessAxisData index ChartAreas[0], which this step guarantees.
		/// </summary>
		protected virtual void OnInitializeChart()
		{
			// create one chart area only
			if (this.ChartAreas.Count == 0)
			{
				this.ChartAreas.Add("CHART_AREA");
			}

			this.EnsureImagesLoaded();

			// Axis styling runs only on a normal page request. It is skipped during callbacks and
			// when there is no Page, so callback renders keep the axis state the chart already
			// carries.
			if (this.Page != null && !this.Page.IsCallback)
			{
				// set LabelsAutoFitStyle
				foreach (Axis axis in this.ChartAreas[0].Axes)
				{
					// Auto-fit may shrink fonts, rotate labels in 90 degree steps and wrap words.
					// PopulateChartData later toggles the WordWrap bit depending on how many
					// labels exist.
					axis.LabelsAutoFitStyle = LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.LabelsAngleStep90 | LabelsAutoFitStyle.WordWrap;
				}

				this.ChartAreas[0].AxisX.MajorTickMark.Enabled = false;

				// Enable minor tick marks to show small tick marks between categorical bars
				this.ChartAreas[0].AxisX.MinorTickMark.Enabled = true;
				this.ChartAreas[0].AxisX.MinorTickMark.LineColor = Color.Transparent;
				// Floor for the DecreaseFont auto-fit, so dense category labels stop shrinking at
				// 7 points.
				this.ChartAreas[0].AxisX.LabelsAutoFitMinFontSize = 7;

				this.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

				// Small scroll buttons for the X scrollbar used when UpdateViewLimits narrows the
				// view.
				this.ChartAreas[0].AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
				this.ChartAreas[0].AxisX.ScrollBar.BackColor = SystemColors.Control;
			}

			// DATA_TITLE is created once, empty and hidden; UpdateDataTitle fills and shows it.
			int titleIndex = this.Titles.IndexOf("DATA_TITLE");
			if (titleIndex < 0)
			{
				Title dataTitle = this.Titles.Add("");
				dataTitle.Name = "DATA_TITLE";
				dataTitle.Font = new Font(dataTitle.Font.FontFamily, 12, System.Drawing.FontStyle.Regular);
				dataTitle.Visible = false;
			}

			int noDataTitleIndex = this.Titles.IndexOf("NO_DATA");
			if (noDataTitleIndex < 0)
			{
				Title noDataTitle;
				// The NO_DATA text comes from localized strings when a manager is set. Otherwise a
				// fixed literal is used until HideNoDataTitle rewrites it.
				if (this.OlapManager != null)
				{
					noDataTitle = this.Titles.Add(this.OlapManager.LocalizableStrings.NoDataChartTitle);
				}
				else
				{
					noDataTitle = this.Titles.Add("نما منطقة هنهذ ا צרבא ךהיך צ סעןדד  סןקצא");
				}
				noDataTitle.Name = "NO_DATA";
				noDataTitle.Docking = Docking.Top;
				// Docked inside the first chart area, so the message overlays the empty plot.
				noDataTitle.DockToChartArea = this.ChartAreas[0].Name;
				noDataTitle.DockInsideChartArea = true;
				noDataTitle.Visible = false;
			}
		}

		/// <summary>
		/// Initializes the chart once.
		/// </summary>
		internal void EnsureInitialized()
		{
			// The flag is set before OnInitializeChart runs, so a re-entrant call from an override
			// does not initialize twice.
			if (!this._chartControlInitialized)
			{
				_chartControlInitialized = true;
				OnInitializeChart();
			}
		}

		/// <summary>
		/// Builds the X-axis custom labels for one cell-set axis. Each kept tuple at position s
		/// yields one label per member prefix, spanning s to s+1; AddCustomLabel then shifts these
		/// to s+0.5..s+1.5. Positions count kept tuples only, the same way the points are added.
		/// Example: tuple (A, Q1) at s=0 gives label A on A's level row and label Q1 on Q1's row,
		/// both 0.5..1.5. Merging, parent labels and images follow, then the rows are copied onto
		/// the axis.
		/// </summary>
		private void ProcessAxisData(CellSet cellSet, int axisIndex)
		{
			if (axisIndex >= 0)
			{
				// GetUsedDimensions counts distinct measure members. Example: tuples (Sales) and
				// (Cost) give 2, so measures get their own row. Tuples (A, Sales) and (B, Sales)
				// give 1, and the first tuple has two members, so the flag stays false and Sales
				// gets no row.
				int usedDimensions = this.GetUsedDimensions(cellSet.Axes[axisIndex].TupleSet);
				_isMultipleDemincions = usedDimensions > 1;

				if (usedDimensions == 1 && cellSet.Axes[axisIndex].TupleSet.Count > 0 && cellSet.Axes[axisIndex].TupleSet[0].Members.Count == 1)
				{
					_isMultipleDemincions = true;
				}

				PopulateAxisCategories(cellSet.Axes[axisIndex].TupleSet);
				// Drill images are offered only when the manager allows member drill-down and
				// EnableMemberDrillDown is on.
				bool canCollapse = this.OlapManager != null && this.OlapManager.CanDrillDownMembers();
                if (!this.EnableMemberDrillDown)
                {
                    canCollapse = false;
                }

				int seriesIndex = 0;
				
				foreach (Tuple tuple in cellSet.Axes[axisIndex].TupleSet)
				{
					if (!IsTupleRestricted(tuple))
					{
						foreach (Member member in tuple.Members)
						{
							// labelTuple is the prefix of the tuple up to and including the
							// current member, so outer members keep their context in the label's
							// Tag.
							Tuple labelTuple = new Tuple();
							foreach (Member tupleMember in tuple.Members)
							{
								labelTuple.Members.Add(tupleMember);
								if (tupleMember == member)
								{
									break;
								}
							}
                            AddCustomLabel(seriesIndex, seriesIndex + 1,
										   labelTuple, String.Empty, true, canCollapse);
						}
						// Incremented for kept tuples only, which matches the point index
						// AddOlapSeries produces.
						seriesIndex++;
					}
				}
				
				// Merges neighbouring equal labels in each row. For example, A at 0.5..1.5 and A
				// at 1.5..2.5 become one A at 0.5..2.5.
				RemoveExtraCustomLabels();

				// Adds parent-member labels over groups of children. This step needs the sorted,
				// merged rows from the previous step.
				AssignImagesOnCustomLabels(canCollapse);

                if (canCollapse)
                {
                    // Strips images from rows whose dimension has no descriptor in the current
                    // report.
                    UpdateChartAxisXCategories();
                }

				// Rows are copied in position order, and copying stops once 10 non-empty rows have
				// been added; empty rows do not count toward that limit.
				int visibleRows = 0;
				this.ChartAreas[0].AxisX.CustomLabels.Clear();
				for (int customLabelIndex = 0; customLabelIndex < _customLabels.Count && visibleRows < 10; customLabelIndex++)
				{
					ArrayList customLabels = (ArrayList)_customLabels[customLabelIndex];
					if (customLabels.Count > 0)
					{
						visibleRows++;
					}
					foreach (CustomLabel customLabel in customLabels)
					{
						this.ChartAreas[0].AxisX.CustomLabels.Add(customLabel);

						// Hook for subclasses, called after each label is placed on the axis.
						this.CustomizeCustomLabel(customLabel);
					}
				} 
			}
		}
		/// <summary>
		/// For each label row, takes the last member of the first label's tuple and finds that
		/// member's dimension. It then searches the report's axis descriptors for one naming that
		/// dimension by name or unique name, and, when several hierarchies of one dimension are
		/// allowed, for the same hierarchy. When none matches, every label in the row loses its
		/// image.
		/// </summary>
		private void UpdateChartAxisXCategories()
		{
			for (int i=0; i<_customLabels.Count; i++)
			{
				ArrayList customLabels = (ArrayList)_customLabels[i];
				if (customLabels.Count > 0 && customLabels[0] is CustomLabel)
				{
					CustomLabel firstCustomLabel = (CustomLabel)customLabels[0];
					if (firstCustomLabel.Tag is Tuple)
					{						
						if (((Tuple)firstCustomLabel.Tag).Members.Count > 0)
						{
							Member firstMember = ((Tuple)firstCustomLabel.Tag).Members[((Tuple)firstCustomLabel.Tag).Members.Count - 1];
							if (this.OlapManager != null && firstMember.ParentLevel != null && firstMember.ParentLevel.ParentHierarchy != null && firstMember.ParentLevel.ParentHierarchy.ParentDimension != null)
							{
								Dimension dimension = firstMember.ParentLevel.ParentHierarchy.ParentDimension;
								// try to find matching XML dimension descriptor
								DimensionDescriptor dimensionDescriptor = null;
								foreach (AxisDescriptor axis in this.OlapManager.CurrentOlapReport.AxisDescriptors)
								{
									foreach (DimensionDescriptor dd in axis.Dimensions)
									{
										if (dd.DimensionName == dimension.Name || dd.DimensionName == dimension.UniqueName)
										{
                                            // A descriptor for another hierarchy of the same
                                            // dimension is skipped. A hierarchy that cannot be
                                            // resolved on either side does not block the match.
                                            if (this.OlapManager.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
											{
												Hierarchy ddHier = this.GetHierarchyFromDimensionDescriptor(dd);
												Hierarchy memberHier = null;
												if (firstMember.ParentLevel != null)
												{
													memberHier = firstMember.ParentLevel.ParentHierarchy;
												}
												if (ddHier != null && memberHier != null && ddHier.UniqueName != memberHier.UniqueName)
												{
													continue;
												}
											}
											dimensionDescriptor = dd;
											break;
										}
									}
								}
								if (dimensionDescriptor == null)
								{
									// remove all images 
									foreach (CustomLabel customLabel in customLabels)
									{
										customLabel.Image = string.Empty;
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Does any customizations after CustomLabel has been created.
		/// </summary>
		protected virtual void CustomizeCustomLabel(CustomLabel customLabel)
		{
		}

		/// <summary>
		/// Builds parent labels. It runs only when there are more label rows than row-axis
		/// dimension descriptors, that is, when some dimension shows more than one level. In each
		/// row, consecutive labels whose members share a parent and whose tuples are category
		/// compatible form a group. Each group yields a label for the parent member in the parent's
		/// level row, spanning the group's smallest From to its largest To, with the collapse
		/// image. Example: Q1 at 0.5..1.5 and Q2 at 1.5..2.5 under 2023 yield 2023 at 0.5..2.5.
		/// </summary>
		private void AssignImagesOnCustomLabels(bool canDrillDown)
		{
			if (this.OlapManager == null)
			{
				return;
			}
            AxisDescriptor rowAxisDescriptor = this.OlapManager.GetAxisDescriptor(DataAxisType.Row);
		
			if (rowAxisDescriptor != null && _customLabelInformation.Count > rowAxisDescriptor.Dimensions.Count)
			{
				bool foundCollapsableCustomLabel = false;
				for (int customLabelIndex = 0; customLabelIndex < _customLabels.Count; customLabelIndex++)
				{
					CustomLabel previousTopLevelCustomLabel = null;
					double fromValue = double.NaN;
					double toValue = double.NaN;
					Member previousTopLevelMember = null;

					ArrayList customLabels = (ArrayList)_customLabels[customLabelIndex];
					foreach (CustomLabel customLabel in customLabels)
					{
                        Tuple customLabelTuple = customLabel.Tag as Tuple;
						Member actualMember = this.GetLastMemberFromTuple(customLabelTuple);
						if (actualMember != null)
						{
							Member parentMember = null;
							// Reading ParentMember can throw at a root member. The error is
							// reported and parentMember stays null, which closes any open group.
							try
							{
								parentMember = actualMember.ParentMember;
							}
							catch (Exception ex)	// This typically throws an exception when a root member is found, because there are no more parent members above those.
							{
								this.OlapManager.OnErrorDetected(ex);
							}
							// A null group parent, at the start of a row or after a label without
							// a parent, starts a new group with this label's range.
							if (previousTopLevelMember == null)
							{
								previousTopLevelMember = parentMember;
								previousTopLevelCustomLabel = customLabel;
								fromValue = customLabel.From;
								toValue = customLabel.To;
							}
                            // incompatible member
							else if (parentMember == null || previousTopLevelMember.UniqueName != parentMember.UniqueName || !this.IsCustomLabelCategoryCompatible(customLabel, previousTopLevelCustomLabel))
							{
                                // set collapsed image
								AddCustomLabel(fromValue,
                                               toValue,							    
									           GetTupleWithLastMemberReplaced(
													previousTopLevelCustomLabel.Tag as Tuple,
													previousTopLevelMember
											   ),
											   CollapsableCustomLabelImage, 
									           false,
									           canDrillDown
										);
								// The finished group's parent label was added just above with
								// drawMarkers false, because From and To already carry the 0.5
								// shift. The current label then opens the next group.
								foundCollapsableCustomLabel = true;

								previousTopLevelMember = parentMember;
								previousTopLevelCustomLabel = customLabel;
								fromValue = customLabel.From;
								toValue = customLabel.To;
							}
                                // compatible members, replace custom label with a higher member and extend the custom label borders.
							else if (previousTopLevelMember.UniqueName == parentMember.UniqueName)
							{
								previousTopLevelCustomLabel = customLabel;
								// Widening keeps the group covering every child even when the sort
								// placed a narrower label later.
								fromValue = Math.Min(fromValue, customLabel.From);
								toValue = Math.Max(toValue, customLabel.To);
							}
						}
					}
					// Flushes the group still open at the end of the row.
					if (previousTopLevelCustomLabel != null && previousTopLevelMember != null)
					{
						AddCustomLabel(fromValue,
									   toValue,									   
							GetTupleWithLastMemberReplaced(
							previousTopLevelCustomLabel.Tag as Tuple,
										previousTopLevelMember
							),
							CollapsableCustomLabelImage, 
							false,
							canDrillDown
							);
						foundCollapsableCustomLabel = true;

						previousTopLevelCustomLabel = null;
						previousTopLevelMember = null;
					}
				}
				// The new parent labels can duplicate labels already created from tuple prefixes,
				// so the rows are merged again.
				if (foundCollapsableCustomLabel)
				{
					RemoveExtraCustomLabels();
				}
			}
		}

		/// <summary>
		/// Copies the tuple and swaps its last member; for example, (A, Q1) with 2023 gives (A,
		/// 2023). Returns null for a null or empty tuple, in which case AddCustomLabel adds
		/// nothing.
		/// </summary>
		private Tuple GetTupleWithLastMemberReplaced(Tuple tuple, Member newMember)
		{
            if (tuple != null && tuple.Members.Count > 0)
			{
				Tuple newTag = new Tuple();
				foreach (Member member in tuple.Members)
				{
					newTag.Members.Add(member);
				}
				newTag.Members[newTag.Members.Count - 1] = newMember;
				return newTag;
			}
			return null;
		}
		/// <summary>
		/// Returns null for a null or empty tuple; callers treat null as no member.
		/// </summary>
		private Member GetLastMemberFromTuple(Tuple tuple)
		{
            if (tuple != null && tuple.Members.Count > 0)
			{
				return tuple.Members[tuple.Members.Count - 1];
			}
			return null;
		}

        /// <summary>
        /// Returns the shortest prefix of the tuple whose unique string is in the report's
        /// ExpandedTuples. For (2023, Q1) it tries (2023), then (2023, Q1). Returns null when
        /// nothing matches or there is no manager.
        /// </summary>
        private Tuple GetRestrictedTuple(Tuple tuple)
		{
			if (this.OlapManager == null)
            {
                return null;
            }	
			Tuple returnTuple = new Tuple();
			foreach (Member member in tuple.Members)
			{
				returnTuple.Members.Add(member);
                string uniqueString = returnTuple.ToUniqueString();
                if (this.OlapManager.CurrentOlapReport.ExpandedTuples.Contains(uniqueString))
				{
					return returnTuple;
				}
			}
			return null;
		}

		/// <summary>
		/// Invisible tuples are always skipped. Other tuples are skipped when
		/// PopulateRestrictedMembers listed them for the current cell set, so that method must run
		/// first.
		/// </summary>
		private bool IsTupleRestricted(Tuple tuple)
		{
			if (!tuple.Visible)
            {
                return true;
            }
			return this._emptyTuples.Contains(tuple.ToUniqueString());
		}

		/// <summary>
		/// Sorts each row with CustomLabelComparer. The merge pass compares only neighbours, so it
		/// relies on this ordering.
		/// </summary>
		private void SortCustomLabels()
		{
			for (int customLabelIndex = 0; customLabelIndex < _customLabels.Count; customLabelIndex++)
			{
				ArrayList customLabels = (ArrayList)_customLabels[customLabelIndex];
				customLabels.Sort(new CustomLabelComparer());
			}
		}

		/// <summary>
		/// Merges labels within each row. A label that matches the label before it in text,
		/// last-member unique name and category compatibility is removed, and its range is folded
		/// into that earlier label. i is stepped back so the next label is compared with the
		/// widened one.
		/// </summary>
		private void RemoveExtraCustomLabels()
		{
			this.SortCustomLabels();
			for (int customLabelIndex = _customLabels.Count - 1; customLabelIndex >= 0; customLabelIndex--)
			{
				CustomLabel lastCustomLabel = null;
				ArrayList customLabels = (ArrayList)_customLabels[customLabelIndex];
               
				for (int i = 0; i < customLabels.Count; i++)
				{
					CustomLabel customLabel = (CustomLabel)customLabels[i];							

                    // look for equal ones by the text
					if (lastCustomLabel != null && lastCustomLabel.Text == customLabel.Text)
					{
						Member lastMember = this.GetLastMemberFromTuple(lastCustomLabel.Tag as Tuple);
						Member customLabelMember = this.GetLastMemberFromTuple(customLabel.Tag as Tuple);
						if (lastMember != null && customLabelMember != null && lastMember.UniqueName == customLabelMember.UniqueName)
						{													
							if (IsCustomLabelCategoryCompatible(lastCustomLabel, customLabel))
							{														
								lastCustomLabel.From = Math.Min(lastCustomLabel.From, customLabel.From);
								lastCustomLabel.To = Math.Max(lastCustomLabel.To, customLabel.To);									
								customLabels.RemoveAt(i);
								i--;									
							}
							else
							{
								// Same member but a different outer context, so this label becomes
								// the new comparison base.
								lastCustomLabel = customLabel;							
							}
						}
						else
						{
							lastCustomLabel = customLabel;
						}
					}
					else
					{ 
						lastCustomLabel = customLabel;
					}						
				}
			}
		}

		/// <summary>
		/// Compares the tuples stored in the labels' Tag.
		/// </summary>
		private bool IsCustomLabelCategoryCompatible(CustomLabel customLabel1, CustomLabel customLabel2)
		{
			Tuple customLabel1Tuple = customLabel1.Tag as Tuple;
			Tuple customLabel2Tuple = customLabel2.Tag as Tuple;
			return this.IsTupleCategoryCompatible(customLabel1Tuple, customLabel2Tuple);
		}

		/// <summary>
		/// Compatible means equal member counts and matching unique names for every member except
		/// the last. Example: (A, Q1) and (A, Q2) are compatible, while (A, Q1) and (B, Q1) are
		/// not. Tuples of different lengths are never compatible.
		/// </summary>
		private bool IsTupleCategoryCompatible(Tuple tuple1, Tuple tuple2)
		{
			if (tuple1.Members.Count == tuple2.Members.Count)
			{
				for (int i = 0; i < (tuple1.Members.Count - 1); i++)
				{
					if (tuple1.Members[i].UniqueName != tuple2.Members[i].UniqueName)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Maps a member's level to its label row by inverting the sorted position: with 3 entries,
		/// position 0 becomes row 2 and position 2 becomes row 0. Returns -1 when the level has no
		/// entry, and AddCustomLabel then drops the label.
		/// </summary>
		private int GetCustomLabelPosition(Member member)
		{
			if (member == null)
			{
				this.OlapManager.OnErrorDetected(new NullReferenceException("E ךהךתצ   ךהיך ?ל סןקצא"));
			}
			foreach (PositionedName customLabelInformation in this._customLabelInformation)
			{
				if (customLabelInformation.Name == member.LevelUniqueName)
				{
					return this._customLabelInformation.Count - customLabelInformation.Position - 1;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Decides which levels get label rows. Each member of a kept tuple whose level is new
		/// contributes an entry positioned at its dimension's offset plus its level depth. Offsets
		/// are assigned per dimension, or per dimension and hierarchy, in order of first
		/// appearance: 100, 200, 300. Ancestor levels are added while walking up the parents.
		/// Finally the entries are sorted, renumbered 0..n-1 and given one empty label list each,
		/// and the count is returned.
		/// </summary>
		private int PopulateAxisCategories(TupleCollection axisTupleSet)
		{
			Hashtable dimensionOffsetTable = new Hashtable();
			int nextOffsetIndex = 100;
            _customLabelInformation.Clear();
			if (this.OlapManager != null)
			{
				CubeDataSchema dataSchema = this.OlapManager.GetDataSchema();
				foreach (Tuple tuple in axisTupleSet)
				{
					if (!IsTupleRestricted(tuple))
					{
						foreach (Member member in tuple.Members)
						{	
	                        PositionedName customLabelInformation = new PositionedName(member.LevelUniqueName, 0);
							if (!this._customLabelInformation.Contains(customLabelInformation))
							{
								// The level is looked up in the schema and attached to the member
								// when the member has none, so later ParentLevel checks work.
								Level actualLevel = dataSchema.FindLevelByUniqueName(member.LevelUniqueName, true);
								if (member.ParentLevel == null)
                                {
                                    member.ParentLevel = actualLevel;
                                }

								if (actualLevel != null && actualLevel.ParentHierarchy != null && actualLevel.ParentHierarchy.ParentDimension != null)
								{
									Dimension memberDimension = actualLevel.ParentHierarchy.ParentDimension;			

                                    // Equivalent to skipping measure members only while
                                    // _isMultipleDemincions is false.
                                    if ((!this._isMultipleDemincions && memberDimension.DimensionType != DimensionType.Measure) || this._isMultipleDemincions)
									{
										// get the offset index
										string dimensionUniqueName = memberDimension.UniqueName;
                                        if (this.OlapManager.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
										{
											Hierarchy memberHierarchy = null;
											if (member.ParentLevel != null)
											{
												memberHierarchy = member.ParentLevel.ParentHierarchy;
											}
											// With several hierarchies per dimension allowed, each
											// hierarchy gets its own offset block.
											dimensionUniqueName = dimensionUniqueName + "_" + memberHierarchy.UniqueName;
										}
										int offsetIndex = 0;
										if (dimensionOffsetTable.ContainsKey(dimensionUniqueName))
                                        {
                                            offsetIndex = (int)dimensionOffsetTable[dimensionUniqueName];
                                        }
                                        else
										{
											offsetIndex = nextOffsetIndex;
											nextOffsetIndex += 100;
											dimensionOffsetTable[dimensionUniqueName] = offsetIndex;
										}

										// Example: Time, seen first, gets offset 100. A Month
										// member at depth 3 sits at 103, and its Quarter and Year
										// ancestors at 102 and 101. Blocks stay apart while depths
										// are below 100.
										customLabelInformation.Position = offsetIndex + (int)(member.LevelDepth);
										this._customLabelInformation.Add(customLabelInformation);
										bool finished = false;
										string topLevelCategory = string.Empty;
                                        AxisDescriptor rowAxisDescriptor = this.OlapManager.GetAxisDescriptor(DataAxisType.Row);
										if (rowAxisDescriptor != null)
										{
											foreach (DimensionDescriptor dimensionDescriptor in rowAxisDescriptor.Dimensions)
											{
												if (dimensionDescriptor.DimensionName == memberDimension.Name || dimensionDescriptor.DimensionName == memberDimension.UniqueName)
												{
													if (this.OlapManager.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
													{
														Hierarchy ddHier = this.GetHierarchyFromDimensionDescriptor(dimensionDescriptor);
														Hierarchy memberHier = null;
														if (member.ParentLevel != null)
														{
															memberHier = member.ParentLevel.ParentHierarchy;
														}
														if (ddHier != null && memberHier != null && ddHier.UniqueName != memberHier.UniqueName)
														{
															continue;
														}
													}
													// With ShowAllParentLevels off, the descriptor's
													// LevelName is the highest level shown, and a member
													// already on that level adds no ancestors.
													if (dimensionDescriptor.ShowAllParentLevels == false)
													{
                                                        topLevelCategory = dimensionDescriptor.LevelName;
                                                        if (member.ParentLevel != null && topLevelCategory.Length > 0 && (member.ParentLevel.Name == topLevelCategory || member.ParentLevel.UniqueName == topLevelCategory)) 
														{
															finished = true;
														}
													}
												}
											}
										}
										Member parentMember = null;
										try
										{
											parentMember = member.ParentMember;
										}
										catch (Exception ex)
										{
											parentMember = null;
											this.OlapManager.OnErrorDetected(ex);
										}
										// go through the parents until we find the root one or until we find the level parent level
										while (parentMember != null && !finished)
										{	
											// check if we have the level assigned 
											if (parentMember.ParentLevel == null && parentMember.LevelUniqueName.Length > 0)
											{
												parentMember.ParentLevel = dataSchema.FindLevelByUniqueName(parentMember.LevelUniqueName);
											}
											// Top-level members get no row unless their level
											// could not be resolved.
											if (parentMember.ParentLevel == null || !parentMember.IsTopLevelMember)
											{
												PositionedName parentCustomLabelInformation = new PositionedName(parentMember.LevelUniqueName, 0);
												parentCustomLabelInformation.Position = offsetIndex + (int)(parentMember.LevelDepth);
												this._customLabelInformation.Add(parentCustomLabelInformation);
											}
											// The walk stops after the named top level has been
											// added.
											if (parentMember.ParentLevel != null && topLevelCategory.Length > 0)
											{
                                                if (parentMember.ParentLevel.Name == topLevelCategory || parentMember.ParentLevel.UniqueName == topLevelCategory) 
												{
													finished = true;
												}
											}
											try
											{
												parentMember = parentMember.ParentMember;
											}
											catch(Exception ex)	// This typically throws an exception when a root member is found, because there are no more parent members above those.
											{	
												this.OlapManager.OnErrorDetected(ex);
												parentMember = null;
											}
										}
									}
								}
								else
								{								
									this.OlapManager.OnErrorDetected(new NullReferenceException("E ךהךתצ   ךהיך ?ל סןקצא ?לא אלוףאין ל סןקאד ל ךהמ םטב ךהסן סןקצא"));
								}
							}							
						}		
					}
				}
			}
			// The sort order comes from PositionedName; afterwards Position is overwritten with
			// the list index.
			this._customLabelInformation.Sort();

			_customLabels.Clear();
			int currentOffset = 0;
			foreach (PositionedName customLabelInformation in this._customLabelInformation)
			{
				customLabelInformation.Position = currentOffset++;
				_customLabels.Add(new ArrayList());
			}
			return this._customLabelInformation.Count;
		}

		/// <summary>
		/// Counts distinct measure members, by unique name, among kept tuples. A member's dimension
		/// is resolved through the schema when the member has none. Non-measure members are
		/// ignored, so a row axis with no measures gives 0.
		/// </summary>
		private int GetUsedDimensions(TupleCollection axisTupleSet)
		{
			ArrayList usedDimensions = new ArrayList();
			foreach (Tuple tuple in axisTupleSet)
			{                                
				if (!IsTupleRestricted(tuple))
				{
					foreach (Member member in tuple.Members)
					{
                        Dimension memberDimension = member.GetDimension();
                        if (memberDimension == null && this.OlapManager != null && member.LevelUniqueName.Length > 0)
                        {
                            CubeDataSchema cubeDataSchema = (CubeDataSchema)this.OlapManager.GetDataSchema();
                            Level memberLevel = cubeDataSchema.FindLevelByUniqueName(member.LevelUniqueName);
                            if (memberLevel != null && memberLevel.ParentHierarchy != null && memberLevel.ParentHierarchy.ParentDimension != null)
                            {
                                memberDimension = memberLevel.ParentHierarchy.ParentDimension;
                            }
                        }
                        if (memberDimension != null && memberDimension.DimensionType == DimensionType.Measure && !usedDimensions.Contains(member.UniqueName))
						{
							usedDimensions.Add(member.UniqueName);
						} 
					}
				}
			}
			return usedDimensions.Count;
		}

		/// <summary>
		/// Creates a boxed label for the tuple's last member in that member's level row, with the
		/// tuple as Tag. drawMarkers shifts both ends by 0.5, so a label for index s covers the
		/// indexed point at s+1, as GetDataPointCategoricalTuple expects. With drawImages, an
		/// explicit image wins; otherwise members with children get the expand image. Labels for
		/// members whose level has no row are dropped.
		/// </summary>
		private void AddCustomLabel(double from, double to, Tuple tuple, string image, bool drawMarkers, bool drawImages)
        {
            if (tuple != null && tuple.Members.Count > 0)
			{
				Member member = tuple.Members[tuple.Members.Count - 1];
				int position = this.GetCustomLabelPosition(member);
				if (position >= 0)
				{
					CustomLabel cl = new CustomLabel(from, to, member.Caption, position, LabelMark.Box);
					cl.Tag = tuple;
					if (drawMarkers)
					{
						cl.From += 0.5;
						cl.To += 0.5;
					}
					if (drawImages)
					{
						if (image.Length > 0)
						{
							cl.Image = image;
						} 
						else if (member.HasChildMembers)
						{
							cl.Image = this.GetCollapsableCustomLabelImage(member);
						}
						// Red pixels of the label image are drawn transparent.
						cl.ImageTranspColor = System.Drawing.Color.Red;
					}						
					((ArrayList)_customLabels[position]).Add(cl);					
				}
			}
		}

		/// <summary>
		/// Any non-null member gets the expandable image; a null member gets an empty name.
		/// </summary>
		private string GetCollapsableCustomLabelImage(Member member)
		{
			string returnImageName = string.Empty;
			if (member != null)
			{
				returnImageName = OlapChartCore.ExpandableCustomLabelImage;
			}
			return returnImageName;
		}

		/// <summary>
		/// Sets NO_DATA visibility to the argument, so true shows the message. It also refreshes
		/// the text from localized strings when a manager exists.
		/// </summary>
		private void HideNoDataTitle(bool visible)
		{
			if (this.Titles.IndexOf("NO_DATA") >= 0)
			{
                this.Titles["NO_DATA"].Visible = visible;
				if (this.OlapManager != null)
				{
                    this.Titles["NO_DATA"].Text = this.OlapManager.LocalizableStrings.NoDataChartTitle;
				}
			}
		}

        /// <summary>
        /// Titles longer than 200 characters are cut to 200 plus '...'. An empty title, including
        /// the case with no manager, hides DATA_TITLE.
        /// </summary>
        internal void UpdateDataTitle()
		{
			if (this.Titles.IndexOf("DATA_TITLE") >= 0)
			{
                string dataTitle = string.Empty;
				if (this.OlapManager != null)
				{
					dataTitle = this.OlapManager.GetDataTitle();					
					if (dataTitle.Length > 200)
					{
						dataTitle = dataTitle.Substring (0, 200) + "..."; 
					}
				}				
				this.Titles["DATA_TITLE"].Text = dataTitle;
				this.Titles["DATA_TITLE"].Visible = dataTitle.Length > 0;
			}
		}

        #region Populate Chart Data

        /// <summary>
        /// This method will bind <see cref="OlapManager"/> to the chart.
        /// </summary>
        public void OlapDataBind()
		{
			// Passing true rebinds even when the chart was populated before.
			BindData(true);
		}

        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use OlapDataBind instead.")]
        public void PopulateChartData()
		{
			BindData(true);
		}

		/// <summary>
		/// Binds data or removes content.
		/// </summary>
        /// <param name="populateData">Indicates whether to bind the data or remove the olap chart content.</param>
        internal void BindData(bool populateData)
		{
            // With populateData false, the call binds only when nothing has been populated yet. A
            // null cell set clears the chart and shows NO_DATA. Any exception is handed to
            // OnErrorDetected instead of propagating.
            bool bindData = populateData || !this._populated;
			if (bindData && this.OlapManager != null)
			{	
				try
				{
					CellSet chartData = this.OlapManager.GetCurrentData();
					if (chartData != null)
					{
						this.PopulateChartData(chartData);
					}
					else
					{
						this.RemoveAllStuff();
						this.HideNoDataTitle(true);
						if (this.Titles.IndexOf("DATA_TITLE") >= 0)
						{
							this.Titles["DATA_TITLE"].Text = string.Empty;
							this.Titles["DATA_TITLE"].Visible = false;
						}
					}
				}
				catch (Exception ex)
				{
					this.OlapManager.OnErrorDetected(ex);
				}				
			}
		}

		/// <summary>
		/// This method populates the data.
		/// It takes a <see cref="CellSet"/> object as an input. Data strored in the 
		/// CellSet is plotted on the chart.
		/// </summary>
		/// <param name="cellSet">CellSet containing data</param>
        public virtual void OlapDataBind(CellSet cellSet)
		{
			this.PopulateChartData(cellSet);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use OlapDataBind instead.")]
        public virtual void PopulateChartData(CellSet cellSet)
		{
			if (cellSet == null)
            {
                throw new ArgumentNullException("cellSet");
            }	

			// The first OLAP series' chart type and ShowLabelAsValue are read before the series
			// are removed, so a type the user picked survives rebinding. An empty accChart means
			// the default layout.
			string accChart = string.Empty;
			bool showLabelAsValue = false;
			// if user changes data source we need to reset chart types. 
			List<Series> lastCategorySeries = new List<Series>();
			foreach (Series ser in this.Series)
			{
				if (ser.IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
				{
					lastCategorySeries.Add(ser);
				}
			}
			if (lastCategorySeries.Count > 0)
			{
				accChart = lastCategorySeries[0].ChartType;
				showLabelAsValue = lastCategorySeries[0].ShowLabelAsValue;
			}
			this.EnsureInitialized();
			// Formulas are saved before RemoveAllStuff deletes their series, and reapplied once
			// the new series exist.
			string[] formulas = this.UI.Formulas.SaveFormulas();
			this.RemoveAllStuff();
			// Accumulative mode comes from the remembered type, and it must be known before
			// BindCellSet builds series and legends.
			_isAccumilative = IsAccumilativeChart(accChart);
			this.BindCellSet(cellSet);

			// Old types are reapplied cyclically: two old series, Line and Column, over three new
			// ones give Line, Column, Line. Every new series takes the first old series'
			// ShowLabelAsValue.
			if (lastCategorySeries.Count > 0)
			{
				int i = 0;
				foreach (Series ser in this.Series)
				{
					if (ser.IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
					{
						ser.ChartType = lastCategorySeries[i%lastCategorySeries.Count].ChartType;
						ser.ShowLabelAsValue = showLabelAsValue;
						i++;
					}
				}
			}
			this.UI.Formulas.ApplyFormulas(formulas);
            this.ChartAreas[0].incSeries();
			// A kept zoom that no longer fits the new data is dropped. With a view size of 20 and
			// a new axis maximum of 12, the view resets to automatic; a position past the maximum
			// moves back to 0.
			if (!double.IsNaN(ChartAreas[0].AxisX.View.Position) && !double.IsNaN(ChartAreas[0].AxisX.View.Size))
			{
                this.ChartAreas[0].ReCalc();
				if (ChartAreas[0].AxisX.View.Size >= ChartAreas[0].AxisX.Maximum)
				{
					ChartAreas[0].AxisX.View.Position = double.NaN;
					ChartAreas[0].AxisX.View.Size = double.NaN;
				}
				else if (ChartAreas[0].AxisX.View.Position >= ChartAreas[0].AxisX.Maximum)
				{
					ChartAreas[0].AxisX.View.Position = 0;
				}
			}
            this.ChartAreas[0].decSeries();

			// Above 50 labels the WordWrap bit is cleared; the XOR runs only while the bit is set.
			// At 50 or fewer labels the bit is set again.
			if (this.ChartAreas[0].AxisX.CustomLabels.Count > 50)
			{
				if ((this.ChartAreas[0].AxisX.LabelsAutoFitStyle & LabelsAutoFitStyle.WordWrap) == LabelsAutoFitStyle.WordWrap)
				{
					this.ChartAreas[0].AxisX.LabelsAutoFitStyle = this.ChartAreas[0].AxisX.LabelsAutoFitStyle ^ LabelsAutoFitStyle.WordWrap;
				}
			}
			else
			{
				if ((this.ChartAreas[0].AxisX.LabelsAutoFitStyle & LabelsAutoFitStyle.WordWrap) != LabelsAutoFitStyle.WordWrap)
				{
					this.ChartAreas[0].AxisX.LabelsAutoFitStyle = this.ChartAreas[0].AxisX.LabelsAutoFitStyle | LabelsAutoFitStyle.WordWrap;
				}
			}

			this.UpdateDataTitle();
            ChartAppearance2.ApplySavedAppearance(this);

			// For accumulative types, stale per-area titles are removed and each series gets its
			// own area. Drawing styles are applied to series in those areas when no appearance is
			// set.
			if (_isAccumilative)
			{
				this.RemoveChartAreaTitles();
				this.ExtendChartAreas();
				if (string.IsNullOrEmpty(this.ChartAppearance))
				{
					foreach (ChartArea chartArea in this.ChartAreas)
					{
						if (this.IsAnyAccumilativeArea(chartArea) || chartArea == this.ChartAreas[0])
						{
							foreach (Series series in this.Series)
							{
								if (series.ChartArea == chartArea.Name)
								{ 
									series["PieDrawingStyle"] = this.PieDrawingStyle.ToString();
									series["BarDrawingStyle"] = this.BarDrawingStyle.ToString();
								}
							}
						}
					}
				}
			}
			else
			{
				// For other types, the X view is limited using the remembered chart type string.
				this.UpdateViewLimits(accChart);
				if (string.IsNullOrEmpty(this.ChartAppearance))
				{
					foreach (Series series in this.Series)
					{
						if (series.ChartArea == this.ChartAreas[0].Name || series.ChartArea == "CHART_AREA")
						{
							series["BarDrawingStyle"] = this.BarDrawingStyle.ToString();
							series["PieDrawingStyle"] = this.PieDrawingStyle.ToString();
						}
					}
				}
			}

			//Allow user to render custom drawing on chart.
			this.OnOlapDataPopulated();

			// Set after the event fires, so handlers still see the previous populated state.
			this._populated = true;
		}

		/// <summary>
		/// After the base handling, acts on the command name's prefix. ShowCategoricalZoomUI_
		/// stores the suffix, hides minor ticks in every area and refreshes legend colors for
		/// accumulative OLAP series. ShowCategoricalZoomOut_ clears per-area titles and custom
		/// legend items. For Pie, Doughnut, Funnel or Pyramid suffixes it then rebuilds per-series
		/// areas; otherwise it moves every series back to the first area and removes the per-series
		/// areas.
		/// </summary>
		protected override void OnCommandFired(CommandFiredArgs e)
		{
			base.OnCommandFired(e);
			string commandTypeString = Enum.Format(typeof(ChartCommandType), e.Command.CommandType, "G");
            if (commandTypeString.Contains("ShowCategoricalZoomUI_"))
			{
				this._zoomedSeriesName = commandTypeString.Substring("ShowCategoricalZoomUI_".Length);
				foreach (ChartArea chartArea in this.ChartAreas)
				{
					chartArea.AxisX.MinorTickMark.LineColor = Color.Transparent;
				}

				if (this.Series.Count > 0)
				{
					if (this.Series[0].IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
					{
                        if (this.IsAccumilativeChart(this.Series[0].ChartType))
						{
							this.UpdateDetailedSeries();
						}
					}
				}
			}
            else if (commandTypeString.Contains("ShowCategoricalZoomOut_"))
			{
                this.RemoveChartAreaTitles();
				this.Legend.CustomItems.Clear();
				bool windowedReport = this.IsWindowedCommand(e.Command.CommandType);
				if (windowedReport)
				{
					this.ExtendChartAreas();
				}
				else
				{
					foreach (Series series in this.Series)
					{
						series.ChartArea = this.ChartAreas[0].Name;
						series.ShowInLegend = true;
					}
					if (this.ChartAreas.Count > 1)
					{
						int i = 0;
						// The index advances only when nothing was removed, so no area is skipped.
						while (this.ChartAreas.Count > i)
						{
							if (this.IsAnyAccumilativeArea(this.ChartAreas[i]))
							{
								this.ChartAreas.RemoveAt(i);
							}
							else
							{
								i++;
							}
						}
					}
				}
			} 
			// a command that gives the chart a type with its own layout (Pie, Doughnut), or takes it away, binds it again in that layout
			if (this._populated && this.Series.Count > 0 && this._isAccumilative != this.IsAccumilativeChart(this.Series[0].ChartType))
			{
				this.BindData(true);
			}
		}
		
		/// <summary>
		/// Recognises per-series areas by the fixed prefix that AddChartAreaPrefix puts before the
		/// series name.
		/// </summary>
		private bool IsAnyAccumilativeArea(ChartArea chartArea)
		{
			return (chartArea.Name.IndexOf("ךהמ םןקץמא קיםט") > -1);
		}

		/// <summary>
		/// Backs up points for custom legends, then colors each legend item whose name equals a
		/// point's LEGEND_TEXT with that point's color; the last matching point wins.
		/// </summary>
		private void UpdateDetailedSeries()
		{
			foreach (Series series in this.Series)
			{
				series.BackupPointsforCustomLegends();
				foreach (DataPoint point in series.Points)
				{ 
					if (point["LEGEND_TEXT"] != null)
					{
						string pointLegendText = point["LEGEND_TEXT"];
						UpdateCustomLegendItemColor(pointLegendText, point.Color);
					}
				}
			}
		}

		private void UpdateCustomLegendItemColor(string text, Color color)
		{
			foreach (LegendItem item in this.Legend.CustomItems)
			{
				if (text == item.Name)
				{
					item.Color = color;
				}
			}
		}

		/// <summary>
		/// True only for ShowCategoricalZoomOut_ commands whose name ends with one of the four
		/// accumulative types. For example, ShowCategoricalZoomOut_Pie is true and
		/// ShowCategoricalZoomOut_Line is false.
		/// </summary>
		private bool IsWindowedCommand(ChartCommandType commandType)
		{
			string commandTypeString = Enum.Format(typeof(ChartCommandType), commandType, "G");
			string[] commands = "Pie,Doughnut,Funnel,Pyramid".Split(new char[]{','});
            if (!commandTypeString.StartsWith("ShowCategoricalZoomOut_"))
            {
                return false;
            }	
			for (int i = 0; i < commands.Length; i++)
			{
				if (commandTypeString.EndsWith(commands[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Substring test against the comma list: 'Pie' and 'Funnel' count as accumulative,
		/// 'Column' does not, and an empty string is always false.
		/// </summary>
		private bool IsAccumilativeChart(string chartType)
		{
            if (String.Empty != chartType && "Pie,Doughnut,Funnel,Pyramid".Contains(chartType)) 
			{ 
				return true; 
			}
			return false;
		}

        /// <summary>
        /// This function updates the limits of the view based on the 
        /// specified 
        /// max points
        /// </summary>
        /// <param name="commandTypeString"></param>
		private void UpdateViewLimits(string commandTypeString)
		{
			// Example: 3 OLAP series of 10 points give 30 bars, above the default 16, so the view
			// starts at 0 and shows 16/3 = 5 categories. If the type string contains ShiftWindow,
			// the 10 points are compared alone and the view size becomes 16. Data that fits clears
			// any view.
			if (this._maxNumberOfPointsInView > 0)
			{
				int maxPoints = 0;
				int seriesCount = 0;
				foreach (Series series in this.Series)
				{
					if (series.IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
					{
						maxPoints = Math.Max(maxPoints, series.Points.Count);
						seriesCount++;
					}
				}
				if (seriesCount > 0)
				{

					if (commandTypeString.IndexOf("ShiftWindow") == -1)
					{
						maxPoints = maxPoints * seriesCount;
					}
					
					if (maxPoints > this._maxNumberOfPointsInView)
					{
						if (double.IsNaN(ChartAreas[0].AxisX.View.Position))
						{
							ChartAreas[0].AxisX.View.Position = 0;
						}
						if (commandTypeString.IndexOf("ShiftWindow") == -1)
						{
							// Integer division with a floor of 1, so 20 series with a limit of 16
							// still show one category.
							ChartAreas[0].AxisX.View.Size = Math.Max(1, this._maxNumberOfPointsInView/seriesCount);
						}
						else 
						{
							ChartAreas[0].AxisX.View.Size = this._maxNumberOfPointsInView;
						}
					}
					else
					{
						ChartAreas[0].AxisX.View.Size = double.NaN;
						ChartAreas[0].AxisX.View.Position = double.NaN;
					}
				}
			}
		}

		/// <summary>
		/// Removes series only: every OLAP-tagged series, plus any other series bound to the first
		/// area or to CHART_AREA. Series of other areas are kept, and i is stepped back after each
		/// removal so none is skipped.
		/// </summary>
		private void RemoveAllSeriesAndChartAreas()
		{
			string chartAreaName = (this.ChartAreas.Count > 0) ? this.ChartAreas[0].Name : "CHART_AREA";
			for (int i = 0; i < this.Series.Count; i++)
			{
				if (this.Series[i].IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
				{
					this.Series.RemoveAt(i);
					i--;
				}
				else if (this.Series[i].ChartArea == chartAreaName || this.Series[i].ChartArea == "CHART_AREA")
				{
					this.Series.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Rebuilds the series from the cell set. Row tuples on axis 0 are screened first. A
		/// one-axis set then yields one unnamed series; a two-axis set yields one series per
		/// visible column tuple whose captions are all non-empty and that has no top-level member.
		/// More axes are reported as an error. Labels are built and NO_DATA hidden only when some
		/// point exists.
		/// </summary>
		internal void BindCellSet(CellSet cellSet)
		{
			this.RemoveAllSeriesAndChartAreas();
			if (cellSet.Axes.Count == 1 || cellSet.Axes.Count == 2)
			{
				this.PopulateRestrictedMembers(cellSet.Axes[0].TupleSet);
			}
			
			// One index per axis; GetCell reads the cell at these coordinates.
			int[] tupleIndex = new int[cellSet.Axes.Count];			

			if (cellSet.Axes.Count == 1)
			{
				this.AddOlapSeries(cellSet, null, string.Empty, tupleIndex, 0);
			}

			if (cellSet.Axes.Count == 2)
			{
				int index = 0;
				foreach (Tuple tuple in cellSet.Axes[1].TupleSet)
				{
					if (tuple.Visible)
					{
						bool allowName = true;
						// The series name joins member captions, for example 'A, Sales'.
						string serName = string.Empty;					
						foreach (Member member in tuple.Members)
						{
							if (serName.Length > 0)
							{
								serName+=", ";
							}
							string caption = member.ToString();
							serName += caption;
							if (caption.Length == 0)
							{														
								allowName = false;
								break;
							}
							if (member.IsTopLevelMember)
							{
								allowName = false;
								break;
							}
						}
						if (allowName)
						{
							tupleIndex[1] = index;
							this.AddOlapSeries(cellSet, tuple, serName.Trim(), tupleIndex, 0);						
						}
					}
					// index counts every column tuple, hidden or not, so tupleIndex[1] stays the
					// true cell coordinate.
					index++;
				}
			}
			else if (cellSet.Axes.Count > 2)
			{
				this.OlapManager.OnErrorDetected(new InvalidOperationException("WinChart Control only can display 1 or 2 dimensional data sets"));
			}

			//Check whether there is any data displayed on chart
			if (!this.AreSeriesPointCountZero())
			{
				this.ProcessAxisData(cellSet, 0);
				this.HideNoDataTitle(false);
			}
			else
			{
				this.HideNoDataTitle(true);
			}
		}

		/// <summary>
		/// Also true when there are no series at all.
		/// </summary>
		private bool AreSeriesPointCountZero()
		{
			foreach (Series series in this.Series)
			{
				if (series.Points.Count > 0)
				{
					return false;
				}				
			}
			return true;
		}

		/// <summary>
		/// Snapshots the colors of OLAP series that have one, keyed by name hash, so GetSeriesColor
		/// reuses them after the next rebinding.
		/// </summary>
		protected internal void CollectSeriesColors()
		{
			seriesColorTable.Clear();

			foreach (Series olapChartSeries in this.Series)
			{
                if (olapChartSeries.Color != Color.Empty && olapChartSeries.IsAttributeSet("SERIES_NUMBER_IN_PERIOD"))
				{
					seriesColorTable.Add(olapChartSeries.Name.GetHashCode(), olapChartSeries.Color);	
				}
			}
		}

        /// <summary>
        /// Reuses a remembered color. Otherwise it takes the next color from the custom colors, or
        /// from the named palette when none are set, indexed by the table's size and wrapping
        /// around. Example: 10 palette colors and 12 remembered names give index 2. The choice is
        /// stored so the name keeps it.
        /// </summary>
        protected Color GetSeriesColor(Tuple seriesTuple, string seriesName)
		{
			if (seriesColorTable.ContainsKey(seriesName.GetHashCode()))
            {
                return  (Color)seriesColorTable[seriesName.GetHashCode()];
            }	
            Color[] paletteColors;
			if (this.PaletteCustomColors.Length > 0)
			{
				paletteColors = this.PaletteCustomColors;
			}
			else
			{
				paletteColors = Dundas.Charting.WebControl.Utilities.ChartPaletteColors.GetPaletteColors(this.Palette);
			}
			int iCurPalettePos = seriesColorTable.Count;
			while (iCurPalettePos >= paletteColors.Length)
			{
				iCurPalettePos -= paletteColors.Length;
			}
			Color returnColor = paletteColors[iCurPalettePos];
			seriesColorTable.Add(seriesName.GetHashCode(), returnColor);
			return returnColor;
		}

		/// <summary>
		/// Creates one series with a point per kept tuple of the given axis, reading the cell at
		/// tupleIndex with that axis's slot set to the tuple's position. The
		/// SERIES_NUMBER_IN_PERIOD attribute tags the series as OLAP-made; other methods find these
		/// series by that tag.
		/// </summary>
		private void AddOlapSeries(CellSet cellSet, Tuple currentSeriesTuple, string seriesName, int[] tupleIndex, int axisIndex)
		{
			Series ser = new Series();

			this.RestoreSeriesProperties(ser);

			ser["SERIES_NUMBER_IN_PERIOD"] = "0";
			// Points are placed by index, which the 0.5-shifted label ranges from ProcessAxisData
			// line up with.
			ser.XValueIndexed = true;

			if (seriesName.Length > 0)
			{
				ser.LegendText = seriesName;
				string uniqueSerName = seriesName;
				int uniqueSerNameCounter = 1;
                // Duplicate names get a counter: Sales, Sales1, Sales2. The legend text keeps the
                // plain name.
                while (this.Series.GetIndex(uniqueSerName) >= 0)
				{
					uniqueSerName = seriesName + uniqueSerNameCounter.ToString();
					uniqueSerNameCounter++;
				}
				ser.Name = uniqueSerName;
			}

			// Added before the secondary-axis check, which reads the final name.
			this.Series.Add(ser);

            if (_isAccumilative)
            {
                ser.ShowInLegend = false;
            }

			if (this.seriesUsingSecondaryYAxis.ContainsKey(ser.Name.GetHashCode()))
			{
				ser.YAxisType = AxisType.Secondary;
			}

			if (axisIndex >= 0)
			{
				int tupleCount = 0;
				// tupleCount counts every tuple so cell addresses stay right, while points are
				// made for kept tuples only.
				foreach (Tuple tuple in cellSet.Axes[axisIndex].TupleSet)
				{
					if (!this.IsTupleRestricted(tuple))
					{
						ImageAnnotation ann = null;
						tupleIndex[axisIndex] = tupleCount;
						Cell cell = cellSet.GetCell(tupleIndex);
						DataPoint point = new DataPoint();

						#region IMAGES
						bool image = false;
						if (!this._isAccumilative && this._showKpiImages && this.OlapManager != null)
						{
							string imgPosition=string.Empty;

							// Asks for a KPI image for this cell. imgPosition also comes back and
							// controls the vertical offset below.
							string imgLoc = OlapHelpers.GetChartKpiImage(this,currentSeriesTuple,1,cell.Value,out imgPosition);

							if (!String.IsNullOrEmpty(imgLoc))
							{
								image=true;

								string searchString=StringDecoder.Decode("ᓛᓜᒦ");
								string retVal=imgLoc;
								// If the location contains a fixed marker, the text after it, up
								// to the last '&', is URL-decoded and turned into a handler state
								// key. That key becomes the image name, and the image is rendered
								// through ChartHttpHandler.
								int index=imgLoc.IndexOf(searchString);
								bool handlerURL=false;
								if (index>-1)
								{
									index=index+searchString.Length;
									retVal=imgLoc.Substring(index);
									int indexLastChar=retVal.LastIndexOf('&');
									if (indexLastChar>-1)
									{
										retVal=retVal.Substring(0,indexLastChar);
									}
									handlerURL=true;
									retVal=ChartHttpHandler.DecodeState(HttpUtility.UrlDecode(retVal));

								}

								string imageName=retVal;

								
								// Each distinct image is created once and cached in Images under
								// its key.
								if (Images.GetIndex(imageName)==-1)
								{
									//Create Image and cache it...
									if (handlerURL)
									{
										System.IO.MemoryStream ms=new System.IO.MemoryStream();
										ChartHttpHandler.WriteResource(retVal,ms);
										//make stream into image, read from its start and copied, as the stream is closed
										ms.Position=0;
										Bitmap bmp;
										using (Bitmap source=new Bitmap(ms))
										{
											bmp=new Bitmap(source);
										}
										ms.Close();

										//Images insertion
										Images.Add(imageName,bmp);
									}
									else
									{
										// Other locations are treated as virtual paths and mapped
										// to files, which needs a Page.
										Images.Add(imageName, new Bitmap(this.Page.Server.MapPath(retVal)));
									}
								}
								int imgHeight = Images[imageName].Image.Height;

								//ANNOTATION INSERTION
								ann = new ImageAnnotation();
								// The name prefix plus the current annotation count keeps names
								// distinct and lets RemoveChartAnnotations find these annotations
								// by prefix.
								ann.Name = string.Format(CultureInfo.InvariantCulture,"ךהׁאועןד_םאא€_גועט{0}", this.Annotations.Count);
								ann.Image=imageName;
								ann.AllowAnchorMoving=false;
								ann.AllowMoving=false;
								ann.AllowResizing=true;
								ann.AllowSelecting=false;
								ann.AllowTextEditing=false;
								
								this.Annotations.Add(ann);

								float deltaChartAxis = 0;
								// Converts the image height from pixels to a percentage of the
								// chart height. Example: a 15 px image on a 301 px chart gives 15
								// * 100 / 300 = 5, so the anchor offset becomes 5 + 5 = 10. A
								// chart that is not taller than the image plus one pixel adds
								// nothing.
								if (this.Height.Value-1> imgHeight)
                                {
									deltaChartAxis = imgHeight * 100 / ((float)this.Height.Value-1);
                                }	

								// 'no_change' keeps the base offset; any other position lifts the
								// image by its own height.
								if (imgPosition=="no_change")
									ann.AnchorOffsetY=annotationYOffset;
								else
									ann.AnchorOffsetY =  annotationYOffset + deltaChartAxis;

								if (imgPosition=="no_change")
									ann.AnchorOffsetY=annotationYOffset;
								else
									ann.AnchorOffsetY =  annotationYOffset + deltaChartAxis;
							}
							
						}
						#endregion
					
						// The point is added before its tooltip and label are set.
						ser.Points.Add(point);
						point.ToolTip = this.GetPointTooltip(cell, tuple, currentSeriesTuple);
						point.Label = this.GetPointLabel(cell, tuple, currentSeriesTuple);

						
						if (image)
						{
							// An image point is empty, so no value is drawn. The annotation
							// anchors to it and copies its tooltip, and the whole series leaves
							// the legend.
							point.Empty=true;

							if (ann!=null)
							{
								ann.AnchorDataPoint=point;
								ann.ToolTip=point.ToolTip;
							}

							ser.ShowInLegend=false;
						}
						else
						{
							point.SetValueY(cell.Value);
						}

						StringBuilder customAttributes = new StringBuilder();
						foreach (Member member in tuple.Members)
						{
							customAttributes.AppendFormat("{0};", member.Caption);
						}
						// LEGEND_TEXT holds each caption followed by ';', for example 'A;Sales;'.
						// ExtendChartAreas and UpdateDetailedSeries use it to name custom legend
						// items.
						point["LEGEND_TEXT"] = customAttributes.ToString();
						// Cells flagged with an ERROR_RECORD property get the error marker, and
						// the error text replaces the tooltip built above.
						if (cell.Properties.FindByName("ERROR_RECORD") != null)
						{
							point.MarkerColor = this.ErrorMarkerColor;
							point.MarkerStyle = this.ErrorMarkerStyle;
							point.MarkerSize = this.ErrorMarkerSize;
							point.ToolTip = this.ErrorTooltipText;
						}
					}
					tupleCount++;
				}
			}

            // The color is chosen after the points exist and by series name, so rebinding keeps
            // it.
            ser.Color = this.GetSeriesColor(currentSeriesTuple, ser.Name);
			ser.BorderColor = Color.FromArgb(64, 64, 64);
			ser.BorderWidth = 1;
			ser.BackGradientType = GradientType.None;
			ser.BackHatchStyle = ChartHatchStyle.None;
		}

		/// <summary>
		/// Gives each of the first MaxNumberOfSeries series, or all series when the limit is 0, its
		/// own area. Series i reuses area i when it exists; otherwise a new area is made that
		/// copies the first area's background and border. Each series gets a title below its area
		/// and custom legend entries for its points. Example: 6 series with a limit of 4 fill areas
		/// 0 to 3, leave series 4 and 5 where they were, and add a bold '...' title.
		/// </summary>
		private void ExtendChartAreas()
		{
			ChartArea originalChartArea = this.ChartAreas[0];
            System.Drawing.Color backColor = originalChartArea.BackColor;
            GradientType backGradientType = originalChartArea.BackGradientType;
            System.Drawing.Color backGradientEndColor = originalChartArea.BackGradientEndColor;
            ChartHatchStyle backHatchStyle = originalChartArea.BackHatchStyle;
            System.Drawing.Color borderColor = originalChartArea.BorderColor;
            ChartDashStyle borderStyle = originalChartArea.BorderStyle;
            int borderWidth = originalChartArea.BorderWidth;

            for (int i = 0; i < this.Series.Count && (this.MaxNumberOfSeries != 0 ? i < this.MaxNumberOfSeries : true); i++)
			{
				Series series = this.Series[i];
				if (this.ChartAreas.Count <= i)
				{
                    originalChartArea = new ChartArea();
					originalChartArea.Name = this.AddChartAreaPrefix(series.Name);
					originalChartArea.BackColor = backColor;
					originalChartArea.BackGradientType = backGradientType;
					originalChartArea.BackGradientEndColor = backGradientEndColor;
					originalChartArea.BackHatchStyle = backHatchStyle;
					originalChartArea.BorderColor = borderColor;
					originalChartArea.BorderStyle = borderStyle;
					originalChartArea.BorderWidth = borderWidth;
                    // An area left over under the same name is removed first, so Add does not
                    // clash.
                    int index = this.ChartAreas.GetIndex(originalChartArea.Name);
                    if (index > -1)
                    {
                        this.ChartAreas.RemoveAt(index);
                    }
					this.ChartAreas.Add(originalChartArea);
				}
				else
				{
					originalChartArea = this.ChartAreas[i];
                }

				series.ChartArea = originalChartArea.Name;
				// Per-point legend items replace the series entry in the legend.
				series.ShowInLegend = false;
				
				if (this._labelFontSize!=0)
					series["RADIAL_CHART_TOP_SPACE"] = string.Format(CultureInfo.InvariantCulture.NumberFormat,"{0}",this._labelFontSize);
                
                series.BackupPointsforCustomLegends();

				bool foundTitle = false;
				for (int titleIndex = 0; titleIndex < this.Titles.Count; titleIndex++)
				{
					Title title = this.Titles[titleIndex];
                    // A title counts as existing when it carries the title prefix and its text is
                    // the series name.
                    if (this.IsAnyAccumilativeTitle(title) && title.Text == series.Name)
					{
						foundTitle = true;
						break;
					}
				}
				if (!foundTitle)
				{
					this.Titles.Add(series.Name, Docking.Bottom);
					this.Titles[this.Titles.Count - 1].DockToChartArea = originalChartArea.Name;
					this.Titles[this.Titles.Count - 1].DockInsideChartArea = false;
                    this.Titles[this.Titles.Count - 1].Name = this.AddTitlePrefix(series.Name);
				}

				foreach (DataPoint point in series.Points)
				{
					if (point["LEGEND_TEXT"] != null)
					{
						string pointLegendText = point["LEGEND_TEXT"];
						this.CreateCustomLegendItem(pointLegendText, point.Color);
					}
				}
			}
			// Shows that more series exist than are drawn. Its prefixed name lets
			// RemoveChartAreaTitles remove it with the other per-area titles.
			if (this.MaxNumberOfSeries!=0 && this.Series.Count > this.MaxNumberOfSeries)
			{
				Title maxNumberOfSeriesTitle = new Title("...", Docking.Bottom);
				maxNumberOfSeriesTitle.Name = this.AddTitlePrefix("...");
				System.Drawing.Font font = new Font(maxNumberOfSeriesTitle.Font.FontFamily, 16, System.Drawing.FontStyle.Bold);
				maxNumberOfSeriesTitle.Font = font;
				this.Titles.Add(maxNumberOfSeriesTitle);
			}
		}

		/// <summary>
		/// Prepends the fixed literal that IsAnyAccumilativeArea searches for.
		/// </summary>
		private string AddChartAreaPrefix(string text)
		{
			return string.Format(CultureInfo.InvariantCulture,"{0}{1}", "ךהמ םןקץמא קיםט", text);
		}
		/// <summary>
		/// Prepends the fixed literal that IsAnyAccumilativeTitle searches for.
		/// </summary>
		private string AddTitlePrefix(string text)
		{
			return string.Format(CultureInfo.InvariantCulture,"{0}{1}", "ךהמ םןקץ€علمعلملمملهمململمعلمململهمململمعلملململمملمعلملململإلمملمملمب", text);
		}

		/// <summary>
		/// Adds a square legend item unless one with that name exists, so the first color seen for
		/// a LEGEND_TEXT is kept.
		/// </summary>
		private void CreateCustomLegendItem(string text, Color color)
		{
			// check if already exists
			foreach (LegendItem item in this.Legend.CustomItems)
			{
				if (item.Name == text)
				{
					return;
				}
			}
			// no item exists 
			LegendItem legendItem = new LegendItem(text, color, string.Empty);
            legendItem.MarkerStyle = MarkerStyle.Square;
			this.Legend.CustomItems.Add(legendItem);
		}

		/// <summary>
		/// Builds the tooltip as a Value line, using the formatted value, else the raw value, else
		/// 'N/A'. It then adds one line per row-tuple member and one per column-tuple member, each
		/// with its full caption. Lines break with \r\n for user agents containing MSIE and with \n
		/// otherwise.
		/// </summary>
		private string GetPointTooltip(Cell cell, Tuple tuple, Tuple stuple)
		{
			string tooltip = string.Empty;
			string newLineChars = "\n";
			if (HttpContext.Current != null && HttpContext.Current.Request.UserAgent != null && HttpContext.Current.Request.UserAgent.IndexOf("MSIE") != -1)
            {
                newLineChars = "\r\n";
            }	
			if (this.OlapManager != null && this.OlapManager.LocalizationManager.Enabled)
            {
                tooltip = tooltip + this.OlapManager.LocalizableStrings.ValueCaption + ": ";
            }	
			else
			{
				tooltip += "Value: ";
			}
			if (cell.FormattedValue != null && cell.FormattedValue.Length > 0)
			{
				tooltip += cell.FormattedValue;
			}
			else if (cell.Value != null )
			{
				tooltip += cell.Value.ToString();
			}
			else
			{
				tooltip += "N/A";
			}

			if (this.OlapManager != null)
			{
                CubeDataSchema dataSchema = this.OlapManager.GetDataSchema();
				string memberCaption = string.Empty;
				foreach(Member member in tuple.Members)
				{
					memberCaption = member.GetFullCaption(dataSchema, false);
					// With localization on, captions starting with a fixed prefix have a fixed
					// substring swapped for the localized measures caption.
					if (this.OlapManager.LocalizationManager.Enabled && memberCaption.StartsWith("ךהמ םןקציא: "))
					{
						memberCaption = memberCaption.Replace("ךהמ םןקץמא", this.OlapManager.LocalizableStrings.MeasuresCaption);
					}
					tooltip = tooltip + newLineChars + memberCaption;
				}
				if (stuple != null)
				{
					foreach(Member member in stuple.Members)
					{
						memberCaption = member.GetFullCaption(dataSchema, false);
						if (this.OlapManager.LocalizationManager.Enabled && memberCaption.StartsWith("ךהמ םןקציא: "))
						{
							memberCaption = memberCaption.Replace("ךהמ םןקץמא", this.OlapManager.LocalizableStrings.MeasuresCaption);
						}
						tooltip = tooltip + newLineChars + memberCaption;
					}
				}
			}
			return tooltip;
		}

		/// <summary>
		/// Returns an empty string for every point, so AddOlapSeries leaves point labels blank.
		/// </summary>
		private string GetPointLabel(Cell cell, Tuple tuple, Tuple stuple)
		{ 
			return string.Empty;
		}

		/// <summary>
		/// Lists row tuples to skip. These are tuples with an invisible or captionless member,
		/// tuples with a top-level member, tuples whose expanded prefix is drilled down, and tuples
		/// that follow an expanded tuple that is not drilled down. Example: (2023) is in
		/// ExpandedTuples and not drilled down, so it stays. The next tuple is skipped outright,
		/// and later tuples are skipped while IsConnectedMember links them to (2023). The first
		/// unconnected tuple resets the state and is judged normally.
		/// </summary>
		private void PopulateRestrictedMembers(TupleCollection tupleCollection)
		{
			this._emptyTuples.Clear();
            bool expandedTupleFound = false;
            bool originalExpandingTuple = false;
			Tuple ognlExpandedTuple = null;
			
			foreach (Tuple tuple in tupleCollection)
			{
				bool addedItem = false;
				foreach (Member member in tuple.Members)
				{
					if (!member.Visible || member.Caption.Length == 0)
					{
						this._emptyTuples.Add(tuple.ToUniqueString());
						addedItem = true;
						break;
					}
				}
				if (!addedItem)
				{
					for (int i=0; i < tuple.Members.Count; i++)
					{
						if (tuple.Members[i].IsTopLevelMember)
						{
							this._emptyTuples.Add(tuple.ToUniqueString());
							addedItem = true;
							break;
						}
					}

					if (!addedItem)
					{
						if (expandedTupleFound && ognlExpandedTuple != null)
						{
                            if (originalExpandingTuple || this.IsConnectedMember(ognlExpandedTuple, tuple))
							{
								this._emptyTuples.Add(tuple.ToUniqueString());								
                                // This flag makes the first tuple after the expanded one skipped
                                // without the connection test.
                                originalExpandingTuple = false;
								continue;
							}
							else
							{
								expandedTupleFound = false;
								ognlExpandedTuple = null;
                                originalExpandingTuple = false;
							}
						}

						Tuple restrictedTuple = this.GetRestrictedTuple(tuple);
						if (restrictedTuple != null)
						{
							// An expanded prefix that is drilled down hides the tuple itself.
							if (this.OlapManager.IsMemberDrilledDown(restrictedTuple))
							{
								this._emptyTuples.Add(tuple.ToUniqueString());								
							}
							else
							{
								expandedTupleFound = true;
                                originalExpandingTuple = true;
								ognlExpandedTuple = restrictedTuple;
							}
						}
					}
				}							
			}
		}

        /// <summary>
        /// Returns true if tuples are connected - tupe should have more member, then they differ by one last 
        /// member on the last hierarchy
        /// </summary>
        /// <param name="tuple1"></param>
        /// <param name="tuple2"></param>
        /// <returns></returns>
		private bool IsConnectedMember(Tuple tuple1, Tuple tuple2)
		{
			// Example: (A, 2023) at depth 1 and (A, Q1) at depth 2 are connected. (B, Q1) is not,
			// and neither is a tuple whose member at that index is not deeper.
			if (tuple1.Members.Count > 0 && tuple1.Members.Count <= tuple2.Members.Count)
			{
				// if level depth on the last one is less then we have higher to lower
				if (tuple1.Members[tuple1.Members.Count - 1].LevelDepth < tuple2.Members[tuple1.Members.Count-1].LevelDepth)
				{					
					bool same = true;
					if (tuple1.Members.Count > 1)
					{
						for (int i=0; i < tuple1.Members.Count-1; i++)
						{
							if (tuple1.Members[i].UniqueName != tuple2.Members[i].UniqueName)
							{
								same = false;	
								break;
							}
						}
					}
					return same;
				}
			}
			return false;
		}

		/// <summary>
		/// Clears everything a binding made: OLAP series, KPI annotations, per-series areas, axis
		/// ranges and auto values, X and X2 custom labels, custom legend items and per-area titles.
		/// Label and tick intervals are set to 1, and the X and X2 major grids are turned off. It
		/// indexes ChartAreas[0], so a first area must exist.
		/// </summary>
		private void RemoveAllStuff()
		{
            this.SuppressExceptions = true;
            this.RemoveAllSeriesAndChartAreas();
			this.RemoveChartAnnotations();
			int i=0;
			while (i < this.ChartAreas.Count)
			{
				if (this.IsAnyAccumilativeArea(this.ChartAreas[i]))
				{
					this.ChartAreas.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}

			ChartArea chartArea = this.ChartAreas[0];
            double positionXCached = chartArea.AxisX.View.Position;
            double sizeXCached = chartArea.AxisX.View.Size;

			chartArea.AxisX.Maximum = double.NaN;
			chartArea.AxisX.Minimum = double.NaN;
			chartArea.AxisY.Maximum = double.NaN;
			chartArea.AxisY.Minimum = double.NaN;
			chartArea.AxisX2.Maximum = double.NaN;
			chartArea.AxisX2.Minimum = double.NaN;
			chartArea.AxisY2.Maximum = double.NaN;
			chartArea.AxisY2.Minimum = double.NaN;
            this.ResetAutoValues();
			chartArea.AxisX.CustomLabels.Clear();
			chartArea.AxisX.LabelStyle.Interval = 1;
			chartArea.AxisX.MajorTickMark.Interval = 1;
			chartArea.AxisX.MajorGrid.Enabled = false;

			chartArea.AxisX2.CustomLabels.Clear();
			chartArea.AxisX2.LabelStyle.Interval = 1;
			chartArea.AxisX2.MajorTickMark.Interval = 1;
			chartArea.AxisX2.MajorGrid.Enabled = false;

            // The zoom is kept only when doNotResetZoom was set, and the flag is cleared here so
            // it applies once.
            if (!this.doNotResetZoom)
            {
                chartArea.AxisX.View.Position = double.NaN;
                chartArea.AxisX.View.Size = double.NaN;
            }	
			else
			{
                chartArea.AxisX.View.Position = positionXCached;
                chartArea.AxisX.View.Size = sizeXCached;
				this.doNotResetZoom = false;
            }	

			this.Legend.CustomItems.Clear();
			this.RemoveChartAreaTitles();
		}

		private void RemoveChartAnnotations()
		{
			for (int i = 0; i < this.Annotations.Count; i++)
			{
				Annotation annotation = this.Annotations[i];
                if (annotation.Name.StartsWith("ךהׁאועןד_םאא€_גועט"))
				{
					// RemoveAt uses i and then decrements it, so the next annotation is not
					// skipped.
					this.Annotations.RemoveAt(i--);
				}
			}
		}
		/// <summary>
		/// Removes every title carrying the title prefix, including the '...' marker; the index
		/// advances only when nothing was removed.
		/// </summary>
		private void RemoveChartAreaTitles()
		{
			int i=0;
			while (i < this.Titles.Count)
			{
				Title title = this.Titles[i];
				if (this.IsAnyAccumilativeTitle(title))
				{
					this.Titles.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		private bool IsAnyAccumilativeTitle(Title title)
		{
            if (title.Name.IndexOf("ךהמ םןקץ€علمعلملمملهمململمعلمململهمململمعلملململمملمعلملململإلمملمملمب") > -1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads template contents from the given string. Every property of the class
		/// is serialized in the form of xml child tags.
		/// </summary>
		/// <param name="templateData">String containing data from XML.</param>
        public virtual void LoadTemplateFromString(string templateData)
		{
			// An empty template falls back to fallbackTemplate; when both are empty, nothing is
			// loaded.
			if (templateData.Length > 0 || fallbackTemplate.Length > 0)
			{
				StringReader stRead = new StringReader((templateData.Length > 0) ? templateData : fallbackTemplate);

				// The content filters are set only around the load and cleared afterwards, so
				// other users of the serializer see empty filters.
				Serializer.SerializableContent = "ךהׁאועןד_גועטפךהׁאועןד_ךץןאקל";
				Serializer.NonSerializableContent = this.GetNonSerializableContent();
				Serializer.Load(stRead);

				Serializer.SerializableContent = string.Empty;
				Serializer.NonSerializableContent = string.Empty;
				stRead.Close();
			}
			// chart control must re-initialized

			this.OnInitializeChart();
		}

		/// <summary>
		/// Saves template contents into a string.
		/// </summary>
        public virtual string SaveTemplateIntoString(bool serializeName)
		{
			// Mirrors LoadTemplateFromString with the same content filter. SerializeName keeps the
			// given value after the call.
			StringWriter strWrite = new StringWriter();
			Serializer.SerializableContent = "ךהׁאועןד_גועטפךהׁאועןד_ךץןאקל";
			Serializer.SerializeName = serializeName;
			Serializer.NonSerializableContent = GetNonSerializableContent();
			Serializer.Save(strWrite);
			Serializer.SerializableContent = string.Empty;
			Serializer.NonSerializableContent = string.Empty;
			string returnValue = strWrite.ToString();
			strWrite.Close();
			return returnValue; 
		}

		/// <summary>
		/// Saves template contents into a string.
		/// </summary>
		public virtual string SaveTemplateIntoString()
		{
			// Shorthand that leaves names out of the template.
			return this.SaveTemplateIntoString(false);
		}

		internal virtual string GetNonSerializableContent()
		{
			// Keeps binding and data properties such as OlapManager, ConnectionString,
			// DataSourceXml and DataRow, along with DATA_TITLE and Legends, out of templates, plus
			// the fixed entries appended below.
			string nonSerializableContent = "Titles_DATA_TITLE;Legends;ChartAreas_CHART_AREA_AXIS_Y;ConnectionString;ExportSettings_Path;OlapManager;Axes;DataSourceXml;SelectedData;DataRow;TemplateData";
			nonSerializableContent+="ךהׁאועןד_גועטפךהׁאועןד_צר ";
			nonSerializableContent+="ךהׁאועןד_גועטפךהׁאועןד_צ€kلكةهةعةك ";
			nonSerializableContent+="ךהׁאועןד_גועטפךהׁאועןד_ק€€€تةهةكةہة€kلكةهةعةك ";
			
			nonSerializableContent+="ךהׁאועןד_ךץןאקלפךהׁאועןד_צ€ص€خ€ظ€ط€حةهةكةهج€ڑةهةئ€ہةهةعةك ";
			nonSerializableContent+="ךהׁאועןד_ךץןאקלפךהׁאועןד_צ€ص€خ€ظ€ط€حةهةكةہ€تةهةكةهةہة€اەةهةك ";
			nonSerializableContent+="ךהׁאועןד_ךץןאקלפךהׁאועןד_צ€ص€خ€ظ€ط€حةهةكةہ€تةهةكةهةہة€cۆةكةہۆ ";
			nonSerializableContent+="ךהׁאועןד_ךץןאקלפךהׁאועןד_צ€ض€ث€ق€ف€غ€۰€°€ح€ص€۰€•€ک€ڑةض€حةلة€guہجۆ ";

			nonSerializableContent+="ךהׁאועןד_ךץןאקלפךהׁאועןד_צ€ص€خ€ظ€ط€حةهةكةہ€تةهةكةهةہة€bةڈففۆ ";
			
			return nonSerializableContent;
		}

		/// <summary>
		/// Finds the descriptor's dimension by unique name, then by name. Without a LevelName it
		/// returns the default hierarchy; otherwise it returns the hierarchy holding a level whose
		/// unique name or name equals LevelName. The break leaves only the level loop, so when
		/// several hierarchies match, the last one enumerated wins. Returns null when nothing is
		/// found or no manager is set.
		/// </summary>
		private Hierarchy GetHierarchyFromDimensionDescriptor(DimensionDescriptor dimensionDescriptor)
		{
			Hierarchy returnHierarchy = null;
			if (this.OlapManager != null)
			{
				CubeDataSchema dataSchema = this.OlapManager.GetDataSchema();
				Dimension dimension = dataSchema.Dimensions.FindByUniqueName(dimensionDescriptor.DimensionName);
				if (dimension == null)
				{
					dimension = dataSchema.Dimensions.FindByName(dimensionDescriptor.DimensionName);
				}
				if (dimension != null)
				{
					if (dimensionDescriptor.LevelName.Length == 0)
					{
						returnHierarchy = dimension.GetDefaultHierarchy();
					}
					else
					{
						// find it
                        IEnumerator enumerator = dimension.Hierarchies.GetEnumerator();
						try
						{
                            while (enumerator.MoveNext())
							{
                                Hierarchy hierarchy = (Hierarchy)enumerator.Current;
								foreach (Level level in hierarchy.Levels)
								{
									if (level.UniqueName == dimensionDescriptor.LevelName || level.Name == dimensionDescriptor.LevelName)
									{
										returnHierarchy = hierarchy;
										break; //from second foreach
									}
								}
							}
						}
                        finally
                        {
                            // The enumerator is disposed when it supports IDisposable, as a
                            // foreach would do.
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
					}
				}
			}
			return returnHierarchy;
		}

        /// <summary>
        /// Returns the Tag tuple of the label covering the point. Row 0 is searched first, and that
        /// pass also finds the highest row index, so the later rows are searched too. Example:
        /// pointIndex 1 means X = 2, which a label from 1.5 to 2.5 matches. Returns null when no
        /// label covers the point.
        /// </summary>
        public Tuple GetDataPointCategoricalTuple(int pointIndex)
		{
			int rowCount = 1;
			// use custom labels to get the tuple that is shown on the category axis 
            for (int i = 0; i <= rowCount; i++)
			{
				for (int j = 0; j < this.ChartAreas[0].AxisX.CustomLabels.Count; j++)
				{
					CustomLabel customLabel = this.ChartAreas[0].AxisX.CustomLabels[j];
					if (i == 0)
					{
						rowCount = Math.Max(rowCount, customLabel.RowIndex);
					}
					if (customLabel.RowIndex == i && (pointIndex + 1) >= customLabel.From && (pointIndex + 1) <= customLabel.To)
					{
						return customLabel.Tag as Tuple;
					}					
				}
			}
			return null;
		}

		protected virtual void UpdateCategoricalLabelsCommands(CustomLabel customLabel)
		{
		}

		/// <summary>
		/// Finds the row-axis descriptor for the dimension of the tuple's last member. It matches
		/// by dimension name only and, when several hierarchies are allowed, by hierarchy. Returns
		/// null when nothing matches or no manager is set.
		/// </summary>
		protected DimensionDescriptor GetDimensionDescriptorFromTuple(Tuple tuple)
		{			
			if (this.OlapManager != null)
			{
				Member member = this.GetLastMemberFromTuple(tuple);
				Dimension memberDimension = member.GetDimension(this.OlapManager.GetDataSchema());
				if (memberDimension != null)
				{
					// try to find matching XML dimension descriptor
					AxisDescriptor dataAxisDescriptor = this.OlapManager.GetAxisDescriptor(DataAxisType.Row);
					foreach (DimensionDescriptor dimensionDescriptor in dataAxisDescriptor.Dimensions)
					{
						if (dimensionDescriptor.DimensionName == memberDimension.Name)
						{
                            if (this.OlapManager.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
							{
								Hierarchy ddHier = this.GetHierarchyFromDimensionDescriptor(dimensionDescriptor);
								Hierarchy memberHier = null;
								if (member.ParentLevel != null)
								{
									memberHier = member.ParentLevel.ParentHierarchy;
								}
								if (memberHier != null && ddHier != null && memberHier.UniqueName != ddHier.UniqueName)
								{
									continue;
								}
							}
							return dimensionDescriptor;
						}
					}
				}
			}
			return null;
		} 
		#endregion // Populate Chart Data
		#endregion // Public Methods

		#region Public Events
		/// <summary>
		/// Event handler for OlapDataPopulated.
		/// </summary>
		public delegate void OlapDataPopulatedEventHandler(object sender, System.EventArgs e);
		
		/// <summary>
		/// Backing delegate for the event; add and remove are synchronized on the instance.
		/// </summary>
		private OlapDataPopulatedEventHandler OlapDataPopulatedEvent;
		/// <summary>
		/// This event is triggered after data bindging has been executed.
		/// User can use this event to modify chart drawing styles and other chart view properties.
		/// </summary>
		public event OlapDataPopulatedEventHandler OlapDataPopulated
		{

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OlapDataPopulatedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OlapDataPopulatedEvent -= value;
            } 
		}

		/// <summary>
		/// Happens after the data has been populated in chart.
		/// </summary>
		public virtual void OnOlapDataPopulated()
		{
			// Raised after PopulateChartData finishes plotting, with EventArgs.Empty.
			if (OlapDataPopulatedEvent != null)
				OlapDataPopulatedEvent(this, System.EventArgs.Empty);
		}
		#endregion // Public Events

		#region Hack

		/// <summary>
		/// Applies the eight fields written by SaveSeriesProperties, in the same order:
		/// ShowLabelAsValue, SmartLabels.Enabled, FontAngle, LabelFormat, FontColor as ARGB,
		/// CustomAttributes, CustomAttributesEx and Font. Fewer than eight fields, as with the
		/// empty default, restores nothing. Malformed values make the parse calls throw.
		/// </summary>
		internal void RestoreSeriesProperties(Series series)
		{
			string[] props = seriesProperties.Split(';');
			if (props.Length <8)
				return;
		
			series.chart = this;
			series.ShowLabelAsValue = bool.Parse(props[0]);
			series.SmartLabels.Enabled = bool.Parse(props[1]);
			series.FontAngle = int.Parse(props[2]);
			// Text fields are stored as Base64 of ASCII bytes, so a ';' inside them cannot break
			// the split.
			series.LabelFormat = new string(Encoding.ASCII.GetChars(Convert.FromBase64String(props[3])));
			series.FontColor = Color.FromArgb(int.Parse(props[4]));
			series.CustomAttributes = new string(Encoding.ASCII.GetChars(Convert.FromBase64String(props[5])));			
			series.CustomAttributesEx.SetCustomAttributesEx(new string(Encoding.ASCII.GetChars(Convert.FromBase64String(props[6]))));
			
			series.Font=FontSerializer.Deserialize(props[7]);
		}

		internal void SaveSeriesProperties()
		{
			// With no series, the previous snapshot is kept.
			if (this.Series.Count == 0)
                return;
		
			Series series= this.Series[0];
			series.chart = this;
			// Only the first series is captured. The invariant culture keeps the numbers and
			// booleans readable by the parsers in RestoreSeriesProperties.
			seriesProperties = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6};{7}", series.ShowLabelAsValue, series.SmartLabels.Enabled, series.FontAngle, Convert.ToBase64String(Encoding.ASCII.GetBytes(series.LabelFormat.ToCharArray())),series.FontColor.ToArgb(),Convert.ToBase64String(Encoding.ASCII.GetBytes(series.CustomAttributes)), Convert.ToBase64String(Encoding.ASCII.GetBytes(series.CustomAttributesEx.GetCustomAttributesEx())),FontSerializer.Serialize(series.Font)); 
		}
		#endregion Hack
	}
}
