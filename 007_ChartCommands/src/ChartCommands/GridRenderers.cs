/*
 * The grid renderers the factory hands out besides the Internet Explorer one: the plain table
 * layout (CellGridRenderer, base of the export renderer), the default browser renderer, the
 * renderer used while exporting and the design-time renderer. All write one html table: the
 * header across the top (with the corner cell over the side header), then one row per leaf of
 * the side header with its header cells and the data cells of the grid table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>Writes the grid as a plain table, one html cell per grid cell.</summary>
    internal class CellGridRenderer : GridCellRendererBase
    {
        public CellGridRenderer(OlapGrid ctrl)
            : this(ctrl, GridStyleDefaults.PrintStyles)
        {
        }

        internal CellGridRenderer(OlapGrid ctrl, GridStyleDefaults.StyleSheetBase formats)
            : base(ctrl, formats)
        {
        }

        protected override string StyleName
        {
            get { return GridStyleDefaults.HeaderStyleName(); }
        }

        protected override string ScriptFileName
        {
            get { return GridStyleDefaults.FooterStyleName(); }
        }

        /// <summary>
        /// Writes one table row per level of the header across the top; the first row starts
        /// with the corner cell, which spans the levels of the side header.
        /// </summary>
        protected override void RenderHeader(HtmlTextWriter writer, GridHeader header)
        {
            if (header == null)
            {
                return;
            }

            List<HeaderLevel> levels = header.GetLevels();
            int sideLevels = Math.Max(1, this.grid.GetGridState().GetColumnHeaders().GetLevels().Count);
            int rowCount = Math.Max(1, levels.Count);
            for (int level = 0; level < rowCount; level++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (level == 0)
                {
                    this.RenderHeaderCell(writer, header, rowCount, sideLevels, this.grid.GetGridState().GetCornerHeader().GetTitle(), true);
                }

                if (level < levels.Count)
                {
                    foreach (HeaderItem item in levels[level].GetItems())
                    {
                        this.RenderHeaderCell(writer, header, item);
                    }
                }

                writer.RenderEndTag();
            }
        }

        /// <summary>
        /// Opens the table row of the given grid row and writes the side header cells that start
        /// at it; the caller writes the data cells and closes the row.
        /// </summary>
        /// <returns>Whether the row is a total row.</returns>
        internal bool RenderRow(HtmlTextWriter writer, HorizontalSpanHeader header, int rowIndex)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            List<List<HeaderItem>> buckets = header.GetSpanBuckets();
            if (rowIndex < buckets.Count)
            {
                foreach (HeaderItem item in buckets[rowIndex])
                {
                    this.RenderHeaderCell(writer, header, item);
                }
            }

            return this.grid.GetGridState().IsTotalRowHeader(rowIndex);
        }

        protected override void AddTDAttributes(HtmlTextWriter writer, StyleCombination styles)
        {
            this.RenderCellStyle(writer, styles);
            if ((styles & StyleCombination.Total) == StyleCombination.Total)
            {
                writer.AddAttribute("total", "1");
            }
        }

        protected override void AddDivAttributes(HtmlTextWriter writer, StyleCombination styles)
        {
        }

        /// <summary>Writes the cell of the grid table at the given row and column.</summary>
        internal void RenderDataCell(HtmlTextWriter writer, int row, int col, StyleCombination sc, bool withTooltip)
        {
            DataTable table = this.grid.GetGridState().GetGridTable();
            StyleCombination styles = sc;
            if (OlapGridBuilder.IsTotalColumn(table.Columns[col]) || this.grid.GetGridState().IsTotalRowHeader(row))
            {
                styles |= StyleCombination.Total;
            }

            // The builder's first index walks the side header (the rows), the second the top one.
            this.tooltipText = withTooltip ? this.grid.GetGridState().GetCellTooltip(row, col, false) : string.Empty;
            object value = table.Rows[row][col];
            string entry = value == null ? string.Empty : value.ToString();
            OlapGridBuilder.CellValue shown = OlapGridBuilder.CellValue.Parse(entry);
            OlapGrid.DataCellRenderEventArgs cellRender = new OlapGrid.DataCellRenderEventArgs();
            cellRender.rowIndexValue = row;
            cellRender.columnIndexValue = col;
            cellRender.seriesTupleValue = this.grid.GetGridState().GetRowTuple(row);
            cellRender.categoricalTupleValue = this.grid.GetGridState().GetColumnTuple(col);
            cellRender.cellText = shown == null ? entry : shown.ToString();
            cellRender.totalsFlag = (styles & StyleCombination.Total) == StyleCombination.Total;
            this.grid.OnDataCellRender(cellRender);
            this.CopyControlAttributes(writer, cellRender.Cell);
            if (cellRender.Handled)
            {
                // the handler filled the cell itself
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                this.RenderChildControls(writer, cellRender.Cell);
                writer.RenderEndTag();
                return;
            }

            this.RenderCellContent(writer, entry, styles);
        }

        /// <summary>Writes the title and the whole grid table.</summary>
        internal override void Render(HtmlTextWriter writer)
        {
            writer.BeginRender();
            this.RenderContent(writer);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.grid.ClientID + "_Table");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            this.RenderHeader(writer, this.grid.GetGridState().GetRowHeaders());

            DataTable table = this.grid.GetGridState().GetGridTable();
            int rows = table == null ? 0 : table.Rows.Count;
            for (int row = 0; row < rows; row++)
            {
                StyleCombination sc = this.grid.GetGridState().IsAlternateRow(row) ? StyleCombination.Interlaced : StyleCombination.Data;
                if (this.RenderRow(writer, this.grid.GetGridState().GetColumnHeaders(), row))
                {
                    sc |= StyleCombination.Total;
                }

                for (int col = 0; col < table.Columns.Count; col++)
                {
                    this.RenderDataCell(writer, row, col, sc, this.tooltipsEnabled);
                }

                writer.RenderEndTag();
            }

            if (rows == 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                this.RenderCellContent(writer, string.Empty, StyleCombination.Data);
                writer.RenderEndTag();
            }

            writer.RenderEndTag();
            this.WriteTrailer(writer);
            writer.EndRender();
        }

        /// <summary>What follows the table; the browser renderers add their script block.</summary>
        protected virtual void WriteTrailer(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>Renders the grid in browsers other than Internet Explorer.</summary>
    internal class DefaultGridRenderer : CellGridRenderer
    {
        public DefaultGridRenderer(OlapGrid olapGridObj)
            : base(olapGridObj, GridStyleDefaults.DefaultStyles)
        {
        }

        protected override void AddDivAttributes(HtmlTextWriter writer, StyleCombination styles)
        {
            if ((styles & StyleCombination.Data) == StyleCombination.Data || (styles & StyleCombination.Interlaced) == StyleCombination.Interlaced)
            {
                this.grid.GetGridState().GetGridStyle().ApplyPaddingAttributes(writer);
            }
        }

        protected override void WriteTrailer(HtmlTextWriter writer)
        {
            this.RenderScriptBlock(writer);
        }
    }

    /// <summary>Renders the grid while it is exported: a plain table without scripts.</summary>
    internal class SimpleGridRenderer : CellGridRenderer
    {
        public SimpleGridRenderer(OlapGrid olapGridObj)
            : base(olapGridObj, GridStyleDefaults.PrintStyles)
        {
            this.suppressed = true;
        }

        protected override string StyleName
        {
            get { return string.Empty; }
        }

        protected override string ScriptFileName
        {
            get { return string.Empty; }
        }

        internal override void RegisterScript(Page page)
        {
        }
    }

    /// <summary>Renders the design-time sample the factory puts into the grid.</summary>
    internal class DesignerGridRenderer : CellGridRenderer
    {
        public DesignerGridRenderer(OlapGrid olapGridObj)
            : base(olapGridObj, GridStyleDefaults.DefaultStyles)
        {
            this.suppressed = true;
            this.tooltipsEnabled = false;
        }

        internal override void RegisterScript(Page page)
        {
        }
    }
}
