/*
 * Renders a panel's contents inside a three-by-three table that draws a labelled image border
 * around them. GetTableContainer builds the table once from GetTopRow, GetMiddleRow and
 * GetBottomRow and caches it. Each border cell gets an image or background from
 * GetResourceImageURL, chosen by row code (1 top, 2 middle, 3 bottom), column code (1 left, 2
 * center, 3 right), border width and border color. Render then writes the cached table, opening
 * the middle row's center cell by hand so that the panel's own child controls land inside the
 * frame.
 */
namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// OlapClientFrame class definition.
	/// </summary>
	[System.Web.UI.ToolboxData("<{0}:OlapClientFrame runat=\"server\" width=\"100px\" height=\"100px\"></{0}:OlapClientFrame>"),
	 System.ComponentModel.ToolboxItem(false)]
	public class OlapClientFrame : System.Web.UI.WebControls.Panel
	{
		#region Private Fields

		private string _label;
		private System.Web.UI.WebControls.VerticalAlign _verticalAlign;
		/// <summary>
		/// Receives a copy of ControlStyle the first time GetTableContainer builds the table.
		/// </summary>
		private System.Web.UI.WebControls.Style _internalStyle = new System.Web.UI.WebControls.Style();
		/// <summary>
		/// Built once, on the first GetTableContainer call that finds it empty. Changes to Label,
		/// Width, Height or border settings after that call do not reach the rendered frame.
		/// </summary>
		private System.Web.UI.WebControls.Table _tableContainer = new System.Web.UI.WebControls.Table();

		#endregion //Private Fields
		/// <summary>
		/// Constructor
		/// </summary>
		public OlapClientFrame() : base()
		{
			// These defaults matter beyond looks: BorderWidth and BorderColor are passed to the
			// icon URL builder and so decide which border images are requested.
			this.BorderColor = System.Drawing.Color.LightGray;
			this.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			this.BorderWidth = new System.Web.UI.WebControls.Unit("2px");
		}

		#region Properties

		/// <summary>
		/// Gets or sets the label on the Frame
		/// </summary>
		[System.ComponentModel.Bindable(true),
		 System.ComponentModel.Category("Appearance"),
		 System.ComponentModel.Description("The label on the frame"),
		 System.ComponentModel.DefaultValue("")]
		public string Label
		{
			get 
			{
				return this._label;
			}
			set 
			{
				this._label = value;
			}
		}

		/// <summary>
		/// Ges or sets the vertical alignment of this OlapClientFrame.
		/// </summary>
		[System.ComponentModel.Bindable(true),
		 System.ComponentModel.DefaultValue(System.Web.UI.WebControls.VerticalAlign.NotSet),
		 System.ComponentModel.Category("Layout")]
		public System.Web.UI.WebControls.VerticalAlign VerticalAlign
		{
			get
			{
				return this._verticalAlign;
			}

			set
			{
				this._verticalAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets overflow mode
		/// </summary>
		public bool Overflow
		{
			get
			{
				// Kept in ViewState so it survives postbacks. A missing entry reads as false.
				object _owState = ViewState["_owState"];
				if (_owState == null)
					return false;
				return (bool)_owState;
			}
			set
			{
				ViewState["_owState"] = value;
			}
		}

		#endregion //Properties

		#region Methods

		#region Private methods

		/// <summary>
		/// Returns the table row that contains the top line.
		/// </summary>
		internal System.Web.UI.WebControls.TableRow GetTopRow()
		{
            System.Web.UI.WebControls.TableRow topRow = new System.Web.UI.WebControls.TableRow();
            System.Web.UI.WebControls.TableCell topLeftCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(topLeftCell);
            // 22 by 7 matches the size GetImage gives the top corner images, so the corner cells
            // fit their images.
            topLeftCell.Height = new System.Web.UI.WebControls.Unit(22);
            topLeftCell.Width = new System.Web.UI.WebControls.Unit(7);
            topLeftCell.Controls.Add(GetImage(1, 1));

            System.Web.UI.WebControls.TableCell topCenterCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(topCenterCell);
            topCenterCell.Controls.Add(GetLabelTable());

            System.Web.UI.WebControls.TableCell topRightCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(topRightCell);
            topRightCell.Width = new System.Web.UI.WebControls.Unit(7);
            topRightCell.Controls.Add(GetImage(1, 3));
            return topRow;
		}

		/// <summary>
		/// Returns the table row that contains the middle line.
		/// </summary>
		internal System.Web.UI.WebControls.TableRow GetMiddleRow()
		{
			// A pixel height leaves room for the 22px top row and the 7px bottom row. For example,
			// Height 300px gives 300 - 7 - 22 = 271px. An unset height, or one in percent or other
			// units, keeps 100%. The value is cast to int, so fractional pixels are dropped.
			System.Web.UI.WebControls.Unit contentHeight = new System.Web.UI.WebControls.Unit("100%");
            if (this.Height != System.Web.UI.WebControls.Unit.Empty)
            {
                System.Web.UI.WebControls.Unit padding = this.Height;
                if (padding.Type == System.Web.UI.WebControls.UnitType.Pixel)
                {
                    contentHeight = new System.Web.UI.WebControls.Unit((int)this.Height.Value - 7 - 22);
                }
            }
            
            // Middle Row.
			System.Web.UI.WebControls.TableRow middleRow = new System.Web.UI.WebControls.TableRow();
			// IDs are built from ClientID, so for a frame with ClientID "Frame1" the row becomes
			// "Frame1_row_vert". They stay distinct when several frames are on one page.
			middleRow.ID = this.ClientID + "_row_vert";

			// middle left cell.
			System.Web.UI.WebControls.TableCell leftCell = new System.Web.UI.WebControls.TableCell();
			middleRow.Cells.Add(leftCell);
			leftCell.Height = contentHeight;
			leftCell.ID = this.ClientID + "_cell_vert_left";
			SetBackGroundImage(leftCell, 2,1);

			// middle center cell.
			System.Web.UI.WebControls.TableCell centerCell = new System.Web.UI.WebControls.TableCell();
			// The center cell gets no background. Render writes the panel contents into it,
			// top-aligned.
			centerCell.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Top;
			centerCell.ID = this.ClientID + "_cell_vert_center";
			middleRow.Cells.Add(centerCell);

			// middle right cell.
			System.Web.UI.WebControls.TableCell rightCell = new System.Web.UI.WebControls.TableCell();
			middleRow.Cells.Add(rightCell);
			SetBackGroundImage(rightCell, 2, 3);
			return middleRow;
		}

		/// <summary>
		/// Returns the table row that contains the bottom line.
		/// </summary>
		internal System.Web.UI.WebControls.TableRow GetBottomRow()
		{
            System.Web.UI.WebControls.TableRow topRow = new System.Web.UI.WebControls.TableRow();

            System.Web.UI.WebControls.TableCell bottomLeftCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(bottomLeftCell);
            // The 7px height matches the 7px corner images GetImage makes for row code 3.
            bottomLeftCell.Height = new System.Web.UI.WebControls.Unit(7);
            bottomLeftCell.Width = new System.Web.UI.WebControls.Unit(7);
            bottomLeftCell.Controls.Add(GetImage(3,1));

            System.Web.UI.WebControls.TableCell bottomCenterCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(bottomCenterCell);
            // The edge cell takes all width left between the two 7px corners, and its image
            // repeats horizontally.
            bottomCenterCell.Width = System.Web.UI.WebControls.Unit.Parse("100%");
            SetBackGroundImage(bottomCenterCell, 3, 2);

            System.Web.UI.WebControls.TableCell bottomRightCell = new System.Web.UI.WebControls.TableCell();
            topRow.Cells.Add(bottomRightCell);
            bottomRightCell.Width = new System.Web.UI.WebControls.Unit(7);
            bottomRightCell.Controls.Add(GetImage(3,3));

            return topRow;
        }

		/// <summary>
		/// Gets the Label table.
		/// </summary>
		private System.Web.UI.WebControls.Table GetLabelTable()
		{
			System.Web.UI.WebControls.Table labelTable = new System.Web.UI.WebControls.Table();
			// Copying ControlStyle gives the label the frame's font and colors. The border width
			// is then reset to zero so the frame's own border is not drawn again around the label.
			labelTable.ControlStyle.CopyFrom(this.ControlStyle);
			labelTable.CellPadding = 0;
			labelTable.CellSpacing = 0;
			labelTable.BorderWidth = new System.Web.UI.WebControls.Unit(0);
			labelTable.Width = System.Web.UI.WebControls.Unit.Parse("100%");
			labelTable.Height = System.Web.UI.WebControls.Unit.Parse("22px");
			System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();
			labelTable.Rows.Add(row);

			System.Web.UI.WebControls.TableCell labelCell = new System.Web.UI.WebControls.TableCell();
			row.Cells.Add(labelCell);
			labelCell.Wrap = false;
			// The nobr element and Wrap = false keep the label on one line, so it cannot grow the
			// 22px strip.
			labelCell.Controls.Add(new System.Web.UI.LiteralControl("<nobr>" + this.Label + "</nobr>"));

			System.Web.UI.WebControls.TableCell rrc = new System.Web.UI.WebControls.TableCell();
			row.Cells.Add(rrc);
			// This cell takes the remaining width after the label and shows the top edge image
			// (row 1, column 2) repeated horizontally.
			rrc.Width = new System.Web.UI.WebControls.Unit("100%");
			SetBackGroundImage(rrc, 1, 2);
			return labelTable;
		}

		/// <summary>
		/// Builds the Table representation of this Frame.
		/// </summary>
		internal System.Web.UI.WebControls.Table GetTableContainer()
		{
			// Zero rows means the table has not been built yet. Every later call returns the same
			// three-row table.
			if (this._tableContainer.Rows.Count == 0)
			{
				//copy style attributes
				this._internalStyle.CopyFrom(this.ControlStyle);
				this._tableContainer.CellPadding = 0;
				this._tableContainer.CellSpacing = 0;
				// The table takes the frame's ClientID. Render never writes the panel's own tag,
				// so the id, size and inline styles must all move to the table.
				this._tableContainer.ID = this.ClientID;
				this._tableContainer.Width = this.Width;
				this._tableContainer.Height = this.Height;

				// Inline styles set on the panel are copied entry by entry so they still apply to
				// the table that replaces it.
				foreach (string key in this.Style.Keys)
					this._tableContainer.Style.Add(key, this.Style[key]);

				this._tableContainer.Rows.Add(GetTopRow());
				this._tableContainer.Rows.Add(GetMiddleRow());
				this._tableContainer.Rows.Add(GetBottomRow());
			}
			return this._tableContainer;
		}

		/// <summary>
		/// Internally gets a resources image url given a top/bottom&left/center/right value.
		/// </summary>
		private string GetResourceImageURL(int topOrMiddleOrBottom, int leftOrCenterOrRight)
		{
            // The border width is truncated to whole pixels before it is passed on. ResolveUrl
            // turns the returned path into one the browser can use from this page.
            return this.ResolveUrl(Dundas.Olap.WebUIControls.ChartHttpHandler.GetIconUrl(topOrMiddleOrBottom, 
				leftOrCenterOrRight, (int)(this.BorderWidth.Value), this.BorderColor));
		}

		/// <summary>
		/// Sets the background image of a cell.
		/// </summary>
		private void SetBackGroundImage(System.Web.UI.WebControls.TableCell c, int topOrMiddleOrBottom, 
			int leftOrCenterOrRight)
		{
			string bgURL = GetResourceImageURL(topOrMiddleOrBottom, leftOrCenterOrRight);
		    // Side cells (row code 2) repeat their image vertically, and top and bottom edge cells
		    // repeat it horizontally.
		    c.Style[System.Web.UI.HtmlTextWriterStyle.BackgroundImage] = string.Format("url({0})", bgURL);
			c.Style["background-repeat"] = 
                string.Format("{0}", (topOrMiddleOrBottom == 2) ? "repeat-y" : "repeat-x");
		    // When Utils.IsMatchingUserAgentOrNoContext returns true, the image is drawn through
		    // the AlphaImageLoader filter instead. The plain background properties are removed so
		    // the image is not drawn twice.
		    if(Utils.IsMatchingUserAgentOrNoContext())
		    {
		        c.Style.Add("Filter", string.Format("progid:dximagetransform.microsoft.AlphaImageLoader(src={0}, sizingMethod=scale)", bgURL));
		        c.Style.Remove(System.Web.UI.HtmlTextWriterStyle.BackgroundImage);
		        c.Style.Remove("background-repeat");
		    }
		}

		/// <summary>
		/// Gets the Image represented by the style internally.
		/// </summary>
		private System.Web.UI.WebControls.Image GetImage(int topOrMiddleOrBottom, 
			int leftOrCenterOrRight)
		{
            System.Web.UI.WebControls.Image internalimage = Utils.CreateEmptyImage();
			// Sizes follow from the codes, for example (1,1) gives 7px wide by 22px high, (3,2)
			// gives 100% by 7px, and (2,3) gives 7px by 100%. Edge pieces stretch while corners
			// keep a fixed size.
			string width = (leftOrCenterOrRight == 2) ? "1px" : "7px";
			string height = (topOrMiddleOrBottom == 1) ? "22px" : 
			                ((topOrMiddleOrBottom == 2) ? "150px" : "7px");

			if(leftOrCenterOrRight == 2)
            {
                if(topOrMiddleOrBottom == 3 || topOrMiddleOrBottom == 1)
                {
                    width = "100%";
                }
            }

			if((leftOrCenterOrRight == 1) || (leftOrCenterOrRight == 3))
            {
                if(topOrMiddleOrBottom == 2)
                {
                    height = "100%";
                }
            }

			internalimage.Width = new System.Web.UI.WebControls.Unit(width);
		    internalimage.Height = new System.Web.UI.WebControls.Unit(height);
		    string imageURL = GetResourceImageURL(topOrMiddleOrBottom, leftOrCenterOrRight);
		    if(Utils.IsMatchingUserAgentOrNoContext())
		    {
		        internalimage.Style.Add("Filter", 
		            string.Format("progid:dximagetransform.microsoft.AlphaImageLoader(src={0}, sizingMethod=scale)",
		            imageURL));
		        // The filter now draws the real image, so the img source is set to a blank image
		        // to avoid showing it twice.
		        imageURL = ResolveUrl(DundasGetResPage.ResolveImageUrl("blank.gif"));
		    }
            internalimage.ImageUrl = imageURL;

			return internalimage;
		}

		#endregion //Private methods

		#region Implements base class methods

		/// <summary>
		/// This method is overridden to draw the Image Frame using the appropriate Style settings, eg. Frame Width,
		/// Frame Color etc.
		/// </summary>
		protected override void Render(System.Web.UI.HtmlTextWriter output)
		{
			// Render depends on the table built here having three rows and a middle row with three
			// cells.
			System.Web.UI.WebControls.Table tableContainer = GetTableContainer();

			tableContainer.RenderBeginTag(output);

			// The top and bottom rows have no dynamic content, so each is written whole.
			tableContainer.Rows[0].RenderControl(output);

			// The middle row and its center cell are opened and closed by hand. This lets
			// RenderContents write the panel's children between the center cell's tags. Rendering
			// the row whole would leave the contents out.
			tableContainer.Rows[1].RenderBeginTag(output);
			tableContainer.Rows[1].Cells[0].RenderControl(output);

			tableContainer.Rows[1].Cells[1].RenderBeginTag(output);
			RenderContents(output);
			tableContainer.Rows[1].Cells[1].RenderEndTag(output);

			tableContainer.Rows[1].Cells[2].RenderControl(output);
			tableContainer.Rows[1].RenderEndTag(output);

			tableContainer.Rows[2].RenderControl(output);
			tableContainer.RenderEndTag(output);
		}

		#endregion //Implements base class methods
		#endregion //Methods
	}
}
