// Client namespaces of the OLAP controls and the functions their start-up scripts call.

var Dundas = window.Dundas || {};
Dundas.olap = Dundas.olap || {};    // client objects of the controls, by key (the pager's $OlapPager objects)
Dundas.Olap = Dundas.Olap || {};

// ASP.NET AJAX is not required on the page: without it, Sys.Application.add_load runs its handler
// once the page has loaded.
if (typeof Sys == 'undefined') {
    var Sys = {
        Application: {
            add_load: function (handler) {
                if (document.readyState == 'complete') handler();
                else window.addEventListener('load', function () { handler(); }, false);
            }
        }
    };
}

// Drag sources and drop targets announced by the dimension browsers (tree unique id, tree client id,
// manager unique id); the drag script works from these lists.
Dundas.Olap.dragSources = Dundas.Olap.dragSources || [];
Dundas.Olap.dropTargets = Dundas.Olap.dropTargets || [];

function DimensionBrowserAddDragSource(treeUniqueId, treeClientId, managerUniqueId) {
    Dundas.Olap.dragSources.push({ uniqueId: treeUniqueId, clientId: treeClientId, managerId: managerUniqueId });
}

function DimensionBrowserAddDropTarget(treeUniqueId, treeClientId, managerUniqueId) {
    Dundas.Olap.dropTargets.push({ uniqueId: treeUniqueId, clientId: treeClientId, managerId: managerUniqueId });
}

// Called after a callback has replaced a dimension browser's tree: the new tree, sent hidden, is shown and
// the registrations of trees that are no longer in the page are dropped.
Dundas.Olap.DimensionBrowserClientTreeConstructCallback = function (browserClientId) {
    var tree = document.getElementById(browserClientId + '_Tree');
    if (tree) tree.style.display = '';
    function present(list) {
        var kept = [];
        for (var i = 0; i < list.length; i++) if (document.getElementById(list[i].clientId)) kept.push(list[i]);
        return kept;
    }
    Dundas.Olap.dragSources = present(Dundas.Olap.dragSources);
    Dundas.Olap.dropTargets = present(Dundas.Olap.dropTargets);
};

// The pager's client object: the server sets its fields, init takes the current page from them.
function $OlapPager() {
    this.page = null;
}

$OlapPager.prototype.init = function () {
    this.page = this.currentPageNumber;
};

// Hover look of the axis builders' dimension buttons.
function cellMouseOver(cellClass, fontClass, cell) {
    cell.className = cellClass;
}

function cellMouseOut(cellClass, fontClass, cell) {
    cell.className = cellClass;
}
