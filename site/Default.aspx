<%@ Page Language="C#" %>
<%@ Register Assembly="Dundas.Olap.WebUIControls" Namespace="Dundas.Olap.Data.AdomdNet" TagPrefix="dos" %>
<%@ Register Assembly="Dundas.Olap.WebUIControls" Namespace="Dundas.Olap.WebUIControls" TagPrefix="dos" %>
<script runat="server">
    // Small page sizes, so that the pagers of the axes and the dimension browser's member lists page through the sample cube's members.
    protected void Page_Init(object sender, EventArgs e) { OlapClient1.OlapManager.CellSetPaging.PageSize = 4; OlapClient1.OlapManager.DimensionTreePageSize = 4; ShowChart3DPage(); AddChartMenuItems(); }
    // The chart's properties dialog, from the toolbar or the context menu, shows its 3D page too (only the error bar and formula pages are left out).
    void ShowChart3DPage()
    {
        string pages = "DisabledTabIndexes=7, DisabledTabIndexes=8";
        OlapClient1.OlapChart.ToolbarSettings.Properties.Parameters = pages;
        foreach (CommandUIItem item in OlapClient1.OlapChart.UI.ContextMenu.Items)
            if (item.CommandName == "Properties") item.Parameters = pages;
    }
    // The chart's context menu also shows data labels, 3D, rotation, indicators, error bars and the save commands beside its default items.
    void AddChartMenuItems()
    {
        foreach (string command in new[] { "Separator", "ToggleDataLabels", "Toggle3D", "RotateLeft", "RotateRight", "Separator", "MovingAverage", "Forecasting", "ErrorBar", "Separator", "SaveGroup" })
            OlapClient1.OlapChart.UI.ContextMenu.Items.Add(new CommandUIItem(command, ""));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>OLAP reporting</title></head>
<body>
  <form id="form1" runat="server">
    <dos:AdomdNetDataProvider ID="AdomdNetDataProvider1" runat="server" ConnectionString="Data Source=localhost; Catalog=SalesSample" />
    <dos:OlapClient ID="OlapClient1" runat="server" DataProviderID="AdomdNetDataProvider1" Width="900px" Height="540px" />
  </form>
</body>
</html>
