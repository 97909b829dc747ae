using System.Web.UI;

[assembly: WebResource("Jalrelix.EPiServer.UI.Styles.jalrelix.css", "text/css")]
[assembly: WebResource("Jalrelix.EPiServer.UI.Scripts.overview.js", "text/javascript")]
[assembly: WebResource("Jalrelix.EPiServer.UI.Scripts.statistics.js", "text/javascript")]
[assembly: WebResource("Jalrelix.EPiServer.UI.Scripts.protovis.min.js", "text/javascript")]
[assembly: WebResource("Jalrelix.EPiServer.UI.Scripts.date.format.js", "text/javascript")]
[assembly: WebResource("Jalrelix.EPiServer.UI.Scripts.documentTarget.js", "text/javascript")]
