/*
 * Builds a tabbed chart property dialog as an ASP.NET user control. The three-argument SetContext
 * is the entry point: it parses the parameter string into a set of disabled tab indexes, creates
 * one editor page in Container for each remaining index, sets the client scripts of the Apply, OK
 * and Cancel buttons, and captures the chart's localization manager. Render then localizes the
 * pages and adds one tab button per page, and ApplyChart pushes each page's edits into the chart.
 * When the chart has a ChartAppearance value, ApplyChart also compares XML snapshots taken before
 * and after the edits and stores the changed properties as CustomAppearance.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dundas.Olap.WebUIControls.Ajax.ASP;

using System.ComponentModel;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Text;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Ajax
{
    internal partial class PropertyPagesClassControl : Dundas.Olap.WebUIControls.Ajax.PropertyPagesClass
    {
        /// <summary>
        /// Dialog title, kept in ViewState under "Title" so it survives postbacks; reads as an
        /// empty string until set.
        /// </summary>
        internal string Text
        {
            get
            {
                if(ViewState["Title"] != null)
                    return (string)ViewState["Title"];
                else
                    return String.Empty;
            }
            set
            {
                ViewState["Title"] = value;
            }
        }

        /// <summary>
        /// Raw parameter string from the last SetParameters call; PreInitialize embeds it in the
        /// button callbacks so it travels back with them.
        /// </summary>
        private string parameters = String.Empty;
        /// <summary>
        /// Tab indexes, 0 to 8 as mapped by CreatePropertiesControl, that SetContext skips when
        /// building pages.
        /// </summary>
        private ArrayList disabledTabPageIndexes = new ArrayList();

        /// <summary>
        /// Assigned at the end of the three-argument SetContext and used by Render, so Render
        /// expects that call to have run.
        /// </summary>
        private Dundas.Olap.Manager.LocalizationManager localizationManager;

        private Chart chart = null;
        internal Chart Chart
        {
            get
            {
                return chart;
            }
            set
            {
                chart = value;
            }            
        }
        /// <summary>
        /// Objects being edited; SetContext stores a one-element array for a single object, or the
        /// given array as is.
        /// </summary>
        private object[] contextArray = null;
        internal object ChartContext
        {
            get
            {
                return contextArray;
            }
        }

        //Mirror/RightToLeft
        bool mirror = false;
        /// <summary>
        /// Setting true adds a CSS direction of rtl to the control's attributes, and setting false
        /// removes it; Render copies these styles to the writer and passes the flag to each page.
        /// The early return skips repeated assignments of the same value.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                return mirror;
            }
            set
            {
                if (mirror == value)
                    return;
                mirror = value;
                if (!mirror)
                {
                    this.Attributes.CssStyle.Remove(System.Web.UI.HtmlTextWriterStyle.Direction);
                }
                else
                {
                    this.Attributes.CssStyle.Add(System.Web.UI.HtmlTextWriterStyle.Direction,"rtl");
                }
            }
        }

        internal bool ContainPage(Type pageType)
        {
            return GetPropertyPage(pageType) != null;
        }

        public PropertyPagesClassControl()
        {
        }

        /// <summary>
        /// Returns the first page in Container that is an instance of pageType or of a type derived
        /// from it, or null. The loop casts every child to ChartEditorContext, which is why
        /// SetContext removes any other controls from Container.
        /// </summary>
        internal ChartEditorContext GetPropertyPage(Type pageType)
        {
            foreach(ChartEditorContext pageBase in Container.Controls)
            {
                if(pageType.IsInstanceOfType(pageBase))
                {
                    return pageBase;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts from Line and takes the first series' type when the chart has any series. Each
        /// ChartPropertyPage that allows custom appearance then replaces it with the value of its
        /// ApplicationInstance(), so with several such pages the last one in Container wins.
        /// </summary>
        internal SeriesChartType GetChartSeriesType()
        {
            SeriesChartType seriesType = SeriesChartType.Line;
            if(chart != null && chart.Series.Count > 0)
                seriesType = chart.Series[0].Type;

            foreach(ChartEditorContext pageBase in Container.Controls)
            {
                if(pageBase is ChartPropertyPage)
                {
                    ChartPropertyPage propertyPagesChart = (ChartPropertyPage)pageBase;
                    if(propertyPagesChart.AllowsCustomAppearance())
                        seriesType = propertyPagesChart.ApplicationInstance();
                }
            }

            return seriesType;
        }

        /// <summary>
        /// Builds the localized label for the selected object that follows the dialog title. Area,
        /// legend and title names are appended in quotes only when the chart has more than one of
        /// that kind, while annotation and series names are always appended. A null context or the
        /// chart itself gives the chart label, and an unlisted type gives an empty string.
        /// </summary>
        private string GetContextName(Chart chart, object context)
        {
            string contextName = String.Empty;

            if(context == null || context is Chart){
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Chart");
            }
            else if(context is ChartArea){
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_ChartArea");
                if(chart.ChartAreas.Count > 1)
                    contextName += "\"" + ((ChartArea)context).Name + "\"";
            }
            else if(context is Legend){
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Legend");
                if(chart.Legends.Count > 1)
                    contextName += "\"" + ((Legend)context).Name + "\"";
            }
            else if(context is Title){
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Title");
                if(chart.Titles.Count > 1)
                    contextName += "\"" + ((Title)context).Text + "\"";
            }
            else if (context is Annotation)
            {
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Annotation");
                contextName += "\"" + ((Annotation)context).Name + "\"";
            }
            else if(context is Series){
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Series");
                contextName += "\"" + ((Series)context).Name + "\"";
            }
            else if(context is Axis)
            {
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Axis");
                
                //Axis Name
                if(((Axis)context).Type == AxisName.X)
                {
                    contextName += "(X)";
                }
                else if(((Axis)context).Type == AxisName.X2)
                {
                    contextName += "(X2)";
                }
                else if(((Axis)context).Type == AxisName.Y)
                {
                    contextName += "(Y)";
                }
                else if(((Axis)context).Type == AxisName.Y2)
                {
                    contextName += "(Y2)";
                }
            }
            else if(context is Grid)
            {
                contextName = ChartUI.localizationmanager.LocalizationString("PointContext_Grid");
            }
            

            // Caps the label at 25 characters: a 30-character label keeps its first 22 characters
            // plus "...", giving 25.
            if (contextName.Length > 25)
                contextName = contextName.Substring(0, 22) + "...";
            return contextName;
        }

        /// <summary>
        /// Clears the previous set and then parses comma-separated entries. Each
        /// "DisabledTabIndexes=n" entry adds n, so "DisabledTabIndexes=3, DisabledTabIndexes = 5"
        /// disables tabs 3 and 5.
        /// </summary>
        internal void SetParameters(string parameters)
        {
            disabledTabPageIndexes.Clear();
            this.parameters = parameters;
            if(parameters.Length > 0){
                string[] tt = parameters.Split(new Char [] {','});

                foreach(string str in tt)
                {
                    string p = str.Trim();
                    if(p.StartsWith("DisabledTabIndexes"))
                    {
                        p = p.Substring("DisabledTabIndexes".Length);
                        // Strips the spaces and equals signs between the key and the number; an
                        // entry that then fails to parse as an invariant-culture integer is
                        // silently skipped.
                        p = p.Trim(new Char [] {' ', '='});
                        try{
                            disabledTabPageIndexes.Add(Int32.Parse(p, CultureInfo.InvariantCulture));
                        }
                        catch{}
                    }
                }
            }
            // With no explicit index and no "CustomizeAppearance" anywhere in the string, tabs 2,
            // 7 and 8 are disabled by default; any explicit index replaces this default entirely.
            if(disabledTabPageIndexes.Count == 0 && !parameters.Contains("CustomizeAppearance"))
            {
                disabledTabPageIndexes.Add(2);//3D
                disabledTabPageIndexes.Add(7);//ErrBar
                disabledTabPageIndexes.Add(8);//Formulas
            }
        }

        /// <summary>
        /// Maps a tab index to a new editor page. Indexes 5 and 6 both create axis pages, the
        /// second with minMaxStyle turned off. Indexes outside 0 to 8 give null, which SetContext
        /// does not request because it loops over 0 to 8 only.
        /// </summary>
        private ChartEditorContext CreatePropertiesControl(int index)
        {
            if(index == 0){
                return new PropertyPagesChart();
            }
            else if(index == 1){
                return new PropertyPagesLegend();
            }
            else if(index == 2){
                return new PropertyPages3D();
            }
            else if(index == 3){
                return new PropertyPagesLabel();
            }
            else if(index == 4){
                return new PropertyPagesAppearance();
            }
            else if(index == 5){
                return new PropertyPagesAxis();
            }
            else if(index == 6){
                PropertyPagesAxis page = new PropertyPagesAxis();
                page.minMaxStyle = false;
                return page;
            }
            else if(index == 7){
                return new PropertyPagesErrorBar();
            }
            else if(index == 8){
                return new PropertyPagesFormulas();
            }
            return null;
        }

        /// <summary>
        /// Binds the dialog to a chart and its selection and builds the pages. It does not clear
        /// Container, so the three-argument overload clears it first, and the disabled set must
        /// already be filled by SetParameters.
        /// </summary>
        public void SetContext(Chart chart, object context)
        {
            this.chart = chart;
            chart.PropertyPages = this;
            this.contextArray = null;

            if(context is object[])
            {
                this.contextArray = (object[])context;
            }
            else
            {
                this.contextArray = new object[1];
                this.contextArray.SetValue(context,0);
            }

            // A custom dialog title is HTML-encoded before use, while the localized default is
            // used as is. The label of the first selected object is then appended after " - ".
            if(chart.UI.PropertyDialogTitle != String.Empty)
            {
                this.Text = HttpUtility.HtmlEncode(chart.UI.PropertyDialogTitle);                
            }
            else
            {
                this.Text = ChartUI.localizationmanager.LocalizationString("PropertyDialogTitle");
            }

            if(this.contextArray.Length > 0)
            {
                this.Text += " - " + this.GetContextName(chart,this.contextArray[0]);
            }
            

            //Generate pages depending on chart state
            for(int i = 0; i < 9; i++)
            {
                if(!disabledTabPageIndexes.Contains(i))
                {
                    ChartEditorContext page = CreatePropertiesControl(i);
                      // IDs control0 to control8 follow the tab index, so a page keeps its ID
                      // whichever other tabs are disabled. Each page is initialized against this
                      // dialog before IsVisible is checked, pages that report not visible are
                      // dropped, and each kept page starts unselected.
                      page.ID = "control" + i.ToString();
                      page.InitPage(this);
                      if (page.IsVisible())
                      {
                          page.SelectDisplay(false);
                          this.Container.Controls.Add(page);
                      }
                }
            }
            if(this.Container.Controls.Count > 0)
            {
                // Removes any child that is not an editor page, and i-- re-checks the same index
                // after the next child shifts into it; the first remaining page is then shown as
                // selected.
                for(int i=0;i<this.Container.Controls.Count;++i)
                    if(!(this.Container.Controls[i] is ChartEditorContext))
                        this.Container.Controls.RemoveAt(i--);
                ((ChartEditorContext)this.Container.Controls[0]).SelectDisplay(true);
            }
        }

        /// <summary>
        /// Sets the client click scripts of the three buttons. It reads this.Chart and parameters,
        /// so it runs after SetContext and SetParameters. clientReturnValue wraps the parameter
        /// string in a div with id 'parameters' so the callback carries the dialog settings back.
        /// </summary>
        private void PreInitialize()
        {
            //Buttons
            string clientReturnValue = this.Chart.CallbackManager.GenerateReturnValue("div", this.Chart.CallbackManager.CreateParameter("body", "<div id='parameters'>" + parameters + "</div>", false, this.Chart.CallbackManager.CallbackId));

            string callbackApplyScript1 = "window.location.href = \"";
            callbackApplyScript1 += this.Chart.CallbackManager.GenerateCallBackControlScript("BeginCallback", clientReturnValue, "UpdateScaleBreaks");
            callbackApplyScript1 += "\";";

            // Apply also calls BackupChart() after the callback unless the parameters contain
            // "CustomizeAppearance". OK gets the callback alone, and only when the Buttons table
            // has a row.
            if(!parameters.Contains("CustomizeAppearance"))
                callbackApplyScript1 += "BackupChart()";

            this.Button_Apply.OnClientClick = callbackApplyScript1;

            //Callback OnClick
            string callbackOkScript = "window.location.href = \"";
            callbackOkScript += this.Chart.CallbackManager.GenerateCallBackControlScript("BeginCallback", clientReturnValue, "UpdateScaleBreaks");

            callbackOkScript += "\";";

            if(Buttons.Rows.Count>0){
                this.Button_Ok.OnClientClick = callbackOkScript;
            }
            {
                //Callback OnClick
                string callbackCloseScript = this.Chart.CallbackManager.GenerateCallBackControlScript("CloseDialog", string.Empty, string.Empty);
                this.Button_Cancel.OnClientClick = callbackCloseScript;
            }
        }


        /// <summary>
        /// Sends the Cancel script, with any window.location.href prefix removed, to the client as
        /// a CloseDialog XML element under the BeginCallback output. It reads
        /// Button_Cancel.OnClientClick, so PreInitialize must have run first.
        /// </summary>
        internal void RegisterCloseScript()
        {
            this.Chart.CallbackManager.AddCallbackOutput("BeginCallback", "window.dlg = Dundas.Util.XmlDOM.Create(\"<CloseDialog>" + this.Button_Cancel.OnClientClick.Replace("window.location.href = \"", "") + "</CloseDialog>\");");
        }

        /// <summary>
        /// Builds one tab cell for a page, styled as selected or unselected. Spaces in the caption
        /// become line breaks, so a two-word caption shows one word per line. The controlid
        /// attribute holds the client ID of the page's first child control, which is expected to be
        /// a WebControl.
        /// </summary>
        private TableCell GenerateButton(ChartEditorContext pageBase)
        {
            TableCell cell = new TableCell();
            cell.Wrap = false;
            cell.CssClass = pageBase.IsSelected() ? "chart_propertydialog_button_selected" : "chart_propertydialog_button_unselected";

            HtmlImage image = new HtmlImage();
            image.Src = pageBase.GetImageUrl();
            image.Style["VERTICAL-ALIGN"] = "middle";
            image.Style["margin-bottom"] = "2";
            cell.Controls.Add(image);

            LiteralControl control = new LiteralControl(
                "<br>" + pageBase.GetCaption().Replace(" ","<br>") + "<br><br>");
            cell.Controls.Add(control);

            cell.Attributes["onselectstart"] = "return false;";
            cell.Attributes["onmouseover"]="javascript:$Chart.onMouseOver(this, true);";
            cell.Attributes["onmouseout"]="javascript:$Chart.onMouseOver(this, false);";
            cell.Attributes["controlid"] = ((WebControl)pageBase.Controls[0]).ClientID;

            return cell;
        }

        internal void SetContext(Chart chart, object selectedObject, string parameters)
        {
            this.Container.Controls.Clear();
            this.Container.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
            
            SetParameters(parameters);
            SetContext(chart, selectedObject);            
            PreInitialize();
            localizationManager = ((OlapChart)chart).OlapManager.LocalizationManager;

        }

        /// <summary>
        /// Localizes the dialog and then each page. Each page gets the RightToLeft flag and deploys
        /// its controls before it is localized and before its tab cell is built, and the cells go
        /// into the first row of Buttons, which must already exist. The CSS styles, including any
        /// rtl direction, are added to the writer before the base render.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            localizationManager.Load();
            localizationManager.LoadControl(this);
            foreach(ChartEditorContext pageBase in this.Container.Controls)
            {
                pageBase.SetRightToLeft(this.RightToLeft);
                pageBase.DeployControls();
                localizationManager.LoadControl(pageBase);
                this.Buttons.Rows[0].Cells.Add(this.GenerateButton(pageBase));
            }
            foreach(string key in Attributes.CssStyle.Keys)
            {
                writer.AddStyleAttribute(key, Attributes.CssStyle[key]);
            } 
            base.Render (writer);
        }

        /// <summary>
        /// Pushes each page's edits into the chart, and pages that are ChartPropertyControls first
        /// get initState as their SnapshotStream. Serialization of defaults is switched on for
        /// these snapshots and switched off again at the end.
        /// </summary>
        internal void ApplyChart()
        {
            using (System.IO.MemoryStream initState = new System.IO.MemoryStream())
            {
                System.IO.MemoryStream chartAppearance = new System.IO.MemoryStream();
                this.Chart.Serializer.ForceSerializationOfDefaults = true;
                string nonSerializableContent = "";
                foreach(ChartEditorContext pageBase in this.Container.Controls)
                {
                    if (pageBase is ChartPropertyControls)
                    {
                        (pageBase as ChartPropertyControls).SnapshotStream = initState;
                        pageBase.ApplyChanges();
                    }
                    else
                        pageBase.ApplyChanges();
                }
                // Runs only when the chart has a ChartAppearance. It saves a second snapshot
                // limited to the listed chart elements, resets the serializer, rewinds both
                // streams and loads them as XML for comparison.
                if (!String.IsNullOrEmpty(this.Chart.ChartAppearance))
                {
                    this.Chart.Serializer.SerializableContent = "<root> <Chart> <BorderlineColor>White</BorderlineColor> </Chart> <Chart> <Palette>Pastel</Palette> </Chart> <Chart><Palette>\"\"</Palette></Chart> <StyleSheet> <LinkedStyleSheetName>#PALETTE</LinkedStyleSheetName> </StyleSheet> </root>";
                    this.Chart.Serializer.NonSerializableContent = nonSerializableContent;
                    this.Chart.Serializer.Save(chartAppearance);
                    //restore properties values.
                    this.Chart.Serializer.SerializableContent = "";
                    this.Chart.Serializer.NonSerializableContent = "";
                    this.Chart.Serializer.ForceSerializationOfDefaults = false;

                    initState.Seek(0, System.IO.SeekOrigin.Begin);
                    chartAppearance.Seek(0, System.IO.SeekOrigin.Begin);

                    XmlDocument doc1 = new XmlDocument();
                    XmlDocument doc2 = new XmlDocument();

                    doc1.Load(initState);
                    doc2.Load(chartAppearance);

                    // Any failure while comparing or saving the difference is swallowed, which
                    // leaves CustomAppearance and CustomAppearanceContent as they were.
                    try
                    {
                        XmlNode node1 = doc1.FirstChild;
                        XmlNode node2 = doc2.FirstChild;
                        string str = CompareElements(node1, node2);
                        // A non-empty difference becomes the serializer's content filter for one
                        // more save. The resulting XML is stored Base64-encoded from its ASCII
                        // bytes in CustomAppearance, and the difference string itself goes in
                        // CustomAppearanceContent.
                        if (!String.IsNullOrEmpty(str))
                        {
                            StringBuilder content = new StringBuilder();
                            System.IO.StringWriter xmlWriter = new System.IO.StringWriter(content);
                            this.Chart.Serializer.SerializableContent = str.ToString();
                            this.Chart.Serializer.Save(xmlWriter);
                            this.Chart.CustomAppearance = Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(content.ToString()));
                            this.Chart.CustomAppearanceContent = str;
                            this.Chart.Serializer.SerializableContent = String.Empty;
                        }
                    }
                    catch (System.Exception)
                    {
                    }                
                }
                // the pages' snapshot narrowed the serializer: the chart state kept between requests needs all of it
                this.Chart.Serializer.SerializableContent = "";
                this.Chart.Serializer.ForceSerializationOfDefaults = false;
            }
        }


        /// <summary>
        /// Walks both XML trees in step, matching attributes by name and child nodes by position,
        /// so the two snapshots must share the same layout. Each differing attribute adds a tag
        /// named by the last segment of its owner's path, or by path plus attribute name when the
        /// path has no dash. Child results are wrapped in their own tags, and the first character
        /// of the collected text is removed before returning.
        /// </summary>
        private string CompareElements(XmlNode initNode, XmlNode finalNode)
        {
            StringBuilder result = new StringBuilder();
            foreach(XmlAttribute attribute in initNode.Attributes)
            {
                XmlAttribute newAttribute = finalNode.Attributes[attribute.Name];
                string propertyPath = GetNodePath(attribute);
                if (!CompareChartValues(String.Format("{0}-{1}", propertyPath, attribute.Name), attribute.Value, newAttribute.Value))
                {
                    string nodePath = propertyPath;
                    int backwardsLookUp = propertyPath.LastIndexOf("-");
                    if (backwardsLookUp > -1)
                    {
                        nodePath = propertyPath.Substring(backwardsLookUp + 1);
                        result.AppendFormat("<{0}/>", nodePath);
                    }
                    else
                        result.AppendFormat("<{0}-{1}/>", nodePath, attribute.Name);
                }                
            }
            for (int index = 0; index < initNode.ChildNodes.Count; index++)
            {
                XmlNode childNode = initNode.ChildNodes[index];
                if (childNode.NodeType != XmlNodeType.Attribute)
                {
                    XmlNode newChild = finalNode.ChildNodes[index];
                    string str = CompareElements(childNode, newChild);
                    if (!String.IsNullOrEmpty(str))
                    {
                        result.AppendFormat("<{0}/>", str);
                    }
                }
            }

            if (result.Length > 0)
                result = result.Remove(0, 1);

            return result.ToString();
        }
        /// <summary>
        /// Drops the first path segment by skipping as many characters as the chart's runtime type
        /// name plus one dash, then resolves the rest by reflection. Color properties compare by
        /// ARGB value, so "Red" and "255, 0, 0" count as equal. Everything else, including paths
        /// that do not resolve, is compared as an exact string.
        /// </summary>
        private bool CompareChartValues(string propertyPath, string value1, string value2)
        {
            Type chartType = this.Chart.GetType();
            string propertyName = propertyPath.Substring(chartType.Name.Length + 1);
            Type propertyType = GetPropertyType(this.Chart, propertyName);

            //Specific type conversion
            if (propertyType != null && propertyType.Name == "Color")
            {
                System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
                System.Drawing.Color initColor = (System.Drawing.Color)converter.ConvertFromString(value1);
                System.Drawing.Color finalColor = (System.Drawing.Color)converter.ConvertFromString(value2);

                return initColor.ToArgb() == finalColor.ToArgb();
            }
            return value1 == value2;
        }

        /// <summary>
        /// Follows a dash-separated path by reflection and returns the last property's type, or
        /// null when a segment does not match. For a list, the segment must equal the type name of
        /// its Item indexer, and the walk continues into the first element or, for an empty list, a
        /// new instance of that type. Example: "Legends-Legend-Name" goes from the Legends property
        /// into the first Legend and returns the type of Name.
        /// </summary>
        private Type GetPropertyType(object objectInstance, string propertyPath)
        {
            int index = propertyPath.IndexOf("-");
            string name = propertyPath;
            Type instanceType = objectInstance.GetType();

            if (index > -1)
            {
                name = name.Substring(0, index);

                string newPath = propertyPath.Substring(index + 1);
                System.Reflection.PropertyInfo info;
                if (objectInstance is IList)
                {
                    info = instanceType.GetProperty("Item");

                    if (info.PropertyType.Name != name)
                        return null;

                    if (((IList)objectInstance).Count > 0)
                        objectInstance = ((IList)objectInstance)[0];
                    else
                        objectInstance = Activator.CreateInstance(info.PropertyType);

                }
                else
                {
                    info = instanceType.GetProperty(name);
                    
                    if (info != null)
                        objectInstance = info.GetValue(objectInstance, null);
                }
                if (info != null)
                    return GetPropertyType(objectInstance, newPath);
            }
            else
            {
                System.Reflection.PropertyInfo info = instanceType.GetProperty(propertyPath);
                if (info != null)
                    return info.PropertyType;
            }
            return null;
        }

        /// <summary>
        /// Joins the names of a node's ancestors with dashes, from the root element down to its
        /// direct parent, leaving out the document. An attribute of a Series element under a root
        /// Chart element gives "Chart-Series", and an attribute on Chart itself gives "Chart".
        /// </summary>
        private string GetNodePath(XmlNode xmlNode)
        {
            XmlNode parentNode = this.GetParentNode(xmlNode);
            if ((parentNode is XmlDocument) || parentNode == null)
            {
                return string.Empty;
            }
            string nodePath = this.GetNodePath(parentNode);
            if (!string.IsNullOrEmpty(nodePath))
            {
                return string.Format("{0}-{1}", nodePath, parentNode.Name);
            }
            return parentNode.Name;
        }

        /// <summary>
        /// Attributes are not children in the XML DOM, so their ParentNode is null; OwnerElement
        /// gives the element they belong to.
        /// </summary>
        private XmlNode GetParentNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return null;
            }
            if (xmlNode is XmlAttribute)
            {
                return ((XmlAttribute)xmlNode).OwnerElement;
            }
            return xmlNode.ParentNode;
        }
    }
}
