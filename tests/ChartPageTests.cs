/*
 * Drives the OLAP chart on Default.aspx through manager callbacks and full postbacks, with one
 * cookie container per test instance. Open loads the page into page and sends the chart a NewDim
 * command; Form, and through it Callback, Toolbar, Command, Apply, Zoom and PostBack, reuse that
 * page's hidden fields, so a test calls Open before posting. Image and Download fetch the chart
 * image as bytes: unequal bytes show that a command redrew the chart, and equal bytes show that a
 * setting survived later requests. DialogFields, Field and Radio read the property dialog, which
 * Apply posts back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>The OLAP chart's jobs on Default.aspx, posted as the page posts them, in one session.</summary>
    [Collection("site")]
    public class ChartPageTests
    {
        readonly SiteServer site;
        readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Null until Open runs, and callbacks do not update it, so every post reuses the hidden
        /// fields of the last page load.
        /// </summary>
        string page;

        public ChartPageTests(SiteServer site) { this.site = site; }

        string Form(string extra)
        {
            // A hidden field is skipped when extra already carries its name, so extra's value
            // replaces it; the & put before extra lets its first pair match too, and the & in the
            // search keeps a name from matching the tail of a longer one.
            var fields = Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>").Cast<Match>()
                .Select(m => new { n = Regex.Match(m.Value, "name=\"([^\"]*)\""), v = Regex.Match(m.Value, "value=\"([^\"]*)\"") })
                .Where(f => f.n.Success && !("&" + extra).Contains("&" + f.n.Groups[1].Value + "="))
                .Select(f => f.n.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(f.v.Success ? f.v.Groups[1].Value : "")));
            return string.Join("&", fields) + "&" + extra;
        }

        /// <summary>The manager callback WebForm_DoCallback sends for a '-&gt;target||types-&gt;action-&gt;-&gt;' context.</summary>
        string Callback(string target, string types, string action, string fields = "")
        {
            string argument = "<controlAction><controlID>" + target + "</controlID><controlIDs>" + types + "</controlIDs><action>" + action + "</action></controlAction>";
            // fields goes straight before __CALLBACKID, so a non-empty fields string must end with
            // &, as Apply and Zoom build it.
            return site.Send("Default.aspx", Form(fields + "__CALLBACKID=OlapClient1Manager&__CALLBACKPARAM=" + HttpUtility.UrlEncode(argument)), cookies);
        }

        string Toolbar(string command) { return Callback("OlapClient1ChartToolbar", "OlapToolbar", "OlapClient1Chart/" + command); }

        string Open()
        {
            // Reloading refreshes page's hidden fields under the same cookies; the NewDim reply is
            // what most tests read as the opened chart.
            page = site.Get("Default.aspx", cookies);
            return Callback("OlapClient1Chart", "OlapChart", "NewDim;A[Product]");
        }

        byte[] Image(string reply)
        {
            // The src has its leading slash dropped and is HTML-decoded before Download joins it
            // to site.BaseUrl.
            Match image = Regex.Match(reply, "<img id=\"OlapClient1Chart\" src=\"/([^\"]*)\"");
            Assert.True(image.Success, "the reply holds the chart image");
            return Download(HttpUtility.HtmlDecode(image.Groups[1].Value));
        }

        byte[] Download(string src)
        {
            var request = (HttpWebRequest)WebRequest.Create(site.BaseUrl + src);
            request.CookieContainer = cookies;
            using (var response = request.GetResponse())
            using (var copy = new MemoryStream())
            {
                // The whole body is kept, so tests can compare two images byte for byte or check
                // the first PNG signature byte, 0x89.
                response.GetResponseStream().CopyTo(copy);
                return copy.ToArray();
            }
        }

        static string Attribute(string tag, string name)
        {
            // The leading space keeps name from matching inside a longer attribute such as
            // data-name; a missing attribute gives an empty string.
            Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : "";
        }

        /// <summary>The name of the index-th input of a type on a page (control0, control1, ...) of the property dialog.</summary>
        static string Field(string dialog, string page, string type, int index)
        {
            // page selects the dialog page through the $control2$-style part of an input's name;
            // ElementAt throws when there are too few inputs of the type, which fails the calling
            // test.
            return Regex.Matches(dialog, "<input [^>]*>").Cast<Match>().Select(m => m.Value)
                .Where(t => Attribute(t, "type") == type && Attribute(t, "name").Contains("$" + page + "$"))
                .Select(t => Attribute(t, "name")).ElementAt(index);
        }

        /// <summary>The property dialog's fields as the browser posts them, once its script has copied each editor's field into the one the page reads.</summary>
        static Dictionary<string, string> DialogFields(string dialog)
        {
            var fields = new Dictionary<string, string>();
            foreach (string tag in Regex.Matches(dialog, "<input [^>]*>").Cast<Match>().Select(m => m.Value).Where(t => Attribute(t, "name").Contains("PPForm$")))
            {
                string type = Attribute(tag, "type");
                // Unchecked checkboxes are left out and checked ones are sent as on, as a browser
                // posts them; radio buttons are not collected, so a test adds the one it sets.
                if (type == "text" || type == "hidden") fields[Attribute(tag, "name")] = Attribute(tag, "value");
                if (type == "checkbox" && tag.Contains("checked=\"checked\"")) fields[Attribute(tag, "name")] = "on";
            }
            foreach (Match select in Regex.Matches(dialog, "<select name=\"([^\"]*PPForm\\$[^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
                fields[select.Groups[1].Value] = Attribute(Regex.Match(select.Groups[2].Value, "<option selected=\"selected\"[^>]*>|<option[^>]*>").Value, "value");
            // Runs after the loops above, so each source value is already in the dictionary;
            // replacing _ with $ turns a data-from client id a_b into the posted name a$b. A
            // data-flag input is sent empty, and a source that was not collected throws
            // KeyNotFoundException.
            foreach (Match copy in Regex.Matches(dialog, "<input [^>]*data-from=\"([^\"]*)\"[^>]*>"))
                fields[Attribute(copy.Value, "name")] = copy.Value.Contains("data-flag") ? "" : fields[copy.Groups[1].Value.Replace('_', '$')];
            return fields;
        }

        /// <summary>OK or Apply of the property dialog: its fields go back to the chart's Properties command with the toolbar's parameters.</summary>
        string Apply(Dictionary<string, string> fields)
        {
            // Each pair ends with &, which Callback needs before __CALLBACKID.
            string form = string.Concat(fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value) + "&"));
            // The action passes __apply__ with the same DisabledTabIndexes text that the context
            // menu's Properties item carries.
            return Callback("OlapClient1Chart", "OlapChart", "Properties@__apply__@DisabledTabIndexes=7, DisabledTabIndexes=8", form);
        }

        [Fact]
        public void DroppedDimensionDrillsDownAndUpByItsLabel()
        {
            string reply = Open();
            // The link id is the hex-and-slash text between ExpandLevel$ and ->; a missing link
            // gives an empty string, which the next assertion rejects.
            string expand = Regex.Match(reply, @"ExpandLevel\$([0-9A-F/]+)->").Groups[1].Value;
            Assert.NotEqual("", expand);
            Assert.Contains("onClick=\"WebForm_DoCallback(", reply);

            // Expanding swaps the label's link for a CollapseLevel link with the same id, and
            // collapsing swaps it back.
            reply = Callback("OlapClient1Chart", "OlapChart", "ExpandLevel$" + expand);
            Assert.Contains("CollapseLevel$" + expand + "->", reply);
            Assert.DoesNotContain("ExpandLevel$" + expand + "->", reply);

            reply = Callback("OlapClient1Chart", "OlapChart", "CollapseLevel$" + expand);
            Assert.Contains("ExpandLevel$" + expand + "->", reply);
        }

        [Fact]
        public void ToolbarHidesTheLegendChangesTypeAndPaletteAndBuildsThePropertyPages()
        {
            // Each image follows one more command, so each NotEqual below shows that command
            // changed the drawing.
            byte[] before = Image(Open());
            string reply = Toolbar("ToggleLegend");
            byte[] noLegend = Image(reply);
            byte[] line = Image(Toolbar("SelectChartGroup/SelectChartLine"));
            byte[] berry = Image(Toolbar("SelectPaletteGroup/SelectPaletteBerry"));
            Assert.NotEqual(before, noLegend);
            Assert.NotEqual(noLegend, line);
            Assert.NotEqual(line, berry);
            Assert.StartsWith("0|", Toolbar("Properties"));
        }

        [Fact]
        public void PieAndTheColumnAfterItAreDrawnInTheirLayoutInTheAnswerToTheirClick()
        {
            Open();
            Callback("OlapClient1Series", "OlapChart", "drop@B:[Store]!>>1");
            foreach (string type in new[] { "Pie", "Column" })
                Assert.Equal(Image(Toolbar("SelectChartGroup/SelectChart" + type)), Image(Toolbar("SelectChartGroup/SelectChart" + type)));
        }

        [Fact]
        public void TheDefaultPaletteAfterAnotherGivesTheDefaultLookBack()
        {
            Open();
            // The Default image is taken after a first Default choice, so both sides of the
            // comparison come from the same command.
            byte[] plain = Image(Toolbar("SelectPaletteGroup/SelectPaletteDefault"));
            Toolbar("SelectPaletteGroup/SelectPaletteBerry");
            Assert.Equal(plain, Image(Toolbar("SelectPaletteGroup/SelectPaletteDefault")));
        }

        [Fact]
        public void TheLegendShownAgainStaysOnLaterRequests()
        {
            Open();
            // Strips are turned on, the legend is hidden and shown again, and the strips are
            // toggled off and back on; the last image must equal the first, so the legend returned
            // and stayed.
            byte[] strips = Image(Command("ToggleInterlacedAxes@axes=Default:y"));
            Toolbar("ToggleLegend");
            Toolbar("ToggleLegend");
            Command("ToggleInterlacedAxes@axes=Default:y");
            Assert.Equal(strips, Image(Command("ToggleInterlacedAxes@axes=Default:y")));
        }

        [Fact]
        public void ADimensionButtonDroppedOnTheChartMovesToItsCategories()
        {
            Open();
            // After NewDim with Rows,0, the series builder has no button 0 and the categories gain
            // a button at index 2.
            string reply = Command("NewDim;RRows,0");
            Assert.DoesNotContain("id=\"OlapClient1Series_0\"", reply);
            Assert.Contains("id=\"OlapClient1Categorical_2\"", reply);
        }

        [Fact]
        public void CopyHandsTheChartsStoredImageToTheClipboardScript()
        {
            Open();
            // The Copy reply hands the clipboard script an img tag, and its src must download as a
            // PNG.
            Match copy = Regex.Match(Toolbar("Copy"), "ChartToolbar\\.copyClpBoard\\('<img src=\"/([^\"]*)\" />'\\);");
            Assert.True(copy.Success);
            Assert.Equal(0x89, Download(copy.Groups[1].Value)[0]);
        }

        [Fact]
        public void ToolbarCommandsAndSubCommandsShowTheirTexts()
        {
            string html = site.Get("Default.aspx", cookies);
            Assert.Contains("title=\"Changes the chart type to Stacked Column.\" class=\"OlapToolbarCommand\">Stacked Column<", html);
            Assert.Contains("title=\"Colors the chart with the Berry palette.\" class=\"OlapToolbarCommand\">Berry<", html);
            Assert.DoesNotContain("Default.Text", html);
        }

        [Fact]
        public void PropertiesDialogAppliesTheChartTitleAndReadsItBack()
        {
            byte[] before = Image(Open());
            string dialog = Toolbar("Properties");
            var fields = DialogFields(dialog);
            // The first text input of page control0 takes the title; every other field is posted
            // as the dialog showed it.
            fields[Field(dialog, "control0", "text", 0)] = "Sales by year";
            string reply = Apply(fields);
            Assert.NotEqual(before, Image(reply));
            Assert.Contains("value=\"Sales by year\"", reply);
        }

        /// <summary>The placement button of a page whose value ends with a docking and alignment.</summary>
        static string Radio(string dialog, string page, string placement)
        {
            return Regex.Matches(dialog, "<input [^>]*>").Cast<Match>().Select(m => m.Value)
                .First(t => Attribute(t, "type") == "radio" && Attribute(t, "name").Contains("$" + page + "$") && Attribute(t, "value").EndsWith(placement));
        }

        [Fact]
        public void PropertiesDialogPlacesTheTitleAndTheLegendAndShowsTheirPlacements()
        {
            byte[] before = Image(Open());
            string dialog = Toolbar("Properties");
            var fields = DialogFields(dialog);
            // Placements are found by the ending of the value; both must start unchecked, so the
            // checks after applying prove the change.
            string title = Radio(dialog, "control0", "_Bottom_Right"), legend = Radio(dialog, "control1", "_Left_Far");
            Assert.DoesNotContain("checked", title + legend);
            // The radio's name is posted with its value, as a browser posts the chosen button of a
            // group.
            fields[Attribute(title, "name")] = Attribute(title, "value");
            fields[Attribute(legend, "name")] = Attribute(legend, "value");
            string reply = Apply(fields);
            Assert.NotEqual(before, Image(reply));
            Assert.All(new[] { Radio(reply, "control0", "_Bottom_Right"), Radio(reply, "control1", "_Left_Far") }, t => Assert.Contains("checked", t));
        }

        [Fact]
        public void PropertiesDialogShowsItsCaptionAndTheDialogAndMenuImagesAreServed()
        {
            Open();
            string dialog = Toolbar("Properties");
            Assert.Contains("Properties - Chart", dialog);
            string menu = Callback("OlapClient1Series", "AxisBuilder,OlapChart,OlapGrid,OlapPager,CubeDimensionBrowser", "popup/0");
            // Image URLs come from src attributes and CSS url(...) alike, for OlapChartAxd.axd
            // with rs or cmd; they are HTML-decoded and deduplicated before each one is
            // downloaded.
            var images = Regex.Matches(dialog + menu, "(?:src=\"|url\\()/(OlapChartAxd\\.axd\\?(?:rs|cmd)=[^\"')]*)").Cast<Match>()
                .Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).Distinct().ToList();
            Assert.True(images.Count > 50);
            foreach (string src in images) Assert.NotEmpty(Download(src));
        }

        [Fact]
        public void PropertiesDialogApplies3DAndReadsBackThePerspective()
        {
            byte[] flat = Image(Open());
            string dialog = Toolbar("Properties");
            var fields = DialogFields(dialog);
            // On page control2 the first checkbox is turned on and the second is left out, which
            // posts it unchecked; the first text field is set to 40.
            fields[Field(dialog, "control2", "checkbox", 0)] = "on";
            fields.Remove(Field(dialog, "control2", "checkbox", 1));
            string perspective = Field(dialog, "control2", "text", 0);
            fields[perspective] = "40";
            string reply = Apply(fields);
            // Regex.Escape is needed because the names contain $, which a pattern would read as an
            // anchor.
            Assert.Matches("name=\"" + Regex.Escape(perspective) + "\"[^>]*value=\"40\"", reply);
            Assert.NotEqual(flat, Image(reply));
        }

        [Fact]
        public void PropertiesDialogReopenedAfterApplying3DShowsItOn()
        {
            Open();
            string dialog = Toolbar("Properties");
            var fields = DialogFields(dialog);
            string enable3D = Field(dialog, "control2", "checkbox", 0);
            fields[enable3D] = "on";
            Apply(fields);
            Assert.Matches("name=\"" + Regex.Escape(enable3D) + "\"[^>]*checked=\"checked\"", Toolbar("Properties"));
        }

        [Fact]
        public void PropertiesDialogReopenedShowsTheAxisLabelFormatApplied()
        {
            Open();
            var fields = DialogFields(Toolbar("Properties"));
            // The select ending in $control6$h takes the format C; its sibling ending in $i gets
            // 1, which is read back through LabelDigitsEditorValue.
            string format = fields.Keys.First(k => k.EndsWith("$control6$h"));
            fields[format] = "C";
            fields[format.Replace("$h", "$i")] = "1";
            Apply(fields);
            string dialog = Toolbar("Properties");
            // (?s) and the tempered (?!</select>) token keep the search inside that one select, so
            // only its own selected option can match.
            Assert.Matches("(?s)name=\"" + Regex.Escape(format) + "\"[^>]*>(?:(?!</select>).)*<option selected=\"selected\" value=\"C\"", dialog);
            Assert.Matches("LabelDigitsEditorValue\"[^>]*value=\"1\"", dialog);
        }

        [Fact]
        public void PropertiesDialogShowsStandardForAnAxisWithoutALabelFormat()
        {
            Open();
            Assert.Matches("(?s)name=\"[^\"]*\\$control6\\$h\"[^>]*>(?:(?!</select>).)*<option selected=\"selected\" value=\"\"", Toolbar("Properties"));
        }

        [Fact]
        public void SaveImageSendsAPngAttachmentAndPreviewDoesNotPrint()
        {
            Open();
            // A full postback, not a callback, returns the file; its first byte is checked against
            // the PNG signature.
            using (var response = PostBack("OlapClient1ChartToolbar", "OlapClient1Chart/SaveImage"))
            {
                Assert.Equal("image/png", response.ContentType);
                Assert.Contains("attachment", response.Headers["Content-Disposition"]);
                Assert.Equal(0x89, response.GetResponseStream().ReadByte());
            }
            // Form drops the page's own __EVENTTARGET and __EVENTARGUMENT, so these values are the
            // only ones sent.
            string print = site.Send("Default.aspx", Form("__EVENTTARGET=OlapClient1ChartToolbar&__EVENTARGUMENT=OlapClient1Chart%2FPrint"), cookies);
            string preview = site.Send("Default.aspx", Form("__EVENTTARGET=OlapClient1ChartToolbar&__EVENTARGUMENT=OlapClient1Chart%2FPrintPreview"), cookies);
            Assert.Contains("<img", preview);
            Assert.DoesNotContain("<script", preview);
            Assert.Contains("<script", print);
        }

        string Command(string command) { return Callback("OlapClient1Chart", "OlapChart", command); }

        [Fact]
        public void ContextMenuTogglesTheGridAndStripsAndTheyStay()
        {
            string reply = Open();
            Assert.Contains("OlapClient1Chart_ContextMenu", reply);
            Assert.Contains("ToggleMajorGridLines", reply);
            // The menu's items carry an {axis} placeholder; the tests fill it with y, or x where
            // the category axis is tested.
            Assert.Contains("axes=Default:{axis}", reply);
            byte[] grid = Image(reply);
            byte[] none = Image(Command("ToggleMajorGridLines@axes=Default:y"));
            byte[] strips = Image(Command("ToggleInterlacedAxes@axes=Default:y"));
            Assert.NotEqual(grid, none);
            Assert.NotEqual(none, strips);
            // The second strips toggle must give back the image from before the first, so the
            // strips went off again while the grid change held.
            Assert.Equal(none, Image(Command("ToggleInterlacedAxes@axes=Default:y")));
        }

        [Fact]
        public void MinorGridLinesStayOnLaterRequests()
        {
            Open();
            byte[] minor = Image(Command("ToggleMinorGridLines@axes=Default:y"));
            Assert.NotEqual(minor, Image(Toolbar("ToggleLegend")));
            // Showing the legend again must restore the minor-grid image exactly, so the grid
            // setting outlived two later requests.
            Assert.Equal(minor, Image(Toolbar("ToggleLegend")));
        }

        [Fact]
        public void TheCategoryAxisDrawsItsGridLinesAndStrips()
        {
            Open();
            byte[] tan = Image(Toolbar("SelectPaletteGroup/SelectPaletteTan"));
            byte[] minor = Image(Command("ToggleMinorGridLines@axes=Default:x"));
            Assert.NotEqual(tan, minor);
            Assert.NotEqual(minor, Image(Command("ToggleInterlacedAxes@axes=Default:x")));
        }

        [Fact]
        public void Toggle3DAndRotationRedrawTheChart()
        {
            string reply = Open();
            foreach (string item in new[] { "Toggle3D", "RotateLeft", "MovingAverage", "Forecasting", "ErrorBar" })
                Assert.Contains("'" + item + "', ''", HttpUtility.HtmlDecode(reply));
            byte[] flat = Image(reply);
            byte[] deep = Image(Command("Toggle3D"));
            Assert.NotEqual(flat, deep);
            Assert.NotEqual(deep, Image(Command("RotateLeft")));
        }

        [Fact]
        public void ContextMenuPropertiesOpensTheDialogWithThe3DPage()
        {
            const string pages = "DisabledTabIndexes=7, DisabledTabIndexes=8";
            // The menu's Properties item passes this text; sending it on returns the dialog whose
            // heading is checked next.
            Assert.Contains("'Properties', '" + pages + "'", HttpUtility.HtmlDecode(Open()));
            string dialog = Command("Properties@" + pages);
            Assert.Contains("<OlapControl id=ds_popup@Properties - Chart@@0>", dialog);
            // Field throws when page control2 has no checkbox, so this call alone asserts that the
            // 3D page was built.
            Field(dialog, "control2", "checkbox", 0);
        }

        [Fact]
        public void ContextMenuSelectStyleOffersTheChartTypes()
        {
            string reply = HttpUtility.HtmlDecode(Open());
            // In the context menu, chart types are items of their own, not the SelectChartGroup
            // that the toolbar uses.
            Assert.DoesNotContain("'SelectChartGroup'", reply);
            Assert.Contains("'SelectChartBar', '');\">Bar<", reply);
            Assert.NotEqual(Image(reply), Image(Command("SelectChartBar")));
        }

        [Fact]
        public void ContextMenuSaveAppearancePostsBackForAnXmlAttachment()
        {
            Match save = Regex.Match(HttpUtility.HtmlDecode(Open()), @"__doPostBack\('([^']*)','SaveAppearance'\)");
            Assert.True(save.Success);
            AssertAppearanceFile(PostBack(save.Groups[1].Value, "SaveAppearance"));
        }

        HttpWebResponse PostBack(string target, string argument)
        {
            var request = (HttpWebRequest)WebRequest.Create(site.BaseUrl + "Default.aspx");
            request.CookieContainer = cookies;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            using (var writer = new StreamWriter(request.GetRequestStream()))
                writer.Write(Form("__EVENTTARGET=" + HttpUtility.UrlEncode(target) + "&__EVENTARGUMENT=" + HttpUtility.UrlEncode(argument)));
            // The response is returned open; callers dispose of it, as the using block and
            // AssertAppearanceFile do.
            return (HttpWebResponse)request.GetResponse();
        }

        static void AssertAppearanceFile(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Assert.Contains("attachment;filename=chart.xml", response.Headers["Content-Disposition"]);
                Assert.Contains("<Series", reader.ReadToEnd());
            }
        }

        [Fact]
        public void ASeriesComesToTheFrontAndIsDeleted()
        {
            Open();
            // Dropping Cost onto the series adds a series named Cost to the reply's series
            // attributes.
            string reply = Callback("OlapClient1Series", "OlapChart", "drop@B:[Measures].[Cost]!>>1");
            Assert.Contains("series=\"Cost\"", reply);
            Assert.NotEqual(Image(reply), Image(Command("BringToFront@series=Cost")));
            reply = Command("Delete@series=Cost");
            Assert.Contains("series=\"Amount\"", reply);
            Assert.DoesNotContain("series=\"Cost\"", reply);
        }

        [Fact]
        public void MovingAverageIsDrawnWithTheSeries()
        {
            byte[] before = Image(Open());
            Assert.NotEqual(before, Image(Command("MovingAverage")));
        }

        [Fact]
        public void DataLabelsFromTheContextMenuAreDrawn()
        {
            string reply = Open();
            Assert.Contains("'ToggleDataLabels', ''", HttpUtility.HtmlDecode(reply));
            Assert.NotEqual(Image(reply), Image(Command("ToggleDataLabels")));
        }

        [Fact]
        public void ErrorBarsAreDrawnOnTheSeries()
        {
            byte[] before = Image(Open());
            Assert.NotEqual(before, Image(Command("ErrorBar")));
        }

        [Fact]
        public void IndicatorAndErrorBarsStayOnLaterRequests()
        {
            Open();
            Command("MovingAverage");
            byte[] added = Image(Command("ErrorBar"));
            Command("ToggleMajorGridLines@axes=Default:y");
            // The grid is toggled off and back on, so the final image must equal the one with both
            // the indicator and the error bars, showing neither was lost.
            Assert.Equal(added, Image(Command("ToggleMajorGridLines@axes=Default:y")));
        }

        [Fact]
        public void TheMenuTargetsASeriesNamedWithAComma()
        {
            Open();
            // With Store on the series, names such as Amount, United States hold a comma, which
            // the next post must escape.
            Assert.Contains("series=\"Amount, United States\"", Callback("OlapClient1Series", "OlapChart", "drop@B:[Store]!>>1"));
            // as the menu's script posts the name: its comma escaped as a list item's, then as a parameter's
            string reply = Command("Delete@series=Amount\\\\, United States");
            Assert.DoesNotContain("series=\"Amount, United States\"", reply);
            Assert.Contains("series=\"Amount, Germany\"", reply);
        }

        static string[] Categories(string reply)
        {
            // Only image map areas whose ALT is followed by COORDS and TABINDEX count; the zoom
            // test compares their number and texts.
            return Regex.Matches(reply, "ALT=\"([^\"]*)\" COORDS=\"[^\"]*\" TABINDEX").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>The zoom command as the zoom bar sends it: the reply's zoom fields posted, the area's values set as given.</summary>
        string Zoom(string reply, string values)
        {
            // The area name comes from the element whose id ends in _Zoom; fields whose names
            // contain it get values, and the rest keep their decoded values from the reply.
            string area = Regex.Match(reply, "_Zoom\" area=\"([^\"]*)\"").Groups[1].Value;
            var fields = Regex.Matches(reply, "<input name=\"(OlapClient1Chart(?:Area|Zoom)[^\"]*)\"[^>]*value=\"([^\"]*)\"").Cast<Match>()
                .Select(m => m.Groups[1].Value + "=" + HttpUtility.UrlEncode(m.Groups[1].Value.Contains(area) ? values : HttpUtility.HtmlDecode(m.Groups[2].Value)));
            return Callback("OlapClient1Chart", "OlapChart", "ChartCmdzoom@" + area, string.Join("&", fields) + "&");
        }

        [Fact]
        public void TheCategoryAxisZoomsInAndScrolls()
        {
            string reply = Open();
            // Selecting pixels 10 to 100 of the horizontal axis must leave fewer category labels
            // than the full chart.
            string zoomed = Zoom(reply, "sel-start-px-h=10&sel-end-px-h=100&");
            Assert.True(Categories(zoomed).Length < Categories(reply).Length);
            Match bar = Regex.Match(zoomed, "scroll=\"(\\d+)\" step=\"(\\d+)\"");
            // The next position is the scroll offset plus one step: scroll 0 and step 2 send
            // position 2, and the labels shown must change.
            int next = int.Parse(bar.Groups[1].Value) + int.Parse(bar.Groups[2].Value);
            Assert.NotEqual(Categories(zoomed), Categories(Zoom(zoomed, "position-px-h=" + next + "&")));
        }

        [Fact]
        public void EveryChartTypeTheToolbarOffersIsDrawnFlatAndIn3D()
        {
            Open();
            // The toolbar's chart type links are read from the decoded page that Open loaded; 22
            // are expected.
            var types = Regex.Matches(HttpUtility.HtmlDecode(page), "OlapClient1Chart/SelectChartGroup/(SelectChart\\w+)->").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(22, types.Count);
            // The types are drawn flat, Toggle3D is sent once, and the same types are drawn again
            // in 3D.
            foreach (string type in types.Concat(new[] { "Toggle3D" }).Concat(types))
            {
                string reply = type == "Toggle3D" ? Command(type) : Toolbar("SelectChartGroup/" + type);
                Assert.DoesNotContain("Exception", reply);
                Assert.NotEmpty(Image(reply));
            }
        }

        [Fact]
        public void ContextMenuDefaultItemsShowTheirTexts()
        {
            string reply = HttpUtility.HtmlDecode(Open());
            foreach (string item in new[] { "ToggleMajorGridLines", "ToggleMinorGridLines", "ToggleInterlacedAxes", "ToggleReverseAxes", "BringToFront", "SendToBack", "Delete" })
                Assert.Matches("'" + item + "', '[^']*'\\);\">\\w", reply);
        }
    }
}
