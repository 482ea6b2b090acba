// XML helpers of the chart's dialogs: Dundas.Util.XmlDOM.Create(text) reads an XML string into a document.
var Dundas = window.Dundas || {};
Dundas.Util = Dundas.Util || {};

Dundas.Util.XmlDOM = {
    Create: function (text) {
        return new DOMParser().parseFromString(text, 'text/xml');
    }
};
