#region Using directives

using System;
using System.Linq;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;

#endregion


namespace ChartCommands
{
	/// <summary>
	/// Class represents the axis dimension table.  This class is used for
	///	storing metadata about the dimension hierarchy such as the return
	/// value from an OLAP back end.
	/// </summary>
	[ToolboxItem(false)]
	internal class DimensionHeaderTable : Table
	{
		internal bool IsMeasures;
		private DataAxisType axisType;                    // type of axis
		
		internal DimensionDescriptor descriptor;			 // dimension descriptor information
		
		private Dundas.Olap.WebUIControls.AxisBuilder axisBuilder;		 // pointer to axis builder
		private int buttonIndex = -1;                       // this tables index number
		
		private string headerCaption = string.Empty;        // axis caption string
		private string toolTip = string.Empty;        // string to use for table tooltip
		
		#region constructors/destructors

		internal DimensionHeaderTable()
		{
		}

		internal DimensionHeaderTable(Dundas.Olap.WebUIControls.AxisBuilder control, int index, DimensionDescriptor dimensionDescriptor, OlapManager olapManager)
		{
            this.EnableViewState = false;
            descriptor = dimensionDescriptor;
			axisBuilder = control;
			axisType = control.AxisType;
			buttonIndex = index;

			// Level & Dimension Captions
			//
			if (axisBuilder != null && axisBuilder.OlapManager != null && axisBuilder.OlapManager.IsConnected && axisBuilder.OlapManager.CubeBrowserSettings.ShowLevelCaptionInDimensionDescriptor)
			{
				headerCaption = GetLevelCaption();
			}

			// Check if this is predefined dimensions 
			//
			if (dimensionDescriptor.DimensionName == OlapManager.KpisName)
			{
				headerCaption = olapManager.LocalizableStrings.KpisCaption;
			}
			else if (dimensionDescriptor.DimensionName == OlapManager.MeasuresName)
			{
				headerCaption = olapManager.LocalizableStrings.MeasuresCaption;
			}
			else if (headerCaption.Length == 0)
			{
				headerCaption = GetDimensionCaption();
			}

			// create tool tip tag
			this.toolTip = GetToolTip();

			// this must come after we set the tool tip, above
			if (dimensionDescriptor.NamedSetName != string.Empty)
			{
				headerCaption = descriptor.NamedSetName;
			}

			// are we displaying the index we are sorting on
			if (axisType == DataAxisType.Sort)
			{
				headerCaption = headerCaption + " - " + axisBuilder.GetDimensionDisplayText(dimensionDescriptor);
			}
		}
        #endregion

        #region private methods

        private string GetToolTip()
		{
			if (descriptor.LevelName.Length > 0)
			{
				string dimName = GetDimensionCaption();
				string levelName = GetLevelCaption();

				// is level name yet known
				if (levelName.Length > 0)
				{
					return dimName + ": " + levelName;
				}
			}

			return string.Empty;
		}

		private string GetLevelCaption()
		{
			// get level name if we can, used cached name otherwise
			string caption = descriptor.LevelName;
			if (axisBuilder != null && axisBuilder.OlapManager != null && axisBuilder.OlapManager.IsConnected)
			{
				CubeDataSchema cubeDataSchema = axisBuilder.OlapManager.GetDataSchema();
				if (descriptor.LevelName.Length > 0)
				{
					Level level = cubeDataSchema.FindLevelByUniqueName(descriptor.LevelName);
					if (level == null)
					{
						level = cubeDataSchema.FindLevelByName(descriptor.DimensionName, descriptor.LevelName);
					}

					if (level != null)
					{
						if (level.LevelType.ToString() == "Detail" && level.ParentHierarchy != null)
						{
							caption = level.ParentHierarchy.ToString();
						}
						else
						{
							caption = level.ToString();
						}
					}
				}
			}

			return caption;
		}

		private string GetDimensionCaption()
		{
			// get dimension name if we can, used cached name otherwise
			string caption = descriptor.DimensionName;
			if (axisBuilder != null && axisBuilder.OlapManager != null && axisBuilder.OlapManager.IsConnected)
			{
				CubeDataSchema cubeDataSchema = axisBuilder.OlapManager.GetDataSchema();
				Dimension d = cubeDataSchema.Dimensions.FindByName(caption);
				if (d == null)
				{
					d = cubeDataSchema.Dimensions.FindByUniqueName(caption);
				}

				if (d != null)
				{
					return d.ToString();
				}
			}

			return caption;
		}

		private bool IsNamedSet()
		{
			return (descriptor != null && descriptor.NamedSetName != string.Empty);
		}

		private System.Web.UI.WebControls.Image NewImage(int width, int height)
		{
			System.Web.UI.WebControls.Image imgBtn = Dundas.Olap.WebUIControls.Utils.CreateEmptyImage();
			imgBtn.ImageUrl = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl("DundasEmptyImage.gif"));
			imgBtn.Width = width;
			imgBtn.Height = height;
			return imgBtn;
		}

		// returns the specified table cell and performs stylistic state changes as well if the button is specified
		private TableCell NewButtonTableCell(DimensionBtnCommands type)
		{
			// create table cell
			TableCell tableCell = new TableCell();
			tableCell.Height = 24;

			// only the properties button as an image
			System.Web.UI.WebControls.Image imgBtn = Dundas.Olap.WebUIControls.Utils.CreateEmptyImage();
			switch (type)
			{
				case DimensionBtnCommands.LeftEdge:
					tableCell.Width = (axisBuilder.AxisButtonStyle == AxisButtonStyle.None) ? 8 : 3;
					if (ChartWebHelpers.IsNonStandardBrowser() && axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("l", false));
					}
					else
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("l", false));
					}
					tableCell.Controls.Add(NewImage((int)tableCell.Width.Value, 1));
					break;

				case DimensionBtnCommands.Text:
					if (ChartWebHelpers.IsNonStandardBrowser() && axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("c", false));
					}
					else
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("c", false));
					}
					tableCell.Font.MergeWith(axisBuilder.Font);

					tableCell.Text = @"&nbsp;" + headerCaption + @"&nbsp;";
					tableCell.Wrap = false;

					// create invisible version of header text thats a fixed width (helps obtain symmetry when captions are different in size)
					if (headerCaption.Length < 8)
					{
						tableCell.Text = @"&nbsp;&nbsp;&nbsp;" + tableCell.Text + @"&nbsp;&nbsp;&nbsp;";
					}

					tableCell.Attributes["oncontextmenu"] = "javascript:return false;";
					tableCell.Style["white-space"] = "nowrap";
					break;

				case DimensionBtnCommands.Properties:
					if (ChartWebHelpers.IsNonStandardBrowser() && axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("r2", false));
					}
					else
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("r2", false));
					}
					tableCell.Width = 22;
					tableCell.Wrap = false;
					imgBtn.ImageUrl = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl("dspac.gif"));

					// don't allow this button to be pushed on unless the property is valid
					if (axisBuilder.OlapManager != null && axisBuilder.Enabled)
					{
						// set on click event script reference
						tableCell.Style["cursor"] = "pointer";
						tableCell.Attributes["onclick"] = axisBuilder.OlapManager.GetCallbackEventReference(axisBuilder, "onclick<dim_imgBtn_PropsButton" + buttonIndex.ToString() + "<" + this.ClientID, string.Empty) + "event.cancelBubble=true;";
					}
					else
					{
						Dundas.Olap.WebUIControls.Utils.ApplyDisabledAppearance(tableCell, true);
					}

					if (axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
					{
						imgBtn.Width = imgBtn.Height = 22;
						imgBtn.ImageUrl = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl("DundasEmptyImage.gif"));
						tableCell.Controls.Add(imgBtn);
					}
					else
					{
						tableCell.Controls.Add(NewImage(2, 1));
						tableCell.Controls.Add(imgBtn);
						tableCell.Controls.Add(NewImage(4, 1));
					}
					break;

				case DimensionBtnCommands.RightEdge:
					tableCell.Width = (axisBuilder.AxisButtonStyle == AxisButtonStyle.None) ? 8 : 3;
					if (ChartWebHelpers.IsNonStandardBrowser() && axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("r", false));
					}
					else
					{
						tableCell.Style["background-image"] = String.Format(@"url(""{0}"")", axisBuilder.GetButtonImageUrl("r", false));
					}
					tableCell.Controls.Add(NewImage((int)tableCell.Width.Value, 1));
					break;
			}

			// finish up table cell control
			tableCell.HorizontalAlign = HorizontalAlign.Center;
			tableCell.VerticalAlign = VerticalAlign.Middle;
			tableCell.Wrap = false;

			return tableCell;
		}

		#endregion

		#region protected methods

        private void PreRenderHandler()
        {
            this.ID = axisBuilder.ID + "_" + this.buttonIndex.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);

            #region mouse up/down & focus/lost focus image attributes -- IE: paints current button image

            // handle image changes, if we are enabled
            if (axisBuilder.Enabled)
            {
                if (ChartWebHelpers.IsNonStandardBrowser())
                {
                    this.Attributes["onmouseenter"] = "javascript:cellMouseOver('dim_CellOver','dim_FontOver',this,'dim_CellFocusOut'); return false;";
                    this.Attributes["onmouseleave"] = "javascript:cellMouseOut('dim_CellOut','dim_FontOut',this,'dim_CellFocusOut'); return false;";
                }
                else
                {
                    // attach onmouse down/mouseup/mouseout/mouseover attributes
                    this.Attributes["onmouseout"] = "javascript:cellMouseOut('dim_CellOut','dim_FontOut',this,'dim_CellFocusOut'); return false;";
                    this.Attributes["onmouseover"] = "javascript:cellMouseOver('dim_CellOver','dim_FontOver',this,'dim_CellFocusOut'); return false;";
                }
            }


            if (this.descriptor.DimensionName == OlapManager.MeasuresName)
            {
                this.Attributes["AxisType"] = "Measure";
                if (this.IsMeasures)
                    this.Attributes["MeasureType"] = "Measure";

            }

            #endregion
            Rows.Clear();

            // Determine table colors from the current axis
            ControlStyle.CopyFrom(axisBuilder.ButtonStyle);
            if (axisBuilder.AxisButtonStyle == AxisButtonStyle.None)
            {
                // for divs, style will get applied to Div tag itself - avoid duplicating the style on the table

                BackColor = Color.Empty;
                BorderColor = Color.Empty;
                BorderWidth = Unit.Empty;
            }

            // Set styles if only they havn't been initialized yet
            if (Font.Size == FontUnit.Empty)
            {
                Font.Size = axisBuilder.Font.Size;
            }

            CellPadding = 0;
            CellSpacing = 0;

            // This table looks like the one below, we need to create a row and fill it with cells
            TableCell captionCell;
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(NewButtonTableCell(DimensionBtnCommands.LeftEdge));
            captionCell = NewButtonTableCell(DimensionBtnCommands.Text);
            tableRow.Cells.Add(captionCell);
            captionCell.ToolTip = this.GetToolTip();
            if (IsNamedSet())
            {
                tableRow.Cells.Add(NewButtonTableCell(DimensionBtnCommands.RightEdge));
            }
            else
            {
                tableRow.Cells.Add(NewButtonTableCell(DimensionBtnCommands.Properties));
                // for the bordered button style, need to add a cell for the properties button
                if (axisBuilder.AxisButtonStyle != AxisButtonStyle.None)
                {
                    tableRow.Cells.Add(NewButtonTableCell(DimensionBtnCommands.RightEdge));
                }

            }
            Rows.Add(tableRow);

            // center text in vertical mode must be centered
            if (axisBuilder.IsVertical)
            {
                this.Width = new Unit("100%");
            }

            // callbacks are supported
            if (!Dundas.Olap.WebUIControls.Utils.IsInDesignMode(axisBuilder))
            {
                if (axisBuilder.Enabled)
                {
                    this.Attributes["onclick"] = axisBuilder.OlapManager.GetCallbackEventReference(axisBuilder, "onclick>" + this.buttonIndex, string.Empty).Replace(@";javascript:void(0)", @"<javascript<void(0)<");
                }
            }
        }

        // set up our client side call back
        protected override void OnPreRender(EventArgs e)
		{
            PreRenderHandler();
            base.OnPreRender(e);
		}


        // render the rows to the output stream
        protected override void Render(HtmlTextWriter output)
        {
            // Repaint the button on callback
            if (Page.IsCallback)
            {
                OnPreRender(EventArgs.Empty);
            }

            // render repaint
            base.Render(output);
        }

        #endregion
    }
}
