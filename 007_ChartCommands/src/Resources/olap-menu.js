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
};
