/*
 * Renders the grid as a plain HTML table, with no style name, no script file and no tooltips.
 * Render drives the whole pass: it writes the row headers, then one table row per grid-table row.
 * The cell-tag overrides emit bare td tags. The only styling decision left is the attribute added
 * to cells whose styles include Total.
 */
using System.Data;
using System.Web.UI;
using Dundas.Olap.WebUIControls;
using ChartCommands;

namespace ChartCommands
{
    /// <summary>Displays an OlapGrid in a non-AJAX environment that does not suppport JavaScript and CSS.</summary>
	internal class FlatGridRenderer: CellGridRenderer
	{
        #region Constructors

        /// <summary>Class constructor.</summary>
        /// <param name="ctrl">The grid being renderered.</param>
        public FlatGridRenderer(OlapGrid ctrl) : base(ctrl) 
		{
			// Tooltips are off for every grid drawn by this renderer. The flag is set in the
			// constructor, so it already holds when any render call runs.
			tooltipsEnabled = false;
		}

        #endregion Constructors

		#region Methods
		protected override void AddTDAttributes(HtmlTextWriter writer, StyleCombination styles)
		{
			// The Total bit is tested with a mask, so a cell that combines Total with Data or
			// Interlaced still gets the attribute.
			if ((styles & StyleCombination.Total) == StyleCombination.Total)
			{
				writer.AddAttribute(StringDecoder.a("ᓝᓘᓝᓊᓕ"), StringDecoder.a("ᒚ"));
			}
		}

		/// <summary>
		/// Adds nothing, so no attributes are queued for divs in this output.
		/// </summary>
		protected override void AddDivAttributes(HtmlTextWriter writer, StyleCombination styles) {}

		protected override void CloseCellTag(HtmlTextWriter writer)
		{
			writer.RenderEndTag();
		}

		protected override void OpenCellTag(HtmlTextWriter writer, StyleCombination styles)
		{			
			if ((styles & StyleCombination.Total) == StyleCombination.Total)
			{
				// This is the same attribute that AddTDAttributes adds. It is queued before
				// RenderBeginTag so that it lands on the td being opened.
				writer.AddAttribute(StringDecoder.a("ᓝᓘᓝᓊᓕ"), StringDecoder.a("ᒚ"));
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
		}

		/// <summary>Renders the body of the grid.</summary>
		/// <param name="writer">The current html writer rendering the olap grid.</param>
		internal override void Render(HtmlTextWriter writer)
		{
			writer.BeginRender();

			this.RenderContent(writer);

			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			
			this.RenderHeader(writer, grid.GetGridState().GetRowHeaders());

			int rows = 0;
			// A null grid table counts as zero rows, which sends rendering into the empty branch
			// below.
			if (grid.GetGridState().GetGridTable() != null)
			{
				rows = grid.GetGridState().GetGridTable().Rows.Count;
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Tbody);			
			
			if (rows == 0)
			{
				// With no data, the column headers are rendered for row index 0, followed by a
				// single placeholder cell.
				this.RenderRow(writer, grid.GetGridState().GetColumnHeaders(), 0);

				StyleCombination tdStyles = StyleCombination.Data;
				this.RenderCellContent(writer, StringDecoder.a("ᒏᓗᓋᓜᓙᒤ"), tdStyles);
				writer.RenderEndTag();
			}

			for (int rowIndex = 0; rowIndex < rows; rowIndex++)
			{				
				DataRow dRow = grid.GetGridState().GetGridTable().Rows[rowIndex];
				// Alternate rows start as Interlaced, others as Data. For example, an alternate
				// total row ends up as Interlaced plus Total.
				StyleCombination tdStyles = (grid.GetGridState().IsAlternateRow(rowIndex)) ? StyleCombination.Interlaced : StyleCombination.Data;
				bool isTotalRow = this.RenderRow(writer, grid.GetGridState().GetColumnHeaders(), rowIndex);
				if (isTotalRow) {tdStyles |= StyleCombination.Total;}
				for (int colIndex = 0; colIndex < grid.GetGridState().GetGridTable().Columns.Count; colIndex++)
				{
					// Each column works on its own copy, so a Total flag added for one total
					// column does not carry into the next column.
					StyleCombination tempTdStyles = tdStyles;
					if ((OlapGridBuilder.IsTotalColumn(grid.GetGridState().GetGridTable().Columns[colIndex])) || grid.GetGridState().IsTotalRowHeader(rowIndex))
					{
						tempTdStyles |= StyleCombination.Total;
					}
					this.RenderCellContent(writer, dRow[colIndex].ToString(), tempTdStyles);
				}
				writer.RenderEndTag();
			}			
			// Closes tbody, then the table opened above.
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.EndRender();			
		}

		protected override string StyleName
		{
			get
			{
				// Empty, so no style name is tied to this renderer; ScriptFileName below is empty
				// too.
				return string.Empty;
			}
		}
		/// <summary>Gets a string of the file name holding the javascript of the control, excluding path.</summary>
		protected override string ScriptFileName
		{
			get
			{
				return string.Empty;
			}
		}
		#endregion
	}
}
