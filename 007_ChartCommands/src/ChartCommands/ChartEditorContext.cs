/*
 * Base user control for one page of the chart property dialog. It holds the owning
 * PropertyPagesClassControl, a caption and an image, and exposes the chart and the editing
 * context. It also reads posted form fields under names qualified with this control's UniqueID.
 * InitPage must run first, because Chart and Chartings dereference PropertyPage. DeployControls
 * then builds and prepares the control tree, and subclasses override ApplyChanges to write posted
 * values back.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
	internal partial class ChartEditorContext : UserControl
	{
    protected PropertyPagesClassControl PropertyPage;
    private bool chartEnabled;

    protected string CaptionText = string.Empty;
    protected string ImageUrl = string.Empty;
    protected bool ContentShown = true;

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
    }

    internal virtual string Caption
    {
      get
      {
        return CaptionText;
      }
      set
      {
        CaptionText = value;
      }
    }

    internal virtual string GetCaption()
    {
      return CaptionText;
    }

    /// <summary>
    /// Returns one of two fixed strings, chosen only by chartEnabled.
    /// </summary>
    protected string GetVisibilityState()
    {
      if (!chartEnabled)
        return StringDecoder.Decode("ᓍᓜᓈᓝᓍᓛ");
      return StringDecoder.Decode("ᓍᓜᓈᓝᓍᓕ");
    }

    public bool ChartEnabled
    {
      get
      {
        return chartEnabled;
      }
      set
      {
        chartEnabled = value;
      }
    }

    protected PropertyPagesClassControl PropertyPagesControl
    {
      get
      {
        return PropertyPage;
      }
    }

    protected Chart Chart
    {
      get
      {
        return PropertyPage.Chart;
      }
    }

    /// <summary>
    /// Normalizes the editing context into a sequence. An enumerable context is returned as is, and
    /// anything else, null included, is wrapped in a one-element array, so callers always loop over
    /// at least one item.
    /// </summary>
    protected IEnumerable Chartings
    {
      get
      {
        if (PropertyPage.ChartContext is IEnumerable)
          return PropertyPage.ChartContext as IEnumerable;
        return new object[] { PropertyPage.ChartContext };
      }
    }

    internal bool ShowContent
    {
      get
      {
        return ContentShown;
      }
      set
      {
        ContentShown = value;
      }
    }

    public override void RenderControl(HtmlTextWriter writer)
    {
      try
      {
        base.RenderControl(writer);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Looks the field up under the qualified name, so it matches the name this control rendered. A
    /// missing or empty field gives string.Empty, never null.
    /// </summary>
    protected string GetRequestValue(string name)
    {
      string value = HttpContext.Current.Request[this.GetQualifiedName(name)];
      if (!string.IsNullOrEmpty(value))
        return value;
      return string.Empty;
    }

    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads the same on any server culture. An empty
    /// field or a failed parse yields NaN, so callers must test double.IsNaN rather than catch.
    /// </summary>
    protected double GetRequestDouble(string name)
    {
      string value = this.GetRequestValue(name);
      if (!string.IsNullOrEmpty(value))
      {
        try
        {
          return double.Parse(value, CultureInfo.InvariantCulture);
        }
        catch
        {
        }
      }
      return double.NaN;
    }

    protected bool GetRequestFlag(string name)
    {
      string value = this.GetRequestValue(name);
      // True only when the lowercased value equals one fixed token; an absent field is false.
      return !string.IsNullOrEmpty(value) && value.ToLower(CultureInfo.InvariantCulture) == StringDecoder.Decode("ᓘᓗ");
    }

    /// <summary>
    /// Walks depth-first: a matching control is added before its descendants. The result is a new
    /// ArrayList, which is empty when nothing matches.
    /// </summary>
    protected IList FindControlsOfType(ControlCollection controls, Type type)
    {
      ArrayList result = new ArrayList();
      foreach (Control control in controls)
      {
        if (type.IsInstanceOfType(control))
          result.Add(control);
        if (control.Controls.Count > 0)
          result.AddRange(this.FindControlsOfType(control.Controls, type));
      }
      return result;
    }

    protected string GetQualifiedName(string name)
    {
      string uniqueId = this.UniqueID;
      // The separator depends on whether UniqueID already contains a given character, so the field
      // name follows the ID's own separator style. The result is UniqueID + separator + name.
      string separator = uniqueId.Contains(StringDecoder.Decode("ᒣ")) ? StringDecoder.Decode("ᒣ") : StringDecoder.Decode("ᒍ");
      return uniqueId + separator + name;
    }

    internal virtual string GetImageUrl()
    {
      return ImageUrl;
    }

    internal virtual bool IsVisible()
    {
      return true;
    }

    internal virtual void InitPage(PropertyPagesClassControl control)
    {
      PropertyPage = control;
    }

    internal virtual void DeployControls()
    {
      // Builds the child controls declared by the markup; the page fields are null until this
      // runs.
      this.FrameworkInitialize();
      // Calls OnPreRender directly so subclasses fill their controls from the current settings
      // before output.
      OnPreRender(EventArgs.Empty);
      if (!ContentShown)
        ((WebControl)this.Controls[0]).Style[StringDecoder.Decode("ᓍᓒᓜᓙᓕᓊᓢ")] = StringDecoder.Decode("ᓗᓘᓗᓎ");
      ChartWebHelpers.ApplyDefaultCssClassRecursive(this);
    }

    internal virtual void ApplyChanges()
    {
    }
	}
}
