// Stand-in for the chart engine the OLAP chart derives from and calls (not in this repo): plain object model and a System.Drawing renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using ChartCommands;
using Dundas.Olap.WebUIControls;
using Dundas.Charting.WebControl.ChartTypes;
using Dundas.Charting.WebControl.Utilities;


namespace Dundas.Olap.WebUIControls
{
    /// <summary>A list kept in insertion order, with lookup by name.</summary>
    public class NamedList<T> : CollectionBase, IEnumerable<T>
    {
        private readonly Func<T, string> nameOf;
        internal NamedList(Func<T, string> nameOf) { this.nameOf = nameOf; }
        public int GetIndex(string name)
        {
            for (int i = 0; i < List.Count; i++) if (nameOf((T)List[i]) == name) return i;
            return -1;
        }
        public int IndexOf(object item) { return item is string ? GetIndex((string)item) : List.IndexOf(item); }
        public T this[object key]
        {
            get
            {
                if (key is string) { int i = GetIndex((string)key); if (i < 0) throw new ArgumentException("Element '" + key + "' was not found."); return (T)List[i]; }
                return (T)List[Convert.ToInt32(key)];
            }
            set
            {
                int i = key is string ? GetIndex((string)key) : Convert.ToInt32(key);
                List[i] = value;
            }
        }
        public int Add(T item) { return List.Add(item); }
        public void Insert(int index, T item) { List.Insert(index, item); }
        public void Remove(T item) { List.Remove(item); }
        public new IEnumerator<T> GetEnumerator() { foreach (T item in List) yield return item; }
    }

    public class Legend
    {
        public Legend() : this("Default") { }
        public Legend(string name) { Name = name; }
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public Color BackColor { get; set; } = Color.White;
        public Color BorderColor { get; set; } = Color.Gray;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderStyle { get; set; } = ChartDashStyle.Solid;
        public int ShadowOffset { get; set; }
        public Color ShadowColor { get; set; } = Color.FromArgb(128, 0, 0, 0);
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Font Font { get; set; } = new Font(ChartPicture.GetDefaultFontFamily(), 8f);
        public Color FontColor { get; set; } = Color.Black;
        public bool DockInsideChartArea { get; set; }
        [TypeConverter(typeof(ChartAreaNameConverter))]
        public string DockToChartArea { get; set; } = "NotSet";
        [TypeConverter(typeof(ElementPositionConverter))]
        public ElementPosition Position { get; set; } = new ElementPosition();
        public LegendDocking Docking { get; set; } = LegendDocking.Right;
        public StringAlignment Alignment { get; set; }
        public LegendStyle LegendStyle { get; set; }
        [Editor(typeof(LegendCellColumnCollectionEditor), typeof(UITypeEditor))]
        public LegendCellColumnCollection CellColumns { get; set; } = new LegendCellColumnCollection();
        [Editor(typeof(LegendItemsCollectionEditor), typeof(UITypeEditor))]
        public LegendItemsCollection CustomItems { get; set; } = new LegendItemsCollection();
        public Chart Chart { get; set; }
        /// <summary>The series shown in this legend, by name.</summary>
        public SeriesCollection GetSeries() { return Chart == null ? null : Chart.Series; }
    }

    public class LegendCollection : NamedList<Legend>
    {
        public LegendCollection() : base(l => l.Name) { }
        public Legend Add(string name) { Legend l = new Legend(name); Add(l); return l; }
        /// <summary>Adds a legend; names are keys, so one of the same name (the chart's own "Default") gives way to it.</summary>
        public new int Add(Legend item)
        {
            int i = GetIndex(item.Name);
            if (i < 0) return base.Add(item);
            this[i] = item;
            return i;
        }
    }

    public class LegendItem
    {
        public LegendItem() { }
        public LegendItem(string name, Color color, string image) { Name = name; Color = color; Image = image; }
        public string Name { get; set; } = "";
        public Color Color { get; set; }
        public string Image { get; set; } = "";
        public MarkerStyle MarkerStyle { get; set; }
        public Legend Legend { get; set; }
        public string SeriesName { get; set; } = "";
        [Editor(typeof(LegendCellCollectionEditor), typeof(UITypeEditor))]
        public LegendCellCollection Cells { get; set; } = new LegendCellCollection();
    }

    public class LegendItemsCollection : NamedList<LegendItem>
    {
        public LegendItemsCollection() : base(i => i.Name) { }
    }

    public class LegendCell
    {
        public string Name { get; set; } = "";
    }

    public class LegendCellCollection : NamedList<LegendCell>
    {
        public LegendCellCollection() : base(c => c.Name) { }
    }

    public class LegendCellColumn
    {
        internal Legend legend;
        public string Name { get; set; } = "";
        public Legend GetLegend() { return legend; }
    }

    public class LegendCellColumnCollection : NamedList<LegendCellColumn>
    {
        public LegendCellColumnCollection() : base(c => c.Name) { }
    }

    public class Title
    {
        public Title() : this("") { }
        public Title(string text) : this(text, Docking.Top) { }
        public Title(string text, Docking docking) { Text = text; Docking = docking; }
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
        public Font Font { get; set; } = new Font(ChartPicture.GetDefaultFontFamily(), 8f);
        public Color Color { get; set; } = Color.Black;
        public Docking Docking { get; set; }
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
        [TypeConverter(typeof(ElementPositionConverter))]
        public ElementPosition Position { get; set; } = new ElementPosition();
        [TypeConverter(typeof(ChartAreaNameConverter))]
        public string DockToChartArea { get; set; } = "";
        public bool DockInsideChartArea { get; set; } = true;
    }

    /// <summary>Titles in order; IndexOf and the indexer also take a title name.</summary>
    public class TitleCollection : NamedList<Title>
    {
        public TitleCollection() : base(t => t.Name) { }
        public Title Add(string text) { Title t = new Title(text); Add(t); return t; }
        public Title Add(string text, Docking docking) { Title t = new Title(text, docking); Add(t); return t; }
    }
}
