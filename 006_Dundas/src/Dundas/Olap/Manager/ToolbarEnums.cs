namespace Dundas.Olap.Manager {
  /// <summary>
  /// Indicates where to display the separator relative
  /// to the display
  /// </summary>
  public enum ToolbarSeparatorPlacement {
    BeforeGroup,
    AfterGroup,
    None,
    /// <summary>
    /// Separators before and after the group
    /// </summary>
    OnBothSides,
    /// <summary>
    /// Separators only between the group and other groups,
    /// never at the ends of the toolbar
    /// </summary>
    Outside
  }
  /// <summary>
  /// toggles between displaying a set of 
  /// commands as a table of glyphs or as a menu
  /// with submenus for command groups
  /// </summary>
  public enum ToolbarMenuStyle {
    Menu,
    Table
  }
}
