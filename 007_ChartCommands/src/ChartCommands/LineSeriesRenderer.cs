namespace ChartCommands
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;

	using Dundas.Olap.WebUIControls;

	/// <summary>
	/// Step line series renderer.
	/// </summary>
	internal class LineSeriesRenderer : SeriesRendererBase
	{	
		#region Constructor

		/// <summary>
		/// Step line series renderer constructor
		/// </summary>
		public LineSeriesRenderer()
		{
		}

		#endregion // Constructor

		#region Chart Type Application properties

		/// <summary>
		/// Chart type name.
		/// </summary>
		public override string Name 
		{
			get
			{
				return StringDecoder.Decode("ᒼᓝᓎᓙᒵᓒᓗᓎ");
			}
		}

		/// <summary>
		/// Chart type image.
		/// </summary>
		/// <param name="registry" >Chart types registry</param>
		/// <returns>Image object.</returns>
		public override Image GetImage(Dundas.Charting.WebControl.ChartTypes.ChartTypeRegistry registry)
		{
			return (Image) registry.ResourceManager.GetObject(Name + StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"));
		}

		#endregion // Chart Type Application properties

        #region Drawing methods
        /// <summary>
        /// Draws the line.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="common">The common.</param>
        /// <param name="point">The point.</param>
        /// <param name="series">The series.</param>
        /// <param name="points">The points.</param>
        /// <param name="pointIndex">Index of the point.</param>
        /// <param name="tension">The tension.</param>
		protected override void DrawLine(ChartGraphics graph, CommonElements common, DataPoint point, Series series, PointF[] points, int pointIndex, float tension)
		{
			if(pointIndex <= 0)
				return;

			PointF prev = points[pointIndex-1];
			PointF temp = new PointF(points[pointIndex].X, points[pointIndex-1].Y);
			PointF cur = points[pointIndex];			
						
			// draw the first (horizontal) line
			graph.DrawLine(point.Color, point.BorderWidth, point.BorderStyle, graph.GetRelativePoint(prev), 
							graph.GetRelativePoint(temp), series.ShadowColor, series.ShadowOffset);
			
			// draw the second (vertical) line
			graph.DrawLine(point.Color, point.BorderWidth, point.BorderStyle, graph.GetRelativePoint(temp), 
							graph.GetRelativePoint(cur), series.ShadowColor, series.ShadowOffset);
			
			// add hot regions if hot regions were requested
			if(common.ProcessModeRegions)
			{
				// add hot region for the vertical line                
                using( GraphicsPath path = new GraphicsPath() )
                {
                    try
                    {
                        path.AddLine( temp, cur );
                        using( Pen pen = new Pen( point.Color, point.BorderWidth + 2 ) )
                        {
                            if( !ChartGraphics.IsZeroLengthPath( path ) )
                            {
                                path.Widen( pen );
                            }
                        }
                    }
                    catch(Exception)
                    {
                    }
                    PointF p = PointF.Empty;
                    float[] points_f = new float[path.PointCount * 2];
                    PointF[]   pathPoints = path.PathPoints;
                    for( int i = 0; i < path.PointCount; i++ )
                    {
                        p = graph.GetRelativePoint( pathPoints[ i ] );
                        points_f[ 2 * i ] = p.X;
                        points_f[ 2 * i + 1 ] = p.Y;
                    }
                    common.HotRegionsList.AddHotRegion( 
                        graph, 
                        path, 
                        false,
                        points_f, 
                        point,
                        series.Name,
                        pointIndex );
                }
                
				// add hot region for the first horizontal line
                using( GraphicsPath path = new GraphicsPath() )
                {
                    try
                    {
                        path.AddLine( prev, temp );
                        if( !ChartGraphics.IsZeroLengthPath( path ) )
                        {
                            using( Pen pen = new Pen( point.Color, point.BorderWidth + 2 ) )
                            {
                                path.Widen( pen );
                            }
                        }
                    }
                    catch(Exception)
                    {
                    }

                    float[] points_f = new float[path.PointCount * 2];
                    PointF[]   pathPoints = path.PathPoints;
                    for( int i = 0; i < path.PointCount; i++ )
                    {
                        PointF p = graph.GetRelativePoint( pathPoints[ i ] );
                        points_f[ 2 * i ] = p.X;
                        points_f[ 2 * i + 1 ] = p.Y;
                    }
                    common.HotRegionsList.AddHotRegion( 
                        graph, 
                        path, 
                        false,
                        points_f, 
                        series.Points[pointIndex-1], 
                        series.Name,
                        pointIndex-1  );
                }
			}
		}
        #endregion // Drawing methods

        #region 3D methods

		/// <summary>
		/// Draws the chart as 3D.
		/// </summary>
        /// <param name="area">The area.</param>
        /// <param name="graph">GraphicsPath object.</param>
        /// <param name="matrix">Chart area 3D matrix</param>
        /// <param name="lightStyle">Lightning style</param>
        /// <param name="prevDataPointEx">Previous DataPoint</param>
        /// <param name="positionZ">Position Z</param>
        /// <param name="depth">Depth of series</param>
        /// <param name="points">Points collections</param>
        /// <param name="pointIndex">Point being drawn</param>
        /// <param name="pointLoopIndex">Index of the point in the 3D surface collection</param>
		/// <param name="tension">Line tension</param>
        /// <param name="operationType">Drawing operation type</param>
        /// <param name="topDarkening">Side darkenning for transparency support of area and walls.</param>
        /// <param name="bottomDarkening">Side darkenning for transparency support of area and bottom walls.</param>
        /// <param name="thirdPointPosition">3-Point position for pies and doughnut</param>
        /// <param name="fourthPointPosition">4-Point position for pies and doughnut</param>
        /// <param name="clippedSegment">Drawing segment clipped by chart area clip path.</param>
        /// <returns>GraphicsPath object which represents element path (if request was made).</returns>
        protected override GraphicsPath Draw3DSurface(ChartArea area, ChartGraphics graph, Matrix3D matrix, LightStyle lightStyle, DataPoint3D prevDataPointEx, float positionZ, float depth, ArrayList points, int pointIndex, int pointLoopIndex, float tension, DrawingOperationType operationType, float topDarkening, float bottomDarkening, PointF thirdPointPosition, PointF fourthPointPosition, bool clippedSegment)
        {
            GraphicsPath elementPath = ((operationType & DrawingOperationType.CalcElementPath) == DrawingOperationType.CalcElementPath) ? new GraphicsPath() : null;

			// Cache points
			if(this.LastPointIndex3D == int.MaxValue)
			{
				this.LastPointIndex3D = this.GetLast3DPointIndex(points);
			}

			// Get current point
			DataPoint3D curDataPoint = (DataPoint3D)points[pointIndex];
			
			// Get next data point
			int nextPointLoopIndex = pointIndex;
			DataPoint3D nextDataPointEx = ChartGraphics3D.GetNextDataPointEx(
				points, curDataPoint.index - 1, (this.base3DLoaded)? curDataPoint: null, ref nextPointLoopIndex);
		
			// Select the data point which attributes are used for drawing
			DataPoint3D drawDataPoint = curDataPoint;

			if ( prevDataPointEx.Point.Empty)
			{
				drawDataPoint = prevDataPointEx;
			}
			else if (nextDataPointEx.index > curDataPoint.index)
			{
				drawDataPoint = nextDataPointEx;
			}

			// Get marker border color
            Color markerBorderColor = (base.texturedBorders) ? (drawDataPoint.Point.BorderColor) : (drawDataPoint.Point.Color);

			// Get the current point border style
			ChartDashStyle markerBorderStyle = drawDataPoint.Point.BorderStyle;

			// If empty point attributes are used
			if(drawDataPoint.Point.Empty && drawDataPoint.Point.Color == Color.Empty)
			{
				markerBorderColor = Color.Gray;
			}

			// If empty point attributes are used
			if(drawDataPoint.Point.Empty && drawDataPoint.Point.BorderStyle == ChartDashStyle.NotSet)
			{
				markerBorderStyle = ChartDashStyle.Solid;
			}

			DataPoint3D beamDataPoint = new DataPoint3D();
			beamDataPoint.xPosition = curDataPoint.xPosition;
			beamDataPoint.yPosition = nextDataPointEx.yPosition;
    
			// Check value of the next data point
			bool doDraw2Surface = true;
			if (pointIndex + 1 < points.Count)
			{
				DataPoint3D pointNext = (DataPoint3D)points[pointIndex + 1];
				if (pointNext.index == nextDataPointEx.index)
				{
					doDraw2Surface = false;
				}
			}

			// Last marker is always drawn as one surface
			if(this.LastPointIndex3D != int.MaxValue && pointIndex >= this.LastPointIndex3D)
			{
				doDraw2Surface = false;
			}

			GraphicsPath topPath;
			GraphicsPath bottomPath;

			// Draw beam surface first
			if(doDraw2Surface)
			{
				// Set beam data point
				beamDataPoint.Point = curDataPoint.Point;

				// Draw beam surface
				topPath = graph.Draw3DSurface(area, matrix, lightStyle, SurfaceName.Top, positionZ, depth, markerBorderColor, 
					drawDataPoint.Point.BorderColor, drawDataPoint.Point.BorderWidth, markerBorderStyle, 
					nextDataPointEx, beamDataPoint, points, pointIndex, 0, operationType, 
					LineSegmentType.First, this.drawBackSurfaces, false, area.ShadowIntensity, base3DLoaded, 0, true
				);
                // Clear active hot region object after element drawing re completed
                graph.activeHotRegion = null;

				// Reset beam data point
				beamDataPoint.Point = nextDataPointEx.Point;
			
				// Draw point surface
				bottomPath = graph.Draw3DSurface(area, matrix, lightStyle, SurfaceName.Top, positionZ, depth, markerBorderColor, 
					drawDataPoint.Point.BorderColor, drawDataPoint.Point.BorderWidth, markerBorderStyle, 
					beamDataPoint, curDataPoint, points, pointIndex, 0, operationType, 
					LineSegmentType.Last, this.drawBackSurfaces, false, area.ShadowIntensity, base3DLoaded, 0, true
				);
				// Clear active hot region object after element drawing re completed
				graph.activeHotRegion = null;
			}

			// Draw point surface first
			else
			{
				// Set beam data point
				beamDataPoint.Point = nextDataPointEx.Point;

				// Draw point surface
				bottomPath = graph.Draw3DSurface(area, matrix, lightStyle, SurfaceName.Top, positionZ, depth, markerBorderColor, 
					drawDataPoint.Point.BorderColor, drawDataPoint.Point.BorderWidth, markerBorderStyle, 
					beamDataPoint, curDataPoint, points, pointIndex, 0, operationType, 
					LineSegmentType.Last, this.drawBackSurfaces, false, area.ShadowIntensity, base3DLoaded, 0, true
				);

				// Clear active hot region object after element drawing re completed
				graph.activeHotRegion = null;

				// Reset beam data point
				beamDataPoint.Point = curDataPoint.Point;
			
				// Draw beam surface
				topPath = graph.Draw3DSurface(area, matrix, lightStyle, SurfaceName.Top, positionZ, depth, markerBorderColor, 
					drawDataPoint.Point.BorderColor, drawDataPoint.Point.BorderWidth, markerBorderStyle, 
					nextDataPointEx, beamDataPoint, points, pointIndex, 0, operationType, 
					LineSegmentType.First, this.drawBackSurfaces, false, area.ShadowIntensity, base3DLoaded, 0, true
				);
                // Clear active hot region object after element drawing re completed
                graph.activeHotRegion = null;
			}

            if (elementPath != null)
            {
                // Add beam path as hot region
                if (area.Common.ProcessModeRegions && topPath != null && topPath.PointCount > 0)
                {
                    area.Common.HotRegionsList.AddHotRegion(
                        topPath, false, graph, prevDataPointEx.Point, prevDataPointEx.Point.series.Name, prevDataPointEx.index - 1);
                }

                // Add point surface path to element path
                if (bottomPath != null && bottomPath.PointCount > 0)
                {
                    elementPath.AddPath(bottomPath, true);
                }
            }
            return elementPath;
		}
        #endregion // 3d methods
	}
}
