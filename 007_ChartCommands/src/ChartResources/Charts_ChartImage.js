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
    // a dimension or measure dropped on the image (or its map areas) from the browser's tree ('NewDim;A<unique name>')
    // or an axis builder's button ('NewDim;R<axis>,<index>') is added to the report, as the chart's postback reads it
    var drop = function (drag, target) {
        DundasDrag.callback(target.managerID, target.uniqueID, 'NewDim;' + (drag.kind == 'tree' ? 'A' + drag.value : 'R' + drag.axis + ',' + drag.index));
    };
    for (var id = this.clientID, i = 0; window.DundasDrag && i < 2; id += 'ImageMap', i++)
        DundasDrag.addTarget(this.path, id, this.id, DundasDrag.AXBCanAccept, drop);
}

OlapChartCds.Handle = function (chart) {
    if (!chart || !chart.id) return;
    var store = window[chart.id + '_eventsStore'];
    if (store) {
        store.Rendered = true;
        store.Element = chart;
    }
    ChartZoom.sync(chart.id);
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
// when the click was below the plot (left of it on bar charts, whose category axis is there), else on the y axis.
window.$Chart = window.$Chart || {};
$Chart.contextMenu = function (e, chartId) {
    var source = document.getElementById(chartId + '_ContextMenu'), image = document.getElementById(chartId);
    if (!source || !image) return true;
    var series = (e.target && e.target.getAttribute('series')) || source.getAttribute('series') || '';
    var box = image.getBoundingClientRect(), left = source.getAttribute('plotleft');
    var axis = (left ? e.clientX - box.left < parseInt(left, 10) : e.clientY - box.top > parseInt(source.getAttribute('plotbottom'), 10)) ? 'x' : 'y';
    // a comma in the name escaped as an item of the target list, then as the command parameters read it (\\,),
    // then the name put in the item's script string
    series = series.replace(/,/g, '\\\\,').replace(/\\/g, '\\\\').replace(/'/g, "\\'")
        .replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;');
    DundasOlap.showMenu(source.innerHTML.replace(/\{axis\}/g, axis).replace(/\{series\}/g, function () { return series; }));
    if (e.preventDefault) e.preventDefault();
    return false;
};
document.addEventListener('contextmenu', function (e) {
    var map = e.target && e.target.tagName == 'AREA' ? e.target.parentNode : null;
    if (map && /ImageMap$/.test(map.id)) $Chart.contextMenu(e, map.id.substring(0, map.id.length - 8));
}, false);

// Zoom and scroll of the category axis. The zoom bar under the image (<chart>_Zoom) holds the area key, the plot's left
// and right pixels, the view's scroll offset and a category's width in pixels, and the posted zoom fields (the area's
// key=value pairs, in the input named with the area key, and the zoom state). A drag across the image zooms into the
// categories dragged over; the arrows scroll the zoomed view by a category; Reset posts no zoom state. Each sends the zoom command.
var ChartZoom = {
    bar: function (chartId) { return document.getElementById(chartId + '_Zoom'); },
    set: function (chartId, values) {
        var bar = ChartZoom.bar(chartId), area = bar.getAttribute('area'), inputs = bar.getElementsByTagName('input');
        for (var i = 0; i < inputs.length; i++) {
            var input = inputs[i], pairs = {}, text = '';
            if (!values) { input.value = ''; continue; }
            if (input.name.indexOf(area) < 0) continue;
            input.value.replace(/([^=&]+)=([^&]*)/g, function (m, k, v) { pairs[k] = v; });
            for (var k in values) pairs[k] = values[k];
            for (var k in pairs) text += k + '=' + pairs[k] + '&';
            input.value = text;
        }
        return area;
    },
    send: function (chartId, values) { ChartCB.Command(chartId, 'ChartCmdzoom', ChartZoom.set(chartId, values)); },
    // a chart drawn again posts the scroll position it shows (the zoom fields come back holding the full range there)
    sync: function (chartId) {
        var bar = ChartZoom.bar(chartId);
        if (bar && / value="[^"]*position-px-h=/.test(bar.innerHTML)) ChartZoom.set(chartId, { 'position-px-h': bar.getAttribute('scroll') });
    },
    scroll: function (chartId, by) {
        var bar = ChartZoom.bar(chartId);
        if (!by) return ChartZoom.send(chartId, null);
        var offset = Math.max(0, parseInt(bar.getAttribute('scroll'), 10) + by * parseInt(bar.getAttribute('step'), 10));
        ChartZoom.send(chartId, { 'position-px-h': offset, 'sel-start-px-h': -1, 'sel-end-px-h': -1 });
    },
    chartOf: function (t) {
        var id = !t ? '' : t.tagName == 'AREA' ? t.parentNode.id.replace(/ImageMap$/, '') : t.tagName == 'IMG' ? t.id : '';
        return id && ChartZoom.bar(id) ? id : null;
    }
};
document.addEventListener('mousedown', function (e) {
    var id = ChartZoom.chartOf(e.target);
    ChartZoom.start = id && e.button == 0 ? { id: id, x: e.clientX } : null;
    if (ChartZoom.start) e.preventDefault();
}, false);
document.addEventListener('mouseup', function (e) {
    var s = ChartZoom.start;
    ChartZoom.start = null;
    if (!s || Math.abs(e.clientX - s.x) < 5) return;
    var bar = ChartZoom.bar(s.id), left = document.getElementById(s.id).getBoundingClientRect().left,
        lo = parseInt(bar.getAttribute('plotleft'), 10), hi = parseInt(bar.getAttribute('plotright'), 10),
        scroll = parseInt(bar.getAttribute('scroll'), 10);
    function px(x) { return scroll + Math.min(hi, Math.max(lo, x - left)) - lo; }
    ChartZoom.send(s.id, { 'sel-start-px-h': px(s.x), 'sel-end-px-h': px(e.clientX), 'position-px-h': -1 });
}, false);
