using System;
using System.IO;
using System.Xml;
using System.CodeDom;
using System.Collections;
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Resources;
using Dundas.Olap.Data;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
	#region OlapManager main tools

	/// <summary>
	/// Web server control that is used to generate a flexible UI for consuming multi-dimensional OLAP data sources.
	/// </summary>
	public partial class OlapManager :
		Control,
		ICallbackEventHandler,
		ITollbarClientProvider,
		IToolbarClient,
		IPostBackEventHandler,
		ILocalizableControl
	{
#region Manager methods

		/// <summary>
		/// Reverts the current report back. This would revert all the changes that are
		/// still not executed.
		/// </summary>
		public void RevertToOriginalReport()
		{
			isPostBackPending = true;

			// Store name of the report. We don't want to copy it.
			string name = CurrentOlapReport.Name;

			// Create new report, which holds original report configuration
			OlapReport newReport = CurrentOlapReport.Clone();
			if( this.loadedReport != null )
			{
				newReport.CopyFrom( this.loadedReport );
			}
			else
			{
		        newReport = new OlapReport();
			}
			newReport.Name = name;

			SetCurrentOlapReport( newReport );

			for( int i = 0; i < OlapReports.Count; ++i )
			{
				OlapReport report = OlapReports[ i ];
				if( report.Name == name )
				{
					OlapReports[ i ] = newReport;
					break;
				}
			}

			isPostBackPending = false;
		}

		/// <summary>
		/// Manually updates current report that is stored in the <see cref="CurrentOlapReport" /> property.
		/// </summary>
		public void UpdateCurrentReport()
		{
			OnCurrentOlapReportUpdate( activeReport );
		}

		/// <summary>
		/// Loads predefined cube browser reports from a XML file (.dbx).
		/// </summary>
		/// <param name="fileName">Name of the file that contains reports in XML format.</param>
		public void LoadReports( string fileName )
		{
			using( FileStream stream = new FileStream( fileName, FileMode.Open, FileAccess.Read ) )
			{
				try
				{
					LoadReports( stream );
				}
				finally
				{
                    stream.Close();
				}
			}
		}

		/// <summary>
		/// Loads predefined cube browser reports from a stream that contains XML file (.dbx).
		/// </summary>
		/// <param name="stream">Stream that contains reports in XML format.</param>
		public void LoadReports( Stream stream )
		{
			this.LoadReportsFromStream( stream , false );
		}

		internal void LoadReportsFromStream( Stream stream , bool isOfflineMode )
		{
			// Read XML file into the document
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load( stream );

			XmlElement documentElement = document.DocumentElement;
			if (documentElement != null && documentElement.Name == "olap-reports")
			{
				// Clear current reports
				this.OlapReports.Clear();

				// Suspend 'ReportsChanged' and 'CurrentReportChanged' events while loading reports
				BeginUpdate();
				try
				{

				// Load reports
				foreach (XmlNode reportNode in documentElement.ChildNodes)
				{
					// Create and load a report
					OlapReport report = new OlapReport();
					report.LoadFromXml( reportNode );

					// Add report to the collection
					OlapReports.Add( report );
				}

				// Set initial state to the first loaded report
				if (this.OlapReports.Count > 0)
				{
					this.ApplyReport( OlapReports[0] , isOfflineMode );
				}
				else
				{
					this.OnOlapReportsChanged();
				}

				}
				finally
				{
				// Enable events and throw 'ReportsChanged' and 'CurrentReportChanged' events
				EndUpdate();
				}
			}
			else
			{
				throw new FormatException();
			}
		}

		/// <summary>
		/// Saves predefined cube browser reports from a XML file (.dbx) document.
		/// </summary>
		/// <param name="fileName">Name of the file that contains reports in XML format.</param>
		public void SaveReports( string fileName )
		{
			// Create file and document
			FileStream stream = new FileStream( fileName, FileMode.Create );

			try
			{
				// Save to the stream
				SaveReports( stream );
			}
			finally
			{
                // Close the output stream
                stream.Close();
			}
		}

		/// <summary>
		/// Saves predefined cube browser reports to a stream in XML file (.dbx) format.
		/// </summary>
		/// <param name="stream">Stream to save the data to.</param>
		public void SaveReports(Stream stream)
		{
			// Save the current report
			UpdateCurrentReport();

			// Create document and its root node
			XmlDocument document = new XmlDocument();
			XmlDocumentFragment fragment = document.CreateDocumentFragment();
			XmlNode reportsNode = document.CreateElement( "olap-reports" );
			fragment.AppendChild( reportsNode );

			// Add XML declaration
			XmlDeclaration xmldecl;
			xmldecl = document.CreateXmlDeclaration("1.0", null, null);
			document.InsertBefore(xmldecl, document.DocumentElement);

			// Add reports to the document
			foreach (OlapReport report in OlapReports)
			{
				XmlNode reportNode = report.SaveToXml(document);
				reportsNode.AppendChild( reportNode );
			}

			// Add document to the stream
			document.AppendChild( fragment );

			// Save document to the stream
			document.Save( stream );
		}

		/// <summary>
		/// Sets a current OLAP report for the olap browser.
		/// </summary>
		/// <param name="olapReport">OlapReport to set as the current one.</param>
		public void SetCurrentOlapReport( OlapReport olapReport )
		{
			this.ApplyReport( olapReport , false );
		}

		internal void ApplyReport( OlapReport olapReport , bool isOfflineMode )
		{
			// Check for NULL
			if (olapReport == null)
			{
				throw new ArgumentNullException( "olapReport" );
			}

			// Check cube name to see if it has been changed. Cube name has
			// special processing to see if the cube has been really changed.
			bool cubeIsTheSame = false;
			if (olapReport.CubeName.Length == 0)
			{
				CubeInfoCollection cubesInfo = this.GetCubesInfo();
				if (cubesInfo != null && cubesInfo.Count > 0 && activeReport.CubeName == cubesInfo[0].Name)
				{
					cubeIsTheSame = true;
				}
			}
			else if (activeReport.CubeName == olapReport.CubeName)
			{
				cubeIsTheSame = true;
			}

			// Save report before change
			if (!isRestoringState)
			{
				this.loadedReport = olapReport.Clone();
			}
			if( !this.isPostBackPending )
			{
				this.UpdateCurrentReport();
			}

			// Clone or reference current report
			if (olapReport.ReadOnly)
			{
				activeReport = olapReport.Clone();
			}
			else
			{
				activeReport = olapReport;
			}
			
			// Check for data provider
			if (this.DataProvider != null)
			{
				// Set descriptors linked to data schema
				int axisIndex = 0;
				foreach (AxisDescriptor descriptor in this.CurrentOlapReport.AxisDescriptors)
				{
					// For all axis dimensions
					foreach (DimensionDescriptor dimDesc in descriptor.Dimensions)
					{
						// Refresh descriptor
						this.PopulateDimensionMembers( dimDesc , (DataAxisType) axisIndex , false );
					}
					++axisIndex;
				}

				// Chek for the cube name
				if (activeReport.CubeName.Length == 0)
				{
					// Set first cube from the list as the current one
					CubeInfoCollection cubesInfo = this.GetCubesInfo();
					if (cubesInfo != null && cubesInfo.Count > 0)
					{
						activeReport.CubeName = cubesInfo[0].Name;
					}
				}

				// Suspend events (if neccessary)
				if (!isOfflineMode)
				{
					// Throw 'CurrentCubeChanged' event
					if (!cubeIsTheSame)
					{
						this.OnCurrentCubeChanged();
						this.OnDataSchemaChanged();
					}

					// When changing reports it is necessary that paging returns to the first page
					this.CellSetPaging.Reset();

					// Throw 'CurrentOlapReportChanged' event
					this.OnCurrentOlapReportChanged( activeReport );
				}
				else
				{
					// Throw 'DataSchemaChanged' event
					if (!cubeIsTheSame)
					{
						this.OnDataSchemaChanged();
					}

					// Throw 'CurrentOlapReportChanged' event
					this.OnCurrentOlapReportChanged( activeReport );
				}

				// Update expanded members in the OLAP report.
				this.EnsureReportExpanded( this.CurrentOlapReport );

				// Generate data
				if (this.AutoGenerateFirstQuery && this.AreAxesEmpty())
				{
					// Generate the default query
					GenerateDefaultQuery(false);
				}
				else if( ! this.AreAxesEmpty() )
				{
					LoadData();
				}

				// Throw 'DataAxisDimensionsChanged' events
				if (!isOfflineMode)
				{
					this.OnDataAxisDimensionsChanged( DataAxisType.Categorical , false );
					this.OnDataAxisDimensionsChanged( DataAxisType.Series , false );
					this.OnDataAxisDimensionsChanged( DataAxisType.Slicer , false );
				}
			}
		}

		/// <summary>
		/// Finds the measure corresponding to the specified string.
		/// </summary>
		/// <param name="measureNameOrCaption">A string that represents the name or the caption of the measure to find.</param>
		/// <returns>The caption of the measure in the data schema. If the measure was not found, the specified string is returned.</returns>
		private string ResolveMeasureCaption(string measureNameOrCaption)
		{
			Measure measure = null;
			string actualMeasureName = measureNameOrCaption;

			CubeDataSchema dataSchema = this.GetDataSchema();

			if (!string.IsNullOrEmpty(measureNameOrCaption))
			{
				measure = dataSchema.Measures.FindByName(measureNameOrCaption);
				if (measure == null)
					measure = dataSchema.Measures.FindByUniqueName(measureNameOrCaption);

				if (measure != null)
					actualMeasureName = measure.Caption;
			}

			return actualMeasureName;
		}

		/// <summary>
		/// Locates the data provider control by its identifier when no provider is set yet.
		/// </summary>
		/// <param name="assignProperty">Whether the located provider should be assigned to the <see cref="DataProvider" /> property.</param>
		private void EnsureDataProvider(bool assignProperty)
		{
			if (activeDataProvider == null && dataProviderId != string.Empty && NamingContainer != null)
			{
				activeDataProvider = (IDataProvider)ControlHelper.FindControlValue( NamingContainer, dataProviderId );
			}
			if (assignProperty)
			{
				DataProvider = activeDataProvider;
			}
		}

		/// <summary>
		/// Determines whether multiple members may be selected on the slicer axis.
		/// </summary>
		/// <returns>A boolean value that indicates whether the data provider and the settings allow multiple slicer members.</returns>
		public bool IsMultipleSlicerMemberSelectionAllowed()
		{
			if (this.DataProvider != null && this.DataProvider.SupportsMultipleSlicerMemberSelection && this.CubeBrowserSettings.AllowMultipleSlicerMemberSelection)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether events may be raised now; checks for pending <see cref="BeginUpdate" /> calls.
		/// </summary>
		/// <returns>A boolean value that represents whether events may be raised.</returns>
		bool CanRaiseEvents()
		{
			return cellSetPageCount == 0;
		}

		/// <summary>
		/// Call this method to suspend all the events thrown by the cube browser until the
		/// corresponding <see cref="EndUpdate" /> method is called.
		/// </summary>
		public void BeginUpdate()
		{
			if (cellSetPageCount == 0)
			{
				this.isInitialized = false;
				this.isRendering = false;
				this.isLoadingData = false;
				this.isSchemaLoaded = false;
				this.isCellSetDirty = false;
				this.isCallbackPending = false;
				this.isReportDirty = false;
				this.isAxisDirty = false;
			}
			cellSetPageCount ++;
		}

		/// <summary>
		/// Call this method to enable firing all the suspended events. You can safely call this
		/// methor even if you haven't called <see cref="BeginUpdate" /> method before.
		/// </summary>
		public void EndUpdate()
		{
			if (cellSetPageCount > 0)
			{
				cellSetPageCount --;
			}

			if (CanRaiseEvents())
			{
				try
				{
					CubeDataSchema dataSchema = GetDataSchema();
					if (dataSchema != null)
					{
						if (this.isInitialized)
						{
							this.OnDataSchemaChanged();
						}

						if (this.isLoadingData)
						{
							this.OnCurrentOlapReportChanged( activeReport );
						}

						if (this.isRendering)
						{
							this.OnCurrentCubeChanged();
						}

						// Throw 'OlapReportsChanged' event
						if (this.isSchemaLoaded)
						{
							this.OnOlapReportsChanged();
						}

						// Throw 'DataAxisDimensionsChanged' event for the Categorial axis
						if (this.isCellSetDirty)
						{
							this.OnDataAxisDimensionsChanged( DataAxisType.Categorical , this.ShouldDrillUpAllMembers );
						}

						// Throw 'DataAxisDimensionsChanged' event for the Series axis
						if (this.isAxisDirty)
						{
							this.OnDataAxisDimensionsChanged( DataAxisType.Series , this.ShouldDrillUpAllMembers );
						}

						// Throw 'DataAxisDimensionsChanged' event for the Slicer axis
						if (this.isReportDirty)
						{
							this.OnDataAxisDimensionsChanged( DataAxisType.Slicer , this.ShouldDrillUpAllMembers );
						}

						// Throw cell set changed event
						if (this.isCallbackPending)
						{
							this.OnCellSetChanged();
						}
					}
				}
				catch (Exception ex)
				{
					this.OnErrorDetected( ex );
				}
			}
		}

		/// <summary>
		/// Determines whether particular drill down option may be applied. This function considers
		/// dimension broken configuration and returns boolean value that indicates whether smth
		/// can be drilled down even if the axis definitions are broken.
		/// </summary>
		/// <returns>A boolean value that indicates whether member can be drilled down.</returns>
		public bool CanDrillDownMembers()
		{
			bool canDrillDown = true;

			foreach( DataAxisType axisType in Enum.GetValues( typeof( DataAxisType ) ) )
			{
				AxisDescriptor descriptor = this.GetAxisDescriptor( axisType );
				if( descriptor != null && descriptor.SortingAndFiltering.IsHierarchyBroken() )
				{
					canDrillDown = false;
					break;
				}
			}

			// Return drill down state
			return canDrillDown;
		}

		/// <summary>
		/// Overriden from Control class.
		/// </summary>
		public override void Dispose()
		{
			if (activeDataProvider != null)
			{
				// Remove subscription to the 'GetLocalizedKpiMethodCaption' event
				IEnumerator enumerator = dataSchemaCache.GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext())
				{
					System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
					CubeDataSchema dataSchema = (CubeDataSchema)entry.Value;
					dataSchema.GetLocalizedKpiMethodCaption -= new LocalizedKpiMethodCaptionGetter( this.GetLocalizedMeasureCaption );
				}

				dataSchemaCache.Clear();
				dataSchemaCache = null;
				activeDataProvider = null;
			}

			// Remove event - event used to receive paging information
			cellSetPaging.PageNumberUpdated -= new EventHandler( OnCellSetPageNumberUpdated );

			// Release all objects
			if (cellSet != null)
			{
				cellSet.Dispose();
				cellSet = null;
			}
			if (activeReport != null)
			{
				activeReport.Dispose();
				activeReport = null;
			}
			cubeInfoCollection = null;

			base.Dispose();
		}

		/// <summary>
		/// Retrieves information about all the cubes from the data provider.
		/// </summary>
		/// <returns>A <see cref="CubeInfoCollection" /> object corresponding to the current connection.</returns>
		public CubeInfoCollection GetCubesInfo()
		{
			if (cubeInfoCollection == null)
			{
				this.BeginDataAccess();

				try
				{
					this.EnsureProviderAvailable();
		        
					this.cubeInfoCollection = DataProvider.GetCubesInfo();
				}
				catch (Exception ex)
				{
					this.OnErrorDetected( ex );
				}
				finally
				{
					this.EndDataAccess();
				}
			}
			return cubeInfoCollection;
		}

		/// <summary>
		/// Gets data schema for the current cube and forces data reload from the data provider.
		/// </summary>
		public void ReloadDataSchema()
		{
			cubeInfoCollection = null;
			this.CurrentOlapReport.CubeName = string.Empty;
			dataSchemaCache.Clear();
			this.OnDataSchemaChanged();
			this.DrillUpAllMembers();

			GenerateDefaultQuery(true);
		}

		/// <summary>
		/// Executes a query with the current configuration even if AutoExecuteQuery is set to false.
		/// </summary>
		public void ShowData()
		{
			try
			{
				CubeDataSchema dataSchema = GetDataSchema();
				if (dataSchema != null)
				{
					this.OnDataSchemaChanged();
					GenerateDefaultQuery(true);
				}
			}
			catch (Exception ex)
			{
				this.OnErrorDetected( ex );
			}
		}

		/// <summary>
		/// Retrieves data schema for the current cube by using the data provider configured for the cube browser.
		/// </summary>
		/// <returns>New <see cref="CubeDataSchema" /> instance or null if the current cube name is not specified.</returns>
		public CubeDataSchema GetDataSchema()
		{
			try
			{
				// Check for cube name
				if (this.CurrentCubeName.Length == 0)
				{
					CubeInfoCollection cubesInfo = this.GetCubesInfo();
					if (cubesInfo == null)
					{
						return null;
					}
					if (cubesInfo.Count > 0)
					{
						this.CurrentOlapReport.CubeName = cubesInfo[0].Name;
					}
				}

				// Check for schema load
				if (!dataSchemaCache.ContainsKey(this.CurrentCubeName))
				{
					try
					{
						this.BeginDataAccess();
						this.EnsureProviderAvailable();

                        // Load data schema from the data provider
						dataSchemaCache[this.CurrentCubeName] = this.DataProvider.GetDataSchema(this.CurrentCubeName);
					}
					finally
					{
						this.EndDataAccess();
					}
				}

				// Return data schema
				return (CubeDataSchema)(dataSchemaCache[this.CurrentCubeName]);
			}
			catch (Exception ex)
			{
				this.OnErrorDetected( ex );
			}

			return null;
		}

		/// <summary>
		/// Retrieves data schema for the specified cube by using the data provider configured for the cube browser.
		/// </summary>
		/// <param name="cubeName">Name of the cube to load data schema for.</param>
		/// <returns>New <see cref="CubeDataSchema" /> instance or null if the specified cube name is not specified.</returns>
		public CubeDataSchema GetDataSchema( string cubeName )
		{
			try
			{
				// Check for schema load
				if (!dataSchemaCache.ContainsKey( cubeName ))
				{
					this.BeginDataAccess();

					try
					{
	                    this.EnsureProviderAvailable();

						// Load data schema from the data provider
						dataSchemaCache[ cubeName ] = DataProvider.GetDataSchema( cubeName );
					}
					catch (Exception ex)
					{
						this.OnErrorDetected( ex );
					}
					finally
					{
						this.EndDataAccess();
					}
				}

				// Return data schema
				return (CubeDataSchema)( dataSchemaCache[ cubeName ] );
			}
			catch (Exception ex)
			{
				this.OnErrorDetected( ex );
			}

			return null;
		}

		/// <summary>
		/// Loads data from the data provider using query defined in the current OLAP report.
		/// </summary>
		public void LoadData()
		{
			if (this.CanRaiseEvents())
			{
				try
				{
					this.BeginDataAccess();

					this.EnsureProviderAvailable();

					this.EnsureReportExpanded( CurrentOlapReport );

					foreach( AxisDescriptor descriptor in this.CurrentOlapReport.AxisDescriptors )
					{
						descriptor.SortingAndFiltering.ValidateParameters( this.GetDataSchema() );
					}

					AxisDescriptorCollection allAxis = new AxisDescriptorCollection();
					allAxis.Add( this.CurrentOlapReport.AxisDescriptors[0].Clone() );
					allAxis.Add( this.CurrentOlapReport.AxisDescriptors[1].Clone() );
					DimensionDescriptor kpiDescriptor = null;
					DimensionDescriptor measuresDescriptor = null;
					AxisDescriptor measuresAxis = null;
					foreach( AxisDescriptor axis in allAxis )
					{
						kpiDescriptor = axis.Dimensions.FindByName( KpisName );
						measuresDescriptor = axis.Dimensions.FindByName( MeasuresName );
						if( measuresDescriptor != null || kpiDescriptor != null )
						{
							measuresAxis = axis;
							break;
						}
					}
					if( kpiDescriptor != null && measuresDescriptor == null )
					{
						kpiDescriptor.DimensionName = MeasuresName;
					}
					else if( measuresDescriptor != null && kpiDescriptor != null )
					{
						bool kpiAfterMeasures = false;
						foreach (DimensionDescriptor currentDescriptor in measuresAxis.Dimensions)
						{
							if( currentDescriptor == kpiDescriptor )
							{
								break;
							}
							else if( currentDescriptor == measuresDescriptor )
							{
								kpiAfterMeasures = true;
								break;
							}
						}

						if( kpiAfterMeasures )
						{
							foreach( DimensionMemberDescriptor memberDescriptor in kpiDescriptor.Members )
							{
								measuresDescriptor.Members.Add( memberDescriptor );
							}
							measuresAxis.Dimensions.Remove( kpiDescriptor );
						}
						else
						{
							int memberIndex = 0;
							foreach( DimensionMemberDescriptor memberDescriptor in kpiDescriptor.Members )
							{
								measuresDescriptor.Members.Insert( memberIndex++ , memberDescriptor );
							}
							measuresAxis.Dimensions.Remove( kpiDescriptor );
						}
					}

					cellSet = this.DataProvider.ExecuteCellSet(
						CurrentOlapReport.CubeName, 
						GetDataSchema(), 
						CurrentOlapReport.NonEmptyCellsOnly, 
						allAxis, 
						CurrentOlapReport.AxisDescriptors[2], 
						this.CellSetPaging, 
						activeReport.ExpandedTuples );

					UpdateCellSetFromDataProvider();
				}
				catch (Exception ex)
				{
					this.OnErrorDetected( ex );
				}
				finally
				{
					this.EndDataAccess();
				}
			}
			else
			{
				// Loading is suspended: drop the cell set of the former query, so the next GetCurrentData loads the new one.
				this.cellSet = null;
			}
		}

		void EnsureReportExpanded( OlapReport report )
		{
			if( report.AxisDescriptorCategorical.ExpandedTuples.Count == 0 && report.AxisDescriptorSeries.ExpandedTuples.Count == 0 && report.ExpandedTuples.Count > 0 )
			{
				report.UpdateReportProperties( this.GetDataSchema() );
			}
		}

		/// <summary>
		/// Gets current cell set.
		/// </summary>
		/// <returns>
		/// A <see cref="Dundas.Olap.Data.CellSet" /> value that represents a two- or three-dimensional 
		/// representation of the current OLAP data.
		/// </returns>
		public CellSet GetCurrentData()
		{
			return GetCurrentData(false);
		}

		public CellSet GetCurrentData( bool reload )
		{
			if( cellSet == null || reload )
			{
				if( this.CurrentOlapReport.AxisDescriptors[ 0 ].Dimensions.Count > 0 || this.CurrentOlapReport.AxisDescriptors[ 1 ].Dimensions.Count > 0 || this.CurrentOlapReport.AxisDescriptors[ 2 ].Dimensions.Count > 0 )
				{
					LoadData();
				}
			}
			return cellSet;
		}

		/// <summary>
		/// Gets a <see cref="Hierarchy" /> object based on the supplied
		/// <see cref="DimensionDescriptor" /> object.
		/// </summary>
		/// <param name="dimensionDescriptor">A <see cref="DimensionDescriptor" /> object containing information
		/// about the hierarchy that should be retrieved.</param>
		/// <returns>A <see cref="Hierarchy" /> object that the path points to.</returns>
		public Hierarchy GetDimensionDescriptorHierarchy( DimensionDescriptor dimensionDescriptor )
		{
			Hierarchy hierarchy = null;

			// Get reference to the path's dimension
			CubeDataSchema dataSchema = GetDataSchema();
			Dimension dim = dataSchema.Dimensions.FindByUniqueName( dimensionDescriptor.DimensionName );
			if (dim == null)
			{
				dim = dataSchema.Dimensions.FindByName( dimensionDescriptor.DimensionName );
			}
			if (dim != null)
			{
				if (dimensionDescriptor.LevelName.Length == 0)
				{
					hierarchy = dim.GetDefaultHierarchy();
				}
				else
				{
					foreach (Hierarchy hier in dim.Hierarchies)
					{
						foreach (Level level in hier.Levels)
						{
							if (level.UniqueName == dimensionDescriptor.LevelName || level.Name == dimensionDescriptor.LevelName)
							{
								hierarchy = hier;
								break;
							}
						}
						if (hierarchy != null)
							break;
					}
				}
			}

			return hierarchy;
		}

		/// <summary>
		/// Checks whether a specific member is described using a given member descriptor.
		/// </summary>
		/// <param name="member">A member.</param>
		/// <param name="dimensionMemberDescriptor">A member descriptor.</param>
		/// <returns>A boolean value that indicates whether a specific member is described using a given member descriptor.</returns>
		bool MatchesMember(Member member, DimensionMemberDescriptor dimensionMemberDescriptor)
		{
			if (dimensionMemberDescriptor.MemberUniqueName.Length > 0)
			{
				return (dimensionMemberDescriptor.MemberUniqueName == member.UniqueName);
			}
			else
			{
				return (dimensionMemberDescriptor.MemberName == member.Name);
			}
		}

		void BeginDataAccess()
		{
		}

		void EndDataAccess()
		{
		}

		/// <summary>
		/// Checks that a data provider is specified.
		/// </summary>
		void EnsureProviderAvailable()
		{
			if (this.DataProvider == null)
			{
				throw new InvalidOperationException();
			}
		}

		public void UpdateMemberMetadata(CellSet cellSet)
		{
			if (cellSet == null)
				return;

			foreach (Axis axis in cellSet.Axes)
			{
				foreach (Dundas.Olap.Data.Tuple tuple in axis.TupleSet)
				{
					for (int i = 0; i < tuple.Members.Count; i++)
					{
						tuple.Members[i] = ResolveMember(tuple.Members[i]);
					}
				}
			}
		}

		private Member ResolveMember(Member member)
		{
			Member ret = member;

			CubeDataSchema dataSchema = null;
			if (this.dataSchemaCache.ContainsKey(this.CurrentCubeName))
				dataSchema = (CubeDataSchema) dataSchemaCache[this.CurrentCubeName];

			if (dataSchema != null)
			{
				// Try to get correct member using unique name
				Member srcMember = null;

				try
				{
					if (ret.LevelUniqueName.Length > 0)
					{
						srcMember = dataSchema.FindMemberByUniqueName(ret.LevelUniqueName, member.UniqueName , false );
					}
					else
					{
						srcMember = dataSchema.FindMemberByUniqueName(member.UniqueName , false );
					}
				}
				catch(Exception exp)
				{
					this.OnErrorDetected( exp );
				}

				if (srcMember != null)
				{
					ret = srcMember;
					ret.DrilledDown = member.DrilledDown;
				}

				if (ret.ParentLevel == null && ret.LevelUniqueName.Length > 0)
				{
					ret.ParentLevel = dataSchema.FindLevelByUniqueName(member.LevelUniqueName);
				}
			}

			return ret;
		}

#endregion

#region Manager events

	/// <summary>
    /// Occurs when <see cref="CurrentOlapReport" /> property has changed.
	/// </summary>
	public event CurrentOlapReportChangedEventHandler CurrentOlapReportChanged
	{
		add
		{
			this.currentReportChangedHandler =
				(CurrentOlapReportChangedEventHandler) Delegate.Combine(this.currentReportChangedHandler, value);
		}
		remove
		{
			this.currentReportChangedHandler =
				(CurrentOlapReportChangedEventHandler) Delegate.Remove(this.currentReportChangedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="CurrentOlapReportChanged" /> event.
	/// </summary>
	/// <param name="report">The new current report.</param>
	public virtual void OnCurrentOlapReportChanged( OlapReport report )
	{
		// Set new state as needed - reset paging
		if (report != null && report.AxisDescriptorCategorical != null && report.AxisDescriptorCategorical.Dimensions.Count == 0)
		{
			this.cellSetPaging.CellSetSize.CategoricalCellSetCount = 0;
		}
		if (report != null && report.AxisDescriptorSeries != null && report.AxisDescriptorSeries.Dimensions.Count == 0)
		{
			this.cellSetPaging.CellSetSize.SeriesCellSetCount = 0;
		}

		// Generate event
		if (this.CanRaiseEvents())
		{
			if (this.currentReportChangedHandler != null)
				this.currentReportChangedHandler(this, new ReportEventArgs(report));
		}
		else
		{
			this.isLoadingData = true;
		}

		// Update state
		this.managerState |= OlapManagerState.CurrentOlapReportsChanged;
	}

    /// <summary>
    /// Occurs when <see cref="CurrentOlapReport" /> property value must be updated manually.
    /// </summary>
    public event CurrentOlapReportUpdateEventHandler CurrentOlapReportUpdate
    {
        add
        {
            this.currentReportUpdateHandler =
                (CurrentOlapReportUpdateEventHandler)Delegate.Combine( this.currentReportUpdateHandler, value );
        }
        remove
        {
            this.currentReportUpdateHandler =
                (CurrentOlapReportUpdateEventHandler)Delegate.Remove( this.currentReportUpdateHandler, value );
        }
    }

    /// <summary>
    /// Raises an <see cref="CurrentOlapReportUpdate" /> event.
    /// </summary>
    /// <param name="report">The new current report.</param>
    public virtual void OnCurrentOlapReportUpdate( OlapReport report )
    {
        if( this.CanRaiseEvents() && this.currentReportUpdateHandler != null )
        {
            this.currentReportUpdateHandler( this, new ReportEventArgs( report ) );
        }
    }

	/// <summary>
	/// Occurs when <see cref="OnErrorDetected" /> method has been called.
	/// </summary>
	public event ErrorDetectedEventHandler ErrorDetected
	{
		add
		{
			this.errorDetectedHandler =
				(ErrorDetectedEventHandler) Delegate.Combine(this.errorDetectedHandler, value);
		}
		remove
		{
			this.errorDetectedHandler =
				(ErrorDetectedEventHandler) Delegate.Remove(this.errorDetectedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="ErrorDetected" /> event.
	/// </summary>
	public virtual void OnErrorDetected(Exception ex)
	{
		// Check event handler and mark object as handled.
		bool handled = false;
		if (this.errorDetectedHandler != null)
		{
			ErrorDetectedEventArgs eventArgs = new ErrorDetectedEventArgs( ex );
			this.errorDetectedHandler( this , eventArgs );
			if (eventArgs.Handled)
			{
				handled = true;
			}
		}

        // Throw error only when not handled.
		if (!handled)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Occurs when the data schema has changed.
	/// </summary>
	public event DataSchemaChangedEventHandler DataSchemaChanged
	{
		add
		{
			this.dataSchemaChangedHandler =
				(DataSchemaChangedEventHandler)Delegate.Combine(this.dataSchemaChangedHandler, value);
		}
		remove
		{
			this.dataSchemaChangedHandler =
				(DataSchemaChangedEventHandler)Delegate.Remove(this.dataSchemaChangedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="DataSchemaChanged" /> event.
	/// </summary>
	public virtual void OnDataSchemaChanged()
	{
		// Register by event handler
		if (this.LocalizationManager.Enabled)
		{
			CubeDataSchema schema = this.GetDataSchema();
			if (schema != null)
			schema.GetLocalizedKpiMethodCaption += new LocalizedKpiMethodCaptionGetter(this.GetLocalizedMeasureCaption);
		}

		// Generate event
		if (this.CanRaiseEvents())
		{
			if (this.dataSchemaChangedHandler != null)
				this.dataSchemaChangedHandler(this, EventArgs.Empty);
		}
		else
		{
			isInitialized = true;
		}

		// Update state
		this.managerState |= OlapManagerState.DataSchemaChanged;
	}

	/// <summary>
	/// Occurs when <see cref="CurrentCubeName" /> property has changed.
	/// </summary>
	public event CurrentCubeChangedEventHandler CurrentCubeChanged
	{
		add
		{
			this.currentCubeChangedHandler =
				(CurrentCubeChangedEventHandler) Delegate.Combine(this.currentCubeChangedHandler, value);
		}
		remove
		{
			this.currentCubeChangedHandler =
				(CurrentCubeChangedEventHandler) Delegate.Remove(this.currentCubeChangedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="CurrentCubeChanged" /> event.
	/// </summary>
	public virtual void OnCurrentCubeChanged()
	{
		// Reset cell set paging due to a cube change
		this.cellSetPaging.CategoricalPageIndex = 0;
		this.cellSetPaging.SeriesPageIndex = 0;

		// Generate event
		if (this.CanRaiseEvents())
		{
			if (this.currentCubeChangedHandler != null)
				this.currentCubeChangedHandler(this, EventArgs.Empty);
		}
		else
		{
			isRendering = true;
		}

		// Update state
		this.managerState |= OlapManagerState.CurrentCubeChanged;
	}

	/// <summary>
	/// Occurs when a predefined report is added to the <see cref="OlapReports" /> collection or removed from it.
	/// </summary>
	public event OlapReportsChangedEventHandler OlapReportsChanged
	{
		add
		{
			this.olapReportsChangedHandler =
				(OlapReportsChangedEventHandler) Delegate.Combine(this.olapReportsChangedHandler, value);
		}
		remove
		{
			this.olapReportsChangedHandler =
				(OlapReportsChangedEventHandler) Delegate.Remove(this.olapReportsChangedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="OlapReportsChanged" /> event.
	/// </summary>
	public virtual void OnOlapReportsChanged()
	{
		// Generate event
		if (this.CanRaiseEvents())
		{
			if (this.olapReportsChangedHandler != null)
				this.olapReportsChangedHandler(this, EventArgs.Empty);
		}
		else
		{
			isSchemaLoaded = true;
		}

		// Update state
		this.managerState |= OlapManagerState.OlapReportsChanged;
	}

	/// <summary>
	/// Occurs when a <see cref="CellSet" /> is recieved from the data provider.
	/// </summary>
	public event CellSetChangedEventHandler CellSetChanged
	{
		add
		{
			this.cellSetChangedHandler =
				(CellSetChangedEventHandler) Delegate.Combine(this.cellSetChangedHandler, value);
		}
		remove
		{
			this.cellSetChangedHandler =
				(CellSetChangedEventHandler) Delegate.Remove(this.cellSetChangedHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="CellSetChanged" /> event.
	/// </summary>
	public virtual void OnCellSetChanged()
	{
		if (this.CanRaiseEvents())
		{
			// Raise event
			if (this.cellSetChangedHandler != null)
				this.cellSetChangedHandler(this, EventArgs.Empty);
		}
		else
		{
			// Remember the event needs to be raised later
			isCallbackPending = true;
		}
	}

	/// <summary>
	/// Occurs when dimensions of a data axis have changed.
	/// </summary>
	public event DataAxisDimensionsChangedEventHandler DataAxisDimensionsChanged
	{
		add
		{
			this.dataAxisDimensionsChangedHandler =
				(DataAxisDimensionsChangedEventHandler) Delegate.Combine(this.dataAxisDimensionsChangedHandler, value);
		}
		remove
		{
			this.dataAxisDimensionsChangedHandler =
				(DataAxisDimensionsChangedEventHandler) Delegate.Remove(this.dataAxisDimensionsChangedHandler, value);
		}
	}

	/// <summary>
	/// Occurs when dimensions are added or removed from the <see cref="CurrentOlapReport" />.
	/// </summary>
	public event DataAxisDimensionCollectionChangingEventHandler DataAxisDimensionCollectionChanging
	{
		add
		{
			this.dataAxisDimensionCollectionChangingHandler =
				(DataAxisDimensionCollectionChangingEventHandler) Delegate.Combine(this.dataAxisDimensionCollectionChangingHandler, value);
		}
		remove
		{
			this.dataAxisDimensionCollectionChangingHandler =
				(DataAxisDimensionCollectionChangingEventHandler) Delegate.Remove(this.dataAxisDimensionCollectionChangingHandler, value);
		}
	}

	/// <summary>
	/// Raises an <see cref="DataAxisDimensionsChanged" /> event.
	/// </summary>
	/// <param name="axisType">Axis on which the event was triggered.</param>
	public virtual void OnDataAxisDimensionsChanged(DataAxisType axisType)
	{
		// Reset cell set paging due to a change of axis dimensions
		switch (axisType)
		{
			case DataAxisType.Categorical:
				cellSetPaging.CategoricalPageIndex = 0;
				break;

			case DataAxisType.Series:
				cellSetPaging.SeriesPageIndex = 0;
				break;
		}

		// Generate event
		if (this.CanRaiseEvents())
		{
			this.OnDataAxisDimensionsChanged( axisType, this.ShouldDrillUpAllMembers );
		}
		else
		{
			if (axisType == DataAxisType.Categorical)
			{
				isCellSetDirty = true;
			}
			else if (axisType == DataAxisType.Series)
			{
				isAxisDirty = true;
			}
			else if (axisType == DataAxisType.Slicer)
			{
				isReportDirty = true;
			}
		}
	}

	/// <summary>
	/// Raises an <see cref="DataAxisDimensionsChanged" /> event.
	/// </summary>
	/// <param name="axisType">Axis on which the event was triggered.</param>
	/// <param name="drillUpAll">Flag that specifies whether drill up action should drill up all members.</param>
	public void OnDataAxisDimensionsChanged(DataAxisType axisType, bool drillUpAll)
	{
		if (drillUpAll)
		{
			this.DrillUpAxisMembers( axisType , false );
		}

		// Raise event
		if (this.dataAxisDimensionsChangedHandler != null)
			this.dataAxisDimensionsChangedHandler(this, new DataAxisDimensionsChangedEventArgs(axisType));

		// Update state
		this.managerState |= OlapManagerState.DataAxisDimensionsChanged;
	}

	/// <summary>
	/// Raises an <see cref="DataAxisDimensionCollectionChanging" /> event.
	/// </summary>
	/// <param name="axisType">Axis on which the event was triggered.</param>
	/// <param name="dimensionDescriptor">Dimension hierarchy being added or removed.</param>
	/// <param name="changeMode">Flag indicating start or end of the change.</param>
	public bool OnDataAxisDimensionsChanging(DataAxisType axisType, DimensionDescriptor dimensionDescriptor, DataAxisChangeMode changeMode)
	{
		if (this.dataAxisDimensionCollectionChangingHandler != null)
		{
			DataAxisDimensionsChangingEventArgs eventArgs = new DataAxisDimensionsChangingEventArgs(axisType, dimensionDescriptor, changeMode);
			this.dataAxisDimensionCollectionChangingHandler(this, eventArgs);

			return (!eventArgs.Canceled);
		}

		return true;
	}

	/// <summary>
	/// Occurs when state <see cref="CellSetPaging" /> object has changed.
	/// </summary>
	public void OnCellSetPageChanged()
	{
		// Update state
		this.managerState |= OlapManagerState.CellSetPageChanged;

        // Clear cache
		if (this.cellSet != null)
		{
			this.cellSet.Dispose();
			this.cellSet = null;
		}
	}
#endregion

	/// <summary>
	/// Raises <see cref="Command" /> event on the server.
	/// </summary>
	/// <param name="e">Arguments to be sent with the command.</param>
	protected virtual void OnCommand(CommandEventArgs e)
	{
		CommandEventHandler handler = (CommandEventHandler) Events[ commandEventKey ];
		if (handler != null)
		    handler(this, e);
      
		RaiseBubbleEvent(this, e);
    }

	/// <summary>
	/// Occurs when a postback or callback command is executed.
	/// </summary>
	[Category("Action"),
	Browsable(true),
	Description("Fires when postback or callback command is executed.")]
	public event CommandEventHandler Command
	{
		add
		{
			Events.AddHandler( commandEventKey , value );
		}
		remove
		{
			Events.RemoveHandler( commandEventKey , value );
		}
	}

	/// <summary>
	/// Occurs when the chart is drilled up or down.
	/// </summary>
	[Category("Action"),
	Browsable(true),
	Description("Fires when chart is drilled up/down.")]
	public event CommandEventHandler DrillUpDown
	{
		add
		{
			Events.AddHandler( "DrillUpDown" , value );
		}
		remove
		{
			Events.RemoveHandler( "DrillUpDown" , value );
		}
	}

	/// <summary>
	/// Retrieves the current cell set from the data provider and raises the <see cref="CellSetChanged" /> event.
	/// </summary>
	public void UpdateCellSetFromDataProvider()
	{
		// Let's ensure we are connected to the data provider, in case this is called prior
		// to Render and setting of the DataProvider property.
		this.EnsureDataProvider(false);

		// Retrieve the cell set from the data provider
		if (this.activeDataProvider != null)
		{
			cellSet = this.activeDataProvider.CurrentCellSet;

			// Update the member captions to the latest cubeInfo from this db.
			this.UpdateMemberMetadata(cellSet);
		}

		// Raise event
		this.OnCellSetChanged();
	}

	/// <summary>
	/// Raises the <see cref="E:System.Web.UI.Control.Init" /> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
	protected override void OnInit(EventArgs e)
	{
		// Raise parent class method
		base.OnInit( e );

		this.RestorePopupDialog();
	}
}
#endregion
}
