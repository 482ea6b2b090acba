/*
 * Shows and edits the settings of the X or the Y axes of the chart objects selected for editing.
 * AxisPropertyPageBase holds the page's controls, and AxisPropertyPage chooses its axes from the
 * selection according to IsHorizontal. OnPreRender fills the controls from the first chosen axis.
 * ApplyChanges writes the posted field values back to every chosen axis. IsVisible decides from
 * the same selection whether the page applies at all. GetAxes reads the chart and selectedObjects
 * fields, so OnPreRender and ApplyChanges both refresh those fields before calling it.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
	/// <summary>
	/// Holds the controls that OnPreRender fills; its Profile and Application members hide the
	/// inherited ones and read both from the current Context.
	/// </summary>
	internal class AxisPropertyPageBase:ChartPropertyPageBase
	{
		protected System.Web.UI.WebControls.Label EnabledLabel;
		protected System.Web.UI.WebControls.CheckBox EnabledCheckBox;
		protected System.Web.UI.WebControls.Label MajorGridLabel;
		protected System.Web.UI.WebControls.CheckBox MajorGridCheckBox;
		protected System.Web.UI.WebControls.Label MinorGridLabel;
		protected System.Web.UI.WebControls.CheckBox MinorGridCheckBox;
		protected System.Web.UI.WebControls.Label InterlacedLabel;
		protected System.Web.UI.WebControls.CheckBox InterlacedCheckBox;
		protected System.Web.UI.WebControls.Label ReverseLabel;
		protected System.Web.UI.WebControls.CheckBox ReverseCheckBox;
		protected System.Web.UI.WebControls.Label MarginLabel;
		protected System.Web.UI.WebControls.CheckBox MarginCheckBox;
		protected System.Web.UI.WebControls.Label GridTableLabel;
		protected System.Web.UI.HtmlControls.HtmlTable GridTable;
		protected System.Web.UI.WebControls.Label LabelFormatLabel;
		protected System.Web.UI.WebControls.DropDownList LabelFormatList;
		protected Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor LabelDigitsEditor;
		protected System.Web.UI.HtmlControls.HtmlTable LabelTable;
		protected System.Web.UI.WebControls.Label TitleTextLabel;
		protected System.Web.UI.WebControls.Label TitleFontLabel;
		protected System.Web.UI.WebControls.TextBox TitleTextBox;
		protected System.Web.UI.WebControls.Label TitleColorLabel;
		protected System.Web.UI.WebControls.Label LabelStyleLabel;
		protected ColorEditor TitleColorPicker;
		protected System.Web.UI.WebControls.Label TitleFontCaption;
		protected Dundas.Olap.WebUIControls.Ajax.DundasFontEditor TitleFontEditor;
		protected System.Web.UI.WebControls.Panel TitlePanel;

		/// <summary>
		/// This is a plain cast, so a profile of any type other than DefaultProfile throws
		/// InvalidCastException.
		/// </summary>
		protected new System.Web.Profile.DefaultProfile Profile
		{
			get
			{
				return (System.Web.Profile.DefaultProfile)this.Context.Profile;
			}
		}

		protected new System.Web.HttpApplication Application
		{
			get
			{
				return this.Context.ApplicationInstance;
			}
		}
	}

	internal class AxisPropertyPage:AxisPropertyPageBase
	{
		/// <summary>
		/// Only OnPreRender and ApplyChanges assign these two fields, and GetAxes reads both, so
		/// GetAxes would find them null if called before either method.
		/// </summary>
		private Chart chart;
		private IEnumerable selectedObjects;
		internal AxisName AxisSelection;
		/// <summary>
		/// True edits X axes and false edits Y axes; the value also sets the caption prefix and the
		/// image path.
		/// </summary>
		internal bool IsHorizontal = true;
		bool isDateAxis;

		protected void OnControlEvent(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Pie, doughnut, funnel and pyramid series never qualify. A radar series qualifies only
		/// when the page is vertical, so a radar series with isHorizontal true returns false.
		/// </summary>
		private static bool IsSeriesSupported(Series series, bool isHorizontal)
		{
			if (series.Type == SeriesChartType.Doughnut || series.Type == SeriesChartType.Pie || series.Type == SeriesChartType.Funnel || series.Type == SeriesChartType.Pyramid)
				return false;
			if (series.Type == SeriesChartType.Radar)
				if (isHorizontal)
					return false;
			return true;
		}
		/// <summary>
		/// A null or Chart entry adds the AxisX (or AxisY) of every chart area, and a ChartArea
		/// entry adds its own. An Axis, or a Grid through its OwnerAxis, is added only if its type
		/// matches the orientation (X/X2 or Y/Y2). Selecting the chart together with one of its
		/// areas adds that area's axis twice.
		/// </summary>
		private ArrayList GetAxes()
		{
			ArrayList axes = new ArrayList();
			foreach (object obj in this.selectedObjects)
				if (obj == null || obj is Chart)
				{
					foreach (ChartArea chartArea in chart.ChartAreas)
					{
						if (IsHorizontal == true)
							axes.Add(chartArea.AxisX);
						else
							axes.Add(chartArea.AxisY);
					}
				}
				else
				{
					if (obj is ChartArea)
						if (IsHorizontal == true)
							axes.Add(((ChartArea)(obj)).AxisX);
						else
							axes.Add(((ChartArea)(obj)).AxisY);
					else
						if (obj is Axis || obj is Grid)
						{
							Axis axis = null;
							if (obj is Axis)
								axis = (Axis)obj;
							else
								axis = ((Grid)obj).OwnerAxis;
							if (IsHorizontal == true)
							{
								if (axis.AxisType == AxisName.X || axis.AxisType == AxisName.X2)
									axes.Add(axis);
							}
							else
							{
								if (IsHorizontal == false)
								{
									if (axis.AxisType == AxisName.Y || axis.AxisType == AxisName.Y2)
										axes.Add(axis);
								}
							}
						}
				}
			return axes;
		}
		private bool IsDateTimeAxis(Axis axis)
		{
			ChartValueTypes chartValueTypes = axis.GetAxisValuesType();
			if (chartValueTypes == ChartValueTypes.Date || chartValueTypes == ChartValueTypes.Time || chartValueTypes == ChartValueTypes.DateTime)
				return true;
			return false;
		}
		/// <summary>
		/// Calls GetChart instead of using the field, so it works before OnPreRender has run. It
		/// returns true at the first selected object that qualifies, and false when the selection
		/// is empty.
		/// </summary>
		internal override bool IsVisible()
		{
			Chart chart = GetChart();
			bool isHorizontal = IsHorizontal;
			foreach (object obj in GetSelectedObjects())
				if (obj == null || obj is Chart)
				{
					// Only the first series is tested here, so a chart whose first series is a pie
					// hides the page even when later series are columns.
					if (chart.Series.Count > 0 && IsSeriesSupported(chart.Series[0], isHorizontal))
						return true;
				}
				else
				{
					if (obj is ChartArea)
					{
						foreach (Series series in chart.Series)
						{
							// A series counts only when its ChartArea name equals the selected
							// area's Name.
							if (series.ChartArea == ((ChartArea)(obj)).Name)
								if (IsSeriesSupported(series, isHorizontal))
									return true;
						}
					}
					else
					{
						if (obj is Axis || obj is Grid)
						{
							Axis axis = null;
							if (obj is Axis)
								axis = (Axis)obj;
							else
								axis = ((Grid)obj).OwnerAxis;
							if (isHorizontal == true)
							{
								if (axis.AxisType == AxisName.X || axis.AxisType == AxisName.X2)
									return true;
							}
							else
							{
								if (isHorizontal == false)
								{
									if (axis.AxisType == AxisName.Y || axis.AxisType == AxisName.Y2)
										return true;
								}
							}
						}
					}
				}
			return false;
		}
		internal override void ApplyChanges()
		{
			base.ApplyChanges();
			chart = GetChart();
			selectedObjects = GetSelectedObjects();
			bool isFirst = true;
			foreach (Axis axis in GetAxes())
			{
				// A checked box sets AxisEnabled.Auto rather than True, and an unchecked box sets
				// False.
				axis.Enabled = GetCheckBoxValue("b") ? AxisEnabled.Auto : AxisEnabled.False;
				axis.Margin = GetCheckBoxValue("c");
				axis.Reverse = GetCheckBoxValue("d");
				axis.Interlaced = GetCheckBoxValue("e");
				axis.MajorGrid.Enabled = GetCheckBoxValue("f");
				axis.MinorGrid.Enabled = GetCheckBoxValue("g");
				string format = this.GetFieldValue("h");
				if (format != string.Empty)
				{
					if (this.IsDateTimeAxis(axis))
					{
						if (format != "")
							axis.LabelStyle.Format = format;
					}
					else if (format != "")
					{
						// For numeric axes the format's first letter, upper-cased, is compared
						// with the posted format. For example, current "N2" with posted "N" and
						// field "j" not "Y" keeps "N2", while posted "P" with field "i" of "1"
						// gives "P1".
						string currentFormat = axis.LabelStyle.Format;
						string currentPrefix = currentFormat.Length > 0 ? currentFormat.ToUpper().Substring(0, 1) : "";
						string precision = this.GetFieldValue("i");
						bool precisionChanged = this.GetFieldValue("j") == "Y";
						if (currentPrefix != format)
							axis.LabelStyle.Format = format + precision;
						else
							if (precisionChanged)
								axis.LabelStyle.Format = format + GetFieldObject("i");
					}
				}
				else
				{
					axis.LabelStyle.Format = string.Empty;
				}
				// Only the first axis receives the posted title, and the other axes keep their own
				// titles.
				if (isFirst == true)
				{
					axis.Title = this.GetFieldValue("k");
					isFirst = false;
				}
				// Unlike the title, the font and color are written to every axis.
				axis.TitleFont = DundasFontEditor.String2Font(this.GetFieldValue("l"));
				axis.TitleColor = ColorEditor.ParseColor(this.GetFieldValue("m"));
			}
		}
		internal override void InitPage(PropertyPagesClassControl control)
		{
			base.InitPage(control);
			captionText = "Title";
			// The path ends in "1" for the horizontal page and "2" for the vertical page.
			imageUrl = ChartHttpHandler.GetChartImageUrl("ChartEditor.Controls.AxisEditor.ChartAxisProps.htm" + (IsHorizontal == true ? "1" : "2") + "/title/", GetPagesControl().Chart);
		}

		internal override string Caption
		{
			get
			{
				return captionText;
			}
			set
			{
				captionText = value;
			}
		}
		internal override string GetCaption()
		{
			// With the caption "Title" set in InitPage, the horizontal page returns "XTitle".
			return string.Format("{0}{1}", IsHorizontal == true ? "X" : "Y", captionText);
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);
			chart = GetChart();
			selectedObjects = GetSelectedObjects();
			TitleColorPicker.LinkedChart = GetChart();
			LabelDigitsEditor.Chart = GetChart();
			TitleFontEditor.Chart = GetChart();
			ArrayList axes = this.GetAxes();
			// With no matching axes the controls keep whatever values they already hold.
			if (axes.Count > 0)
			{
				Axis axis = (Axis)axes[0];
				// Both Auto and True show the box as checked.
				EnabledCheckBox.Checked = !(axis.Enabled == AxisEnabled.False);
				MajorGridCheckBox.Checked = axis.MajorGrid.Enabled;
				MinorGridCheckBox.Checked = axis.MinorGrid.Enabled;
				InterlacedCheckBox.Checked = axis.Interlaced;
				ReverseCheckBox.Checked = axis.Reverse;
				MarginCheckBox.Checked = axis.Margin;
				TitleTextBox.Text = axis.Title;
				TitleFontEditor.DialogFont = axis.TitleFont;
				TitleColorPicker.SelectedColor = axis.TitleColor;
				isDateAxis = false;
				ChartValueTypes chartValueTypes = axis.GetAxisValuesType();
				if (chartValueTypes == ChartValueTypes.Date || chartValueTypes == ChartValueTypes.Time || chartValueTypes == ChartValueTypes.DateTime)
					isDateAxis = true;
				LabelDigitsEditor.Enabled = !isDateAxis;
				string strAxisFormat = axis.LabelStyle.Format;
				// A date axis replaces the list with date format items, while a numeric axis keeps
				// the items from the markup and puts "Standard" in front.
				if (isDateAxis == true)
				{
					LabelFormatList.Items.Clear();
					LabelFormatList.Items.Add(new ListItem("Standard", ""));
					LabelFormatList.Items.Add(new ListItem("Dates", string.Empty));
					LabelFormatList.Items.Add(new ListItem("Ticks(w/o Date)", "T"));
					LabelFormatList.Items.Add(new ListItem("Time(24 hour)", "r"));
					LabelFormatList.Items.Add(new ListItem("Time(12 hour)", "t"));
					LabelFormatList.Items.Add(new ListItem("Date&Time(Sh)", "f"));
					LabelFormatList.Items.Add(new ListItem("Date&Time(Long)", "F"));
					LabelFormatList.Items.Add(new ListItem("DateFormat", "Y"));
				}
				else
				{
					LabelFormatList.Items.Insert(0, new ListItem("Standard", ""));
				}
				// The list item is chosen by the format's first letter, and a format longer than
				// three characters falls back to the first item. For example, "N2" selects the "N"
				// item with 2 digits, and "#,##0.00" selects the first item.
				if (strAxisFormat.Length > 0)
				{
					ListItem listItem = LabelFormatList.Items.FindByValue(strAxisFormat.Substring(0, 1));
					if (listItem != null && strAxisFormat.Length <= 3)
					{
						listItem.Selected = true;
					}
					else
					{
						LabelFormatList.Items[0].Selected = true;
					}
					if (isDateAxis == false && strAxisFormat.Length <= 3 && listItem != null)
					{
						try
						{
							// A bare letter such as "C" leaves an empty string here, so int.Parse
							// throws and the catch leaves the digits editor unchanged.
							LabelDigitsEditor.Value = int.Parse(strAxisFormat.Substring(1));
						}
						catch
						{
						}
					}
				}
				else
				{
					// An empty format selects the first item and sets zero digits.
					LabelFormatList.Items[0].Selected = true;
					LabelDigitsEditor.Value = 0;
				}
			}
		}
	}
}
