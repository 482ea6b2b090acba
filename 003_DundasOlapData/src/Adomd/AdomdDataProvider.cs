using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using Dundas.Olap.Data.Mdx;
using ADODB;
using ADOMD;
using Microsoft.Win32;

namespace Dundas.Olap.Data.Adomd
{
    /// <summary>
    /// ADOMD data provider.
    /// </summary>
	[Serializable]
	[Description("PelnoDor."), ToolboxBitmap(typeof(AdomdDataProvider), "OLAP-DataProvider.ico")]
	public partial class AdomdDataProvider : Component, IDataProvider, ISerializable
	{
        #region Private Member Fields

        /// <summary>
        /// Non-serializable cached connections.
        /// 
        /// NOTE: Connections cached in this hashtable MUST belong to the 'NT AUTHORITY\SYSTEM'
        /// account in order for the Web server to be able to access the cached schema in the
        /// ASP.NET application process.
        /// </summary>
        static Hashtable _connectionCache = new Hashtable();
		
        /// <summary>
        /// Gets or sets the maximum number of returned rows.
        /// </summary>
        private int _cellCount = 0;
        
        /// <summary>
        /// Available catalog names.
        /// </summary>
        private string[] _catalogNames = new string[] {};
        
        /// <summary>
		/// Active connection.
		/// </summary>
		private ADODB.ConnectionClass _connection;

        /// <summary>
		/// Active catalog.
		/// </summary>
		private CatalogClass _catalog = null;

        /// <summary>
        /// Current cell set
        /// </summary>
        private CellSet _currentCellSet = null;

        /// <summary>
        /// Active cell set (SQL Server only)
        /// </summary>
        private ADOMD.CellsetClass _cellSet = null;

        /// <summary>
        /// Connection string.
        /// </summary>
        private string _connectionString = "Data Source=localhost; Provider=msolap; Initial Catalog=Adventure Works DW;";
        
        /// <summary>
        /// Schema cache hashtable.
        /// </summary>
		private Dictionary<string, CubeDataSchema> _schemaCache = null;

        /// <summary>
        /// Schema caching style.
        /// </summary>
        private SchemaCacheType _schemaCacheType = SchemaCacheType.InMemoryCache; 
		
        /// <summary>
        /// Cache user on which data schema was retrieved.
        /// </summary>
        private string _cachedCredentialName = string.Empty;
        
        /// <summary>
        /// User name this data provider is currently connected as.
        /// </summary>
        private string _currentUserName = string.Empty;

	    /// <summary>
	    /// Indicates whether the current user identity is part of the connection cache key.
	    /// </summary>
	    private bool _isConnectedFlag;

        /// <summary>
        /// Mdx Query Builder instance.
        /// </summary>
        private MdxQueryBuilder mdxQueryBuilder ;

        #endregion

        #region Constructors

        /// <summary>
	    /// Standard constructor.
	    /// </summary>
		public AdomdDataProvider()
		{
            mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection );
        }



		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="container">Container.</param>
		public AdomdDataProvider(IContainer container)
		{
            mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection );

            if (container != null)
            {
                container.Add(this);
            }
        }



		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="c">Streaming context.</param>
		private AdomdDataProvider(SerializationInfo info, StreamingContext c)
		{
            mdxQueryBuilder = new MdxQueryBuilder(this.SupportsMultipleSlicerMemberSelection );
            
            _connectionString = (string) info.GetValue(StringDecoder.DecodeString("ᓍᓜᓗ"), typeof(string));
		}
		
		#endregion 
		
		#region Public Properties
        /// <summary>
        /// Gets current cellset.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Description("Gets current cellset.")]
        public CellSet CurrentCellSet
        {
            get { return this._currentCellSet; }
        }



		/// <summary>
		/// Gets or sets ADOMD connection string.
		/// </summary>
		[Description("Gets or sets ADOMD connection string."),
		DefaultValue("Data Source=localhost; Provider=msolap; Initial Catalog=Adventure Works DW;")]
		public string ConnectionString
		{
			get { return this._connectionString; }
			set { this._connectionString = value; }
		}


        /// <summary>
        /// Gets or sets the cached schema map.
        /// </summary>
        [Browsable(false)] 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Description("Gets or sets the cached schema map.")]
        public Dictionary<string, CubeDataSchema> SchemaMap
        {
            get 
            {
                if (this._schemaCache == null && this._schemaCacheType == SchemaCacheType.InMemoryCache)
                {
                    this._schemaCache = new Dictionary<string, CubeDataSchema>();
                }
                return this._schemaCache; 
            }
            set 
            { 
                this._schemaCache = value; 
            }
        }



        /// <summary>
        /// Gets or sets the location of the cube schema cache.
        /// </summary>
        [Category("Caching"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(SchemaCacheType.InMemoryCache)]
        [Description("Gets or sets the location of the cube schema cache.")]
        public SchemaCacheType CacheType
        {
            get { return this._schemaCacheType; }
            set { this._schemaCacheType = value; }
        }

        /// <summary>
        /// Checks if the given member is associated with the top level.
        /// </summary>
        /// <param name="member">Member to check.</param>
        /// <returns>True if the member belongs to the top level, otherwise false.</returns>
        [Description("Checks if the given member associated with top level.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsTopLevelMember(Member member)
        {
            ADOMD.Member adomdMember = GetAdomdMember(member);
            if (adomdMember == null)
            {
                return member.LevelDepth == 0
                    && member.ParentLevel.LevelType == LevelType.All
                    && member.ParentLevel.ParentHierarchy.Name != StringDecoder.DecodeString("ᒶᓎᓊᓜᓞᓛᓎᓜ");
            }

            try
            {
                return adomdMember.Type == ADOMD.MemberTypeEnum.adMemberAll;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Connect Disconnect

        /// <summary>
		/// Checks connection open status.
		/// </summary>
		protected virtual void CheckConnection()
		{
			if( this._connection == null || this._connection.State == (int)ConnectModeEnum.adModeUnknown )
			{
				Connect();
			}
		}



		/// <summary>
		/// ADOMD connect.
		/// </summary>
		protected virtual void Connect()
		{
            // Cache non-serializable ADOMD connections under the CLR's 
            // SYSTEM account (necessary to connect to a cached schema 
            // from multiple Web server processes).
            this.ConvertCubeDefinitionToSystemAccount();

			if (this._connection == null)
			{
				this._connection = new ConnectionClass();
			}
			else
			{
				Disconnect(false);
			}

			if (this._catalog == null)
			{
				this._catalog = new CatalogClass();
			}

			this._connection.ConnectionString = this._connectionString;
			this._connection.CursorLocation = CursorLocationEnum.adUseClient;
			this._connection.Mode = ConnectModeEnum.adModeRead;

			
			this._connection.Open(this._connectionString, "", "", 0);

			this._catalog.ActiveConnection = this._connection;
		}



		/// <summary>
		/// ADOMD disconnect.
		/// </summary>
		protected virtual void Disconnect(bool disposeConnection)
		{
			if (this._connection != null)
			{
				if (this._connection.State != (int) ConnectModeEnum.adModeUnknown)
				{
					this._connection.Close();
				}
				
				if (disposeConnection)
				{
					if (this._catalog.ActiveConnection != null)
					{
						this._catalog.ActiveConnection = null;
						if (Marshal.IsComObject(this._catalog)) Marshal.ReleaseComObject(this._catalog);
						this._catalog = null;
					}

                    if (this._cellSet != null)
					{
                        if (this._cellSet.State != (int)ConnectModeEnum.adModeUnknown)
						{
                            this._cellSet.Close();
						}
                        if (Marshal.IsComObject(this._cellSet)) Marshal.ReleaseComObject(this._cellSet);
                        this._cellSet = null;
					}

					if (Marshal.IsComObject(this._connection)) Marshal.ReleaseComObject(this._connection);
                    this._connection = null;
				}
			}
		}


        #endregion
		
        #region Mdx to Axes and Tuples
        
        /// <summary>
        /// Converts ADOM Member to framework specific Member
        /// </summary>
		/// <param name="member">ADOM member</param>
		/// <param name="level">Parent level</param>
		/// <param name="parentMember">Parent member</param>
		/// <param name="drilldown">True if member is created for drilldown</param>
		/// <returns>A new instance of the <see cref="Member">Member</see> object</returns>
		private Member ConvertToMember(ADOMD.Member member, Level level, Member parentMember, bool drilldown)
		{
			Member result = new Member();

            result.Name = member.Name;
			result.UniqueName = member.UniqueName;
			result.Caption = member.Caption;
			result.Description = member.Description;
			result.LevelDepth = member.LevelDepth;
			result.LevelUniqueName = member.LevelName;
			if ( drilldown )
			{
				result.DrilledDown = member.DrilledDown;
			}
			result.HasChildMembers = member.ChildCount > 0;

			if ( result.Name.Length == 0)
			{
				result.Visible = false;
			}
			if ( result.Caption.Length == 0)
			{
				result.Caption = result.Name;
			}

			result.ParentLevel = level;
			result.ParentMember = parentMember;
            result.Properties.Add(StringDecoder.DecodeString("ᒠᒟᒯᒯᒛᒡᒢᒫᒖᒫᒯᒢᒫᒖᒝᓋᒡᒜᒖᒪᒝᒭᒢᒖᒝᒙᒝᒡᒫᒯᒠᒜᒮᒞᒯᒟ"), member);

			if (!drilldown)
			{
				result.IsTopLevelMember = IsTopLevelMember(result);
			}

			// Populate the unique member name 
			if (!drilldown && level != null && level.ParentHierarchy != null && level.ParentHierarchy.ParentDimension != null && level.ParentHierarchy.ParentDimension.ParentCubeDataSchema != null )
			{
				level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.UniqueMemberNameTable[ result.UniqueName ] = result;
			}

			return result;
		}

        /// <summary>
        /// Obtains current user
        /// </summary>
        /// <returns>current user.</returns>
        private string GetUserName()
        {
            if (Thread.CurrentPrincipal.Identity == null || !this._isConnectedFlag)
            {
                return this._connectionString;
            }

            return string.Format(StringDecoder.DecodeString("ᒥᓤᒙᓦᒧᓤᒚᓦ"),
                Thread.CurrentPrincipal.Identity.Name,
                this._connectionString);
        }



        #endregion

        #region Connect and Disconnect
        
        /// <summary>
        /// Convert CubeDataSchema to SystemAccount
        /// </summary>
		private void ConvertCubeDefinitionToSystemAccount()
		{
			if (Environment.UserInteractive)
			{
				// This method should NEVER be called from an interactive desktop application!
				return;
			}

			// Handle thread-safe access to the connection pool
			Hashtable connectionPool = _connectionCache;
			// Check if the required connection exists in the pool
			if (!connectionPool.Contains(this.GetUserName()))
			{
				// Create a new connection using the SYSTEM account
				ConnectionClass connection = new ConnectionClass();
				connection.ConnectionString = this._connectionString;
				connection.CursorLocation = CursorLocationEnum.adUseClient;
				connection.Mode = ConnectModeEnum.adModeRead;
				connection.Open(this._connectionString, "", "", 0);

				// Handle thread-safe adding of the connection into the pool
				lock (connectionPool)
				{
					if (!connectionPool.Contains(this.GetUserName()))
					{
						connectionPool.Add(this.GetUserName(),connection);
					}
					else
					{
						// A connection with same name has been added to the pool
						// by the time we got here so no need for the one we just created
						connection.Close();
						// Execute the underlying COM function call needed to release the reference
						if (Marshal.IsComObject(connection)) Marshal.ReleaseComObject(connection);
					}
				}
			}
		}

        /// <summary>
        /// Gets member for given member
        /// </summary>
        /// <param name="member">Member for which we want to get adomd member.</param>
        /// <returns></returns>
        internal ADOMD.Member GetAdomdMember(Member member)
        {
            ADOMD.Member adomdMember = null;
            Property property = member.Properties.FindByName( StringDecoder.DecodeString("ᒠᒟᒯᒯᒛᒡᒢᒫᒖᒫᒯᒢᒫᒖᒝᓋᒡᒜᒖᒪᒝᒭᒢᒖᒝᒙᒝᒡᒫᒯᒠᒜᒮᒞᒯᒟ") );
            if ( property != null  && property.Value != null )
            {
                adomdMember = property.Value as ADOMD.Member;

                // Check if the Connection is still valid
                try
                {
                    // This call throws if the connection is no longer valid
                    string caption = adomdMember.Caption;
                }
                catch (Exception)
                {
                    adomdMember = null;

                    // Re-connect and create a new valid reference
                    this.CheckConnection();
                    adomdMember = _catalog.CubeDefs[member.GetDimension().ParentCubeDataSchema.CubeInfo.Name].GetSchemaObject(SchemaObjectTypeEnum.adObjectTypeMember, member.UniqueName) as ADOMD.Member;
                    member.Properties.Remove( property );
                    member.Properties.Add( StringDecoder.DecodeString("ᒠᒟᒯᒯᒛᒡᒢᒫᒖᒫᒯᒢᒫᒖᒝᓋᒡᒜᒖᒪᒝᒭᒢᒖᒝᒙᒝᒡᒫᒯᒠᒜᒮᒞᒯᒟ") , adomdMember );
                }
            }
            else if ( member.UniqueName != null && member.UniqueName.Length > 0 )
            {
                this.CheckConnection();
                adomdMember = _catalog.CubeDefs[member.GetDimension().ParentCubeDataSchema.CubeInfo.Name].GetSchemaObject(SchemaObjectTypeEnum.adObjectTypeMember, member.UniqueName) as ADOMD.Member;
				member.Properties.Add( StringDecoder.DecodeString("ᒠᒟᒯᒯᒛᒡᒢᒫᒖᒫᒯᒢᒫᒖᒝᓋᒡᒜᒖᒪᒝᒭᒢᒖᒝᒙᒝᒡᒫᒯᒠᒜᒮᒞᒯᒟ") , adomdMember );
            }
            return adomdMember;
        }



        /// <summary>
        /// Gets cube data schema for cube name
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
		/// <returns>A new instance of the <see cref="CubeDataSchema">CubeDataSchema</see> object</returns>
        internal CubeDataSchema GetCachedSchema(string cubeName)
        {
			if (this.SchemaMap != null && this.SchemaMap.ContainsKey(cubeName))
			{
				return this.SchemaMap[cubeName];
			}
			else
			{
				return null;
			}
        }



        /// <summary>
        /// Cache Data Schema
        /// </summary>
        /// <param name="cubeDataSchema">Cube data schema.</param>
        internal void CacheSchema(CubeDataSchema cubeDataSchema)
        {
			if (this.SchemaMap != null)
			{
				this.SchemaMap[cubeDataSchema.CubeInfo.Name] = cubeDataSchema;
			}
        }

        /// <summary>
        /// Determines weather current provider supports multiple slicer member selection or not.
        /// </summary>
        /// <returns>True, if supports, otherwise false.</returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SupportsMultipleSlicerMemberSelection
        {
            get 
            {
                if (this.ConnectionString.ToUpper().IndexOf(StringDecoder.DecodeString("ᒗᒬᒾᒫ")) >= 0)
                    return false;
                return true;
            }
        }


        #endregion
		
        #region IDataProvider Members
        
        /// <summary>
		/// Gets the names of the availale catalogs. 
		/// </summary>
		/// <returns>Array of available catalog names.</returns>
		public virtual string[] GetAvailableCatalogNames()
		{
            this.CheckConnection();

            ArrayList catalogs = new ArrayList();

			if (this._connection != null)
			{
				ADODB._Recordset data = (ADODB._Recordset)this._connection.GetType().InvokeMember("OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._connection, new object[] { ADODB.SchemaEnum.adSchemaCatalogs });
				while (!data.EOF)
				{
					catalogs.Add((string)data.Fields["CATALOG_NAME"].Value);
					data.MoveNext();
				}
			}

            string[] catalogNames = new string[catalogs.Count];
            for (int i = 0; i < catalogs.Count; i++)
            {
                catalogNames[i] = (string)catalogs[i];
            }
            return catalogNames;
        }

        /// <summary>
		/// Checks connection.
		/// </summary>
		[DefaultValue(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Checks if data provider is currently connected to the data source.")]
		public virtual bool IsConnected
		{
			get
			{
				if ( this._connection != null && this._connection.State == (int)ConnectModeEnum.adModeRead )
				{
					return true;
				}
				return false;
			}
		}

        
        /// <summary>
        /// Always returns true.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [Description("Gets the flag that indicates if the data provider supports on-demand member retrieval.")]
        public virtual bool SupportsMembersOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// Checks cube support. Always returns true.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [Description("Gets the flag that indicates if the data provider supports supports multiple cubes.")]
        public virtual bool SupportsCubes
        {
            get { return true; }
        }



        /// <summary>
        /// Gets information about available cubes 
        /// </summary>
        /// <returns>Collection of <see cref="CubeInfoCollection">CubeInfoCollection</see> objects</returns>
        
        public virtual CubeInfoCollection GetCubesInfo()
        {
            this.CheckConnection();

            CubeInfoCollection cubes = new CubeInfoCollection();
            foreach (ADOMD.CubeDef cube in this._catalog.CubeDefs)
            {
                CubeInfo cubeInfo = new CubeInfo();
                cubeInfo.Name = cube.Name;
                cubeInfo.Caption = cube.Name;
                cubeInfo.Description = cube.Description;
                cubes.Add(cubeInfo);
            }
            return cubes;
        }

        /// <summary>
        /// Gets information about hierarchies, levels, measures, etc.
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <returns><see cref="CubeDataSchema">CubeDataSchema</see> object</returns>
        public virtual CubeDataSchema GetDataSchema(string cubeName)
        {
            this.CheckConnection();

            CubeDataSchema cubeDataSchema = this.GetCachedSchema(cubeName);

            if (cubeDataSchema != null)
            {
                return cubeDataSchema;
            }

            cubeDataSchema = new CubeDataSchema(this);
            
            if (cubeName.Length == 0 && this._catalog.CubeDefs.Count > 0)
            {
                cubeName = this._catalog.CubeDefs[0].Name;
            }

            bool found = false;
            try
            {
                if (this._connection != null)
                {
                    // Try to get the list of named sets if the provider supports this.
                    ADODB.Recordset setData = (ADODB.Recordset)this._connection.GetType().InvokeMember("OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._connection, new object[] { ADODB.SchemaEnum.adSchemaSets });
                    while (!setData.EOF)
                    {
                        string name = string.Empty;
                        if (setData.Fields["SET_NAME"] != null && setData.Fields["SET_NAME"].Value is string)
                        {
                            name = (string)setData.Fields["SET_NAME"].Value;
                        }

                        // Prevent duplication if both the schema provider
                        // and the cube contains the same named set
                        NamedSet namedSet = null;
                        foreach (NamedSet item in cubeDataSchema.NamedSets)
                        {
                            if (item.Name == name)
                            {
                                namedSet = item;
                                break;
                            }
                        }
                        if (namedSet == null)
                        {
                            // Brief: create a named set definition only if the named set does not
                            // exist in the schema yet.
                            namedSet = new NamedSet();
                            namedSet.Name = name;

                            if (setData.Fields[StringDecoder.DecodeString("ᒭᒮᒼᒬᒻᒲᒹᒽᒲᒸᒷ")] != null && setData.Fields[StringDecoder.DecodeString("ᒭᒮᒼᒬᒻᒲᒹᒽᒲᒸᒷ")].Value is string)
                            {
                                namedSet.Description = (string)setData.Fields[StringDecoder.DecodeString("ᒭᒮᒼᒬᒻᒲᒹᒽᒲᒸᒷ")].Value;
                            }

                            if (setData.Fields["SET_CAPTION"] != null && setData.Fields["SET_CAPTION"].Value is string)
                            {
                                namedSet.Caption = (string)setData.Fields["SET_CAPTION"].Value;
                            }

                            if (setData.Fields["EXPRESSION"] != null && setData.Fields["EXPRESSION"].Value is string)
                            {
                                namedSet.Expression = (string)setData.Fields["EXPRESSION"].Value;
                            }

                            if (setData.Fields["SET_DISPLAY_FOLDER"] != null && setData.Fields["SET_DISPLAY_FOLDER"].Value is string)
                            {
                                namedSet.DisplayFolder = (string)setData.Fields["SET_DISPLAY_FOLDER"].Value;
                            }

                            if (setData.Fields[StringDecoder.DecodeString("ᒭᒲᒶᒮᒷᒼᒲᒸᒷᒼ")] != null && setData.Fields[StringDecoder.DecodeString("ᒭᒲᒶᒮᒷᒼᒲᒸᒷᒼ")].Value is string)
                            {
                                namedSet.Dimensions = (string)setData.Fields[StringDecoder.DecodeString("ᒭᒲᒶᒮᒷᒼᒲᒸᒷᒼ")].Value;
                            }
                            
                            if (namedSet.Name.Length > 0)
                            {
                                cubeDataSchema.NamedSets.Add(namedSet);
                            }
                        }

                        setData.MoveNext();
                    }
                    setData.Close();
                }
            }
            catch
            {
                // Named sets are not supported by the provider.
            }

            foreach (CubeDef iterate in this._catalog.CubeDefs)
            {
                if (iterate.Name == cubeName)
                {
                    found = true;

                    // DataSchema
                    cubeDataSchema.CubeInfo = new CubeInfo(iterate.Name, iterate.Name, iterate.Description);


                    Dictionary<string, string> cubeDescriptions = new Dictionary<string, string>();

                    // Brief: read the measure group table
                    if (this._connection.Provider.ToUpper().StartsWith("MSOLAP"))
                    {
                        try
                        {
                            ADODB.Recordset desData = this._connection.OpenSchema(ADODB.SchemaEnum.adSchemaProviderSpecific, new object[] { null, null, cubeName, null }, StringDecoder.DecodeString("ᓤᒮᒚᒟᒛᒞᒮᒫᒯᒖᒯᒪᒢᒟᒖᒝᒛᓏᓍᒖᒫᒮᒪᒟᒖᒭᒫᒢᒙᒪᒭᒪᒯᒭᒢᒟᒫᓦ"));
                            if (desData != null && desData.Fields["MEASUREGROUP_NAME"] != null && desData.Fields["MEASUREGROUP_NAME"].Value is string && desData.Fields[StringDecoder.DecodeString("ᒶᒮᒪᒼᒾᒻᒮᒰᒻᒸᒾᒹᓈᒬᒪᒹᒽᒲᒸᒷ")] != null && desData.Fields[StringDecoder.DecodeString("ᒶᒮᒪᒼᒾᒻᒮᒰᒻᒸᒾᒹᓈᒬᒪᒹᒽᒲᒸᒷ")].Value is string)
                            {
                                while (!desData.EOF)
                                {
                                    cubeDescriptions.Add((string)desData.Fields["MEASUREGROUP_NAME"].Value, (string)desData.Fields[StringDecoder.DecodeString("ᒶᒮᒪᒼᒾᒻᒮᒰᒻᒸᒾᒹᓈᒬᒪᒹᒽᒲᒸᒷ")].Value);
                                    desData.MoveNext();
                                }
                            }
                            desData.Close();
                        }
                        catch (COMException)
                        {
                            // This schema recordset is not supported by every provider version
                        }
                    }


                    // Dimensions
                    foreach (ADOMD.Dimension md in iterate.Dimensions)
                    {
                        Dimension dimension = new Dimension();
                        dimension.Name = md.Name;
                        dimension.UniqueName = md.UniqueName;
                        dimension.Description = md.Description;
                        dimension.Caption = GetStringADODBProperty(md.Properties, "DIMENSION_CAPTION", md.Name);
                        dimension.DefaultHierarchyName = GetStringADODBProperty(md.Properties, "DEFAULT_HIERARCHY", string.Empty);
                        dimension.DimensionType = GetDimensionTypeADODBProperty(md.Properties);
                        dimension.ParentCubeDataSchema = cubeDataSchema;
                        cubeDataSchema.Dimensions.Add(dimension);

                        // Hierarchies
                        foreach (ADOMD.Hierarchy hierarchy in md.Hierarchies)
                        {
                            bool multiHierarchy = false;
                            foreach (ADODB.Property property in hierarchy.Properties)
                            {
                                if (property.Name == "HIERARCHY_ORIGIN")
                                {
                                    if (property.Value is int && ((int)property.Value & 2) == 2)
                                    {
                                        multiHierarchy = true;
                                        break;
                                    }
                                    break;
                                }
                            }
                            Hierarchy newhierarchy = new Hierarchy(multiHierarchy);
                            // Store the display folder of the hierarchy
                            newhierarchy.DisplayFolder = GetStringADODBProperty(hierarchy.Properties, "HIERARCHY_DISPLAY_FOLDER", string.Empty);
                            newhierarchy.Name = hierarchy.Name;
                            newhierarchy.UniqueName = hierarchy.UniqueName;
                            newhierarchy.Description = hierarchy.Description;
                            newhierarchy.Caption = GetStringADODBProperty(hierarchy.Properties, "HIERARCHY_CAPTION", hierarchy.Name);
                            newhierarchy.DefaultMemberUniqueName = this.GetStringADODBProperty(hierarchy.Properties, "DEFAULT_MEMBER", string.Empty);
                            newhierarchy.ParentDimension = dimension;
                            dimension.Hierarchies.Add(newhierarchy);
                            if (newhierarchy.Name.Length == 0)
                            {
                                newhierarchy.Name = newhierarchy.UniqueName.Trim(new char[] { '[', ']' });
                            }
                            // Levels
                            foreach (ADOMD.Level level in hierarchy.Levels)
                            {
                                Level newLevel = new Level();
                                newLevel.LevelType = GetLevelTypeADODBProperty(level.Properties);
                                newLevel.Name = level.Name;
                                newLevel.UniqueName = level.UniqueName;
                                newLevel.Description = level.Description;
                                newLevel.Caption = level.Caption;
                                newLevel.ParentHierarchy = newhierarchy;
                                newLevel.MembersOnDemandLoaded = false;
                                // Store the unique name for quick lookup
                                cubeDataSchema.UniqueLevelNameTable[newLevel.UniqueName] = newLevel;
                                newhierarchy.Levels.Add(newLevel);
                                if (newLevel.LevelType == LevelType.All)
                                {
                                    newhierarchy.IsAggregatable = true;
                                }

                                // Measures
                                if (dimension.DimensionType == DimensionType.Measures)
                                {
                                    foreach (ADOMD.Member member in level.Members)
                                    {
                                        Measure measure = new Measure();
                                        measure.Name = member.Name;
                                        measure.UniqueName = member.UniqueName;
                                        measure.Caption = member.Caption;
                                        measure.Description = member.Description;
                                        measure.NumericPrecision = GetIntADODBlProperty(member.Properties, StringDecoder.DecodeString("ᒷᒾᒶᒮᒻᒲᒬᓈᒹᒻᒮᒬᒲᒼᒲᒸᒷ"), 0);
                                        measure.NumericScale = GetIntADODBlProperty(member.Properties, StringDecoder.DecodeString("ᒷᒾᒶᒮᒻᒲᒬᓈᒼᒬᒪᒵᒮ"), 0);
                                        measure.Units = GetStringADODBProperty(member.Properties, "MEASURE_UNITS", string.Empty);
                                        cubeDataSchema.Measures.Add(measure);
                                    }
                                    // Brief: read the measure group of each measure
                                    try
                                    {
                                        if (this._connection != null)
                                        {
                                            ADODB.Recordset meaData = (ADODB.Recordset)this._connection.GetType().InvokeMember("OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._connection, new object[] { ADODB.SchemaEnum.adSchemaMeasures });
                                            while (!meaData.EOF)
                                            {
                                                // Get the measure name
                                                string mname_1 = string.Empty;
                                                if (meaData.Fields["MEASURE_NAME"] != null && meaData.Fields["MEASURE_NAME"].Value is string)
                                                {
                                                    mname_1 = (string)meaData.Fields["MEASURE_NAME"].Value;
                                                }

                                                // Try to locate the relevant measure
                                                Measure measure = null;
                                                foreach (Measure item in cubeDataSchema.Measures)
                                                {
                                                    if (item.Name == mname_1)
                                                    {
                                                        measure = item;
                                                        break;
                                                    }
                                                }

                                                // Setup the measure group description
                                                if (measure != null && meaData.Fields["MEASUREGROUP_NAME"] != null && meaData.Fields["MEASUREGROUP_NAME"].Value is string)
                                                {
                                                    // Attempt to locate the description in the pre-built
                                                    // cross reference table
                                                    if (cubeDescriptions.ContainsKey((string)meaData.Fields["MEASUREGROUP_NAME"].Value))
                                                    {
                                                        measure.GroupName = cubeDescriptions[(string)meaData.Fields["MEASUREGROUP_NAME"].Value];
                                                    }
                                                    else
                                                    {
                                                        // Without a cross reference, fallback
                                                        // and display the measure group name only
                                                        measure.GroupName = (string)meaData.Fields["MEASUREGROUP_NAME"].Value;
                                                    }
                                                }

                                                meaData.MoveNext();
                                            }
                                            meaData.Close();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                    }
                    break;
                }
            }
            if (!found && this._catalog.CubeDefs.Count > 0)
            {
                // Cube specified was not found in the list of available cubes
                throw new InvalidOperationException(StringDecoder.DecodeString("ᒬᓞᓋᓎᒉᓠᓒᓝᓑᒉᓗᓊᓖᓎᒉᒐ") + cubeName + StringDecoder.DecodeString("ᒐᒉᓠᓊᓜᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒗ"));
            }

            this.CacheSchema(cubeDataSchema);
            return cubeDataSchema;
        }

		/// <summary>
		/// Gets String ADODB property value.
		/// </summary>
		/// <param name="properties">Properties.</param>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>String value.</returns>
		private string GetStringADODBProperty(ADODB.Properties properties, string name, string defaultValue)
		{
			string result = defaultValue;
			foreach ( ADODB.Property property in properties )
			{
				if ( string.Compare( property.Name, name, true ) == 0)
				{
                    result = property.Value as string;
                    if (result != null)
                    {
                        break;
                    }
                    else
                    {
                        result = defaultValue;
                    }
                    break;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets Integer ADODB property value.
		/// </summary>
		/// <param name="properties">Properties.</param>
		/// <param name="name">Name.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>Integer value.</returns>
		private int GetIntADODBlProperty(ADODB.Properties properties, string name, int defaultValue)
		{
			int result = defaultValue;
			foreach ( ADODB.Property property in properties )
			{
				if ( string.Compare( property.Name, name, true ) == 0)
				{
					if ( property.Value is int || property.Value is Int32 || property.Value is uint || property.Value is short || property.Value is ushort )
					{
						result = Convert.ToInt32( property.Value );
					}
					return result;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets type of dimension from ADODB properties.
		/// </summary>
		/// <param name="properties">Properties.</param>
		/// <returns>Dimension type.</returns>
		private DimensionType GetDimensionTypeADODBProperty(ADODB.Properties properties)
		{
			int intType = GetIntADODBlProperty(properties, "DIMENSION_TYPE", -1);
			if ( Enum.IsDefined(typeof(DimensionType), intType) )
			{
				return (DimensionType) intType;
			}
			return DimensionType.Unknown;
		}

		/// <summary>
		/// Gets type of level from ADODB properties.
		/// </summary>
		/// <param name="properties">Properties.</param>
		/// <returns>Dimension type.</returns>
		private LevelType GetLevelTypeADODBProperty(ADODB.Properties properties)
		{
			int intType = GetIntADODBlProperty(properties, "LEVEL_TYPE", -1);
			if ( Enum.IsDefined(typeof(LevelType), intType) )
			{
				return (LevelType) intType;
			}
			return LevelType.Regular;
		}

		/// <summary>
		/// Gets child members of parent member
		/// </summary>
		/// <param name="level"> Level for which members are to be returned.</param>
		/// <returns>Child members</returns>
		public virtual MemberCollection GetLevelMembers(Level level)
		{
            this.CheckConnection();

            ADOMD.Level adomdLevel = null;
			foreach (CubeDef cube in this._catalog.CubeDefs)
			{
				if (cube.Name == level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name)
				{
					foreach (ADOMD.Dimension dimension in cube.Dimensions)
					{
						if (dimension.Name == level.ParentHierarchy.ParentDimension.Name)
						{
							foreach (ADOMD.Hierarchy hierarchy in dimension.Hierarchies)
							{
								if (hierarchy.UniqueName == level.ParentHierarchy.UniqueName)
								{
									foreach (ADOMD.Level lvl in hierarchy.Levels)
									{
										if (level.UniqueName.Length > 0)
										{
											if (lvl.UniqueName == level.UniqueName)
											{
												adomdLevel = lvl;
												break;
											}
										}
										else 
										{
											if (lvl.Name == level.Name)
											{
												adomdLevel = lvl;
												break;
											}
										}
									}
									break;
								}
							}
							break;
						}
					}
					break;
				}
			}

            MemberCollection members = new MemberCollection(level);
            if (adomdLevel != null)
            {
                ADOMD.Members responseMembers = adomdLevel.Members;

                foreach (ADOMD.Member member in responseMembers)
                {
                    members.Add(ConvertToMember(member, level, null, false));
                }
			}  
            return members;
          
        }




		/// <summary>
		/// Gets number of child members of the given member.
		/// </summary>
		/// <param name="level">Parent level.</param>
		/// <returns>Number of child members.</returns>
		public virtual int GetLevelMembersCount(Level level)
		{
            this.CheckConnection();

			ADOMD.Level adomdLevel = null;
			foreach (CubeDef cube in this._catalog.CubeDefs)
			{
				if (cube.Name == level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name)
				{
					foreach (ADOMD.Dimension dimension in cube.Dimensions)
					{
						if (dimension.Name == level.ParentHierarchy.ParentDimension.Name)
						{
							foreach (ADOMD.Hierarchy hierarchy in dimension.Hierarchies)
							{
								if (hierarchy.UniqueName == level.ParentHierarchy.UniqueName)
								{
									foreach (ADOMD.Level lvl in hierarchy.Levels)
									{
										if (level.UniqueName.Length > 0)
										{
											if (lvl.UniqueName == level.UniqueName)
											{
												adomdLevel = lvl;
												break;
											}
										}
										else 
										{
											if (lvl.Name == level.Name)
											{
												adomdLevel = lvl;
												return adomdLevel.Members.Count;
											}
										}
									}
									break;
								}
							}
							break;
						}
					}
					break;
				}
			}
			if (adomdLevel != null)
			{
				return adomdLevel.Members.Count;
			}
			return 0;
		}

		/// <summary>
		/// Gets the parent member of member
		/// </summary>
		/// <param name="member">Member whose parent member is to be returned.</param>
		/// <returns>Parent member</returns>
        public virtual Member GetParentMember(Member member)
        {
            ADOMD.Member adomdMember = GetAdomdMember(member);
            Member parentMember = null;
            if (adomdMember != null)
            {
                ADOMD.Member parentAdomdMember = adomdMember.Parent;
                if ( parentAdomdMember != null )
                { 
                    CubeDataSchema dataSchema = member.GetDimension().ParentCubeDataSchema;
                    parentMember = dataSchema.FindMemberByUniqueName(parentAdomdMember.UniqueName, true);
                    if (parentMember == null)
                    {
                        parentMember = ConvertToMember(parentAdomdMember, dataSchema.FindLevelByUniqueName(parentAdomdMember.LevelName), null, false);
                    }
                }
            }
            return parentMember;
        }

		/// <summary>
		/// Gets <see cref="MemberCollection">MemberCollection</see> type 
		/// whose parent is given parent member
		/// </summary>
		/// <param name="member">Member whose child members are to be returned.</param>
		/// <returns><see cref="MemberCollection">MemberCollection</see></returns>
        public virtual MemberCollection GetChildMembers(Member member)
        {
            ADOMD.Member adomdMember = GetAdomdMember(member);
            MemberCollection members = new MemberCollection(member);
            if (adomdMember != null)
            {
                ADOMD.Members responseMembers = adomdMember.Children;
                foreach (ADOMD.Member childMember in responseMembers)
                {
                    members.Add(ConvertToMember(childMember, null, member, false) );
                }
            }

		    return members;
        }

        #endregion
		
        #region Executing query

        /// <summary>
        /// Executes the query and converts the result into Framework specific <see cref="CellSet">CellSet</see> object.
        /// </summary>
        /// <param name="cubeName">Name of the cube.</param>
        /// <param name="cubeDataSchema">Cube data schema</param>
        /// <param name="nonEmptyCellsOnly">True if empty cells are ignored.</param>
        /// <param name="requestedAxes">Collection of <see cref="AxisDescriptor">AxisDescriptor</see> object to be queried.</param>
		/// <param name="slicerAxis">Descriptor for the slicer axis to be queried</param>
        /// <returns></returns>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis)
        {
            return this.ExecuteCellSet(cubeName, cubeDataSchema, nonEmptyCellsOnly, requestedAxes, slicerAxis, true);
        }


		/// <summary>
		/// Executes the MDX query and constructs the framework specific CellSet
		/// </summary>
		/// <param name="cubeName">Cube Name.</param>
		/// <param name="nonEmptyCellsOnly">True if only empty cells are to be returned.</param>
		/// <param name="query">MDX query</param>
		/// <returns>Converted CellSet.</returns>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmptyCellsOnly, string query)
        {
            return this.ExecuteCellSet(cubeName, nonEmptyCellsOnly, query, false);
        }

        /// <summary>
        /// Executes the MDX query and constructs the framework specific CellSet
        /// </summary>
        /// <param name="cubeName">Cube Name.</param>
        /// <param name="nonEmptyCellsOnly">True if only empty cells are to be returned.</param>
        /// <param name="query">MDX query</param>
        /// <param name="isTotals"></param>
        /// <returns></returns>
        public virtual CellSet ExecuteCellSet(string cubeName, bool nonEmptyCellsOnly, string query, bool isTotals)
        {
            this.CheckConnection();

            if (!isTotals)
            {
                if (_cellSet != null)
                {
                    if (_cellSet.State != (int)ConnectModeEnum.adModeUnknown)
                    {
                        _cellSet.Close();
                    }
                    _cellSet = null;
                }
                _cellSet = new CellsetClass();

                _cellSet.Open(query, _connection);

                this._currentCellSet = new CellSet(this);

                Decompose(this._cellSet, this._currentCellSet, cubeName, isTotals);
                this._currentCellSet.Parent = this._cellSet;

                return this._currentCellSet;
            }
            else
            {

                ADOMD.CellsetClass localCellSet = new CellsetClass();
                localCellSet.Open(query, _connection);


                CellSet convertedCellSet = new CellSet(this);

                Decompose(localCellSet, convertedCellSet, cubeName, isTotals);


                convertedCellSet.Parent = localCellSet;

                return convertedCellSet;
            }
        }

        
        /// <summary>
        /// Closes the connection.
        /// </summary>
		public virtual void Close()
		{
            this.Disconnect(true);
		}

        
        /// <summary>
        /// Opens the connection
        /// </summary>
		public virtual void Open()
		{
            this.CheckConnection();
		}

		/// <summary>
        /// Gets the current catalog name.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		[Description("Gets current catalog name from the data provider.")]
		public string CatalogName
		{
			get
			{
				if ( this._catalog != null )
				{
					return this._catalog.Name;
				}
				else
				{
					return string.Empty;
				}
			}
		}

        #endregion
		
        #region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue(StringDecoder.DecodeString("ᓍᓜᓗ"), this.ConnectionString);
		}

        #endregion

		/// <summary>
		/// Dispose override method.
		/// </summary>
		/// <param name="disposing">Indicates if this instance is been disposed.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.Disconnect(true);
        }

        #region SQLServer -> Decompose


        /// <summary>
        /// Executes the query and converts the result into Framework specific <see cref="CellSet">CellSet</see> object. With the paging.
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="cubeDataSchema">Cube data schema</param>
        /// <param name="nonEmptyCellsOnly">True if empty cells are ignored.</param>
        /// <param name="requestedAxes">Collection of <see cref="AxisDescriptor">AxisDescriptor</see> object to be queried.</param>
        /// <param name="slicerAxis">Descriptor for the slicer axis to be queried</param>
        /// <param name="paging">CellSetPaging object.</param>
        /// <param name="expandedTuples">Arraylist of tuples.</param>
        /// <returns></returns>
        public virtual CellSet ExecuteCellSet(string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, CellSetPaging paging, ArrayList expandedTuples)
        {

            string CommandText = string.Empty;

            // Brief: Returns the tuple query string for both the row and column dimensions
            CommandText = mdxQueryBuilder.GetCommandText(cubeDataSchema, requestedAxes, slicerAxis, cubeName, nonEmptyCellsOnly, paging, expandedTuples);


            string CountExpression = mdxQueryBuilder.GetCountExpression();


            // Drop the cell set named set under the current session on the server.
            this.DropVisualTotals(cubeName);

            KeyValuePair<string, string>[] createSetExpressions = mdxQueryBuilder.GetCreateSetCommand();

            foreach (KeyValuePair<string, string> createSetExcpression in createSetExpressions)
            {
                this.ExecuteCreateSessionSets(cubeName, createSetExcpression.Key, createSetExcpression.Value);
                mdxQueryBuilder.GetDropSetCommand().Insert(0, createSetExcpression.Key);
            }



            string NewQueryText = CommandText;

            {
                CellSet totalCountCellSet;
                int y;
                int x;

                if (!string.IsNullOrEmpty(CountExpression))
                {
                    totalCountCellSet = this.ExecuteGetCount(cubeName, CountExpression, mdxQueryBuilder.GetSlicerExpression());
                    if (totalCountCellSet != null)
                    {

                        y = (int)totalCountCellSet.GetCell(new int[] { 0 }).Value;
                        x = requestedAxes.Count > 1 ? (int)totalCountCellSet.GetCell(new int[] { 1 }).Value : 0;

                        paging.CellSetSize.SeriesCellSetCount = x;
                        paging.CellSetSize.CategoricalCellSetCount = y;
                    }
                }
                this._cellCount = paging.PageSize;


                    CellSet cellSet = null;

                    cellSet = this.ExecuteCellSet(cubeName, nonEmptyCellsOnly, NewQueryText);
                    this._cellCount = 0;

                    foreach (string setName in mdxQueryBuilder.GetDropSetCommand())
                    {
                        this.DropSessionSets(setName, cubeName);
                    }
                    return cellSet;

            }



        }
        #endregion

        #region MDX Local Cell set functions
        /// <summary>
        /// Create a named set on the OLAP server under the current session
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="setName">Set name.</param>
        /// <param name="setExpression">Set expression.</param>
        public virtual void ExecuteCreateSessionSets(string cubeName, string setName, string setExpression)
        {
            string createSetCommandText = StringDecoder.DecodeString("ᒬᒻᒮᒪᒽᒮᒉᒼᒮᒼᒼᒲᒸᒷᒉᒼᒮᒽᒉᓄᓤᒙᓦᓆᒗᓄᓤᒚᓦᓆᒉᒪᒼᒉᓤᒛᓦ");
            string createSetCommand = string.Format(createSetCommandText, cubeName, setName, setExpression);

            this.CheckConnection();
            ADOMD.CellsetClass localCellSet = new CellsetClass();

            localCellSet.Open(createSetCommand, _connection);

            localCellSet = null;
        }

        /// <summary>
        /// Drops the named set on the OLAP server under the current session.
        /// </summary>
        /// <param name="setName">Name of the set.</param>
        /// <param name="cubeName">The name of the cube.</param>
        public virtual void DropSessionSets(string setName, string cubeName)
        {
            string dropSetCommandText = StringDecoder.DecodeString("ᒭᒻᒸᒹᒉᒼᒮᒽᒉᓄᓤᒙᓦᓆᒗᓄᓤᒚᓦᓆ");
            string dropSetCommand = string.Format(dropSetCommandText, cubeName, setName);

            ADOMD.CellsetClass localCellSet = new CellsetClass();

            localCellSet.Open(dropSetCommand, _connection);

            localCellSet = null;
        }
        /// <summary>
        /// Executes a query for getting the counts of slicer, series, categorical axes  and convert the result into Framework specific <see cref="CellSet">CellSet</see> object
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        /// <param name="getCountCommand">GetCount command string.</param>
        /// <param name="slicer">Slicer expression.</param>
        public virtual CellSet ExecuteGetCount(string cubeName, string getCountCommand, string slicer)
        {
            string commandText = StringDecoder.DecodeString("ᓀᒲᒽᒱᒉᓤᒚᓦᒉᒯᒻᒸᒶᒉᓄᓤᒙᓦᓆ");
            string Query = string.Format(commandText, cubeName, getCountCommand);

            if (!string.IsNullOrEmpty(slicer))
            {
                Query = Query + " WHERE " + slicer;
            }


            return ExecuteCellSet(cubeName, false, Query);
        }

        /// <summary>
        /// Drops the cell set named set under the current session for a given cube
        /// </summary>
        /// <param name="cubeName">Cube name.</param>
        public virtual void DropVisualTotals(string cubeName)
        {
            string dropVisualTotalSet = StringDecoder.DecodeString("ᒭᒻᒸᒹᒉᒿᒲᒼᒾᒪᒵᒉᒽᒸᒽᒪᒵᒼᒉᒯᒸᒻᒉᓄᓤᒙᓦᓆ");
            string dropSet = string.Format(dropVisualTotalSet, cubeName);

            this.CheckConnection();
            ADOMD.CellsetClass localCellSet = new CellsetClass();

            localCellSet.Open(dropSet, _connection);

            localCellSet = null;
        }

        /// <summary>
        /// Decompose the 2 batch queries results into a single Cell
        /// </summary>
        /// <param name="resultCellSet">Adomd Cell set</param>
        /// <param name="convertedCellSet"></param>
        /// <param name="cubeName"></param>
        /// <param name="isTotals"></param>
        private void Decompose(ADOMD.CellsetClass resultCellSet, CellSet convertedCellSet, string cubeName, bool isTotals )
        {
            // Set parent
            convertedCellSet.Parent = resultCellSet;

            // Process axes results
            foreach (ADOMD.Axis responseAxis in resultCellSet.Axes)
            {
                Axis nextAxis = new Axis(convertedCellSet);
                nextAxis.Name = responseAxis.Name;
                convertedCellSet.Axes.Add(nextAxis);

                if( _cellCount == 0 || responseAxis.Positions.Count < ( _cellCount+1)  || isTotals )
                {
                    foreach (ADOMD.Position responsePosition in responseAxis.Positions)
                    {
                        Tuple nextTuple = new Tuple();
                        nextAxis.TupleSet.Add(nextTuple);

                        foreach (ADOMD.Member responseMember in responsePosition.Members)
                        {
                            Member nextMember = ConvertToMember(responseMember, null, null, true);
                            nextTuple.Members.Add(nextMember);
                        }

                        convertedCellSet.AddTupleToHash(nextTuple);
                    }
                }
                else
                {
                    for (int position = 0; position < _cellCount; position++)
                    {
                        Tuple nextTuple = GetTuple(responseAxis.Positions[position]);
                        nextAxis.TupleSet.Add(nextTuple);
                        convertedCellSet.AddTupleToHash(nextTuple);
                    }
                    nextAxis.LastTuple = GetTuple(responseAxis.Positions[_cellCount]);
                }
            }
        }


        /// <summary>
        /// Returns a tuple for a given Adomd position.
        /// </summary>
        /// <param name="position">An adomd position object.</param>
        /// <returns></returns>
        private Tuple GetTuple(ADOMD.Position position)
        {
            Tuple nextTuple = new Tuple();
            foreach (ADOMD.Member responseMember in position.Members)
            {
                Member nextMember = ConvertToMember(responseMember, null, null, true);
                nextTuple.Members.Add(nextMember);
            }
            return nextTuple;

        }


        #endregion

        #region IDataProvider Members

        public virtual CellSet ExecuteCellSet(
            string cubeName, 
            CubeDataSchema cubeDataSchema, 
            bool nonEmptyCellsOnly, 
            AxisDescriptorCollection requestedAxisCollection, 
            AxisDescriptor slicerAxisDescriptor,
            bool updateCurrentCellSet)
        {
            string commandText = string.Empty;

            commandText = this.mdxQueryBuilder.GetCommandText(cubeDataSchema, requestedAxisCollection, slicerAxisDescriptor, cubeName, nonEmptyCellsOnly);
            return ExecuteCellSet(cubeName, nonEmptyCellsOnly, commandText, !updateCurrentCellSet);
        }


        #endregion

        #region IDataProvider Members

        public bool ShouldUpdateParentLevel
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        #endregion
        
    }
}
