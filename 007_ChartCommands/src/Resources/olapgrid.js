// Client side of the OLAP grid.
// The grid's page script makes window.<gridClientID> a function that sends an action to the grid through
// the manager's callback (GetData when none is given); the manager answers with the grid rendered anew when
// it changed. The grid's start-up script calls <gridClientID>.InitControl(rowPadding, columnPadding, visible,
// wordWrap), and documentForward() calls <gridClientID>.callback().
var DundasOlap = window.DundasOlap || {};

Function.prototype.InitControl = function (rowPadding, columnPadding, visible, wordWrap) {
    this.rowPadding = rowPadding;
    this.columnPadding = columnPadding;
    this.visible = visible == 'true';
    this.wordWrap = wordWrap == 'true';
    this.callback = this;
    var element = document.getElementById(this.gridId);
    if (element) {
        // the grid is rendered hidden; shown, it scrolls its table when the page gives it a size
        element.style.visibility = this.visible ? 'visible' : 'hidden';
        element.style.overflow = 'auto';
        element.style.whiteSpace = this.wordWrap ? '' : 'nowrap';
    }
};

// The +/- image of a header cell: Expand_Mem drills the member down, Collapse_Mem drills it up.
function InitCollapseExpandRequest(gridId, request, member) {
    var grid = window[gridId];
    if (typeof grid == 'function') grid((request == 'Collapse_Mem' ? 'DrillUp' : 'DrillDown') + '&' + member);
}

// A member's drill-to button: puts the level, hierarchy, dimension or measure on the grid's
// columns (cc) or rows (rc).
function DrillToMember(gridId, axis, uniqueName) {
    var grid = window[gridId];
    if (typeof grid == 'function') grid('MemberClick&' + axis + '|??' + uniqueName);
}

// The copy command's answer: the grid as a plain html table, put on the clipboard.
function exportOlapGridCallbackCompleted(html) {
    DundasOlap.copiedGrid = html;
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
}

// Print and print preview are postbacks answered by a page holding the grid alone: print posts into a
// hidden frame, whose page prints itself from there; print preview opens that page in a new window.
document.addEventListener('click', function (e) {
    var link = e.target && e.target.closest ? e.target.closest('[onclick]') : null;
    var m = link ? /__doPostBack\([^,]*,\s*'[^']*\/(Print|PrintPreview)'\)/.exec(link.getAttribute('onclick')) : null;
    var form = document.forms[0];
    if (!m || !form) return;
    var target = '_blank';
    if (m[1] == 'Print') {
        target = 'DundasOlapPrintFrame';
        if (!document.getElementById(target)) {
            var frame = document.createElement('iframe');
            frame.id = frame.name = target;
            frame.style.cssText = 'position:absolute;width:0;height:0;border:0;left:-1000px';
            document.body.appendChild(frame);
        }
    }
    form.target = target;
    setTimeout(function () { form.target = ''; }, 0);
}, true);
