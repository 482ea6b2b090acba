// Client side of the OLAP grid's table renderer; the grid's own functions are in olap-menu.js.
var DundasGrid = window.DundasGrid || {};
