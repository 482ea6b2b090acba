/*
 * Serves a popup menu for an OLAP chart, laid out as rows of the server-side MenuTable. Page_Init
 * sets the OlapManager session key from the request. Page_Load restores persisted state and reads
 * the data axis type and dimension index. CreateChildControls, forced from PreRender and Render,
 * uses those fields to build one or both menus. One menu lists the visible sub-commands of a chart
 * command as clickable image cells. The other offers actions for a single dimension on one axis,
 * such as drilling a level, toggling parent levels or removing the dimension. A session-expired
 * error sets a flag that stops any menu being built and then throws.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dundas.Olap;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.Manager;
using Dundas.Olap.Data;
using System.Drawing;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Pages
{
	public class popupMenu : System.Web.UI.Page
	{
        #region OlapManager and Page
        /// <summary>OlapManager</summary>
		protected Dundas.Olap.Manager.OlapManager OlapManager;

        #region private members

        /// <summary>
        /// Parsed case-insensitively from the request in Page_Load; an unknown name makes
        /// Enum.Parse throw, and an absent parameter leaves the enum's zero value.
        /// </summary>
        private Dundas.Olap.Manager.DataAxisType axisType;

        /// <summary>
        /// Taken from the request with int.Parse, so non-numeric input throws; an absent parameter
        /// leaves 0.
        /// </summary>
        private int dimensionIndex;

        /// <summary>
        /// Set by OlapManager_ErrorDetected; while true, CreateChildControls builds nothing.
        /// </summary>
        private bool sessionExpired;

        #endregion

        /// <summary>Table that holds the menu items.</summary>
        protected System.Web.UI.WebControls.Table MenuTable;

        #region handler Page events

		private void Page_Load(object sender, System.EventArgs e)
		{
            if (Request[StringDecoder.a("ᓊᓡ")] == StringDecoder.a("ᒙ"))
            {
                // No-cache plus a zero max age makes every opening of the popup reach the server,
                // so the menu reflects the current report.
                Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                Response.Cache.SetMaxAge(System.TimeSpan.FromMinutes(0));

                if (!IsPostBack)
                {
                    // Persisted state is loaded only on the first request, after Page_Init has
                    // already set the session key it depends on.
                    OlapManager.LoadPersistenceData();
                }
                if (Request[StringDecoder.a("ᓝᓢᓙᓎ")] != null) axisType = (Manager.DataAxisType)Enum.Parse(typeof(Manager.DataAxisType), Request[StringDecoder.a("ᓝᓢᓙᓎ")], true);
                if (Request[StringDecoder.a("ᓍᓜᓒᓍ")] != null) dimensionIndex = int.Parse(Request[StringDecoder.a("ᓍᓜᓒᓍ")]);
            }
            else
            {
                OlapManager.SessionKey = StringDecoder.a("");
            }
		}
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, because base.OnInit raises Init and
			// Page_Init must already be attached to it.
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			OlapManager.ErrorDetected += new OlapManager.ErrorDetectedEventHandler(this.OlapManager_ErrorDetected);
			this.Load +=new EventHandler(this.Page_Load);
			this.Init +=new EventHandler(this.Page_Init);
			this.PreRender +=new EventHandler(this.Page_PreRender);
		}
		#endregion
        #endregion

        #region Utility

        /// <summary>
        /// Builds the onclick script for a menu entry. When one request parameter is non-empty, the
        /// command is wrapped in an argument built from two more request values and sent with that
        /// parameter. Otherwise it is sent with another request value. A missing parameter is null,
        /// which also counts as non-empty here. Request values are passed through
        /// JavaScriptStringEncode before being inserted.
        /// </summary>
        private string GetOnClickListNextLevel(string strCommand)
        {
            if (Request[StringDecoder.a("ᓖᓗᓐ")] != string.Empty)
            {
                string commandArgument = StringDecoder.a("ᓄ") + HttpUtility.JavaScriptStringEncode(Request[StringDecoder.a("ᓝᓐ")]) + StringDecoder.a("ᒣ") + HttpUtility.JavaScriptStringEncode(Request[StringDecoder.a("ᓛᓎᓏᓜ")]) + StringDecoder.a("ᓄᒊ") + strCommand + StringDecoder.a("ᒊᓆᓆ");
                return string.Format(StringDecoder.a("ᓙᓊᓛᓎᓗᓝᒹᓘᓜᓝᒫᓊᓌᓔᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒒᒤ"), HttpUtility.JavaScriptStringEncode(Request[StringDecoder.a("ᓖᓗᓐ")]), commandArgument);
            }
            // This uses the same two-placeholder format as above; only the target value and the
            // argument differ.
            return string.Format(StringDecoder.a("ᓙᓊᓛᓎᓗᓝᒹᓘᓜᓝᒫᓊᓌᓔᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒒᒤ"), HttpUtility.JavaScriptStringEncode(Request[StringDecoder.a("ᓝᓐ")]), strCommand);

        }
        #endregion
        #region OlapChart instance

        private OlapChart chart;

        /// <summary>
        /// Creates one chart on first access and reuses it for the rest of this page instance.
        /// </summary>
        private OlapChart OlapChart
        {
            get
            {
                if (chart == null)
                {
                    chart = new OlapChart();
                }
                return chart;
            }
        }

        #endregion

        #region Control building

        /// <summary>
        /// Every cell gets the same CSS class. The two extra attributes are added only when bHover
        /// is true, and their values depend on bActive. Callers here always pass true for bActive.
        /// </summary>
        private TableCell CreateTableCell(bool bActive, bool bHover)
        {

            TableCell tblCell = new TableCell();
            tblCell.CssClass = StringDecoder.a("ᓍᓜᓈᓝᓋᓋᓝᓗ");
            if (bHover)
            {
                if (bActive)
                {
                    tblCell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᒫᒗᓝᓋᒸᓟᓎᓛᒶᓗᓞᒑᓝᓑᓒᓜᒒ");
                    tblCell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᒫᒗᓝᓋᒸᓞᓝᒶᓗᓞᒑᓝᓑᓒᓜᒒ");
                }
                else
                {
                    tblCell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᒫᒗᓝᓋᒸᓟᓎᓛᒑᓝᓑᓒᓜᒒ");
                    tblCell.Attributes[StringDecoder.a("ᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᒭᓞᓗᓍᓊᓜᒽᒫᒗᓝᓋᒸᓞᓝᒑᓝᓑᓒᓜᒒ");
                }
            }
            return tblCell;
        }
        /// <summary>
        /// Adds only the image with its tooltip, with no text beside it; the round layout in
        /// BuildTableMenuItem uses this form.
        /// </summary>
        private void CreateImageMenuItem(WebControl control, string imgURL, string cmdText, string toolTip)
        {
            // this function adds an image into the control
            System.Web.UI.WebControls.Image img = Utils.CreateEmptyImage();
            img.ImageUrl = imgURL;
            img.ToolTip = toolTip;
            control.Controls.Add(img);
        }

        /// <summary>
        /// Nests a one-row table so the image and text sit side by side, with zero padding and
        /// spacing. When withText is false, the image and the text cell get alternate CSS classes.
        /// </summary>
        private void CreateImageMenuItem(WebControl control, string imgURL, string cmdText, string toolTip, bool withText)
        {
            Table tbl = new Table();
            control.Controls.Add(tbl);
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;

            TableRow row = new TableRow();
            tbl.Rows.Add(row);
            TableCell imgcell = new TableCell();
            row.Cells.Add(imgcell);

            System.Web.UI.WebControls.Image img = Utils.CreateEmptyImage();
            img.ImageUrl = imgURL;
            img.ToolTip = toolTip;
            if (!withText)
            {
                img.CssClass = StringDecoder.a("ᓍᓜᓈᓍᓒᓜᓋ");
            }
            imgcell.Controls.Add(img);

            // The text cell is created only when there is text, so icon-only entries have a single
            // cell.
            if (cmdText != string.Empty)
            {
                TableCell textcell = new TableCell();
                row.Cells.Add(textcell);
                textcell.CssClass = withText ? StringDecoder.a("ᓍᓜᓈᓖᓗᓞ") : StringDecoder.a("ᓍᓜᓈᓖᓗᓞᓈᓍᓒᓜᓋ");
                textcell.Text = StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ") + cmdText + StringDecoder.a("ᒏᓗᓋᓜᓙᒤᒏᓗᓋᓜᓙᒤ");
                textcell.Wrap = false;
            }
        }

        /// <summary>
        /// Looks up the command named by a request parameter on the chart and adds one cell per
        /// visible sub-command. A sub-command is skipped when its type name, with a constant suffix
        /// removed and wrapped in separators, is found in a separator-delimited exclusion list.
        /// </summary>
        private void BuildTableMenuItem()
        {
            // assemble the menu from the visible sub commands of the requested command

            string command = Request[StringDecoder.a("ᓌᓌᓖᓍ")], strDefButtonID = Request[StringDecoder.a("ᓜᓝᓢᓕᓎ")];
            // One value of this parameter selects the round layout, which places icons three to a
            // row; any other value gives one row per command, with text.
            bool bRoundHoverShape = strDefButtonID == StringDecoder.a("ᓝ");
            // An empty parameter falls back to white; the color ends up in each icon URL.
            Color hoverColor = Request[StringDecoder.a("ᓋᓌ")] != string.Empty ? ColorTranslator.FromHtml(Request[StringDecoder.a("ᓋᓌ")]) : Color.White;

            Table tblMenu = this.MenuTable;

            Command retCommand = this.OlapChart.UI.Commands.FindCommand(command);
            if (retCommand != null)
            {
                TableRow tblRow = null;
                TableCell tblCell; string strImgURL;
                foreach (Command cmd in retCommand.SubCommands)
                    if (cmd.Visible)
                        if (StringDecoder.a("ᒕᒫᓘᓡᒹᓕᓘᓝᒕᒫᓞᓋᓋᓕᓎᒕᒬᓊᓗᓍᓕᓎᒼᓝᓒᓌᓔᒕᒭᓘᓞᓐᓑᓗᓞᓝᒕᒯᓞᓗᓗᓎᓕᒕᒰᓊᓗᓝᓝᒕᒴᓊᓐᓒᒕᒹᓒᓎᒕᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒕᒹᓘᓕᓊᓛᒕᒹᓢᓛᓊᓖᓒᓍᒕᒻᓊᓍᓊᓛᒕᒻᓊᓗᓐᓎᒕᒻᓊᓗᓐᓎᒬᓘᓕᓞᓖᓗᒕᒻᓎᓗᓔᓘᒕᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎᒕᒼᓝᓘᓌᓔᒕᒽᓑᓛᓎᓎᒵᓒᓗᓎᒫᓛᓎᓊᓔᒕ").IndexOf(StringDecoder.a("ᒕ") + cmd.CommandType.ToString().Replace(StringDecoder.a("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ"), StringDecoder.a("")) + StringDecoder.a("ᒕ")) == -1)
                        {
                            // Round layout: a new row starts for the first item and after every
                            // third cell, so items 1 to 3 share row 1 and item 4 opens row 2. In
                            // the other layout, the else branch gives every item its own row.
                            if (tblRow == null || (bRoundHoverShape && tblRow.Cells.Count >= 3))
                            {
                                tblRow = new TableRow();
                                tblMenu.Rows.Add(tblRow);
                            }
                            else if (!bRoundHoverShape)
                            {
                                tblRow = new TableRow();
                                tblMenu.Rows.Add(tblRow);
                            }

                            tblCell = CreateTableCell(true, true); tblRow.Cells.Add(tblCell);

                            tblCell.Style[StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = StringDecoder.a("ᓍᓎᓏᓊᓞᓕᓝ");
                            // A click sends the sub-command's name, with a constant prefix,
                            // through GetOnClickListNextLevel.
                            tblCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = GetOnClickListNextLevel(StringDecoder.a("ᓌᓖᓍᒘ") + cmd.Name);
							// The icon URL combines the command name with the hover color in HTML
							// form; Color.White, for example, becomes "White".
							strImgURL = Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓌᓖᓍᓒᒦ")+cmd.Name + StringDecoder.a("ᒏᓋᓌᓕᓛᒦ")+ColorTranslator.ToHtml(hoverColor)));

                            if (bRoundHoverShape) CreateImageMenuItem(tblCell, strImgURL, cmd.Text, cmd.Description);
                            else CreateImageMenuItem(tblCell, strImgURL, cmd.Text, cmd.Description, true);

                            tblCell.Wrap = false;
                            // Disabled commands still get a cell; only
                            // Utils.ApplyDisabledAppearance is applied to mark them.
                            if (!cmd.Enabled) Utils.ApplyDisabledAppearance(tblCell, true);

                        }
		    }
		}

		/// <summary>
		/// Adds one menu row. Only an enabled row gets hover attributes and an onclick. Two command
		/// codes produce direct scripts that carry the axis type, and one of them also carries the
		/// dimension index. Any other code goes through GetOnClickListNextLevel with the dimension
		/// index appended. bEnabled also selects the text styling in CreateImageMenuItem.
		/// </summary>
		private void CreateTableRow(Table tblMenu, string cmdText, string itemText, string imgCmdName, string toolTip, bool bEnabled)
		{
			TableRow tblRow;

			tblRow = new TableRow();
			tblMenu.Rows.Add(tblRow);


			TableCell tblCell = CreateTableCell(true, bEnabled); tblRow.Cells.Add(tblCell);
            tblCell.Style[StringDecoder.a("ᓌᓞᓛᓜᓘᓛ")] = StringDecoder.a("ᓍᓎᓏᓊᓞᓕᓝ");
			if (bEnabled)
			{
				if (cmdText == StringDecoder.a("ᓜᓏ"))
					tblCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᓜᓑᓘᓠᒯᓒᓕᓝᓎᓛᒭᓕᓐᒑᒐ") + axisType.ToString() + StringDecoder.a("ᒐᒒ");
				else if (cmdText == StringDecoder.a("ᓊᓍ"))
					tblCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = string.Format(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒣᓜᓑᓘᓠᒭᓒᓖᒫᓛᒭᓕᓐᒑᒐᓤᒙᓦᒐᒕᒐᓤᒚᓦᒐᒒᒤ"), axisType, dimensionIndex);
				else tblCell.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = GetOnClickListNextLevel(StringDecoder.a("ᓊᓡᒘ") + cmdText + StringDecoder.a("ᒤ") + dimensionIndex.ToString());
			}
			string strImgURL = this.Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦ") + imgCmdName));

			CreateImageMenuItem(tblCell, strImgURL, itemText, toolTip, bEnabled);
			tblCell.Wrap = false;
		}


		/// <summary>
		/// Adds a separator row: a fixed height, a background style and one empty cell.
		/// </summary>
		private void CreateTableRow(Table tblMenu)
		{
			TableRow tblRow = new TableRow();

			tblMenu.Rows.Add(tblRow);
            tblRow.Height = Unit.Parse(StringDecoder.a("ᒚᓙᓡ"));
            tblRow.Attributes.CssStyle[StringDecoder.a("ᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛ")] = StringDecoder.a("ᓐᓛᓊᓢ");

            TableCell tblCell = new TableCell();
			tblRow.Cells.Add(tblCell);
			tblCell.Wrap = false;
		}

		/// <summary>
		/// Returns false when there is no OlapManager. Otherwise it returns true only when every
		/// dimension on the current axis is the measures dimension, which includes an axis with no
		/// dimensions.
		/// </summary>
		private bool CommandEnabled()
		{
			if (OlapManager == null)  
				return false;

            foreach (DimensionDescriptor dim in OlapManager.GetAxisDescriptor(axisType).Dimensions)
                if (dim.DimensionName != Manager.OlapManager.MeasuresName)
                    return false;
			return true;
		}
		#endregion
		#region Popups

		/// <summary>
		/// Builds the per-dimension menu for the dimension at dimensionIndex on the chosen axis. It
		/// adds no rows when there is no data provider.
		/// </summary>
		private void BuildTopMenu()
		{
			Color hoverColor = Request[StringDecoder.a("ᓋᓌ")] != string.Empty ? ColorTranslator.FromHtml(Request[StringDecoder.a("ᓋᓌ")]) : Color.White;

            Table tblMenu = this.MenuTable;
            if (OlapManager.DataProvider == null)
                return;

			OlapReport report = OlapManager.CurrentOlapReport;
			AxisDescriptor axisDesc = null;
			switch(axisType)
			{
				case Manager.DataAxisType.Categorical:
					axisDesc = report.AxisDescriptorCategorical;
					break;
				case Manager.DataAxisType.Series:
					axisDesc = report.AxisDescriptorSeries;
					break;
				case Manager.DataAxisType.Slicer:
					axisDesc = report.AxisDescriptorSlicer;
					break;
			}
			// Guards against an index past the end: index 2 on an axis with two dimensions yields
			// an empty menu.
			if (dimensionIndex >= axisDesc.Dimensions.Count)
				return;

			DimensionDescriptor dimesion = (DimensionDescriptor)axisDesc.Dimensions[dimensionIndex];

			string szPrevLevelName = string.Empty;
			string szNextLevelName = string.Empty;
			CubeDataSchema schema = OlapManager.GetDataSchema();

			// Each name is swapped for its level's ToString() when found in the schema. An empty
			// name stays empty, and that disables the matching row below.
			dimesion.GetPrevNextLevelNames(schema, true, out szPrevLevelName, out szNextLevelName);

			Level lvlPrev = szPrevLevelName.Length == 0 ? null : schema.FindLevelByUniqueName(szPrevLevelName);
			Level lvlNext = szNextLevelName.Length == 0 ? null : schema.FindLevelByUniqueName(szNextLevelName);

			if (lvlPrev!=null)
				szPrevLevelName = lvlPrev.ToString();

			if (lvlNext!=null)
				szNextLevelName = lvlNext.ToString();

			// True when the axis holds at least one dimension other than measures.
			bool showCommand = !this.CommandEnabled();

			// The slicer axis gets neither the level rows nor the final optional row.
			if (axisType != Dundas.Olap.Manager.DataAxisType.Slicer)
			{
				CreateTableRow(tblMenu, StringDecoder.a("ᓍᓍ"),
                        StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒭᓘᓠᓗᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐ") + szPrevLevelName + StringDecoder.a("ᒐ"),
                        StringDecoder.a("ᓘᓕᓊᓙᒖᓍᓛᓒᓕᓕᓍᓘᓠᓗᒗᓐᓒᓏ"), StringDecoder.a("ᒹᓎᓛᓏᓘᓛᓖᓜᒉᓍᓛᓒᓕᓕᓒᓗᓐᒉᓍᓘᓠᓗᒉᓘᓗᓎᒉᓕᓎᓟᓎᓕᒗ"),
                    szPrevLevelName.Length > 0
                    );
                CreateTableRow(tblMenu, StringDecoder.a("ᓍᓞ"),
                    StringDecoder.a("ᒭᓛᓒᓕᓕᒉᒾᓙᒉᓝᓘᒉᒵᓎᓟᓎᓕᒉᒐ") + szNextLevelName + StringDecoder.a("ᒐ"), 
                    StringDecoder.a("ᓘᓕᓊᓙᒖᓍᓛᓒᓕᓕᓞᓙᒗᓐᓒᓏ"), StringDecoder.a("ᒹᓎᓛᓏᓘᓛᓖᓜᒉᓍᓛᓒᓕᓕᓒᓗᓐᒉᓞᓙᒉᓘᓗᓎᒉᓕᓎᓟᓎᓕᒗ"),
                    szNextLevelName.Length > 0
                    );
                CreateTableRow(tblMenu);
                // The icon follows ShowAllParentLevels, and the row is enabled only when
                // showCommand is true.
                CreateTableRow(tblMenu, StringDecoder.a("ᓜᓙ"),
                        StringDecoder.a("ᒼᓑᓘᓠᒉᒪᓕᓕᒉᒹᓊᓛᓎᓗᓝᒉᒵᓎᓟᓎᓕᓜ"),
                        dimesion.ShowAllParentLevels ? StringDecoder.a("ᓌᓋᓌᒗᓐᓒᓏ") : StringDecoder.a("ᓌᓋᓞᒗᓐᓒᓏ"), StringDecoder.a("ᒼᓑᓘᓠᒉᓘᓛᒉᓑᓒᓍᓎᒉᓙᓊᓛᓎᓗᓝᒉᓕᓎᓟᓎᓕᓜᒗ"),
                        showCommand
                        );
                CreateTableRow(tblMenu);
			}

			// This row is always enabled.
			CreateTableRow(tblMenu, StringDecoder.a("ᓊᓍ"),
                StringDecoder.a("ᒪᓍᓍᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᒗᒗᒗ"), StringDecoder.a("ᓘᓕᓊᓙᒖᓊᓍᓍᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗᓐᓒᓏ"),
                StringDecoder.a("ᒪᓍᓍᓜᒉᓗᓎᓠᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗ"), 
                true
                );
            // Enabled for every dimension except the measures dimension.
            CreateTableRow(tblMenu, StringDecoder.a("ᓛᓍ"),
                StringDecoder.a("ᒻᓎᓖᓘᓟᓎᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗ"), StringDecoder.a("ᓘᓕᓊᓙᒖᓛᓎᓖᓘᓟᓎᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗᓐᓒᓏ"),
                StringDecoder.a("ᒻᓎᓖᓘᓟᓎᓜᒉᓝᓑᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒗ"),
                dimesion.DimensionName != Dundas.Olap.Manager.OlapManager.MeasuresName
                );
            if (axisType != Dundas.Olap.Manager.DataAxisType.Slicer)
			{
				if (showCommand)
				{
					CreateTableRow(tblMenu);
					CreateTableRow(tblMenu, StringDecoder.a("ᓜᓏ"),
                        StringDecoder.a("ᒼᓘᓛᓝᒉᓊᓗᓍᒉᒯᓒᓕᓝᓎᓛᒗᒗᒗ"), StringDecoder.a("ᓘᓕᓊᓙᒖᓏᓒᓕᓝᓎᓛᓎᓗᓊᓋᓕᓎᓍᒗᓐᓒᓏ"),
                        StringDecoder.a("ᒹᓘᓙᓜᒉᓞᓙᒉᓜᓘᓛᓝᒉᓊᓗᓍᒉᓏᓒᓕᓝᓎᓛᒉᓍᓒᓊᓕᓘᓐᒗ"),
                        true
					);
				}
			}
		}

        /// <summary>
        /// Applies a drill command to the selected dimension, with the same provider and index
        /// guards as BuildTopMenu. One code drills down and another drills up. The descriptor is
        /// written back to the axis only when the drill call returns true.
        /// </summary>
        private void doHierarchyItemCommand(string szCommand)
        {
            if (OlapManager.DataProvider == null)
                return;

            OlapReport report = OlapManager.CurrentOlapReport;
            AxisDescriptor axisDesc = null;
            switch (axisType)
            {
                case Manager.DataAxisType.Categorical:
                    axisDesc = report.AxisDescriptorCategorical;
                    break;
                case Manager.DataAxisType.Series:
                    axisDesc = report.AxisDescriptorSeries;
                    break;
                case Manager.DataAxisType.Slicer:
                    axisDesc = report.AxisDescriptorSlicer;
                    break;
            }
            if (dimensionIndex >= axisDesc.Dimensions.Count)
                return;

            DimensionDescriptor dimesion = (DimensionDescriptor)axisDesc.Dimensions[dimensionIndex];


            if (szCommand == StringDecoder.a("ᓍᓍ"))
            {
                if (dimesion.DrillDownLevel(OlapManager.GetDataSchema()))
                    OlapManager.SetAxisDimensionDescriptor(axisType, dimesion);
            }
            else if (szCommand == StringDecoder.a("ᓍᓞ"))
            {
                if (dimesion.DrillUpLevel(OlapManager.GetDataSchema()))
                    OlapManager.SetAxisDimensionDescriptor(axisType, dimesion);
            }

            // This runs whatever the code was and whether or not the drill changed anything; the
            // command passed is empty.
            Utils.RegisterStartupScriptOnce(this, StringDecoder.a("ᓈᓌᓕᓘᓜᓎ"), GetOnClickListNextLevel(""));
        }

		#endregion


		#region Render
		/// <summary>
		/// The two request flags are checked independently. When both match, the command cells are
		/// added to the table before the dimension menu.
		/// </summary>
		protected override void CreateChildControls()
		{
			if (!sessionExpired)
			{
				if (Request[StringDecoder.a("ᓝᓋᓈᓖᓗᓞ")] == StringDecoder.a("ᒙ"))
					BuildTableMenuItem();
				if (Request[StringDecoder.a("ᓊᓡ")] == StringDecoder.a("ᒙ"))
					BuildTopMenu();
			}
		}

        private void Page_PreRender(object sender, System.EventArgs e)
        {
            // Registers the shared page scripts, plus a client block formatted with a resolved
            // resource URL once under its key, then builds the menu before rendering.
            OlapHelpers.RegisterPageScripts(Page);
            if (!Page.IsClientScriptBlockRegistered(StringDecoder.a("ᓈᓝᓋᓌᓜᓜ")))
                Page.RegisterClientScriptBlock(StringDecoder.a("ᓈᓝᓋᓌᓜᓜ"), string.Format(StringDecoder.a("ᒥᓕᓒᓗᓔᒉᓑᓛᓎᓏᒦᒋᓤᒙᓦᒋᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓌᓜᓜᒋᒉᓛᓎᓕᒦᒋᓜᓝᓢᓕᓎᓜᓑᓎᓎᓝᒋᒘᒧ"), Page.ResolveUrl(DundasGetResPage.ResolveImageUrl(StringDecoder.a("ᓛᒦᓘᓕᓊᓙᓝᓋᒗᓌᓜᓜ")))));
            EnsureChildControls();
        }
        protected override void Render(HtmlTextWriter writer)
        {
            // Called again before rendering; it does nothing if the menu was already built.
            EnsureChildControls();
            base.Render(writer);
        }
        #endregion
        #region privates
        /// <summary>
        /// Runs before Page_Load, so the session key is in place before LoadPersistenceData. It
        /// only acts under the same request flag that Page_Load checks.
        /// </summary>
        private void Page_Init(object sender, System.EventArgs e)
		{
            if (Request[StringDecoder.a("ᓊᓡ")] == StringDecoder.a("ᒙ"))
            {
                OlapManager.SessionKey = Request[StringDecoder.a("ᓔᓎᓢ")];
            }
		}

		private void OlapManager_ErrorDetected(object sender, Dundas.Olap.Manager.ErrorDetectedEventArgs e)
		{
			// Only session expiry is handled here. The page is flagged so no menu is built, a
			// startup script is registered, and an ApplicationException then ends normal
			// processing.
			if (e.ErrorException is Dundas.Olap.Manager.OlapSessionExpiredException)
			{
				sessionExpired = true;
				Utils.RegisterStartupScriptOnce(this, StringDecoder.a("ᓌᓕᓘᓜᓎᓈᓈ"), StringDecoder.a("ᓙᓊᓛᓎᓗᓝᒹᓘᓜᓝᒫᓊᓌᓔᒑᒐᒊᒐᒕᒐᒊᒐᒒ"));
				throw new System.ApplicationException(StringDecoder.a("ᓏᓘᓛᓌᓎᓈᓛᓎᓕᓘᓊᓍᓎᓍ"));
			}
        }
        #endregion
    }
}
