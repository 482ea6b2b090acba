using System.Web.UI;

// The image of the manager's transpose command (DundasResPathsSR.ImagePath_OlapManagerBase).
[assembly: WebResource("Dundas.Olap.Manager.Transpose.gif", "image/gif")]
