using System.Collections;
using System.Runtime.Serialization;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Levels supported by the data processing engine.
	/// </summary>
	public enum LevelType
	{
		/// <summary>
		/// No special level.
		/// </summary>
		Regular = 0x0000,

		/// <summary>
		/// The level provides two aggregations for each of the parent level's children: All and specific value for the child level.
		/// </summary>
		All = 0x0001,
		ALL = All,

		/// <summary>
		/// The level specifies a user-defined set that may consist of dimension members and other sets created by applying
		///  set operators or expressions to dimension members.
		/// </summary>
		Calculated = 0x0002,

		/// <summary>
		/// An specific temporal level: time undefined level.
		/// </summary>
		TimeUndefined = Time|0x1000,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_TIME that requires
		/// the server to perform plus, minus, parallel period, and lag function operations.
		/// </summary>
		Time = 0x0004,

		/// <summary>
		/// An specific temporal level: years.
		/// </summary>
		TimeYears         = Time|0x0010,

		/// <summary>
		/// An specific temporal level: half year
		/// </summary>
		TimeHalfYears     = Time|0x0020,

		/// <summary>
		/// An specific temporal level: quarters
		/// </summary>
		TimeQuarters      = Time|0x0040,

		/// <summary>
		/// An specific temporal level: months
		/// </summary>
		TimeMonths        = Time|0x0080,

		/// <summary>
		/// An specific temporal level: weeks
		/// </summary>
		TimeWeeks         = Time|0x0100,

		/// <summary>
		/// An specific temporal level: days
		/// </summary>
		TimeDays          = Time|0x0200,

		/// <summary>
		/// An specific temporal level: hours
		/// </summary>
		TimeHours         = Time|0x0300,

		/// <summary>
		/// An specific temporal level: minutes
		/// </summary>
		TimeMinutes       = Time|0x0400,

		/// <summary>
		/// An specific temporal level: seconds
		/// </summary>
		TimeSeconds       = Time|0x0800,

		/// <summary>
		/// The level contains quantitative members. Client applications can optimize queries that include levels of the MD_LEVEL_QUANTITATIVE or MD_LEVEL_ACCOUNT type.
		/// </summary>
		Quantitative = 0x1013,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_UTILITY (a dimension used as a utility for calculation purposes).
		/// </summary>
		Utility = 0x1016,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_ACCOUNTS that requires the server to perform tree-walking and parent calculations and may also include exceptions.
		/// </summary>
		Account = 0x1014,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_CUSTOMERS that requires the server to perform tree-walking and parent calculations and may also include exceptions.
		/// </summary>
		Customer = 0x1021,

		/// <summary>
		/// A member of a dimension group. Each member groups together customers that have similar patterns of behavior, such as shopping and payment patterns.
		/// </summary>
		CustomerGroup = 0x1022,

		/// <summary>
		/// An automatically generated level that breaks down a group of customers that represent geographically clustered related entities.
		/// </summary>
		CustomerHousehold = 0x1023,

		/// <summary>
		/// Automatically generated level for a dimension of the type MD_DIMTYPE_PRODUCTS that requires the server to perform tree-walking and parent calculations.
		/// </summary>
		Product = 0x1031,

		/// <summary>
		/// An automatically generated level that breaks down related products into groups based on their characteristics.
		/// </summary>
		ProductGroup = 0x1032,

		/// <summary>
		/// Automatically generated level for a dimension of the type MD_DIMTYPE_SCENARIO that requires the server to perform tree-walking and parent calculations and may also include exceptions.
		/// </summary>
		Scenario = 0x1015,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_ORGANIZATION .
		/// </summary>
		OrgUnit = 0x1011,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_BILL_OF_MATERIALS.
		/// </summary>
		BomResource = 0x1012,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_ORGANIZATION .
		/// </summary>
		Company = 0x1042,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_ORGANIZATION .
		/// </summary>
		Person = 0x1041,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_CURRENCY_SOURCE .
		/// </summary>
		CurrencySource = 0x1051,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_CURRENCY_DESTINATION .
		/// </summary>
		CurrencyDestination = 0x1052,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_PROMOTION .
		/// </summary>
		Promotion = 0x1071,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_CHANNEL .
		/// </summary>
		Channel = 0x1061,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_SALES_REPRESENTATIVE .
		/// </summary>
		Representative = 0x1062,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoContinent = 0x2001,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoRegion = 0x2002,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoCountry = 0x2003,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoStateOrProvince = 0x2004,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoCity = 0x2006,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoPostalCode = 0x2007,

		/// <summary>
		/// An automatically generated level for a dimension of the type MD_DIMTYPE_GEOGRAPHY .
		/// </summary>
		GeoPoint = 0x2008,


	}

	/// <summary>
	/// Dimension types supported by the data processing engine.
	/// </summary>
	public enum DimensionType
	{
		Unknown = 0,
		Time = 0x0001,
		Measure = 0x0002,
		Measures = Measure,
		Other = 0x0003,
		Quantitative = 0x0005,
		Accounts = 0x0006,
		Customers = 0x0007,
		Products = 0x0008,
		Scenario = 0x0009,
		Utility = 0x000A,
		Currency = 0x000B,
		Rates = 0x000C,
		Channel = 0x000D,
		Promotion = 0x000E,
		Organization = 0x000F,
		BillOfMaterials = 0x0010,
		Geography = 0x0011
	}


	/// <summary>
	/// Filter top bottom value type.
	/// </summary>
	public enum FilterTopBottomValueType
	{
		Items = 0x00,
		Percent = 0x01,
		Count = Items
	}

	/// <summary>
	/// Filter top bottom type.
	/// </summary>
	public enum FilterTopBottomType
	{
		None = 0x00,
		Top = 0x01,
		Bottom = 0x02
	}

	/// <summary>
	/// Filter condition
	/// </summary>
	public enum FilterCondition 
	{
		/// <summary>
		/// No filter condition
		/// </summary>
		None = 0x00,
		/// <summary>
		/// Equal filter condition
		/// </summary>
		Equal = 0x01,
		/// <summary>
		/// Not equal filter condition
		/// </summary>
		NotEqual = 0x02,
		/// <summary>
		/// More than (&gt;) filter condition
		/// </summary>
		More = 0x03,
		/// <summary>
		/// More than or equal (&gt;=) filter condition
		/// </summary>
		MoreOrEqual = 0x04,
		/// <summary>
		/// Less than (&lt;) filter condition
		/// </summary>
		Less = 0x05,
		/// <summary>
		/// Less than or equal (&lt;=) filter condition
		/// </summary>
		LessOrEqual = 0x06,
		/// <summary>
		/// Between two boundaries filter condition
		/// </summary>
		Between = 0x07,
		/// <summary>
		/// Not between filter condition, supported only for the MDX queries
		/// </summary>
		NotBetween = 0x08,
		GreaterThan = More,
		GreaterThanOrEqual = MoreOrEqual,
		LessThan = Less,
		LessThanOrEqual = LessOrEqual
	}


	/// <summary>
	/// Member sort ordering type.
	/// </summary>
	public enum MemberSortOrder
	{
		None = 0,
		Ascending = 1,
		Descending = 2
	}

	/// <summary>
	/// Cache type.
	/// </summary>
	public enum SchemaCacheType
	{
		/// <summary>
		/// No cache.
		/// </summary>
		None = 0,
		/// <summary>
		/// A cache on the session level. This does not require Application cache log on but is lost once session object expires.
		/// </summary>
		Session = 1,
		/// <summary>
		/// A cache on the application level. Requires Application cache log on but does not expire when session expires.
		/// </summary>
		Application = 2,
		/// <summary>
		/// The schema is loaded with its members; child members fetched later are replaced by the preloaded instances.
		/// </summary>
		PreloadedCache = 3,
		/// <summary>
		/// A cache held by the data provider instance itself.
		/// </summary>
		InMemoryCache = 4
	}


	/// <summary>
	/// Represents the OLAP data provider interface.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public interface IDataProvider : ISerializable
	{

		/// <summary>
		/// Gets a value indicating if the slicer axis for this provider support multiple member selection.
		/// </summary>
		bool SupportsMultipleSlicerMemberSelection
		{
			get;
		}
		
		/// <summary>
		/// Gets a value indicating of the data provider is connected to a data source.
		/// </summary>
		bool IsConnected
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating if data provider supports on-demand member retrieval.
		/// </summary>
		bool SupportsMembersOnDemand
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating if this data provider supports multiple cubes in one catalog.
		/// </summary>
		bool SupportsCubes
		{
			get;
		}

		/// <summary>
		/// Gets an already executed cell set.
		/// </summary>
		CellSet CurrentCellSet
		{
			get;
		}

		/// <summary>
		/// Gets catalog name.
		/// </summary>
		string CatalogName
		{
			get;
		}

		/// <summary>
		/// Gets or sets session key allowed data provider to persist cube data schema information
		/// between engine calls.
		/// </summary>
		string SessionKey
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the current cache type for the schema caching mechanism.
		/// </summary>
		SchemaCacheType CacheType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating if data provider should return parent level of the level specified on the axis.
		/// True if parent level is returned, false if level specified on the axis is returned.
		/// </summary>
		bool ShouldUpdateParentLevel
		{
			get;
			set;
		}

		/// <summary>
		/// Returns a list of cubes available in the database or catalog.
		/// </summary>
		/// <returns>CubeInfoCollection instance that contains information about all cubes in the data provider's catalog.</returns>
		CubeInfoCollection GetCubesInfo();

		/// <summary>
		/// Gets cube data schema for the cube.
		/// For the current OLAP provider based on the OLE DB for OLAP standard, calls IDBSchemaRowset::GetSchemaRowset() method.
		/// </summary>
		/// <param name="cubeName">Cube name.</param>
		/// <returns>CubeDataSchema instance that contains cube data schema information.</returns>
		CubeDataSchema GetDataSchema(string cubeName);

		/// <summary>
        /// Returns members for the specified level.
		/// </summary>
		/// <param name="level">An existing level.</param>
		/// <returns>MemberCollection instance that contains requested level members.</returns>
		MemberCollection GetLevelMembers(Level level);

		/// <summary>
		/// Gets child members for the specified member.
		/// </summary>
		/// <param name="member">An exting member.</param>
		/// <returns>Collection of child members.</returns>
		MemberCollection GetChildMembers(Member member);

		/// <summary>
		/// Gets limited number of child members for the specified member.
		/// </summary>
		/// <param name="member">An existing member.</param>
		/// <param name="start">Start index of child members.</param>
		/// <param name="count">Number of members to return, -1 for all members.</param>
		/// <param name="sortOrder">Sort order type. 0 = No sort, 1 = Ascending, 2 = Descending.</param>
		/// <returns>Collection of child members.</returns>
		MemberCollection GetChildMembers(Member member, long start, long count, MemberSortOrder sortOrder);

		/// <summary>
		/// Gets parent member for the given member.
		/// </summary>
		/// <param name="member">An existing member.</param>
		/// <returns>Parent member instance.</returns>
		Member GetParentMember(Member member);

		/// <summary>
		/// Returns a cell for the specified set of indexes.
		/// </summary>
		/// <param name="cellSet">An executed cell set instance.</param>
		/// <param name="indexes">Indexes of the cell to return.</param>
		/// <returns>A Cell instance that represents a single-cell data point</returns>
		Cell GetCell(CellSet cellSet, params int[] indexes);

		/// <summary>
		/// Closes a connection to the Server.
		/// </summary>
		void Close();

		/// <summary>
		/// Opens an existing connection to the Server.
		/// </summary>
		void Open();

		/// <summary>
		/// Returns a list of available catalogs.
		/// This method surrogates the ADOMD.NET CatalogCollection type.
		/// </summary>
		string[] GetAvailableCatalogNames();

		/// <summary>
		/// Returns whether specified member is the top member or not.
		/// I.e. whether it is the member with the parent step 0.
		/// </summary>
		/// <param name="member">A member whose parent step to check.</param>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		bool IsTopLevelMember(Member member);

        /// <summary>
        /// Executes a standard query. Returns a <see cref="CellSet"/>.
        /// </summary>
        /// <param name="cubeDataSchema">Cube data schema to query the Server.</param>
        /// <param name="nonEmpty">Specifies whether to return non-empty cells only.</param>
        /// <param name="requestedAxes">AxisDescriptorCollection that specifies whether to request into the query. Must have at least one element inside the collection.</param>
        /// <param name="slicer">AxisDescriptor that used to slice the query.</param>
        /// <param name="paging">Instance of CellSetPaging class, which holds paging infromation: columns start index and column size, rows start index and row size.</param>
        /// <param name="expandedTuples">If a dimension is in rows, will return only expanded rows.</param>
        /// <returns></returns>
        CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer, CellSetPaging paging, ArrayList expandedTuples);

        /// <summary>
        /// Executes a standard query. Returns a <see cref="CellSet"/>.
        /// </summary>
        /// <param name="cubeDataSchema">Cube data schema to query the Server.</param>
        /// <param name="nonEmpty">Specifies whether to return non-empty cells only.</param>
        /// <param name="requestedAxes">AxisDescriptorCollection that specifies whether to request into the query. Must have at least one element inside the collection.</param>
        /// <param name="slicer">AxisDescriptor that used to slice the query.</param>
        /// <param name="updateCurrentCellSet">If true, then current cell set will be updated.</param>
        /// <returns></returns>
        CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer, bool updateCurrentCellSet);

       /// <summary>
        /// Executes a standard query. Returns a <see cref="CellSet"/>.
       /// </summary>
       /// <param name="cubeDataSchema">Cube data schema to query the Server.</param>
       /// <param name="nonEmpty">Specifies whether to return non-empty cells only.</param>
       /// <param name="requestedAxes">AxisDescriptorCollection that specifies whether to request into the query. Must have at least one element inside the collection.</param>
       /// <param name="slicer">AxisDescriptor that used to slice the query.</param>
       /// <returns></returns>
        CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmpty, AxisDescriptorCollection requestedAxes, AxisDescriptor slicer);

		/// <summary>
		/// Gets members count for the specified level.
		/// </summary>
		/// <param name="level">An existing level.</param>
		/// <returns>Members count</returns>
		int GetLevelMembersCount(Level level);

		/// <summary>
		/// Gets child members count for the specified member.
		/// </summary>
		/// <param name="member">An existing member.</param>
		/// <returns>Child members count</returns>
		int GetChildMembersCount(Member member);

		/// <summary>
		/// Returns members limited by start index, count and sorting order.
		/// </summary>
		/// <param name="level">level to return members of</param>
		/// <param name="start">start index</param>
		/// <param name="count">count</param>
		/// <param name="memberSortOrder">sorting order</param>
		/// <returns></returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		MemberCollection GetLevelMembers(Level level, long start, int count, MemberSortOrder memberSortOrder);

		/// <summary>
		/// Gets level by UniqueName and DataSchema.
		/// </summary>
		/// <param name="dataSchema">CubeDataSchema, where Level should be found</param>
		/// <param name="uniqueName">Unique name of the level in a form [DimName].[LevelName]</param>
		/// <returns>Level</returns>
		Level GetLevelByUniqueName(CubeDataSchema dataSchema, string uniqueName);
	}


	/// <summary>
	/// Represents a handle to a method that returns a localized caption of the KPI
	/// for specific KPI method type.
	/// </summary>
	public delegate string LocalizedKpiMethodCaptionGetter(KpiExpression kpi);
}
