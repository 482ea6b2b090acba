// Client side of the chart image.
// OlapChartCds({ path: <UniqueID>, clientID: <ClientID>, id: <manager UniqueID> }) makes a chart's client store,
// kept as <ClientID>_eventsStore; OlapChartCds.Handle(chart) is called after a callback has replaced the chart's
// rendering and marks its store as rendered with the new element.

function OlapChartCds(settings) {
    if (!(this instanceof OlapChartCds)) return new OlapChartCds(settings);
    this.path = settings.path;
    this.clientID = settings.clientID;
    this.id = settings.id;
    this.Rendered = false;
    this.Element = null;
}

OlapChartCds.Handle = function (chart) {
    if (!chart || !chart.id) return;
    var store = window[chart.id + '_eventsStore'];
    if (store) {
        store.Rendered = true;
        store.Element = chart;
    }
};

// The chart's own commands go through the manager named in the chart's client store and come back as its
// callback reply: ChartCB.Command(chart, command, parameters) runs "command@parameters" on the chart (a context
// menu item, a zoom step), ChartCB.Control is the form the dialogs' buttons use, ChartCB.Result applies the reply.
var ChartCB = window.ChartCB || {};
ChartCB.Command = function (chartId, command, parameters) {
    var store = window[chartId + '_eventsStore'];
    if (!store) return;
    WebForm_DoCallback(store.id, ScriptArguments, ChartCB.Result,
        '->' + chartId + '||OlapChart->' + command + (parameters ? '@' + parameters : '') + '->->', null, true);
};
ChartCB.Control = function (chartId, command, value, clientFunction) {
    ChartCB.Command(chartId, command, value);
};
ChartCB.Result = function (result, context) {
    UpdateClientData(result, context);
};

// The chart's context menu: the hidden menu rendered beside the image, shown where the image (or one of its map
// areas) was right-clicked; its items act on the clicked point's series (else the last one) and on the x axis
// when the click was below the plot, else on the y axis.
window.$Chart = window.$Chart || {};
$Chart.contextMenu = function (e, chartId) {
    var source = document.getElementById(chartId + '_ContextMenu'), image = document.getElementById(chartId);
    if (!source || !image) return true;
    var series = (e.target && e.target.getAttribute('series')) || source.getAttribute('series') || '';
    var axis = e.clientY - image.getBoundingClientRect().top > parseInt(source.getAttribute('plotbottom'), 10) ? 'x' : 'y';
    // a comma in the name escaped as the command parameters read it, then the name put in the item's script string
    series = series.replace(/,/g, '\\,').replace(/\\/g, '\\\\').replace(/'/g, "\\'")
        .replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;');
    DundasOlap.showMenu(source.innerHTML.replace(/\{axis\}/g, axis).replace(/\{series\}/g, function () { return series; }));
    if (e.preventDefault) e.preventDefault();
    return false;
};
document.addEventListener('contextmenu', function (e) {
    var map = e.target && e.target.tagName == 'AREA' ? e.target.parentNode : null;
    if (map && /ImageMap$/.test(map.id)) $Chart.contextMenu(e, map.id.substring(0, map.id.length - 8));
}, false);
