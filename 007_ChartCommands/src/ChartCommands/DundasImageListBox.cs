/*
 * Shows a one-row table with an optional 16-pixel image, the current text and a button cell,
 * followed by a drop-down panel that holds one rendered row per item. Text, Value, ImageUrl and
 * SelectedImageUrl are stored in ViewState under decoded keys. Items and RightToLeft are plain
 * fields, so they must be set again on each request. CreateChildControls builds the whole tree.
 * Render forces that build through EnsureChildControls and adds direction styles first.
 * LoadPostData copies a posted string back into Value.
 */
using System;

using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections.Specialized;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
  /// <summary>
  /// Image enabled drop down list.
  /// </summary>
  [ToolboxData("<{0}:DundasImageListBox runat=server></{0}:DundasImageListBox>")]
  [DefaultProperty("Text")]
  internal class DundasImageListBox : WebControl, IPostBackDataHandler
  {
    private bool _DrawRTL = false;
    /// <summary>
    /// Rendered into the drop-down in list order; not kept in ViewState, so it is empty after a
    /// postback unless refilled before child controls are created.
    /// </summary>
    private List<DundasImageListBoxItem> _Items = new List<DundasImageListBoxItem>();

    /// <summary>
    /// Initializes a new instance of the DundasImageListBox class.
    /// </summary>
    public DundasImageListBox()
      : base(HtmlTextWriterTag.Div)
    {
      // Later steps subtract 40 and 2 from Width.Value and treat the result as pixels, so the
      // width's number is what matters.
      this.Width = new Unit(100, UnitType.Pixel);
    }

    #region Properties

    public string Text
    {
      get
      {
        // A missing key yields String.Empty rather than null, which lets CreateChildControls test
        // ImageUrl against String.Empty.
        string text = (string)ViewState[StringDecoder.a("ᒽᓎᓡᓝ")];
        if (text != null) return text;
        return String.Empty;
      }
      set
      {
        ViewState[StringDecoder.a("ᒽᓎᓡᓝ")] = value;
      }
    }

    public string Value
    {
      get
      {
        string text = (string)ViewState[StringDecoder.a("ᒿᓊᓕᓞᓎ")];
        if (text != null) return text;
        return String.Empty;
      }
      set
      {
        ViewState[StringDecoder.a("ᒿᓊᓕᓞᓎ")] = value;
      }
    }

    public string ImageUrl
    {
      get
      {
        string text = (string)ViewState[StringDecoder.a("ᒲᓖᓊᓐᓎᒾᓛᓕ")];
        if (text != null) return text;
        return String.Empty;
      }
      set
      {
        ViewState[StringDecoder.a("ᒲᓖᓊᓐᓎᒾᓛᓕ")] = value;
      }
    }

    public string SelectedImageUrl
    {
      get
      {
        string text = (string)ViewState[StringDecoder.a("ᒭᓛᓘᓙᒭᓘᓠᓗᒲᓖᓊᓐᓎᒾᓛᓕ")];
        if (text != null) return text;
        return String.Empty;
      }
      set
      {
        ViewState[StringDecoder.a("ᒭᓛᓘᓙᒭᓘᓠᓗᒲᓖᓊᓐᓎᒾᓛᓕ")] = value;
      }
    }

    public List<DundasImageListBoxItem> Items
    {
      get { return _Items; }
    }

    public bool RightToLeft {
      get { return this._DrawRTL; }
      set { this._DrawRTL = value; }
    }

    #endregion

    protected override void CreateChildControls()
    {
      base.CreateChildControls();

      Table table = new Table();
      this.Controls.Add(table);
      table.Height = new Unit(18, UnitType.Pixel);
      table.CellPadding = 0;
      table.CellSpacing = 0;
      table.Width = this.Width;
      table.CssClass = StringDecoder.a("ᓍᓜᓈᓙᓙᓈᓌᓝᓛᓕᓋ");
      table.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓋᓘᓝᓝᓘᓖ")] = StringDecoder.a("ᒚᓙᓡ");
      table.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐ")] = StringDecoder.a("ᒙᓙᓡ");
      table.Style[StringDecoder.a("ᓠᓑᓒᓝᓎᒖᓜᓙᓊᓌᓎ")] = StringDecoder.a("ᓗᓘᓠᓛᓊᓙ");
      table.Style[StringDecoder.a("ᓝᓊᓋᓕᓎᒖᓕᓊᓢᓘᓞᓝ")] = StringDecoder.a("ᓏᓒᓡᓎᓍ");
      table.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒵᓒᓜᓝᒫᓘᓡᒗᓙᓞᓕᓕᒭᓘᓠᓗᒑᓎᓟᓎᓗᓝᒕᓝᓑᓒᓜᒒᒤ");

      TableRow row1 = new TableRow();
      table.Rows.Add(row1);

      // The image cell is added only for a non-empty ImageUrl; otherwise the text cell becomes the
      // first cell of the row.
      if (this.ImageUrl != String.Empty)
      {
        //image cell
        Image imgItem = ChartWebHelpers.CreateEmptyImage();
        imgItem.ImageUrl = this.ImageUrl;
        imgItem.Width = new Unit(16, UnitType.Pixel);
        imgItem.Height = new Unit(16, UnitType.Pixel);
        imgItem.CssClass = StringDecoder.a("ᓍᓜᓈᓕᓒᓜᓝᓈᓒᓖᓊᓐᓎ");

        row1.Cells.Add(new TableCell());
        row1.Cells[row1.Cells.Count - 1].Width = new Unit(20, UnitType.Pixel);
        row1.Cells[row1.Cells.Count - 1].VerticalAlign = VerticalAlign.Middle;
        row1.Cells[row1.Cells.Count - 1].HorizontalAlign = HorizontalAlign.Right;
        row1.Cells[row1.Cells.Count - 1].Controls.Add(imgItem);
      }

      //text cell
      Panel pnlItem = new Panel();
      pnlItem.CssClass = StringDecoder.a("ᓍᓜᓈᓕᓒᓜᓝᓈᓝᓎᓡᓝ");
      pnlItem.Controls.Add(new LiteralControl(this.Text));
      // 40 is subtracted whether or not the image cell exists, e.g. Width 100px gives a 60-unit
      // text panel beside the 20-pixel cells.
      pnlItem.Width = (Unit)(((int)this.Width.Value) - 40);
      pnlItem.Style[StringDecoder.a("ᓘᓟᓎᓛᓏᓕᓘᓠᒖᓡ")] = StringDecoder.a("ᓑᓒᓍᓍᓎᓗ");

      row1.Cells.Add(new TableCell());
      row1.Cells[row1.Cells.Count - 1].VerticalAlign = VerticalAlign.Middle;
      row1.Cells[row1.Cells.Count - 1].Controls.Add(pnlItem);

      //button cell
      row1.Cells.Add(new TableCell());
      row1.Cells[row1.Cells.Count - 1].Width = new Unit(20, UnitType.Pixel);

      HtmlInputHidden hidValue = new HtmlInputHidden();
      row1.Cells[row1.Cells.Count - 1].Controls.Add(hidValue);
      // The hidden field's ID is the control ID plus a decoded suffix and carries the current
      // Value to the client; the next hidden field uses a different suffix and a fixed initial
      // value.
      hidValue.ID = this.ID + StringDecoder.a("ᒿᓊᓕᓞᓎ");
      hidValue.Value = this.Value;

      HtmlInputHidden hidExpanded = new HtmlInputHidden();
      row1.Cells[row1.Cells.Count - 1].Controls.Add(hidExpanded);
      hidExpanded.ID = this.ID + StringDecoder.a("ᒽᓊᓐ");
      hidExpanded.Value = StringDecoder.a("ᒷ");

      HtmlInputButton btnExpand = new HtmlInputButton();
      btnExpand.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒛᒙᓙᓡ");
      btnExpand.Style[StringDecoder.a("ᓏᓕᓘᓊᓝ")] = StringDecoder.a("ᓛᓒᓐᓑᓝ");
      btnExpand.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = StringDecoder.a("ᓍᓜᓈᓙᓛᓈᓙᓊᓐᓎᓜ");
      btnExpand.Value = StringDecoder.a("ᓟ");
      // The button follows the control's Enabled state.
      btnExpand.Disabled = !this.Enabled;
      btnExpand.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐᒖᓕᓎᓏᓝ")] = StringDecoder.a("ᒛᓙᓡ");
      btnExpand.Style[StringDecoder.a("ᓙᓊᓍᓍᓒᓗᓐᒖᓛᓒᓐᓑᓝ")] = StringDecoder.a("ᒛᓙᓡ");
      row1.Cells[row1.Cells.Count - 1].Controls.Add(btnExpand);

      Panel pnlDropDown = new Panel();
      this.Controls.Add(pnlDropDown);
      // The drop-down is 2 narrower than the control, e.g. 100 gives 98.
      pnlDropDown.Width = (Unit)(((int)this.Width.Value) - 2);
      pnlDropDown.Attributes[StringDecoder.a("ᓜᓝᓢᓕᓎ")] = StringDecoder.a("ᓙᓘᓜᓒᓝᓒᓘᓗᒣᒉᓊᓋᓜᓘᓕᓞᓝᓎᒤᒉᓣᒖᓒᓗᓍᓎᓡᒣᒉᒚᒙᒙᒙᒤᒉᓍᓒᓜᓙᓕᓊᓢᒣᒉᓗᓘᓗᓎᒤᒉᓘᓟᓎᓛᓏᓕᓘᓠᒣᒉᓊᓞᓝᓘᒤᒉᓘᓟᓎᓛᓏᓕᓘᓠᒖᓡᒣᒉᓑᓒᓍᓍᓎᓗᒤᒉᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛᒣᒉᓠᓑᓒᓝᓎᒤ");
      pnlDropDown.CssClass = StringDecoder.a("ᓍᓜᓈᓙᓙᓈᓌᓝᓛᓕᓋ");

      bool tblContainsSelected = false;

      //loop through existing items to create our table
      foreach (DundasImageListBoxItem item in this._Items)
      {
        pnlDropDown.Controls.Add(item.Render());

        // The string == test is ordinal and case-sensitive, so "A" and "a" count as different
        // values.
        if (item.GetValue() == this.Value)
          tblContainsSelected = true;
      }

      //check to see if we need our edit box item
      if (!tblContainsSelected)
      {
        // When no item matches Value, including when Items is empty, an item built from Text,
        // Value and ImageUrl is appended so the current selection still appears in the list.
        DundasImageListBoxItem item = new DundasImageListBoxItem(this.Text, this.Value, this.ImageUrl);
        pnlDropDown.Controls.Add(item.Render());
      }

      //set height to show 5 items
      if (pnlDropDown.Controls.Count > 5)
      {
        // Count includes any appended item: six rows get a fixed height under a decoded style key,
        // five or fewer keep their natural height.
        pnlDropDown.Style[StringDecoder.a("ᓑᓎᓒᓐᓑᓝ")] = StringDecoder.a("ᒚᒙᒙᓙᓡ");
      }

      // Called last so it sees every child added above.
      ChartWebHelpers.ApplyDefaultCssClassRecursive(this);
    }

    protected override void Render(HtmlTextWriter output)
    {
      //this ensures that child controls are in place before rendering
      this.EnsureChildControls();

      //RTL?
      if (this._DrawRTL == true)
      {
        // Attributes added to the writer before base.Render attach to the outer div's begin tag.
        output.AddStyleAttribute(HtmlTextWriterStyle.Direction, StringDecoder.a("ᓛᓝᓕ"));
        output.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, StringDecoder.a("ᓛᓒᓐᓑᓝ"));
      }

      base.Render(output);
    }

    #region IPostBackDataHandler Members

    /// <summary>
    /// Returns false on both paths, so the framework never calls RaisePostDataChangedEvent for this
    /// control. A missing key posts null, which differs from the non-null current Value; Value
    /// becomes null, and its getter then reports String.Empty.
    /// </summary>
    bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
      string presentValue = this.Value;
      string postedValue = postCollection[postDataKey];
      if (!presentValue.Equals(postedValue, StringComparison.Ordinal))
      {
        this.Value = postedValue;
        return false;
      }
      return false;
    }

    void IPostBackDataHandler.RaisePostDataChangedEvent()
    {
    }

    #endregion

  }
}
