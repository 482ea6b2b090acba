<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>OLAP reporting</title></head>
<body>
  <form id="form1" runat="server">
    <h1>OLAP reporting</h1>
  </form>
</body>
</html>
