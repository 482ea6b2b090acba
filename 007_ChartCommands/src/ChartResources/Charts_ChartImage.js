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
