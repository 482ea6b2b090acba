/*
 * Chart command classes built on CommandBase: a chart-type command that switches the selected
 * series to one chart type, a toggle for series value labels, and a palette command that applies
 * an appearance style. A group instance of a command acts as a container and lists its
 * sub-commands by scanning ChartCommandType names for a prefix. A leaf instance works out its
 * chart type or style and its friendly title from its own enum name in SetDefaultItems. Enable and
 * execute share one target lookup: context targets first, otherwise GetChartElements, then series
 * that have a parent series are dropped and per-area compatibility checks run.
 */
using System;
using System.Collections;
using System.Text;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Commands;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection.Emit;

namespace ChartCommands
{
#region Chart Layout Commands.
    
 
	/// <summary>
	/// One class serves both the group container and every chart-type leaf command; the enum value
	/// passed to the constructor selects which. The parameterless constructor builds the group
	/// instance.
	/// </summary>
	internal class SelectChartGroupCommand : CommandBase
	{
        /// <summary>
        /// Stays Line until SetChartTypeAndFriendlyName runs from SetDefaultItems; the group
        /// instance keeps this default.
        /// </summary>
        private SeriesChartType m_chartType = SeriesChartType.Line;
        private string m_friendlyName = string.Empty;

		internal SelectChartGroupCommand() : this(ChartCommandType.SelectChartGroup)
		{}
        internal SelectChartGroupCommand(ChartCommandType type) : base(type)
        {
        }

        internal override bool IsSupportState()
        {
            return true;
        }

        /// <summary>
        /// Only the group instance is a container; leaf instances keep the base interface type.
        /// </summary>
        protected internal override CommandInterfaceType GetCommandIType()
        {
            if(CommandType == ChartCommandType.SelectChartGroup)
            {
                return CommandInterfaceType.Container;
            }
            return base.GetCommandIType();
        }

        protected internal override CommandPopupStyle GetCommandPopupStyle()
        {
            if (CommandType == ChartCommandType.SelectChartGroup)
            {
                return CommandPopupStyle.Table;
            }
            return base.GetCommandPopupStyle();
        }
        /// <summary>
        /// Sub-commands are found by scanning every ChartCommandType name: a name qualifies if it
        /// starts with the decoded prefix and is not exactly the second decoded name, so the group
        /// value itself is left out. Enum.GetNames returns names in order of their underlying
        /// values, and that is the order of the list.
        /// </summary>
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            if (CommandType == ChartCommandType.SelectChartGroup)
            {
                ArrayList types = new ArrayList();
                string[] typeNames = Enum.GetNames(typeof(ChartCommandType));
                foreach(string typeName in typeNames)
                {
                    if(typeName.StartsWith(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ")) 
                        && typeName.CompareTo(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝᒰᓛᓘᓞᓙ"))!=0)
                    {
                        types.Add((ChartCommandType)Enum.Parse(typeof(ChartCommandType), typeName));
                    }
                }
                // The typed ToArray overload makes the cast to ChartCommandType[] valid; if no
                // names match, the result is an empty array.
                return (ChartCommandType[])types.ToArray(typeof(ChartCommandType));
            }
            return base.GetSubCommandTypes();
        }        


        /// <summary>
        /// Checks in order: the group is always enabled, excluded names are disabled, the base
        /// state must hold, then the targeted series must pass the same compatibility checks that
        /// Execute uses.
        /// </summary>
        internal override bool GetEnableState(Command cmd, object context, string parameters)
		{
            if (CommandType == ChartCommandType.SelectChartGroup)
            {
                return true;
            }

            // The command's enum name, with the prefix removed and wrapped on both sides by a
            // decoded delimiter, is searched in a decoded list. The wrapping means only whole
            // entries match, not a shorter name that happens to sit inside a longer one.
            if(StringDecoder.Decode("ᒕᒫᓘᓡᒹᓕᓘᓝᒕᒫᓞᓋᓋᓕᓎᒕᒬᓊᓗᓍᓕᓎᒼᓝᓒᓌᓔᒕᒰᓊᓗᓝᓝᒕᒴᓊᓐᓒᒕᒹᓘᓒᓗᓝᒪᓗᓍᒯᓒᓐᓞᓛᓎᒕᒹᓘᓕᓊᓛᒕᒻᓊᓍᓊᓛᒕᒻᓊᓗᓐᓎᒕᒻᓊᓗᓐᓎᒬᓘᓕᓞᓖᓗᒕᒻᓎᓗᓔᓘᒕᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎᒕᒼᓝᓘᓌᓔᒕᒽᓑᓛᓎᓎᒵᓒᓗᓎᒫᓛᓎᓊᓔᒕ").IndexOf(StringDecoder.Decode("ᒕ")+cmd.CommandType.ToString().Replace(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ"), string.Empty)+StringDecoder.Decode("ᒕ"))!=-1)
            {
                return false;
            }
            bool enableState = base.GetEnableState(cmd, context, parameters);
            if (enableState)
            {
                // Uses context targets when there are any; otherwise it falls back to the chart's
                // series elements.
                ArrayList refElements = CollectTargets(cmd, context, parameters, ContextElementType.Series);
                if (refElements.Count == 0)
                {
                    refElements = GetChartElements(cmd, ContextElementType.Series, false);
                }


                if (refElements.Count > 0)
                {
                    ArrayList series = new ArrayList();
                    // Hits without a series are skipped, and each series is counted once even if
                    // it was hit several times.
                    foreach (ChartHitContext refElement in refElements)
                    {
                        if (refElement.HitSeries != null && !series.Contains(refElement.HitSeries))
                        {
                            series.Add(refElement.HitSeries);
                        }
                    }
                    // A single target that already has this command's type enables the command at
                    // once, before derived series are filtered out and before any area checks run.
                    if (series.Count == 1 && ((Series)series[0]).Type == m_chartType)
                    {
                        return true;
                    }
                    // Drops series that have a parent series, so only independent series decide
                    // the result.
                    CleanContextElements(cmd, series);
                    if (series.Count > 0)
                    {
                        // Enabled only if no chart area would mix value-axis orientations, radar
                        // or polar series would own their whole areas, and funnel or pyramid areas
                        // hold only selected series.
                        if (MultipleCompatibleChartTypesContains(series, cmd)
                            || !ChartAreaRectMatches(series, cmd)
                            || !CheckMatchingChartAreas(series, cmd))
                        {
                            return false;
                        }      
                        else return true;
                    }
                    // Every target was a derived series, so there is nothing the command may
                    // change.
                    return false;
                }
                // Reached when neither the context nor the fallback gave any target; the command
                // stays enabled.
                return true;
            }
            return enableState;
			
		}


        /// <summary>
        /// Applies only to radar and polar. For each area the selection touches, every entry in the
        /// area's Axes collection is looked up as a series name and counted, and each entry that is
        /// a selected series is subtracted. Example: an area with 3 entries, 2 of them selected,
        /// leaves 1, so the method returns false because another series shares the area.
        /// </summary>
        private bool ChartAreaRectMatches(ArrayList list, Command cmd)
        {
            if (cmd.CommandType != ChartCommandType.SelectChartRadar
                && cmd.CommandType != ChartCommandType.SelectChartPolar)
            {
                return true;
            }
            Chart chart = cmd.ChartUI.Chart;

            ArrayList chartAreas = new ArrayList();
            foreach(Series s in list)
            {
                if(!chartAreas.Contains(s.ChartArea))
                {
                    chartAreas.Add(s.ChartArea);
                }
            }
            
            foreach (string chartAreaName in chartAreas)
            {
                int axesCount = ((ChartAreaAxes)chart.ChartAreas[chartAreaName]).Axes.Count;
                foreach (string axis in ((ChartAreaAxes)chart.ChartAreas[chartAreaName]).Axes)
                {
                    Series s = (Series)chart.Series[axis];
                    if (list.Contains(s))
                    {
                        axesCount--;
                    }
                }
                // if there are more axes than just axis with selected series
                if(axesCount > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to funnel and pyramid. Every series the area reports through GetSeriesNames
        /// must be in the selection; one unselected series in any touched area gives false.
        /// </summary>
        private bool CheckMatchingChartAreas(ArrayList list, Command cmd)
        {
            if(cmd.CommandType != ChartCommandType.SelectChartFunnel
                && cmd.CommandType != ChartCommandType.SelectChartPyramid)
            {
                return true;
            }
            Chart chart = cmd.ChartUI.Chart;
            CommonElements common = cmd.ChartUI.Chart.CommonElements;

            ArrayList chartAreas = new ArrayList();
            foreach(Series s in list)
            {
                if(!chartAreas.Contains(s.ChartArea))
                {
                    chartAreas.Add(s.ChartArea);
                }
            }

            foreach(string chartAreaName in chartAreas)
            {
                ArrayList seriesNames = chart.ChartAreas[chartAreaName].GetSeriesNames();
                foreach(string seriesName in seriesNames)
                {
                    Series s = chart.Series[seriesName];
                    if(!list.Contains(s))
                    {
                        return false;
                    }
                    
                    
                }                
            }            
            return true;
        }
        /// <summary>
        /// Returns true when some chart area would end up with both true and false SwitchValueAxes
        /// flags. Selected series add the flag of the target type m_chartType, and unselected
        /// series in the same areas add the flag of their current type. Example: flags false,
        /// false, true in one area give falses 2 and trues 1, so the method returns true and the
        /// change is refused.
        /// </summary>
        private bool MultipleCompatibleChartTypesContains(ArrayList selSeries, Command cmd)
        {
            Chart chart = cmd.ChartUI.Chart;
            CommonElements common = cmd.ChartUI.Chart.CommonElements;


            Hashtable compTypes = new Hashtable();
            foreach (Series s in selSeries)
            {
                if (!compTypes.ContainsKey(s.ChartArea))
                {
                    compTypes[s.ChartArea] = new ArrayList();
                }
                ((ArrayList)compTypes[s.ChartArea]).Add(common.GetChartType(m_chartType).SwitchValueAxes);
            }
            // Unselected series in areas the selection does not touch are ignored, because they
            // never got a key in compTypes.
            foreach (Series s in chart.Series)
            {
                if (!selSeries.Contains(s))
                {
                    if (compTypes.ContainsKey(s.ChartArea))
                    {
                        ((ArrayList)compTypes[s.ChartArea]).Add(common.GetChartType(s.ChartType).SwitchValueAxes);
                    }
                }
            }
            bool Contains = false;
            foreach (string chartArea in compTypes.Keys)
            {
                ArrayList swVal = (ArrayList)compTypes[chartArea];
                int falses = 0;
                int trues = 0;
                foreach (bool flag in swVal)
                {
                    if (flag)
                    {
                        trues++;
                    }
                    else
                    {
                        falses++;
                    }
                }
                if (falses > 0 && trues > 0)
                {
                    Contains = true;
                }
            }
            return Contains;
        }
        /// <summary>
        /// Removes, in place from the caller's list, every series for which FindParentSeries
        /// returns a value. Matches are collected first and removed afterwards, so the list is not
        /// changed while the foreach enumerates it.
        /// </summary>
        private void CleanContextElements(Command cmd, ArrayList serList)
        {
            FormulaRegistry serv = cmd.ChartUI.ChartServer;
            ArrayList cxtList = new ArrayList();
            foreach (Series cursor in serList)
            {
                if (serv.FindParentSeries(cursor) != null)
                {
                    cxtList.Add(cursor);
                }
            }
            for (int i = 0; i < cxtList.Count; i++)
            {
                serList.Remove(cxtList[i]);
            }
        }

		/// <summary>
		/// Collects, deduplicates and filters the targets as GetEnableState does, but without the
		/// single-series shortcut and the name exclusion. If a check fails, it returns a failed
		/// result with a resource message and changes nothing. Otherwise it changes each type, then
		/// renders a test image to prove the result can be drawn.
		/// </summary>
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            try
            {
                Chart chart = cmd.ChartUI.Chart;
                CommonElements common = cmd.ChartUI.Chart.CommonElements;
                FormulaRegistry cxtService = cmd.ChartUI.ChartServer;
                ArrayList list = new ArrayList();

                ArrayList refElements = CollectTargets(cmd, selectedObject, parameters, ContextElementType.Series);
                if (refElements.Count == 0)
                {
                    refElements = GetChartElements(cmd, ContextElementType.Series, false);
                }
                foreach (ChartHitContext refElement in refElements)
                {
                    if (refElement.HitSeries != null && !list.Contains(refElement.HitSeries))
                    {
                        list.Add(refElement.HitSeries);
                    }
                }
                CleanContextElements(cmd, list);
                
                if (list.Count > 0)
                {
                    if (MultipleCompatibleChartTypesContains(list, cmd) 
                        || !ChartAreaRectMatches(list, cmd)
                        || !CheckMatchingChartAreas(list, cmd))
                    {
                        return new CommandResult(false, ChartUI.GetSRString(StringDecoder.Decode("ᒬᓘᓖᓖᓊᓗᓍᒼᓎᓛᓒᓎᓜᒲᓗᓌᓘᓖᓙᓊᓝᓒᓋᓕᓎ"), new object[0]));
                    }
                    else
                    {
                        // Old types are stored in the same order as list, so the rollback can pair
                        // each series with its old type by index.
                        ArrayList oldChartTypeList = new ArrayList();
                        try
                        {
                            foreach (Series s in list)
                            {
                                // PrepareTypeChange is called before every ChartType assignment,
                                // both here and in the rollback.
                                s.PrepareTypeChange();
                                oldChartTypeList.Add(s.ChartType);
                                s.ChartType = Series.GetChartType(this.m_chartType);
                            }
                            // Stream.Null throws the bytes away; the Save forces a full render, so
                            // an invalid type combination shows up as an exception here and not on
                            // a later draw.
                            System.IO.Stream stream = System.IO.Stream.Null; // Stream of test bitmap
                            // Try to render the image to the bitmap - will throw exception if not possible.
                            chart.Save( stream, ChartImageFormat.Bmp );

                        }
                        catch (Exception e)
                        {
                            // Rollback walks list in the same order and stops at the number of
                            // recorded types, so series reached before the failure get their old
                            // type back. A second render checks the restored chart; if that one
                            // throws, the outer catch returns its message.
                            int seriesCount = 0;
                            foreach (Series s in list)
                            {
                                if (seriesCount >= oldChartTypeList.Count) break;
                                s.PrepareTypeChange();
                                s.ChartType = (string)oldChartTypeList[seriesCount++];
                            }
                            System.IO.Stream stream = System.IO.Stream.Null; // Stream of test bitmap
                            // Try to render the image to the bitmap - will throw exception if not possible.
                            chart.Save( stream, ChartImageFormat.Bmp );
                            return new CommandResult(false, e.Message); 
                        }
                        
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the rollback render, becomes a failed result
                // that carries the exception message.
                return new CommandResult(false, e.Message); 
            }

            // Reached on success and also when no series were left after filtering; in both cases
            // the saved appearance is applied again.
            ChartAppearance2.ApplySavedAppearance(cmd.ChartUI.Chart);
            return new CommandResult();
		}

        /// <summary>
        /// A leaf instance builds a resource image name from ChartUI's namespace, a decoded folder
        /// string and the name of its chart type; the group uses the base image.
        /// </summary>
        protected override string GetImageName()
        {
            if (this.CommandKind != ChartCommandType.SelectChartGroup)
            {
                string imageName = String.Format(StringDecoder.Decode("ᓤᒙᓦᒗᓤᒚᓦᒣᒣᓤᒛᓦᒬᓑᓊᓛᓝᒽᓢᓙᓎ"), typeof(ChartUI).Namespace, StringDecoder.Decode("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒬᓘᓖᓖᓊᓗᓍᓜᒗᒬᓑᓊᓛᓝᒽᓢᓙᓎᓜ"), Series.GetChartType(this.m_chartType));
                return imageName;
            }
            return base.GetImageName();
        }

        /// <summary>
        /// A leaf instance strips the decoded prefix from its own enum name and parses the rest,
        /// ignoring case, into SeriesChartType; Enum.Parse throws if no member matches. The
        /// friendly name puts a space before each capital letter except the first, e.g.
        /// "StackedArea" becomes "Stacked Area", and consecutive capitals each get a space.
        /// </summary>
        private void SetChartTypeAndFriendlyName()
        {
            if (this.CommandKind != ChartCommandType.SelectChartGroup)
            {
                this.m_chartType = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), this.CommandKind.ToString().Replace(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ"), String.Empty), true);
                string typeName = Series.GetChartType(this.m_chartType).Replace(StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ"), String.Empty);

                // Break the name down to words into the friendly name.
                StringBuilder friendlyNameChooser = new StringBuilder();
                foreach(char c in typeName)
                {
                    if(char.IsUpper(c) && friendlyNameChooser.Length > 0)
                    {
                        friendlyNameChooser.Append(' ');
                    }
                    friendlyNameChooser.Append(c);
                }
                m_friendlyName = friendlyNameChooser.ToString();
            }else
            {
                m_friendlyName = StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝ");
            }
        }

        // Build the default parameters
        protected override void SetDefaultItems()
        {
            // Runs first so that m_chartType and m_friendlyName are set before the title and
            // description are built below.
            SetChartTypeAndFriendlyName();
            base.SetDefaultItems();

            if (this.CommandKind != ChartCommandType.SelectChartGroup)
            {
                string format = String.Empty;
                // A decoded substring in the friendly name is replaced with a second decoded
                // string before it fills the formats.
                string friendlyName = this.m_friendlyName.Replace(StringDecoder.Decode("ᒯᓊᓜᓝᒉ"), StringDecoder.Decode("ᒯᓊᓜᓝ"));
                
                // Title and Description are filled only when empty, so values that were set
                // earlier are kept.
                if(this.Title == String.Empty)
                {
                    format = ChartUI.GetSRString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝᒭᓎᓏᓊᓞᓕᓝᒗᒽᓎᓡᓝ"));
                    this.Title = String.Format(format, friendlyName);
                }
                if(this.Description == String.Empty)
                {
                    format = ChartUI.GetSRString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒬᓑᓊᓛᓝᒭᓎᓏᓊᓞᓕᓝᒗᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"));
                    this.Description = String.Format(format, friendlyName);
                }
            }
        }
	}

#endregion
#region Chart Add deleted commands

    /// <summary>
    /// Toggles whether the targeted series show their label as the value.
    /// </summary>
    internal class ToggleDataLabelsCommand : CommandBase
	{
		internal ToggleDataLabelsCommand() : base(ChartCommandType.ToggleDataLabels)
		{
		}

        protected override void SetDefaultItems()
        {
            base.SetDefaultItems();
        }
        internal override bool IsSupportState()
        {
            return true;
        }
        /// <summary>
        /// The state is on only when every target series has ShowLabelAsValue set. With context
        /// targets the check starts from true; when it falls back and finds no elements, the state
        /// is off.
        /// </summary>
        internal override bool GetToggleState(Command cmd, object context, string parameters)
        {
            bool toggleState = true;
            ArrayList refElements = CollectTargets(cmd, context, parameters, ContextElementType.Series);
            if (refElements.Count == 0)
            {
                refElements = GetChartElements(cmd, ContextElementType.Series, false);
                toggleState = refElements.Count > 0;
            }

            foreach (ChartHitContext refElement in refElements)
            {
                toggleState = toggleState && refElement.HitSeries.ShowLabelAsValue;
            }
            return toggleState;
        }
        /// <summary>
        /// Each target flips its own flag, so a mixed selection stays mixed with every value
        /// inverted; the series are not all set to the same value.
        /// </summary>
        internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
        {
            if (cmd.ChartUI == null)
            {
                return new CommandResult(false, ChartUI.GetSRString(StringDecoder.Decode("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
            }

            // State is saved before any series changes.
            cmd.ChartUI.SaveState();
            ArrayList refElements = CollectTargets(cmd, selectedObject, parameters, ContextElementType.Series);
            
            if (refElements.Count == 0)
            {
                refElements = GetChartElements(cmd, ContextElementType.Series, false);

            }

            foreach (ChartHitContext refElement in refElements)
            {
                refElement.HitSeries.ShowLabelAsValue = !refElement.HitSeries.ShowLabelAsValue;
            }
            return new CommandResult();
        }
    }


#endregion
#region Palette Commands
 
	
 
	/// <summary>
	/// One class serves the palette group container and every palette leaf command, told apart by
	/// CommandKind.
	/// </summary>
	internal class SelectPaletteGroupCommand : CommandBase
	{
        /// <summary>
        /// Holds the enum default until SetActualStyleAndFriendlyName runs from SetDefaultItems.
        /// </summary>
        private ChartAppearanceStyle m_style;
        private string m_friendlyName = StringDecoder.Decode("ᒬᓞᓛᓛᓎᓗᓝ");

        internal SelectPaletteGroupCommand(ChartCommandType type) : base(type)
        {
        }

        /// <summary>
        /// The default palette leaf maps to ChartAppearanceStyle.Current. Other leaves strip the
        /// decoded prefix from their enum name and parse the rest, ignoring case; Enum.Parse throws
        /// if no style matches. The friendly name gets a space before each inner capital, in the
        /// same way as the chart-type command.
        /// </summary>
        private void SetActualStyleAndFriendlyName()
        {
            if (this.CommandKind != ChartCommandType.SelectPaletteGroup)
            {
				string styleString = StringDecoder.Decode("ᒭᓎᓏᓊᓞᓕᓝ");
				if (this.CommandKind != ChartCommandType.SelectPaletteDefault)
				{
					string commandType = this.CommandKind.ToString().Replace(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎ"), String.Empty);
					// String from Enum to instance style.
					m_style = (ChartAppearanceStyle)Enum.Parse(typeof(ChartAppearanceStyle), commandType,true);
					styleString = this.m_style.ToString();
				}
				else
				{
					this.m_style = ChartAppearanceStyle.Current;
				}
                // Break the name down to words into the friendly name.
                StringBuilder friendlyNameChooser = new StringBuilder();
                foreach(char c in styleString)
                {
                    if(char.IsUpper(c) && friendlyNameChooser.Length > 0)
                    {
                        friendlyNameChooser.Append(' ');
                    }
                    friendlyNameChooser.Append(c);
                }
                m_friendlyName = friendlyNameChooser.ToString();
            }else
            {
                m_friendlyName = StringDecoder.Decode("ᒭᓎᓏᓊᓞᓕᓝ");
            }
        }

        // Build the default parameters
        protected override void SetDefaultItems()
        {
            SetActualStyleAndFriendlyName();
            base.SetDefaultItems();

            if (this.CommandKind != ChartCommandType.SelectPaletteGroup)
            {
                string format = String.Empty;
                // Unlike the chart-type command, a Title that is not empty is also rebuilt when it
                // contains a decoded marker string.
                if (this.Title == String.Empty || this.Title.IndexOf(StringDecoder.Decode("ᓤᒙᓦ")) != -1)
                {
                    format = ChartUI.GetSRString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎᒭᓎᓏᓊᓞᓕᓝᒗᒽᓎᓡᓝ"));
                    this.Title = String.Format(format, this.m_friendlyName);
                }
                if (this.Description == String.Empty || this.Description.IndexOf(StringDecoder.Decode("ᓤᒙᓦ")) != -1)
                {
                    format = ChartUI.GetSRString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎᒭᓎᓏᓊᓞᓕᓝᒗᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"));
                    this.Description = String.Format(format, this.m_friendlyName);
                }
            }

        }
		protected internal override CommandInterfaceType GetCommandIType()
		{
			if(CommandType == ChartCommandType.SelectPaletteGroup)
			{
				return CommandInterfaceType.Container;
			}
			return base.GetCommandIType();
		}

		protected internal override CommandPopupStyle GetCommandPopupStyle()
		{
			if(CommandType == ChartCommandType.SelectPaletteGroup)
			{
                return CommandPopupStyle.Menu;
			}
			return base.GetCommandPopupStyle();
		}
		/// <summary>
		/// Uses the same enum-name scan as the chart-type group, with the palette prefix and the
		/// palette group name left out.
		/// </summary>
		protected internal override ChartCommandType[] GetSubCommandTypes()
		{
			if(CommandType == ChartCommandType.SelectPaletteGroup)
			{
				ArrayList types = new ArrayList();
				string[] typeNames = Enum.GetNames(typeof(ChartCommandType));
				foreach(string typeName in typeNames)
				{
					if(typeName.StartsWith(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎ")) 
						&& typeName.CompareTo(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎᒰᓛᓘᓞᓙ"))!=0)
					{
						types.Add((ChartCommandType)Enum.Parse(typeof(ChartCommandType), typeName));
					}
				}
				return (ChartCommandType[])types.ToArray(typeof(ChartCommandType));
			}
			return base.GetSubCommandTypes();
		}        

		/// <summary>
		/// Depends on m_style, which is set only after SetDefaultItems has run.
		/// </summary>
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            // Apply the predefined style to each series and the chart.
			Chart chart = cmd.ChartUI.Chart;

            // Current resets the appearance properties and clears ChartAppearance; any other style
            // goes through ApplyStyle. The toolbar color scheme is refreshed in both cases.
            if(this.m_style == ChartAppearanceStyle.Current)
            {
               // Special case - Revert to the Series' defaults.           
               this.ResetChartStyle(chart);
               chart.ChartAppearance = string.Empty;
            }
            else
            {
                ChartAppearance2.ApplyStyle(chart, this.m_style);
            }

            chart.UI.Toolbar.ApplyColorScheme();
			return new CommandResult();
		}

         
        /// <summary>
        /// Resets the chart back to the Default Palette.
        /// </summary>
        /// <param name="chart">The chart to apply the style to.</param>
        private void ResetChartStyle(Chart chart)
        {
            // The two content filters limit Serializer.Reset to the properties they select.
            chart.Serializer.SerializableContent = 
                StringDecoder.Decode("ᒓᒗᒷᓊᓖᓎᒕᒉᒓᒗᒫᓊᓌᓔᒓᒕᒉᒓᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒓᒗᒵᓒᓗᓎᒓᒕᒉᒓᒗᒹᓊᓕᓎᓝᓝᓎᒕᒉᒓᒗᒯᓘᓗᓝᒓᒕᒉᒓᒗᒬᓘᓕᓘᓛᒕᒉᒓᒗᒼᓑᓊᓍᓘᓠᒓᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓙᒬᓘᓕᓘᓛᒕᒉᒓᒗᒪᓗᓝᓒᒪᓕᓒᓊᓜᓒᓗᓐᒕᒉᒓᒗᒯᓘᓗᓝᒬᓘᓕᓘᓛ");
            chart.Serializer.NonSerializableContent = 
                StringDecoder.Decode("ᒬᓑᓊᓛᓝᒗᓀᓒᓍᓝᓑᒕᒉᒬᓑᓊᓛᓝᒗᒱᓎᓒᓐᓑᓝᒕᒉᒬᓑᓊᓛᓝᒗᒼᓒᓣᓎᒕᒉᒬᓑᓊᓛᓝᒗᒾᒲᒕᒉᒬᓑᓊᓛᓝᒾᒲᒗᒓᒕᒉᒭᓊᓝᓊᒹᓘᓒᓗᓝᒗᒓᒕᒉᒓᒗᒾᓗᓞᓜᓎᓍᒬᓘᓕᓘᓛᒕᒉᒓᒗᒼᓔᓒᓗᒼᓝᓢᓕᓎᒓᒕᒉᒓᒗᒯᓛᓊᓖᓎᒓᒕᒉᒓᒗᒹᓊᓐᓎᒬᓘᓕᓘᓛᒓᒕᒉᒓᒗᒵᓎᓐᓎᓗᓍᓜᒕᒉᒓᒗᒬᓞᓜᓝᓘᓖᒲᓝᓎᓖᓜᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒷᓊᓖᓎᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒫᓊᓌᓔᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒵᓒᓗᓎᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒯᓘᓗᓝᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒼᓑᓊᓍᓘᓠᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓙᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒯᓘᓗᓝᒬᓘᓕᓘᓛ");
            
            chart.Serializer.Reset();

            // Both filters are cleared afterwards, so they do not limit later serializer calls.
            chart.Serializer.SerializableContent = String.Empty;
            chart.Serializer.NonSerializableContent = String.Empty;
        }
	}

    #endregion
}
