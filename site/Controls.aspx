<%@ Page Language="C#" %>
<%@ Register Assembly="Dundas.Olap.WebUIControls" Namespace="Dundas.Olap.Manager" TagPrefix="dos" %>
<%@ Register Assembly="Dundas.Olap.WebUIControls" Namespace="Dundas.Olap.WebUIControls" TagPrefix="dos" %>
<script runat="server">
    // The ADOMD provider is a component, not a control: the manager finds it as a field of the page.
    protected Dundas.Olap.Data.Adomd.AdomdDataProvider AdomdDataProvider1 = new Dundas.Olap.Data.Adomd.AdomdDataProvider { ConnectionString = "Provider=MSOLAP; Data Source=localhost; Initial Catalog=SalesSample" };
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>OLAP reporting: the separate controls</title></head>
<body>
  <form id="form1" runat="server">
    <dos:OlapManager ID="OlapManager1" runat="server" DataProviderID="AdomdDataProvider1" />
    <h1>OLAP reporting: the separate controls</h1>
    <dos:OlapReportList ID="ReportList1" runat="server" OlapManagerID="OlapManager1" />
    <dos:CubeSelector ID="Cubes1" runat="server" OlapManagerID="OlapManager1" />
    <dos:CubeDimensionBrowser ID="Browser1" runat="server" OlapManagerID="OlapManager1" />
    <dos:AxisBuilder ID="Columns1" runat="server" OlapManagerID="OlapManager1" AxisType="Categorical" />
    <dos:AxisBuilder ID="Rows1" runat="server" OlapManagerID="OlapManager1" AxisType="Series" />
    <dos:AxisBuilder ID="Slicer1" runat="server" OlapManagerID="OlapManager1" AxisType="Slicer" />
    <dos:OlapChartToolbar ID="ChartToolbar1" runat="server" OlapChartID="Chart1" />
    <dos:OlapChart ID="Chart1" runat="server" OlapManagerID="OlapManager1" Width="500px" Height="350px" />
    <dos:OlapGrid ID="Grid1" runat="server" OlapManagerID="OlapManager1" />
    <dos:OlapPager ID="Pager1" runat="server" OlapManagerID="OlapManager1" />
  </form>
</body>
</html>
