using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using FontInfo = System.Web.UI.WebControls.FontInfo;
using FontUnit = System.Web.UI.WebControls.FontUnit;
using Style = System.Web.UI.WebControls.Style;
using Dundas.Olap.Data.AdomdNet;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// Design-time jobs that run without a page designer: the type converters of the property
    /// grid and the UI type editors, through a stand-in grid context and editor service.
    /// </summary>
    public class DesignTimeTests
    {
        static Chart NewChart()
        {
            Chart chart = new Chart();
            chart.ChartAreas.Add(new ChartArea("Main"));
            chart.ChartAreas.Add(new ChartArea("Second"));
            chart.Legends.Add(new Legend("Side"));
            Series series = new Series("Sales", 2) { ChartArea = "Main" };
            chart.Series.Add(series);
            series.Points.Add(new DataPoint(1.0, 3.0));
            return chart;
        }

        /// <summary>Runs a step under a culture whose decimal separator is a comma.</summary>
        static T UnderCommaCulture<T>(Func<T> step)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { return step(); }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }

        public static IEnumerable<object[]> TextCases()
        {
            Chart chart = NewChart();
            Series dates = new Series("Dates") { XValueType = ChartValueTypes.DateTime };
            chart.Series.Add(dates);
            dates.Points.Add(new DataPoint(new DateTime(2024, 3, 5, 14, 30, 0).ToOADate(), 2.0));
            FontInfo font = new Style().Font;
            font.Name = "Arial";
            font.Size = FontUnit.Parse("10.5pt", CultureInfo.InvariantCulture);
            font.Bold = true;
            yield return new object[] { "ChartCommands.RectangleFConverter", chart, new RectangleF(1.5f, 2f, 10.25f, 20f), "1.5,2,10.25,20" };
            yield return new object[] { "ChartCommands.FloatArrayConverter", chart, new[] { 1.5f, 2f }, "1.5,2" };
            yield return new object[] { "Position", chart.ChartAreas["Main"], new ElementPosition(1.5f, 2f, 10.25f, 20f), "1.5,2,10.25,20" };
            yield return new object[] { "ChartCommands.FontInfoConverter", chart, font, null };
            yield return new object[] { "ChartCommands.YValuesConverter", dates.Points[0], new[] { 1.5, 2.0 }, "1.5,2" };
            yield return new object[] { "ChartCommands.XValueConverter", dates.Points[0], dates.Points[0].XValue, null };
            yield return new object[] { "PaletteCustomColors", chart, new[] { Color.Red, Color.Blue }, "Red; Blue" };
            yield return new object[] { "Dundas.Charting.WebControl.Design.AxisIntervalValueConverter", chart, 2.5, null };
            yield return new object[] { "Dundas.Charting.WebControl.Design.AxisElementIntervalValueConverter", chart, double.NaN, null };
            Axis dateAxis = chart.ChartAreas["Main"].AxisX;
            dateAxis.ValueType = ChartValueTypes.DateTime;
            yield return new object[] { "ChartCommands.AxisValueConverter", dateAxis, new DateTime(2024, 3, 5, 14, 30, 0).ToOADate(), null };
            yield return new object[] { "ChartCommands.DoubleSpecialValueConverter", chart.ChartAreas["Main"].AxisY, double.MaxValue, null };
            yield return new object[] { "ChartCommands.NaNValueConverter", chart.ChartAreas["Main"].AxisY, double.NaN, null };
        }

        /// <summary>
        /// Each converter (named, or the one the grid finds for a property of the instance) writes
        /// text that it reads back to the same value, under a comma-decimal culture too; where the
        /// grid persists the text, it is the invariant form.
        /// </summary>
        [Theory]
        [MemberData(nameof(TextCases))]
        public void ConverterReadsBackTheTextItWrites(string converterName, object instance, object value, string expected)
        {
            TypeConverter converter = converterName.Contains(".") ? DesignHost.Make<TypeConverter>(converterName) : TypeDescriptor.GetProperties(instance)[converterName].Converter;
            DesignHost grid = new DesignHost { Instance = instance };
            Assert.True(converter.CanConvertFrom(grid, typeof(string)));
            Assert.True(converter.CanConvertTo(grid, typeof(string)));
            string[] texts = UnderCommaCulture(() =>
            {
                string text = converter.ConvertToString(grid, value);
                object back = converter.ConvertFromString(grid, text);
                return new[] { text, converter.ConvertToString(grid, back) };
            });
            if (expected != null)
                Assert.Equal(expected, texts[0]);
            Assert.Equal(texts[0], texts[1]);
        }

        /// <summary>The rectangle converter shows a rectangle in the grid by its X, Y, Width and Height.</summary>
        [Fact]
        public void RectangleConverterShowsTheFourValuesOfARectangle()
        {
            TypeConverter converter = DesignHost.Make<TypeConverter>("ChartCommands.RectangleFConverter");
            PropertyDescriptorCollection shown = converter.GetProperties(new DesignHost { Instance = NewChart() }, new RectangleF(1.5f, 2f, 10.25f, 20f), null);
            Assert.Equal(new[] { "Height", "Width", "X", "Y" }, shown.Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
        }
        /// <summary>Each control names the page designer that keeps its links and shows it.</summary>
        [Theory]
        [InlineData(typeof(Chart), "Dundas.Charting.WebControl.Design.DundasChartDesigner")]
        [InlineData(typeof(OlapChart), "ChartCommands.OlapManagerLinkDesigner")]
        [InlineData(typeof(ChartToolbar), "ChartCommands.OlapChartDesigner")]
        [InlineData(typeof(OlapGrid), "ChartCommands.OlapManagerSiteDesigner")]
        [InlineData(typeof(OlapChartToolbar), "ChartCommands.OlapChartSiteDesigner")]
        [InlineData(typeof(OlapManager), "ManagerSupport.OlapManagerDesigner")]
        [InlineData(typeof(OlapClient), "ChartCommands.OlapClientDesigner")]
        public void ControlNamesItsPageDesigner(Type control, string designerName)
        {
            DesignerAttribute attribute = (DesignerAttribute)TypeDescriptor.GetAttributes(control)[typeof(DesignerAttribute)];
            Type designer = Type.GetType(attribute.DesignerTypeName, true);
            Assert.Equal(designerName, designer.FullName);
            Assert.True(typeof(System.Web.UI.Design.ControlDesigner).IsAssignableFrom(designer));
        }

        /// <summary>The grid shows the chart's own properties tab, the one the chart names.</summary>
        [Fact]
        public void GridShowsTheChartPropertiesTab()
        {
            using (PropertyGrid grid = new PropertyGrid())
            {
                grid.SelectedObject = NewChart();
                Assert.Contains("ChartCommands.ChartPropertyTab", grid.PropertyTabs.Cast<object>().Select(tab => tab.GetType().FullName));
            }
        }

        static string[] StandardValues(string converterName, DesignHost grid)
        {
            return DesignHost.Make<TypeConverter>(converterName).GetStandardValues(grid).Cast<object>().Select(Convert.ToString).ToArray();
        }

        /// <summary>The list the grid offers for a property of the grid's object.</summary>
        static string[] Listed(string property, DesignHost grid)
        {
            grid.PropertyDescriptor = TypeDescriptor.GetProperties(grid.Instance)[property];
            return grid.PropertyDescriptor.Converter.GetStandardValues(grid).Cast<object>().Select(Convert.ToString).ToArray();
        }

        /// <summary>The editor the grid opens for a property of the grid's object.</summary>
        static UITypeEditor Editor(string property, DesignHost grid)
        {
            grid.PropertyDescriptor = TypeDescriptor.GetProperties(grid.Instance)[property];
            return (UITypeEditor)grid.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
        }

        /// <summary>
        /// The name lists of the chart's elements and of the page's components, as the grid offers
        /// them for the series' and the chart's properties; the page's data sources include its
        /// data sets and tables.
        /// </summary>
        [Fact]
        public void NameConvertersListTheChartElementsAndThePageComponents()
        {
            Chart chart = NewChart();
            Series series = chart.Series[0];
            chart.ChartAreas["Main"].AxisY.SubAxes.Add(new SubAxis { Name = "Right" });
            Container page = new Container();
            page.Add(new OlapManager(), "Manager1");
            page.Add(new AdomdNetDataProvider(), "Provider1");
            page.Add(new OlapChart(), "Chart1");
            page.Add(new System.Data.DataView(), "View1");
            page.Add(new System.Data.DataSet(), "Set1");
            page.Add(new System.Data.DataTable(), "Table1");
            DesignHost grid = new DesignHost { Instance = series, Container = page };

            Assert.Equal(new[] { "Main", "Second" }, Listed("ChartArea", grid));
            Assert.Equal(new[] { "Default", "Side" }, Listed("Legend", grid));
            Assert.Equal(new[] { "Sales" }, StandardValues("ChartCommands.SeriesNameConverter", new DesignHost { Instance = new SeriesSource(chart) }));
            string[] types = Listed("ChartType", grid);
            Assert.Contains("Column", types);
            Assert.Equal(types.OrderBy(t => t, StringComparer.CurrentCulture), types);
            // a multiple selection of series lists the sub-axes of the first one's axis
            PropertyDescriptor subAxisName = TypeDescriptor.GetProperties(series)["YAxisSubAxisName"];
            DesignHost subAxis = new DesignHost { Instance = new[] { series }, PropertyDescriptor = subAxisName };
            Assert.Equal(new[] { "Right" }, subAxisName.Converter.GetStandardValues(subAxis).Cast<string>());
            // no page designer: no data source fields, only the unset entry
            Assert.Equal(new[] { "(none)" }, Listed("ValueMemberX", grid));
            Assert.Equal(new[] { "(none)" }, Listed("ValueMembersY", grid));
            // the Y value members of a series with two Y values are checked in a drop-down list
            Assert.Equal(UITypeEditorEditStyle.DropDown, Editor("ValueMembersY", grid).GetEditStyle(grid));
            Assert.Equal(new[] { "View1", "Set1", "Table1", "(none)" }, Listed("DataSource", new DesignHost { Instance = chart, Container = page }));

            string unset = StandardValues("ManagerSupport.DataProviderNameConverter", new DesignHost { Container = new Container() }).Single();
            Assert.Equal(new[] { "Provider1", unset }, StandardValues("ManagerSupport.DataProviderNameConverter", grid));
            Assert.Equal(new[] { "Provider1", unset }, StandardValues("ChartCommands.DataProviderNameConverter", grid));
            Assert.Equal(new[] { "Manager1", unset }, StandardValues("ChartCommands.OlapManagerNameConverter", grid));
            Assert.Equal(new[] { "Chart1", unset }, StandardValues("ChartCommands.ChartNameConverter", grid));
            Assert.Equal(new[] { "Chart1", unset }, StandardValues("ChartCommands.ChartNameConverter2", grid));
        }

        /// <summary>The grid offers the special values of an axis' scale, crossing and intervals in their drop-downs.</summary>
        [Fact]
        public void AxisPropertiesOfferTheirSpecialValues()
        {
            Axis axis = NewChart().ChartAreas["Main"].AxisY;
            Func<object, string, object[]> offered = (element, property) =>
                TypeDescriptor.GetProperties(element)[property].Converter.GetStandardValues(new DesignHost { Instance = element }).Cast<object>().ToArray();
            Assert.Equal(new object[] { double.NaN }, offered(axis, "Minimum"));
            Assert.Equal(new object[] { double.NaN, double.MinValue, double.MaxValue }, offered(axis, "Crossing"));
            Assert.Equal(new object[] { 0.0 }, offered(axis, "Interval"));
            Assert.Equal(new object[] { double.NaN, 0.0 }, offered(axis.MajorTickMark, "Interval"));
            Assert.Equal(new object[] { double.NaN, 0.0 }, offered(axis.LabelStyle, "Interval"));
        }

        /// <summary>An object the series name list asks for the series it may bind to.</summary>
        public class SeriesSource
        {
            readonly Chart chart;
            public SeriesSource(Chart chart) { this.chart = chart; }
            public SeriesCollection GetSeriesForBinding(Type type) { return chart.Series; }
        }

        /// <summary>The unset value the ID lists offer is not written into the page's markup.</summary>
        [Fact]
        public void ControlsTreatTheUnsetValueOfTheirListsAsUnset()
        {
            string unset = StandardValues("ChartCommands.OlapManagerNameConverter", new DesignHost { Container = new Container() }).Single();
            Assert.False(new OlapPager { OlapManagerID = unset }.ShouldSerializeOlapManagerID());
            Assert.False(new OlapManager { DataProviderID = unset }.ShouldSerializeDataProviderID());
            OlapClient client = new OlapClient { DataProviderID = unset };
            Assert.False(client.ShouldSerializeDataProviderID());
            Assert.True(new OlapClient { DataProviderID = "Provider1" }.ShouldSerializeDataProviderID());
        }

        /// <summary>Word wrapping, on by default, is written into the page's markup once it is turned off.</summary>
        [Fact]
        public void GridWritesWordWrappingTurnedOff()
        {
            var grid = new OlapGrid();
            PropertyDescriptor wrapping = TypeDescriptor.GetProperties(grid)["EnableWordWrapping"];
            Assert.False(wrapping.ShouldSerializeValue(grid));
            grid.EnableWordWrapping = false;
            Assert.True(wrapping.ShouldSerializeValue(grid));
        }

        /// <summary>
        /// The custom attributes of a series show as one property each, typed and range checked,
        /// stored as invariant text; the whole string reads and writes the series' attributes.
        /// </summary>
        [Fact]
        public void CustomAttributesConverterEditsEachAttributeAndTheWholeString()
        {
            Series series = NewChart().Series[0];
            CustomAttributes attributes = series.CustomAttributesEx;
            TypeConverter converter = TypeDescriptor.GetConverter(attributes);
            DesignHost grid = new DesignHost { Instance = series };
            PropertyDescriptor width = converter.GetProperties(grid, attributes)["PointWidth"];
            UnderCommaCulture(() => { width.SetValue(attributes, 1.5f); return 0; });
            Assert.Equal("1.5", series["PointWidth"]);
            Assert.Equal(1.5f, width.GetValue(attributes));
            Assert.Throws<InvalidOperationException>(() => width.SetValue(attributes, 5f));
            Assert.Contains("PointWidth=1.5", converter.ConvertToString(grid, attributes));
            converter.ConvertFrom(grid, CultureInfo.InvariantCulture, "DrawingStyle=Cylinder");
            Assert.Equal("Cylinder", series["DrawingStyle"]);
        }
        /// <summary>Each editor tells the grid how it edits: by a drop-down, by a form, or in place.</summary>
        [Theory]
        [InlineData("ChartCommands.ValueDropDownEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("ChartCommands.FlagsValueEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("Dundas.Olap.Manager.FlagsEnumUITypeEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("ChartCommands.CommandDropDownEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("ChartCommands.YValuesEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("ChartCommands.ContextYValuesEditor", UITypeEditorEditStyle.DropDown)]
        [InlineData("ChartCommands.StringEditor", UITypeEditorEditStyle.Modal)]
        [InlineData("ChartCommands.KeywordValueEditor", UITypeEditorEditStyle.Modal)]
        [InlineData("ChartCommands.UrlTypeEditor", UITypeEditorEditStyle.Modal)]
        [InlineData("ChartCommands.SeriesFactory", UITypeEditorEditStyle.Modal)]
        [InlineData("ChartCommands.HatchStyleEditor", UITypeEditorEditStyle.None)]
        [InlineData("ChartCommands.ChartPaletteEditor", UITypeEditorEditStyle.None)]
        public void EditorReportsItsEditStyle(string editorName, UITypeEditorEditStyle style)
        {
            DesignHost grid = new DesignHost { Instance = NewChart().Series[0] };
            Assert.Equal(style, DesignHost.Make<UITypeEditor>(editorName).GetEditStyle(grid));
        }

        /// <summary>The hatch, palette and chart type editors of a series paint their preview into the grid's cell.</summary>
        [Theory]
        [InlineData("BackHatchStyle", ChartHatchStyle.Cross)]
        [InlineData("Palette", ChartColorPalette.Pastel)]
        [InlineData("ChartType", "Column")]
        public void EditorPaintsItsPreview(string property, object value)
        {
            DesignHost grid = new DesignHost { Instance = NewChart().Series[0] };
            UITypeEditor editor = Editor(property, grid);
            Assert.True(editor.GetPaintValueSupported(grid));
            using (Bitmap cell = new Bitmap(24, 12))
            {
                using (Graphics g = Graphics.FromImage(cell))
                {
                    g.Clear(Color.White);
                    editor.PaintValue(new PaintValueEventArgs(grid, value, g, new Rectangle(0, 0, 24, 12)));
                }
                int painted = Enumerable.Range(0, 24).Count(x => cell.GetPixel(x, 6).ToArgb() != Color.White.ToArgb());
                Assert.True(painted > 12, painted + " of 24 pixels painted");
            }
        }

        /// <summary>
        /// The drop-down editors return what is picked in their list: a number confirmed by OK
        /// (closing the drop-down, and of the property's own type), the flags that are checked.
        /// </summary>
        [Fact]
        public void DropDownEditorsReturnTheValuePickedInTheirList()
        {
            DesignHost grid = new DesignHost { Instance = NewChart() };
            UITypeEditor number = DesignHost.Make<UITypeEditor>("ChartCommands.ValueDropDownEditor");
            grid.DropDown = c => { c.Controls.OfType<NumericUpDown>().Single().Value = 7; c.Controls.OfType<Button>().Single().PerformClick(); };
            Assert.Equal(7, number.EditValue(grid, grid, 3));
            Assert.True(grid.Closed);
            Assert.Equal((byte)7, number.EditValue(grid, grid, (byte)3));

            grid.DropDown = c => { CheckedListBox list = (CheckedListBox)c; list.SetItemChecked(list.Items.IndexOf("Legend"), true); };
            foreach (string flags in new[] { "ChartCommands.FlagsValueEditor", "Dundas.Olap.Manager.FlagsEnumUITypeEditor" })
                Assert.Equal(ContextElementType.Series | ContextElementType.Legend,
                    DesignHost.Make<UITypeEditor>(flags).EditValue(grid, grid, ContextElementType.Series));

            // the command picker lists the chart's commands and their sub-commands
            Chart chart = NewChart();
            CommandUIItem item = new CommandUIItem();
            chart.UI.Toolbar.Items.Add(item);
            Command[] picked = new Command[1];
            grid = new DesignHost { Instance = item, PropertyDescriptor = TypeDescriptor.GetProperties(item)["Command"] };
            grid.DropDown = c =>
            {
                System.Windows.Forms.ListBox list = c.Controls.OfType<System.Windows.Forms.ListBox>().Single();
                Assert.Same(list.Items[0], list.SelectedItem);
                picked[0] = list.Items.Cast<Command>().Last();
                list.SelectedItem = picked[0];
            };
            object command = DesignHost.Make<UITypeEditor>("ChartCommands.CommandDropDownEditor").EditValue(grid, grid, chart.UI.Commands[0]);
            Assert.Same(picked[0], command);
        }

        /// <summary>
        /// The form editors of the chart's properties return what their form holds on OK: the
        /// label format picked in the list; the label text with its keywords, quotes and
        /// backslashes as typed; the series, point, annotation, area and title the collection
        /// forms add.
        /// </summary>
        [Fact]
        public void FormEditorsReturnTheValueTheirFormHolds()
        {
            Series series = NewChart().Series[0];
            DesignHost grid = new DesignHost { Instance = series };
            grid.Dialog = form => { form.Controls.OfType<ListBox>().Single().SelectedItem = "N2"; return DialogResult.OK; };
            Assert.Equal("N2", Editor("LabelFormat", grid).EditValue(grid, grid, "C"));

            Color keywordColor = Color.Empty, textColor = Color.Empty;
            const string title = "Sales #VALY{N2} of 5\" C:\\temp {x}";
            grid.Dialog = form =>
            {
                // the keywords the series' label may hold are marked in the text
                RichTextBox text = Descendants(form).OfType<RichTextBox>().Single();
                text.Select(text.Text.IndexOf("#VALY"), 5);
                keywordColor = text.SelectionColor;
                text.Select(0, 5);
                textColor = text.SelectionColor;
                Descendants(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            };
            Assert.Equal(title, Editor("Label", grid).EditValue(grid, grid, title));
            Assert.NotEqual(textColor, keywordColor);

            // the collection forms add an item of the chart: a series under a free name in an
            // area of the chart, a point of the series, an annotation, an area under a free name,
            // a title
            Chart chart = series.Chart;
            chart.Series.Add(new Series("Series2"));
            foreach (object[] edit in new[] { new object[] { chart, "Series", chart.Series }, new object[] { series, "Points", series.Points },
                new object[] { chart, "Annotations", chart.Annotations }, new object[] { chart, "ChartAreas", chart.ChartAreas },
                new object[] { chart, "Titles", chart.Titles } })
            {
                grid = new DesignHost { Instance = edit[0], Dialog = Add };
                Editor((string)edit[1], grid).EditValue(grid, grid, edit[2]);
            }
            Assert.Equal(new[] { "Sales@Main", "Series2@Default", "Series3@Main" }, chart.Series.Cast<Series>().Select(s => s.Name + "@" + s.ChartArea));
            Assert.Same(series, series.Points[1].Series);
            Assert.Same(chart, chart.Annotations[0].Chart);
            Assert.Equal(3, chart.ChartAreas.Cast<ChartArea>().Select(a => a.Name).Where(n => n.Length > 0).Distinct().Count());
            Assert.Equal(1, chart.Titles.Count);
        }

        /// <summary>A keyword inserted while the caret stands inside another keyword goes after that keyword.</summary>
        [Fact]
        public void KeywordEditorInsertsAKeywordAfterTheKeywordAtTheCaret()
        {
            DesignHost grid = new DesignHost { Instance = NewChart().Series[0] };
            grid.Dialog = form =>
            {
                RichTextBox text = Descendants(form).OfType<RichTextBox>().Single();
                text.Select(text.Text.IndexOf("#VALY") + 3, 0);
                var answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    Form keyword = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "KeywordFormatDialog" && f.Visible);
                    if (keyword == null)
                        return;
                    answer.Dispose();
                    keyword.AcceptButton.PerformClick();
                };
                answer.Start();
                Descendants(form).OfType<Button>().Single(b => b.Text == "Insert Keyword...").PerformClick();
                Descendants(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            };
            Assert.Matches("^Sales #VALY\\{N2\\} #\\w+ of 5$", (string)Editor("Label", grid).EditValue(grid, grid, "Sales #VALY{N2} of 5"));
        }

        /// <summary>
        /// The object editor shows the object, or the selected item of a list, in its property
        /// grid under the item's type and name; a list without a selected item is refused.
        /// </summary>
        [Fact]
        public void ObjectEditorShowsTheSelectedItemInItsGrid()
        {
            Chart chart = NewChart();
            UITypeEditor editor = DesignHost.Make<UITypeEditor>("ChartCommands.ObjectEditor");
            object shown = null;
            string caption = null;
            DesignHost grid = new DesignHost { Instance = chart, Dialog = form =>
            {
                shown = form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                caption = form.Controls.OfType<Label>().Single().Text;
                return DialogResult.OK;
            } };
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(grid));
            Assert.Throws<ArgumentException>(() => editor.EditValue(grid, grid, chart.Legends));
            editor.GetType().GetMethod("SetSelectedIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(editor, new object[] { 1 });
            Assert.Same(chart.Legends, editor.EditValue(grid, grid, chart.Legends));
            Assert.Same(chart.Legends["Side"], shown);
            Assert.Equal("Legend (Side)", caption);
        }

        /// <summary>
        /// While the object editor's form is open, a change of another component of the page is
        /// passed on to the grid once; a change of the edited component itself is not.
        /// </summary>
        [Fact]
        public void ObjectEditorPassesOnChangesOfOtherComponents()
        {
            System.ComponentModel.Design.DesignSurface page = new System.ComponentModel.Design.DesignSurface();
            System.ComponentModel.Design.IComponentChangeService changes = (System.ComponentModel.Design.IComponentChangeService)page.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
            Chart chart = NewChart();
            int[] told = new int[2];
            DesignHost grid = new DesignHost { Instance = chart, Page = page };
            grid.Dialog = form =>
            {
                changes.OnComponentChanged(chart, null, null, null);
                told[0] = grid.Changes;
                changes.OnComponentChanged(new OlapManager(), null, null, null);
                changes.OnComponentChanged(new OlapManager(), null, null, null);
                told[1] = grid.Changes;
                return DialogResult.OK;
            };
            DesignHost.Make<UITypeEditor>("ChartCommands.ObjectEditor").EditValue(grid, grid, chart.Legends["Side"]);
            Assert.Equal(new[] { 0, 1 }, told);
        }

        /// <summary>The form the grid opens for an area's axes edits them in a grid that shows its help.</summary>
        [Fact]
        public void AxisArrayEditorEditsTheAxes()
        {
            ChartArea area = NewChart().ChartAreas["Main"];
            Axis[] axes = { area.AxisX, area.AxisY, area.AxisX2, area.AxisY2 };
            bool help = false;
            DesignHost grid = new DesignHost { Instance = area, Dialog = form =>
            {
                help = Descendants(form).OfType<PropertyGrid>().Single().HelpVisible;
                Descendants(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            } };
            Assert.Equal(axes, (Axis[])Editor("Axes", grid).EditValue(grid, grid, area.Axes));
            Assert.True(help);
        }

        /// <summary>
        /// The legend forms add a legend to the chart, a custom item and cell columns to a legend,
        /// a cell to an item; legends, columns and cells under the next free number of their kind.
        /// </summary>
        [Fact]
        public void LegendCollectionFormsAddItemsUnderFreeNames()
        {
            Chart chart = NewChart();
            Legend legend = chart.Legends["Side"];
            LegendItem item = new LegendItem();
            legend.CustomItems.Add(item);
            foreach (object[] edit in new[] { new object[] { chart, "Legends", chart.Legends }, new object[] { legend, "CustomItems", legend.CustomItems },
                new object[] { legend, "CellColumns", legend.CellColumns }, new object[] { legend, "CellColumns", legend.CellColumns },
                new object[] { item, "Cells", item.Cells } })
            {
                DesignHost grid = new DesignHost { Instance = edit[0], Dialog = Add };
                Editor((string)edit[1], grid).EditValue(grid, grid, edit[2]);
            }
            Assert.EndsWith("3", chart.Legends[2].Name);
            Assert.Equal(2, legend.CustomItems.Count);
            string[] columns = legend.CellColumns.Select(c => c.Name).ToArray();
            Assert.Equal(columns[0].TrimEnd('1') + "2", columns[1]);
            Assert.EndsWith("1", item.Cells[0].Name);
        }

        /// <summary>
        /// The command items form, the editor of a command's sub-commands, adds a user command;
        /// while it is edited its grid hides what such a command does not use.
        /// </summary>
        [Fact]
        public void CommandItemsEditorAddsASubCommand()
        {
            Command command = new Command();
            PropertyDescriptor subCommands = TypeDescriptor.GetProperties(command)["SubCommands"];
            int shown = 0, all = 0;
            DesignHost grid = new DesignHost { Instance = command, PropertyDescriptor = subCommands, Dialog = form =>
            {
                Descendants(form).OfType<Button>().Single(b => b.Text == "Add").PerformClick();
                object added = Descendants(form).OfType<PropertyGrid>().Single().SelectedObject;
                shown = TypeDescriptor.GetConverter(added).GetProperties(added).Count;
                all = TypeDescriptor.GetProperties(added).Count;
                Descendants(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            } };
            ((UITypeEditor)subCommands.GetEditor(typeof(UITypeEditor))).EditValue(grid, grid, command.SubCommands);
            Assert.Equal(ChartCommandType.UserDefined, command.SubCommands.Cast<Command>().Last().CommandType);
            Assert.InRange(shown, 1, all - 1);
        }

        /// <summary>
        /// The URL editors return the URL picked in the page designer's picker, the value itself
        /// when it is cancelled; a collection item's editor also finds the picker through its grid.
        /// </summary>
        [Fact]
        public void UrlEditorsReturnTheUrlPicked()
        {
            DesignHost grid = new DesignHost { PickUrl = url => url == "a.png" ? "~/b.png" : null };
            UITypeEditor editor = DesignHost.Make<UITypeEditor>("ChartCommands.UrlTypeEditor");
            Assert.Equal("~/b.png", editor.EditValue(grid, grid, "a.png"));
            Assert.Equal("c.png", editor.EditValue(grid, grid, "c.png"));
            Assert.Equal("a.png", editor.EditValue(grid, new DesignHost(), "a.png"));
            Assert.Equal("~/b.png", DesignHost.Make<UITypeEditor>("Dundas.Olap.WebUIControls.Design.CollectionItemUrlEditor").EditValue(grid, new DesignHost(), "a.png"));
        }

        /// <summary>
        /// The smart tags' Add Chart Area adds an area under a free name beside the chart's
        /// "Default" area; Delete Area moves the series drawn in the deleted area to another area.
        /// </summary>
        [Fact]
        public void SmartTagsAddAndDeleteChartAreas()
        {
            Chart chart = new Chart();
            chart.ChartAreas.Add("Default");
            chart.Series.Add("Sales");
            object actions = ActionList(chart);
            Assert.True((bool)Run(actions, "ChartAddAreaCallBack", chart));
            string added = chart.ChartAreas[1].Name;
            Assert.NotEqual("", added);
            Assert.True((bool)Run(actions, "ChartDeleteAreaCallBack", chart.ChartAreas["Default"]));
            Assert.Equal(new[] { added }, chart.ChartAreas.Cast<ChartArea>().Select(a => a.Name));
            Assert.Equal(added, chart.Series["Sales"].ChartArea);
        }

        /// <summary>
        /// With a series selected, the smart tags hide its value members while the page offers no
        /// data fields for them (their list holds only the unset entry).
        /// </summary>
        [Fact]
        public void SmartTagsHideValueMembersWithoutDataFields()
        {
            Chart chart = NewChart();
            object actions = ActionList(chart);
            foreach (string member in new[] { "ValueMemberX", "ValueMembersY" })
            {
                PropertyDescriptor smartTag = DesignHost.Make<PropertyDescriptor>("ChartCommands.ChartPropertyDescriptor", chart.Series[0],
                    TypeDescriptor.GetProperties(chart.Series[0])[member], DesignHost.Make<object>("ChartCommands.PropertyEntry", member), actions);
                Assert.False(smartTag.IsBrowsable);
            }
        }

        /// <summary>The smart tags' Y value members of a series with two Y values are checked in a drop-down list.</summary>
        [Fact]
        public void SmartTagsOfferTheYValueMembersInADropDown()
        {
            Chart chart = NewChart();
            object actions = ActionList(chart);
            PropertyDescriptor smartTag = DesignHost.Make<PropertyDescriptor>("ChartCommands.ChartPropertyDescriptor", chart.Series[0],
                TypeDescriptor.GetProperties(chart.Series[0])["ValueMembersY"], DesignHost.Make<object>("ChartCommands.PropertyEntry", "ValueMembersY"), actions);
            DesignHost panel = new DesignHost { Instance = actions, PropertyDescriptor = smartTag };
            Assert.Equal(UITypeEditorEditStyle.DropDown, ((UITypeEditor)smartTag.GetEditor(typeof(UITypeEditor))).GetEditStyle(panel));
        }

        /// <summary>
        /// The chart designer's action list. Mono's page-designer base cannot be constructed, so
        /// the designer is made without its constructor and given only its chart.
        /// </summary>
        static object ActionList(Chart chart)
        {
            object designer = FormatterServices.GetUninitializedObject(typeof(Chart).Assembly.GetType("Dundas.Charting.WebControl.Design.DundasChartDesigner", true));
            GC.SuppressFinalize(designer);
            typeof(ComponentDesigner).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Single(f => f.FieldType == typeof(IComponent)).SetValue(designer, chart);
            return DesignHost.Make<object>("Dundas.Charting.WebControl.Design.ChartActionList", designer);
        }

        /// <summary>Runs a smart-tag action's step, as its transaction would.</summary>
        static object Run(object actions, string callBack, object context)
        {
            return actions.GetType().GetMethod(callBack, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(actions, new[] { context });
        }

        /// <summary>A collection form's Add button, then its OK button.</summary>
        static DialogResult Add(Form form)
        {
            Descendants(form).OfType<Button>().Single(b => b.Text == "Add").PerformClick();
            Descendants(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            return DialogResult.OK;
        }

        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
