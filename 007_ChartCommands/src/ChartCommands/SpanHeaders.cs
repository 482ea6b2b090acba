/*
 * Defines the horizontal and vertical grid headers, which differ in which dimension gets which
 * value and in how a total is moved. The horizontal header stores the span assigned to an item as
 * its width and the span it calculates as its height. It also files each item into a bucket
 * indexed by the item's start position. The bucket list is cleared in InitHeader before the base
 * header is rebuilt, and again in Dispose. The vertical header swaps width and height. It moves a
 * total by reordering a column of the data table, while the horizontal header moves a row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace ChartCommands {
    [ System.Serializable ]
    internal class HorizontalSpanHeader : GridHeader {
        /// <summary>
        /// Bucket i holds the items that start at position i, most recently calculated first.
        /// </summary>
        private List<List<HeaderItem>> spanBuckets = new List<List<HeaderItem>>();
        
        public HorizontalSpanHeader() : 
                base(Dundas.Olap.WebUIControls.Direction.Horisontal) {
            
            this.Name = StringDecoder.a("ᓛᓘᓠᒱᓎᓊᓍᓎᓛ");
            this.SetElementStyle(new Dundas.Olap.WebUIControls.OlapGridElementStyle(StringDecoder.a("ᒻᓘᓠᒱᓎᓊᓍᓎᓛ")));
        }
        
        internal PointF ShiftByWidth(PointF point, Size size) {
            point.X += size.Width;
            return point;
        }
        
        protected override void InitHeader() {
            // Cleared before base.InitHeader, because the base rebuild calls CalcSpan, which
            // refills the buckets.
            this.spanBuckets.Clear();
            base.InitHeader();
        }
        
        protected override void AssignSpan(HeaderItem item, int val) {
            item.SetWidth(val);
        }
        
        public override int CalcSpan(HeaderItem item) {
            int span = base.CalcSpan(item);
            item.SetHeight(span);
            // Grows the list until the item's start is a valid index. For example, start 3 with a
            // count of 1 adds 3 lists, making the count 4. When start is already below the count,
            // nothing is added.
            for (int missing = ((item.GetStart() - this.spanBuckets.Count) + 1), index = 0; index < missing; index++) {
                this.spanBuckets.Add(new List<HeaderItem>());
            }
            List<HeaderItem> bucket = this.spanBuckets[item.GetStart()];
            // Inserting at index 0 puts the latest calculated item first in its bucket.
            bucket.Insert(0, item);
            return span;
        }
        
        protected override void ExchangeTotal(int oldPosition, int newPosition) {
            // A negative old position means there is no total to move.
            if (oldPosition < 0) {
                return;
            }
            // The old row's values are copied into a new row, the old row is removed, and the copy
            // is inserted. newPosition therefore counts positions after the removal. For example,
            // 5 rows with old 1 and new 3 leave the moved values at index 3.
            DataRow row = this.GetDataTable().NewRow();
            row.ItemArray = this.GetDataTable().Rows[oldPosition].ItemArray;
            this.GetDataTable().Rows.RemoveAt(oldPosition);
            this.GetDataTable().Rows.InsertAt(row, newPosition);
        }
        
        protected override int GetMaxPosition() {
            // Returns -1 for an empty table.
            return (this.GetDataTable().Rows.Count - 1);
        }
        
        internal System.Collections.Generic.List<System.Collections.Generic.List<HeaderItem>> GetSpanBuckets() {
            return this.spanBuckets;
        }
        
        public Dundas.Olap.WebUIControls.OlapGridElementStyle GetRowStyle() {
            return this.GetElementStyle();
        }
        
        public void SetRowStyle(Dundas.Olap.WebUIControls.OlapGridElementStyle style) {
            this.SetElementStyle(style);
        }
        
        public override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if ((this.spanBuckets != null)) {
                foreach (List<HeaderItem> bucket in this.spanBuckets) {
                    bucket.Clear();
                }
                this.spanBuckets.Clear();
            }
        }
    }
    
    [ System.Serializable ]
    internal class VerticalSpanHeader : GridHeader {
        
        public VerticalSpanHeader() : 
                base(Dundas.Olap.WebUIControls.Direction.Vertical) {
            
            this.Name = StringDecoder.a("ᓌᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛ");
            this.SetElementStyle(new Dundas.Olap.WebUIControls.OlapGridElementStyle(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛ")));
        }
        
        protected override void AssignSpan(HeaderItem item, int val) {
            item.SetHeight(val);
        }
        
        public override int CalcSpan(HeaderItem item) {
            int span = base.CalcSpan(item);
            item.SetWidth(span);
            return span;
        }
        
        protected override void ExchangeTotal(int oldPosition, int newPosition) {
            if (oldPosition < 0) {
                return;
            }
            // SetOrdinal moves the column itself, and the column is then flagged under a decoded
            // extended-property key.
            DataColumn column = this.GetDataTable().Columns[oldPosition];
            column.SetOrdinal(newPosition);
            column.ExtendedProperties[StringDecoder.a("ᓝᓘᓝᓊᓕ")] = true;
        }
        
        protected override int GetMaxPosition() {
            // Returns -1 when the table has no columns.
            return (this.GetDataTable().Columns.Count - 1);
        }
        
        public Dundas.Olap.WebUIControls.OlapGridElementStyle GetColumnStyle() {
            return this.GetElementStyle();
        }
        
        public void SetColumnStyle(Dundas.Olap.WebUIControls.OlapGridElementStyle style) {
            this.SetElementStyle(style);
        }
    }
}
