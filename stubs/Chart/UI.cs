// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo): plain object model and a System.Drawing renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;


namespace Dundas.Olap.WebUIControls
{
    public class ChartUI
    {
        public ChartUI() { }
        internal ChartUI(Chart chart) { Chart = chart; ChartInternal = chart; }
        public static string GetResourceString(string p0) {  return default; }
        public static string GetResourceString(string p0, object[] p1) {  return default; }
        public ToolbarAttributes Toolbar { get; set; }
        public Chart Chart { get; set; }
        internal FormulaRegistry ChartServer { get; set; }
        public static string GetSRString(string p0, object[] p1) {  return default; }
        public static string GetSRString(string p0) {  return default; }
        public void SaveState() { }
        public CommandCollection Commands { get; set; }
        public static string a(string p0) {  return default; }
        public static Chart a() {  return default; }
        public static string a(string p0, object p1) {  return default; }
        internal FormulaRegistry crl { get; set; }
        public Dundas.Olap.Manager.LocalizationManager GetLocalizationManager() {  return default; }
        public Chart GetChart() {  return default; }
        internal FormulaRegistry Formulas { get; set; }
        public ChartUISettings GetSettings() {  return default; }
        public Chart ChartInternal { get; set; }
        public string GetTranslatedValue(System.Web.UI.HtmlControls.HtmlSelect fontFamilyList, string name) {  return default; }
        public static Dundas.Olap.Manager.LocalizationManager localizationmanager { get; set; }
        public string PropertyDialogTitle { get; set; }
        public ChartImageImporter GetImageImporter() {  return default; }
        public void OnCommand(object args) { }
        internal void OnCommand(CommandMessage msg, object source, object parameters) { }
        public CommandLayoutManager LayoutManager { get; set; }
        public bool _commandingControl { get; set; }
        public ContextMenuClientEvents ContextMenuClientEvents { get; set; }
        public void RaiseContextMenuChangedEvent() { }
        public bool AjaxEnabled { get; set; }
        public void Invalidate() { }
    }

    public class ChartToolbar : WebControl
    {
        public static ChartToolbar GetToolbar(Chart chartUI) {  return default; }
        public void RenderCommandButton(HtmlTextWriter p0, Command svgCommand, object p2, string empty) { }
        public Chart Chart { get; set; }
        public static int BorderBandOffset(BorderSkinStyle skinStyle) {  return default; }
        public static ChartToolbar Create(Chart chart) {  return default; }
        public void CheckMenuButtons() { }
        public string GetDropDownCallback(object p0) {  return default; }
        public object CreateCommandStub(string name, string parameters, bool p2, Point empty) {  return default; }
        public string GetPostBackEventReference(object p0) {  return default; }
    }

    public class CommandUI
    {
        public void OnUpdateUIPartState(UpdateUIPart complete) { }
    }

    public class ChartUISettings
    {
        public void Load() { }
        public bool RightToLeft { get; set; }
    }

    public class CommandLayoutManager
    {
        public bool AutoAddCommandElements { get; set; }
    }

    public class ContextMenuClientEvents
    {
        public bool AllowEmptyContent { get; set; }
    }

    public class ChartCallbackContext
    {
        public object GetCallbackReference() {  return default; }
    }

    public class ChartImageImporter
    {
        public bool LoadingForDesignTimeUse { get; set; }
        public bool IsActiveInstance() {  return default; }
        public IImageService GetService(Type p0) {  return default; }
    }

    public interface IImageService
    {
        System.Drawing.Image LoadImage(string p0);
    }

    public class HitTestResult
    {
        public Axis Axis { get; set; }
        public object ChartArea { get; set; }
        public ChartElementType ChartElementType { get; set; }
        public int PointIndex { get; set; }
        public Series Series { get; set; }
        public object Object { get; set; }
    }

    public class WebUiHelper
    {
        public static ToolbarAttributes Toolbar { get; set; }
        public object CultureXmlPath { get; set; }
        public static WebUiHelper GetInstance() {  return default; }
        public System.Globalization.CultureInfo CurrentCulture { get; set; }
        public void SaveControl(System.Xml.XmlElement dialogs, object pp) { }
    }

    public class DialogSettings
    {
        public static object AutoShowPropDialogs { get; set; }
        public static object AllowSelectingDataRegions { get; set; }
        public static object ShowValidationErrors { get; set; }
        public string SaveState() {  return default; }
    }

    public class AppearanceSettings
    {
        public object SaveState() {  return default; }
    }

    public class ChartLicenseProvider
    {
    }
}
