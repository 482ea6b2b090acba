// Client side of the tree views (the dimension browser's tree); dragging is DundasDrag's (DundasUtils.js).
//  * A tree node is a table row [indent][expander][value label, icon][caption span]; its children follow in a div.
//    The value label (node value and check state) is read here and hidden.
//  * An expander of a node filled on demand calls <treeUniqueID>_HandleClick('e<path>$<text>$<state>', ...);
//    the tree's own callback is asked for 'p;<path>;<value>$<state>' and answers 'out[list]:$<scripts>#$<html>'.
//  * A pager node of a long member list calls it with 'e<parent path>$<parent text>$<state>$<page>$<direction>';
//    the callback is asked for 's;<parent path>;<parent value>;<page>$<state>' and the page replaces the parent's children.
var Dundas = window.Dundas || {};
Dundas.olap = Dundas.olap || {};
Dundas.Olap = Dundas.Olap || {};

var DundasTree = window.DundasTree || {};
DundasTree.trees = {};

DundasTree.prepare = function (clientID, uniqueID) {
    var div = document.getElementById(clientID);
    if (!div) return;
    var tree = DundasTree.trees[clientID] || (DundasTree.trees[clientID] = { clientID: clientID });
    if (uniqueID) tree.uniqueID = uniqueID;
    if (!tree.uniqueID) tree.uniqueID = clientID;
    window[tree.uniqueID + '_HandleClick'] = function (arg) { DundasTree.handleClick(clientID, arg); };
    if (!document.getElementById(clientID + '_clicked')) {
        var clicked = document.createElement('input');
        clicked.type = 'hidden';
        clicked.id = clicked.name = clientID + '_clicked';
        div.appendChild(clicked);
    }
    var divs = div.getElementsByTagName('div');
    for (var d = 0; d < divs.length; d++) if (divs[d].style.visibility == 'hidden') divs[d].style.display = 'none';
    var spans = div.getElementsByTagName('span');
    for (var i = 0; i < spans.length; i++) {
        var s = spans[i];
        if (s.style.textDecoration == 'underline' && /\u00a0\(\w\)$/.test(s.textContent)) {
            var row = DundasTree.rowOf(s);
            if (row) row.olapValue = s.textContent.replace(/\u00a0\(\w\)$/, '').replace(/\u00a0/g, ' ');
            s.style.display = 'none';
        }
    }
};

// The table that holds a node's row.
DundasTree.rowOf = function (element) {
    while (element && element.tagName != 'TABLE') element = element.parentNode;
    return element;
};

// The node value of a row: its label, else the path in its expander, else its caption.
DundasTree.valueOf = function (row) {
    if (row.olapValue) return row.olapValue;
    var imgs = row.getElementsByTagName('img');
    for (var i = 0; i < imgs.length; i++) {
        var m = /_HandleClick\('e([^$]*)\$/.exec(imgs[i].getAttribute('onclick') || '');
        if (m) return m[1].substring(m[1].lastIndexOf('/') + 1).replace(/\\(.)/g, '$1');
    }
    var caption = DundasTree.captionOf(row);
    return caption ? caption.getAttribute('title') : '';
};

DundasTree.captionOf = function (row) {
    var spans = row.getElementsByTagName('span');
    for (var i = 0; i < spans.length; i++) if (/^(on|off)/.test(spans[i].className)) return spans[i];
    return null;
};

// The '/'-joined values from the root node down to the row.
DundasTree.pathOf = function (row) {
    var parts = [DundasTree.valueOf(row)];
    var div = row.parentNode;
    while (div && div.tagName == 'DIV' && !DundasTree.trees[div.id]) {
        var parent = div.previousSibling;
        while (parent && parent.tagName != 'TABLE') parent = parent.previousSibling;
        if (!parent) break;
        parts.unshift(DundasTree.valueOf(parent));
        div = parent.parentNode;
    }
    return parts.join('/');
};

DundasTree.field = function (clientID, name) {
    return document.getElementById(clientID + '_' + name);
};

DundasTree.handleClick = function (clientID, arg) {
    var tree = DundasTree.trees[clientID], parts = arg.substring(1).split('$');
    var path = parts[0], value = path.substring(path.lastIndexOf('/') + 1), request;
    if (arg.charAt(0) == 'v') request = 's;' + path + ';' + value + ';' + parts[3] + '$' + parts[2];
    else if (parts.length > 4) request = 's;' + path + ';' + value + ';' + parts[3] + '$' + parts[2];
    else request = 'p;' + path + ';' + value + '$' + parts[2];
    var img = window.event && window.event.target;
    var row = img ? DundasTree.rowOf(img) : null;
    // a pager node asks for another page of its parent's children, which replaces the page shown
    if (row && request.charAt(0) == 's') {
        img = null;
        row = row.parentNode.previousSibling;
        while (row && row.tagName != 'TABLE') row = row.previousSibling;
    }
    WebForm_DoCallback(tree.uniqueID, request, function (result) { DundasTree.populated(clientID, row, img, result); },
        null, function (message) { DundasOlap.callbackError(message); }, true);
};

// Puts the children sent by the tree callback below the row and runs the scripts of the answer.
DundasTree.populated = function (clientID, row, img, result) {
    var info = window[clientID + '_Info'] || {};
    var m = /^(outlist|out):\$([\s\S]*?)#\$([\s\S]*)$/.exec(result || '');
    if (!m || !row) return;
    var holder = document.createElement('div');
    holder.innerHTML = m[3];
    var children = holder;
    if (m[1] == 'out' && holder.childNodes.length == 1 && holder.firstChild.tagName == 'DIV') children = holder.firstChild;
    children.style.visibility = 'visible';
    var next = row.nextSibling;
    while (next && next.nodeType != 1) next = next.nextSibling;
    if (next && next.tagName == 'DIV') next.parentNode.removeChild(next);
    row.parentNode.insertBefore(children, row.nextSibling);
    if (img) {
        row.olapValue = DundasTree.valueOf(row);
        img.removeAttribute('onclick');
        if (info.expanded) img.src = info.expanded;
    }
    DundasTree.prepare(clientID);
    if (/\S/.test(m[2])) DundasOlap.runScript(m[2]);
};

// Mouse down in the tree: an expander shows or hides the children, a caption selects the node and starts a drag.
DundasTree.click = function (event, div, info, selectMode) {
    var target = event.target;
    if (!DundasTree.trees[div.id]) DundasTree.prepare(div.id);
    var row = DundasTree.rowOf(target);
    if (!row || row === div) return;
    if (target.tagName == 'IMG' && target.parentNode == row.rows[0].cells[row.rows[0].cells.length - 3]) {
        if (target.getAttribute('onclick')) return;
        var next = row.nextSibling;
        while (next && next.nodeType != 1) next = next.nextSibling;
        if (next && next.tagName == 'DIV') {
            var show = next.style.visibility == 'hidden' || next.style.display == 'none';
            next.style.visibility = show ? 'visible' : 'hidden';
            next.style.display = show ? '' : 'none';
            if (info) target.src = show ? info.expanded : info.colapsed;
        }
        return;
    }
    var caption = DundasTree.captionOf(row);
    if (!caption) return;
    var old = div.selectedCaption;
    if (old) old.className = old.className.replace(/^on/, 'off');
    caption.className = caption.className.replace(/^off/, 'on');
    div.selectedCaption = caption;
    var selected = DundasTree.field(div.id, 'SelectedNode');
    if (selected) selected.value = DundasTree.pathOf(row);
    DundasDrag.begin(event, div.id, { kind: 'tree', value: DundasTree.valueOf(row), text: caption.getAttribute('title') });
};

DundasTree.scroll = function (event, div) {
    var field = DundasTree.field(div.id, 'ScrollTo');
    if (field) field.value = div.scrollLeft + ';' + div.scrollTop;
};

DundasTree.fixScroll = function (clientID, left, top) {
    DundasTree.prepare(clientID);
    var div = document.getElementById(clientID);
    if (div) { div.style.display = ''; div.scrollLeft = left; div.scrollTop = top; }
};

// The OLAP client hides its browser tree until it is fitted into its panel.
DundasTree.alignCubeBrowser = function (clientID) {
    var div = document.getElementById(clientID + 'CubeBrowser_Tree');
    if (!div) return;
    div.style.display = '';
    var cell = div.parentNode;
    var height = Math.max(cell.clientHeight, 200);
    div.style.height = height + 'px';
};

window.DimensionBrowserAddDragSource = function (uniqueID, clientID, managerID) {
    DundasTree.prepare(clientID, uniqueID);
    DundasTree.trees[clientID].managerID = managerID;
};

window.DimensionBrowserAddDropTarget = function (uniqueID, clientID, managerID) {
    DundasDrag.addTarget(uniqueID, clientID, managerID, function (drag) { return drag.kind == 'button'; }, function (drag) {
        DundasDrag.callback(drag.managerID, drag.sourceUniqueID, 'ax/rd;' + drag.index);
    });
};

// Called after a manager callback rendered the browser again.
Dundas.Olap.DimensionBrowserClientTreeConstructCallback = function (clientID) {
    DundasTree.prepare(clientID + '_Tree');
};

