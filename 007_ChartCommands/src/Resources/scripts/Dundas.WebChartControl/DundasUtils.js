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

// The chart's property dialog. The chart's Properties command answers with the dialog's markup under
// 'ds_popup@<caption>@@<rtl>' (and 'ds_popup_update@<container>@<caption>@@<rtl>' after an apply): its page
// buttons (cells naming their page's panel in controlid), the pages and the OK, Cancel and Apply buttons.
// OK and Apply post the dialog's fields back to the chart's command as 'Properties@__apply__@<parameters>'
// through the manager that opened it; the reply draws the chart again and, for Apply, the dialog.
Dundas_PP.dialog = null;

// Hover look of the dialog's page buttons.
window.$Chart = window.$Chart || {};
if (!$Chart.onMouseOver) $Chart.onMouseOver = function (cell, over) { cell.style.backgroundColor = over ? '#d8e0ec' : ''; };

Dundas_PP.show = function (id, html) {
    var update = id.indexOf('ds_popup_update@') == 0, parts = id.split('@');
    var state = Dundas_PP.dialog, page = null;
    if (update) {
        if (!state || state.closed) return;
        page = state.page;
    } else {
        state = Dundas_PP.dialog = { manager: DundasOlap.lastManager, closed: false };
    }
    DundasOlap.showDialog(parts[update ? 2 : 1], html);
    var box = document.getElementById('DundasOlapDialog');
    box.style.direction = parts[parts.length - 1] == '1' ? 'rtl' : '';
    var ok = box.querySelector('input[id$="_Button_Ok"]');
    var match = ok ? /ChartCB\.Control\('([^']*)'[\s\S]*?parameters\\u0027\\u003e([\s\S]*?)\\u003c\/div/.exec(ok.getAttribute('onclick') || '') : null;
    if (match) {
        state.chart = match[1];
        state.parameters = JSON.parse('"' + match[2] + '"');
    }
    var buttons = { Ok: true, Apply: false, Cancel: null };
    for (var name in buttons) {
        var button = box.querySelector('input[id$="_Button_' + name + '"]');
        if (!button) continue;
        button.onclick = (function (close) {
            return function () { if (close === null) Dundas_PP.close(); else Dundas_PP.apply(close); return false; };
        })(buttons[name]);
    }
    var tabs = box.querySelectorAll('td[controlid]');
    for (var i = 0; i < tabs.length; i++) {
        tabs[i].style.cursor = 'pointer';
        tabs[i].onclick = function () { Dundas_PP.selectPage(this.getAttribute('controlid')); };
    }
    // a font editor's button asks for the font; its value goes into its hidden field
    var fonts = box.querySelectorAll('input[type="button"][id$="Button"]');
    for (i = 0; i < fonts.length; i++) {
        var base = fonts[i].id.substring(0, fonts[i].id.length - 6);
        if (document.getElementById(base + 'Hidden')) {
            fonts[i].removeAttribute('onclick');
            fonts[i].onclick = (function (base) { return function () { Dundas_PP.fontDlg(base); return false; }; })(base);
        }
    }
    Dundas_PP.selectPage(page || (tabs.length ? tabs[0].getAttribute('controlid') : null));
};

Dundas_PP.selectPage = function (panelId) {
    var state = Dundas_PP.dialog, tabs = document.querySelectorAll('#DundasOlapDialog td[controlid]');
    for (var i = 0; i < tabs.length; i++) {
        var id = tabs[i].getAttribute('controlid'), panel = document.getElementById(id), on = id == panelId;
        if (panel) panel.style.display = on ? '' : 'none';
        tabs[i].className = on ? 'chart_propertydialog_button_selected' : 'chart_propertydialog_button_unselected';
        tabs[i].style.fontWeight = on ? 'bold' : '';
    }
    if (state) state.page = panelId;
};

// Fields posted under the names the pages read: copies of an editor's own field, or a flag set when it was changed.
Dundas_PP.fillMirrors = function () {
    var fields = document.querySelectorAll('#DundasOlapDialog input[data-from]');
    for (var i = 0; i < fields.length; i++) {
        var source = document.getElementById(fields[i].getAttribute('data-from')), flag = fields[i].getAttribute('data-flag');
        if (!source) continue;
        fields[i].value = flag == null ? source.value : (source.value != source.defaultValue ? flag : '');
    }
};

Dundas_PP.apply = function (close) {
    var state = Dundas_PP.dialog;
    if (!state || !state.chart) return;
    Dundas_PP.fillMirrors();
    DundasOlap.managerCallback(state.manager, state.chart, 'OlapChart', 'Properties@__apply__@' + (state.parameters || ''));
    if (close) Dundas_PP.close();
};

Dundas_PP.close = function () {
    if (Dundas_PP.dialog) Dundas_PP.dialog.closed = true;
    DundasOlap.closeDialog();
};

// Page helpers the pages' check boxes call: switch the fields of a group (but the listed ones) or one field.
Dundas_PP.disableContrById = function (id, disabled) {
    var field = document.getElementById(id);
    if (field) field.disabled = disabled;
};

// Colour editors (<id>Value holds "A,R,G,B", <id>Display shows it): the browser's colour chooser.
Dundas_PP.callClrDlg = function (e, chart, keyword, id) {
    var field = document.getElementById(id + 'Value');
    if (!field) return;
    var argb = (field.value || '255,0,0,0').split(','), hex = '#';
    for (var i = 1; i < 4; i++) hex += ('0' + (parseInt(argb[i], 10) || 0).toString(16)).slice(-2);
    var chooser = document.createElement('input');
    chooser.type = 'color';
    chooser.value = hex;
    chooser.style.cssText = 'position:absolute;visibility:hidden';
    chooser.onchange = chooser.oninput = function () {
        Dundas_PP.setColor(id, chooser.value);
    };
    (field.form || document.body).appendChild(chooser);
    Dundas_PP.colorChooser = chooser;
    chooser.click();
};

Dundas_PP.setColor = function (id, hex) {
    var field = document.getElementById(id + 'Value'), preview = document.getElementById(id + 'Display');
    var value = '255,' + parseInt(hex.substr(1, 2), 16) + ',' + parseInt(hex.substr(3, 2), 16) + ',' + parseInt(hex.substr(5, 2), 16);
    field.value = value;
    if (preview) { preview.style.backgroundColor = hex; preview.style.opacity = 1; preview.style.filter = ''; }
    if (field.onchange) field.onchange();
};

// Font editors (<id>Hidden holds the font as "Family, Size[, style=...]", <id>Static shows it).
Dundas_PP.fontDlg = function (id) {
    var field = document.getElementById(id + 'Hidden'), text = document.getElementById(id + 'Static');
    var font = window.prompt('Font', field.value);
    if (font == null || !/\S/.test(font)) return;
    field.value = font;
    if (text) text.textContent = font;
    if (field.onchange) field.onchange();
};

// Gradient and hatch lists of the appearance page: the second colour counts only with a gradient.
Dundas_PP.updateGC = function (e, chart, keyword, colors, lists) {
    var second = colors.split(',')[1], gradient = document.getElementById(lists.split('!')[0] + 'Value');
    var button = second ? document.getElementById(second + 'PopupBtn') : null;
    if (button && gradient) button.disabled = gradient.value == 'None';
};

// Numeric editors: window.<id>_Validator = { elementName, delimiter, max, min, decimals, increment }.
Dundas_PP.nEditValue = function (v, value) {
    if (isNaN(value)) value = 0;
    if (!isNaN(v.max) && value > v.max) value = v.max;
    if (!isNaN(v.min) && value < v.min) value = v.min;
    return parseFloat(value.toFixed(v.decimals));
};

// A changed value marks the editor's <id>ValueTag field as changed.
Dundas_PP.nEditSet = function (v, field, value) {
    var tag = document.getElementById(v.elementName + 'Tag');
    value = String(Dundas_PP.nEditValue(v, value));
    if (tag && value != field.defaultValue) tag.value = 'Y';
    field.value = value;
};

Dundas_PP.nEditInc = function (v, up) {
    var field = document.getElementById(v.elementName);
    if (field && !field.disabled) Dundas_PP.nEditSet(v, field, parseFloat(field.value) + (up ? v.increment : -v.increment));
    return false;
};

Dundas_PP.nEditCheck = function (v) {
    var field = document.getElementById(v.elementName);
    if (field) Dundas_PP.nEditSet(v, field, parseFloat(String(field.value).replace(v.delimiter, '.')));
    return true;
};

Dundas_PP.nEditKey = function (e, v) {
    var key = e.key || '';
    return key.length != 1 || /[0-9\-]/.test(key) || key == v.delimiter;
};

// Image list boxes: a table showing the chosen item, opening the list of items below it; each item holds its value
// in a hidden span. The choice goes into <id>Value and marks <id>Tag as changed.
var DundasListBox = window.DundasListBox || {};
DundasListBox.pullDown = function (e, table) {
    var list = table.nextElementSibling;
    if (!list) return;
    list.style.display = list.style.display == 'none' ? '' : 'none';
    if (e) e.stopPropagation();
};
DundasListBox.over = function (item) { item.style.backgroundColor = '#d8e0ec'; };
DundasListBox.out = function (item) { item.style.backgroundColor = ''; };
DundasListBox.click = function (item) {
    var list = item.parentNode, root = list.parentNode, spans = item.getElementsByTagName('span');
    var value = document.getElementById(root.id + 'Value'), tag = document.getElementById(root.id + 'Tag');
    if (value) value.value = spans.length ? spans[0].textContent : '';
    if (tag) tag.value = 'Y';
    var shown = root.querySelector('table .ds_list_text'), image = root.querySelector('table img'), chosen = item.querySelector('img');
    if (shown && spans.length > 1) shown.textContent = spans[1].textContent;
    if (image && chosen) image.src = chosen.src;
    list.style.display = 'none';
    if (value && value.onchange) value.onchange();
};
