/*
 * Renders the grid for Internet Explorer as nested divs and tables, with each element id built
 * from the grid's ClientID plus a suffix. RenderHeader writes one header as a div around a table,
 * with one table row per span bucket or header level. Render calls it for the row headers and then
 * the column headers. It then writes the data table, clamped to both headers' leaf counts, adds
 * four positioned divs, and ends with the script block. HtmlTextWriter keeps each AddAttribute and
 * AddStyleAttribute pending until the next RenderBeginTag, so every attribute call must come
 * directly before the tag it belongs to.
 */
using System;
using System.Data;
using System.Web.UI;
using Dundas.Olap.WebUIControls;
using ChartCommands;

namespace ChartCommands
{
    /// <summary>Renders the OlapGrid control in the Internet Explorer browser.</summary>
	internal class InternetExplorerGridRenderer : DefaultGridRenderer
	{
        #region Methods

        /// <summary>Constructor of the InternetExplorerGridRenderer class.</summary>
        /// <param name="ctrl">The grid being renderered.</param>
		internal InternetExplorerGridRenderer(OlapGrid ctrl) : base(ctrl) {}

		/// <summary>Writes the header of the grid to the provided html writer.</summary>
		/// <param name="header">The grid header to write.</param>
		/// <param name="writer">The writer to use to write the header.</param>
		protected override void RenderHeader(HtmlTextWriter writer, GridHeader header)
		{
			// Write main header div start tag.
			if (header != null) 
			{			
				// The id joins ClientID, a value, the header's Name and another value. Row and
				// column headers of one grid therefore get distinct ids when their Names differ,
				// and headers of different grids differ by ClientID.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID+StringDecoder.a("ᓁ")+header.Name+StringDecoder.a("ᒭᓒᓟ")
					);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, StringDecoder.a("ᓍᓜᓈᓍᓟ"));

				// Every direction other than Vertical, including Horisontal, gets this extra style
				// on the outer div.
				if (header.GetDirection() != Direction.Vertical)
				{
					writer.AddStyleAttribute(StringDecoder.a("ᓏᓕᓘᓊᓝ"), StringDecoder.a("ᓕᓎᓏᓝ"));
				}

                writer.RenderBeginTag(HtmlTextWriterTag.Div);

				// Write the inner header div.
				this.AddRowIndexAttribute(writer, header.GetDirection() == Direction.Horisontal ? 1 : 0);

				// Write table control.
				writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID+StringDecoder.a("ᓁ")+header.Name);
                // These attributes and styles, together with the row-index attribute and id queued
                // just above, are all still pending. They are applied to the table tag opened
                // below.
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, StringDecoder.a("ᒙ"));
                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, StringDecoder.a("ᒙ"));
				writer.AddStyleAttribute(HtmlTextWriterStyle.BorderColor, StringDecoder.a("ᓛᓎᓍ"));                
				writer.AddStyleAttribute(HtmlTextWriterStyle.Filter, 
					StringDecoder.a("ᓙᓛᓘᓐᓒᓍᒣᒭᓁᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓏᓘᓛᓖᒗᒶᓒᓌᓛᓘᓜᓘᓏᓝᒗᒬᓑᓛᓘᓖᓊᒑᓌᓘᓕᓘᓛᒦᒐᓛᓎᓍᒐᒒ")
					);
				writer.RenderBeginTag(HtmlTextWriterTag.Table);

				// Write header items.
				OlapGridElementStyle style = header.GetElementStyle();
				if(header.GetDirection() == Direction.Horisontal)
				{
					// The cast assumes every horizontal header is a HorizontalSpanHeader; any
					// other type would throw InvalidCastException here.
					HorizontalSpanHeader uh = (HorizontalSpanHeader) header;
					if (uh.GetSpanBuckets().Count == 0)
					{
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						// With no span buckets, one row holds a single 1-by-1 cell filled from
						// GetScriptBlockEnd, so the table is never empty. The vertical branch does
						// the same with GetScriptBlockStart.
						this.RenderHeaderCell(writer, uh, 1, 1, grid.GetScriptBlockEnd(), false);
						writer.RenderEndTag();
					}
					else
					{
						// Each span bucket becomes one table row, with its items written in bucket
						// order. For example, buckets of 3 and 6 items give two rows of 3 and 6
						// cells.
						for(int j = 0; j < uh.GetSpanBuckets().Count; j++)
						{
							writer.RenderBeginTag(HtmlTextWriterTag.Tr);
							for(int i = 0; i < uh.GetSpanBuckets()[j].Count;i++) 
							{
								HeaderItem ohi = uh.GetSpanBuckets()[j][i];
								this.RenderHeaderCell(writer, header, ohi);
							}
							writer.RenderEndTag();
						}
					}

				} else {
					// This branch is reached for Vertical and any other non-horizontal direction.
					if (header.GetLevels().Count == 0)
					{
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						this.RenderHeaderCell(writer, header, 1, 1, grid.GetScriptBlockStart(), false);
						writer.RenderEndTag();
					}
					else
					{
						for (int i = 0; i < header.GetLevels().Count; i++ )
						{
							writer.RenderBeginTag(HtmlTextWriterTag.Tr); 
							var ph = header.GetLevels()[i];
							foreach (HeaderItem oh in ph.GetItems()) 
							{
								// A border-width style from the header's element style is queued
								// before each item. It is applied to the next tag the writer opens
								// for that item.
								writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, style.BorderWidth.ToString());
								this.RenderHeaderCell(writer, header, oh);
							}
							writer.RenderEndTag();
						}
					}
				}
				// Closes the header table.
				writer.RenderEndTag();				
			}
			writer.RenderEndTag();
		}

		/// <summary>Writes the html to be used to display the grid to the provided html writer.</summary>
		/// <param name="writer">The html writer to use to write to.</param>
		internal override void Render(HtmlTextWriter writer)
		{
			writer.BeginRender();

            Utils.FlushPendingLists();

			this.RenderContent(writer);			

			// This is the outermost div. It stays open until the last RenderEndTag before the
			// script block.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓘᓞᓝᓎᓛᒭᓒᓟ"));
            writer.AddAttribute(HtmlTextWriterAttribute.Class, StringDecoder.a("ᓍᓜᓈᓍᓟ"));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓖᓊᓒᓗᒭᓒᓟ"));
			writer.AddAttribute(HtmlTextWriterAttribute.Class, StringDecoder.a("ᓍᓜᓈᓍᓟ"));			
			writer.RenderBeginTag(HtmlTextWriterTag.Div);	
			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓎᓖᓙᓝᓢᒬᓎᓕᓕᒭᓒᓟ"));
			writer.AddAttribute(HtmlTextWriterAttribute.Class, StringDecoder.a("ᓍᓜᓈᓍᓟᒚ"));
			// An empty div is opened and closed at once inside the main div, ahead of both
			// headers.
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderEndTag();

			// Row headers are written before column headers, and both sit inside the main div
			// opened above.
			this.RenderHeader(writer, grid.GetGridState().GetRowHeaders());

			this.RenderHeader(writer, grid.GetGridState().GetColumnHeaders());	
			
			writer.AddAttribute(HtmlTextWriterAttribute.Class, StringDecoder.a("ᓍᓜᓈᓍᓟ"));
			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓍᓊᓝᓊᒪᓛᓎᓊᒭᓒᓟ"));
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, StringDecoder.a("ᒙ"));
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, StringDecoder.a("ᒙ"));
			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓍᓊᓝᓊᒪᓛᓎᓊ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderColor, StringDecoder.a("ᓛᓎᓍ"));			
			writer.AddStyleAttribute(HtmlTextWriterStyle.Filter, 
				StringDecoder.a("ᓙᓛᓘᓐᓒᓍᒣᒭᓁᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓏᓘᓛᓖᒗᒶᓒᓌᓛᓘᓜᓘᓏᓝᒗᒬᓑᓛᓘᓖᓊᒑᓌᓘᓕᓘᓛᒦᒐᓛᓎᓍᒐᒒ")
				);

			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			DataTable dtData = grid.GetGridState().GetGridTable();
			if (dtData.Rows.Count > 0) 
			{
				// Rows are capped by the column headers' leaf items and columns by the row
				// headers' leaf items. For example, 4 leaves and 6 table rows give 4 rows, so
				// neither the leaf list nor the DataTable is indexed past its end.
				int rows = Math.Min(grid.GetGridState().GetColumnHeaders().GetLeafItems().Count, dtData.Rows.Count);
				int cols = Math.Min(grid.GetGridState().GetRowHeaders().GetLeafItems().Count, dtData.Columns.Count);

				for(int row = 0; row < rows; row++) 
				{
					DataRow dRow = dtData.Rows[row];
					StyleCombination sc = (grid.GetGridState().IsAlternateRow(row)) ? StyleCombination.Interlaced : StyleCombination.Data;
					// The leaf at the same index decides whether the whole row adds Total on top
					// of Interlaced or Data.
					HeaderItem roh = grid.GetGridState().GetColumnHeaders().GetLeafItems()[row];
					if (OlapGridBuilder.IsTotalHeader(roh))
					{
						sc = sc | StyleCombination.Total;
					}
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					for (int col = 0; col < cols; col++)
					{
						this.RenderDataCell(writer, row, col, sc, true);
					}
					writer.RenderEndTag();
				}
			}
			else 
			{
				// An empty table still gets one cell holding a single div, filled with the same
				// StringDecoder.a value that the first two divs below write.
				writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ"));
				this.RenderStyledElement(writer, StyleCombination.Data);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ"));
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.WriteLine(StringDecoder.a("ᒏᓗᓋᓜᓙᒤ"));
				writer.RenderEndTag();
				writer.RenderEndTag();
                
			}
			// Closes the data table, then the data div, then the main div; the outer div stays
			// open.
			writer.RenderEndTag();	
		
			writer.RenderEndTag();

			writer.RenderEndTag();
			
			// Four positioned divs follow. Each has an id built from ClientID, fixed size styles,
			// and an attribute produced by string.Format with ClientID as its only argument, and
			// each nests one inner div.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓑᒼᒻᓘᓠᒱᓎᓊᓍᓎᓛ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ"));
			// The first two divs set overflow X and Y to the opposite values from the last two,
			// which swap them.
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, StringDecoder.a("ᓜᓌᓛᓘᓕᓕ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, StringDecoder.a("ᓑᓒᓍᓍᓎᓗ"));
			writer.AddStyleAttribute(StringDecoder.a("ᓏᓕᓘᓊᓝ"), StringDecoder.a("ᓕᓎᓏᓝ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, StringDecoder.a("ᓗᓘᓗᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, StringDecoder.a("ᒚᒙᒎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, StringDecoder.a("ᒚᒟᓙᓡ"));
			writer.AddAttribute(
				StringDecoder.a("ᓘᓗᓜᓌᓛᓘᓕᓕ"), 
				string.Format(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒲᓈᓤᒙᓦᒗᓑᒼᓌᓛᓘᓕᓕᒱᓎᓊᓍᓎᓛᒑᒒᒤ"), this.grid.ClientID)
				);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			// The first two inner divs hold a value, while the last two inner divs stay empty.
			writer.Write(StringDecoder.a("ᒏᓗᓋᓜᓙᒤ"));
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓑᒼᒭᓊᓝᓊᒪᓛᓎᓊ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ"));
			writer.AddStyleAttribute(StringDecoder.a("ᓏᓕᓘᓊᓝ"), StringDecoder.a("ᓕᓎᓏᓝ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, StringDecoder.a("ᓜᓌᓛᓘᓕᓕ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, StringDecoder.a("ᓑᓒᓍᓍᓎᓗ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, StringDecoder.a("ᓗᓘᓗᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Left, StringDecoder.a("ᒚᒚᒎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, StringDecoder.a("ᒞᒙᒎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, StringDecoder.a("ᒚᒟᓙᓡ"));
			writer.AddAttribute(
				StringDecoder.a("ᓘᓗᓜᓌᓛᓘᓕᓕ"), 
				string.Format(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒲᓈᓤᒙᓦᒗᓑᒼᓌᓛᓘᓕᓕᒭᓊᓝᓊᒑᒒᒤ"), this.grid.ClientID)
				);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.Write(StringDecoder.a("ᒏᓗᓋᓜᓙᒤ"));
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓟᒼᒬᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛ"));
			// The last two divs use a different position value from the first two and also set
			// Top.
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓊᓋᓜᓘᓕᓞᓝᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, StringDecoder.a("ᓜᓌᓛᓘᓕᓕ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, StringDecoder.a("ᓑᓒᓍᓍᓎᓗ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, StringDecoder.a("ᓗᓘᓗᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Top, StringDecoder.a("ᒙᓙᓡ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Left, StringDecoder.a("ᒢᒞᒗᒞᒎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, StringDecoder.a("ᒚᒠᓙᓡ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, StringDecoder.a("ᒚᒙᓙᓡ"));
			writer.AddAttribute(
				StringDecoder.a("ᓘᓗᓜᓌᓛᓘᓕᓕ"), 
				string.Format(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒲᓈᓤᒙᓦᒗᓟᒼᓌᓛᓘᓕᓕᒱᓎᓊᓍᓎᓛᒑᒒᒤ"), this.grid.ClientID)
				);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + StringDecoder.a("ᓁᓟᒼᒭᓊᓝᓊᒪᓛᓎᓊ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position, StringDecoder.a("ᓊᓋᓜᓘᓕᓞᓝᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, StringDecoder.a("ᓜᓌᓛᓘᓕᓕ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, StringDecoder.a("ᓑᓒᓍᓍᓎᓗ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, StringDecoder.a("ᓗᓘᓗᓎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Top, StringDecoder.a("ᒚᒚᓙᓡ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Left, StringDecoder.a("ᒢᒞᒗᒞᒎ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, StringDecoder.a("ᒚᒠᓙᓡ"));
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, StringDecoder.a("ᒚᒙᓙᓡ"));
			writer.AddAttribute(
				StringDecoder.a("ᓘᓗᓜᓌᓛᓘᓕᓕ"), 
				string.Format(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒲᓈᓤᒙᓦᒗᓟᒼᓌᓛᓘᓕᓕᒭᓊᓝᓊᒑᒒᒤ"), this.grid.ClientID)
				);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderEndTag();
			writer.RenderEndTag();

			// Closes the outer div opened at the start of Render, so all four positioned divs sit
			// inside it.
			writer.RenderEndTag();

			// The script block is written after all markup, just before EndRender.
			this.RenderScriptBlock(writer);
			
			writer.EndRender();
		}

		/// <summary>Gets a string of the file name holding IE javascript, excluding path.</summary>
        protected override string ScriptFileName { get { return GridStyleDefaults.FooterCssClass(); } }

		#endregion Methods
	}
}
