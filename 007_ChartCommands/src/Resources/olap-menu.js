// Client side of the OLAP grid.
// The grid's page script makes window.<gridClientID> the function that asks the manager for the grid's data;
// the grid's start-up script then calls <gridClientID>.InitControl(rowPadding, columnPadding, visible, wordWrap),
// and documentForward() calls <gridClientID>.callback().
Function.prototype.InitControl = function (rowPadding, columnPadding, visible, wordWrap) {
    this.rowPadding = rowPadding;
    this.columnPadding = columnPadding;
    this.visible = visible == 'true';
    this.wordWrap = wordWrap == 'true';
    this.callback = this;
    // the grid is sent hidden; it is shown once its client is set up (the function is named after the grid's id)
    var grid = document.getElementById(this.name);
    if (grid && this.visible) grid.style.visibility = 'visible';
};
