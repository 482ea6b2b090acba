namespace Dundas.Olap.Manager {
  using System.ComponentModel;
  using System.Web;

  /// <summary>
  /// Indicates the back navigation handling of an OlapManager instance.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  [Browsable(false)]
  public enum PreventBackNavigation {
    Auto,
    False,
    True
  }

}
