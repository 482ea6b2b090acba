using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dundas.Olap.WebUIControls
{
	#region Enumerations

	/// <summary>
	/// Defines graph drawing and writing quality.
	/// </summary>	
	public enum AntiAlias
	{
		/// <summary>
		/// Perform anti aliasing.
		/// </summary>
		On,
		/// <summary>
		/// Do not perform anti aliasing.
		/// </summary>
		Off
	}

	/// <summary>
	/// The AntiAliasing enumeration is used to specify
	/// the scope of anti-aliasing applied in the chart.
	/// </summary>
	[Flags]
	public enum AntiAliasing
	{
		/// <summary>
		/// Anti-aliasing is disabled.
		/// </summary>
		None,
		/// <summary>
		/// Anti-aliasing is applied to chart text (but not graphics).
		/// </summary>
		Text,
		/// <summary>
		/// Anti-aliasing is applied to chart graphics (but not text).
		/// </summary>
		Graphics,
		/// <summary>
		/// Anti-aliasing is applied to entire chart image.
		/// </summary>
		All
	}

	/// <summary>
	/// Defines how chart area is aligned to adjacent area.
	/// </summary>
	[Flags]
	public enum AreaAlignOrientation
	{
		/// <summary>
		/// Areas are not aligned.
		/// </summary>
		None,

		/// <summary>
		/// Align the area vertically (on X axis)
		/// </summary>
		Vertical ,

		/// <summary>
		/// Align the area horizontally (on Y axis)
		/// </summary>
		Horizontal ,

		/// <summary>
		/// Align the area both horizontally and vertically.
		/// </summary>
		All ,
	}

	/// <summary>
	/// The AreaAlignType type is used to specify what chart
	/// elements should be taken into account when performing
	/// chart area alignment.
	/// </summary>
	[Flags]
	public enum AreaAlignType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Performs alignment based on the inner plot position,
		/// which includes axis scale values, tick marks and axis labels.
		/// </summary>
		Position = 1,

		/// <summary>
		/// Performs alignment based on the inner plot position for the
		/// category (non-linear) axes.
		/// </summary>
		PlotPosition = 2,

		/// <summary>
		/// Performs alignment based on the position of the axes cursor lines.
		/// </summary>
		Cursor = 4,

		/// <summary>
		/// Performs alignment based on the view range of the axes.
		/// </summary>
		AxesView = 8,

		/// <summary>
		/// All.
		/// </summary>
		All = 15,
	}

	/// <summary>
	/// Type of arrow start, position or end.
	/// </summary>	
	public enum ArrowOrientation
	{
		/// <summary>
		/// Left.
		/// </summary>	
		Left,
		/// <summary>
		/// Right.
		/// </summary>	
		Right,
		/// <summary>
		/// Top.
		/// </summary>	
		Top,
		/// <summary>
		/// Bottom.
		/// </summary>	
		Bottom
	}	

	/// <summary>
	///  Arrows annotation styles.
	/// </summary>
	[
	Description("Arrow annotation styles."),
	]
	public enum ArrowStyle
	{
		/// <summary>
		/// Simple.
		/// </summary>
		Simple,
		/// <summary>
		/// DoubleArrow.
		/// </summary>
		DoubleArrow,
		/// <summary>
		/// Tailed.
		/// </summary>
		Tailed,
	}

	/// <summary>
	/// Arrow type used in gantt charts.
	/// </summary>
	public enum ArrowsType
	{
		/// <summary>
		/// None.
		/// </summary>
		None,		
		/// <summary>
		/// Triangle.
		/// </summary>
		Triangle,
		/// <summary>
		/// SharpTriangle.
		/// </summary>
		SharpTriangle,
		/// <summary>
		/// Lines.
		/// </summary>
		Lines
	}

	/// <summary>
	/// AutoBool enumaration. Can be Auto, True or False.
	/// </summary>
	public enum AutoBool
	{
		/// <summary>
		/// Automatically sets the value depending on the case used.
		/// </summary>
		Auto,
		/// <summary>
		/// True.
		/// </summary>
		True,
		/// <summary>
		/// False.
		/// </summary>
		False
	}

	/// <summary>
	/// Axis button style.
	/// </summary>	
	public enum AxisButtonStyle
	{
		/// <summary>
		/// Rounded.
		/// </summary>	
		Rounded,	
		/// <summary>
		/// Flat1.
		/// </summary>
		Flat1,
		/// <summary>
		/// Flat2.
		/// </summary>
		Flat2,
		/// <summary>
		/// No button image: plain text buttons.
		/// </summary>
		None,
		/// <summary>
		/// Buttons drawn from the ButtonStyle only.
		/// </summary>
		Custom
	}

	/// <summary>
	/// Enumerator type which specifies direction in which axis dialog window will be placed.
	/// </summary>
	public enum AxisDialogDirection
	{
		/// <summary>
		/// Automatically.
		/// </summary>
		Auto,
		/// <summary>
		/// UpLeft.
		/// </summary>
		UpLeft,
		/// <summary>
		/// UpRight.
		/// </summary>
		UpRight,
		/// <summary>
		/// DownLeft.
		/// </summary>
		DownLeft,
		/// <summary>
		/// DownRight.
		/// </summary>
		DownRight,
		/// <summary>
		/// CenterScreen.
		/// </summary>
		CenterScreen
	}

	/// <summary>
	/// An enumeration of enabled states: Auto, True or False.
	/// </summary>
	public enum AxisEnabled
	{
		/// <summary>
		/// Sets the value depending on the given conditions.
		/// </summary>
		Auto,
		/// <summary>
		/// True.
		/// </summary>
		True,
		/// <summary>
		/// False.
		/// </summary>
		False
	}

	/// <summary>
	/// Names of chart axes.
	/// </summary>
	public enum AxisName
	{
		/// <summary>
		/// X axis.
		/// </summary>
		X,
		/// <summary>
		/// Y axis.
		/// </summary>
		Y,
		/// <summary>
		/// Second X axis.
		/// </summary>
		X2,
		/// <summary>
		/// Second Y axis.
		/// </summary>
		Y2
	}
	
	/// <summary>
	/// Position of drawing elements placed outside of the chart area. Includes Left, Right, Top and Bottom positions.
	/// </summary>
	public enum AxisPosition
	{
		/// <summary>
		/// Left position.
		/// </summary>
		Left,
		/// <summary>
		/// Right position.
		/// </summary>
		Right,
		/// <summary>
		/// Top position.
		/// </summary>
		Top,
		/// <summary>
		/// Bottom position.
		/// </summary>
		Bottom
	}

	/// <summary>
	/// Axis type enumerator. Can be Primary or Secondary.	
	/// </summary>
	public enum AxisType
	{
		/// <summary>
		/// Primary axis.
		/// </summary>
		Primary ,
		/// <summary>
		/// Secondary axis.
		/// </summary>
		Secondary ,
	}

	/// <summary>
	/// DrawingStyle for bar chart types.
	/// </summary>
	public enum BarDrawingStyle
	{
		/// <summary>
		/// Default.
		/// </summary>		
		Default,
		/// <summary>
		/// Cylinder.
		/// </summary>		
		Cylinder,
		/// <summary>
		/// Emboss.
		/// </summary>		
		Emboss,
		/// <summary>
		/// LightToDark.
		/// </summary>		
		LightToDark,
		/// <summary>
		/// Wedge.
		/// </summary>		
		Wedge
	}

	/// <summary>
	/// Line type used to break an axis.
	/// </summary>	
	public enum BreakLineType
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Straight.
		/// </summary>
		Straight,
		/// <summary>
		/// Wave.
		/// </summary>
		Wave,
		/// <summary>
		/// Ragged.
		/// </summary>
		Ragged
	}

	/// <summary>
	/// Coordinate flags.
	/// </summary>
	[Flags]
	internal enum COPCoordinates
	{
		/// <summary>
		/// X coordinate.
		/// </summary>
		X = 1,

		/// <summary>
		/// Y coordinate.
		/// </summary>
		Y = 2,

		/// <summary>
		/// Z coordinate.
		/// </summary>
		Z = 4,
	}

	/// <summary>
	/// Defines the complexity of the response sent by the custom chart  
	/// back to the server during a callback request.
	/// </summary>
	public enum CallbackStateContent
	{
		/// <summary>
		/// Appropriate content is chosen automatically.
		/// </summary>
		Auto,

		/// <summary>
		/// Only chart state will be sent during postback.
		/// </summary>
		ChartStateOnly,

		/// <summary>
		/// Only series data will be sent during postback. This is useful 
		/// for retaining any data manipulation or custom attribute setting
		/// that was done during the callback request.
		/// </summary>
		SeriesDataOnly,

		/// <summary>
		/// Full chart state and series data will be sent during postback.
		/// </summary>
		All,

		/// <summary>
		/// None of the chart state or series data will be sent back to 
		/// the server. Usually, this setting will be used when there  
		/// is no need to perform postback since all updating of the
		/// chart will have been done on the client.
		/// </summary>
		None,
	}


	/// <summary>
	/// Annotation callout styles.
	/// </summary>
	[
	Description("Annotation callout style."),
	]
	public enum CalloutStyle
	{
		/// <summary>
		/// Callout with simple line.
		/// </summary>
		SimpleLine,
		/// <summary>
		/// Border line.
		/// </summary>
		BorderLine,
		/// <summary>
		/// Cloud.
		/// </summary>
		Cloud,
		/// <summary>
		/// Rectangle.
		/// </summary>
		Rectangle,
		/// <summary>
		/// Rounded rectangle.
		/// </summary>
		RoundedRectangle,
		/// <summary>
		/// Annotation ellipse.
		/// </summary>
		Ellipse,
		/// <summary>
		/// Perspective.
		/// </summary>
		Perspective
	}

	/// <summary>
	/// Enumerator type represents chart colors that are assigned to series which has no default 
	/// values.
	/// </summary>
	public enum ChartColorPalette
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Default palette.
		/// </summary>
		Default,
		/// <summary>
		/// Gray scale palette.
		/// </summary>
		GrayScale,
		/// <summary>
		/// Excel palette.
		/// </summary>
		Excel,
		/// <summary>
		/// Light palette.
		/// </summary>
		Light,
		/// <summary>
		/// Pastel palette.
		/// </summary>
		Pastel,
		/// <summary>
		/// Sea green palette.
		/// </summary>
		SeaGreen,
		/// <summary>
		/// Dundas palette.
		/// </summary>
		Dundas,
		/// <summary>
		/// Earth tones palette.
		/// </summary>
		EarthTones,
		/// <summary>
		/// Fire palette.
		/// </summary>
		Fire,
		/// <summary>
		/// Semi-transparent palette.
		/// </summary>
		SemiTransparent,
		/// <summary>
		/// Berry palette.
		/// </summary>
		Berry,
		/// <summary>
		/// Chocolate palette.
		/// </summary>
		Chocolate,
		/// <summary>
		/// Acid wash palette.
		/// </summary>
		AcidWash,
		/// <summary>
		/// Art Deco palette.
		/// </summary>
		ArtDeco,
		/// <summary>
		/// Dundas dark palette.
		/// </summary>
		DundasDark,
		/// <summary>
		/// Kindergarden palette.
		/// </summary>
		Kindergarten,
		/// <summary>
		/// Milk shake palette.
		/// </summary>
		MilkShake,
		/// <summary>
		/// Mid-day palette.
		/// </summary>
		MidDay,
		/// <summary>
		/// Rainbow vapors palette.
		/// </summary>
		RainbowVapors,
		/// <summary>
		/// Tanzanite palette.
		/// </summary>
		Tanzanite,
		/// <summary>
		/// Vegas palette.
		/// </summary>
		Vegas,
		/// <summary>
		/// Water lillies palette.
		/// </summary>
		WaterLilies,
		/// <summary>
		/// Tan palette.
		/// </summary>
		Tan
	}

	/// <summary>
	/// Available chart commands.
	/// </summary>
	public enum ChartCommandType
	{
		/// <summary>
		/// Base command for all user defined commands.
		/// </summary>
		UserDefined = 1000,

		/// <summary>
		///  Copies the chart Image to the Clipboard.
		/// </summary>
		Copy = 1001,

		/// <summary>
		///  Paste command.
		/// </summary>
		Paste = 1002,

		/// <summary>
		/// Deletes the currently selected element and its children.
		/// </summary>
		Delete = 1003,

		/// <summary>
		/// Command that does not have controls associated with it, but rather
		/// loads a group of chart controls (appearance configuration, series data, etc).
		/// </summary>
		LoadGroup = 1004,

		/// <summary>
		///  Loads the chart controls appearance configuration file.
		/// </summary>
		LoadAppearance = 1005,

		/// <summary>
		/// Loads the chart all file.
		/// </summary>
		LoadAll = 1006,

		/// <summary>
		///  Resets the appearance.
		/// </summary>
		ResetAppearance = 1007,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// that saves a group of chart controls.
		/// </summary>
		SaveGroup = 1008,

		/// <summary>
		///  Saves the chart Image.
		/// </summary>
		SaveImage = 1009,

		/// <summary>
		///  Saves the entire chart control appearance configuration.
		/// </summary>
		SaveAppearance = 1010,

		/// <summary>
		/// Saves the chart all file.
		/// </summary>
		SaveAll = 1011,

		/// <summary>
		/// Invokes the Print Preview dialog.
		/// </summary>
		PrintPreview = 1012,

		/// <summary>
		/// Prints the chart.
		/// </summary>
		Print = 1013,

		/// <summary>
		/// Invokes Properties dialog. Use Properties to edit Series object
		/// properties and attributes.
		/// </summary>
		Properties = 1014,

		/// <summary>
		/// Toggles data labels.
		/// </summary>
		ToggleDataLabels = 1015,

		/// <summary>
		/// Toggles chart legend visibility.
		/// </summary>
		ToggleLegend = 1016,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of 3D chart type related commands.
		/// </summary>
		Toggle3DGroup = 1017,

		/// <summary>
		/// Toggles on and off the 3D view of the selected chart area.
		/// </summary>
		Toggle3D = 1018,

		/// <summary>
		/// Toggles on and off the clustering of data points of multiple
		/// series.
		/// </summary>
		Toggle3DClustered = 1019,

		/// <summary>
		/// Toggles on and off the right angle of axes in 3D charts.
		/// </summary>
		Toggle3DRightAngle = 1020,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of chart rotation commands.
		/// </summary>
		Rotate3DGroup = 1021,

		/// <summary>
		/// Rotates the chart to the left
		/// </summary>
		RotateLeft = 1022,

		/// <summary>
		/// Rotates the chart to the right
		/// </summary>
		RotateRight = 1023,

		/// <summary>
		/// Rotates the chart upwards
		/// </summary>
		RotateUp = 1024,

		/// <summary>
		/// Rotates the chart downwards
		/// </summary>
		RotateDown = 1025,
		
		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of 3D point gap modification commands.
		/// </summary>
		Modify3DPointGapGroup = 1026,

		/// <summary>
		/// Increases the spacing between the points of a 3D chart area
		/// </summary>
		Modify3DPointGapInc = 1027,

		/// <summary>
		/// Decreases the spacing between the points of a 3D chart
		/// </summary>
		Modify3DPointGapDec = 1028,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of 3D point depth modification commands.
		/// </summary>
		Modify3DPointDepthGroup = 1029,

		/// <summary>
		/// Increases the depth of the individual points of a 3D chart area
		/// </summary>
		Modify3DPointDepthInc = 1030,

		/// <summary>
		/// Decreases the depth of the individual points of a 3D chart area
		/// </summary>
		Modify3DPointDepthDec = 1031,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of 3D perspective modification commands.
		/// </summary>
		Modify3DPerspectiveGroup = 1032,

		/// <summary>
		/// Increases the perspective of a 3D chart area
		/// </summary>
		Modify3DPerspectiveInc = 1033,

		/// <summary>
		/// Decreases the perspective of a 3D chart area
		/// </summary>
		Modify3DPerspectiveDec = 1034,
		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of chart type commands.
		/// </summary>
		SelectChartGroup = 1035,

		/// <summary>
		/// Command that sets the type of the selected chart series to point.
		/// </summary>
		SelectChartPoint = 1036,

		/// <summary>
		/// Command that sets the type of the selected chart series to bubble.
		/// </summary>
		SelectChartBubble = 1037,

		/// <summary>
		/// Command that sets the type of the selected chart series to line.
		/// </summary>
		SelectChartLine = 1038,

		/// <summary>
		/// Command that sets the type of the selected chart series to spline.
		/// </summary>
		SelectChartSpline = 1039,

		/// <summary>
		/// Command that sets the type of the selected chart series to step line.
		/// </summary>
		SelectChartStepLine = 1040,

		/// <summary>
		/// Command that sets the type of the selected chart series to fast line.
		/// </summary>
		SelectChartFastLine = 1041,

		/// <summary>
		/// Command that sets the type of the selected chart series to fast point.
		/// </summary>
		SelectChartFastPoint = 1042,

		/// <summary>
		/// Command that sets the type of the selected chart series to bar.
		/// </summary>
		SelectChartBar = 1043,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked bar.
		/// </summary>
		SelectChartStackedBar = 1044,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked bar 100%.
		/// </summary>
		SelectChartStackedBar100 = 1045,

		/// <summary>
		/// Command that sets the type of the selected chart series to column.
		/// </summary>
		SelectChartColumn = 1046,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked column.
		/// </summary>
		SelectChartStackedColumn = 1047,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked column 100%.
		/// </summary>
		SelectChartStackedColumn100 = 1048,

		/// <summary>
		/// Command that sets the type of the selected chart series to area.
		/// </summary>
		SelectChartArea = 1049,

		/// <summary>
		/// Command that sets the type of the selected chart series to spline area.
		/// </summary>
		SelectChartSplineArea = 1050,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked area.
		/// </summary>
		SelectChartStackedArea = 1051,

		/// <summary>
		/// Command that sets the type of the selected chart series to stacked area 100%.
		/// </summary>
		SelectChartStackedArea100 = 1052,

		/// <summary>
		/// Command that sets the type of the selected chart series to pie.
		/// </summary>
		SelectChartPie = 1053,

		/// <summary>
		/// Command that sets the type of the selected chart series to doughnut.
		/// </summary>
		SelectChartDoughnut = 1054,

		/// <summary>
		/// Command that sets the type of the selected chart series to stock.
		/// </summary>
		SelectChartStock = 1055,

		/// <summary>
		/// Command that sets the type of the selected chart series to candlestick.
		/// </summary>
		SelectChartCandleStick = 1056,

		/// <summary>
		/// Command that sets the type of the selected chart series to range.
		/// </summary>
		SelectChartRange = 1057,

		/// <summary>
		/// Command that sets the type of the selected chart series to spline range.
		/// </summary>
		SelectChartSplineRange = 1058,

		/// <summary>
		/// Command that sets the type of the selected chart series to gantt.
		/// </summary>
		SelectChartGantt = 1059,

		/// <summary>
		/// Command that sets the type of the selected chart series to range column.
		/// </summary>
		SelectChartRangeColumn = 1060,

		/// <summary>
		/// Command that sets the type of the selected chart series to radar.
		/// </summary>
		SelectChartRadar = 1061,

		/// <summary>
		/// Command that sets the type of the selected chart series to polar.
		/// </summary>
		SelectChartPolar = 1062,

		/// <summary>
		/// Command that sets the type of the selected chart series to box plot.
		/// </summary>
		SelectChartBoxPlot = 1063,

		/// <summary>
		/// Command that sets the type of the selected chart series to renko.
		/// </summary>
		SelectChartRenko = 1064,

		/// <summary>
		/// Command that sets the type of the selected chart series to three
		/// line break.
		/// </summary>
		SelectChartThreeLineBreak = 1065,

		/// <summary>
		/// Command that sets the type of the selected chart series to kagi.
		/// </summary>
		SelectChartKagi = 1066,

		/// <summary>
		/// Chart type command which changes series type to point and figure.
		/// </summary>
		SelectChartPointAndFigure = 1067,

		/// <summary>
		/// Chart type command which changes series type to funnel.
		/// </summary>
		SelectChartFunnel = 1068,

		/// <summary>
		/// Chart type command which changes series type to pyramid.
		/// </summary>
		SelectChartPyramid = 1069,
				
		/// <summary>
		/// Chart type command which changes series type to rose.
		/// </summary>
		SelectChartRose = 1070,

		/// <summary>
		/// Chart type command which changes series type to stacked rose.
		/// </summary>
		SelectChartStackedRose = 1071,

		/// <summary>
		/// Command which does not have controls associated with it, but rather
		/// which calls a series of chart palette setting commands.
		/// </summary>
		SelectPaletteGroup = 1072,

		/// <summary>
		/// Chart command for setting chart palette to the default.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteDefault = 1073,

		/// <summary>
		/// Chart command for setting chart palette to light steel blue.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteLightSteelBlue = 1074,

		/// <summary>
		/// Chart command for setting chart palette to EarthTones.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteEarthTones = 1075,

		/// <summary>
		/// Chart command for setting chart palette to gray scale.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteGrayScale = 1076,

		/// <summary>
		/// Chart command for setting chart palette to semi-transparent.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteSemiTransparent = 1077,

		/// <summary>
		/// Chart command for setting chart palette to excel-like.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteExcelLike = 1078,

		/// <summary>
		/// Chart command for setting chart palette to light beige.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteLightBeige = 1079,

		/// <summary>
		/// Chart command for setting chart palette to the berry.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteBerry = 1080,

		/// <summary>
		/// Chart command for setting chart palette to chocolate.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteChocolate = 1081,

		/// <summary>
		/// Chart command for setting chart palette to fire.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteFire = 1082,

		/// <summary>
		/// Chart command for setting chart palette to green-blue.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteGreenBlue = 1083,

		/// <summary>
		/// Chart command for setting chart palette to Dundas.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteDundas = 1084,

		/// <summary>
		/// Chart command for setting chart palette to acid wash.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteAcidWash = 1085,

		/// <summary>
		/// Chart command for setting chart palette to dundas-dark.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteDundasDark = 1086,

		/// <summary>
		/// Chart command for setting chart palette to art deco.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteArtDeco = 1087,

		/// <summary>
		/// Chart command for setting chart palette to kindergarden.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteKindergarten = 1088,

		/// <summary>
		/// Chart command for setting chart palette to milkshake.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteMilkShake = 1089,

		/// <summary>
		/// Chart command for setting chart palette to mid-day.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteMidDay = 1090,

		/// <summary>
		/// Chart command for setting chart palette to rainbow vapors.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteRainbowVapors = 1091,

		/// <summary>
		/// Chart command for setting chart palette to tanzanite.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteTanzanite = 1092,

		/// <summary>
		/// Chart command for setting chart palette to tan.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteTan = 1093,

		/// <summary>
		/// Chart command for setting chart palette to vegas.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteVegas = 1094,

		/// <summary>
		/// Chart command for setting chart palette to water-lilies.
		/// Default button(s): SelectPaletteGroup
		/// </summary>
		SelectPaletteWaterLilies = 1095,
		
		/// <summary>
		/// Separator.
		/// </summary>
		Separator = 1096,

		/// <summary>
		/// Spacer.
		/// </summary>
		Spacer = 1097,

		/// <summary>
		/// Command group container command for annotation commands.
		/// </summary>
		AddAnnotationGroup = 1098,

		/// <summary>
		/// Adds a callout shape annotation to the selected object.
		/// </summary>
		AddCalloutAnnotation = 1099,

		/// <summary>
		/// Adds an arrow annotation to the selected object.
		/// </summary>
		AddArrowAnnotation = 1100,

		/// <summary>
		/// Adds a 3D border annotation to the selected object.
		/// </summary>
		AddBorder3DAnnotation = 1101,

		/// <summary>
		/// Adds text annotation to the selected object.
		/// </summary>
		AddTextAnnotation = 1102,

		/// <summary>
		/// Adds a rectangle annotation to the selected object.
		/// </summary>
		AddRectangleAnnotation = 1103,

		/// <summary>
		/// Adds a ellipse annotation to the selected object.
		/// </summary>
		AddEllipseAnnotation = 1104,

		/// <summary>
		/// Adds a polyline annotation to the selected object.
		/// </summary>
		AddPolylineAnnotation = 1105,

		/// <summary>
		/// Adds a polygon annotation to the selected object.
		/// </summary>
		AddPolygonAnnotation = 1106,

		/// <summary>
		/// Adds a arbitrary line annotation to the selected object.
		/// </summary>
		AddLineAnnotation = 1107,

		/// <summary>
		/// Command adds a vertical line annotation to the selected object.
		/// </summary>
		AddVerticalLineAnnotation = 1108,

		/// <summary>
		/// Command adds a horizontal line annotation to the selected object.
		/// </summary>
		AddHorizontalLineAnnotation = 1109,

		/// <summary>
		/// Command sends the selected object to the back of the sibling objects.
		/// </summary>
		SendToBack = 1110,

		/// <summary>
		/// Command brings the selected chart object to the front of the sibling objects.
		/// </summary>
		BringToFront = 1111,

		/// <summary>
		/// Command that toggles the display of chart area's minor grid lines.
		/// </summary>
		ToggleMinorGridLines = 1112,

		/// <summary>
		/// Command that toggles the display of chart area's major grid lines.
		/// </summary>
		ToggleMajorGridLines = 1113,

		/// <summary>
		/// Command that toggles reverse axes.
		/// </summary>
		ToggleReverseAxes = 1114,

		/// <summary>
		/// Command that toggles interlace axes.
		/// </summary>
		ToggleInterlacedAxes = 1115,

		/// <summary>
		/// Command group container for the a number of financial analysis commands.
		/// </summary>
		FinancialIndicatorsGroup = 1116,

		/// <summary>
		/// Performs moving average (non-exponential) financial analysis and
		/// calcutates financial indicators - middle and signal lines.
		/// </summary>
		MovingAverage = 1117,

		/// <summary>
		/// Performs exponential moving average financial analysis and
		/// calcutates financial indicators - middle and signal lines.
		/// </summary>
		ExponentialMovingAverage = 1118,

		/// <summary>
		/// Performs triangular  moving average financial analysis and
		/// calcutates financial indicators - middle and signal lines.
		/// </summary>
		TriangularMovingAverage = 1119,

		/// <summary>
		/// Performs weighted moving average financial analysis and
		/// calcutates financial indicators - middle and signal lines.
		/// </summary>
		WeightedMovingAverage = 1120,

		/// <summary>
		/// Performs typical price financial analysis and calcutates
		/// financial indicators - middle and signal lines.
		/// </summary>
		TypicalPrice = 1121,

		/// <summary>
		/// Performs median price financial analysis and calcutates
		/// financial indicators - middle and signal lines.
		/// </summary>
		MedianPrice = 1122,

		/// <summary>
		/// Performs weighted close financial analysis and calcutates
		/// financial indicators - middle and signal lines.
		/// </summary>
		WeightedClose = 1123,

		/// <summary>
		/// Performs envelopes financial analysis and calcutates
		/// financial indicators - middle and signal lines.
		/// </summary>
		Envelopes = 1124,

		/// <summary>
		/// Performs bollinger bands financial analysis and calcutates
		/// financial indicators - upper and lower lines.
		/// </summary>
		BollingerBands = 1125,

		/// <summary>
		/// Performs error bar financial analysis and calcutates
		/// financial indicators - high range and low range lines.
		/// </summary>
		ErrorBar = 1126,

		/// <summary>
		/// Performs forecasting financial analysis and calculates financial 
		/// indicator - forecasting line.
		/// </summary>
		Forecasting = 1127
	}

	/// <summary>
	/// An enumeration of dash styles used for borders, chart lines, gridlines, and tick marks.
	/// </summary>
	public enum ChartDashStyle
	{
		/// <summary>
		/// NotSet.
		/// </summary>
		NotSet,
		/// <summary>
		/// Dash.
		/// </summary>
		Dash,
		/// <summary>
		/// Dash dot.
		/// </summary>
		DashDot,
		/// <summary>
		/// Dash dot dot.
		/// </summary>
		DashDotDot,
		/// <summary>
		/// Dot.
		/// </summary>
		Dot,
		/// <summary>
		/// Solid.
		/// </summary>
		Solid
	}
	
	/// <summary>
	/// Chart edition enumerator. Can be Professional or Enterprise.
	/// </summary>
	public enum ChartEdition
	{
		/// <summary>
		/// Professional.
		/// </summary>
		Professional,
		/// <summary>
		/// Enterprise.
		/// </summary>
		Enterprise
	}

	#endregion

}
