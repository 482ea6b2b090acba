/*
 * Coordinates interactive zooming for a web chart that it finds in a service container. It
 * registers itself in that container, hooks the chart's post-paint event and builds one AreaZoomer
 * per chart area when first asked. Zoom state lives in two places: a StateBag of per-area and
 * per-axis hashtables keyed by integer ZoomFields values, serialized with LosFormatter into one
 * hidden field, and per-area name/value tables parsed from other hidden request fields. On a
 * postback, LoadViewStateFromRequest restores axis views from these fields and then snapshots view
 * positions, and HandleCallbackCommand dispatches the client's zoom commands. RefreshAllAreas lays
 * out zoomable areas and ends by writing the state fields back, either as page controls or as
 * callback output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
	/// <summary>
	/// Hidden field IDs combine the chart's ClientID with the per-area key from GetAreaKey. Dispose
	/// releases the cached AreaZoomer list, and IServiceProvider calls go to the container given to
	/// the constructor.
	/// </summary>
	internal class ChartZoomController : IServiceProvider, IDisposable
	{
		internal bool IsLoaded;
		/// <summary>
		/// Set to true only around the off-screen render inside LayoutAndPaintArea.
		/// </summary>
		internal bool IsRenderingArea;
		private System.ComponentModel.Design.ServiceContainer services;
		private Dundas.Olap.WebUIControls.Chart chart;
		private ChartCallbackManager callbackManager;
		internal bool IsRefreshPending;
		/// <summary>
		/// When FirstRender is set, OnChartPostPaint calls c() on this zoomer after the chart
		/// paints the matching area.
		/// </summary>
		internal AreaZoomer ActiveArea;
		internal bool HasGradientBackground;
		/// <summary>
		/// Maps an area key from GetAreaKey to a Hashtable of string name/value pairs.
		/// LoadAreaValueTables fills it from the request at most once per instance.
		/// </summary>
		private Hashtable areaValueTables = new Hashtable();
		/// <summary>
		/// Holds boxed doubles keyed by area.adt, the axis name and a suffix, so two snapshots
		/// (SaveAxisViewState and SaveAxisDefaultView) sit side by side.
		/// </summary>
		private Hashtable axisViewPositions = new Hashtable();
		internal string SelectedAreaName = string.Empty;
		/// <summary>
		/// ZoomEngineState values are cast to int and used with the BitVector32 mask indexer, so
		/// each value works as a bit mask rather than as a bit position.
		/// </summary>
		internal System.Collections.Specialized.BitVector32 stateFlags = new System.Collections.Specialized.BitVector32(0);
		/// <summary>
		/// The true argument makes the StateBag ignore case, so area names that differ only in case
		/// share one entry.
		/// </summary>
		private StateBag stateBag = new StateBag(true);
		/// <summary>
		/// Filled lazily by GetAreaHandlers and emptied by Dispose.
		/// </summary>
		private List<AreaZoomer> areaZoomers = new List<AreaZoomer>();
		/// <summary>
		/// RenderZoomImages overwrites this with the requested step count, written as a decimal
		/// string.
		/// </summary>
		internal string ZoomStepCount = StringDecoder.a("ᒖᒖ");
		/// <summary>
		/// Passed as the background color to PaintAreaOnly when the chart has a gradient
		/// background.
		/// </summary>
		internal static Color PlaceholderBackColor = Color.FromArgb(254, 255, 254);

		/// <summary>
		/// Throws ArgumentNullException for a null container, and ArgumentException if the
		/// container already holds a ChartZoomController, which limits each container to one
		/// controller. The controller registers itself before it looks up the chart, and throws
		/// ArgumentNullException when no chart service is present.
		/// </summary>
		internal ChartZoomController(System.ComponentModel.Design.ServiceContainer service)
		{
			if (service == null)
			{
				throw new ArgumentNullException(StringDecoder.a("ᓜᓎᓛᓟᓒᓌᓎ"));
			}
			if (service.GetService(typeof(ChartZoomController)) != null)
			{
				throw new ArgumentException(StringDecoder.a("ᒽᓑᓎᒉᒬᓑᓊᓛᓝᒬᓊᓕᓕᒫᓊᓌᓔᒱᓊᓗᓍᓕᓎᓛᒉᓒᓜᒉᓊᓕᓕᓛᓊᓍᓢᒉᓛᓎᓐᓒᓜᓝᓛᓎᓍᒉᓊᓜᒉᓜᓎᓛᓟᓒᓌᓎᒗ"));
			}
			services = service;
			services.AddService(typeof(ChartZoomController), this);
			chart = GetService(typeof(Dundas.Olap.WebUIControls.Chart)) as Dundas.Olap.WebUIControls.Chart;
			if (chart == null)
			{
				throw new ArgumentNullException(StringDecoder.a("ᓌᓑᓊᓛᓝᒉᓘᓛᒉᓌᓊᓕᓕᓋᓊᓌᓔᒱᓊᓗᓍᓕᓎᓛ"));
			}
			chart.PostPaint += new Dundas.Olap.WebUIControls.PaintEventHandler(OnChartPostPaint);
		}

		internal StateBag StateBag
		{
			get { return stateBag; }
		}

		/// <summary>
		/// Computed on every read. It is false when Chart.ddf() is true or the HTTP handler isn't
		/// registered. Otherwise it builds and disposes a temporary AreaZoomer for each area and is
		/// true as soon as one zoomer's b() is true, so a chart with no areas gives false.
		/// </summary>
		internal bool IsZoomEnabled
		{
			get
			{
				if (Chart.ddf())
				{
					return false;
				}
				if (!ChartHttpHandler.IsHandlerRegistered())
				{
					return false;
				}
				foreach (ChartArea area in Chart.ChartAreas)
				{
					AreaZoomer zoomer = new AreaZoomer(area, this);
					bool enabled = zoomer.b();
					zoomer.Dispose();
					if (enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		internal bool IsCuttingModeActive()
		{
			return GetStateFlag(ZoomEngineState.IsCuttingMode);
		}

		internal void SetCuttingMode(bool value)
		{
			SetStateFlag(ZoomEngineState.IsCuttingMode, value);
		}

		internal Dundas.Olap.WebUIControls.Chart Chart
		{
			get { return chart; }
		}

		/// <summary>
		/// True only when the chart is on a page, that page is handling an ASP.NET callback, and
		/// the chart's agg flag is set.
		/// </summary>
		internal bool IsAsyncCallback()
		{
			return Chart.Page != null && (Chart.Page.IsCallback && Chart.agg);
		}

		/// <summary>
		/// The lookup is cached only once it succeeds; while the container has no
		/// ChartCallbackManager, every call repeats the lookup and returns null.
		/// </summary>
		internal ChartCallbackManager GetCallbackManager()
		{
			if (callbackManager == null)
			{
				callbackManager = GetService(typeof(ChartCallbackManager)) as ChartCallbackManager;
			}
			return callbackManager;
		}

		internal CommonElements CommonElements
		{
			get { return Chart.atv.op; }
		}

		internal Size ChartSize
		{
			get { return new Size(chart.atv.Width, chart.atv.Height); }
		}

		internal bool GetStateFlag(ZoomEngineState state)
		{
			return stateFlags[(int)state];
		}

		internal void SetStateFlag(ZoomEngineState state, bool value)
		{
			stateFlags[(int)state] = value;
		}

		/// <summary>
		/// Only Top and Bottom count as horizontal; Left, Right and any other position are treated
		/// as vertical.
		/// </summary>
		internal AxisSection GetAxisSection(Axis axis)
		{
			AxisPosition position = axis.AxisPosition;
			if (position == AxisPosition.Bottom || position == AxisPosition.Top)
			{
				return AxisSection.Horizontal;
			}
			return AxisSection.Vertical;
		}

		/// <summary>
		/// A callback response carries only callback output, so during a callback the control is
		/// rendered through the callback manager instead of being added to the control collection.
		/// </summary>
		internal void AddControlToChart(System.Web.UI.WebControls.WebControl control)
		{
			if (IsAsyncCallback())
			{
				GetCallbackManager().RenderControlOutput(control);
				return;
			}
			GetCallbackManager().GetCommand().Controls.Add(control);
		}

		/// <summary>
		/// The key is the area's index in ChartAreas, a separator, and the area name's hash code
		/// formatted with a format string. For example, an area at index 2 gives "2", the
		/// separator, then its formatted hash. ParseAreaIndex and RemoveStaleAreaContainers both
		/// split on '_', so they expect that shape. An area missing from the collection throws
		/// ApplicationException.
		/// </summary>
		internal string GetAreaKey(ChartArea area)
		{
			int index = Chart.ChartAreas.IndexOf(area);
			if (index >= 0)
			{
				return index.ToString(CultureInfo.InvariantCulture) + StringDecoder.a("ᓈ") + area.Name.GetHashCode().ToString(StringDecoder.a("ᓡ"), CultureInfo.InvariantCulture);
			}
			throw new ApplicationException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓏᓒᓗᓍᒉᓊᓛᓎᓊᒉᓗᓊᓖᓎᓍᒉᒐ") + area.Name + StringDecoder.a("ᒐ"));
		}

		/// <summary>
		/// Reverses GetAreaKey. The index must be in range, and the hash part must match the
		/// current name of the area at that index, so a key made before areas were renamed or
		/// reordered is rejected. A null key, a parse error or a mismatch all end in the same
		/// ApplicationException, because the catch swallows the specific error.
		/// </summary>
		internal int ParseAreaIndex(string areaKey)
		{
			try
			{
				string[] parts = areaKey.Split('_');
				if (parts.Length == 2)
				{
					int index = int.Parse(parts[0], CultureInfo.InvariantCulture);
					if (index >= 0 && Chart.ChartAreas.Count > index)
					{
						ChartArea area = Chart.ChartAreas[(object)index];
						if (parts[1] == area.Name.GetHashCode().ToString(StringDecoder.a("ᓡ"), CultureInfo.InvariantCulture))
						{
							return index;
						}
					}
				}
			}
			catch
			{
			}
			throw new ApplicationException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓏᓒᓗᓍᒉᓊᓛᓎᓊᒉᓒᓗᓍᓎᓡᓎᓍᒉᒐ") + areaKey + StringDecoder.a("ᒐ"));
		}

		private void OnChartPostPaint(object sender, ChartPaintEventArgs e)
		{
			// The cast to object makes this a reference comparison with the sender.
			if (sender is ChartArea && GetStateFlag(ZoomEngineState.FirstRender) && ActiveArea != null && (object)ActiveArea.a() == sender)
			{
				ActiveArea.c();
			}
		}

		/// <summary>
		/// Starts from the plot rectangle and replaces one dimension with the strip between the
		/// area's outer edge and the plot's edge on the axis side. For example, an area left of 10
		/// and a plot left of 18 give a Left axis rectangle with X 10 and width 8, keeping the
		/// plot's Y and height. Any other position returns the plot rectangle unchanged.
		/// </summary>
		private RectangleF GetAxisRectangle(Axis axis)
		{
			RectangleF areaPosition = axis.rj.Position.ToRectangleF();
			RectangleF plotPosition = ((ChartElement)axis.rj).a().ToRectangleF();
			RectangleF result = plotPosition;
			switch (axis.AxisPosition)
			{
				case AxisPosition.Left:
					result.X = areaPosition.Left;
					result.Width = plotPosition.Left - areaPosition.Left;
					break;
				case AxisPosition.Right:
					result.X = plotPosition.Right;
					result.Width = areaPosition.Right - plotPosition.Right;
					break;
				case AxisPosition.Top:
					result.Y = areaPosition.Top;
					result.Height = plotPosition.Top - areaPosition.Top;
					break;
				case AxisPosition.Bottom:
					result.Y = plotPosition.Bottom;
					result.Height = areaPosition.Bottom - plotPosition.Bottom;
					break;
			}
			return result;
		}

		internal List<AreaZoomer> GetAreaHandlers()
		{
			// The cache is built only when it is empty, so areas added later are picked up only
			// after Dispose clears it.
			if (areaZoomers.Count == 0)
			{
				foreach (ChartArea area in chart.ChartAreas)
				{
					areaZoomers.Add(new AreaZoomer(area, this));
				}
			}
			return areaZoomers;
		}

		/// <summary>
		/// Returns the first cached zoomer whose a() equals the name, or null.
		/// </summary>
		internal AreaZoomer FindAreaHandler(string name)
		{
			foreach (AreaZoomer zoomer in GetAreaHandlers())
			{
				if (zoomer.a() == name)
				{
					return zoomer;
				}
			}
			return null;
		}

		/// <summary>
		/// Acts only on areas whose zoomer reports b() true. DisableZoomAxes below walks every
		/// area's axes without that check.
		/// </summary>
		internal void EnableZoomAxes()
		{
			if (!IsZoomEnabled)
			{
				return;
			}
			foreach (AreaZoomer zoomer in GetAreaHandlers())
			{
				if (zoomer.b())
				{
					foreach (AxisZoomState axisState in zoomer.bfi)
					{
						axisState.BeginLabelAutoFitOverride();
						axisState.SetZoomedRange(true);
					}
				}
			}
		}

		internal void DisableZoomAxes()
		{
			if (!IsZoomEnabled)
			{
				return;
			}
			foreach (AreaZoomer zoomer in GetAreaHandlers())
			{
				foreach (AxisZoomState axisState in zoomer.bfi)
				{
					axisState.EndLabelAutoFitOverride();
					axisState.SetZoomedRange(false);
				}
			}
		}

		internal void ResetZoomState()
		{
			ApplyZoom(true);
		}

		/// <summary>
		/// When saveDefaultView is true, the default-view snapshot is taken before any zoomer runs
		/// h(). Every cached zoomer then runs h(), and label auto-fit override begins only on axes
		/// of areas whose b() is true.
		/// </summary>
		internal void ApplyZoom(bool saveDefaultView)
		{
			if (!IsZoomEnabled)
			{
				return;
			}
			if (saveDefaultView)
			{
				SaveAxisDefaultView();
			}
			foreach (AreaZoomer zoomer in GetAreaHandlers())
			{
				zoomer.h();
				if (zoomer.b())
				{
					foreach (AxisZoomState axisState in zoomer.bfi)
					{
						axisState.BeginLabelAutoFitOverride();
					}
				}
			}
		}

		/// <summary>
		/// Unlike DisableZoomAxes, this doesn't check IsZoomEnabled and leaves the zoomed range
		/// alone.
		/// </summary>
		internal void ResetAxisZoomPaint()
		{
			foreach (AreaZoomer zoomer in GetAreaHandlers())
			{
				foreach (AxisZoomState axisState in zoomer.bfi)
				{
					axisState.EndLabelAutoFitOverride();
				}
			}
		}

		internal void SaveAxisViewState()
		{
			// Loads the value tables first; this does nothing once they exist. The method then
			// overwrites this snapshot's Position and Size entries for every axis.
			LoadAreaValueTables();
			foreach (ChartArea area in chart.ChartAreas)
			{
				foreach (Axis axis in area.Axes)
				{
					axisViewPositions[area.adt + StringDecoder.a("ᒘ") + axis.Name + StringDecoder.a("ᒘᓙᓘᓜᒘᓘᓕᓍ")] = axis.View.Position;
					axisViewPositions[area.adt + StringDecoder.a("ᒘ") + axis.Name + StringDecoder.a("ᒘᓜᓒᓣᓎᒘᓘᓕᓍ")] = axis.View.Size;
				}
			}
		}

		internal void SaveAxisDefaultView()
		{
			foreach (ChartArea area in chart.ChartAreas)
			{
				foreach (Axis axis in area.Axes)
				{
					axisViewPositions[area.adt + StringDecoder.a("ᒘ") + axis.Name + StringDecoder.a("ᒘᓙᓘᓜᒘᓗᓎᓠ")] = axis.View.Position;
					axisViewPositions[area.adt + StringDecoder.a("ᒘ") + axis.Name + StringDecoder.a("ᒘᓜᓒᓣᓎᒘᓗᓎᓠ")] = axis.View.Size;
				}
			}
		}

		/// <summary>
		/// Compares the two stored positions for this axis with ==. It returns false when nothing
		/// is stored under the key checked for null. Two NaN positions compare unequal, so an axis
		/// whose snapshots both hold NaN counts as changed.
		/// </summary>
		internal bool HasAxisViewChanged(Axis axis)
		{
			string key = axis.rj.adt + StringDecoder.a("ᒘ") + axis.Name + StringDecoder.a("ᒘᓙᓘᓜ");
			if (axisViewPositions[key + StringDecoder.a("ᒘᓘᓕᓍ")] != null)
			{
				double newPosition = (double)axisViewPositions[key + StringDecoder.a("ᒘᓗᓎᓠ")];
				double oldPosition = (double)axisViewPositions[key + StringDecoder.a("ᒘᓘᓕᓍ")];
				return !(newPosition == oldPosition);
			}
			return false;
		}

		/// <summary>
		/// Configures the chart image's shared og object and returns that same instance, so each
		/// call replaces the Graphics and the rendering settings of any earlier caller.
		/// </summary>
		internal ChartGraphics CreateChartGraphics(Graphics graphics)
		{
			ChartImage image = chart.atv;
			image.og.Graphics = graphics;
			image.og.a(image.AntiAliasing);
			image.og.bik = image.SoftShadows;
			image.og.TextRenderingHint = image.cwo();
			return image.og;
		}

		internal Bitmap RenderAreaBitmap(ChartArea area)
		{
			return RenderAreaToBitmap(area, ChartSize);
		}

		/// <summary>
		/// Cutting mode is on only during this render. The finally block turns it off and restores
		/// the chart's AntiAliasing even if painting throws. A gradient (an end color set or a
		/// gradient type other than None) removes text anti-aliasing for the render and uses
		/// PlaceholderBackColor; otherwise the chart's BackColor is used. The caller owns the
		/// returned bitmap and must dispose it.
		/// </summary>
		internal Bitmap RenderAreaToBitmap(ChartArea area, Size size)
		{
			Color backColor = PlaceholderBackColor;
			HasGradientBackground = false;
			AntiAliasing antiAliasing = Chart.AntiAliasing;
			try
			{
				SetCuttingMode(true);
				if (Chart.BackGradientEndColor != Color.Empty || Chart.BackGradientType != GradientType.None)
				{
					if ((antiAliasing & AntiAliasing.Text) == AntiAliasing.Text)
					{
						Chart.AntiAliasing &= ~AntiAliasing.Text;
					}
					HasGradientBackground = true;
				}
				else
				{
					backColor = Chart.BackColor;
				}
				Bitmap bitmap = new Bitmap(size.Width, size.Height);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					Chart.atv.op.cpp = area;
					Chart.atv.PaintAreaOnly(graphics, area.Name, false, backColor);
					Chart.atv.op.cpp = null;
					return bitmap;
				}
			}
			finally
			{
				SetCuttingMode(false);
				Chart.AntiAliasing = antiAliasing;
			}
		}

		/// <summary>
		/// Creates and stores an empty table on first access, so callers never get null. Each call
		/// that creates a table also makes areaValueTables non-empty.
		/// </summary>
		internal Hashtable GetAreaValueTable(string areaKey)
		{
			if (!areaValueTables.ContainsKey(areaKey))
			{
				areaValueTables[areaKey] = new Hashtable();
			}
			return (Hashtable)areaValueTables[areaKey];
		}

		/// <summary>
		/// Nothing is written when the chart has no page. Outside a callback, each area's
		/// serialized values go into a new hidden input inserted at index 0 of the controls. In a
		/// callback, only the value is sent if the request already posted that field; otherwise the
		/// full rendered markup of a new hidden input is sent. The StateBag then goes into its own
		/// field, and outside a callback an existing control with that ID is reused.
		/// </summary>
		private void SaveZoomStateFields()
		{
			if (Chart.Page != null)
			{
				foreach (ChartArea area in Chart.ChartAreas)
				{
					string values = SerializeAreaValues(area);
					string fieldId = Chart.ClientID + StringDecoder.a("ᒪᓛᓎᓊ") + GetAreaKey(area) + StringDecoder.a("ᒲᓗᓏᓘ");
					if (IsAsyncCallback())
					{
						if (Chart.Page.Request[fieldId] != null)
						{
							GetCallbackManager().AddCallbackOutput(fieldId, values);
						}
						else
						{
							HtmlInputHidden field = new HtmlInputHidden();
							field.ID = fieldId;
							field.Value = values;
							field.Attributes[StringDecoder.a("ᓙᓊᓛᓎᓗᓝᓈᒬᓘᓗᓝᓊᓒᓗᓎᓛ")] = chart.ClientID + StringDecoder.a("ᒹᓊᓗᓎᓕᒮᓡ");
							StringBuilder markup = new StringBuilder();
							using (StringWriter stringWriter = new StringWriter(markup))
							{
								using (HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter))
								{
									field.RenderControl(htmlWriter);
								}
							}
							GetCallbackManager().AddCallbackOutput(fieldId, markup.ToString());
						}
					}
					else
					{
						HtmlInputHidden field = new HtmlInputHidden();
						field.ID = fieldId;
						field.Value = values;
						GetCallbackManager().GetCommand().Controls.AddAt(0, field);
					}
				}
				string state = SerializeStateString(SaveViewStateObject());
				string stateFieldId = Chart.ClientID + StringDecoder.a("ᓃᓘᓘᓖᒼᓝᓊᓝᓎ");
				if (IsAsyncCallback())
				{
					GetCallbackManager().AddCallbackOutput(stateFieldId, state);
					return;
				}
				HtmlInputHidden stateField = (HtmlInputHidden)GetCallbackManager().GetCommand().FindControl(stateFieldId);
				if (stateField == null)
				{
					stateField = new HtmlInputHidden();
					stateField.ID = stateFieldId;
					GetCallbackManager().GetCommand().Controls.AddAt(0, stateField);
				}
				stateField.Value = state;
			}
		}

		/// <summary>
		/// Each entry is written as key, separator, value, terminator, in Hashtable enumeration
		/// order. Keys and values must be strings or the casts throw.
		/// </summary>
		internal string SerializeAreaValues(ChartArea area)
		{
			string areaKey = GetAreaKey(area);
			StringBuilder builder = new StringBuilder();
			foreach (DictionaryEntry entry in GetAreaValueTable(areaKey))
			{
				builder.Append((string)entry.Key + StringDecoder.a("ᒦ") + (string)entry.Value + StringDecoder.a("ᒏ"));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns string.Empty when there is no HTTP context, no request, or no posted value for
		/// this area's field.
		/// </summary>
		internal string ReadAreaValue(ChartArea area)
		{
			if (HttpContext.Current != null && HttpContext.Current.Request != null)
			{
				string areaKey = GetAreaKey(area);
				string value = HttpContext.Current.Request[Chart.ClientID + StringDecoder.a("ᒪᓛᓎᓊ") + areaKey + StringDecoder.a("ᒲᓗᓏᓘ")];
				if (!string.IsNullOrEmpty(value))
				{
					return value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Runs at most once per instance: any existing table, including an empty one created by
		/// GetAreaValueTable, makes it return at once. It must therefore run before anything calls
		/// GetAreaValueTable, or the request is never parsed. Pairs are split on '&amp;' and then
		/// on '=', and a pair that doesn't give exactly two parts is skipped. For example,
		/// "a=1&amp;b=2=3" stores only a.
		/// </summary>
		private void LoadAreaValueTables()
		{
			if (areaValueTables.Count > 0)
			{
				return;
			}
			areaValueTables.Clear();
			if (HttpContext.Current != null && HttpContext.Current.Request != null)
			{
				foreach (ChartArea area in Chart.ChartAreas)
				{
					string areaKey = GetAreaKey(area);
					string value = ReadAreaValue(area);
					if (!string.IsNullOrEmpty(value))
					{
						foreach (string pair in value.Split('&'))
						{
							string[] parts = pair.Split('=');
							if (parts.Length == 2)
							{
								GetAreaValueTable(areaKey)[parts[0]] = parts[1];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Without a page, or on a first (non-postback) request, the area counts as changed. On a
		/// postback it is changed only when the posted string differs from the current
		/// serialization.
		/// </summary>
		internal bool IsAreaChanged(ChartArea area)
		{
			if (Chart.Page != null && Chart.Page.IsPostBack)
			{
				if (ReadAreaValue(area) != SerializeAreaValues(area))
				{
					return true;
				}
			}
			else
			{
				return true;
			}
			return false;
		}

		internal void RemoveAreaState(ChartArea area)
		{
			stateBag.Remove(area.Name);
		}

		internal object SaveViewStateObject()
		{
			// SetDirty(true) marks every item dirty, so SaveViewState saves the whole bag and not
			// only items changed since tracking began.
			stateBag.SetDirty(true);
			return ((IStateManager)stateBag).SaveViewState();
		}

		internal void LoadViewStateFromRequest()
		{
			((IStateManager)stateBag).LoadViewState(null);
			if (Chart.Page != null && Chart.Page.IsPostBack)
			{
				string state = Chart.Page.Request[Chart.ClientID + StringDecoder.a("ᓃᓘᓘᓖᒼᓝᓊᓝᓎ")];
				// With no posted state field, the axes keep their current views, and only the
				// snapshot at the end runs.
				if (!string.IsNullOrEmpty(state))
				{
					((IStateManager)stateBag).LoadViewState(DeserializeStateString(state));
					LoadAreaValueTables();
					foreach (ChartArea area in Chart.ChartAreas)
					{
						string areaKey = GetAreaKey(area);
						Hashtable values = GetAreaValueTable(areaKey);
						foreach (Axis axis in area.Axes)
						{
							// Axes with a saved flag get Position, Size, SizeType and cqk back
							// from the stored fields. Axes without one are reset to NaN views.
							if (GetAxisField(axis, ZoomFields.AxisSaved) != null && (bool)GetAxisField(axis, ZoomFields.AxisSaved))
							{
								axis.View.Position = (double)GetAxisField(axis, ZoomFields.ViewPosition);
								axis.View.Size = (double)GetAxisField(axis, ZoomFields.ViewSize);
								axis.View.SizeType = (DateTimeIntervalType)Enum.Parse(typeof(DateTimeIntervalType), (string)GetAxisField(axis, ZoomFields.ViewSizeType));
								axis.View.cqk = (ArrayList)GetAxisField(axis, ZoomFields.ViewDataState);
								double minimumView = (double)GetAxisField(axis, ZoomFields.AxisMinimumView);
								double pixelValueRatio = (double)GetAxisField(axis, ZoomFields.AxisPixelValueRatio);
								string paramSuffix = (string)GetAxisField(axis, ZoomFields.AxisParamSuffix);
								if (!string.IsNullOrEmpty(paramSuffix))
								{
									int pixelPosition = ChartWebHelpers.ParseIntOrMinusOne((string)values[StringDecoder.a("ᓙᓘᓜᓒᓝᓒᓘᓗᒖᓙᓡ") + paramSuffix]);
									if (pixelPosition >= 0)
									{
										// Converts a posted pixel offset into an axis value. For
										// example, minimum view 100, ratio 2 and pixel 50 give 100
										// + 50 / 2 = 125. A negative result from
										// ParseIntOrMinusOne leaves the restored Position in
										// place.
										axis.View.Position = minimumView + pixelPosition / pixelValueRatio;
									}
								}
							}
							else
							{
								axis.View.Position = double.NaN;
								axis.View.Size = double.NaN;
							}
						}
					}
				}
			}
			// Runs on every call, including first requests and postbacks without a state field.
			SaveAxisViewState();
		}

		private LosFormatter CreateStateFormatter()
		{
			// The MAC-enabled constructor uses the chart's ClientID as the key modifier. State
			// serialized for one ClientID therefore fails to deserialize under another.
			return new LosFormatter(true, Chart.ClientID);
		}

		private string SerializeStateString(object value)
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				CreateStateFormatter().Serialize(writer, value);
				return writer.ToString();
			}
		}

		private object DeserializeStateString(string state)
		{
			return CreateStateFormatter().Deserialize(state);
		}

		private Hashtable GetAreaState(ChartArea area)
		{
			// Per-area tables are created lazily and stored in the StateBag under the area name.
			Hashtable areaState = stateBag[area.Name] as Hashtable;
			if (areaState == null)
			{
				areaState = new Hashtable();
				stateBag[area.Name] = areaState;
			}
			return areaState;
		}

		private Hashtable GetAxisState(Axis axis)
		{
			Hashtable areaState = GetAreaState(axis.rj);
			// The axis table is nested in the area table of the ChartArea given by axis.rj, under
			// the integer value of axis.Type.
			Hashtable axisState = areaState[(int)axis.Type] as Hashtable;
			if (axisState == null)
			{
				axisState = new Hashtable();
				areaState[(int)axis.Type] = axisState;
			}
			return axisState;
		}

		internal object GetAreaField(ChartArea area, ZoomFields field)
		{
			return GetAreaState(area)[(int)field];
		}

		internal void SetAreaField(ChartArea area, ZoomFields field, object value)
		{
			GetAreaState(area)[(int)field] = value;
		}

		internal object GetAxisField(Axis axis, ZoomFields field)
		{
			return GetAxisState(axis)[(int)field];
		}

		internal void SetAxisField(Axis axis, ZoomFields field, object value)
		{
			GetAxisState(axis)[(int)field] = value;
		}

		internal bool HandleCallbackCommand()
		{
			SelectedAreaName = string.Empty;
			System.Web.UI.WebControls.CommandEventArgs command = GetCallbackManager().GetCommand();
			// The command name is lower-cased and then also compared ignoring case, against the
			// callback prefix followed by one of three suffixes.
			string commandName = command.CommandName.ToLower();
			if (commandName.Equals(ChartCallbackManager.CommandPrefix + StringDecoder.a("ᓣᓘᓘᓖ"), StringComparison.InvariantCultureIgnoreCase))
			{
				// ParseAreaIndex throws on a bad key, and that exception leaves this method.
				int areaIndex = ParseAreaIndex((string)command.CommandArgument);
				if (areaIndex != -1)
				{
					// The default view is snapshotted before the zoomer changes anything. States
					// captured by dfs() are restored in the finally block even if d(), l() or e()
					// throws.
					SaveAxisDefaultView();
					SelectedAreaName = Chart.ChartAreas[(object)areaIndex].Name;
					AreaZoomer zoomer = new AreaZoomer(chart.ChartAreas[SelectedAreaName], this);
					List<AxisState> savedStates = zoomer.dfs();
					try
					{
						LoadAreaValueTables();
						zoomer.d();
						zoomer.l();
						zoomer.e();
					}
					finally
					{
						zoomer.a(savedStates);
					}
				}
				return true;
			}
			if (commandName.Equals(ChartCallbackManager.CommandPrefix + StringDecoder.a("ᓣᓘᓘᓖᓛᓜᓝ"), StringComparison.InvariantCultureIgnoreCase))
			{
				// The argument must split on a two-character separator into exactly an area key
				// and an axis name. Any other count falls through to return false.
				string[] arguments = ((string)command.CommandArgument).Split(new string[] { StringDecoder.a("ᓧᓧ") }, StringSplitOptions.RemoveEmptyEntries);
				if (arguments.Length == 2)
				{
					int areaIndex = ParseAreaIndex(arguments[0]);
					if (areaIndex != -1)
					{
						// Errors after the area index is found, such as an unknown axis name, are
						// swallowed, and the method still returns true.
						try
						{
							AxisName axisName = (AxisName)Enum.Parse(typeof(AxisName), arguments[1], true);
							ChartArea area = Chart.ChartAreas[(object)areaIndex];
							foreach (Axis axis in area.Axes)
							{
								if (axis.Type == axisName)
								{
									ZoomResetEventArgs resetArgs = new ZoomResetEventArgs(axis, 1);
									Chart.a(resetArgs);
									// After Chart.a(resetArgs), a negative NumberOfViews stops
									// processing for this axis without touching its view.
									if (resetArgs.NumberOfViews < 0)
									{
										break;
									}
									axis.View.a(resetArgs.NumberOfViews, true);
									// With no cqk entries left, or if either Position or Size is
									// NaN, both are set to NaN; only a view where both are numbers
									// is kept.
									if (axis.View.cqk == null || axis.View.cqk.Count == 0)
									{
										axis.View.Position = double.NaN;
										axis.View.Size = double.NaN;
										break;
									}
									if (!double.IsNaN(axis.View.Position) && !double.IsNaN(axis.View.Size))
									{
										break;
									}
									axis.View.Position = double.NaN;
									axis.View.Size = double.NaN;
									break;
								}
							}
						}
						catch
						{
						}
					}
					return true;
				}
			}
			else if (commandName.Equals(ChartCallbackManager.CommandPrefix + StringDecoder.a("ᓣᓘᓘᓖᓒᓖᓐ"), StringComparison.InvariantCultureIgnoreCase))
			{
				// This branch renders zoom images but still returns false.
				SortedList parameters = ChartWebHelpers.ParseKeyValuePairs((string)command.CommandArgument, StringDecoder.a("ᒏ"));
				RenderZoomImages(parameters);
			}
			return false;
		}

		/// <summary>
		/// chart.atv.h stays true for the whole method and is cleared in finally. Nothing happens
		/// without an area name or when the count parameter doesn't parse. int.Parse here uses the
		/// current culture.
		/// </summary>
		private void RenderZoomImages(SortedList parameters)
		{
			chart.atv.h = true;
			try
			{
				string areaName = (string)parameters[StringDecoder.a("ᓊ")];
				if (!string.IsNullOrEmpty(areaName))
				{
					ChartArea area = chart.ChartAreas[areaName];
					int count = 0;
					int x = 0;
					int y = 0;
					bool force = false;
					bool parsed = false;
					try
					{
						count = int.Parse((string)parameters[StringDecoder.a("ᓌᓘᓞᓗᓝ")]);
						parsed = true;
					}
					catch
					{
					}
					if (parsed)
					{
						LoadAreaValueTables();
						using (AreaZoomer zoomer = new AreaZoomer(area, this))
						{
							zoomer.d();
							// Steps are indexed from 0 to count minus 1, and each step reads its
							// own parameters by appending the index to the names.
							ZoomStepCount = count.ToString();
							StringBuilder output = new StringBuilder();
							for (int step = 0; step < count; step++)
							{
								parsed = false;
								try
								{
									// Force is true unless the parameter equals one specific
									// string, so a missing force parameter (null) counts as true.
									force = (string)parameters[StringDecoder.a("ᓏᓘᓛᓌᓎ") + step.ToString()] != StringDecoder.a("ᓏᓊᓕᓜᓎ");
									x = int.Parse((string)parameters[StringDecoder.a("ᓡ") + step.ToString()]);
									y = int.Parse((string)parameters[StringDecoder.a("ᓢ") + step.ToString()]);
									parsed = true;
								}
								catch
								{
								}
								// Steps whose x or y is missing or doesn't parse are skipped. For
								// example, count 2 with only step 0's x and y valid renders one
								// step.
								if (parsed)
								{
									zoomer.a(x, y);
									area.aiv = zoomer;
									using (Bitmap bitmap = RenderAreaBitmap(area))
									{
										// Each point from zoomer.a(bitmap, force) adds one
										// formatted string built from the point's values, y and x,
										// with one string escaped through EscapeDelimitedString.
										// All steps share one output sent under a single callback
										// key.
										List<DataPoint2> points = zoomer.a(bitmap, force);
										for (int index = 0; index < points.Count; index++)
										{
											DataPoint2 point = points[index];
											output.AppendFormat(StringDecoder.a("ᓤᒙᓦᒸᓋᓓᒗᓞᓙᓍᓊᓝᓎᒲᓖᓊᓐᓎᒪᓜᓢᓗᓌᒑᓤᒚᓦᒕᓤᒛᓦᒕᒐᓤᒜᓦᒐᒕᒐᓤᒝᓦᒐᒒᒤ"), point.c(), y, x, point.a().Replace(StringDecoder.a("ᒐ"), StringDecoder.a("ᓅᒐ")), ChartWebHelpers.EscapeDelimitedString(point.b()));
										}
									}
									zoomer.m();
								}
							}
							GetCallbackManager().AddCallbackOutput(StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), output.ToString());
							GetCallbackManager().SetUpdateImage(true);
							GetCallbackManager().SetRenderImage(false);
						}
					}
				}
			}
			finally
			{
				chart.atv.h = false;
			}
		}

		/// <summary>
		/// Returns early unless area.d() is true and akt is false. akt is set at the end, so each
		/// area is laid out only once until that flag is cleared.
		/// </summary>
		internal void LayoutAndPaintArea(AreaZoomer zoomer, ChartArea area)
		{
			if (!area.d() || area.akt)
			{
				return;
			}
			AxisZoomState leftAxis = zoomer.a(AxisPosition.Left);
			AxisZoomState bottomAxis = zoomer.a(AxisPosition.Bottom);
			chart.avr = true;
			chart.atv.op.cpp = area;
			RectangleF scaledPosition = ChartWebHelpers.ScaleRectangleByPercent(zoomer.dfy(), area.Position.ToRectangleF());
			Size originalSize = ((ChartElement)area).a().cpr.djd();
			area.aiv = zoomer;
			((ChartElement)leftAxis.GetAxis()).a().ChartPicture.a(area, AreaAlignOrientation.Horizontal);
			((ChartElement)bottomAxis.GetAxis()).a().ChartPicture.a(area, AreaAlignOrientation.Vertical);
			area.g();
			SizeF scale = area.dal();
			// Scales the element size up by the area's scale, rounding up. For example, width 300
			// and scale 0.4 give 750. A NaN scale keeps the original size.
			int width = float.IsNaN(scale.Width) ? originalSize.Width : (int)Math.Ceiling((decimal)originalSize.Width / (decimal)scale.Width);
			int height = float.IsNaN(scale.Height) ? originalSize.Height : (int)Math.Ceiling((decimal)originalSize.Height / (decimal)scale.Height);
			((ChartElement)area).a().b(height);
			((ChartElement)area).a().a(width);
			((ChartElement)area).a().b(height);
			((ChartElement)area).a().a(width);
			((ChartElement)area).a().cpr.a(width, height);
			// The render size divides the scaled position by the scale and rounds down; a NaN
			// scale component keeps the scaled position for that side.
			Size renderSize = new Size((int)Math.Floor((double)(float.IsNaN(scale.Width) ? scaledPosition.Width : scaledPosition.Width / scale.Width)), (int)Math.Floor((double)(float.IsNaN(scale.Height) ? scaledPosition.Height : scaledPosition.Height / scale.Height)));
			// The bitmap is rendered only for its side effects and is disposed at once. It is
			// skipped when both scale components are NaN.
			if (!float.IsNaN(scale.Height) || !float.IsNaN(scale.Width))
			{
				IsRenderingArea = true;
				using (RenderAreaToBitmap(area, renderSize))
				{
				}
				IsRenderingArea = false;
			}
			((ChartElement)area).a().cpr.a(originalSize.Width, originalSize.Height);
			area.l();
			area.akt = true;
			chart.atv.op.cpp = null;
			chart.avr = false;
		}

		private void RemoveStaleAreaContainers()
		{
			// Area state tables that hold a string key under entry 131 are compared, by the index
			// prefix of that key, with the area's current index. A mismatch sends a client script
			// built from the chart's ClientID and the stored key.
			foreach (string areaName in stateBag.Keys)
			{
				string areaKey = string.Empty;
				Hashtable areaState = stateBag[areaName] as Hashtable;
				if (areaState != null)
				{
					areaKey = areaState[131] as string;
				}
				if (!string.IsNullOrEmpty(areaKey))
				{
					int currentIndex = chart.ChartAreas.GetIndex(areaName);
					string[] parts = areaKey.Split('_');
					int savedIndex;
					if (int.TryParse(parts[0], out savedIndex) && currentIndex != savedIndex)
					{
						GetCallbackManager().ExecuteClientScript(StringDecoder.a("ᒬᓑᓊᓛᓝᒬᒫᒗᒻᓎᓖᓘᓟᓎᒬᓑᓊᓛᓝᒪᓛᓎᓊᒬᓘᓗᓝᓊᓒᓗᓎᓛᒑᒐ") + chart.ClientID + StringDecoder.a("ᒪᓛᓎᓊ") + areaKey + StringDecoder.a("ᒬᓘᓗᓝᓊᓒᓗᓎᓛᒐᒒᒤ"));
					}
				}
			}
		}

		internal void RefreshAllAreas()
		{
			Dundas.Olap.WebUIControls.Chart currentChart = Chart;
			// Must run before stateBag.Clear(), because it reads the previous request's area keys
			// from the bag.
			RemoveStaleAreaContainers();
			stateBag.Clear();
			// Every area completes this first pass (m(), optional layout, aiv assignment) before
			// any area enters the second pass.
			foreach (ChartArea area in currentChart.ChartAreas)
			{
				area.m();
				using (AreaZoomer zoomer = new AreaZoomer(area, this))
				{
					if (zoomer.b())
					{
						if (chart.f())
						{
							LayoutAndPaintArea(zoomer, area);
						}
						Chart.ChartAreas[area.Name].aiv = zoomer;
					}
				}
			}
			foreach (ChartArea area in currentChart.ChartAreas)
			{
				using (AreaZoomer zoomer = new AreaZoomer(area, this))
				{
					if (zoomer.b())
					{
						// For zoomable areas, i() runs in finally even if n() or k() throws.
						// During a callback, areas that aren't zoomable get a(false).
						zoomer.a(RectangleF.Empty, RectangleF.Empty);
						try
						{
							zoomer.n();
							zoomer.k();
						}
						finally
						{
							zoomer.i();
						}
					}
					else if (IsAsyncCallback())
					{
						zoomer.a(false);
					}
				}
			}
			// Writes the StateBag and value tables last, after both passes have finished.
			SaveZoomStateFields();
		}

		/// <summary>
		/// Returns whatever the container returns for the type.
		/// </summary>
		public object GetService(Type serviceType)
		{
			return services.GetService(serviceType);
		}

		/// <summary>
		/// Disposes each cached zoomer and empties the cache, so a later GetAreaHandlers call
		/// builds fresh zoomers.
		/// </summary>
		public void Dispose()
		{
			for (int index = 0; index < areaZoomers.Count; index++)
			{
				areaZoomers[index].Dispose();
				areaZoomers[index] = null;
			}
			areaZoomers.Clear();
		}
	}
}
