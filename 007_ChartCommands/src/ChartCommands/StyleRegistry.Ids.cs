namespace ChartCommands
{
    internal partial class StyleRegistry
    {
        // Ids of the predefined member and data cell styles.
        internal const string cssGridMemberInactive = "GridMemberInactive";
        internal const string cssGridMemberActive = "GridMemberActive";
        internal const string cssGridMemberHot = "GridMemberHot";
        internal const string cssGridData = "GridData";
        internal const string cssGridMemberDisabled = "GridMemberDisabled";
        internal const string cssGridNoData = "GridNoData";
    }

    /// <summary>Names the grid writes into its header containers for the client script.</summary>
    internal static class OlapGridResources
    {
        /// <summary>Attribute that tells the client script which header a container holds.</summary>
        internal const string COOKIE_WARNING = "headerindex";
    }

    internal static class DataProviderManagerErrorDescriptions
    {
        /// <summary>Value of the header attribute: grid client id and header index.</summary>
        internal const string RecoveryActionForErrorMessages = "{0}:{1}";
    }
}
