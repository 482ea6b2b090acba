// Client side of the grid header's context menu (<gridClientID>ShowMenu); the grid's own script is olapgrid.js.
