/*
 * Holds the metadata of one cube apart from its data. Dimensions, measures, named sets and KPIs
 * sit in collections owned by the schema, and two lookup tables map unique names to levels and to
 * members. Searches for hierarchies and levels walk dimensions, then hierarchies, then levels. A
 * unique-name level lookup uses the level table and can ask the IDataProvider for a level that is
 * missing. Member lookups go through FindMember, which tries the member table first, then the
 * named level, then a scan of every dimension. The tables are only read here, so the code that
 * loads levels and members must fill them for lookups to succeed. Dispose tears down every owned
 * item and sets the collections to null.
 */
namespace Dundas.Olap.Data
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	
	#region CubeData Schema
	/// <summary>
	/// Class represents the scheme that defined cube data independant of the underlying data source.
	/// It enables the seperation of the layout from the actual daTa which enables the user to design the chart
	/// and then run agains the data.
	/// </summary>
	[Serializable]
	public class CubeDataSchema : IDisposable
	{
		/// <summary>
		/// Member variable that stores the description of the cube.  
		/// </summary>
		private CubeInfo m_cubeInfo;

		/// <summary>
		/// Member variable referencing DataProvider instance.
		/// </summary>
		private IDataProvider m_dataProvider;

		/// <summary>
		/// Member variable referencing the Collections of dimensions.
		/// </summary>
		private DimensionCollection m_dimensions;

		/// <summary>
		/// Member variable referencing the Collections of measures.
		/// </summary>
		private MeasureCollection m_measures;

		/// <summary>
		/// Member variable referencing the Collections of Named Sets.
		/// </summary>
		private NamedSetCollection m_namedSets;
		
		/// <summary>
		/// Member variable to hold a unique table of Members. Key = UniqueName
		/// </summary>
		private Dictionary<string, Member> m_uniqueMemberNameTable = new Dictionary<string, Member>();

		/// <summary>
		/// Member variable to hold a unique table of Levels. Key = UniqueName
		/// </summary>
		private Dictionary<string, Level> m_uniqueLevelNameTable = new Dictionary<string, Level>();

		/// <summary>
		/// Member variable referencing the Kpi collection.
		/// </summary>
		private KpiCollection m_kpiCollection;

		/// <summary>
		/// Method that is called to retrieve KPI calculation method caption localized
		/// </summary>
		public LocalizedKpiMethodCaptionGetter GetLocalizedKpiMethodCaption = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CubeDataSchema()
		{
			// Both constructors must run this, because the lookups iterate Dimensions directly.
			this.InitializeCollections();
		}

		/// <summary>
		/// Constructor that takes a DataProvider instance.
		/// </summary>
		/// <param name="dataProvider">A Dundas.Olap.Data.IDataProvider instance that can interface with a metadata source.</param>
		public CubeDataSchema(
			IDataProvider dataProvider)
		{
			// The provider is optional. Without one, forced lookups return only what is already in
			// the tables.
			m_dataProvider = dataProvider;

			this.InitializeCollections();
		}

		#region Public properties

		/// <summary>
		/// Gets or sets a CubeInfo object that provides the description of the cube.
		/// </summary>
		[
		Description("Gets or sets a CubeInfo object that provides the description of the cube."),
		DefaultValue( null )
		]
		public CubeInfo CubeInfo
		{
			get
			{
				return m_cubeInfo;
			}
			set
			{
				m_cubeInfo = value;
			}
		}

		/// <summary>
		/// Gets a collection of the cube dimensions.
		/// </summary>
		[
		Description("Gets a collection of the cube dimensions."),
		DefaultValue( null )
		]
		public DimensionCollection Dimensions
		{
			get
			{
				return m_dimensions;
			}
		}

		/// <summary>
		/// Gets a collection of cube measures.
		/// </summary>
		[
		Description("Gets a collection of cube measures."),
		DefaultValue( null )
		]
		public MeasureCollection Measures
		{
			get
			{
				return m_measures;
			}
		}

		/// <summary>
		/// Gets a collection of cube named sets.
		/// </summary>
		[
		Description("Gets a collection of cube named sets."),
		DefaultValue( null )
		]
		public NamedSetCollection NamedSets
		{
			get
			{
				return m_namedSets;
			}
		}

		/// <summary>
		/// Gets or sets the IDataProvider that retrieved the schema.
		/// </summary>
		[
		Description("Gets or sets the IDataProvider that retrieved the schema."),
		DefaultValue( null )
		]
		public IDataProvider DataProvider
		{
			get
			{
				return m_dataProvider;
			}
			// Replacing the provider affects only later forced level lookups. Items already found
			// stay in the tables.
			set
			{
				m_dataProvider = value;
			}
		}

		/// <summary>
		/// Gets a table of the Cube's Members. Key = UniqueName
		/// </summary>
		public Dictionary<string, Member> UniqueMemberNameTable
		{
			get
			{
				// The dictionary itself is returned, so callers can add members to it. FindMember
				// reads it on every unique-name search.
				return m_uniqueMemberNameTable;
			}
		}

		/// <summary>
		/// Gets a table of the Cube's Levels. Key = UniqueName
		/// </summary>
		public Dictionary<string, Level> UniqueLevelNameTable
		{
			get
			{
				// The dictionary itself is returned so callers can register levels.
				// FindLevelByUniqueName reads it, and Dispose disposes every level stored in it.
				return m_uniqueLevelNameTable;
			}
		}

		/// <summary>
		/// Gets a collection of the cube KPIs.
		/// </summary>
		public KpiCollection KPIs
		{
			get
			{
				return m_kpiCollection;
			}
		}

		#endregion

		#region Serialization callback methods

		/// <summary>
		/// Clears the non-serializable values when object is being serialized.
		/// </summary>
		/// <param name="context"></param>
		[OnSerializing]
		internal void ResetCaptionGetter(StreamingContext context)
		{
			// The delegate is cleared before the schema is written. After serialization, even the
			// instance that was serialized has GetLocalizedKpiMethodCaption set to null until it
			// is assigned again.
			GetLocalizedKpiMethodCaption = null;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Locates a Hierarchy from it's unique name.
		/// </summary>
		/// <param name="uniqueName">Unique name of Hierarchy to locate.</param>
		/// <returns>Hierarchy instance if found; otherwise null.</returns>
		public Hierarchy FindHierarchyByUniqueName( string uniqueName )
		{
			// This is a linear search in which the first match wins. The == comparison is ordinal
			// and case-sensitive.
			foreach( Dimension dimension in this.Dimensions )
			{
				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					if( hierarchy.UniqueName == uniqueName )
					{
						return hierarchy;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Locates a Hierarchy from it's name.
		/// </summary>
		/// <param name="name">Name of Hierarchy to locate.</param>
		/// <returns>Hierarchy instance if found; otherwise null.</returns>
		public Hierarchy FindHierarchyByName( string name )
		{
			// Names need not be unique across dimensions, so the first matching hierarchy in
			// collection order decides the result.
			foreach( Dimension dimension in this.Dimensions )
			{
				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					if( hierarchy.Name == name )
					{
						return hierarchy;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Locates a Level from it's unique name.
		/// </summary>
		/// <param name="uniqueName">Unique name of Level to locate.</param>
		/// <returns>Level instance if found; otherwise null.</returns>
		public Level FindLevelByUniqueName( string uniqueName )
		{
			// This overload never calls the data provider. Only the level table is consulted.
			return FindLevelByUniqueName( uniqueName, false );
		}

		/// <summary>
		/// Locates a Level from it's unique name.
		/// </summary>
		/// <param name="uniqueName">Unique name of Level to locate.</param>
		/// <param name="forceLoad">If true and member is not found, query the underlying DataProvider.</param>
		/// <returns>Level instance if found; otherwise null.</returns>
		public Level FindLevelByUniqueName( string uniqueName, bool forceLoad )
		{
			// check up front to see if a unique level name has been passed in
			if (string.IsNullOrEmpty(uniqueName))
			{
				return null;
			}
			// Any name that does not start with the prefix returned by TextResolver.Resolve is
			// rejected before the table and the provider are consulted.
			if (!uniqueName.StartsWith(TextResolver.Resolve("ᓄ")))
			{
				return null;
			}

			// add the unique name to a lookup table and reference it instead of traversing all dimensions to find the level
			if (this.UniqueLevelNameTable.ContainsKey(uniqueName))
			{
				// The table is read but never written in this method. A level returned by the
				// provider below is not added here.
				return this.UniqueLevelNameTable[uniqueName];
			}

			if (forceLoad && DataProvider != null)
			{
				// The provider is asked only when forceLoad is true and a provider is set.
				// Otherwise a level missing from the table yields null.
				return this.DataProvider.GetLevelByUniqueName(this, uniqueName);
			}
			
			return null;
		}

		/// <summary>
		/// Locates a Level from its name.
		/// </summary>
		/// <param name="dimensionName">Name of the dimension the level belongs to.</param>
		/// <param name="name">Name of Level to locate.</param>
		/// <returns>Level instance if found; otherwise null.</returns>
		public Level FindLevelByName( string dimensionName, string name )
		{
			// Example: dimensionName "Time" matches a dimension whose UniqueName or Name is
			// "Time". A null or empty dimensionName searches every dimension. The first level with
			// an equal Name, in dimension, hierarchy and level order, is returned.
			foreach( Dimension dimension in this.Dimensions )
			{
				// empty dimension name indicates that any dimension would yield desired results.
				if( !string.IsNullOrEmpty( dimensionName) &&
					dimensionName != dimension.UniqueName && dimensionName != dimension.Name )
				{
					continue;
				}

				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					foreach( Level level in hierarchy.Levels )
					{
						if( level.Name == name )
						{
							return level;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Locates an OLAP Cube Member by its unique name and optionally querys the underlying
		/// DataProvider to do so.
		/// </summary>
		/// <param name="uniqueName">Unique name of Level to locate.</param>
		/// <param name="loadedMembersOnly">If false, queries the underlying DataProvider.</param>
		/// <returns>Member instance if found; otherwise null.</returns>
		public Member FindMemberByUniqueName( string uniqueName, bool loadedMembersOnly )
		{
			// An empty level name makes FindLevelByUniqueName return null, so FindMember skips the
			// level shortcut and relies on the table and the full scan.
			return FindMemberByUniqueName(string.Empty, uniqueName, loadedMembersOnly);
		}
		
		/// <summary>
		/// Locates an OLAP Cube Member by its unique name and optionally querys the underlying
		/// DataProvider to do so.
		/// </summary>
		/// <param name="levelName">The unique name of the specific member level.</param>
		/// <param name="uniqueName">Unique name of Level to locate.</param>
		/// <param name="loadedMembersOnly">If false, queries the underlying DataProvider.</param>
		/// <returns>Member instance if found; otherwise null.</returns>
		public Member FindMemberByUniqueName( string levelName, string uniqueName, bool loadedMembersOnly )
		{
			// In a unique-name search, every match is read from the member table.
			return FindMember(levelName, uniqueName, loadedMembersOnly, true);
		}

		/// <summary>
		/// Locates an OLAP Cube Member by its name and optionally querys the underlying
		/// DataProvider to do so.
		/// </summary>
		/// <param name="name">Name of Level to locate.</param>
		/// <param name="loadedMembersOnly">If false, queries the underlying DataProvider.</param>
		/// <returns>Member instance if found; otherwise null.</returns>
		public Member FindMemberByName( string name, bool loadedMembersOnly )
		{
			// An empty level name lets the scan accept members from any level.
			return FindMemberByName(string.Empty, name, loadedMembersOnly);
		}

		/// <summary>
		/// Locates an OLAP Cube Member by its name and optionally querys the underlying
		/// DataProvider to do so.
		/// </summary>
		/// <param name="levelName">The unique name of the specific member level.</param>
		/// <param name="name">Name of Level to locate.</param>
		/// <param name="loadedMembersOnly">If false, queries the underlying DataProvider.</param>
		/// <returns>Member instance if found; otherwise null.</returns>
		public Member FindMemberByName( string levelName, string name, bool loadedMembersOnly )
		{
			// A name search never uses the member table, which is keyed by unique name. Matches
			// come only from the Members of eligible levels.
			return FindMember(levelName, name, loadedMembersOnly, false);
		}

		#endregion

		#region Dispose implementation

		/// <summary>
		/// Dispose the resources held by the CubeDataSchema object
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
			System.GC.SuppressFinalize( this );
		}
		
		/// <summary>
		/// Implements the Dispose Patterns.  It disposes all the resources by calling
		/// the dispose method on owned members.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose( bool disposing )
		{
			// Dimensions are disposed first. Each one disposes its hierarchies and drops its
			// schema reference.
			if( m_dimensions != null )
			foreach( Dimension dimension in m_dimensions )
			{
				dimension.Dispose();
			}

			// Every level registered in the table is disposed before the table is cleared.
			foreach( Level level in this.m_uniqueLevelNameTable.Values )
			{
				level.Dispose();
			}
			this.m_uniqueLevelNameTable.Clear();

			// Members are only removed from the table here, not disposed.
			this.m_uniqueMemberNameTable.Clear();

			if( m_measures != null )
			foreach( Measure measure in m_measures )
			{
				measure.Dispose();
			}

			// Only the properties of the CubeInfo are emptied. The reference itself is dropped
			// further down.
			if( this.CubeInfo != null )
			{
				this.CubeInfo.Properties.Clear();
			}

			if( m_namedSets != null )
			{
				foreach( NamedSet namedSet in m_namedSets )
				{
					namedSet.Properties.Clear();
					// Named sets are not disposed. Clearing the back reference only unlinks them
					// from this schema.
					namedSet.ParentCubeDataSchema = null;
				}
				m_namedSets.Clear();
			}

			if( m_kpiCollection != null )
			{
				foreach( Kpi kpi in m_kpiCollection )
				{
					kpi.Dispose();
				}
				this.m_kpiCollection.Clear();
				// The collection is set to null after clearing, so KPIs returns null once the
				// schema is disposed.
				this.m_kpiCollection = null;
			}

			m_cubeInfo = null;
			this.m_dataProvider = null;
			// From here on Dimensions, Measures and NamedSets return null. The lookups iterate
			// these collections, so they must not be called on a disposed schema.
			this.m_dimensions = null;
			this.m_measures = null;
			this.m_namedSets = null;
		}

		#endregion

		#region Private members

		/// <summary>
		/// Initializes all child collections
		/// </summary>
		private void InitializeCollections()
		{
			// Every collection except the KPI collection receives this schema as its owner.
			m_dimensions = new DimensionCollection(this);
			m_measures = new MeasureCollection(this);
			m_namedSets = new NamedSetCollection( this );
			m_kpiCollection = new KpiCollection();
		}

		/// <summary>
		/// Locates an OLAP Cube Member by its name (or unique name) and optionally querys the underlying
		/// DataProvider to do so.
		/// </summary>
		/// <param name="levelName">The unique name of the specific member level.</param>
		/// <param name="name">Name or unique name of Member to locate.</param>
		/// <param name="loadedMembersOnly">If false, queries the underlying DataProvider.</param>
		/// <param name="uniqueNameSearch">Determines what kind of search is to be performed - using MemberName or UniqueName</param>
		/// <returns>Member instance if found; otherwise null.</returns>
		private Member FindMember(string levelName, string name, bool loadedMembersOnly, bool uniqueNameSearch)
		{
			Member returnMember = null;

			// A unique-name search starts with a direct table lookup before any scanning.
			if(uniqueNameSearch)
			{
				if(this.UniqueMemberNameTable.ContainsKey(name))
				{
					returnMember = this.UniqueMemberNameTable[name];
				}

				// With loadedMembersOnly true, the table is the only source. A miss returns null
				// without looking at levels or dimensions.
				if(returnMember != null || loadedMembersOnly)
				{
					return returnMember;
				}
			}

			// The level name goes through the unique-name lookup without forced loading. A plain
			// name returns null here and is left to the dimension scan, which also accepts plain
			// names.
			Level level = this.FindLevelByUniqueName(levelName);

			// if we can skip checking the dimensions to locate member, go ahead
			if(level != null)
			{
				// A level's members are read if they were loaded on demand, or in any case when
				// loadedMembersOnly is false.
				if(level.MembersOnDemandLoaded || loadedMembersOnly == false)
				{
					if(level.Members != null)
					{
						if(uniqueNameSearch)
						{
							// In a unique-name search the level only decides whether to look. The
							// match itself still comes from the member table.
							if(this.UniqueMemberNameTable.ContainsKey(name))
							{
								return this.UniqueMemberNameTable[name];
							}
						}
						else
						{
							// go through the members and find the one with the matching name
							foreach(Member discoveredMember in level.Members)
							{
								// The first member with an equal Name wins, so later duplicates in
								// the same level are never reached.
								if(discoveredMember.Name == name)
								{
									return discoveredMember;
								}
							}
						}
					}
				}
			}

			// Control reaches this point when no level was found or the level gave no match. The
			// scan repeats the same checks over every matching level.
			return this.FindMemberFromDimensionHierarchies(name, levelName, loadedMembersOnly, uniqueNameSearch);
		}

		/// <summary>
		/// Locates and returns a member from all the cube dimension hierarchies based in its unique name.
		/// </summary>
		/// <param name="name">Name or unique name of Member to locate.</param>
		/// <param name="levelName">The level that the member belongs to.</param>
		/// <param name="loadedMembersOnly">Only return loaded members</param>
		/// <param name="uniqueNameSearch">Determines what kind of search is to be performed - using MemberName or UniqueName</param>
		/// <returns>Member found through the dimension hierarchies.</returns>
		private Member FindMemberFromDimensionHierarchies(string name, string levelName, bool loadedMembersOnly, bool uniqueNameSearch)
		{
			// go through each dimension and then each level and get all the members
			foreach(Dimension dimension in this.Dimensions)
			{
				foreach(Hierarchy dimensionHierachy in dimension.Hierarchies)
				{
					foreach(Level dimensionLevel in dimensionHierachy.Levels)
					{
						// An empty levelName matches every level. Otherwise levelName may equal
						// either the level's plain name or its unique name.
						if(levelName.Length == 0 || levelName == dimensionLevel.Name || levelName == dimensionLevel.UniqueName)
						{
							// This applies the same eligibility rule as FindMember: members loaded
							// on demand, or loading allowed by the caller.
							if(dimensionLevel.MembersOnDemandLoaded || loadedMembersOnly == false)
							{
								if(dimensionLevel.Members != null)
								{
									if(uniqueNameSearch)
									{
										// For unique names the table decides. The loops only
										// require one eligible level whose Members is not null.
										if(this.UniqueMemberNameTable.ContainsKey(name))
										{
											return this.UniqueMemberNameTable[name];
										}
									}
									else
									{
										foreach(Member discoveredMember in dimensionLevel.Members)
										{
											if(discoveredMember.Name == name)
											{
												return discoveredMember;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The result is null when no eligible level holds a matching member.
			return null;
		}

		#endregion
	}
	#endregion
}
