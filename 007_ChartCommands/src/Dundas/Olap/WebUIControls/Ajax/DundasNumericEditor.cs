/*
 * Renders a numeric text input with up and down image buttons and a client-side initialization
 * call built from a format string. That string is filled with the client ID, the invariant decimal
 * separator, MaxValue, MinValue, Decimals and IncrementBy. Every setting except Chart lives in
 * ViewState with a fixed default, so settings survive postbacks. Render rebuilds its table on each
 * call instead of using CreateChildControls. It then hands the script to the chart's callback
 * manager when a chart is set, or writes it inline. On postback, LoadPostData parses the posted
 * text with invariant culture. A changed, parseable value makes the framework call
 * RaisePostDataChangedEvent, which raises TextChanged.
 */
using System;

using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Ajax
{
  /// <summary>
  /// Number editor control.
  /// </summary>
  [DefaultProperty("Value")]
  [ToolboxData("<{0}:DundasNumericEditor runat=server></{0}:DundasNumericEditor>")]
  internal class DundasNumericEditor : WebControl, IPostBackDataHandler
  {
    /// <summary>
    /// The Events list matches handlers by key reference; one static object gives every instance
    /// the same key.
    /// </summary>
    private static readonly object EventTextChanged = new object();

    /// <summary>
    /// Initializes a new instance of the DundasNumericEditor class.
    /// </summary>
    public DundasNumericEditor()
      : base(HtmlTextWriterTag.Div)
    {
    }

    /// <summary>
    /// Fires when the text of the DundasNumericEditor is changed.
    /// </summary>
    [Description("Handles OnTextChanged event")]
    [Category("Action")]
    public event EventHandler TextChanged
    {
      add { Events.AddHandler(EventTextChanged, value); }
      remove { Events.RemoveHandler(EventTextChanged, value); }
    }

    /// <summary>
    /// Raises the TextChanged event.
    /// </summary>
    protected virtual void OnTextChanged(EventArgs e)
    {
      // Null when nothing has subscribed, in which case raising does nothing.
      EventHandler handler = (EventHandler)Events[EventTextChanged];
      if (handler != null) handler(this, e);
    }

    /// <summary>
    /// The value of this controller.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(0.0)]
    [Description("The text of this editor.")]
    public double Value
    {
      get
      {
        if (ViewState[StringDecoder.a("ᒿᓊᓕᓞᓎ")] != null) {
          // The stored object must be a boxed double; the setter always stores one, and an unset
          // key falls back to 0.
          return ((double)ViewState[StringDecoder.a("ᒿᓊᓕᓞᓎ")]);
        }
        return 0;
      }
      set
      {
        ViewState[StringDecoder.a("ᒿᓊᓕᓞᓎ")] = value;
      }
    }

    /// <summary>
    /// A property for associating tags with objects.
    /// 
    /// The tag can be useful in events to determine which object was sent.
    /// </summary>
    [Description("The tag of this editor.")]
    [DefaultValue("")]
    [Category("Appearance")]
    public string Tag
    {
      get
      {
        if (ViewState[StringDecoder.a("ᒽᓊᓐ")] != null) {
          return ((string)ViewState[StringDecoder.a("ᒽᓊᓐ")]);
        }
        return String.Empty;
      }
      set
      {
        ViewState[StringDecoder.a("ᒽᓊᓐ")] = value;
      }
    }

    [Category("Appearance")]
    [Bindable(true, BindingDirection.TwoWay)]
    [DefaultValue(10)]
    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    [Description("The text of this editor.")]
    public virtual int MaxLength {
      get {
        if (ViewState[StringDecoder.a("ᒶᓊᓡᒵᓎᓗᓐᓝᓑ")] != null) {
          // The default of 10 is copied to the input's MaxLength in Render.
          return ((int)ViewState[StringDecoder.a("ᒶᓊᓡᒵᓎᓗᓐᓝᓑ")]);
        }
        return 10;
      }
      set {
        ViewState[StringDecoder.a("ᒶᓊᓡᒵᓎᓗᓐᓝᓑ")] = value;
      }
    }

    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    [Category("Appearance")]
    [Description("The text of this editor.")]
    [DefaultValue(0)]
    public virtual int Columns {
      get {
        // The default of 0 is passed straight to the input's Size.
        if (ViewState[StringDecoder.a("ᒬᓘᓕᓞᓖᓗᓜ")] != null) {
          return ((int)ViewState[StringDecoder.a("ᒬᓘᓕᓞᓖᓗᓜ")]);
        }
        return 0;
      }
      set {
        ViewState[StringDecoder.a("ᒬᓘᓕᓞᓖᓗᓜ")] = value;
      }
    }

    [Category("Appearance")]
    [Description("The text of this editor.")]
    [Bindable(true, BindingDirection.TwoWay)]
    [DefaultValue(2)]
    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    public virtual int Decimals {
      get {
        if (ViewState[StringDecoder.a("ᒭᓎᓌᓒᓖᓊᓕᓜ")] != null) {
          return ((int)ViewState[StringDecoder.a("ᒭᓎᓌᓒᓖᓊᓕᓜ")]);
        }
        return 2;
      }
      set {
        ViewState[StringDecoder.a("ᒭᓎᓌᓒᓖᓊᓕᓜ")] = value;
      }
    }

    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    [DefaultValue(Double.NaN)]
    [Category("Appearance")]
    [Bindable(true, BindingDirection.TwoWay)]
    [Description("The text of this editor.")]
    public virtual double MaxValue {
      get {
        // NaN means no bound; Render writes a fixed decoded token in place of a number, and
        // MinValue follows the same rule.
        if (ViewState[StringDecoder.a("ᒶᓊᓡᒿᓊᓕᓞᓎ")] != null) {
          return ((double)ViewState[StringDecoder.a("ᒶᓊᓡᒿᓊᓕᓞᓎ")]);
        }
        return Double.NaN;
      }
      set {
        ViewState[StringDecoder.a("ᒶᓊᓡᒿᓊᓕᓞᓎ")] = value;
      }
    }

    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    [DefaultValue(1.0)]
    [Description("The text of this editor.")]
    [Bindable(true, BindingDirection.TwoWay)]
    [Category("Appearance")]
    public virtual double IncrementBy {
      get {
        if (ViewState[StringDecoder.a("ᒲᓗᓌᓛᓎᓖᓎᓗᓝᒫᓢ")] != null) {
          return ((double)ViewState[StringDecoder.a("ᒲᓗᓌᓛᓎᓖᓎᓗᓝᒫᓢ")]);
        }
        return 1;
      }
      set {
        ViewState[StringDecoder.a("ᒲᓗᓌᓛᓎᓖᓎᓗᓝᒫᓢ")] = value;
      }
    }

    [Category("Appearance")]
    [Description("The text of this editor.")]
    [DefaultValue(Double.NaN)]
    [Bindable(true, BindingDirection.TwoWay)]
    [PersistenceModeAttribute(System.Web.UI.PersistenceMode.Attribute)]
    public virtual double MinValue {
      get {
        if (ViewState[StringDecoder.a("ᒶᓒᓗᒿᓊᓕᓞᓎ")] != null) {
          return ((double)ViewState[StringDecoder.a("ᒶᓒᓗᒿᓊᓕᓞᓎ")]);
        }
        return Double.NaN;
      }
      set {
        ViewState[StringDecoder.a("ᒶᓒᓗᒿᓊᓕᓞᓎ")] = value;
      }
    }

    /// <summary>
    /// Not persisted. When it is null, Render writes the script inline, and GetChartImageUrl
    /// receives null for the button images.
    /// </summary>
    private Chart chart;

    /// <summary>
    /// Gets or sets chart used for updated this control
    /// </summary>
    internal Chart Chart
    {
      get {
        return this.chart;
      }
      set {
        this.chart = value;
      }
    }

    protected override void Render(HtmlTextWriter output)
    {
      // The ClientID-plus-suffix name is embedded in every client handler string below; the same
      // ClientID and suffix sequence also appears in initFunctionCall.
      string guid = this.ClientID + StringDecoder.a("ᓈᒿᓊᓕᓒᓍᓊᓝᓘᓛ");
      // Clearing first keeps repeated Render calls from stacking duplicate tables in Controls.
      this.Controls.Clear();
      Table table = new Table();
      // The copied style includes width, but the width is then fixed at 10 pixels; the input's own
      // Size and MaxLength govern its width.
      table.ControlStyle.CopyFrom(this.ControlStyle);
      table.Width = new Unit(10, UnitType.Pixel);
      table.CellPadding = 0;
      table.CellSpacing = 2;
      this.Controls.Add(table);
      if (table.Style[StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒖᓜᓝᓢᓕᓎ")] == String.Empty)
      {
        table.Style[StringDecoder.a("ᓋᓘᓛᓍᓎᓛ")] = StringDecoder.a("ᓜᓘᓕᓒᓍᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘᒤ"); 
      }
      table.Style[StringDecoder.a("ᓠᓑᓒᓝᓎᒖᓜᓙᓊᓌᓎ")] = StringDecoder.a("ᓗᓘᓠᓛᓊᓙ");
      TableRow row1 = new TableRow();
      table.Rows.Add(row1);
      TableCell cell11 = new TableCell();
      row1.Cells.Add(cell11);
      HtmlInputHidden hidValue = new HtmlInputHidden();
      // Tag goes out in a hidden field whose ID is the control ID plus a suffix.
      hidValue.ID = this.ID + StringDecoder.a("ᒿᓊᓕᓞᓎᒽᓊᓐ");
      hidValue.Value = this.Tag;
      cell11.Controls.Add(hidValue);
      HtmlInputText txtValue = new HtmlInputText();
      txtValue.ID = ID + StringDecoder.a("ᒿᓊᓕᓞᓎ");
      // Invariant formatting keeps the text in the form LoadPostData parses, e.g. 1.5 renders as
      // "1.5" even under a comma-decimal culture.
      txtValue.Value = Value.ToString(CultureInfo.InvariantCulture);
      txtValue.MaxLength = MaxLength;
      txtValue.Size = Columns;

      txtValue.Attributes[StringDecoder.a("ᓘᓗᓔᓎᓢᓙᓛᓎᓜᓜ")] = StringDecoder.a("ᓛᓎᓝᓞᓛᓗᒉᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓗᒮᓍᓒᓝᒴᓎᓢᒑᓎᓟᓎᓗᓝᒕᒉ") + guid + StringDecoder.a("ᒒᒤ");
      txtValue.Attributes[StringDecoder.a("ᓘᓗᓋᓕᓞᓛ")] = StringDecoder.a("ᓛᓎᓝᓞᓛᓗᒉᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓗᒮᓍᓒᓝᒬᓑᓎᓌᓔᒑ") + guid + StringDecoder.a("ᒒᒤ");
      // Copies this control's attributes that start with a decoded prefix onto the input,
      // overwriting either handler set just above when the keys coincide.
      foreach (string key in this.Attributes.Keys)
      {
        if (key.StartsWith(StringDecoder.a("ᓘᓗ")))
        {
          txtValue.Attributes[key] = this.Attributes[key];
        }
      }
      // The CSS class goes on the input, while the table receives the copied ControlStyle.
      txtValue.Attributes[StringDecoder.a("ᓌᓕᓊᓜᓜ")] = this.CssClass;
      txtValue.Disabled = !this.Enabled;
      cell11.Controls.Add(txtValue);
      TableCell cell12 = new TableCell();
      row1.Cells.Add(cell12);
      Table inner = new Table();
      cell12.HorizontalAlign = HorizontalAlign.Left;
      cell12.VerticalAlign = VerticalAlign.Middle;
      cell12.Style[StringDecoder.a("ᓟᓎᓛᓝᓒᓌᓊᓕᒖᓊᓕᓒᓐᓗ")] = StringDecoder.a("ᓖᓒᓍᓍᓕᓎ");
      cell12.Controls.Add(inner);
      inner.CellPadding = 0;
      inner.CellSpacing = 0;
      TableRow innerRow1 = new TableRow();
      inner.Rows.Add(innerRow1);
      TableCell innerCell11 = new TableCell();
      innerCell11.VerticalAlign = VerticalAlign.Top;
      innerCell11.Style[StringDecoder.a("ᓋᓘᓛᓍᓎᓛ")] = StringDecoder.a("ᓛᓒᓍᓐᓎᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘ");
      innerRow1.Cells.Add(innerCell11);
      HtmlImage btnUp = new HtmlImage();
      btnUp.Alt = StringDecoder.a("");
      btnUp.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓋᓘᓝᓝᓘᓖ")] = StringDecoder.a("ᒛᓙᓡ");
      // Image URLs come from GetChartImageUrl with the chart field, which may be null here.
      btnUp.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓊᓞᓙᒗᓐᓒᓏ"), this.chart);
      // The up and down handler strings share the same prefix and guid and differ only in their
      // final argument segment.
      btnUp.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᓛᓎᓝᓞᓛᓗᒉᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓗᒮᓍᓒᓝᒲᓗᓌᒑ") + guid + StringDecoder.a("ᒕᒉᓝᓛᓞᓎᒒᒤ");
      innerCell11.Controls.Add(btnUp);
      TableRow innerRow2 = new TableRow();
      inner.Rows.Add(innerRow2);
      TableCell innerCell21 = new TableCell();
      innerRow2.Cells.Add(innerCell21);
      innerCell21.VerticalAlign = VerticalAlign.Bottom;
      innerCell21.Style[StringDecoder.a("ᓋᓘᓛᓍᓎᓛ")] = StringDecoder.a("ᓛᓒᓍᓐᓎᒉᒚᓙᓡᒉᓐᓊᓒᓗᓜᓋᓘᓛᓘ");
      HtmlImage btnDown = new HtmlImage();
      btnDown.Attributes[StringDecoder.a("ᓊᓕᓝ")] = StringDecoder.a("");
      btnDown.Style[StringDecoder.a("ᓖᓊᓛᓐᓒᓗᒖᓝᓘᓙ")] = StringDecoder.a("ᒛᓙᓡ");
      btnDown.Src = ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜᒣᒣᓊᓍᓘᓠᓗᒗᓐᓒᓏ"), this.chart);
      btnDown.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = StringDecoder.a("ᓛᓎᓝᓞᓛᓗᒉᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓗᒮᓍᓒᓝᒲᓗᓌᒑ") + guid + StringDecoder.a("ᒕᒉᓏᓊᓕᓜᓎᒒᒤ");
      innerCell21.Controls.Add(btnDown);

      // Only the table is rendered; base.Render is never called, so no outer div tag is written.
      table.RenderControl(output);
      // The invariant separator is '.', matching how Value, MaxValue, MinValue and IncrementBy are
      // formatted.
      String strDecimalSymbol = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
      string strInit = StringDecoder.a("ᓎᓕᓎᓖᓎᓗᓝᒷᓊᓖᓎᒣᒐᓤᒙᓦᒐᒕᒉᓍᓎᓕᓒᓖᓒᓝᓎᓛᒉᒣᒉᒐᓤᒚᓦᒐᒕᒉᓖᓊᓡᒉᒣᒉᓤᒛᓦᒕᒉᓖᓒᓗᒣᒉᓤᒜᓦᒕᒉᓍᓎᓌᓒᓖᓊᓕᓜᒣᒉᓤᒝᓦᒕᒉᓒᓗᓌᓛᓎᓖᓎᓗᓝᒣᒉᓤᒞᓦ");
      // Placeholders 0 to 5 take the input's client ID, the separator, max, min, decimals and
      // step; e.g. MaxValue 100 with MinValue NaN gives "100" and the fixed token.
      string strInitEvent = string.Format(strInit, 
        this.ClientID + StringDecoder.a("ᒿᓊᓕᓞᓎ"),
        strDecimalSymbol,
        !Double.IsNaN(this.MaxValue) ? this.MaxValue.ToString(CultureInfo.InvariantCulture) : StringDecoder.a("ᒷᓞᓖᓋᓎᓛᒗᒷᓊᒷ"),
        !Double.IsNaN(this.MinValue) ? this.MinValue.ToString(CultureInfo.InvariantCulture) : StringDecoder.a("ᒷᓞᓖᓋᓎᓛᒗᒷᓊᒷ"),
        this.Decimals,
        this.IncrementBy.ToString(CultureInfo.InvariantCulture));
      string initFunctionCall = StringDecoder.a("ᓠᓒᓗᓍᓘᓠᒗ") + this.ClientID + StringDecoder.a("ᓈᒿᓊᓕᓒᓍᓊᓝᓘᓛᒉᒦᒉᓤ") + strInitEvent + StringDecoder.a("ᓦ");
      // With a chart, the call joins the callback output under a decoded key; otherwise it goes in
      // a script block written after the table.
      if (chart != null)
      {
        chart.CallbackManager.AddCallbackOutput(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), initFunctionCall);
      }
      else
      {
        output.Write(StringDecoder.a("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧ") + 
          initFunctionCall + StringDecoder.a("ᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
      }
    }

    #region IPostBackDataHandler Members

    /// <summary>
    /// Compares the invariant text of Value with the posted string. If Value is 2, posting "2.0"
    /// differs ordinally, parses to 2, sets Value to 2 and returns true, so TextChanged fires even
    /// though the number is unchanged. Unparseable text, or null when the key is missing, returns
    /// false and leaves Value as it was. AllowThousands accepts "1,234.5".
    /// </summary>
    bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
      string presentValue = this.Value.ToString(CultureInfo.InvariantCulture);
      string postedValue = postCollection[postDataKey];
      if (!presentValue.Equals(postedValue, StringComparison.Ordinal))
      {
        double parsedValue;
        if (!Double.TryParse(postedValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
        {
          return false;
        }
        this.Value = parsedValue;
        return true;
      }
      return false;
    }

    void IPostBackDataHandler.RaisePostDataChangedEvent()
    {
      // Runs only after LoadPostData returned true for this request.
      OnTextChanged(EventArgs.Empty);
    }

    #endregion
  }
}
