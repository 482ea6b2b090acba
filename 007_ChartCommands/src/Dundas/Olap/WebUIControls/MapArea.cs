using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using Dundas.Charting.WebControl;
using Dundas.Charting.WebControl.Utilities;
using System.Globalization;
using System.Web.UI;
using System.Web;

namespace Dundas.Olap.WebUIControls
{
	#region MapArea class

	/// <summary>
	/// Chart image map area for setting the shape and build-in tooltip for the chart element.
	/// </summary>
	[
	Description("Chart image map area"),
	DefaultProperty("ToolTip")
	]
	public class MapArea : ChartCommands.ElementPosition
	{
		#region Fields

        float[] coordinates = new float[4] { 0, 0, 0, 0 };
        MapAreaShape areaShape = MapAreaShape.Rectangle;
		string			toolTip = "";
		string			href = "";
		string			customAttributes = "";
		string			mapAreaName = "MapArea";
		bool			isCustom = true;

		#endregion

		#region Public methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MapArea()
        {
        }

		#endregion

		#region Internal methods

		/// <summary>
		/// Clone of the map area object.
		/// </summary>
		/// <returns>Cloned map area object</returns>
		internal MapArea CloneArea()
		{
			MapArea	ma = new MapArea();

			// Copy properties
			ma.isCustom = this.isCustom;
			ma.href = this.href;
			ma.mapAreaName = this.mapAreaName;
            ma.areaShape = this.areaShape;
            ma.toolTip = this.toolTip;
            ma.customAttributes = this.customAttributes;
            ma.coordinates = (float[])this.coordinates.Clone();

			return ma;
		}

		/// <summary>
		/// Generates a string of html for this map area.
		/// </summary>
		/// <param name="graph">Chart graphics.</param>
		/// <returns>HTML text string.</returns>
		internal string GetHtml(ChartGraphics graph)
		{
		    StringBuilder	html = new StringBuilder("<AREA SHAPE=\"", 120);

			if( this.Shape == MapAreaShape.Circle )
			{
				html.Append("CIRCLE\"");
			}
			else if( this.Shape == MapAreaShape.Rectangle )
			{
				html.Append("RECT\"");
			}
			else if( this.Shape == MapAreaShape.Polygon )
			{
				html.Append("POLY\"");
			}
			// Add the shape href
			if( Href.Length > 0 )
			{
				html.Append(" HREF=\"");				
				if( Href.ToUpper(System.Globalization.CultureInfo.InvariantCulture).StartsWith("WWW.") )
				{
					html.Append("http://");				
				}
                html.Append(HttpUtility.HtmlAttributeEncode(Href));
				html.Append("\"");
			}
            // Add the tooltip
			if( ToolTip.Length > 0 )
			{
                html.Append(" ALT=\"");
                html.Append(HttpUtility.HtmlEncode(ToolTip));
				html.Append("\"");
			}
			html.Append(" COORDS=\"");				
            float[]     newCoordinates = new float[this.Coordinates.Length];
			if( this.Shape == MapAreaShape.Circle )
			{
				// Get absolute position of middle-point
				PointF		point = (PointF)graph.GetAbsolutePoint(new PointF(this.Coordinates[0], this.Coordinates[1]));
				newCoordinates[0] = point.X;
				newCoordinates[1] = point.Y;

				// Get absolute position of a point on the circle
				point = graph.GetAbsolutePoint(new PointF(Coordinates[2], Coordinates[1]));
				newCoordinates[2] = point.X;
			}
			else if( this.Shape == MapAreaShape.Rectangle )
			{
				// Get absolute positions
				PointF	point1 = (PointF)graph.GetAbsolutePoint(new PointF(this.Coordinates[0], this.Coordinates[1]));
                PointF point2 = (PointF)graph.GetAbsolutePoint(new PointF(Coordinates[2], Coordinates[3]));

				// Adjust the coordinates
				newCoordinates[0] = point1.X;
				newCoordinates[1] = point1.Y;
				newCoordinates[2] = point2.X;
				newCoordinates[3] = point2.Y;
				if( (int)Math.Round((float)newCoordinates[0]) == (int)Math.Round((float)newCoordinates[2]) ) 
				{
					newCoordinates[2] = (int)Math.Round(newCoordinates[2]) + 1;
				}
				if( (int)Math.Round((float)newCoordinates[1]) == (int)Math.Round((float)newCoordinates[3]) ) 
				{
					newCoordinates[3] = (int)Math.Round(newCoordinates[3]) + 1;
				}
			}
			else
			{
                PointF point = PointF.Empty;
                PointF result = PointF.Empty;
				for( int index = 0; index < Coordinates.Length - 1; index += 2 )
				{
					result.X = Coordinates[index];
					result.Y = Coordinates[index + 1];
					point = graph.GetAbsolutePoint(result);
					newCoordinates[index] = point.X;
					newCoordinates[index + 1] = point.Y;
				}
			}

			bool	firstNumber = true;
			foreach( float val in newCoordinates )
			{
				float	newValue = val;
				if( !firstNumber ) 
				{
					html.Append(",");
				}
				firstNumber = false;
                html.Append(((int)Math.Round(newValue)).ToString(CultureInfo.InvariantCulture));
			}					
			// insert user defined attributes
			html.Append("\"");
			if( this.MapAreaAttributes.Length > 0 ) 
			{
				html.Append( " " );
                html.Append(MapAreaAttributes);
			}

			if( html.ToString().IndexOf("TABINDEX") == -1 )
			{
				// Add tabindex
				html.Append(" TABINDEX=\"0\"");
			}
			html.Append(">");
			return html.ToString();
		}

		#endregion

        #region Service members

        /// <summary>
        /// Indicates that map area is custom.
        /// </summary>
        [
        DefaultValue(""),
            Browsable(false),
            Description("Indicates that map area is custom."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Dundas.Charting.WebControl.Utilities.SerializationVisibility(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)
                ]
        public bool Custom
        {
            get
            {
                return this.isCustom;
            }
            set
            {
                this.isCustom = value;
            }
        }

        /// <summary>
        /// Coordinates of the area.
        /// </summary>
        [
        Bindable(true),
        Category("Shape"),
        DefaultValue(""),
        Description("Coordinates of the area."),
        PersistenceMode(PersistenceMode.Attribute),
        TypeConverter(typeof(ChartCommands.FloatArrayConverter)),
        ]
        public float[] Coordinates
        {
            get
            {
                return this.coordinates;
            }
            set
            {
                this.coordinates = value;
            }
        }

        /// <summary>
        /// Shape of the area.
        /// </summary>
        [
        Bindable(true),
        Category("Shape"),
        DefaultValue(MapAreaShape.Rectangle),
        Description("Shape of the area."),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public MapAreaShape Shape
        {
            get
            {
                return this.areaShape;
            }
            set
            {
                this.areaShape = value;
            }
        }

        /// <summary>
        /// Map area name.
        /// </summary>
        [
        Category("Data"),
            Browsable(false),
            Description("Map area name."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue("Map Area"),
            Dundas.Charting.WebControl.Utilities.SerializationVisibility(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)
                ]
        public string Name
        {
            get
            {
                return this.mapAreaName;
            }
            set
            {
                this.mapAreaName = value;
            }
        }

        /// <summary>
        /// Tooltip of the area.
        /// </summary>
        [
        Bindable(true),
        Category("MapArea"),
        DefaultValue(""),
        Description("Tooltip of the area."),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public string ToolTip
        {
            get
            {
                return this.toolTip;
            }
            set
            {
                this.toolTip = value;
            }
        }

        /// <summary>
        /// URL target of the area.
        /// </summary>
        [
        Bindable(true),
        Category("MapArea"),
        DefaultValue(""),
        Description("URL target of the area."),
        PersistenceMode(PersistenceMode.Attribute),
        Editor(typeof(ChartCommands.UrlTypeEditor), typeof(UITypeEditor))
            ]
        public string Href
        {
            get
            {
                return this.href;
            }
            set
            {
                this.href = value;
            }
        }
	

        /// <summary>
        /// Other attributes of the area.
        /// </summary>
        [
        Bindable(true),
        Category("MapArea"),
        DefaultValue(""),
        Description("Other attributes of the area."),
        PersistenceMode(PersistenceMode.Attribute),
        ]
        public string MapAreaAttributes
        {
            get
            {
                return this.customAttributes;
            }
            set
            {
                this.customAttributes = value;
            }
        }

        #endregion
	}

	#endregion
	
	#region MapAreasCollections

	/// <summary>
	/// Map areas collection.
	/// </summary>
	[
	Description("Map areas collection.")
	]	
	public class MapAreasCollection : IList
	{
        #region Fields
        /// <summary>
        /// Internal values
        /// </summary>
        internal ArrayList items = new ArrayList();
        #endregion

        #region Add mehtods
        /// <summary>
        /// Add map area
        /// </summary>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="path">Graphics path</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(string toolTip, string href, string attr, GraphicsPath path)
        {
            if (path.PointCount > 0)
            {
                // Flatten path - remove curves
                path.Flatten();

                // Convert graphcis path to coordinates
                PointF[] points = path.PathPoints;
                float[] polyPoints = new float[points.Length * 2];
                int index = 0;
                foreach (PointF point in points)
                {
                    polyPoints[index++] = point.X;
                    polyPoints[index++] = point.Y;
                }
                return Add(MapAreaShape.Polygon, toolTip, href, attr, polyPoints);
            }
            return -1;
        }

        /// <summary>
        /// Add rectangle shaped map area
        /// </summary>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="rect">Rectangle</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(string toolTip, string href, string attr, RectangleF rect)
        {
            float[] coord = new float[4];
            coord[0] = rect.X;
            coord[1] = rect.Y;
            coord[2] = rect.Right;
            coord[3] = rect.Bottom;
            return Add(MapAreaShape.Rectangle, toolTip, href, attr, coord);
        }

        /// <summary>
        /// Add map area with custom info
        /// </summary>
        /// <param name="shape">Shape of the area</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="coord">Cordinates arrau</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(MapAreaShape shape, string toolTip, string href, string attr, float[] coord)
        {
            if (shape == MapAreaShape.Circle && coord.Length != 3)
            {
                throw (new InvalidOperationException("Either three coordinates required to define a circular area."));
            }
            if (shape == MapAreaShape.Rectangle && coord.Length != 4)
            {
                throw (new InvalidOperationException("Either four coordinates required to define a rectangular area."));
            }
            if (shape == MapAreaShape.Polygon && (coord.Length % 2) != 0)
            {
                throw (new InvalidOperationException("For polygon coordinates, even number of numbers is required. e.g.: \"x1, y1, x2, y2, ... xn, yn\"."));
            }

            MapArea	mapArea = new MapArea();
            mapArea.Custom = false;
            mapArea.ToolTip = toolTip;
            mapArea.Href = href;
            mapArea.MapAreaAttributes = attr;
            mapArea.Shape = shape;
            mapArea.Coordinates = new float[coord.Length];
            coord.CopyTo(mapArea.Coordinates,0);

            // Added map area
            return Add(mapArea);
        }
        #endregion

        #region Insert mehtods
        /// <summary>
        /// Insert the map area to the collection
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="path">Graphics path</param>
        public void Insert(int index, string toolTip, string href, string attr, GraphicsPath path)
        {
            if (path.PointCount > 0)
            {
                // Flatten path - remove curves
                path.Flatten();

                // Convert graphcis path to coordinates
                PointF[] points = path.PathPoints;
                float[] polyPoints = new float[points.Length * 2];
                int pointIndex = 0;
                foreach (PointF point in points)
                {
                    polyPoints[pointIndex++] = point.X;
                    polyPoints[pointIndex++] = point.Y;
                }
                
                // Create map area
                Insert(index, MapAreaShape.Polygon, toolTip, href, attr, polyPoints);
            }
        }

        /// <summary>
        /// Support method for graphics path with multiple subpaths
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="path">Graphics path</param>
        /// <param name="relative">Indication that path is in relative position to the chart</param>
        /// <param name="graph">Chart graphics</param>
        internal void AddSubpaths(int index, string toolTip, string href, string attr, GraphicsPath path, bool relative, ChartGraphics graph)
        {
            using (GraphicsPathIterator iterator = new GraphicsPathIterator(path))
            {
                if (iterator.SubpathCount > 1)
                {
                    using (GraphicsPath elementPath = new GraphicsPath())
                    {
                        while (iterator.NextMarker(elementPath) > 0)
                        {
                            // Create map area for each path
                            InsertSubpath(index, toolTip, href, attr, elementPath, relative, graph);

                            // Reset path
                            elementPath.Reset();
                        }
                    }
                }
                else
                {
                    // Create map area for path
                    InsertSubpath(index, toolTip, href, attr, path, relative, graph);
                }
            }
        }

        /// <summary>
        /// Inserts a polygon map area for a single graphics path
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="path">Graphics path</param>
        /// <param name="relative">Indication that path is in relative position to the chart</param>
        /// <param name="graph">Chart graphics</param>
        private void InsertSubpath(int index, string toolTip, string href, string attr, GraphicsPath path, bool relative, ChartGraphics graph)
        {
            if (path.PointCount > 0)
            {
                // Flatten path - remove curves
                path.Flatten();

                // Convert graphcis path to coordinates
                PointF[] points = path.PathPoints;
                float[] polyPoints = new float[points.Length * 2];

                // Convert to relative coordinates
                if (relative)
                {
                    for (int pointIndex = 0; pointIndex < points.Length; pointIndex++)
                    {
                        points[pointIndex] = graph.GetRelativePoint(points[pointIndex]);
                    }
                }

                // Convert points to polygon coordinates
                int index2 = 0;
                foreach (PointF point in points)
                {
                    polyPoints[index2++] = point.X;
                    polyPoints[index2++] = point.Y;
                }

                // Create map area
                Insert(index, MapAreaShape.Polygon, toolTip, href, attr, polyPoints);
            }
        }

        /// <summary>
        /// Insert map area with Rectangle shape
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="rect">Map area's rectangle</param>
        public void Insert(int index, string toolTip, string href, string attr, RectangleF rect)
        {
            float[] coord = new float[4];
            coord[0] = rect.X;
            coord[1] = rect.Y;
            coord[2] = rect.Right;
            coord[3] = rect.Bottom;

            Insert(index, MapAreaShape.Rectangle, toolTip, href, attr, coord);
        }

        /// <summary>
        /// Insert map area
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="shape">Shape of the map area</param>
        /// <param name="toolTip">Tool tip</param>
        /// <param name="href">URL target</param>
        /// <param name="attr">Other attributes</param>
        /// <param name="coord">Cordinates array</param>
        public void Insert(int index, MapAreaShape shape, string toolTip, string href, string attr, float[] coord)
        {
            if (shape == MapAreaShape.Circle && coord.Length != 3)
            {
                throw (new InvalidOperationException("Either three coordinates required to define a circular area."));
            }
            if (shape == MapAreaShape.Rectangle && coord.Length != 4)
            {
                throw (new InvalidOperationException("Either four coordinates required to define a rectangular area."));
            }
            if (shape == MapAreaShape.Polygon && (coord.Length % 2) != 0)
            {
                throw (new InvalidOperationException("For polygon coordinates, even number of numbers is required. e.g.: \"x1, y1, x2, y2, ... xn, yn\"."));
            }

            MapArea mapArea = new MapArea();
            mapArea.Custom = false;
            mapArea.ToolTip = toolTip;
            mapArea.Href = href;
            mapArea.MapAreaAttributes = attr;
            mapArea.Shape = shape;
            mapArea.Coordinates = new float[coord.Length];
            coord.CopyTo(mapArea.Coordinates, 0);

            // Added map area
            Insert(index, mapArea);
        }

        #endregion

        #region Add methods with default tooltip and attributes

        /// <summary>
        /// Add map area
        /// </summary>
        /// <param name="href">URL target</param>
        /// <param name="path">Graphics path</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(string href, GraphicsPath path)
        {
            return Add("", href, "", path);
        }

        /// <summary>
        /// Add rectangle shaped map area
        /// </summary>
        /// <param name="href">URL target</param>
        /// <param name="rect">Rectangle</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(string href, RectangleF rect)
        {
            return Add("", href, "", rect);
        }

        /// <summary>
        /// Add map area with custom info
        /// </summary>
        /// <param name="shape">Shape of the area</param>
        /// <param name="href">URL target</param>
        /// <param name="coord">Cordinates arrau</param>
        /// <returns>Index of the map area in collection</returns>
        public int Add(MapAreaShape shape, string href, float[] coord)
        {
            return Add(shape, "", href, "", coord);
        }
        #endregion

        #region Insert methods with default tooltip and attributes
        /// <summary>
        /// Insert the map area to the collection
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="href">URL target</param>
        /// <param name="path">Graphics path</param>
        public void Insert(int index, string href, GraphicsPath path)
        {
            Insert(index, "", href, "", path);
        }

        /// <summary>
        /// Insert map area with Rectangle shape
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="href">URL target</param>
        /// <param name="rect">Map area's rectangle</param>
        public void Insert(int index, string href, RectangleF rect)
        {
            Insert(index, "", href, "", rect);
        }

        /// <summary>
        /// Insert map area
        /// </summary>
        /// <param name="index">Map area location index</param>
        /// <param name="shape">Shape of the map area</param>
        /// <param name="href">URL target</param>
        /// <param name="coord">Cordinates array</param>
        public void Insert(int index, MapAreaShape shape, string href, float[] coord)
        {
            Insert(index, shape, "", href, "", coord);
        }
        #endregion

        #region Interface implementation
        /// <summary>
        /// Clear all values.
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Does collection contain the object.
        /// </summary>
        /// <param name="value">Checked value</param>
        /// <returns>True if collection contains the value</returns>
        public bool Contains(object value)
        {
            return this.items.Contains(value);
        }

        /// <summary>
        /// Gets the zero-based index for the specified object.
        /// </summary>
        /// <param name="value">Object in collection</param>
        /// <returns>Found object index. -1 if object was not found.</returns>
        public int IndexOf(object value)
        {
            return this.items.IndexOf(value);
        }

        /// <summary>
        /// Remove object from collection.
        /// </summary>
        /// <param name="value">Object to delete</param>
        public void Remove(object value)
        {
            this.items.Remove(value);
        }

        /// <summary>
        /// Removes the object at a specified index.
        /// </summary>
        /// <param name="index">Index of the object to delete.</param>
        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public MapArea this[int index]
        {
            get
            {
                return (MapArea)this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        /// <summary>
        /// Adds an item to the map areas collection.
        /// </summary>
        /// <param name="value">The System.Object to add to the map areas collection.</param>
        public int Add(object value)
        {
            // Check argument type
            if (!(value is MapArea))
            {
                throw (new System.ArgumentException("The value being added to the collection is not of type 'MapArea'."));
            }
            return this.items.Add(value);
        }

        /// <summary>
        /// Insert an item to the map areas collection.
        /// </summary>
        /// <param name="index">Insertion index</param>
        /// <param name="value">The map area to insert.</param>
        public void Insert(int index, MapArea value)
        {
            this.Insert(index, (object)value);
        }

        /// <summary>
        /// Insert an item to the map areas collection.
        /// </summary>
        /// <param name="index">Insertion index</param>
        /// <param name="value">The System.Object to insert into the map areas collection.</param>
        public void Insert(int index, object value)
        {
            // Check argument type
            if( !( value is MapArea ) )
            {
                throw(new System.ArgumentException("The value being added to the collection is not of type 'MapArea'."));
            }
            this.items.Insert(index, value);
        }
                
        /// <summary>
        /// Returns the number of items in the map areas collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return this.items.IsSynchronized;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this.items.SyncRoot;
            }
        }

        /// <summary>
        /// Copies the entire collection to a one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection.</param>
        /// <param name="index">The zero-based index in array at which copying begins.  </param>
        public void CopyTo(Array array, int index)
        {
            this.items.CopyTo(array, index);
        }
       
        /// <summary>
        /// Returns an enumerator that can iterate through the elements of a collection.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
        

        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return this.items.IsFixedSize;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.items.IsReadOnly;
            }
        }
            
        object IList.this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Removes automaticaly generated map areas.
        /// </summary>
        internal void RemoveNonCustom()
        {
            for( int i = 0; i < this.Count; i++ )
            {
                if( this[i].Custom == false )
                {
                    this.RemoveAt(i);
                    --i;
                }
            }
        }
        #endregion
    }
	#endregion
}
