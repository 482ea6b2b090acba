/*
 * Exposes designer properties that read and write the chart behind a ChartActionList. The chart
 * comes from the action list's Component and the edited object from GetSelectedObject, and both
 * are fetched again on every property access. The placement properties merge the library's
 * separate docking and alignment values into one CustomPlacement by joining their names and
 * parsing them with Enum.Parse. Their setters split a name from ChartActionList.ExpandNames back
 * into the two parts. Axis and ChartArea properties act only when the current selection has that
 * type; otherwise they return a fallback and ignore writes.
 */
using System;
using System.ComponentModel;
using Dundas.Olap;
using Dundas.Charting.WebControl.Design;
using Dundas.Olap.WebUIControls;
using ChartCommands;

namespace Dundas.Charting.WebControl.Design
{
	/// <summary>
	/// Class Mirror is used to set and get the corresponding properties in the
	/// Axis or ChartArea objects. The properties in this class are used to show
	/// the groups in the PropertyGrid and allow settings of several interrelated 
	/// properties using DropDownList.
	/// </summary>
	internal class ChartMirror
	{
		/// <summary>
		/// ActionList instance.
		/// </summary>
		private ChartActionList actionList;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="actionList">ActionList instance.</param>
		internal ChartMirror(ChartActionList actionList)
		{
			// Stored without a check; every property below reaches the chart and selection through
			// this reference.
			this.actionList = actionList;
		}

		/// <summary>
		/// Get reference to Chart control.
		/// </summary>
		private Chart Chart
		{
			get
			{
				// Evaluated on each access, and the as cast gives null when the component is not a
				// Chart.
				return this.actionList.Component as Chart;
			}
		}
		
		/// <summary>
		/// Get selected object Axis, ChartArea, Series ...
		/// </summary>
		private Object Context
		{
			get
			{
				// Fetched on each access, so a change of selection takes effect at once; a single
				// getter may call this several times.
				return actionList.GetSelectedObject();
			}
		}
		
		#region General properties
		
		/// <summary>
		/// Chart Title
		/// </summary>
		[Description("Sets and gets the Chart Title")]
		[Browsable(true)]
		[Category("Chart")]
		[DefaultValue("")]
		public string Title
		{		
			get
			{
				return Chart.Title;
			}
			
			set
			{
				Chart.Title = value;
			}
		}
		
		/// <summary>
		/// Title placement (TopCenter, TopLeft ...)
		/// </summary>
		[Browsable(true)]
		[Description("Determines the title placement")]
		[Category("Chart")]
		[DefaultValue(CustomPlacement.TopCenter)]
		public CustomPlacement TitlePlacement
		{
			get
			{
				// A null result makes this getter report TopCenter and the setter return without
				// changes.
				Title title = Chart.atv.cwr(false);
				if( title == null)
					return CustomPlacement.TopCenter;
					
				// The docking and alignment names are later joined, dock first, and parsed as one
				// CustomPlacement name.
				string dock = title.Docking.ToString();
				string align = title.Alignment.ToString();
				
				// An alignment ending with this suffix becomes a single word chosen by whether the
				// docking name is found by IndexOf, a substring test, in a fixed string, so side
				// docking and other docking give different words.
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒵᓎᓏᓝ")))
				{
					align = (ChartCommands.StringDecoder.a("ᒵᓎᓏᓝᒕᒻᓒᓐᓑᓝ").IndexOf(dock) != -1)?ChartCommands.StringDecoder.a("ᒽᓘᓙ"):ChartCommands.StringDecoder.a("ᒵᓎᓏᓝ");
				}
				
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒻᓒᓐᓑᓝ")))
				{
					align = (ChartCommands.StringDecoder.a("ᒵᓎᓏᓝᒕᒻᓒᓐᓑᓝ").IndexOf(dock) != -1)?ChartCommands.StringDecoder.a("ᒫᓘᓝᓝᓘᓖ"):ChartCommands.StringDecoder.a("ᒻᓒᓐᓑᓝ");
				}
				
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒬᓎᓗᓝᓎᓛ")))
				{
					align = ChartCommands.StringDecoder.a("ᒬᓎᓗᓝᓎᓛ");
				}
				
				// Parsed case-insensitively; a joined name that matches no CustomPlacement member
				// makes Enum.Parse throw ArgumentException.
				CustomPlacement a = (CustomPlacement)Enum.Parse(typeof(CustomPlacement), dock+align, true);

				return a;
			}

			set
			{
				// Comparing against the getter runs the whole read-and-parse path first and skips
				// all writes when nothing changes.
				if( value != this.TitlePlacement)
				{
					Title title = Chart.atv.cwr(false);
					if( title == null)
						return;
						
					// The expanded name must contain at least two space-separated words; the first
					// is parsed as Docking and the second chooses the alignment, and a single word
					// makes s[1] throw IndexOutOfRangeException.
					string[] s = ChartActionList.ExpandNames(value.ToString()).Split(' ');
					title.Docking = (Docking)Enum.Parse(typeof(Docking), s[0], true);
					// On a left or right side the placement's Top and Bottom are kept as the
					// alignment's Left and Right, the reverse of the getter.
					if (s[1] == ChartCommands.StringDecoder.a("ᒽᓘᓙ")) s[1] = ChartCommands.StringDecoder.a("ᒵᓎᓏᓝ");
					else if (s[1] == ChartCommands.StringDecoder.a("ᒫᓘᓝᓝᓘᓖ")) s[1] = ChartCommands.StringDecoder.a("ᒻᓒᓐᓑᓝ");
					// A fixed prefix is joined to the adjusted second word and parsed
					// case-insensitively as a ContentAlignment.
					title.Alignment = (System.Drawing.ContentAlignment)Enum.Parse(typeof(System.Drawing.ContentAlignment), ChartCommands.StringDecoder.a("ᒶᓒᓍᓍᓕᓎ")+s[1], true);
				}	
			}
		}
		
		/// <summary>
		/// Position of the legend. (TopCenter ...) Above, Below, Left, Right, BottomCenter, 
		/// </summary>
		[Browsable(true)]
		[Description("Determines the Legend placement")]
		[Category("Chart")]
		[DefaultValue(CustomPlacement.RightTop)]
		public CustomPlacement LegendPlacement
		{
			get
			{
				// With no legend the getter reports RightTop and the setter returns without
				// changes.
				Legend legend = Chart.Legend;
				
				if( legend == null)
					return CustomPlacement.RightTop;
				
				string dock = legend.Docking.ToString();
				string align = legend.Alignment.ToString();
									
				// Same suffix reduction as the title getter, using the legend's own alignment
				// names, before dock and alignment are joined.
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒷᓎᓊᓛ")))
				{
					align =  (ChartCommands.StringDecoder.a("ᒵᓎᓏᓝᒕᒻᓒᓐᓑᓝ").IndexOf(dock) != -1)?ChartCommands.StringDecoder.a("ᒽᓘᓙ"):ChartCommands.StringDecoder.a("ᒵᓎᓏᓝ");
				}
				
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒯᓊᓛ")))
				{
					align =  (ChartCommands.StringDecoder.a("ᒵᓎᓏᓝᒕᒻᓒᓐᓑᓝ").IndexOf(dock) != -1)?ChartCommands.StringDecoder.a("ᒫᓘᓝᓝᓘᓖ"):ChartCommands.StringDecoder.a("ᒻᓒᓐᓑᓝ");
				}
				
				if( align.EndsWith(ChartCommands.StringDecoder.a("ᒬᓎᓗᓝᓎᓛ")))
				{
					align = ChartCommands.StringDecoder.a("ᒬᓎᓗᓝᓎᓛ");
				}
				
				CustomPlacement a = (CustomPlacement)Enum.Parse(typeof(CustomPlacement), dock+align, true);

				return a;
			}
		
			set
			{
				if( value != this.LegendPlacement)
				{
					Legend legend = Chart.Legend;

					if( legend == null )
						return;
						
					string[] s = ChartActionList.ExpandNames(value.ToString()).Split(' ');
					// The first word is parsed as a LegendDocking value, not the Docking enum used
					// for titles.
					legend.Docking = (LegendDocking)Enum.Parse(typeof(LegendDocking), s[0], true);
					
					// The second word is looked up by substring in two fixed strings, tested in
					// order: the first match gives Near, the second Far, and no match gives
					// Center.
					if(ChartCommands.StringDecoder.a("ᒽᓘᓙᒕᒵᓎᓏᓝ").IndexOf(s[1]) != -1) 
						legend.Alignment = System.Drawing.StringAlignment.Near;
					else if(ChartCommands.StringDecoder.a("ᒫᓘᓝᓝᓘᓖᒕᒻᓒᓐᓑᓝ").IndexOf(s[1]) != -1)
						legend.Alignment = System.Drawing.StringAlignment.Far;
					else
						legend.Alignment = System.Drawing.StringAlignment.Center;
				}
			}
		}
		
		/// <summary>
		/// Show/hide legend.
		/// </summary>
		[Browsable(true)]
		[Description("Enables or disables the Chart Legend")]
		[DefaultValue(true)]
		[Category("Chart")]
		public bool ShowLegend
		{
			get
			{
				// Reads and writes the legend directly, with no null check like the one in the
				// placement properties.
				return Chart.Legend.Enabled;
			}
				
			set
			{
				Chart.Legend.Enabled = value;
			}
		}
		
		#endregion // General properties
		
		#region Tickmarks properties
		
		/// <summary>
		/// TickMarks enabled
		/// </summary>
		[Category("Tick Marks")]
		[DefaultValue(true)]
		[Description("Enables or disables the major tick marks.")]
		[Browsable(true)]
		public bool TickMarksEnabled
		{
			get
			{
				// The && short-circuits, so the cast runs only for an Axis, and any other
				// selection reads as false.
				return (Context is Axis) && ((Axis)Context).MajorTickMark.Enabled;
			}
		
			set
			{
				// Writes are ignored unless the selection is an Axis.
				if( Context is Axis )
				{
					((Axis)Context).MajorTickMark.Enabled = value;
				}
			}
		}
		
		#endregion // Tickmarks properties
		
		#region ChartArea properties
		
		/// <summary>
		/// SmartLabels.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(AreaSmartLabels.Disable)]
		[Description("Enables or disables the Smart Labels in series")]
		[Category("Chart Area")]
		public AreaSmartLabels AreaSmartLabels
		{
			get
			{
				// NotSet is returned when the selection is not a ChartArea, it has no attached
				// series, or the found series disagree.
				AreaSmartLabels i = AreaSmartLabels.NotSet;
				
				ChartArea area = (Context as ChartArea);
				if( area != null && area.AttachedSeriesNames.Count > 0)
				{
					int j = 0;
					int k = 0;
					foreach (string s in area.AttachedSeriesNames)
					{
						// Names not present in the chart (GetIndex returns -1) are skipped and
						// count toward neither total.
						if( Chart.Series.GetIndex(s) != -1)
						{
							Series series = Chart.Series[s];
							if( series.SmartLabels.Enabled )
								j++;
							else
								k++;
						}	
					}
					// With 3 found series all enabled, j=3 and k=0 give Enable; 2 enabled and 1
					// disabled give NotSet; if no attached name is found, j=k=0 and the result is
					// Enable.
					if( k == 0 || j == 0)
						i = (k == 0)?AreaSmartLabels.Enable:AreaSmartLabels.Disable;
				}
				return i;
			}
			
			set
			{
				// Writing NotSet changes nothing, so a mixed state is left as it is.
				if( value != AreaSmartLabels.NotSet)
				{
					ChartArea area = (Context as ChartArea);
					if( area != null && area.AttachedSeriesNames.Count > 0)
					{
						foreach (string s in area.AttachedSeriesNames)
						{
							if( Chart.Series.GetIndex(s) != -1)
							{
								Series series = Chart.Series[s];
								// Every found attached series receives the same setting, which
								// brings the getter back to a uniform Enable or Disable.
								series.SmartLabels.Enabled = (value == AreaSmartLabels.Enable);
							}
						}
					}
				}
			}			
		}
		#endregion // ChartArea properties
	}
}
