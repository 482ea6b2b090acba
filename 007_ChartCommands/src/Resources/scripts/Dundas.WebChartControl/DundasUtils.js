// Client utilities of the chart and the dimension browser.
// _dpath is set by the page's loader line to the folder this script was loaded from.
var DundasUtils = window.DundasUtils || {};

DundasUtils.path = typeof _dpath == 'string' ? _dpath : '';

// Drag and drop between the dimension browser and the axis builders: the axis builders announce themselves
// as sources and targets (element id, client id, manager unique id, handlers).
var DundasDrag = window.DundasDrag || {};
DundasDrag.sources = [];
DundasDrag.targets = [];
DundasDrag.addSource = function (id, clientId, managerId, startDrag) {
    DundasDrag.sources.push({ id: id, clientId: clientId, managerId: managerId, startDrag: startDrag });
};
DundasDrag.addTarget = function (id, clientId, managerId, canAccept, drop) {
    DundasDrag.targets.push({ id: id, clientId: clientId, managerId: managerId, canAccept: canAccept, drop: drop });
};
DundasDrag.AXBStartDrag = function () { return false; };
DundasDrag.AXBCanAccept = function () { return false; };
DundasDrag.AXBDrop = function () { };
DundasDrag.AXMouseOut = function (event, element) { };
// An axis builder that has been drawn again announces itself as a drop target once more.
DundasDrag.markForDrop = function (id) { DundasDrag.marked = id; };

// Hover look of the toolbar buttons.
var ChartToolbar = window.ChartToolbar || {};
ChartToolbar.tbOver = function (button) { button.style.backgroundColor = '#d8e0ec'; };
ChartToolbar.tbOut = function (button) { button.style.backgroundColor = ''; };
var Dundas_PP = window.Dundas_PP || {};
Dundas_PP.btnOver = function (button, over) { button.style.backgroundColor = over ? '#d8e0ec' : ''; };
