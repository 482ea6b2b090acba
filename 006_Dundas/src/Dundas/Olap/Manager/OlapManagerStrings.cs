namespace Dundas.Olap.Manager{
	/// <summary>
    /// Holds OlapManager strings information
    /// </summary>
    public class OlapManagerStrings : LocalizableStrings {

        /// <summary>
        /// Pager total pages caption
        /// </summary>
        public string PagerTotalPagesCaption {
            get { return _PagerTotalPagesCaption; }
            set { _PagerTotalPagesCaption = value; }
        }

        /// <summary>
        /// Switch to simple view command tooltip
        /// </summary>
        public string SwitchToSimpleViewCommandTooltip {
            get { return _switchToSimpleViewCommandTooltip; }
            set { _switchToSimpleViewCommandTooltip = value; }
        }

        /// <summary>
        /// Switch to advanced view command tooltip
        /// </summary>
        public string SwitchToAdvancedViewCommandTooltip {
            get { return _switchToAdvancedViewCommandTooltip; }
            set { _switchToAdvancedViewCommandTooltip = value; }
        }

		/// <summary>
		/// The data title and text.
		/// </summary>
		public string DataTitleAndText {
			get { return _dataTitleAndText; }
			set { _dataTitleAndText = value; }
		}

        /// <summary>
        /// The data title by text.
        /// </summary>
        public string DataTitleByText {
            get { return _dataTitleByText; }
            set { _dataTitleByText = value; }
        }

		/// <summary>
		/// Gets or sets the open dialog title.
		/// </summary>
		/// <value>The open dialog title.</value>
		public string OpenDialogTitle {
			get { return _openDialogTitle; }
			set { _openDialogTitle = value; }
		}

		/// <summary>
		/// Gets or sets the save dialog title.
		/// </summary>
		/// <value>The save dialog title.</value>
		public string SaveDialogTitle {
			get { return _saveDialogTitle; }
			set { _saveDialogTitle = value; }
		}

		/// <summary>
		/// Gets or sets the kpi value caption.
		/// </summary>
		/// <value>The kpi value caption.</value>
		public string KpiValueCaption {
			get { return _kpiValueCaption; }
			set { _kpiValueCaption = value; }
		}

		/// <summary>
		/// Gets or sets the kpi goal caption.
		/// </summary>
		/// <value>The kpi goal caption.</value>
		public string KpiGoalCaption {
			get { return _kpiGoalCaption; }
			set { _kpiGoalCaption = value; }
		}

		/// <summary>
		/// Gets or sets the kpi status caption.
		/// </summary>
		/// <value>The kpi status caption.</value>
		public string KpiStatusCaption {
			get { return _kpiStatusCaption; }
			set { _kpiStatusCaption = value; }
		}

		/// <summary>
		/// Gets or sets the kpi trend caption.
		/// </summary>
		/// <value>The kpi trend caption.</value>
		public string KpiTrendCaption {
			get { return _kpiTrendCaption; }
			set { _kpiTrendCaption = value;}
		}

		/// <summary>
		/// Gets or sets the sorting text.
		/// </summary>
		/// <value>The sorting text.</value>
		public string SortingText {
			get { return _sortingText; }
			set { _sortingText = value; }
		}

		/// <summary>
		/// Gets or sets the filtering text.
		/// </summary>
		/// <value>The filtering text.</value>
		public string FilteringText {
			get { return _filteringCriteria; }
			set { _filteringCriteria = value; }
		}

		/// <summary>
		/// Gets or sets the between.
		/// </summary>
		/// <value>The between.</value>
		public string Between {
			get { return _between; }
			set { _between = value; }
		}

		/// <summary>
		/// Gets or sets the not between.
		/// </summary>
		/// <value>The not between.</value>
		public string NotBetween {
			get { return _notBetween; }
			set { _notBetween = value; }
		}

		/// <summary>
		/// Gets or sets the top/bottom filtering text.
		/// </summary>
		/// <value>The top/bottom filtering text.</value>
		public string FilteringTopBottom {
			get { return _filteringTopBottom; }
			set { _filteringTopBottom = value; }
		}

		/// <summary>
		/// Gets or sets the top text.
		/// </summary>
		/// <value>The top text.</value>
		public string TopText {
			get { return _topText; }
			set { _topText = value; }
		}

		/// <summary>
		/// Gets or sets the bottom text.
		/// </summary>
		/// <value>The bottom text.</value>
		public string BottomText {
			get { return _bottomText; }
			set { _bottomText = value; }
		}

		/// <summary>
		/// Gets or sets the sorting filtering dialog title.
		/// </summary>
		/// <value>The sorting filtering dialog title.</value>
		public string SortingFilteringDialogTitle {
			get { return _sortingFilteringDialogTitle; }
			set { _sortingFilteringDialogTitle = value; }
		}

		/// <summary>
		/// Gets or sets the edit dimension dialog title.
		/// </summary>
		/// <value>The edit dimension dialog title.</value>
		public string EditDimensionDialogTitle {
			get { return _editDimensionDialogTitle; }
			set { _editDimensionDialogTitle = value; }
		}

		/// <summary>
		/// Gets or sets the cube dimension browser title.
		/// </summary>
		/// <value>The cube dimension browser title.</value>
		public string CubeDimensionBrowserTitle {
			get { return _cubeDimensionBrowserTitle; }
			set { _cubeDimensionBrowserTitle = value; }
		}

		/// <summary>
		/// Gets or sets the cube selector title.
		/// </summary>
		/// <value>The cube selector title.</value>
		public string CubeSelectorTitle {
			get { return _cubeSelectorTitle; }
			set { _cubeSelectorTitle = value; }
		}

		/// <summary>
		/// Gets or sets the axis title.
		/// </summary>
		/// <value>The axis title.</value>
		public string AxisTitle {
            get { return _axisTitle; }
            set { _axisTitle = value; }
        }

        /// <summary>
        /// Gets or sets the name of the current report.
        /// </summary>
        /// <value>The name of the current report.</value>
        public string CurrentReportName {
            get { return _currentReportName; }
            set { _currentReportName = value; }
        }

        /// <summary>
        /// Gets or sets the chart caption.
        /// </summary>
        /// <value>The chart caption.</value>
        public string ChartCaption {
            get { return _chartCaption; }
            set { _chartCaption = value; }
        }

        /// <summary>
        /// Gets or sets the grid caption.
        /// </summary>
        /// <value>The grid caption.</value>
        public string GridCaption {
            get { return _gridCaption; }
            set { _gridCaption = value; }
        }

        /// <summary>
        /// Gets or sets the no data chart title.
        /// </summary>
        /// <value>The no data chart title.</value>
        public string NoDataChartTitle {
            get { return _noDataChartTitle; }
            set { _noDataChartTitle = value; }
        }

        /// <summary>
        /// Gets or sets the name of the measures.
        /// </summary>
        /// <value>The name of the measures.</value>
        public string MeasuresCaption {
            get { return _measuresCaption; }
            set { _measuresCaption = value; }
        }

        /// <summary>
        /// Gets or sets the name of the KPIs.
        /// </summary>
        /// <value>The name of the KPIs.</value>
        public string KpisCaption {
            get { return _kpisCaption; }
            set { _kpisCaption = value; }
        }

        /// <summary>
        /// Gets or sets the value caption.
        /// </summary>
        /// <value>The value caption.</value>
        public string ValueCaption {
            get { return _valueCaption; }
            set { _valueCaption = value; }
        }

        string _PagerTotalPagesCaption      = ManagerSupport.ResourceStrings.a("ᒽᓘᓝᓊᓕᒏᓗᓋᓜᓙᒤᒹᓊᓐᓎᓜᒣᒉ");
        string _switchToSimpleViewCommandTooltip = ManagerSupport.ResourceStrings.a("ᒼᓠᓒᓝᓌᓑᒉᓝᓘᒉᒼᓒᓖᓙᓕᓎᒉᒿᓒᓎᓠ");
        string _switchToAdvancedViewCommandTooltip = ManagerSupport.ResourceStrings.a("ᒼᓠᓒᓝᓌᓑᒉᓝᓘᒉᒪᓍᓟᓊᓗᓌᓎᓍᒉᒿᓒᓎᓠ");
        string _dataTitleAndText    = ManagerSupport.ResourceStrings.a("ᒉᓊᓗᓍᒉ");
		string _dataTitleByText		= ManagerSupport.ResourceStrings.a("ᒉᓋᓢᒉ");
		string _openDialogTitle		= ManagerSupport.ResourceStrings.a("ᒸᓙᓎᓗᒉᒻᓎᓙᓘᓛᓝᓜ");
		string _saveDialogTitle		= ManagerSupport.ResourceStrings.a("ᒼᓊᓟᓎᒉᒻᓎᓙᓘᓛᓝᓜ");
		string _kpiValueCaption		= ManagerSupport.ResourceStrings.a("ᒿᓊᓕᓞᓎ");
		string _kpiGoalCaption		= ManagerSupport.ResourceStrings.a("ᒰᓘᓊᓕ");
		string _kpiStatusCaption	= ManagerSupport.ResourceStrings.a("ᒼᓝᓊᓝᓞᓜ");
		string _kpiTrendCaption		= ManagerSupport.ResourceStrings.a("ᒽᓛᓎᓗᓍ");
        string _sortingText = ManagerSupport.ResourceStrings.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮᒉᒌᒼᒸᒻᒽᒸᒻᒭᒮᒻᒉᓋᓢᒉᒌᒶᒮᒪᒼᒾᒻᒮᒷᒪᒶᒮ");
		string _filteringCriteria	= ManagerSupport.ResourceStrings.a("ᓀᓑᓎᓛᓎᒉᒌᒶᒮᒪᒼᒾᒻᒮᒷᒪᒶᒮ");
		string _between				= ManagerSupport.ResourceStrings.a("ᓋᓎᓝᓠᓎᓎᓗᒉᒌᒿᒪᒵᒚᒉᓊᓗᓍᒉᒌᒿᒪᒵᒛ");
		string _notBetween			= ManagerSupport.ResourceStrings.a("ᓗᓘᓝᒉᓋᓎᓝᓠᓎᓎᓗᒉᒌᒿᒪᒵᒚᒉᓊᓗᓍᒉᒌᒿᒪᒵᒛ");
		string _filteringTopBottom	= ManagerSupport.ResourceStrings.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮᒉᒌᒼᒸᒻᒽᒸᒻᒭᒮᒻᒉᓋᓢᒉᒌᒶᒮᒪᒼᒾᒻᒮᒷᒪᒶᒮ");
		string _topText				= ManagerSupport.ResourceStrings.a("ᓝᓘᓙᒉ");
		string _bottomText			= ManagerSupport.ResourceStrings.a("ᓋᓘᓝᓝᓘᓖᒉ");
		string _sortingFilteringDialogTitle = ManagerSupport.ResourceStrings.a("ᒼᓘᓛᓝᓒᓗᓐᒉᓊᓗᓍᒉᒯᓒᓕᓝᓎᓛᓒᓗᓐ");
		string _editDimensionDialogTitle = ManagerSupport.ResourceStrings.a("ᒮᓍᓒᓝᒉᒌᒪᓁᒲᒼᒷᒪᒶᒮᒉᒪᓡᓒᓜᒉᒲᓝᓎᓖ");
		string _cubeDimensionBrowserTitle = ManagerSupport.ResourceStrings.a("ᒶᓎᓊᓜᓞᓛᓎᓜᒉᓊᓗᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᓜ");
		string _cubeSelectorTitle	= ManagerSupport.ResourceStrings.a("ᒼᓎᓕᓎᓌᓝᓎᓍᒉᓌᓞᓋᓎ");
		string _axisTitle			= ManagerSupport.ResourceStrings.a("ᒌᒪᓁᒲᒼᒷᒪᒶᒮ");
        string _currentReportName   = ManagerSupport.ResourceStrings.a("ᒬᓞᓛᓛᓎᓗᓝᒉᒻᓎᓙᓘᓛᓝ");
        string _chartCaption        = ManagerSupport.ResourceStrings.a("ᒬᓑᓊᓛᓝ");
        string _gridCaption         = ManagerSupport.ResourceStrings.a("ᒰᓛᓒᓍ");
        string _noDataChartTitle    = ManagerSupport.ResourceStrings.a("ᒷᓘᒉᒭᓊᓝᓊᒉᒪᓟᓊᓒᓕᓊᓋᓕᓎ");
        string _measuresCaption     = OlapManager.MeasuresName;
        string _kpisCaption         = OlapManager.KpisName;
        string _valueCaption        = ManagerSupport.ResourceStrings.a("ᒿᓊᓕᓞᓎᒣᒉ");
        /// <summary>
        /// Gets or sets the caption of the ascending sort order.
        /// </summary>
        public string MemberSortOrderAscending {
            get { return _memberSortOrderAscending; }
            set { _memberSortOrderAscending = value; }
        }

        /// <summary>
        /// Gets or sets the caption of the descending sort order.
        /// </summary>
        public string MemberSortOrderDescending {
            get { return _memberSortOrderDescending; }
            set { _memberSortOrderDescending = value; }
        }

        /// <summary>
        /// Gets or sets the caption of the unsorted order.
        /// </summary>
        public string MemberSortOrderNone {
            get { return _memberSortOrderNone; }
            set { _memberSortOrderNone = value; }
        }

        /// <summary>
        /// Gets or sets the name of the categorical axis.
        /// </summary>
        public string DataAxisTypeCategorical {
            get { return _dataAxisTypeCategorical; }
            set { _dataAxisTypeCategorical = value; }
        }

        /// <summary>
        /// Gets or sets the name of the series axis.
        /// </summary>
        public string DataAxisTypeSeries {
            get { return _dataAxisTypeSeries; }
            set { _dataAxisTypeSeries = value; }
        }

        /// <summary>
        /// Gets or sets the name of the slicer axis.
        /// </summary>
        public string DataAxisTypeSlicer {
            get { return _dataAxisTypeSlicer; }
            set { _dataAxisTypeSlicer = value; }
        }

        /// <summary>
        /// Gets or sets the text before the dimension name in the message of an unknown dimension.
        /// </summary>
        public string UnableToFindDimensionException1 {
            get { return _unableToFindDimensionException1; }
            set { _unableToFindDimensionException1 = value; }
        }

        /// <summary>
        /// Gets or sets the text after the dimension name in the message of an unknown dimension.
        /// </summary>
        public string UnableToFindDimensionException2 {
            get { return _unableToFindDimensionException2; }
            set { _unableToFindDimensionException2 = value; }
        }

        string _memberSortOrderAscending = "Ascending";
        string _memberSortOrderDescending = "Descending";
        string _memberSortOrderNone = "None";
        string _dataAxisTypeCategorical = "Columns";
        string _dataAxisTypeSeries = "Rows";
        string _dataAxisTypeSlicer = "Slicer";
        string _unableToFindDimensionException1 = "Unable to find dimension '";
        string _unableToFindDimensionException2 = "' on the categorical or series axis.";
        #region ctor
        /// <summary>
        /// Creates a new OlapManagerStrings.
        /// </summary>
        public OlapManagerStrings() {}
        #endregion ctor
    }
}
