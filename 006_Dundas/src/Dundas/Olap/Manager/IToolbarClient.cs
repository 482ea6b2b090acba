namespace Dundas.Olap.Manager {
  using System.Collections.Generic;
  /// <summary>
  /// Represents a logical group of toolbar clients. For example, 
  /// the default OlapManager toolbar client retrieves all of the default Commands. A workflow
  /// requiring an additional command could implement this interface and add their own tools
  /// to the ToolbarClients structure without changing existing commands. 
  /// </summary>
	public interface IToolbarClient {
		/// <summary>
		/// Return a unique ID that represents this client. The ID is used by the control
		/// to keep track of toolbar clients for filtering and analysis, and also to apply
		/// appropriate ordering to the tools relative to groups. Order within Commands takes first priority, followed by this.
		/// </summary>
		string ToolbarClientID { get; }

		/// <summary>
		/// Registered toolbar clients push commands into the shared registry
		/// and therefore they create an ordering base as well as exposing
		/// their commands to the container via this IEnumerable of ICommand
		/// shared property
		/// </summary>
		IEnumerable<ICommand> Commands { get; }

		/// <summary>
		/// Push commands into the shared registry at the appropriate
		/// base position so that ordering within the toolbar is preserved
		/// as clients load and unload.
		/// </summary>
		int GroupOrderBase { get; }

        bool IsChanged { get; set; }

	}
}
