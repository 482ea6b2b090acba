// Client side of the tree views (the dimension browser's tree).
var DundasTree = window.DundasTree || {};

// Called after the client's panels are laid out; the browser's tree keeps its place in its frame.
DundasTree.alignCubeBrowser = function (clientId) {
};

// A sized tree is sent hidden: once the page is laid out it is shown and scrolled to the position its state names.
DundasTree.fixScroll = function (treeId, left, top) {
    var tree = document.getElementById(treeId);
    if (tree) {
        tree.style.display = '';
        tree.scrollLeft = left;
        tree.scrollTop = top;
    }
};

// A mouse press on a node marks it as the selected one.
DundasTree.click = function (event, node, info, index) {
    DundasTree.selected = node;
};

DundasTree.scroll = function (event, box) {
};
