/*
 * Moves the selected series or annotation to the front or back. Annotations use their own
 * BringToFront and SendToBack methods. A series is moved to the end or the start of chart.Series.
 * GetEnableState decides from the series' position among the series names of its chart area, while
 * Execute moves it within the chart's whole series collection. Both methods use only the first
 * collected target.
 */
using System;
using System.Collections;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Brings a series or annotation to the front or sends it to the back.
	/// </summary>
	internal class ZOrderCommand: CommandBase
	{
        internal ZOrderCommand(ChartCommandType type)
            : base(type)
		{
		}
		
		#region Command Property Methods

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetSupportedElements[@name="All"]/*' />
        protected internal override ContextElementType GetSupportedElements()
        {
            return ContextElementType.Series | ContextElementType.Annotation;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/IsSupportState[@name="All"]/*' />
        internal override bool IsSupportState()
        {
            return true;
        }

		/// <include file='CommandsDoc.xml' path='CommandsDoc/GetEnableState[@name="None"]/*' />
		internal override bool GetEnableState(Command cmd, object context, string parameters)
		{
            // If "context == null", invoked from top level menu.
            if (context == null && parameters == string.Empty)
            {
                // With no context and empty parameters the command is disabled at once; a null
                // parameters value does not take this branch.
                return false;
            }

            // Get the selected objects
            ArrayList result = CollectTargets(cmd, context, parameters, this.GetSupportedElements());
            // Only the first collected target decides the state; further targets are ignored.
            if (result.Count > 0)
            {
                ChartHitContext tempTarget = (ChartHitContext)result[0];

                // Series commands
                if (tempTarget.HitSeries != null )
                {
                    // There are more than one chart area
                    ChartArea chartArea = cmd.ChartUI.GetChart().ChartAreas[tempTarget.HitSeries.ChartArea];
                    // The area is looked up by the series' ChartArea name, and both directions
                    // need more than one series in that area.
                    if (chartArea.GetSeriesNames().Count > 1)
                    {
                        // BringToFront
                        if (cmd.CommandType == ChartCommandType.BringToFront)
                        {
                            // For area series names [A, B, C], selecting B enables both commands
                            // (index 1 is below 2 and above 0), while selecting C disables
                            // BringToFront.
                            return chartArea.GetSeriesNames().IndexOf( tempTarget.HitSeries.Name) < (chartArea.GetSeriesNames().Count - 1);
                        }
                        // SendToBack
                        else if (cmd.CommandType == ChartCommandType.SendToBack)
                        {
                            return chartArea.GetSeriesNames().IndexOf(tempTarget.HitSeries.Name) > 0;
                        }
                    }
                }
                // Annotation commands
                else if (tempTarget.HitAnnotation != null)
                {
                    // Annotation moves are enabled whenever the chart has more than one
                    // annotation, whatever the selected annotation's current position.
                    return cmd.ChartUI.GetChart().Annotations.Count > 1;
                }
            }

            // Covers an empty selection, a single series in its area, and targets that are neither
            // series nor annotation.
            return false;
		}

		/// <include file='CommandsDoc.xml' path='CommandsDoc/Execute[@name="Generic"]/*' />
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            if (cmd.ChartUI == null)
            {
                // Without ChartUI there is no chart, so the command fails with a resource message.
                return new CommandResult(false, ChartUI.GetResourceString(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
            }

            // Get currently edited chart
            Chart chart = cmd.ChartUI.GetChart();
			
            // Get targets
            ArrayList targetList = this.CollectTargets(cmd, selectedObject, parameters, this.GetSupportedElements());
            ChartHitContext target = null;

            // An empty selection returns a plain CommandResult with nothing changed.
            if (targetList.Count > 0)
            {
                target = (ChartHitContext)targetList[0];
            }
            else
            {
                // Nothing selected
                return new CommandResult();
            }

            // Annotation commands.
            if (target.HitAnnotation != null)
            {
                // Any kind other than BringToFront sends the annotation to the back.
                if (this.CommandKind == ChartCommandType.BringToFront)
                {
                    target.HitAnnotation.BringToFront();
                }
                else
                {
                    target.HitAnnotation.SendToBack();
                }
            }
            // Series commands
            else if (target.HitSeries != null)
            {
                // Get current series position
                int seriesIndex = chart.Series.IndexOf(target.HitSeries);

                // BringToFront
                if (this.CommandKind == ChartCommandType.BringToFront && seriesIndex < (chart.Series.Count - 1))
                {
                    // Removing and re-adding moves the series to the end of the collection. With
                    // three series and index 0, it ends at index 2; a series already last is
                    // skipped by the index check.
                    chart.Series.RemoveAt(seriesIndex);
                    chart.Series.Add(target.HitSeries);
                }
                // SendToBack
                else if (this.CommandKind == ChartCommandType.SendToBack && seriesIndex > 0)
                {
                    chart.Series.RemoveAt(seriesIndex);
                    // Inserting at 0 after the removal moves the series to the start and shifts
                    // the others up by one.
                    chart.Series.Insert(0, target.HitSeries);
                }
            }

            // The same result is returned when nothing moved because the series was already at the
            // requested end.
            return new CommandResult();
		}

		#endregion // Command Property Methods
	}
}
