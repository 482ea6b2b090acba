namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Names the manager and its controls share: keys of the per-request script lists, the prefix
	/// of separator command identifiers and the default application path.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Prefix of the request item keys that hold the control updates and scripts of a callback reply.
		/// </summary>
		internal const string RenderEvents = "OlapManagerRenderEvents";

		/// <summary>
		/// Name of the request list that holds the scripts of a callback reply.
		/// </summary>
		internal const string ScriptOutputs = "ScriptOutputs";

		/// <summary>
		/// Prefix of the identifiers of toolbar commands that only separate command groups.
		/// </summary>
		internal const string SEPARATOR_COMMAND = "OlapToolbarSeparator";

		/// <summary>
		/// Virtual path of the application root.
		/// </summary>
		internal const string ApplicationPath = "~/";
	}
}
