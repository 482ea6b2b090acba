/*
 * Renders a radar chart as one shaded sector per data point. Each point's value sets a radius,
 * which is rotated by that point's share of the full circle, and the sector spans part of that
 * slot. ProcessChartType makes three passes over the visible series of an area: shadows, then
 * fills and borders with hot regions, then markers and labels. It recomputes point positions in
 * every pass. The fields _points, _sumOfValues and _centersDict are shared state. _sumOfValues
 * carries stacked totals from series to series, and _centersDict remembers point positions so a
 * stacked series can start its inner edge at the previous level.
 */
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ChartCommands
{
	/// <summary>
	/// Series of this type must all use this chart type's name; ProcessChartType throws otherwise.
	/// </summary>
	internal class RadarChartType : ChartTypeBase
	{
		/// <summary>
		/// Absolute positions of the series most recently passed to GetPointsPosition, indexed by
		/// point index; GetLinePath and the marker pass read it.
		/// </summary>
		private PointF[] _points;

		/// <summary>
		/// Static so the name can be read without an instance; Name returns it.
		/// </summary>
		internal static string GetChartTypeName()
		{
			return StringDecoder.Decode("ᒻᓘᓜᓎ");
		}

		/// <summary>
		/// Running stacked total per point index, grown and overwritten by GetPointsPosition only
		/// when Stacked is true. It must be cleared before each pass, or totals from the previous
		/// pass are added again.
		/// </summary>
		private System.Collections.ArrayList _sumOfValues = new System.Collections.ArrayList();
		/// <summary>
		/// Maps the key from GetDecrementedCenterPointIndex to the absolute position a series'
		/// point was drawn at, so a later stacked series can use it as its inner edge.
		/// </summary>
		private Hashtable _centersDict = new Hashtable();

		public RadarChartType()
		{
		}


		public override string Name
		{
			get
			{
				return GetChartTypeName();
			}
		}

		#region Drawing functions

		/// <summary>
		/// Get graphics path for radar line chart element
		/// </summary>
		/// <param name="graph">Chart graphics object</param>
		/// <param name="area">Chart area</param>
		/// <param name="series">Series</param>
		/// <param name="index">Data point index in series</param>
		/// <param name="angleStartIndex">Start angle index</param>
		/// <param name="angleSpan">Angle span</param>
		/// <returns></returns>
		private GraphicsPath GetLinePath( ChartGraphics graph, ChartArea area, Series series, int index, int angleStartIndex, int angleSpan )
		{
			// Same path without the extra line joining the first and last path points; used for
			// fills and shadows.
			return GetLinePath( graph, area, series, index, angleStartIndex, angleSpan, false );
		}

		/// <summary>
		/// Gets the decremented center point index.
		/// </summary>
		/// <param name="series">The series.</param>
		/// <param name="pointIndex">Index of the point.</param>
		/// <returns>Index number.</returns>
		private int GetDecrementedCenterPointIndex(Series series, int pointIndex)
		{
			// Builds an int key from the series name, a decoded separator and the point index,
			// then hashes it. GetLinePath stores with it and GetCenterPoint looks up with it, so
			// both must build it the same way.
			return (series.Name + StringDecoder.Decode("ᒉ") + pointIndex.ToString()).GetHashCode();
		}

		/// <summary>
		/// Returns line graphical path for radar line chart element
		/// </summary>
		/// <param name="graph">Chart graphics object</param>
		/// <param name="area">Chart area</param>
		/// <param name="series">Series</param>
		/// <param name="index">Data point index in series</param>
		/// <param name="angleStartIndex">Start angle index</param>
		/// <param name="angleSpan">Angle span</param>
		/// <param name="connectStartWithEnd"></param>
		/// <returns>Graphics path</returns>
		private GraphicsPath GetLinePath( ChartGraphics graph, ChartArea area, Series series, int index, int angleStartIndex, int angleSpan, bool connectStartWithEnd)
		{
			// The sector is bounded by two arcs around the area centre. One arc passes through
			// this point's position, the other through the point returned by GetCenterPoint.
			GraphicsPath path = new GraphicsPath();

	
			// A custom span from the series attribute replaces the default; it must parse as an
			// integer.
			string angleString = series.GetAttribute( StringDecoder.Decode("ᒻᓘᓜᓎᒼᓎᓌᓝᓘᓛᒪᓗᓐᓕᓎ") );
			float polygonSpanAngle = 0;
			if( angleString != String.Empty && angleString != null )
			{
				try
				{
					polygonSpanAngle = int.Parse(angleString);
				}
				catch( Exception )
				{
					throw( new ArgumentOutOfRangeException(StringDecoder.Decode("ᒻᓘᓜᓎᒉᓜᓎᓌᓝᓘᓛᒉᓟᓊᓕᓞᓎᒉᓜᓑᓘᓞᓕᓍᒉᓋᓎᒉᓒᓗᓝᓎᓐᓎᓛᒉᓋᓎᓝᓠᓎᓎᓗᒉᒙᒉᓊᓗᓍᒉᒜᒟᒙᒗ")));
				}
			}
			else
			{
				// Default span is two thirds of each point's slot, leaving gaps between sectors;
				// for 6 points the slot is 60 degrees and the span 60 - 20 = 40.
				polygonSpanAngle = (float)360/(float)series.Points.Count;
				polygonSpanAngle -= (float)((float)polygonSpanAngle/(float)3);
			}

			// Get center point
			PointF currCenter = _points[index];
			// Arguments are passed positionally; here the point index fills GetCenterPoint's
			// angleStartIndex and angleSpan fills its index, which callers supply as the
			// previously drawn series index.
			PointF centerPoint = GetCenterPoint( graph, index, angleSpan, currCenter );

			// Store center point in Hash table
			int linkIndex = GetDecrementedCenterPointIndex(series, index);
			// Only the first position seen for a key is kept, so later calls in the same pass do
			// not overwrite it.
			if(!_centersDict.ContainsKey(linkIndex))
			{
				_centersDict.Add(linkIndex, currCenter);
			}

			// Get absolute center point
			PointF center = graph.GetAbsolutePoint( area._relativePosition );

			// Find the first and the second points
			RectangleF rectFirst = GetRectangle(currCenter, center);

			// Check if we don't have valid values
			if(rectFirst.Height < 0.1 || rectFirst.Width < 0.1)
			{
				// A radius under 0.1 pixel yields an empty closed path, so nothing is filled or
				// drawn for a zero-length point.
				path.CloseAllFigures();
				return path;
			}

			// Calculate start angle
			int startAngle = (int)Math.Ceiling((double)(360f / area.GetPointsCount() * index)) - 90;

			// Calculate the path
			if(polygonSpanAngle < 360)
			{
				// We need to draw polygons inside chart
				RectangleF rectSecond = GetRectangle(centerPoint, center);	

				// Add arc for outer horizontal part for the polygon
				if(0f != rectSecond.Height && 0f != rectSecond.Width)
				{
					// Drawn with a negative sweep so it runs back from the far edge; the next arc
					// then runs forward and the two join into one band-shaped figure.
					path.AddArc( rectSecond, startAngle + (polygonSpanAngle / 2f), -polygonSpanAngle );
				}
				else
				{
					// With a zero radius there is no arc, so a single point at centerPoint starts
					// the figure and the result is a wedge.
					path.AddLine(centerPoint, centerPoint);
				}

				// Add arc for inner horizontal part for the polygon
				path.AddArc( rectFirst, startAngle - (polygonSpanAngle / 2f), polygonSpanAngle );
				

				// Add lines between points if required
				if(connectStartWithEnd)
				{
					// The first and last points of the two arcs; joining them gives the border a
					// side edge that closing alone would not draw.
					PointF markerPoint1 = path.PathPoints[0];
					PointF markerPoint2 = path.PathPoints[path.PointCount - 1];

					path.AddLine(markerPoint1, markerPoint2);
				}
			}
			else
			{
				// Just draw a circle
				path.AddEllipse( rectFirst );
			}

			// Close figure
			path.CloseAllFigures();

			return path;
		}

		/// <summary>
		/// Gets the rectangle.
		/// </summary>
		/// <param name="centerPoint1">The center point1.</param>
		/// <param name="centerPoint2">The center point2.</param>
		/// <returns>Returns rectangle.</returns>
		private RectangleF GetRectangle(PointF centerPoint1, PointF centerPoint2)
		{
			// Distance between the two points, used as the radius of a square centred on the
			// second point; for (3,4) around (0,0) the radius is 5 and the rectangle is
			// (-5,-5,10,10).
			float xRadius = centerPoint1.X - centerPoint2.X;
			float yRadius = centerPoint1.Y - centerPoint2.Y;

			float radius = (float)Math.Sqrt( xRadius * xRadius + yRadius * yRadius );

			// Outer rectangle
			RectangleF rectReturn = new RectangleF(new PointF( centerPoint2.X - radius, centerPoint2.Y - radius), new SizeF( radius * 2, radius *  2));

			return rectReturn;
		}

		/// <summary>
		/// Gets the center point.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="angleStartIndex">Start index of the angle.</param>
		/// <param name="index">The index.</param>
		/// <param name="outerPoint">The outer point.</param>
		/// <returns>Result center point.</returns>
		private PointF GetCenterPoint(ChartGraphics graph, int angleStartIndex, int index, PointF outerPoint)
		{
			// Non-stacked charts, and stacked ones with no previous series (index -1 for the
			// first), fall back to the area's own position for this point.
			if (index < 0 || Common.DataManager.Series.Count <= index || !this.Stacked)
			{
				return Area.GetPointsDimensionPositionAbs(graph, angleStartIndex);
			}

			// Looks up where the previously drawn series placed the same point index, so this
			// sector's inner edge sits on top of it.
			Series series = Common.DataManager.Series[index];
			int linkIndex = GetDecrementedCenterPointIndex(series, angleStartIndex);
			if(!_centersDict.ContainsKey(linkIndex))
			{
				return Area.GetPointsDimensionPositionAbs(graph, angleStartIndex);
			}

			return (PointF)_centersDict[linkIndex];
		}

		/// <summary>
		/// Gets the sum for the specified angle.
		/// </summary>
		/// <param name="pointsIndex">Index of the segment points.</param>
		/// <returns>Returns sum.</returns>
		/// <remarks>
		/// Sum is calculated only for stacked charts and calculated in
		/// GetPointsPosition fuction.
		/// </remarks>
		private double GetSumForIndex(int pointsIndex)
		{
			// Returns NaN for an index with no total yet, which GetPointsPosition treats as
			// nothing to add.
			if(pointsIndex >= this._sumOfValues.Count)
			{
				return Double.NaN;
			}

			return (double)_sumOfValues[pointsIndex];
		}

		/// <summary>
		/// Processes next chart type
		/// </summary>
		/// <param name="selection">true if this is a selection test</param>
		/// <param name="graph">Chart graphics object</param>
		/// <param name="common">Chart common elements</param>
		/// <param name="area">Chart area</param>
		/// <param name="seriesToDraw">Series to draw</param>
		protected override void ProcessChartType (
			bool selection ,
			ChartGraphics graph ,
			CommonElements common ,
			ChartArea area ,
			Series seriesToDraw)
		{
			// State from a previous render would add stale totals and centres, so it is reset
			// first.
			this._sumOfValues.Clear();
			this._centersDict.Clear();

			#region Shadow Drawing
			// First prepare the "_pointPosition" array for all the series
			int currentSerie = 0, firstSerieIndex = -1;
			// Shadow pass. It runs before the fills so shadows lie underneath every series.
			foreach(Series series in common.DataManager.Series )
			{
				// Only for series associated with that chart area
				if(series.ChartArea != area.Name || !series.IsVisible()) 
				{
					// The counter counts every series, including skipped ones, so it stays a
					// position in DataManager.Series.
					++currentSerie; //increment the currentSeries var
					continue;
				}

				// Check if series type is supported by the Chart Image control
				if (string.Compare(series.ChartType, Name, true, System.Globalization.CultureInfo.CurrentCulture) != 0)
				{
					// Mixing another chart type into this area is rejected.
					throw (new InvalidOperationException(StringDecoder.Decode("ᒼᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉᒋ") + series.ChartType + StringDecoder.Decode("ᒋᒉᓌᓊᓗᒉᓗᓘᓝᒉᓋᓎᒉᓍᓒᓜᓙᓕᓊᓢᓎᓍᒉᓒᓗᒉᓝᓑᓎᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒗᒉᒸᓗᓕᓢᒉ") + Name + StringDecoder.Decode("ᒉᓌᓑᓊᓛᓝᒉᓝᓢᓙᓎᓜᒉᓌᓊᓗᒉᓋᓎᒉᓞᓜᓎᓍᒗ")));
				}

				// Check if we have secondary axis
				if( series.YAxisType == AxisType.Secondary )
				{
					throw (new InvalidOperationException(StringDecoder.Decode("ᒬᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉ") + this.Name + StringDecoder.Decode("ᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓜᓞᓙᓙᓘᓛᓝᒉᓜᓎᓌᓘᓗᓍᓊᓛᓢᒉᓂᒉᓊᓡᓒᓜᒗ")));                
				}

				// Check if we have secondary X axis
				if(series.XAxisType == AxisType.Secondary)
				{
					throw (new InvalidOperationException(StringDecoder.Decode("ᒬᓑᓊᓛᓝᒉᓝᓢᓙᓎᒉ") + this.Name + StringDecoder.Decode("ᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓜᓞᓙᓙᓘᓛᓝᒉᓜᓎᓌᓘᓗᓍᓊᓛᓢᒉᓁᒉᓊᓡᓒᓜᒗ")));                
				}

				// Local axes data/positions
				Axis	yAxis = area.GetAxis(AxisName.Y, AxisType.Primary, series.YSubAxisName);
				double	yMinimum = yAxis.GetViewMinimum();
				double	yMaximum = ((AxisScale)yAxis).GetViewMaximum();

				// Must run even when no shadow is drawn, because in stacked mode it advances the
				// running totals in series order.
				this._points = GetPointsPosition(graph, area, series);

				// Draw all DataPoints
				int pointIndex = 0;
				DataPointAttributes attribToUse;
				if(series.ShadowOffset != 0 && !selection)
				{
					graph.IsSubsequentShadow = true;
					foreach( DataPoint point in series.Points )
					{
						attribToUse = point;
						// The indexer returns the same point as the loop variable, so attribToUse
						// is always that point.
						if( series.Points[ pointIndex ].Empty )
						{
							attribToUse = series.Points[ pointIndex ];
						}

						Color	color = attribToUse.Color;
						Color	borderColor = attribToUse.BorderColor;
						int		borderWidth = attribToUse.BorderWidth;
						ChartDashStyle		borderStyle = attribToUse.BorderStyle;

						RadarDrawingStyle [] drawingStyle = new RadarDrawingStyle[1] { GetDrawingStyle(series, point) };

						// Points whose Y position is outside the visible axis range get no shadow.
						if ( yAxis.GetPosition( point.YValues[0] ) > yMaximum ||
							yAxis.GetPosition( point.YValues[0] ) < yMinimum ||
							yAxis.GetPosition(series.Points[ pointIndex ].YValues[ 0 ]) > yMaximum ||
							yAxis.GetPosition(series.Points[ pointIndex ].YValues[ 0 ]) < yMinimum )
						{
							++pointIndex;
							continue;
						}

						// Check drawing style
						if( drawingStyle[0] == RadarDrawingStyle.Line )
						{
							color			= attribToUse.Color;
							borderWidth		= (borderWidth < 1) ? 1: borderWidth;
							borderStyle = borderStyle == ChartDashStyle.NotSet ? ChartDashStyle.Solid : borderStyle;
							// The line style has no fill, so it casts no shadow.
							color			= Color.Transparent;	// Make fill area invisible
						}
						else if( drawingStyle[0] == RadarDrawingStyle.Marker )
						{
							color = Color.Transparent;	// Make fill area invisible
						}

						if(color != Color.Transparent && color != Color.Empty && series.ShadowOffset != 0 )
						{
							// The shadow is the interior path shifted by ShadowOffset on both axes
							// and filled with ShadowColor.
							using (GraphicsPath shadowPath = GetLinePath( graph, area, series, pointIndex, currentSerie, firstSerieIndex))
							{
								using (Matrix m = new Matrix())
								{
									m.Translate( series.ShadowOffset , series.ShadowOffset );
									shadowPath.Transform(m);
								}
								using (Brush br = new SolidBrush( series.ShadowColor))
								{
									graph.FillPath( br, shadowPath );
								}
							}
							
						}

						++pointIndex;
					}

					graph.IsSubsequentShadow = false;
				} // Shadow drawing end
				#endregion

				currentSerie++;
			}

			#region Line Drawing

			// First prepare the "_pointPosition" array for all the series
			currentSerie = 0;
			firstSerieIndex = -1;
			GraphicsPath	path;
			this._sumOfValues.Clear();
			this._centersDict.Clear();

			// Iterate through Series
			foreach(Series series in common.DataManager.Series )
			{
				// Only for series associated with that chart area
				if(series.ChartArea != area.Name || !series.IsVisible()) 
				{
					++currentSerie; //increment the currentSeries var
					continue;
				}

				// Fire paint event for this series
				if(!selection)
				{
					common.DataManager.FireMarker(series, new ChartPaintEventArgs(graph, common, area.Position.ToRectangleF()));
				}

				// Local axis data/positions
				Axis	yAxis = area.GetAxis(AxisName.Y, AxisType.Primary, series.YSubAxisName);
				double	yMinimum = yAxis.GetViewMinimum();
				double	yMaximum = yAxis.GetViewMaximum();

				// Get point position in angle span array
				this._points = GetPointsPosition( graph, area, series );

				// Draw all DataPoints
				int visPointIndex = 0;
				foreach( DataPoint point in series.Points )
				{
					// Get keypoint in relative coordinates.
					point.labelPosition = graph.GetRelativePoint(this._points[visPointIndex]);

					DataPointAttributes attribToUse;

					// Get styles in nodes 'visPointIndex' and 'visPointIndex - 1' 
					int deltaPosition = visPointIndex+1;
					if(deltaPosition >= series.Points.Count)
					{
						deltaPosition = 0;
					}
					attribToUse = point;
					if( series.Points[ deltaPosition ].Empty )
					{
						attribToUse = series.Points[ deltaPosition ];
					}

					Color	color = attribToUse.Color;
					Color	borderColor = attribToUse.BorderColor;
					int		borderWidth = attribToUse.BorderWidth;
					ChartDashStyle		borderStyle = attribToUse.BorderStyle;

					RadarDrawingStyle [] drawingStyle = new RadarDrawingStyle[1] { GetDrawingStyle(series, point) };

					// The sector is skipped when either this point or the next one is outside the
					// visible Y range.
					if ( yAxis.GetPosition( point.YValues[0] ) > yMaximum ||
						yAxis.GetPosition( point.YValues[0] ) < yMinimum ||
						yAxis.GetPosition( series.Points[ deltaPosition ].YValues[0] ) > yMaximum ||
						yAxis.GetPosition( series.Points[ deltaPosition ].YValues[0] ) < yMinimum )
					{
						visPointIndex++;
						continue;
					}

					// Check drawing style
					if( drawingStyle[0] == RadarDrawingStyle.Line )
					{
						// The line style draws only a border, in the point's fill colour, at least
						// 1 pixel wide and solid when no style is set.
						borderColor		= attribToUse.Color;
						borderWidth		= (borderWidth < 1) ? 1: borderWidth;
						borderStyle = borderStyle == ChartDashStyle.NotSet ? ChartDashStyle.Solid : borderStyle;
						color			= Color.Transparent;	// Make fill area invisible
					}
					else if( drawingStyle[0] == RadarDrawingStyle.Marker )
					{
						color = Color.Transparent;	// Make fill area invisible
					}

					path = new GraphicsPath();
					// For the last point of a figure that need not be closed and is not an area,
					// nothing is drawn. In region mode only a hot region is added, and the loop
					// ends for this series.
					if( 
					   deltaPosition == 0
					   && !RequireClosedFigure()  
					   && drawingStyle[0] != RadarDrawingStyle.Area)
					{
						if(!common.ProcessModeRegions)
						{
							path.Dispose();
							break;
						}
						path.Dispose();
						path = GetLinePath( graph, area, series, visPointIndex, currentSerie, firstSerieIndex);
						int hotRegion = common.HotRegionsList.FindInsertIndex();

						common.HotRegionsList.AddHotRegion( 
							hotRegion ,
							path ,
							false ,
							graph ,
							point ,
							series.Name ,
							visPointIndex );
						path.Dispose();
						break;
					}

					// Draw interior 
					bool pathUnite = false;
					// The interior is filled only when a visible colour remains after the style
					// adjustments.
					if( color != Color.Transparent && color != Color.Empty )
					{
						using ( GraphicsPath interiorPath = GetLinePath( graph, area, series, visPointIndex, currentSerie, firstSerieIndex) )
						{
							if( common.ProcessModePaint )
							{
								using( Brush brush = graph.GetGradientBrush(
									interiorPath.GetBounds(), 
									color ,
									attribToUse.BackHatchStyle ,
									attribToUse.BackImage ,
									attribToUse.BackImageMode ,
									attribToUse.BackImageTranspColor ,
									attribToUse.BackImageAlign ,
									attribToUse.BackGradientType ,
									attribToUse.BackGradientEndColor )
								  )
								{
									graph.StartHotRegion( point );
									graph.StartAnimation();
									graph.FillPath( brush, interiorPath );
									graph.StopAnimation();
									graph.EndHotRegion();
								}
							}
							// In region mode the fill outline becomes the point's hit area.
							if( common.ProcessModeRegions && interiorPath.PointCount > 0 )
							{
								path.AddPath( interiorPath , false );
								pathUnite = true;
							}
						}
					}

					// Draw border
					if(borderColor != Color.Empty && borderWidth > 0 
						&& borderStyle != ChartDashStyle.NotSet)
					{
						// The border path includes the joining line between the arc ends.
						using ( GraphicsPath borderPath = GetLinePath( graph, area, series, visPointIndex, currentSerie, firstSerieIndex, true) )
						{
							if( common.ProcessModePaint )
							{
								graph.StartHotRegion( point );
								graph.StartAnimation();
								using( Pen borderPen = new Pen( Color.Black ) )
								{
									borderPen.Color			= borderColor;
									borderPen.Width			= borderWidth;
									borderPen.Alignment		= PenAlignment.Inset;
									borderPen.DashStyle		= graph.GetPenStyle( borderStyle );
									graph.DrawPath( borderPen, borderPath );
								}
								graph.StopAnimation();
								graph.EndHotRegion();
							}
							// The border outline is used for hit testing only when no fill outline
							// was added.
							if( common.ProcessModeRegions && !pathUnite && borderPath.PointCount > 0 )
							{
								path.AddPath( borderPath , false );
							}
						}
					}

					if(common.ProcessModeRegions)
					{
						int hotRegion = common.HotRegionsList.FindInsertIndex();

						common.HotRegionsList.AddHotRegion( 
							hotRegion ,
							path ,
							false ,
							graph ,
							point ,
							series.Name ,
							visPointIndex );
					}

					// Dispose path object
					path.Dispose();
					path = null;

					++visPointIndex;	// Increment drawed points count
				}/* series points end */

				// Remembers this series so the next visible series stacks on it through
				// GetCenterPoint.
				firstSerieIndex = currentSerie;
				++currentSerie;		//increment the currentSeries var
			}/* series end */
			#endregion

			#region Marker Drawing

			// First prepare the "_pointPosition" array for all the series
			firstSerieIndex = -1;
			// Marker pass. It clears only the totals, since centres are not used here.
			currentSerie = 0;
			this._sumOfValues.Clear();
			foreach(Series series in common.DataManager.Series )
			{
				// Only for series associated with that chart area
				if(series.ChartArea != area.Name || !series.IsVisible()) 
				{
					++currentSerie; //increment the currentSeries var
					continue;
				}

				// Local axis data/positions
				Axis	yAxis = area.GetAxis(AxisName.Y, AxisType.Primary, series.YSubAxisName);
				double	yMinimum = yAxis.GetViewMinimum();
				double	yMaximum = yAxis.GetViewMaximum();

				this._points = GetPointsPosition(graph, area, series);

				// Draw all DataPoints
				int visPointIndex = 0;
				// Counts drawn markers against MarkerStep. With step 3, markers appear on the 1st,
				// 4th and 7th eligible points. A step of 0 or less never resets the counter, so
				// only the first marker is drawn.
				int markerNum = 0;
				foreach( DataPoint point in series.Points )
				{
					#region Calculates markers color, style and size

					// Calculate attributes
					Color		markerColor = point.MarkerColor;
					MarkerStyle	markerStyle = point.MarkerStyle;

					RadarDrawingStyle [] drawingStyle = new RadarDrawingStyle[1] { GetDrawingStyle(series, point) };
					
					// Out-of-range points get no marker, label or hot region and do not advance
					// markerNum.
					if ( yAxis.GetPosition( point.YValues[0] ) > yMaximum ||
						yAxis.GetPosition( point.YValues[0] ) < yMinimum )
					{
						++visPointIndex;
						continue;
					}

					// User markers for Radar line chart type
					if( drawingStyle[0] == RadarDrawingStyle.Marker )
					{
						if(markerColor.IsEmpty)
						{
							markerColor = point.Color;
						}
					}


					// Calculate the width and height of marker using specific pont attributes
					SizeF markerSize = GetMarkerSize( graph, common, area ,
						point, (int)(point.MarkerSize), point.MarkerImage);
					#endregion

					#region Draws markers
					// Labels are drawn for every in-range point in paint mode, even when the
					// marker itself is hidden or skipped by the step.
					if(common.ProcessModePaint)
					{
						// Check if marker is visible otherwiese do not draw it.
						if(markerStyle != MarkerStyle.None || point.MarkerImage.Length > 0 )
						{
							if(markerColor.IsEmpty)
							{
								markerColor = point.Color;
							}
							// Draw markers according to the marker step
							if( markerNum == 0 )
							{
								graph.StartHotRegion( point );
								graph.StartAnimation();
								graph.DrawMarkerAbs(
									_points[visPointIndex] ,  
									markerStyle ,
									(int)markerSize.Height ,
									markerColor ,
									point.MarkerBorderColor ,
									point.MarkerBorderWidth ,
									point.MarkerImage ,
									point.MarkerImageTranspColor ,
									point.markerAttributes == null ? 0 : point.markerAttributes.ShadowOffset ,
									point.markerAttributes == null ? System.Drawing.Color.Empty : point.markerAttributes.ShadowColor ,
									new RectangleF(_points[visPointIndex].X, _points[visPointIndex].Y, markerSize.Width, markerSize.Height),
									false
									);
								graph.StopAnimation();
								graph.EndHotRegion();
							}
							++markerNum;
							if(series.MarkerStep == markerNum)
							{
								markerNum = 0;
							}

						}

						// Draw marker label
						graph.StartAnimation();
						DrawLabel( area, graph, common, _points[visPointIndex], (int)markerSize.Height, point, series, visPointIndex );
						graph.StopAnimation();
					}
					#endregion
					#region Creates hot regions
					if(common.ProcessModeRegions)
					{
						SizeF	markerSizeRel = graph.GetRelativeSize( markerSize );
						PointF	position = graph.GetRelativePoint( _points[visPointIndex] );
						int		hotRegion = common.HotRegionsList.FindInsertIndex();
						// Circle markers get a circular hit area with radius half the relative
						// width; other styles get a rectangle centred on the point.
						if(point.MarkerStyle == MarkerStyle.Circle)
						{
							float[] floatPosition = new float[3];
							floatPosition[0] = position.X;
							floatPosition[1] = position.Y;
                            floatPosition[2] = markerSizeRel.Width/2F;

							common.HotRegionsList.AddHotRegion( 
								hotRegion ,
								graph ,
								floatPosition[ 0 ] ,
								floatPosition[ 1 ] ,
								floatPosition[ 2 ] ,
								point ,
								series.Name ,
								visPointIndex );
						}
						else 
						{
							common.HotRegionsList.AddHotRegion( 
								hotRegion ,
								graph ,
                                new RectangleF(position.X - markerSizeRel.Width/2F ,
								position.Y - markerSizeRel.Height/2F,  
								markerSizeRel.Width,
								markerSizeRel.Height) ,
								point ,
								series.Name ,
								visPointIndex );
						}
					}
					#endregion

					++visPointIndex;	// Increment drawed points count
				}/*point end*/

				// Fire the end paint event for the series
				if(!selection)
				{
					// Raised after markers and labels so post-paint handlers draw on top of the
					// series.
					common.DataManager.FirePostPaint(series, new ChartPaintEventArgs(graph, common, area.Position.ToRectangleF()));
				}

				firstSerieIndex = currentSerie;
				++currentSerie;		//increment the currentSeries var
			}/* series end */

			#endregion

		}

		/// <summary>
		/// Calculates the center position.
		/// </summary>
		/// <param name="pos1">Position 1.</param>
		/// <param name="pos2">Position 2.</param>
		/// <returns>Result position.</returns>
		private PointF CalcCenterPosition( PointF pos1 , PointF pos2 )
		{
			// Midpoint of the two positions; (0,0) and (4,2) give (2,1).
			PointF res = PointF.Empty;
			res.X = (pos1.X + pos2.X) / 2;
			res.Y = (pos1.Y + pos2.Y) / 2;

			return res;
		}

		/// <summary>
		/// Get the values of stacked charts.
		/// </summary>
		public override bool Stacked
		{
			get
			{
				// The base type never accumulates totals or stacks on earlier series.
				return false;
			}
		}

		/// <summary>
		/// Returns points(points) positions in the specified series.
		/// </summary>
		/// <param name="graph">Chart Graphicspoints object</param>
		/// <param name="area">Chart area</param>
		/// <param name="series">Series to process</param>
		/// <returns>Chart element positions points(points)</returns>
		protected override PointF[] GetPointsPosition(
			ChartGraphics	graph,
			ChartArea		area,
			Series			series)
		{
			// Create new array of points
			PointF [] points = new PointF[ series.Points.Count + 1 ];

			// Get rectangle, where the chart areas to be drawnd and real chart area is defined.
			int index = 0;
			foreach( DataPoint point in series.Points )
			{
				double yVal = GetYValue( Common, area, series, point, index, 0 );
				
				// In case of stacked charts take prev. series in consideration
				if(Stacked)
				{
					// Adds the total so far for this index, then stores the new total, so series A
					// [2,3] followed by B [1,1] puts B at [3,4].
					double sumValue = GetSumForIndex(index);
					if(!double.IsNaN(sumValue))
					{
						yVal += sumValue;
					}

					if(this._sumOfValues.Count > index)
					{
						this._sumOfValues[index] = yVal;
					}
					else
					{
						this._sumOfValues.Add(yVal);
					}
				}

				double yPos	= area.AxisY.GetPosition( yVal );

				// Every point starts straight up or down from the centre, at the axis position for
				// its value, before rotation.
				float xPos = area._relativePosition.X;

				points[index] = graph.GetAbsolutePoint( new PointF( xPos, (float)yPos ) );

				// Rotate point by its angle
				float angle = (float)360/area.GetPointsCount()*index;
				using (Matrix orientationMatrix = new Matrix())
				{
					orientationMatrix.RotateAt(angle,graph.GetAbsolutePoint(area._relativePosition));
					PointF[] dblPts = new PointF[]{points[index]};
					orientationMatrix.TransformPoints(dblPts);
					points[index] = dblPts[0];
				}

				index++;
			}

			return points;
		}


		#endregion

		#region Supporting Radar methods

		/// <summary>
		/// Get drawing style.
		/// </summary>
		/// <param name="point">Point to check.</param>
		/// <param name="ser">Point series</param>
		/// <returns>Point drawing style.</returns>
		protected override RadarDrawingStyle GetDrawingStyle(
			Series ser,
			DataPoint point)
		{
			// Area unless the point or, failing that, the series sets the decoded style attribute.
			RadarDrawingStyle drawingStyle = RadarDrawingStyle.Area;

			// Get drawing style from point attribute
            if (point.IsAttributeSet(StringDecoder.Decode("ᒻᓘᓜᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")) ||
				ser.IsAttributeSet(StringDecoder.Decode("ᒻᓘᓜᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")))
			{
				// The point's attribute wins over the series; the value is upper-cased so the
				// comparison ignores case.
				string drawingStyleString = (point.IsAttributeSet(StringDecoder.Decode("ᒻᓘᓜᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")))?point[StringDecoder.Decode("ᒻᓘᓜᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")].ToUpper():ser[StringDecoder.Decode("ᒻᓘᓜᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")].ToUpper();
                if (drawingStyleString == StringDecoder.Decode("ᒪᒻᒮᒪ"))
				{
					drawingStyle = RadarDrawingStyle.Area;
				}
                else if (drawingStyleString == StringDecoder.Decode("ᒵᒲᒷᒮ"))
				{
					drawingStyle = RadarDrawingStyle.Line;
				}
				else
				{
					// Any other value throws instead of falling back to a default.
					throw(new InvalidOperationException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓟᓊᓕᓞᓎᒉᒋ") + drawingStyleString + StringDecoder.Decode("ᒋᒉᓏᓘᓛᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᒻᓊᓍᓊᓛᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎᒗ")));
				}
			}

			return drawingStyle;
		}

		#endregion

		#region SmartLabels

		/// <summary>
		/// Adds the smart label marker positions.
		/// </summary>
		/// <param name="common">The common.</param>
		/// <param name="area">The area.</param>
		/// <param name="series">The series.</param>
		/// <param name="list">The list.</param>
		public override void AddSmartLabelMarkerPositions( CommonElements common, ChartArea area ,Series series , System.Collections.ArrayList list)
		{
			// Computes this series' own point positions rather than reading _points; a stacked
			// series is put on the totals of the visible series before it, as the passes do.
			this._sumOfValues.Clear();
			foreach( Series below in common.DataManager.Series )
			{
				if( below == series || !Stacked )
					break;
				if( below.ChartArea == area.Name && below.IsVisible() )
					GetPointsPosition(common.graph, area, below);
			}
			PointF[] seriesPoints = GetPointsPosition(common.graph, area, series);
			int visPointIndex = 0;
			int markerNum = 0;

			// Iterate through all points
			foreach( DataPoint point in series.Points )
			{
                // Calculate attributes
                Color markerColor = point.MarkerColor;
                MarkerStyle markerStyle = point.MarkerStyle;

				// Unlike the marker pass, points outside the visible Y range are not skipped here.
				RadarDrawingStyle [] drawingStyle = new RadarDrawingStyle[1] { GetDrawingStyle(series, point) };
					
				// User markers for Radar line chart type
				if( drawingStyle[0] == RadarDrawingStyle.Marker )
				{
					markerColor = point.Color;
				}

				// Calculate the width and height of marker using specific pont attributes
				SizeF markerSize = GetMarkerSize( common.graph ,common, area , point, (int)(point.MarkerSize), point.MarkerImage);

				// Check if marker is visible otherwiese do not draw it.
				if(markerStyle != MarkerStyle.None || point.MarkerImage.Length > 0 )
				{
					if(markerColor.IsEmpty)
					{
						markerColor = point.Color;
					}
                    // Add markers according to the marker step
                    if (markerNum == 0)
                    {
                        PointF pos = common.graph.GetRelativePoint(seriesPoints[visPointIndex]);
                        // Converted to relative units so the rectangle is in the same coordinates
                        // as pos.
                        markerSize = common.graph.GetRelativeSize(markerSize);
						RectangleF rect = 
							new RectangleF(pos.X - markerSize.Width/2F , 
							pos.Y - markerSize.Height/2F, 
							markerSize.Width, 
							markerSize.Height);
						list.Add(rect);
                    }
					++markerNum;
					if(series.MarkerStep == markerNum)
					{
						markerNum = 0;
					}
				}
				++visPointIndex;
			}
		}
		
		#endregion

	}
}
