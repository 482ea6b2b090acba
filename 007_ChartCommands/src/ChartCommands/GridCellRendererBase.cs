/*
 * Renders an OLAP grid's cells as HTML table markup through an HtmlTextWriter, and produces the
 * CSS and script registrations the grid needs. Derived classes supply the stylesheet and script
 * resource names and the td and div attribute hooks. This base opens and closes cells, writes data
 * and header content, and raises the grid's header and title render events so page handlers can
 * add controls or take over a cell. Every step queues attributes on the writer before the
 * RenderBeginTag they belong to, so the order of AddAttribute calls and tag openings decides which
 * element gets what. Shared state is the grid reference, the suppressed flag that drops the
 * interactive handlers, tooltipsEnabled that switches to plain caption output, and the style
 * format table filled at construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.Data;
using Dundas.Olap.WebUIControls;
using System.Web.UI.HtmlControls;

namespace ChartCommands
{
    /// <summary>
    /// Base for the grid's cell renderers; a subclass must name its stylesheet and script resources
    /// and decide which attributes go on each cell's td and inner div.
    /// </summary>
    internal abstract class GridCellRendererBase
    {
        /// <summary>
        /// When true, expand/collapse images are still drawn but get no onclick, the drill button
        /// is left out, and AddRowIndexAttribute writes nothing.
        /// </summary>
        protected bool suppressed;
        protected OlapGrid grid;
        protected abstract string StyleName { get; }
        protected abstract string ScriptFileName { get; }
        protected abstract void RenderHeader(HtmlTextWriter writer, GridHeader header);
        protected abstract void AddTDAttributes(HtmlTextWriter writer, StyleCombination styles);
        protected abstract void AddDivAttributes(HtmlTextWriter writer, StyleCombination styles);

        /// <summary>
        /// When false, no title attributes, context menus, expand/collapse images or drill buttons
        /// are written, and RenderContent writes only the chart title text.
        /// </summary>
        protected bool tooltipsEnabled = true;
        /// <summary>
        /// Value of the title attribute that AddTitleAttribute puts on data cells; it starts empty.
        /// </summary>
        protected string tooltipText = "";
        /// <summary>
        /// CSS rule formats keyed by rule name; BuildStyleCss fills each with {0} the style name,
        /// {1} its CSS body and {2} the grid's client id.
        /// </summary>
        protected Dictionary<string, string> styleFormats = new Dictionary<string, string>();

        internal GridCellRendererBase(OlapGrid ctrl, GridStyleDefaults.StyleSheetBase formats)
        {
            grid = ctrl;

            // Rules are registered only when the grid has no CssClass of its own, so with a
            // CssClass the table stays empty and BuildStyleCss returns an empty string.
            if (string.IsNullOrEmpty(ctrl.CssClass))
            {
                formats.RegisterRules(styleFormats);
            }
        }

        /// <summary>
        /// Renders each child of the container in collection order; the container's own tag is
        /// never written.
        /// </summary>
        protected void RenderChildControls(HtmlTextWriter writer, Control container)
        {
            foreach (Control child in container.Controls)
            {
                child.RenderControl(writer);
            }
        }
        protected void RenderHtmlControl(HtmlTextWriter writer, HtmlControl container)
        {
            // The container's attributes and inline style are emptied on the control itself before
            // its children are rendered, so they are lost for any later use of it.
            container.Attributes.Clear();
            container.Style.Clear();
            this.RenderChildControls(writer, container);
        }

        protected void CopyControlAttributes(HtmlTextWriter writer, HtmlControl container)
        {
            //these are aggregated in combined styles, but we never want to save them.
            container.Style.Remove(HtmlTextWriterStyle.BorderWidth);
            // These removals change the container itself, so the border width and four paddings
            // are gone from it for any later use, not only for this write.
            container.Style.Remove(HtmlTextWriterStyle.PaddingLeft);
            container.Style.Remove(HtmlTextWriterStyle.PaddingRight);
            container.Style.Remove(HtmlTextWriterStyle.PaddingTop);
            container.Style.Remove(HtmlTextWriterStyle.PaddingBottom);

            String sValue;
            foreach (String sKey in container.Attributes.Keys)
            {
                sValue = container.Attributes[sKey];
                // Attributes queued on the writer land on the next tag opened, which callers open
                // right after this copy.
                writer.AddAttribute(sKey, sValue);
            }
        }

        protected OlapGridElementStyle GetElementStyle(StyleCombination combination, out StyleCombination errorCombination)
        {
            // The order of this array is what the index computed below selects from: grid style,
            // column headers, row headers, alternate rows.
            OlapGridElementStyle[] testStyle = new OlapGridElementStyle[] { grid.GetGridState().GetGridStyle(),
                grid.GetGridState().GetColumnHeaders().GetElementStyle(),
                grid.GetGridState().GetRowHeaders().GetElementStyle(),
                grid.GetGridState().GetAlternateRowStyle() };
            // Only the four element flags are kept; this masked value is also handed back through
            // the out parameter and used as the element case in WriteSpecialCBTagsCaseStyles.
            errorCombination = combination & (StyleCombination.Data | StyleCombination.RowHeader | StyleCombination.ColumnHeader | StyleCombination.Interlaced);
            if (errorCombination == 0)
            {
                return null;
            }
            // The highest set bit picks the style: a masked value of 32 gives log2 = 5 and index
            // 1, the column header style; 16 gives index 0, and values from 256 up give an index
            // above 3.
            int styleIndex = (int)(Math.Log((int)(errorCombination), 2)) - 4;
            // A bit below 16 (negative index) or above 128 (index past 3) has no style, so null is
            // returned.
            if (styleIndex < 0 || styleIndex > testStyle.Length - 1)
            {
                return null;
            }
            return testStyle[styleIndex];
        }

        /// <summary>
        /// Writes extra inline styles for the error and default cases and returns the header style
        /// only when the Default flag is set and the element case is exactly Data; every other path
        /// returns null.
        /// </summary>
        private OlapGridElementStyle WriteSpecialCBTagsCaseStyles(HtmlTextWriter writer, StyleCombination elementCombination, StyleCombination combination)
        {
            bool errorColorWritten = false;
            // The error background is written whenever the Error flag is set and the grid has an
            // error color, even if the Default flag is absent.
            if ((combination & StyleCombination.Error) == StyleCombination.Error)
            {
                if (!grid.ErrorBackColor.IsEmpty)
                {
                    errorColorWritten = true;
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, GridXmlHelper.ToHexColor(grid.ErrorBackColor));
                }
            }
            // Without the Default flag only the error color above can have been written.
            if ((combination & StyleCombination.Default) != StyleCombination.Default)
            {
                return null;
            }
            // elementCombination is the masked value, so this and the later equality tests match
            // only when exactly one element flag was set.
            if (elementCombination == StyleCombination.Data)
            {
                return grid.GetGridState().GetHeaderStyle();
            }
            // The header background goes on only when it differs from the grid background, the
            // element is not a row or column header, and no error color was written first, so the
            // error color wins.
            if (grid.GetGridState().GetHeaderStyle().BackColor != grid.GetGridState().GetGridStyle().BackColor &&
                elementCombination != StyleCombination.ColumnHeader &&
                elementCombination != StyleCombination.RowHeader &&
                !errorColorWritten)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, GridXmlHelper.ToHexColor(grid.GetGridState().GetHeaderStyle().BackColor));
            }

            // For alternating rows, each header style property that differs from the alternate row
            // style is written, so the header look replaces the alternate row's where they
            // disagree.
            if (elementCombination == StyleCombination.Interlaced)
            {
                if (grid.GetGridState().GetHeaderStyle().Padding != grid.GetGridState().GetAlternateRowStyle().Padding)
                {
                    grid.GetGridState().GetHeaderStyle().ApplyPaddingAttributes(writer);
                }
                if (grid.GetGridState().GetHeaderStyle().BorderColor != grid.GetGridState().GetAlternateRowStyle().BorderColor)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BorderColor, GridXmlHelper.ToHexColor(grid.GetGridState().GetHeaderStyle().BorderColor));
                }
                if (grid.GetGridState().GetHeaderStyle().BorderStyle != grid.GetGridState().GetAlternateRowStyle().BorderStyle)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, grid.GetGridState().GetHeaderStyle().BorderStyle.ToString().ToLower());
                }
                if (grid.GetGridState().GetHeaderStyle().ForeColor != grid.GetGridState().GetAlternateRowStyle().ForeColor)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Color, GridXmlHelper.ToHexColor(grid.GetGridState().GetHeaderStyle().ForeColor));
                }
                if (grid.GetGridState().GetHeaderStyle().BorderWidth != grid.GetGridState().GetAlternateRowStyle().BorderWidth)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, (grid.GetGridState().GetHeaderStyle().BorderWidth.ToString()));
                }
                if (grid.GetGridState().GetHeaderStyle().Alignment != grid.GetGridState().GetAlternateRowStyle().Alignment)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, GridStyleDefaults.GetAlignmentClass(grid.GetGridState().GetHeaderStyle().Alignment, true));
                }
                if (grid.GetGridState().GetHeaderStyle().AlignmentVertical != grid.GetGridState().GetAlternateRowStyle().AlignmentVertical)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, GridStyleDefaults.GetAlignmentClass(grid.GetGridState().GetHeaderStyle().AlignmentVertical, true));
                }
            }
            // Header font attributes go on in every Default case that does not return early for
            // Data cells.
            grid.GetGridState().GetHeaderStyle().ApplyFontAttributes(writer);
            return null;
        }

        /// <summary>
        /// Queues the cell's style attributes on the writer for the next tag and returns the style
        /// used, which is the header style for a Default Data cell and otherwise the element style
        /// picked by GetElementStyle.
        /// </summary>
        protected OlapGridElementStyle RenderCellStyle(HtmlTextWriter writer, StyleCombination combination)
        {
            StyleCombination errorCombination;
            OlapGridElementStyle outStyle = GetElementStyle(combination, out errorCombination);

            // The special-case attributes are queued before AddStyleName, so both sets end up on
            // the same tag.
            OlapGridElementStyle tmpSt = WriteSpecialCBTagsCaseStyles(writer, errorCombination, combination);
            if (tmpSt != null)
            {
                outStyle = tmpSt;
            }

            AddStyleName(writer, outStyle);

            return outStyle;
        }

        protected void RenderStyledElement(HtmlTextWriter writer, StyleCombination combination)
        {
            // The returned style is not needed here; only the attributes queued on the writer
            // matter.
            this.RenderCellStyle(writer, combination);
        }

        protected virtual void AddStyleName(HtmlTextWriter writer, OlapGridElementStyle style)
        {
            // Derived classes can override this to emit a class name or other output instead of
            // the style's attributes.
            style.ApplyStyle(writer);
        }

        /// <summary>
        /// Opens a td and an inner div, each with attributes from the subclass hooks; CloseCellTag
        /// must follow to end both.
        /// </summary>
        protected virtual void OpenCellTag(HtmlTextWriter writer, StyleCombination styles)
        {
            AddTDAttributes(writer, styles);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            this.AddDivAttributes(writer, styles);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }

        protected virtual void CloseCellTag(HtmlTextWriter writer)
        {
            // Ends in reverse order of OpenCellTag: the div first, then the td.
            writer.RenderEndTag(); //div
            writer.RenderEndTag(); //td
        }

        /// <summary>
        /// Writes one data cell: the title and any error flag are settled first, then the cell is
        /// opened, its content chosen from the text, and the cell closed.
        /// </summary>
        protected void RenderCellContent(HtmlTextWriter writer, string sCellText, StyleCombination combination)
        {
            // Queued before OpenCellTag, so the title lands on the td, not on the div.
            this.AddTitleAttribute(writer);

            OlapGridBuilder.CellValue xmlImage = OlapGridBuilder.CellValue.Parse(sCellText);
            if (xmlImage != null)
            {
                if (xmlImage.isEmphasized)
                {
                    // The Error flag reaches the subclass hooks through OpenCellTag, where the
                    // error background can be applied.
                    combination |= StyleCombination.Error;
                    if (!string.IsNullOrEmpty(grid.ErrorTooltipText))
                    {
                        // The replaced text only feeds the emptiness test below; with a parsed
                        // value, the written content still comes from xmlImage.
                        sCellText = grid.ErrorTooltipText;
                    }
                }
            }
            OpenCellTag(writer, combination);
            if (string.IsNullOrEmpty(sCellText))
            {
                //empty cell
                if (string.Empty != grid.GetGridState().GetDataTitle())
                {
                    // An empty cell shows the grid's data title when one is set, otherwise a
                    // non-breaking space.
                    writer.WriteEncodedText(grid.GetGridState().GetDataTitle());
                }
                else
                {
                    writer.WriteLine("&nbsp");
                }
            }
            else if (xmlImage != null)
            {
                // A parsed image value renders as an img whose URL is the value's text; a parsed
                // text value is written encoded, and an empty one falls back to the grid's
                // EmptyCellValue or a space.
                if (xmlImage.isImage)
                {
                    Image img = new Image();
                    img.ImageUrl = xmlImage.text;
                    img.RenderControl(writer);
                }
                else if (string.Empty != xmlImage.ToString())
                {
                    writer.WriteEncodedText(xmlImage.ToString());
                }
                else
                {
                    writer.WriteLine(string.IsNullOrEmpty(grid.EmptyCellValue) ? "&nbsp" : grid.EmptyCellValue);
                }
            }
            else
            {
                //regular cell
                if (string.Empty != sCellText)
                {
                    // Plain, unparsed text is always HTML-encoded.
                    writer.WriteEncodedText(sCellText);
                }
                else //empty cell
                {
                    writer.WriteLine("&nbsp");
                }
            }

            this.CloseCellTag(writer);
        }

        /// <summary>
        /// Writes a header cell with literal text and no event; header type 0 is treated as a row
        /// header, rendered as th, and any other type as a column header in a td.
        /// </summary>
        protected virtual void RenderHeaderCell(HtmlTextWriter writer, GridHeader header,
            int rowspan, int colspan, string text, bool useEmptyClass)
        {
            // Spans are written only above 1, so a 1x1 cell gets neither attribute.
            if (rowspan > 1)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, string.Format("{0}", rowspan));
            }
            if (colspan > 1)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Colspan, string.Format("{0}", colspan));
            }

            StyleCombination combination = StyleCombination.ColumnHeader;
            if (header.GetHeaderType() == 0)
            {
                combination = StyleCombination.RowHeader;
            }

            // The empty class replaces the subclass td attributes entirely; the inner div still
            // gets its div attributes.
            if (useEmptyClass)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, OlapGrid.CssEmptyTagClass);
            }
            else
            {
                this.AddTDAttributes(writer, combination);
            }

            if (header.GetHeaderType() == 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
            }
            else
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
            }
            this.AddDivAttributes(writer, combination);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(text);
            writer.RenderEndTag(); //inner div
            writer.RenderEndTag(); //th/td
        }

        /// <summary>
        /// Writes a header cell for a grid item, first letting page handlers fill or take over the
        /// cell through the grid's header cell render event.
        /// </summary>
        protected virtual void RenderHeaderCell(HtmlTextWriter writer, GridHeader header, HeaderItem item)
        {
            OlapGrid.HeaderCellRenderEventArgs cellrender = new OlapGrid.HeaderCellRenderEventArgs();
            cellrender.cellTuple = item.GetTuple();
            cellrender.headerKind = (header.GetHeaderType() == 0 ? HeaderType.Rows : HeaderType.Columns);
            // Unlike the text overload, both spans are always written, even when 1.
            writer.AddAttribute(HtmlTextWriterAttribute.Colspan, item.GetWidth().ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, item.GetHeight().ToString());
            bool bIsTotal = false;
            if (OlapGridBuilder.IsTotalHeader(item))
            {
                bIsTotal = true;
            }
            cellrender.totalsFlag = bIsTotal;
            // Handlers may put controls in cellrender.Cell, set attributes on it, or set
            // handledFlag to suppress the default content written below.
            grid.OnHeaderCellRender(cellrender);
            // Attributes a handler set on the cell are queued before the subclass ones, so both go
            // on the th or td opened below.
            this.CopyControlAttributes(writer, cellrender.Cell);

            StyleCombination combination;
            if (header.GetHeaderType() == 0)
            {
                combination = StyleCombination.RowHeader;
            }
            else
            {
                combination = StyleCombination.ColumnHeader;
            }
            if (bIsTotal)
            {
                combination |= StyleCombination.Total;
            }
            AddTDAttributes(writer, combination);

            string cellToolTip = this.GetHeaderTitle(item);
            // The dimension:level title goes on the th or td here and again on the inner div
            // further down.
            writer.AddAttribute(HtmlTextWriterAttribute.Title, cellToolTip);
            // a right click on a member opens the header menu of its dimension (the axis as drawn: 1 down the side, 0 across the top)
            if (tooltipsEnabled && !bIsTotal && grid.AddContextMenu && item.GetTuple() != null && item.GetTuple().Members.Count > 0)
            {
                // For a row header with a three-member tuple, this writes ShowMenu(event,1,2),
                // where 2 is the index of the tuple's last member.
                writer.AddAttribute("oncontextmenu", grid.ClientID + "ShowMenu(event," + (1 - header.GetHeaderType()) + "," + (item.GetTuple().Members.Count - 1) + ");return false;");
            }

            if (header.GetHeaderType() == 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
            }
            else
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Title, cellToolTip);

            this.AddDivAttributes(writer, combination);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            this.RenderChildControls(writer, cellrender.Cell);
            string expandCollapseReference;
            string resourceName;
            if (!cellrender.handledFlag)
            {
                // the plain renderer of copy and export (no tooltips) writes the captions alone
                if (HeaderState.None != item.GetState() && tooltipsEnabled)
                {
                    // An expanded item shows the collapse image and sends Collapse_Mem; any other
                    // non-None state shows the expand image and sends Expand_Mem.
                    if (item.GetState() == HeaderState.Expanded)
                    {
                        //CollapseImage
                        expandCollapseReference = DundasGetResPage.ResolveImageUrl("GetWebResource.ashx?r=" + GridStyleDefaults.PrimaryStyleName());
                        resourceName = "Collapse_Mem";
                    }
                    else
                    {
                        //ExpandImage
                        expandCollapseReference = DundasGetResPage.ResolveImageUrl("GetWebResource.ashx?r=" + GridStyleDefaults.SecondaryStyleName());
                        resourceName = "Expand_Mem";
                    }
                    // A suppressed renderer still draws the image but leaves it without a click
                    // handler.
                    if (!suppressed)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "InitCollapseExpandRequest('" + grid.ClientID + "','" + resourceName + "'," + item.GetId() + ");", true);
                    }

                    // Src and onclick are passed with encoding on, so the values are
                    // attribute-encoded.
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, expandCollapseReference, true);
                    writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "2px");
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }

                // the member's drill-to button puts the level below it on the member's axis (cc across the top, rc down the side)
                Level below = bIsTotal || suppressed || !tooltipsEnabled || !grid.GetGridState().GetDrillDownEnabled() ? null : this.GetLevelBelow(item);
                if (below != null)
                {
                    // The unique name is URL-encoded before it goes into the script string.
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "DrillToMember('" + grid.ClientID + "','" + (header.GetHeaderType() == 0 ? Utils.S_RC_OPTIONBTN : Utils.S_CC_OPTIONBTN) + "','" + System.Web.HttpUtility.UrlEncode(below.UniqueName) + "');", true);
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, DundasGetResPage.ResolveImageUrl("GetWebResource.ashx?r=olap-drilldown.gif"), true);
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }

                // The caption comes last, after any images, so the images sit to its left in the
                // div.
                writer.WriteEncodedText(item.GetCaption().ToString());
            }
            writer.RenderEndTag(); // div
            writer.RenderEndTag(); // th/td
        }

        /// <summary>
        /// Finds the level after the one holding the tuple's last member, walking the levels of
        /// that level's hierarchy in order.
        /// </summary>
        private Level GetLevelBelow(HeaderItem item)
        {
            if (item.GetTuple() == null || item.GetTuple().Members.Count == 0 || grid.OlapManager == null)
            {
                return null;
            }
            Member member = item.GetTuple().Members[item.GetTuple().Members.Count - 1];
            Level level = grid.OlapManager.GetDataSchema().FindLevelByUniqueName(member.LevelUniqueName);
            LevelCollection levels = level == null || level.ParentHierarchy == null ? null : level.ParentHierarchy.Levels;
            // With levels Year, Quarter, Month and a member on Quarter, i reaches 1 and Month is
            // returned; on Month the loop stops before checking it, so the result is null.
            for (int i = 0; levels != null && i + 1 < levels.Count; i++)
            {
                if (levels[i] == level)
                {
                    return levels[i + 1];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a title of the form Dimension:Level from the tuple's last member, for example
        /// "Time:Month", and returns an empty string when there is no item, tuple, member or parent
        /// level.
        /// </summary>
        protected string GetHeaderTitle(HeaderItem item)
        {
            string toolTip = string.Empty;
            if (item != null && item.GetTuple() != null && item.GetTuple().Members.Count > 0)
            {
                int lastIdx = item.GetTuple().Members.Count - 1;
                Member member = item.GetTuple().Members[lastIdx];
                if (member.ParentLevel != null)
                {
                    toolTip = member.ParentLevel.ParentHierarchy.ParentDimension.Caption;
                    toolTip += ":" + member.ParentLevel.Caption;

                }
                else
                {
                    toolTip = "";
                }
            }
            return toolTip;
        }

        /// <summary>
        /// Writes the corner title area, or nothing when the corner header style is hidden.
        /// </summary>
        protected void RenderContent(HtmlTextWriter writer)
        {
            if (!grid.GetGridState().GetCornerHeader().GetStyle().Visible)
            {
                return;
            }
            if (tooltipsEnabled == false)
            {
                // Plain output writes only the encoded title, with no div or event.
                writer.WriteEncodedText(grid.GetGridState().GetChartTitle());
                return;
            }

            OlapGrid.RenderEventArgs render = new OlapGrid.RenderEventArgs();
            // Handlers may fill render.Cell with controls or set Handled to replace the default
            // title.
            grid.OnTitleRender(render);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
            this.CopyControlAttributes(writer, render.Cell);
            // The div gets a fixed id made from the grid's client id and _NoDataMessage.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, grid.ClientID + "_NoDataMessage");
            grid.GetGridState().GetCornerHeader().GetStyle().ApplyStyle(writer);
            // Padding comes from the corner style here, since CopyControlAttributes removed any
            // padding set on the handler's cell.
            grid.GetGridState().GetCornerHeader().GetStyle().ApplyPaddingAttributes(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            this.RenderChildControls(writer, render.Cell);
            if (!render.Handled)
            {
                writer.WriteEncodedText(grid.GetGridState().GetChartTitle());
            }
            writer.RenderEndTag(); //Div
        }

        protected void AddTitleAttribute(HtmlTextWriter writer)
        {
            if (!tooltipsEnabled)
            {
                return;
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Title, tooltipText);
        }

        /// <summary>
        /// Writes the script that finds the page form, a fixed-styled div holding an HTML comment,
        /// and a hidden field describing the grid's layout.
        /// </summary>
        protected void RenderScriptBlock(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.RenderBeginTag(HtmlTextWriterTag.Script);
            // The form is looked up under the name aspnetForm, first in document.forms and then as
            // a document property.
            writer.WriteLine("var theForm = document.forms['aspnetForm']; if (!theForm) { theForm = document.aspnetForm; }");
            writer.RenderEndTag();
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "arial");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "12px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "20px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");
            writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
            // The message inside is an HTML comment, so the browser does not display it.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.WriteLine("<!-- Critical Error Message (like some broken code in g source): begin --> <!-- If you see this message displayed on the screen, it means that this screen is based on olap web browser ajax control, however, it is not fully integrated. Failed to locate g or iGrid functions. These are defined in iGrid.js. Plese make sure you add a script file reference to iGrid.js on your page prior to including any other script references. Read user's guide for detailed integration instructions. -->");
            writer.RenderEndTag(); //div

            HtmlInputHidden hidden = new HtmlInputHidden();

            // Six values joined by colons in this order: width, height, drill-down enabled,
            // interlaced rows, bottom padding, top padding.
            hidden.Value = string.Format("{0}:{1}:{2}:{3}:{4}:{5}",
                grid.Width, grid.Height, grid.GetGridState().GetDrillDownEnabled(), grid.InterlacedRows, grid.Padding.Bottom, grid.Padding.Top);
            // The field's id is the grid's client id followed by _Description.
            hidden.ID = string.Format("{0}_Description", grid.ClientID);
            hidden.RenderControl(writer);
        }

        internal bool GetSuppressed()
        {
            return suppressed;
        }

        internal void SetSuppressed(bool value)
        {
            suppressed = value;
        }

        internal virtual void Render(HtmlTextWriter writer)
        {
            // The base renders only the script block; derived classes override Render to write the
            // grid itself.
            this.RenderScriptBlock(writer);
        }

        /// <summary>
        /// This method only returns styles with applied defaults
        /// </summary>
        /// <returns></returns>
        internal string BuildStyleCss()
        {
            // Appends one CSS rule for each style whose css name has a registered format, then one
            // rule for the empty-tag class.
            StringBuilder sb = new StringBuilder();
            OlapGridElementStyle[] styles = new OlapGridElementStyle[]
            {
                grid.GetGridState().GetRowHeaders().GetElementStyle(),
                grid.GetGridState().GetColumnHeaders().GetElementStyle(),
                grid.GetGridState().GetGridStyle(),
                grid.GetGridState().GetAlternateRowStyle(),
                grid.GetGridState().GetHeaderStyle(),
                grid.GetGridState().GetCornerHeader().GetStyle()
            };
            // Rules are appended in this array's order, so where two of them match the same
            // element with equal specificity, the later one wins in the browser.
            for (int idx = 0; idx < styles.Length; ++idx)
            {
                // the rules are kept by the css name of the style's id; the grid renames its styles' classes
                string rule = GridStyleDefaults.LookupCssName(styles[idx].ID);
                if (styleFormats.ContainsKey(rule))
                {
                    sb.AppendFormat(styleFormats[rule], styles[idx].Name, styles[idx].ToCSSString(), grid.ClientID);
                }
            }

            string bgColor = "";

            // An unset grid background gives "white" (the lowercased Color.White name); a set one
            // is formatted by GridXmlHelper.
            bgColor = grid.BackColor == System.Drawing.Color.Empty ? System.Drawing.Color.White.Name.ToString().ToLower() : GridXmlHelper.FormatColor(grid.BackColor);

            if (styleFormats.ContainsKey(OlapGrid.CssEmptyTagClass))
            {
                // The empty-tag rule gets the class name as {0} and only a background color as its
                // body.
                sb.AppendFormat(styleFormats[OlapGrid.CssEmptyTagClass], OlapGrid.CssEmptyTagClass, "background-color:" + bgColor, grid.ClientID);
            }

            return sb.ToString();
        }

        internal string GetContainerId()
        {
            // For a grid with client id Grid1 this returns "_Grid1Styling_".
            return "_" + grid.ClientID + "Styling_";
        }

        /// <summary>
        /// This method only registers styles with applied defaults
        /// </summary>
        internal void RegisterStyleSheet()
        {
            // Registers the CSS built from the current style state, so the grid's styles must be
            // set before this call.
            ChartWebHelpers.RegisterHashedScriptBlock(grid.Page, BuildStyleCss());
        }

        internal virtual void RegisterScript(Page page)
        {
            // The page is initialized before the two resource URLs from the subclass are
            // registered.
            OlapHelpers.InitializePage(page);
            ChartWebHelpers.RegisterCallbackScriptBlock(page, DundasGetResPage.ResolveImageUrl("GetWebResource.ashx?r=" + StyleName));
            ChartWebHelpers.RegisterPageScriptBlock(page, DundasGetResPage.ResolveImageUrl("GetWebResource.ashx?r=" + ScriptFileName));
        }

        internal void AddRowIndexAttribute(HtmlTextWriter writer, int err_num)
        {
            // The attribute is written only for an enabled, unsuppressed grid that has dimensions,
            // with the grid's client id and err_num filling the format.
            if (grid.Enabled && !suppressed && grid.GetGridState().AreDimensionsPresent())
            {
                writer.AddAttribute(OlapGridResources.COOKIE_WARNING, string.Format(DataProviderManagerErrorDescriptions.RecoveryActionForErrorMessages, grid.ClientID, err_num));
            }
        }
    }
}
