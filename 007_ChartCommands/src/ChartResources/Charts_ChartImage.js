// Client side of the chart image.
// Each chart keeps a store <ClientID>_eventsStore; OlapChartCds.Handle(chart) is called after a callback
// has replaced the chart's rendering and marks the store as rendered with the new element.

var OlapChartCds = window.OlapChartCds || {};

OlapChartCds.Handle = function (chart) {
    if (!chart || !chart.id) return;
    var store = window[chart.id + '_eventsStore'];
    if (store) {
        store.Rendered = true;
        store.Element = chart;
    }
};
