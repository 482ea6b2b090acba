  namespace Dundas.Olap.Manager {

  using System.ComponentModel;

  /// <summary>
  /// Interface used by the tool for required properties of 
  /// plugin toolbar clients. 
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IToolbarControl{
      /// <summary>
      /// return the firing and retrieval object that loads and holds all toolbar clients
      /// </summary>
	  [EditorBrowsable(EditorBrowsableState.Never)]
	  ITollbarClientProvider ToolbarClientProvider { get; } 

	  [EditorBrowsable(EditorBrowsableState.Never)]
	  void Invalidate();
  }
}
