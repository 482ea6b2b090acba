/*
 * Renders a chart as a bitmap, an EMF metafile or SVG, and fills its series from data sources.
 * DataSource stores the source; BindToDataSource reduces it to a view, an enumerable or an open
 * reader and passes it to BindSeriesPoints, which turns each row into one point per member-bound
 * series. BindSeriesWithMembers and BindSeriesByMemberName build new series, either by grouping
 * rows on one member's value or by making one series per non-string member. SortPointsByChartArea
 * and AlignSeriesAxisLabels then renumber X values so that every series in an area shares one
 * ordered list of axis labels. The image methods all draw through the inherited Paint on a
 * Graphics sized to Width and Height.
 */
#region Namespace

using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Data;
using System.Reflection;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Globalization;
using System.Web.UI;
using Microsoft.Win32;
using System.Collections.Generic;
using Dundas.Charting.WebControl.Utilities;
#endregion

namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// This class used to create chart images.
	/// </summary>
	/// <seealso cref="ChartPicture"/>
	/// <seealso cref="System.Windows.Forms.Control"/>
	/// <seealso cref="System.ComponentModel.Component"/>
	/// <seealso cref="System.IDisposable"/>
	public class ChartImage : ChartPicture
	{
        #region Fields

        // Private data members
        private int compression =0;
        /// <summary>
        /// Holds whatever object the DataSource property was given; the dataSourceChanged flag
        /// below is cleared when a different object is assigned and set again once BindToDataSource
        /// runs.
        /// </summary>
        private object dataSource = null;

        // Flag indicates that data source setting has been changed
        internal bool dataSourceChanged = false;
        private ChartImageType imageType = ChartImageType.Png;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the chart image.
        /// </summary>
        /// <param name="container">Service container.</param>
        public ChartImage(IServiceContainer container) : base(container)
        {
        }

        #endregion

        #region Data handling properties

        #region DataSource

        /// <summary>
        /// Gets or sets the data source of the chart.
        /// %Series ValueMembersY properties must be also set to indicate 
        /// which row of the data source(s) that must be used for populating
        /// the y values of a series.
        /// </summary>
        /// <seealso cref="ChartWebControl.DataSource"/>
        /// <seealso cref="DataManager.DataSource"/>
        /// <seealso cref="DataManager.DataSourceSchema"/>
        /// <seealso cref="Series.ValueMembersY"/>
        /// <seealso cref="Series.XValueMember"/>
        /// <seealso cref="BindToDataSource"/>
        [
        DefaultValue(null),
        Bindable(true),
        Description("The data source used to populate series data. Series ValueMember properties must be also set."),
        Category("Data"),
        SerializationVisibility(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public object DataSource
        {
            get 
            { 
                return this.dataSource; 
            }
            set 
            {
                // The comparison is by reference, so assigning the same object again leaves
                // dataSourceChanged as it was.
                if (this.dataSource != value)
                {
                    this.dataSource = value;
                    // A new source is marked as not yet bound; BindToDataSource sets the flag back
                    // to true at its start.
                    dataSourceChanged = false;
                }
            }
        }

		#endregion // DataSource



		#endregion

        #region Service properties

        /// <summary>
        /// Image type (Jpeg, BMP, Png, Svg, Flash).
        /// </summary>
        /// <seealso cref="ImageType"/>
        [
        Description("Image type (Jpeg, BMP, Png, Svg, Flash)."),
        DefaultValue(ChartImageType.Png),
        Bindable(true),
        Category("Image"),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public ChartImageType ImageType
        {
            get
            {
                return this.imageType;
            }
            set 
            {
                // Any enumeration value is stored as is; nothing is checked here.
                this.imageType = value;
            }
        }


        /// <summary>
        /// Image compression value (0 - 100).
        /// </summary>
        /// <seealso cref="Compression"/>
        [
        Description("Image compression value."),
        DefaultValue(0),
        Bindable(true),
        Category("Image"),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public int Compression
        {
            get 
            { 
                return this.compression; 
            }
            set 
            {
                // Both ends of the range are accepted: 0 and 100 are stored, while -1 or 101 throw
                // before the field changes.
                if (value < 0 || value > 100)
                    throw (new ArgumentOutOfRangeException("value", "Image compression value must be between 0 and 100."));
                
                this.compression = value; 
            }
        }

        #endregion

		#region Image creation methods

		/// <summary>
		/// Saves chart image into the given stream as windows metafile (EMF).
		/// </summary>
		/// <param name="imageStream">Image stream for saving.</param>
        /// <param name="emfType">Metafile type.</param>
		/// <remarks>To build image chart bounds properties must be set prior to method call.</remarks>
		/// <seealso cref="GetImage"/>
		public void SaveIntoMetafile(Stream imageStream, System.Drawing.Imaging.EmfType emfType)
		{
			// Create reference bitmap
			Bitmap bitmap = new Bitmap(Width, Height);
			// The bitmap's Graphics only provides a reference device context of the chart's size
			// for the metafile constructor.
			Graphics gReference = Graphics.FromImage(bitmap);
			
			// Create metafile with EMF or EMF+ type 
            IntPtr deviceContextHdc = gReference.GetHdc();
			// The metafile records into imageStream, with a frame of Width by Height measured in
			// pixels and the caller's EMF type.
			Metafile	metafile = new Metafile(	imageStream, 
												deviceContextHdc,
												new Rectangle(0,0,Width, Height), 
												MetafileFrameUnit.Pixel,
												emfType
												);

			// Create Graphics object for the metafile
			Graphics metafileGraphicsObj = Graphics.FromImage(metafile);
			// A clip region is set only when a border skin is drawn, which keeps skin drawing
			// inside the chart bounds.
			if (this.BorderSkinAttributes.SkinStyle != BorderSkinStyle.None)
			{
				metafileGraphicsObj.Clip = new Region(new Rectangle(0,0,Width, Height));
			}

            // The rendering-state flag is raised just for the Paint call and lowered right after,
            // so it must be set before painting starts.
            ChartRenderingState.MetafileRendering = true;
			// Paint the chart into the metafile
			this.Paint(metafileGraphicsObj, false);
            ChartRenderingState.MetafileRendering = false;

			// Add comment to the metafile
			byte[] comment = System.Text.Encoding.ASCII.GetBytes("Dundas Chart");
            // The comment record is appended after all drawing records and before
            // metafileGraphicsObj is disposed, which ends recording.
            metafileGraphicsObj.AddMetafileComment(comment);

			// Dispose objects used during metafile creation
			metafileGraphicsObj.Dispose();

			// Disposing a Metafile object is a particularly good idea. 
			// The Metafile object must be disposed of before the stream used to 
			// create it is disposed of. Therefore, you don't use a using block.
			metafile.Dispose();
			// The device context stays acquired for as long as the metafile exists, so it is
			// released only after the metafile is disposed.
			gReference.ReleaseHdc(deviceContextHdc);
			gReference.Dispose();
			bitmap.Dispose();

		}

		/// <summary>
		/// Creates chart image bitmap with user defined resolution.
		/// </summary>
		/// <param name="resolution">Resolution to be used for image creation.</param>
		/// <returns>Chart bitmap.</returns>
		/// <remarks>
		/// To build image chart bounds properties must be set prior to method call.
		/// </remarks>
		public Bitmap GetImage(float resolution)
		{
			// Create chart bitmap and set resolution
			Bitmap chartBitmap = null;
			// Allocation is retried at lower resolution until a bitmap can be created; each
			// failure scales Width and Height down by the same ratio.
			while(chartBitmap == null)
			{
				try
				{
					chartBitmap = new Bitmap(Width, Height);
					chartBitmap.SetResolution(resolution, resolution);
				}
				catch
				{
					chartBitmap = null;
					// The resolution halves but never drops below 96. For example, at 300 dpi with
					// Width 3000, res is 150 and Width becomes ceil(3000 * 150 / 300) = 1500.
					float res = Math.Max(resolution / 2f, 96f);
					if(res >= resolution)
					{
						throw;
					}
					Width = (int) Math.Ceiling( (double) (this.Width * res / resolution));
					Height = (int) Math.Ceiling( (double) (this.Height * res / resolution));
					resolution = res;
				}
			}

			// Get graphics context
			Graphics chartGraph = Graphics.FromImage(chartBitmap);

			// Paint the chart
			this.Paint(chartGraph, false);

			// Dispose chart context
			chartGraph.Dispose();
			chartGraph = null;

			// The caller owns the returned bitmap and must dispose it; Width and Height may have
			// been reduced by the retry loop.
			return chartBitmap;
		}

        /// <summary>
        /// Creates SVG image.
        /// </summary>
        /// <param name="svgTextWriter">XML text writer.</param>
        /// <param name="documentTitle">SVG document title.</param>
        /// <param name="resizable">Is SVG image can be resized.</param>
        /// <param name="preserveAspectRatio">PreserveAspectRatio flag.</param>
        public void GetSvgImage(XmlTextWriter svgTextWriter, string documentTitle, bool resizable, bool preserveAspectRatio)
        {
            // Soft shadows are switched off for SVG output and the caller's setting is restored
            // after painting.
            bool softShadows = this.SoftShadows;
            this.SoftShadows = false;

            // The bitmap and its Graphics only give Paint a measuring surface; the SVG markup
            // itself goes to svgTextWriter because of RenderingType.Svg.
            using (Bitmap aBitmap = new Bitmap(this.Width, this.Height))
            {
                using (Graphics aGraphics = Graphics.FromImage(aBitmap))
                {
                    this.Paint(aGraphics, false, RenderingType.Svg, svgTextWriter, (Stream)null, documentTitle, resizable, preserveAspectRatio);
                }
            }

            // The previous SoftShadows value is put back so later bitmap rendering is unaffected.
            this.SoftShadows = softShadows;
        }
		#endregion

		#region Data Series handling methods
		
		/// <summary>
		/// Checks if object supports IEnumerable interface or any other data source interface.
		/// </summary>
		/// <param name="dataSourceObject">DataSource to evaluate.</param>
		/// <returns>True if object is bindable.</returns>
		static internal bool IsDataSource(object dataSourceObject)
		{
			// IEnumerable is minimum requirement
			if(dataSourceObject is IEnumerable ||
				dataSourceObject is DataSet || 
				dataSourceObject is DataView || 
				dataSourceObject is DataTable || 
				dataSourceObject is OleDbCommand ||
				dataSourceObject is SqlCommand ||
				dataSourceObject is OleDbDataAdapter ||
				dataSourceObject is SqlDataAdapter ||
				dataSourceObject.GetType().GetInterface("IEnumerable") != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets array of data source member names.
		/// </summary>
		/// <param name="dataSource">Data source object.</param>
		/// <param name="usedForYValue">Defines that data source members are used for Y(true) or X(false) value series.</param>
		/// <returns>Array of member names.</returns>
		static internal ArrayList GetDataSourceMemberNames(object dataSource, bool usedForYValue)
		{
			// Null input returns this empty list; any other input returns at least one entry
			// because of the "(none)" fallback below.
			ArrayList memberNames = new ArrayList();
			if(dataSource != null)
			{
				try
				{
						// Check DataManager object
						if(dataSource.GetType().GetInterface("IEnumerable") != null)
						{
							try
							{
								// Enumerable objects that expose a GetDataSource method are
								// replaced by that method's result before the type checks below.
								MethodInfo getDataSource = dataSource.GetType().GetMethod("GetDataSource");
								if(getDataSource != null)
								{
									if(getDataSource.GetParameters().Length == 1)
									{
										// The one-argument overload gets a new
										// DataSourceRefreshInfo built with its parameterless
										// constructor; if the type or call fails, the empty catch
										// keeps the original object.
										Type dataSourceType = dataSource.GetType().Assembly.GetType("Dundas.Olap.WebUIControls.DataSourceRefreshInfo",true);
										ConstructorInfo constructor = dataSourceType.GetConstructor(new Type[]{});
										dataSource = getDataSource.Invoke(dataSource, new object[]{constructor.Invoke(new object[]{})});
									}
									else
									{
										dataSource = getDataSource.Invoke(dataSource, new object[]{});
									}
								}
							}
							catch
							{
							}
						}

					
					// Tables, views, data sets and adapters yield a schema table whose columns are
					// read at the end; readers and commands add names directly instead.
					DataTable schemaTable = null;
					if(dataSource is DataTable)
					{
						schemaTable = (DataTable)dataSource;
					}
					else if(dataSource is DataView)
					{
						schemaTable = ((DataView)dataSource).Table;
					}
					else if(dataSource is DataSet)
					{
						// A data set contributes only its first table; with no tables nothing is
						// found and the result falls back to "(none)".
						if(((DataSet)dataSource).Tables.Count > 0)
						{
							schemaTable = ((DataSet)dataSource).Tables[0];
						}
					}
					else if(dataSource is OleDbDataAdapter)
					{
						// FillSchema with SchemaType.Mapped loads column definitions through the
						// adapter's table mappings without filling rows.
						schemaTable = new DataTable();
						schemaTable = ((OleDbDataAdapter)dataSource).FillSchema(schemaTable, System.Data.SchemaType.Mapped);
					}
					else if(dataSource is SqlDataAdapter)
					{
						schemaTable = new DataTable();
						schemaTable = ((SqlDataAdapter)dataSource).FillSchema(schemaTable, System.Data.SchemaType.Mapped);
					}
					else if(dataSource is OleDbDataReader)
					{
						// Get column names
						for(int columnID = 0; columnID < ((OleDbDataReader)dataSource).FieldCount; columnID++)
						{
							// For Y values string columns are skipped. With columns Name (string)
							// and Sales (int), true gives ["Sales"] and false gives ["Name",
							// "Sales"].
							if(!usedForYValue || ((OleDbDataReader)dataSource).GetFieldType(columnID) != typeof(string))
							{
								memberNames.Add(((OleDbDataReader)dataSource).GetName(columnID));
							}
						}
					}
					else if(dataSource is SqlDataReader)
					{
						// Get column names
						for(int columnID = 0; columnID < ((SqlDataReader)dataSource).FieldCount; columnID++)
						{
							if(!usedForYValue || ((SqlDataReader)dataSource).GetFieldType(columnID) != typeof(string))
							{
								memberNames.Add(((SqlDataReader)dataSource).GetName(columnID));
							}
						}
					}
					else if(dataSource is OleDbCommand)
					{
                        OleDbCommand dataCommand = (OleDbCommand)dataSource;
                        // A command without a connection adds no names. Opening requires the
                        // connection to be closed, and it is closed again after reading.
                        if(dataCommand.Connection != null)
                        {
							// Get column names
                            dataCommand.Connection.Open();
                            try
                            {
                            OleDbDataReader dataReader = dataCommand.ExecuteReader();
							// Columns are listed only after a first row is read, so a query
							// returning no rows adds no names.
							if(dataReader.Read())
							{
								for(int columnID = 0; columnID < dataReader.FieldCount; columnID++)
								{
									if(!usedForYValue || dataReader.GetFieldType(columnID) != typeof(string))
									{
										memberNames.Add(dataReader.GetName(columnID));
									}
								}
							}
							dataReader.Close();
                            }
                            finally
                            {
                            dataCommand.Connection.Close();
                            }
                        }
					}
					else if(dataSource is SqlCommand)
					{
                        SqlCommand dataCommand = (SqlCommand)dataSource;
                        if(dataCommand.Connection != null)
                        {
							// Get column names
                            dataCommand.Connection.Open();
                            try
                            {
                            SqlDataReader dataReader = dataCommand.ExecuteReader();
							if(dataReader.Read())
							{
								for(int columnID = 0; columnID < dataReader.FieldCount; columnID++)
								{
									if(!usedForYValue || dataReader.GetFieldType(columnID) != typeof(string))
									{
										memberNames.Add(dataReader.GetName(columnID));
									}
								}
							}
							dataReader.Close();
                            }
                            finally
                            {
                            dataCommand.Connection.Close();
                            }
                        }
					}
					

					// Get member names from the schema table
					if(schemaTable != null)
					{
						// Column names come from the schema table; when one exists, the ITypedList
						// and IEnumerable branches are not tried.
						foreach(DataColumn column in schemaTable.Columns)
						{
							if(!usedForYValue || column.DataType != typeof(string))
							{
								memberNames.Add(column.ColumnName);
							}
						}
					}
					else if(memberNames.Count == 0 && dataSource is ITypedList)
					{
						// Get items used from the IBindingList interface
						foreach(PropertyDescriptor prop in ((ITypedList)dataSource).GetItemProperties(null))
						{
							if(!usedForYValue || prop.PropertyType != typeof(string))
							{
								memberNames.Add(prop.Name);
							}
						}
					}
					else if(memberNames.Count == 0 && dataSource is IEnumerable)
					{
                        // Property names are taken from the first item only. With no items,
                        // reading Current throws, the catch absorbs it and the "(none)" entry is
                        // used.
                        IEnumerator enumerator = ((IEnumerable)dataSource).GetEnumerator();
                        enumerator.Reset();
                        enumerator.MoveNext();

                        // Get type of the first member in the data source
						foreach(PropertyDescriptor prop in TypeDescriptor.GetProperties(enumerator.Current))
						{
							if(!usedForYValue || prop.PropertyType != typeof(string))
							{
								memberNames.Add(prop.Name);
							}
						}
					}

				}
				catch
				{
				}

				// If failed to get data source members just add default
				// array member
				if(memberNames.Count == 0)
				{
					// The placeholder keeps the list non-empty for a non-null source whose members
					// could not be read.
					memberNames.Add("(none)");
				}
			}
			return memberNames;
		}

		/// <summary>
		/// Binds chart to the data source.
		/// </summary>
		/// <seealso cref="DataSource"/>
		internal void BindToDataSource()
		{
            // The flag is set even when no data source is assigned.
            this.dataSourceChanged = true;

			// Gets data source
			object dataEnumerable = this.DataSource;
			if(dataEnumerable != null)
            {
				// Get initial data source
				if(dataEnumerable is OleDbDataAdapter)
				{
					// Adapters are bound through their select command, which is executed directly
					// further down.
					dataEnumerable = ((OleDbDataAdapter)dataEnumerable).SelectCommand;
				}
				else if(dataEnumerable is SqlDataAdapter)
				{
					dataEnumerable = ((SqlDataAdapter)dataEnumerable).SelectCommand;
				}

				// A data set is bound through a view of its first table; a data set without tables
				// matches no branch until the final IEnumerable conversion.
				if( dataEnumerable is DataSet && ((DataSet)dataEnumerable).Tables.Count > 0)
				{
					dataEnumerable = ((DataSet)dataEnumerable).DefaultViewManager.CreateDataView(((DataSet)dataEnumerable).Tables[0]);
				}
				else if( dataEnumerable is DataTable)
				{
					// Tables are wrapped in a new DataView so their rows can be enumerated.
					dataEnumerable = new DataView((DataTable)dataEnumerable);
				}
                else if( dataEnumerable is OleDbCommand)
                {
                    OleDbCommand dataCommand = (OleDbCommand)dataEnumerable;
                    // The command's connection must be closed before this call, because it is
                    // opened here and closed after the reader is consumed.
                    dataCommand.Connection.Open();
                    try
                    {
                        OleDbDataReader dataReader = dataCommand.ExecuteReader();
                        // The reader is bound as an enumerable, so BindSeriesPoints sees a
                        // DbEnumerator and skips its reset.
                        BindSeriesPoints(dataReader, null);
                        dataReader.Close();
                    }
                    finally
                    {
                        dataCommand.Connection.Close();
                    }
                    // Command sources are fully bound here, so the general bind at the end is
                    // skipped.
                    return;
                }
                else if( dataEnumerable is SqlCommand)
                {
                    SqlCommand dataCommand = (SqlCommand)dataEnumerable;
                    dataCommand.Connection.Open();
                    try
                    {
                        SqlDataReader dataReader = dataCommand.ExecuteReader();
                        BindSeriesPoints(dataReader, null);
                        dataReader.Close();
                    }
                    finally
                    {
                        dataCommand.Connection.Close();
                    }
                    return;
                }
				else if( dataEnumerable is IList)
				{
					dataEnumerable = dataEnumerable as IList;
				}
				else
				{
					// An object that is not enumerable becomes null, and BindSeriesPoints then
					// does nothing.
					dataEnumerable = dataEnumerable as IEnumerable;
				}
				this.BindSeriesPoints( dataEnumerable as IEnumerable, null );
			}
		}

		/// <summary>
		/// Binds chart series to the enumerable object.
		/// </summary>
		/// <param name="enumerable">Enumerable object.</param>
        /// <param name="series">Series to bind.</param>
		internal void BindSeriesPoints(IEnumerable enumerable, ArrayList series)
		{
			// Nothing is bound without an enumerable or without the chart's common elements.
			if(enumerable != null && this.commonElements != null)
			{
                // Bind all series by default
                if(series == null)
                {
                    series = new ArrayList();
                    foreach (Series s in this.commonElements.Chart.Series)
                    {
                        // With optimized manual binding only series with Y members are bound;
                        // otherwise every series is considered, and those without members are
                        // skipped below.
                        if(this.commonElements.Chart.IsManualBindingOptimized())
                        {
                            if (s.ValueMembersY.Length > 0)
                            {
                                series.Add(s);
                            }
                        }
                        else
                        {
                            series.Add(s);
                        }
                    }
                }
                
                // Reset data binded series
                foreach (Series s in series)
                {
                    // Only series bound to members lose their points; series filled by hand keep
                    // theirs.
                    if (s.ValueMemberX.Length > 0 || s.ValueMembersY.Length > 0)
                    {
                        s.Points.Clear();
                    }
                }	
 
				// Get enumerator
				IEnumerator iter = enumerable.GetEnumerator();
				
				// For all enumerators except SQL data adapter we need to reset the enumerator
				if(iter.GetType() != typeof(System.Data.Common.DbEnumerator))
				{
					// Reset enumerator
					try
					{
						// Reader-backed DbEnumerator instances are not reset because they are
						// forward-only; a failed Reset on any other enumerator is ignored and
						// enumeration goes on from its current position.
						iter.Reset();
					}
					catch
					{
					}
				}

				// Leave this flag on the first entry
				bool	firstEntry = true;
				// The do-while runs the series loop once more after MoveNext returns false, so the
				// member checks below still run and can throw even for an empty source.
				bool	moveNext;
				do
				{
					moveNext = iter.MoveNext();

                    // Process all series
                    foreach (Series s in series)
                    {
                        if (s.ValueMemberX.Length > 0 || s.ValueMembersY.Length > 0)
                        {
	                        // Split data source member names for points of the series.
	                        string[] memberNames = null;
	                        if(s.ValueMembersY.Length > 0)
	                        {
		                        // A doubled comma escapes a literal comma through a temporary
		                        // character. For example, "A,,B, C" becomes "A±B, C", splits into
		                        // ["A±B", " C"], then gives ["A,B", "C"].
		                        memberNames = s.ValueMembersY.Replace(",,", "\u00B1").Split(new char[]{','});
		                        for(int i = 0; i < memberNames.Length; i++)
		                        {
			                        memberNames[i] = memberNames[i].Replace("\u00B1", ",").Trim();
		                        }
	                        }

	                        // Check the DataSource type
	                        if(enumerable is string)
	                        {
		                        // A string enumerates as characters, so it is rejected as a source
		                        // for member binding.
		                        throw (new ArgumentException("ValueMembersY can not be assigned for Series DataSource. In order to bind a chart series to another series set the YValuesPerPoint, YValueMember and XValueMember properties of the source series (the series from which some values are taken).", "enumerable"));
	                        }

							// Check that series ValueMembersY property has correct members
							if(memberNames == null ||										// ValueMembersY was not set
                            	memberNames.GetLength(0) > s.YValuesPerPoint)				// Set a wrong values for ValueMembersY
							{
								// The series must have room for every listed member: three Y
								// members on a series with YValuesPerPoint of 2 throw here.
								throw (new ArgumentOutOfRangeException("ValueMembersY", "Value members size (" + s.YValuesPerPoint.ToString(CultureInfo.InvariantCulture) + ") must be greater or equal to specified ValueMembersY count."));
							}

							// Points are created only while the enumerator has a current row.
							if(moveNext)
							{
		                        // Bind all points in the series
		                        if( firstEntry )
		                        {
			                        // Value types are detected for every series on the first row.

			                        // Check first or last DataTime value and set series
			                        // XValueType property accordingly.
			                        string yValueMember = memberNames[0];
			                        int memberIndex = 1;
			                        // Type detection uses the first non-empty Y member name. With
			                        // ", Sales" the empty first entry is skipped and Sales is
			                        // used.
			                        while(yValueMember.Length == 0 && memberIndex < memberNames.Length)
			                        {
				                        yValueMember = memberNames[memberIndex++];
			                        }

			                        // The same enumerator is passed for the X and Y lookups and is
			                        // positioned on the first row.
			                        DataPointCollection.SetDataSeriesValueTypes(s, iter, s.ValueMemberX.Trim(), iter, yValueMember); 
		                        }

		                        // Create new data point and add it to the series points
		                        DataPoint p = new DataPoint(s);
		                        bool dataEmpty = false;
		                        bool ignorePoint = false;
		                        // Each point gets its own value array sized to the member count.
		                        object[]	values = new object[memberNames.Length];
		                        object x = null;
		                        if(s.ValueMemberX.Length > 0)
		                        {
			                        // The X value is read by the trimmed member name from the
			                        // current row.
			                        x = DataPointCollection.GetValueByName( iter.Current, s.ValueMemberX.Trim() );
			                        if( x is DBNull || x == null  )
			                        {
				                        // A missing X value drops the row for this series
				                        // entirely, so no empty point is added.
				                        ignorePoint = true;
				                        dataEmpty = true;
				                        x = (double)0;
			                        }
		                        }

	                            // handle case where ValueMembersY is not set
	                            if (memberNames.Length == 0)
	                            {
	                                values[0] = DataPointCollection.GetValueByName(iter.Current, null);
	                                if( values[0] is DBNull || values[0] == null )
	                                {
	                                    dataEmpty = true;
	                                    values[0] = (double)0;
	                                }
	                            }
	                            else
	                            {
	                                // Get 'y' value members from the data source
			                        for(int yValueNum = 0;yValueNum < memberNames.Length; ++yValueNum)
			                        {
				                        if(memberNames[yValueNum].Length > 0)
				                        {
					                        values[yValueNum] = DataPointCollection.GetValueByName( iter.Current, memberNames[yValueNum] );
					                        if( values[yValueNum] is DBNull || values[yValueNum] == null )
					                        {
						                        dataEmpty = true;
						                        values[yValueNum] = (double)0;
					                        }
				                        }
				                        else
				                        {
					                        // An empty member name yields today's date as an OLE
					                        // Automation date when the series uses a time-stamp X
					                        // axis, and 0 otherwise.
					                        values[yValueNum] = s.isTimeStampXAxis() ? DateTime.Now.Date.ToOADate() : 0;
				                        }
			                        }
	                            }

								// Null or DBNull Y values still produce a point, with 0 in their
								// place, but the point is marked empty.
								if(!ignorePoint)
								{
									if(dataEmpty)
									{
										// Bind point but make it empty
										if(x != null)
										{
											p.SetValueXY(x, values);
										}
										else
										{
											p.SetValueXY(0, values);
										}
										// The point goes through InternalAdd and then Add; for
										// null data it is flagged empty between the two calls.
										s.Points.InternalAdd(ref p);
										p.Empty = true;
										s.Points.Add(p);
									}
									else
									{
										// Add points into series
										if(x != null)
										{
											p.SetValueXY(x, values);
										}
										else
										{
											p.SetValueXY(0, values);
										}
										s.Points.InternalAdd(ref p);
										s.Points.Add(p);
									}
								}
		                        // Under optimized manual binding the series is tagged with this
		                        // custom property value after each point.
		                        if(this.commonElements.Chart.IsManualBindingOptimized()) 
		                        {
			                        s["_Serie_property_internal"] = "Data";
		                        }
							}
                        }
                    }
                    firstEntry = false;
				}
				while(moveNext);
			}
		}

        /// <summary>
        /// Sorts and make indexed all data series.
        /// </summary>
        /// <param name="sort">Signals that series must be sorted.</param>
        /// <param name="sortingOrder">Series sorting order.</param>
        internal void SortPointsByChartArea(bool sort, PointsSortOrder sortingOrder)
        {
            // Get default chart area name
            string defaultChartAreaName = string.Empty;
            // The default area is the first area listed, unless an area named "Default" exists,
            // which always wins.
            foreach (ChartArea area in this.ChartAreas)
            {
                if (defaultChartAreaName.Length == 0)
                {
                    defaultChartAreaName = area.Name;
                }

                // Because of the break, an area named "Default" is chosen even when it is not
                // first in the list.
                if (area.Name == "Default")
                {
                    defaultChartAreaName = area.Name;
                    break;
                }
            }


            // Make series indexed
            foreach (ChartArea area in this.ChartAreas)
            {
                // Hidden areas are skipped, so their series keep their X values.
                if (area.Visible)
                {
                    // Prepare index array list
                    ArrayList xCategorySeries = new ArrayList();
                    ArrayList xNumericSeries = new ArrayList();

                    // Make all series numeric or index based
                    foreach (Series ser in this.commonElements.Chart.Series)
                    {
                        // Check if series is assigned to this area
                        if (ser.ChartArea == area.Name ||
                            (ser.ChartArea == "Default" && area.Name == defaultChartAreaName))
                        {
                            // Series on an X sub-axis are left out of alignment.
                            if (ser.XSubAxisName.Length == 0)
                            {
                                // Series are split by X axis: primary-axis series form one group
                                // and all others a second, each aligned independently.
                                if (ser.XAxisType == AxisType.Primary)
                                {
                                    xCategorySeries.Add(ser);
                                }
                                else
                                {
                                    xNumericSeries.Add(ser);
                                }
                            }
                        }
                    }

                    // Bind point to index
                    this.AlignSeriesAxisLabels(xCategorySeries, sort, sortingOrder);
                    // Each group gets its own label list, so primary and secondary axes can hold
                    // different label orders.
                    this.AlignSeriesAxisLabels(xNumericSeries, sort, sortingOrder);
                }
            }
        }

		/// <summary>
		/// Bind points in the series collection to index.
		/// </summary>
		/// <param name="series">Series collection.</param>
        /// <param name="sort">Signals that series must be sorted.</param>
        /// <param name="sortingOrder">Series sorting order.</param>
        internal void AlignSeriesAxisLabels(ArrayList series, bool sort, PointsSortOrder sortingOrder)
        {
			// No series exit
			if(series.Count == 0)
			{
				return;
			}

            // Despite their names, both flags stay true while the data passes the checks; false
            // means the matching exception is thrown.
            bool throwNumricIndexError = true;
            bool throwErrorForUnsetLabels = true;
            ArrayList axisLabels = new ArrayList();

            // Check if series values are set to double zero
            foreach (Series ser in series)
            {
                ArrayList labelArray = new ArrayList();
                foreach (DataPoint point in ser.Points)
                {
                    // Check if numeric 
                    if (!ser.XValueIndexed && point.XValue != 0) 
                    {
                        throwNumricIndexError = false;
                        break;
                    }

                    // Check if axis label is not empty
                    if (point.AxisLabel.Length == 0)
                    {
                        // An empty axis label stops checking this series and raises the
                        // duplicate-label error below.
                        throwErrorForUnsetLabels = false;
                        break;
                    }

                    // Check duplicated axis labels
                    if (labelArray.Contains(point.AxisLabel))
                    {
                        throwErrorForUnsetLabels = false;
                        break;
                    }

                    // Add label to the array 
                    if (!axisLabels.Contains(point.AxisLabel))
                    {
                        // Labels shared by several series are collected once, in the order they
                        // are first met.
                        axisLabels.Add(point.AxisLabel);
                    }
                    labelArray.Add(point.AxisLabel);
                }
            }

            // Sort axis labels
            if (sort)
            {
                // Sorting uses the default ArrayList comparer; descending order is the ascending
                // result reversed.
                axisLabels.Sort();
                if (sortingOrder == PointsSortOrder.Descending)
                {
                    axisLabels.Reverse();
                }
            }

            // Throw numeric index exception
            if (!throwNumricIndexError)
            {
                // Sorting happens before these checks, but nothing is changed on the series until
                // both have passed.
                throw new InvalidOperationException("Failed to automatically convert double axis values into axis labels because the series requires default axis label indexes to be 0.");
            }

            // Throw duplicated label exception
            if (!throwErrorForUnsetLabels)
            {
                throw new InvalidOperationException("Failed to automatically convert double axis values into axis labels because the series values contain duplicate axis labels.");
            }

            // Set x value index
            if (throwNumricIndexError && throwErrorForUnsetLabels)
            {
                foreach (Series ser in series)
                {
                    // Change x value to point to the proper axis label
                    foreach (DataPoint point in ser.Points)
                    {
                        // X becomes the 1-based position in the label list. With labels [Jan, Mar,
                        // Feb], a Feb point gets X 3.
                        point.XValue = axisLabels.IndexOf(point.AxisLabel) + 1;
                    }
                    // Sorting by X puts each series into label-list order, which the gap-filling
                    // loop below relies on.
                    ser.Sort(PointsSortOrder.Ascending, "X");
                }

                // Create indexed series and add new points where new axis label is added
                foreach (Series ser in series)
                {
                    ser.XValueIndexed = true;
                    // Missing labels are filled in place. Series A [Jan 1, Mar 2] gets Feb
                    // inserted at position 3; series B [Jan 1, Feb 3] gets Mar inserted at index 1
                    // with X 2.
                    for (int i = 0; i < axisLabels.Count; i++)
                    {
						// Add new point
                        if (i >= ser.Points.Count || ser.Points[i].XValue != i + 1)
						{
                            DataPoint point = new DataPoint(ser);
                            point.AxisLabel = (string)axisLabels[i];
                            point.XValue = i + 1;
                            // Inserted points carry the label and position with a Y of 0 and are
                            // marked empty, so every series has one point per label.
                            point.YValues[0] = 0;
                            point.Empty = true;

                            ser.Points.Insert(i, point);
						}
                    }
                }
            }
        }

        /// <summary>
        /// Binds data series to enumerable.
        /// <para>This method automatically creates multiple chart series.</para>
        /// </summary>
        /// <param name="enumerable">Enumerable object.</param>
        /// <param name="seriesGroupByMember">Member name used to group points into series.</param>
        /// <param name="xValueMember">X value member name.</param>
        /// <param name="yValueMembers">Y value member(s) name.</param>
        /// <param name="otherValueMembers">Other value member (s) name.</param>
        /// <param name="resolveMultipleYValues">Signals that series must be sorted by name.</param>
        /// <param name="sortingOrder">Series sorting order.</param>
        internal void BindSeriesWithMembers(
            IEnumerable enumerable,
            string seriesGroupByMember,
            string xValueMember,
            string yValueMembers,
            string otherValueMembers,
            bool resolveMultipleYValues,
            PointsSortOrder sortingOrder)
        {
            // Create data series
            ArrayList dataSeries = new ArrayList();

            // Create data users for each series
            ArrayList dataSeriesNames = new ArrayList();


            // Split data source member names for groups of points.
            string[] memberNames = null;
            // Y members use the same doubled-comma escape as BindSeriesPoints but are not trimmed
            // here.
            if ( yValueMembers != null )
            {
                memberNames = yValueMembers.Replace(",,", "\u00B1").Split(new char[]{','});
                for(int i = 0; i < memberNames.Length; i++)
                {
                    memberNames[i] = memberNames[i].Replace("\u00B1", ",");
                }
            }

            // Get additional series paramters
            string[] otherXValues = null;
            string[] otherXTypes = null;
            string[] otherAssignments = null;
            // The other-members string is split into three parallel arrays; each entry of
            // otherXTypes names a source member, and the matching otherXValues and
            // otherAssignments entries are given to ApplyAttribute.
            DataPointCollection.GetSeriesOtherValues(otherValueMembers, ref otherXValues, ref otherXTypes, ref otherAssignments);


            // Check first or last DataTime value and set series
            if (enumerable == null)
            {
                // The other-value parsing above runs before any argument checks.
                throw new ArgumentNullException("enumerable", "The data source cannot be a zero reference value.");
            }

            // Check the DataSource type
            if (enumerable is string)
            {
                throw new ArgumentException("Dataset can not be interpreted or is empty. Aborted.", "enumerable");
            }

            // Check that series ValueMembersY property has correct members
            if (memberNames == null || memberNames.GetLength(0) == 0)		// ValueMembersY was not set
            {
                // A null Y member string fails here; at least one Y member is required for grouped
                // binding.
                throw new ArgumentOutOfRangeException("memberNames", "Value member(s) size was not specified.");
            }

            // Rows are divided into series by this member's value, so it must be named.
            if (seriesGroupByMember == null || seriesGroupByMember.Length == 0)
            {
                throw new ArgumentException("Series creator property must be defined in order to bind data source into multiple series.", "enumerable");
            }

            // Analyze first member
            IEnumerator iterator = DataPointCollection.GetEnumerator(enumerable);

            // For all enumerators except SQL data adapter we need to reset the enumerator
            if (iterator.GetType() != typeof(System.Data.Common.DbEnumerator))
            {
                // Reset enumerator
                try
                {
                    // As in BindSeriesPoints, reader enumerators are not reset and reset failures
                    // are ignored.
                    iterator.Reset();
                }
                catch
                {
                }
            }

            // Leave this flag on the first entry
            bool firstEntry = true;
            // These buffers live across rows: the value array is refilled for every row, and the X
            // value keeps its last value when no X member is given.
            bool moveNext = true;
            object[]	values = new object[memberNames.Length];
            object	xValueData = null;

            while (moveNext)
            {
                // Move to the next object if move previous returned true
                if (moveNext)
                {
                    // MoveNext is called once per pass; the loop ends on the first pass where it
                    // returns false.
                    moveNext = iterator.MoveNext();
                }

                // First run we just move the pointer
                if (moveNext)
                {

                    // Get series name
                    object seriesName = DataPointCollection.GetValueByName(iterator.Current, seriesGroupByMember);

                    // Find next series based on the series name
                    Series ser = null;
                    // Series are matched by the group value with Equals, so 1 and "1" produce
                    // separate series.
                    int dataSeriesIndex = dataSeriesNames.IndexOf(seriesName);
                    if (dataSeriesIndex >= 0)
                    {
                        // Found series data
                        ser = (Series)dataSeries[dataSeriesIndex];
                    }
                    else
                    {
                        // New series found 
                        ser = new Series();
                        // Each new series takes one Y value per listed member.
                        ser.YValuesPerPoint = memberNames.GetLength(0);

                        // Track existing series types
                        if (dataSeries.Count > 0)
                        {
                            // Series after the first copy its detected value types, since
                            // detection below runs only for the first series.
                            ser.XValueType = ((Series)dataSeries[0]).XValueType;
                            ser.autoXValueType = ((Series)dataSeries[0]).autoXValueType;
                            ser.YValueType = ((Series)dataSeries[0]).YValueType;
                            ser.autoYValueType = ((Series)dataSeries[0]).autoYValueType;
                        }

                        // Complete series initialization
                        if (seriesName is string)
                        {
                            // String group values become the series name as they are; others are
                            // prefixed. Region "West" gives "West", while Year 2 gives "Year_2".
                            ser.Name = (string)seriesName;
                        }
                        else
                        {
                            ser.Name = seriesGroupByMember + "_" + seriesName.ToString();
                        }
                        dataSeriesNames.Add(seriesName);
                        dataSeries.Add(ser);
                    }

                    // Check first or last DataTime value and set series
                    // XValueType property accordingly.
                    if (firstEntry)
                    {
                        // Value types are detected only on the first row, from the X member and
                        // the first Y member.
                        firstEntry = false;

                        DataPointCollection.SetDataSeriesValueTypes(
                            ser,
                            iterator,
                            xValueMember,
                            iterator,
                            memberNames[0]);

                    }

                    // Create new data point and add it to the series points
                    DataPoint point = new DataPoint(ser);
                    bool dataEmpty = false;

                    // Get X value
                    if (xValueMember.Length > 0)
                    {
                        // A null X value turns the point empty with an X of 0.
                        xValueData = DataPointCollection.GetValueByName(iterator.Current, xValueMember);
                        if (DataPointCollection.IsDataNull(xValueData))
                        {
                            dataEmpty = true;
                            xValueData = (double)0;
                        }
                    }

                    // Get 'y' value member(s) from the data source or first numeric column
                    if (memberNames.Length == 0)
                    {
                        values[0] = DataPointCollection.GetValueByName(iterator.Current, null);
                        if(DataPointCollection.IsDataNull(values[0]))
                        {
                            dataEmpty = true;
                            values[0] = (double)0;
                        }
                    }
                    else
                    {
                        // Each null Y value is replaced by 0 and marks the point empty, but the
                        // point is still added.
                        for (int i = 0;i < memberNames.Length; i++)
                        {
                            values[i] = DataPointCollection.GetValueByName(iterator.Current, memberNames[i]);
                            if (DataPointCollection.IsDataNull(values[i]))
                            {
                                dataEmpty = true;
                                values[i] = (double)0;
                            }
                        }
                    }

                    // Process other value members by adding custom properties
                    if (otherXValues != null && otherXValues.Length > 0)
                    {
                        // Extra members become point attributes only when the row holds a non-null
                        // value for them.
                        for (int i = 0; i < otherXTypes.Length; i++)
                        {
                            // Set series property
                            object valueObject = DataPointCollection.GetValueByName(iterator.Current, otherXTypes[i]);
                            if (!DataPointCollection.IsDataNull(valueObject))
                            {
                                point.ApplyAttribute(valueObject, otherXValues[i], otherAssignments[i]);
                            }
                        }
                    }

                    // Add points into series
                    if (dataEmpty)
                    {
                        // Bind point but make it empty
                        if (xValueData != null)
                        {
                            point.SetValueXY(xValueData, values);
                        }
                        else
                        {
                            point.SetValueXY(0, values);
                        }

                        // Convert values to special formats
                        DataPointCollection.ConvertPointValues(ser, ref point);

                        // The point is flagged empty after conversion, so it is still drawn at the
                        // converted values.
                        point.Empty = true;

                        ser.Points.Add(point);
                    }
                    else
                    {
                        // Add points into series
                        if (xValueData != null)
                        {
                            point.SetValueXY(xValueData, values);
                        }
                        else
                        {
                            point.SetValueXY(0, values);
                        }

                        // Convert values to special formats
                        DataPointCollection.ConvertPointValues(ser, ref point);

                        ser.Points.Add(point);
                    }
                }
            }

            // Sort X values
            if (resolveMultipleYValues)
            {
                // The copy keeps the order of first appearance so each sorted name can find its
                // original series index.
                ArrayList sortedSeriesNames = (ArrayList)dataSeriesNames.Clone();

                // Sort series by names
                dataSeriesNames.Sort();

                // Sort from largest to smallest
                if (sortingOrder == PointsSortOrder.Descending)
                {
                    dataSeriesNames.Reverse();
                }

                // Sort X values
                ArrayList sortedDataSeries = new ArrayList();
                foreach (object seriesName in dataSeriesNames)
                {
                    // Series are rebuilt in name order. With first-seen names [West, East],
                    // ascending order gives [East, West], taken from indexes 1 and 0.
                    sortedDataSeries.Add(dataSeries[sortedSeriesNames.IndexOf(seriesName)]);
                }
                dataSeries = sortedDataSeries;

            }


            // Add series into chart 
            foreach (Series ser in dataSeries)
            {
                // Make sure that series with this name does not exists
                int index = this.commonElements.Chart.Series.GetIndex(ser.Name);
                // New names add the built series; an existing name only gets the built series'
                // points appended, and the built series itself is discarded.
                if (index == -1)
                {
                    this.commonElements.Chart.Series.Add(ser);
                }
                else
                {
                    // Copy points into the existing series
                    Series existingSeries = this.commonElements.Chart.Series[index];
                    foreach (DataPoint dp in ser.Points)
                    {
                        existingSeries.Points.Add(dp);
                    }
                }
            }

        }



        /// <summary>
		/// Binds data series to enumerable.
		/// <para>This method automatically creates multiple chart series.</para>
		/// </summary>
		/// <param name="enumerable">Enumerable object.</param>
		/// <param name="seriesGroupByMember">X value member name.</param>
		internal void BindSeriesByMemberName( IEnumerable enumerable, string seriesGroupByMember )
		{
            if (enumerable != null)
            {
                // Candidate series are all non-string members of the source; a source without
                // readable members yields the single "(none)" entry.
                ArrayList series = GetDataSourceMemberNames(enumerable, true);
                if (seriesGroupByMember != null && seriesGroupByMember.Length > 0)
                {
                    // Remove series group by member name from the series list
                    int dataPointMemberIndex = series.IndexOf(seriesGroupByMember);
                    // The group-by member is removed by name first, so it does not also become a
                    // series.
                    if (dataPointMemberIndex >= 0)
                    {
                        series.RemoveAt(dataPointMemberIndex);
                    }
                    else
                    {
                        try
                        {
                            // A member given by number counts positions in the already filtered
                            // list. For example, "0" removes the first non-string member; an
                            // unparsable value is ignored.
                            dataPointMemberIndex = int.Parse(seriesGroupByMember);
                            // get member name
                            if (dataPointMemberIndex >= 0 && dataPointMemberIndex < series.Count)
                            {
                                series.RemoveAt(dataPointMemberIndex); // also remove it from arrayList
                            }
                        }
                        catch
                        {
                        }
                    }
                }


                // One series is created per remaining member, named after it and keyed by the
                // group-by member as X.
                int count = series.Count;
                if (count > 0)
                {
                    ArrayList tempSeries = new ArrayList();

                    foreach (string seriesName in series)
                    {
                        Series ser = new Series(seriesName);
                        ser.ValueMembersY = seriesName;
                        ser.ValueMemberX = seriesGroupByMember;
                        tempSeries.Add(ser);
                    }

                    // Bind temporary series
                    this.BindSeriesPoints(enumerable, tempSeries);

                    // Add binded series into chart
                    foreach (Series ser in tempSeries)
                    {
                        // Member bindings are cleared before adding, so later calls to
                        // BindSeriesPoints without a series list neither clear these points nor
                        // rebind them.
                        ser.ValueMembersY = string.Empty;
                        ser.ValueMemberX = string.Empty;
                        this.commonElements.Chart.Series.Add(ser);
                    }
                }
            }
        }

		#endregion // Data Series handling methods

		#region Metafile chart image save method


		/// <summary>
		/// Checks whether a file exists in the folder of an installation registered in the registry.
		/// </summary>
		/// <returns>Returns true if one of the checked files exists.</returns>
		internal static bool IsRegistryInstalled()
		{
                // Three registry and file combinations are tried in turn, and the search stops at
                // the first file found.
                bool enhancedMetafilesSupported = false;
                try
                {
                    string registryPath = @"Software\Microsoft\Internet Explorer";
                    string filename = @"Microsoft\ImageExt\davinci.dll";

                    // Check file existence
                    enhancedMetafilesSupported = CheckFileExistence(registryPath, filename);


                    // Check second option
                    if (!enhancedMetafilesSupported)
                    {
                        // The second registry path is tried with the same file, and then with a
                        // different file name.
                        registryPath = @"Software\Microsoft\Internet Explorer Beta";
                        enhancedMetafilesSupported = CheckFileExistence(registryPath, filename);

                        // Third
                        if (!enhancedMetafilesSupported)
                        {
                            filename = @"Microsoft\ImageExt\csdav.dll";
                            enhancedMetafilesSupported = CheckFileExistence(registryPath, filename);
                        }
                    }
                }
                catch
                {
                }
                // Any exception leaves the result as it was when the exception occurred, and no
                // later combination is tried.
                return enhancedMetafilesSupported;
            
        }

        /// <summary>
        /// Looks under HKEY_LOCAL_MACHINE for the registry path, reads its InstallRoot value and
        /// checks whether the file exists in that folder's Common Files subfolder.
        /// </summary>
        private static bool CheckFileExistence(string registryPath, string filename)
        {
            bool exists = false;

            // Open registry key
            RegistryKey ieKey = Registry.LocalMachine.OpenSubKey(registryPath);
            // A missing key counts as not found; a key without an InstallRoot value makes EndsWith
            // throw, and IsRegistryInstalled catches that.
            if (ieKey != null)
            {
                try
                {
                // Get root install folder
                string rootFolder = (string)ieKey.GetValue("InstallRoot");

                // Attach last backslash
                if (!rootFolder.EndsWith("\\"))
                {
                    // The path is built as root + "Common Files\" + file. For example, a root of
                    // "C:\Program Files" gives "C:\Program Files\Common Files\" followed by the
                    // file name.
                    rootFolder += "\\";
                }

                // Attach file name
                rootFolder += @"Common Files\";


                // Check whether the file exists
                if (File.Exists(rootFolder + filename))
                {
                    // Only the existence of the file is checked; it is never opened or loaded.
                    exists = true;
                }
                }
                finally
                {
                    ieKey.Close();
                }
            }
            return exists;
        }
		#endregion // Metafile chart image save method
	}
}
