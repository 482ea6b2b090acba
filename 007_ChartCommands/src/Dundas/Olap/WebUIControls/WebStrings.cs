// Texts and protocol tokens of the OLAP web controls that have no localizable source of their own.
namespace Dundas.Olap.WebUIControls
{
    /// <summary>Default texts of the chart context menu and the pager's messages.</summary>
    internal static class Strings
    {
        internal const string ChartProperties = "Chart Properties...";
        internal const string SelectStyle = "Select Style";
        internal const string ToggleMajorGridLines = "Major Grid Lines";
        internal const string ToggleMinorGridLines = "Minor Grid Lines";
        internal const string ToggleInterlacedAxes = "Interlaced Strips";
        internal const string ToggleReverseAxes = "Reverse Axes";
        internal const string MoveToFront = "Bring to Front";
        internal const string MoveToBack = "Send to Back";
        internal const string Delete = "Delete";
        internal const string SC0071_PropertyIncorrectAixsType = "The pager can only page the categorical or the series axis.";
    }

    /// <summary>
    /// Tokens of the chart's postback arguments: "NewDim;A&lt;uniqueName&gt;[;Title]" adds an item,
    /// "NewDim;R&lt;axis&gt;,&lt;index&gt;" drills a dimension of an axis, "Reselect" selects the unit again.
    /// </summary>
    internal static class PostBackBase
    {
        internal const string ReselectActiveUnitEventString = "Reselect";
        internal const string NewDimBaseString = "NewDim;";
        internal const string EndOfStringTitle = ";Title";
        internal const string ACharacter = "A";
        internal const string RCharacter = "R";
        /// <summary>Level name a dimension descriptor has until a level is chosen.</summary>
        internal const string DefaultTemplateLevelString = "";
    }

    internal static class _DimensionBrowser
    {
        /// <summary>Manager id shown at design time until one is chosen.</summary>
        internal const string DefaultOlapManagerID = "OlapManager1";
        /// <summary>Command of the tree's remove buttons: "Remove&lt;tag prefix&gt;&lt;axis&gt;,&lt;index&gt;".</summary>
        internal const string RemoveCommandName = "Remove";
    }

    internal static class OlapWebTreeNodeUtils
    {
        internal const string TagPrefix = "tag:";
    }

    internal static class Resource
    {
        internal const string DEFAULT_TREEVIEW_REPORT_NAME = "Report";
        internal const string CubeSelector_DesignTime_Caption = "[Cube]";
    }
}

namespace ChartCommands
{
    /// <summary>Messages of the chart commands and editors.</summary>
    internal static class SR
    {
        internal const string CustomAttributesDescription = "Custom attributes of the series and its points.";
        internal const string ExceptionSelectedIndexMustBeExplicitlySetOnThisTypeCollection = "The selected index must be set explicitly on this type of collection.";
        internal const string ExceptionUiCommandChartUINotSpecified = "The command is not attached to a chart UI.";
        internal const string ExceptionUiCommandHttpContextNotAvailable = "The command needs an HTTP context.";
        internal const string ExceptionChartBorderWidthIsNotPositive = "The border width must be greater than zero.";
    }

    internal static class ImageAttributes
    {
        /// <summary>Name of the image property the localization keeps.</summary>
        internal const string AlternateTextDescriptiveName = "AlternateText";
    }
}
