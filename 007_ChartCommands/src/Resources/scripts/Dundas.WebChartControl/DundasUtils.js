// Client utilities of the chart and the dimension browser.
// _dpath is set by the page's loader line to the folder this script was loaded from.
var DundasUtils = window.DundasUtils || {};

DundasUtils.path = typeof _dpath == 'string' ? _dpath : '';

// Drag and drop between the dimension browser and the axis builders, through the manager:
// 'drop@B:<value>!>><position>' for a tree item, 'drop@X:<axis>,<index>!>><position>' for a dimension button;
// a button dropped on the tree is removed. The axis builders and the tree announce themselves as sources
// and targets (unique id, client id, manager unique id, handlers).
var Dundas = window.Dundas || {};
Dundas.olap = Dundas.olap || {};
var DundasDrag = window.DundasDrag || {};
DundasDrag.sources = {};
DundasDrag.targets = {};
DundasDrag.refresh = 'AxisBuilder,OlapChart,OlapGrid,OlapPager,CubeDimensionBrowser';

DundasDrag.callback = function (managerID, targetUniqueID, action) {
    WebForm_DoCallback(managerID, ScriptArguments, UpdateClientData, '->' + targetUniqueID + '||' + DundasDrag.refresh + '->' + action + '->->', null, true);
};

DundasDrag.addSource = function (uniqueID, clientID, managerID, start) {
    DundasDrag.sources[clientID] = { uniqueID: uniqueID, managerID: managerID, start: start };
};

// Mouse down inside a source (found by id, as a callback may draw the source again) starts its drag.
document.addEventListener('mousedown', function (event) {
    for (var element = event.target; element; element = element.parentNode) {
        var source = element.id && DundasDrag.sources[element.id];
        if (source && source.start) { source.start(event, element.id); return; }
    }
}, false);

DundasDrag.addTarget = function (uniqueID, clientID, managerID, canAccept, drop) {
    DundasDrag.targets[clientID] = { uniqueID: uniqueID, clientID: clientID, managerID: managerID, canAccept: canAccept, drop: drop };
};

// Mouse down on a dimension button of an axis builder.
DundasDrag.AXBStartDrag = function (event, clientID) {
    var element = event.target;
    while (element && element.id != clientID && !/_\d+$/.test(element.id || '')) element = element.parentNode;
    if (!element || element.id == clientID) return;
    var axis = document.getElementById(clientID);
    DundasDrag.begin(event, clientID, { kind: 'button', index: parseInt(element.id.substring(element.id.lastIndexOf('_') + 1), 10),
        axis: axis.getAttribute('axtype'), text: element.textContent.replace(/\s+/g, ' ').trim(), button: element });
};

DundasDrag.AXBCanAccept = function (drag) { return drag.kind == 'tree' || drag.kind == 'button'; };

DundasDrag.AXBDrop = function (drag, target, position) {
    var action = drag.kind == 'tree' ? 'drop@B:' + drag.value : 'drop@X:' + drag.axis + ',' + drag.index;
    DundasDrag.callback(target.managerID, target.uniqueID, action + '!>>' + position);
};

DundasDrag.AXMouseOut = function (event, element) { DundasDrag.markForDrop(null, -1); };

// Highlights the gap (separator cell <axis>_C<n>) a drop would go to; an axis builder drawn again calls it
// with its id alone.
DundasDrag.markForDrop = function (axisID, position) {
    if (axisID && position == null) return;
    if (DundasDrag.marked) { DundasDrag.marked.style.opacity = '0.25'; DundasDrag.marked.style.background = ''; }
    DundasDrag.marked = axisID ? document.getElementById(axisID + '_C' + position) : null;
    if (DundasDrag.marked) { DundasDrag.marked.style.opacity = '1'; DundasDrag.marked.style.background = '#3060c0'; }
};

DundasDrag.begin = function (event, sourceID, drag) {
    if (event.button != 0) return;
    var source = DundasDrag.sources[sourceID] || (window.DundasTree && DundasTree.trees[sourceID]) || {};
    drag.sourceID = sourceID;
    drag.sourceUniqueID = source.uniqueID;
    drag.managerID = source.managerID;
    drag.x = event.clientX;
    drag.y = event.clientY;
    DundasDrag.current = drag;
    event.preventDefault();
};

// The target under the point and the gap a drop there goes to: the nearest separator along the axis.
DundasDrag.hit = function (x, y) {
    var element = document.elementFromPoint(x, y);
    while (element && !(element.id && DundasDrag.targets[element.id])) element = element.parentNode;
    if (!element) return null;
    var target = DundasDrag.targets[element.id], vertical = element.getAttribute('vertical') == 'true';
    var best = 0, distance = Infinity;
    for (var n = 0; ; n++) {
        var gap = document.getElementById(element.id + '_C' + n);
        if (!gap) break;
        var r = gap.getBoundingClientRect(), d = vertical ? Math.abs(y - (r.top + r.bottom) / 2) : Math.abs(x - (r.left + r.right) / 2);
        if (d < distance) { distance = d; best = n; }
    }
    return { target: target, position: best };
};

document.addEventListener('mousemove', function (event) {
    var drag = DundasDrag.current;
    if (!drag) return;
    if (!drag.ghost) {
        if (Math.abs(event.clientX - drag.x) + Math.abs(event.clientY - drag.y) < 5) return;
        drag.ghost = document.createElement('div');
        drag.ghost.style.cssText = 'position:fixed;z-index:2000;pointer-events:none;padding:2px 6px;font:8pt Tahoma;background:#fff;border:1px solid #3060c0;opacity:0.85';
        drag.ghost.appendChild(document.createTextNode(drag.text || drag.value || ''));
        document.body.appendChild(drag.ghost);
    }
    drag.ghost.style.left = (event.clientX + 12) + 'px';
    drag.ghost.style.top = (event.clientY + 8) + 'px';
    var hit = DundasDrag.hit(event.clientX, event.clientY);
    if (hit && hit.target.canAccept(drag)) DundasDrag.markForDrop(hit.target.clientID, hit.position);
    else DundasDrag.markForDrop(null, -1);
}, false);

document.addEventListener('mouseup', function (event) {
    var drag = DundasDrag.current;
    DundasDrag.current = null;
    if (!drag || !drag.ghost) return;
    DundasDrag.dropped = true;
    setTimeout(function () { DundasDrag.dropped = false; }, 0);
    drag.ghost.parentNode.removeChild(drag.ghost);
    DundasDrag.markForDrop(null, -1);
    var hit = DundasDrag.hit(event.clientX, event.clientY);
    if (hit && hit.target.canAccept(drag)) hit.target.drop(drag, hit.target, hit.position);
}, false);

// A click (no drag) on a dimension button, other than on its properties part, asks its axis builder for the button's menu.
document.addEventListener('click', function (event) {
    var element = DundasDrag.dropped ? null : event.target;
    for (var e = element; e; e = e.parentNode) if (/PropsButton/.test(e.getAttribute && e.getAttribute('onclick') || '')) return;
    while (element && !(element.id && /_\d+$/.test(element.id) && DundasDrag.sources[element.id.substring(0, element.id.lastIndexOf('_'))])) element = element.parentNode;
    if (!element) return;
    var axisID = element.id.substring(0, element.id.lastIndexOf('_')), source = DundasDrag.sources[axisID];
    DundasDrag.callback(source.managerID, source.uniqueID, 'popup/' + element.id.substring(axisID.length + 1));
}, false);

// Hover of the dimension buttons.
if (!window.cellMouseOver) window.cellMouseOver = function (cellClass, fontClass, element) { element.style.filter = 'brightness(0.93)'; };
if (!window.cellMouseOut) window.cellMouseOut = function (cellClass, fontClass, element) { element.style.filter = ''; };

// The pager of an axis builder: page links for the window [page, page + pagerPageSize), arrows to the previous
// and next page; a page is asked for with '<page>;<window start>'.
function $OlapPager() { }

$OlapPager.prototype.init = function () {
    var id = null;
    for (var key in Dundas.olap) if (Dundas.olap[key] === this) id = key;
    if (id == null) return;
    var self = this, element = document.getElementById(id);
    this.id = id;
    window['pagePrev' + id] = function () { self.go(self.currentPageNumber - 1); };
    window['pageNext' + id] = function () { self.go(self.currentPageNumber + 1); };
    if (!element) return;
    element.style.width = '';
    element.parentNode.style.width = '';
    var prev = document.getElementById(id + '_imgPrev'), next = document.getElementById(id + '_imgNext');
    var hasPrev = this.currentPageNumber > 0, hasNext = this.currentPageNumber < this.currentNumberOfPages - 1;
    if (prev) { prev.src = hasPrev ? this.pagerPreviousImageUrl : this.pagerDisabledPreviousImageUrl; prev.onclick = hasPrev ? window['pagePrev' + id] : null; prev.style.cursor = hasPrev ? 'pointer' : ''; prev.title = 'Previous page'; }
    if (next) { next.src = hasNext ? this.pagerNextImageUrl : this.pagerDisabledNextImageUrl; next.onclick = hasNext ? window['pageNext' + id] : null; next.style.cursor = hasNext ? 'pointer' : ''; next.title = 'Next page'; }
    var cell = prev ? prev.parentNode.parentNode : null;
    if (!cell) return;
    var old = cell.parentNode.querySelectorAll('td.pgrlink');
    for (var i = 0; i < old.length; i++) old[i].parentNode.removeChild(old[i]);
    var start = this.page || 0, end = Math.min(start + this.pagerPageSize, this.currentNumberOfPages), after = cell;
    for (var n = start; n < end; n++) {
        var td = document.createElement('td');
        td.className = 'pgrlink';
        td.style.padding = '0 2px';
        if (n == this.currentPageNumber) {
            td.innerHTML = '<b>' + (n + 1) + '</b>';
        } else {
            var a = document.createElement('a');
            a.href = '#';
            a.appendChild(document.createTextNode(String(n + 1)));
            a.onclick = (function (page) { return function () { self.go(page); return false; }; })(n);
            td.appendChild(a);
        }
        after.parentNode.insertBefore(td, after.nextSibling);
        after = td;
    }
};

$OlapPager.prototype.go = function (page) {
    if (page < 0 || page >= this.currentNumberOfPages || page == this.currentPageNumber) return;
    var size = this.pagerPageSize > 0 ? this.pagerPageSize : 1;
    this.hasNavigation(page + ';' + Math.floor(page / size) * size);
};

// Hover look of the toolbar buttons.
var ChartToolbar = window.ChartToolbar || {};
ChartToolbar.tbOver = function (button) { button.style.backgroundColor = '#d8e0ec'; };
ChartToolbar.tbOut = function (button) { button.style.backgroundColor = ''; };
// The copy command's answer: the chart as the html of its stored image, put on the clipboard.
ChartToolbar.copyClpBoard = function (html) {
    var holder = document.createElement('div');
    holder.style.cssText = 'position:absolute;left:-10000px;top:0';
    holder.innerHTML = html;
    document.body.appendChild(holder);
    var range = document.createRange(), selection = window.getSelection();
    range.selectNodeContents(holder);
    selection.removeAllRanges();
    selection.addRange(range);
    try { document.execCommand('copy'); } catch (e) { }
    selection.removeAllRanges();
    document.body.removeChild(holder);
};
var Dundas_PP = window.Dundas_PP || {};
Dundas_PP.btnOver = function (button, over) { button.style.backgroundColor = over ? '#d8e0ec' : ''; };
