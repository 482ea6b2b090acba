// Client utilities of the chart and the dimension browser.
// _dpath is set by the page's loader line to the folder this script was loaded from.
var DundasUtils = window.DundasUtils || {};

DundasUtils.path = typeof _dpath == 'string' ? _dpath : '';
