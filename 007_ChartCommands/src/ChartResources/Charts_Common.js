// Client side of the OlapManager callbacks.
// Every control's client action is written by OlapManager.GetCallbackEventReference as
//   WebForm_DoCallback('<manager>', ScriptArguments, UpdateClientData, '-><target>||<types>-><args>->->', null, true);
// ScriptArguments marks an argument that is built from that context string: the WebForm_DoCallback below
// turns it into the <controlAction> request that the manager parses, and UpdateClientData applies the
// manager's reply (<OlapControl ...>...</OlapControl> blocks joined by $$) to the page.

var DundasOlap = window.DundasOlap || {};

// The marker passed as the callback argument; it reads as empty text if it reaches the server unchanged.
var ScriptArguments = { toString: function () { return ''; } };

// Splits '-><target>||<type>|<type>-><args>->->' into target, comma-separated types and action.
DundasOlap.parseContext = function (context) {
    var text = context == null ? '' : String(context);
    if (text.substring(0, 2) == '->') text = text.substring(2);
    if (text.length >= 4 && text.substring(text.length - 4) == '->->') text = text.substring(0, text.length - 4);
    var split = text.indexOf('->');
    var head = split < 0 ? text : text.substring(0, split);
    var bar = head.indexOf('||');
    return {
        target: bar < 0 ? head : head.substring(0, bar),
        types: bar < 0 ? '' : head.substring(bar + 2).split('|').join(','),
        action: split < 0 ? '' : text.substring(split + 2)
    };
};

// An action naming a document value (the cube selector's) stands for the current value of the target's own field.
DundasOlap.resolveAction = function (target, action) {
    if (action.indexOf('document.') != 0) return action;
    var fields = document.getElementsByName(target);
    return fields.length > 0 && fields[0].value != null ? fields[0].value : '';
};

DundasOlap.buildControlAction = function (context) {
    var c = DundasOlap.parseContext(context);
    return '<controlAction><controlID>' + c.target + '</controlID><controlIDs>' + c.types +
        '</controlIDs><action>' + DundasOlap.resolveAction(c.target, c.action) + '</action></controlAction>';
};

DundasOlap.callbackError = function (message) {
    DundasOlap.showDialog('', '<div style="color:#b00000">' + String(message).replace(/&/g, '&amp;').replace(/</g, '&lt;') + '</div>');
};

// WebForm_DoCallback as the manager's script calls it. The page's own callback function is set later, either as
// a global (assigned, or declared by the platform script) or on the form, which an inline handler inside the form
// finds first; each of them is wrapped so that the marker argument becomes the <controlAction> request.
(function () {
    function wrap(platform) {
        var call = function (target, argument, callback, context, errorCallback, useAsync) {
            if (argument === ScriptArguments) { argument = DundasOlap.buildControlAction(context); DundasOlap.lastManager = target; }
            DundasOlap.refreshFormData();
            if (errorCallback == null) errorCallback = DundasOlap.callbackError;
            return platform.call(this, target, argument, callback, context, errorCallback, useAsync);
        };
        call.isOlapBridge = true;
        return call;
    }
    var platform = null;
    var bridge = wrap(function (target, argument, callback, context, errorCallback, useAsync) {
        if (platform) return platform(target, argument, callback, context, errorCallback, useAsync);
        for (var i = 0; i < document.forms.length; i++) {
            if (document.forms[i].hasOwnProperty('WebForm_DoCallback')) {
                return document.forms[i].WebForm_DoCallback(target, argument, callback, context, errorCallback, useAsync);
            }
        }
        throw new Error('The page has no callback script.');
    });
    function install() {
        var current = window.WebForm_DoCallback;
        if (typeof current == 'function' && current !== bridge) platform = current;
        Object.defineProperty(window, 'WebForm_DoCallback', {
            configurable: true,
            get: function () { return bridge; },
            set: function (value) { if (value !== bridge) platform = value; }
        });
    }
    Object.defineProperty(HTMLFormElement.prototype, 'WebForm_DoCallback', {
        configurable: true,
        get: function () { return window.WebForm_DoCallback; },
        set: function (value) {
            Object.defineProperty(this, 'WebForm_DoCallback', { value: wrap(value), writable: true, configurable: true });
        }
    });
    install();
    window.addEventListener('DOMContentLoaded', install, false);
})();

// Reads the reply into blocks { id, type, variable, content }.
DundasOlap.parseReply = function (reply) {
    var text = reply == null ? '' : String(reply), open = '<OlapControl', close = '</OlapControl>';
    var blocks = [], pos = 0;
    while ((pos = text.indexOf(open, pos)) != -1) {
        var headEnd = text.indexOf('>', pos);
        if (headEnd == -1) break;
        var next = text.indexOf(close + '$$' + open, headEnd);
        var end = next != -1 ? next : text.lastIndexOf(close);
        if (end < headEnd) end = text.length;
        var head = /^(?:\s+id=(.*?))?(?:\s+type="([^"]*)")?(?:\s+var="([^"]*)")?\s*$/.exec(text.substring(pos + open.length, headEnd)) || [];
        blocks.push({ id: head[1] || '', type: head[2] || '', variable: head[3] || '', content: text.substring(headEnd + 1, end) });
        pos = end + close.length;
    }
    return blocks;
};

DundasOlap.runScript = function (code, src) {
    var script = document.createElement('script');
    script.type = 'text/javascript';
    if (src) script.src = src; else script.text = code;
    (document.getElementsByTagName('head')[0] || document.documentElement).appendChild(script);
    if (!src) script.parentNode.removeChild(script);
};

DundasOlap.runInlineScripts = function (node) {
    var scripts = node.getElementsByTagName('script'), copy = [];
    for (var i = 0; i < scripts.length; i++) copy.push(scripts[i]);
    for (i = 0; i < copy.length; i++) {
        // a script block of another type (the grid's type="hidden" one) is not run, as the browser does not run it
        var type = copy[i].getAttribute('type');
        if (!type || /javascript/i.test(type)) DundasOlap.runScript(copy[i].text, copy[i].getAttribute('src'));
    }
};

DundasOlap.findElementById = function (root, id) {
    var all = root.getElementsByTagName('*');
    for (var i = 0; i < all.length; i++) if (all[i].id == id) return all[i];
    return null;
};

// Options of a list control from <tagData tag name isSelected> (cube selector, HTML-encoded) or
// <olapreport value caption selected/> (report list, URL-encoded) items.
DundasOlap.fillList = function (element, items) {
    var list = element.tagName == 'SELECT' ? element : element.getElementsByTagName('select')[0];
    if (!list) return;
    function decode(s) { return decodeURIComponent((s || '').replace(/\+/g, ' ')); }
    function text(s) { var t = document.createElement('textarea'); t.innerHTML = s || ''; return t.value; }
    list.options.length = 0;
    var item = /<(tagData|olapreport)\b((?:"[^"]*"|[^>"])*)>/gi, attribute = /(\w+)="([^"]*)"/g, m, a;
    while ((m = item.exec(items)) != null) {
        var values = {};
        while ((a = attribute.exec(m[2])) != null) values[a[1]] = a[2];
        var isTag = m[1].toLowerCase() == 'tagdata';
        var option = isTag ? new Option(text(values.name), text(values.tag)) : new Option(decode(values.caption), decode(values.value));
        list.options[list.options.length] = option;
        if ((isTag ? values.isSelected : values.selected) == 'true') list.selectedIndex = list.options.length - 1;
    }
};

// Puts a control's new rendering in place of the element with its client id and runs the scripts it carries.
DundasOlap.updateControl = function (id, html) {
    var element = document.getElementById(id);
    if (!element) {
        // a control that renders only its child (the dimension browser its tree) is found by that child's id
        var probe = document.createElement('div');
        probe.innerHTML = html;
        var root = probe.firstElementChild;
        // a menu sent again finds its last copy, hidden in the menu box: it is shown again, not updated there
        if (!root || !root.id || !document.getElementById(root.id) || document.getElementById(root.id).closest('#DundasOlapMenu')) {
            if (/^\s*<table/i.test(html)) DundasOlap.showMenu(html);
            return;
        }
        id = root.id;
        element = document.getElementById(id);
    }
    if (/^\s*<(tagData|olapreport)\b/i.test(html)) {
        DundasOlap.fillList(element, html);
        return;
    }
    var holder = document.createElement('div');
    holder.innerHTML = html;
    var fresh = DundasOlap.findElementById(holder, id);
    if (fresh) {
        element.parentNode.replaceChild(fresh, element);
        // elements rendered beside it (the chart's image map) replace their old copies too
        var siblings = holder.querySelectorAll('[id]');
        for (var k = 0; k < siblings.length; k++) {
            var old = document.getElementById(siblings[k].id);
            if (old && old !== siblings[k] && !siblings[k].contains(old)) old.parentNode.replaceChild(siblings[k], old);
        }
        // style blocks rendered beside it (the grid's cell styles) go with it, in place of those rendered beside it before
        var styles = holder.getElementsByTagName('style');
        while (styles.length && fresh.nextElementSibling && fresh.nextElementSibling.tagName == 'STYLE') fresh.parentNode.removeChild(fresh.nextElementSibling);
        while (styles.length) fresh.appendChild(styles[0]);
        DundasOlap.runInlineScripts(fresh);
        DundasOlap.runInlineScripts(holder);
    } else {
        element.innerHTML = html;
        DundasOlap.runInlineScripts(element);
    }
};

// A floating box for the dialogs the manager sends (id=dialogText|<caption>) and for callback errors.
DundasOlap.showDialog = function (caption, html) {
    var box = document.getElementById('DundasOlapDialog');
    if (!box) {
        box = document.createElement('div');
        box.id = 'DundasOlapDialog';
        box.style.cssText = 'position:absolute;left:80px;top:60px;z-index:1000;background:#fff;border:1px solid #808080;padding:4px;min-width:200px';
        (document.forms[0] || document.body).appendChild(box);
    }
    box.innerHTML = '<div style="background:#d8e0ec;padding:2px 4px"><span></span>' +
        '<a href="#" style="float:right" onclick="DundasOlap.closeDialog();return false;">x</a></div><div></div>';
    box.firstChild.firstChild.appendChild(document.createTextNode(caption));
    box.lastChild.innerHTML = html;
    box.style.display = '';
    DundasOlap.runInlineScripts(box.lastChild);
};

DundasOlap.closeDialog = function () {
    var box = document.getElementById('DundasOlapDialog');
    // its fields go with it: posted again, they would have the manager build the closed dialog on each later request
    if (box) { box.style.display = 'none'; box.innerHTML = ''; }
};

// The callback's result: control renderings by client id (toolbar and tab panels alike), a status message,
// a dialog, and scripts (var="controlContent", var="clientManager") run after the controls are in place.
function UpdateClientData(result, context) {
    var blocks = DundasOlap.parseReply(result), scripts = [];
    for (var i = 0; i < blocks.length; i++) {
        var b = blocks[i];
        if (b.variable) {
            scripts.push(b.content);
        } else if (b.id.indexOf('ds_popup') == 0) {
            Dundas_PP.show(b.id, b.content);
        } else if (b.id.indexOf('dialogText|') == 0) {
            DundasOlap.showDialog(b.id.substring(11), b.content);
        } else if (b.type == 'statusMessage') {
            var status = document.getElementById(b.id);
            if (status) status.innerHTML = b.content;
        } else {
            DundasOlap.updateControl(b.id, b.content);
        }
    }
    for (i = 0; i < scripts.length; i++) {
        if (/\S/.test(scripts[i])) DundasOlap.runScript(scripts[i]);
    }
}

// The platform script collects the form's fields once, when the page loads; the fields of a dialog shown
// since then, and values changed since then, are posted only if they are collected again before each call.
// A postback answered with a file (a saved chart) leaves the page, and the event it set, in place: a call posts no event.
DundasOlap.refreshFormData = function () {
    if (typeof window.WebForm_InitCallback == 'function' && typeof window.__theFormPostData == 'string') {
        var form = window.theForm || document.forms[0];
        if (form && form.__EVENTTARGET) form.__EVENTTARGET.value = '';
        if (form && form.__EVENTARGUMENT) form.__EVENTARGUMENT.value = '';
        window.__theFormPostData = '';
        window.__theFormPostCollection = [];
        window.WebForm_InitCallback();
    }
};

// The dialog the manager's close script reaches: DundasChart.topDialog().close().
var DundasChart = window.DundasChart || {};
DundasChart.topDialog = function () {
    return { close: DundasOlap.closeDialog };
};

// Dialog helpers: a check box switches the fields of its groups (ids separated by commas) on and off, but the
// fields whose ids it lists.
var Dundas_PP = window.Dundas_PP || {};
Dundas_PP.disableElm = function (ids, disabled, except) {
    var groups = String(ids).split(','), keep = ',' + (except || '') + ',';
    for (var g = 0; g < groups.length; g++) {
        var group = document.getElementById(groups[g]);
        if (!group) continue;
        var fields = group.querySelectorAll('input, select, textarea');
        for (var i = 0; i < fields.length; i++) if (keep.indexOf(',' + fields[i].id + ',') < 0) fields[i].disabled = disabled;
    }
};

// A field whose value the dialog refused: marked, with the reason beside it, and focused.
DundasOlap.refuseField = function (id, message) {
    var field = document.getElementById(id);
    if (!field) return;
    var note = document.getElementById(id + '_refused');
    if (!note) {
        note = document.createElement('span');
        note.id = id + '_refused';
        note.style.color = '#b00000';
        field.parentNode.insertBefore(note, field.nextSibling);
    }
    note.textContent = ' ' + message;
    field.style.borderColor = '#b00000';
    field.focus();
};

// Popup menus sent by the controls (a table that is not in the page) open where the mouse was last pressed
// and close on the next click.
DundasOlap.lastMouse = { x: 0, y: 0 };
document.addEventListener('mousedown', function (e) {
    DundasOlap.lastMouse = { x: e.pageX, y: e.pageY };
}, true);
document.addEventListener('click', function (e) {
    var menu = document.getElementById('DundasOlapMenu');
    if (menu && menu.style.display != 'none' && menu.getAttribute('data-opened') != 'now') menu.style.display = 'none';
    if (menu) menu.removeAttribute('data-opened');
}, false);

DundasOlap.showMenu = function (html) {
    var menu = document.getElementById('DundasOlapMenu');
    if (!menu) {
        menu = document.createElement('div');
        menu.id = 'DundasOlapMenu';
        menu.style.cssText = 'position:absolute;z-index:1100';
        (document.forms[0] || document.body).appendChild(menu);
    }
    menu.innerHTML = html;
    menu.style.left = DundasOlap.lastMouse.x + 'px';
    menu.style.top = DundasOlap.lastMouse.y + 'px';
    menu.style.display = '';
    DundasOlap.runInlineScripts(menu);
};

// Hover look of the menu items.
var ChartToolbar = window.ChartToolbar || {};
ChartToolbar.tbOverMnu = function (cell) { cell.style.backgroundColor = '#d8e0ec'; };
ChartToolbar.tbOutMnu = function (cell) { cell.style.backgroundColor = ''; };

// The framed pages (the axis menu, the sort and filter page, the rename prompt) run in a frame of the page
// they serve and reach it through these functions; their address carries the manager (mng), the target
// control (tg) and the session key (key).
DundasOlap.query = function (name) {
    var match = new RegExp('[?&]' + name + '=([^&]*)').exec(window.location.search);
    return match ? decodeURIComponent(match[1].replace(/\+/g, ' ')) : '';
};

DundasOlap.host = function () {
    return window.parent !== window && window.parent.DundasOlap ? window.parent : null;
};

// In the served page: hides the frame of the given window; a frame closed with OK has changed the report,
// so the manager's controls are drawn again.
DundasOlap.closeFrame = function (frameWindow, ok, manager) {
    var frames = document.getElementsByTagName('iframe');
    for (var i = 0; i < frames.length; i++) {
        if (frames[i].contentWindow === frameWindow) frames[i].style.display = 'none';
    }
    if (ok && manager) DundasOlap.managerCallback(manager, manager, '', 'olap/schema');
};

// A manager callback with the given target control, control types to draw again and action, as the controls' own scripts make them.
DundasOlap.managerCallback = function (manager, target, types, action) {
    WebForm_DoCallback(manager, ScriptArguments, UpdateClientData, '->' + target + '||' + types + '->' + action + '->->', null, true);
};

function close_frame(ok) {
    var host = DundasOlap.host();
    if (host) host.DundasOlap.closeFrame(window, ok, DundasOlap.query('mng'));
}

// The filter page closes with OK this way.
function close_frameOK() {
    close_frame(true);
}

function closeDlg(ok) {
    close_frame(ok);
}

// A menu command for the served page: "[<control>:<types>[!<action>!]]" is a callback of the manager named
// by target; another command is posted back to target; an empty one only closes the menu.
function parentPostBack(target, argument) {
    var host = DundasOlap.host() || window, call = /^\[(.*?):(.*?)\[!(.*)!\]\]$/.exec(argument || '');
    if (call) host.DundasOlap.managerCallback(target, call[1], call[2], call[3]);
    else if (argument) host.__doPostBack(target, argument);
    close_frame(false);
}

// The menu's sort and filter command opens the filter page in the menu's frame.
function showFilterDlg(axis) {
    window.location.href = window.location.pathname.replace(/[^\/]*$/, 'FilterDlg.aspx') + '?axtype=' + encodeURIComponent(axis) +
        '&key=' + encodeURIComponent(DundasOlap.query('key')) + '&mng=' + encodeURIComponent(DundasOlap.query('mng'));
}

// The menu's add dimension command asks the target axis builder for its add dimension dialog.
function showDimBrDlg(axis, index) {
    var host = DundasOlap.host();
    if (host) host.DundasOlap.managerCallback(DundasOlap.query('mng'), DundasOlap.query('tg'), '', 'ax/and;' + index);
    close_frame(false);
}
