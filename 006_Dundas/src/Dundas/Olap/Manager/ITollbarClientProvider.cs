  namespace Dundas.Olap.Manager {

  using System.ComponentModel;
  using System.Collections.Generic;

  /// <summary>
  /// Generally expected to server by a control that is meant to process
  /// tool clicks and act as the glue between IToolBarClient-managed commands
  /// and the controls that should receive client-side events to execute those commands
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface ITollbarClientProvider {
      /// <summary>
      /// Returns the live list of IToolbarClient objects representing
      /// diffrent logical groups of commands. These are interesting to the
      /// ITollbarClientProvider because it is the parent container object
      /// of the server-side DHTML DOM structure, and because it presents the
      /// instance to the UI as a JS command bridge, and should therefore have a 
      /// centralized registry of all commands loaded and therefore available on the
      /// OLAP infrastructure element.
      /// </summary>
	  [EditorBrowsable(EditorBrowsableState.Never)]
	  List<IToolbarClient> ToolbarClients { get; }
  }

}
