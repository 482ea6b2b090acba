/*
 * The grid's header model: the items of a header (with their children, total item, tuple, state
 * and the spans the layout gives them), the depth levels a header is laid out in, the corner
 * title cell, and the base of both grid headers (name, style and data table).
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dundas.Olap.Data;
using Dundas.Olap.WebUIControls;
using Tuple = Dundas.Olap.Data.Tuple;

namespace ChartCommands
{
    /// <summary>
    /// Base of the two grid headers: the element name used in client ids, the header's style and
    /// the grid table it lays out. The item lists live in GridHeader.
    /// </summary>
    [Serializable]
    internal abstract class LayoutBase
    {
        private string name = string.Empty;

        public LayoutBase()
        {
        }

        private GridHeader Header
        {
            get { return (GridHeader)this; }
        }

        /// <summary>Name of the header element; client ids are built from it.</summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>0 for the header down the side (rows), 1 for the header across the top.</summary>
        public int GetHeaderType()
        {
            return (int)this.Header.GetDirection();
        }

        /// <summary>Sets the root items and lays the header out again.</summary>
        internal void LayOutRootItems(List<HeaderItem> roots)
        {
            this.Header.ReplaceRootItems(roots ?? new List<HeaderItem>());
        }
    }

    /// <summary>One cell of a grid header: a member caption with its children.</summary>
    [Serializable]
    internal class HeaderItem
    {
        private string caption;
        private string key = string.Empty;
        private HeaderState state;
        private HeaderItemType itemType = HeaderItemType.Details;
        private HeaderItem parent;
        private HeaderLeaf total;
        private Tuple tuple;
        private readonly List<HeaderItem> children = new List<HeaderItem>();
        private int width = 1;
        private int height = 1;
        private int start;

        public HeaderItem()
            : this(string.Empty, HeaderState.None)
        {
        }

        internal HeaderItem(string caption, HeaderState state)
        {
            this.caption = caption ?? string.Empty;
            this.state = state;
        }

        /// <summary>Sets the number of grid columns the cell spans.</summary>
        public void SetWidth(int val)
        {
            this.width = val;
        }

        /// <summary>Sets the number of grid rows the cell spans.</summary>
        public void SetHeight(int span)
        {
            this.height = span;
        }

        /// <summary>The first leaf position the cell covers.</summary>
        public int GetStart()
        {
            return this.start;
        }

        public void SetStart(int startIndex)
        {
            this.start = startIndex;
        }

        public object GetWidth()
        {
            return this.width;
        }

        public object GetHeight()
        {
            return this.height;
        }

        public Tuple GetTuple()
        {
            return this.tuple;
        }

        public void SetTuple(Tuple memberTuple)
        {
            this.tuple = memberTuple;
        }

        internal HeaderState GetState()
        {
            return this.state;
        }

        internal void SetState(HeaderState value)
        {
            this.state = value;
        }

        /// <summary>
        /// The cell's tuple as a script string, each member as "<level hash>/<member hash>" in hex,
        /// joined by commas: the expand/collapse request sends it back, and the grid finds the
        /// members of the tuple it drills by these hashes.
        /// </summary>
        public object GetId()
        {
            StringBuilder id = new StringBuilder();
            if (this.tuple != null)
            {
                foreach (Member member in this.tuple.Members)
                {
                    id.Append(id.Length > 0 ? "," : string.Empty).Append(member.LevelUniqueName.GetHashCode().ToString("X")).Append('/').Append(member.UniqueName.GetHashCode().ToString("X"));
                }
            }
            return System.Web.HttpUtility.JavaScriptStringEncode(id.ToString(), true);
        }

        public object GetCaption()
        {
            return this.caption;
        }

        public void SetCaption(string value)
        {
            this.caption = value ?? string.Empty;
        }

        internal List<HeaderItem> GetChildren()
        {
            return this.children;
        }

        internal HeaderItemType GetItemType()
        {
            return this.itemType;
        }

        internal void SetItemType(HeaderItemType value)
        {
            this.itemType = value;
        }

        /// <summary>Unique name of the member the cell stands for.</summary>
        public string GetKey()
        {
            return this.key;
        }

        public void SetKey(string keyValue)
        {
            this.key = keyValue ?? string.Empty;
        }

        internal HeaderItem GetParent()
        {
            return this.parent;
        }

        internal void SetParent(HeaderItem parentHeaderItem)
        {
            this.parent = parentHeaderItem;
        }

        /// <summary>The total cell that sums this cell's children, if any.</summary>
        internal HeaderLeaf GetTotal()
        {
            return this.total;
        }

        internal void SetTotal(HeaderLeaf totalParent)
        {
            this.total = totalParent;
        }
    }

    /// <summary>A header cell that can stand for a total.</summary>
    [Serializable]
    internal class HeaderLeaf : HeaderItem
    {
        public HeaderLeaf()
        {
        }

        internal HeaderLeaf(string caption, HeaderState state)
            : this(caption, state, HeaderItemType.Total)
        {
        }

        internal HeaderLeaf(string caption, HeaderState state, HeaderItemType type)
            : base(caption, state)
        {
            this.SetItemType(type);
        }
    }

    /// <summary>The items of one depth of a grid header, in the order the layout reached them.</summary>
    [Serializable]
    internal class HeaderLevel
    {
        private readonly GridHeader header;
        private readonly List<HeaderItem> items = new List<HeaderItem>();

        public HeaderLevel()
        {
        }

        internal HeaderLevel(GridHeader header)
        {
            this.header = header;
        }

        internal void AddItem(HeaderItem item)
        {
            this.items.Add(item);
        }

        internal List<HeaderItem> GetItems()
        {
            return this.items;
        }
    }

    /// <summary>The corner cell of the grid: its title and style.</summary>
    [Serializable]
    internal class CornerHeader : IDisposable
    {
        private OlapGridElementStyle style = new OlapGridElementStyle(StringDecoder.a("ᒽᓒᓝᓕᓎ"));
        private string title = string.Empty;

        public OlapGridElementStyle GetStyle()
        {
            return this.style;
        }

        public void SetStyle(OlapGridElementStyle value)
        {
            if (value != null)
            {
                this.style = value;
            }
        }

        public string GetTitle()
        {
            return this.title;
        }

        public void SetTitle(string value)
        {
            this.title = value ?? string.Empty;
        }

        public void Dispose()
        {
            if (this.style != null)
            {
                this.style.Dispose();
            }
        }
    }
}
