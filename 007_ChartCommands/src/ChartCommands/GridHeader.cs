/*
 * Lays out a header's root items into depth levels and gives each item a start index and span,
 * calling abstract hooks that subclasses supply. ReplaceRootItems is the entry point: it stores
 * the roots, calls InitHeader to rebuild the levels and the leaf list, and then runs CalcSpan over
 * each root. InitHeader moves a leading Total root to the end before any levels are built, and
 * reports the move through ExchangeTotal. The levels list, leafItems and totalSpanCount are shared
 * state that InitHeader resets, so CalcSpan must follow InitHeader for start indexes to begin at
 * zero. Dispose clears the lists and releases the style and the table's columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// The layout steps here only call AssignSpan, ExchangeTotal and GetMaxPosition; what those do
    /// with spans and positions is up to each subclass.
    /// </summary>
    [Serializable]
    abstract class GridHeader : LayoutBase, IDisposable
    {
        protected bool isReversed;
        protected int currentLevel;
        private Point offset;
        private Size size;
        /// <summary>
        /// A null or empty list makes InitHeader stop after resetting levels, leafItems and totalSpanCount.
        /// </summary>
        private System.Collections.Generic.List<HeaderItem> rootItems;

        protected string caption = string.Empty;
        /// <summary>
        /// Collects, in depth-first order, every item whose GetChildren() list is empty, as BuildLevels
        /// reaches it.
        /// </summary>
        protected System.Collections.Generic.List<HeaderItem> leafItems = new System.Collections.Generic.List<HeaderItem>();

        protected Dundas.Olap.WebUIControls.Direction direction;

        /// <summary>
        /// A running count of leaf positions used while CalcSpan runs; each leaf adds one, and
        /// InitHeader sets it back to zero.
        /// </summary>
        protected int totalSpanCount;

        protected Dundas.Olap.WebUIControls.OlapGridElementStyle elementStyle;

        protected System.Data.DataTable dataTable;

        /// <summary>
        /// Holds one HeaderLevel per depth, with index 0 for the roots; it is created in the
        /// constructor, so it is never null.
        /// </summary>
        protected System.Collections.Generic.List<HeaderLevel> levels;

        protected abstract void AssignSpan(HeaderItem item, int val);

        protected abstract void ExchangeTotal(int oldPosition, int newPosition);

        protected abstract int GetMaxPosition();

        [System.Runtime.CompilerServices.SpecialName]
        public System.Data.DataTable GetDataTable()
        {
            return this.dataTable;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetDataTable(System.Data.DataTable value)
        {
            this.dataTable = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetCaption()
        {
            return this.caption;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetCaption(string value)
        {
            this.caption = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.Generic.List<HeaderItem> GetLeafItems()
        {
            return this.leafItems;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Drawing.Point GetOffset()
        {
            return this.offset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOffset(System.Drawing.Point value)
        {
            this.offset = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.Size GetSize()
        {
            return this.size;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSize(System.Drawing.Size value)
        {
            this.size = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.Generic.List<HeaderItem> GetRootItems()
        {
            return this.rootItems;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetRootItems(System.Collections.Generic.List<HeaderItem> value)
        {
            this.rootItems = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.Generic.List<HeaderLevel> GetLevels()
        {
            return this.levels;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.Generic.List<HeaderItem> GetRootItemsView()
        {
            return this.rootItems;
        }

        /// <summary>
        /// InitHeader has to run before the CalcSpan loop because it zeroes totalSpanCount, which
        /// CalcSpan reads as the first start index of each subtree.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal void ReplaceRootItems(System.Collections.Generic.List<HeaderItem> value)
        {
            this.rootItems = value;
            this.InitHeader();
            System.Collections.Generic.List<HeaderItem>.Enumerator enumerator = this.rootItems.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    HeaderItem rootItem = enumerator.Current;
                    this.CalcSpan(rootItem);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetCurrentLevel()
        {
            return this.currentLevel;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetCurrentLevel(int value)
        {
            this.currentLevel = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Dundas.Olap.WebUIControls.Direction GetDirection()
        {
            return this.direction;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Dundas.Olap.WebUIControls.OlapGridElementStyle GetElementStyle()
        {
            return this.elementStyle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetElementStyle(Dundas.Olap.WebUIControls.OlapGridElementStyle value)
        {
            this.elementStyle = value;
        }

        /// <summary>
        /// A depth-first walk. A new HeaderLevel is added the first time a depth is reached; this
        /// works because recursion goes down one depth at a time, so levels.Count is never below
        /// level. The item goes to its level's AddItem() only after all its descendants are done, and
        /// totalOffset is passed down unchanged.
        /// </summary>
        private void BuildLevels(HeaderItem item, int level, int totalOffset)
        {
            if (this.levels.Count == level)
            {
                this.levels.Add(new HeaderLevel(this));
            }

            if (((item.GetChildren().Count > 0)))
            {
                System.Collections.Generic.List<HeaderItem>.Enumerator enumerator = item.GetChildren().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        HeaderItem child = enumerator.Current;

                        this.BuildLevels(child, level + 1, totalOffset);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }

                if ((item.GetChildren().Count == 0))
                {
                    this.leafItems.Add(item);
                }
            }
            else
            {
                this.leafItems.Add(item);
            }

            (this.levels[level]).AddItem(item);
        }

        /// <summary>
        /// Each item with an empty GetChildren() list gets the number of levels from its own depth to the
        /// bottom. With 3 levels, for example, a leaf at depth 1 gets 2 and a leaf at depth 2 gets
        /// 1.
        /// </summary>
        private void AssignLeafSpans()
        {
            int levelIndex = 0;
            while ((levelIndex < this.levels.Count))
            {
                HeaderLevel level = this.levels[levelIndex];
                int itemIndex = 0;
                while ((itemIndex < level.GetItems().Count))
                {
                    if ((level.GetItems()[itemIndex].GetChildren().Count == 0))
                    {
                        this.AssignSpan(level.GetItems()[itemIndex], (this.levels.Count - levelIndex));
                    }

                    itemIndex = (itemIndex + 1);
                }

                levelIndex = (levelIndex + 1);
            }
        }

        /// <summary>
        /// Levels, leafItems and totalSpanCount are reset before the empty check.
        /// </summary>
        protected virtual void InitHeader()
        {
            this.levels.Clear();
            this.leafItems.Clear();
            this.totalSpanCount = 0;
            if (((this.rootItems == null) || (this.rootItems.Count == 0)))
            {
                return;
            }

            int totalOffset = 0;
            // When the first root is a Total item it is moved to the end, so [Total, A, B] becomes
            // [A, B, Total], and ExchangeTotal is told to move it from position 0 to
            // GetMaxPosition(). The cast requires that item to be a HeaderLeaf.
            if ((Dundas.Olap.WebUIControls.HeaderItemType.Total == this.rootItems[0].GetItemType()))
            {
                HeaderLeaf totalItem = ((HeaderLeaf)(object)(this.rootItems[0]));
                this.rootItems.RemoveAt(0);
                this.rootItems.Add(((HeaderItem)(totalItem)));
                this.ExchangeTotal(0, this.GetMaxPosition());
                totalOffset = (totalOffset + 1);
            }

            System.Collections.Generic.List<HeaderItem>.Enumerator enumerator = this.rootItems.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    HeaderItem rootItem = enumerator.Current;
                    this.BuildLevels(rootItem, 0, totalOffset);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            // Spans are assigned only after every root has been walked, because each leaf's span
            // depends on the final levels.Count.
            this.AssignLeafSpans();
        }

        /// <summary>
        /// Returns the number of leaf positions under the item: the sum of what its GetChildren() entries
        /// return, or 1 when that list is empty. The start index is read from totalSpanCount before
        /// recursing, and each leaf raises totalSpanCount by one, so siblings get consecutive
        /// ranges. For example, a root with two leaf entries and totalSpanCount at 0 gives start 0
        /// to the first leaf, start 1 to the second, and start 0 to the root, and the call returns
        /// 2.
        /// </summary>
        public virtual int CalcSpan(HeaderItem item)
        {
            int span = 0;
            int startIndex = this.totalSpanCount;
            System.Collections.Generic.List<HeaderItem>.Enumerator enumerator = item.GetChildren().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    HeaderItem child = enumerator.Current;
                    span = (span + this.CalcSpan(child));
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            if ((span == 0))
            {
                span = (span + 1);
                this.totalSpanCount = (this.totalSpanCount + 1);
            }
            // Passed to SetStart() after the children, so a parent's start equals its first leaf's start.
            item.SetStart(startIndex);
            return span;
        }

        public GridHeader(Dundas.Olap.WebUIControls.Direction dir)
            : base()
        {
            this.levels = new System.Collections.Generic.List<HeaderLevel>();
            this.direction = dir;
        }

        /// <summary>
        /// Dispose(false) does nothing, so the finalizer releases nothing; the lists, style and
        /// table are freed only through Dispose().
        /// </summary>
        ~GridHeader()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work. Columns are taken one at a time from index 0,
        /// removed and disposed before the table itself is disposed, and the table field is then
        /// set to null.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(rootItems == null))
                {
                    rootItems.Clear();
                }

                if (!(GetRootItemsView() == null))
                {
                    GetRootItemsView().Clear();
                }
                if (elementStyle != null)
                {
                    elementStyle.Dispose();
                }
                if ((dataTable != null))
                {
                    while ((dataTable.Columns.Count > 0))
                    {
                        DataColumn column = dataTable.Columns[0];
                        dataTable.Columns.Remove(column);
                        column.Dispose();
                    }

                    dataTable.Dispose();
                    dataTable = null;
                }

                leafItems.Clear();
                levels.Clear();
            }
        }

    }

}
