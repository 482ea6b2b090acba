/*
 * Deletes the selected series, titles, annotations and legends from the chart being edited.
 * GetEnableState starts from the base answer and then requires a non-empty selection in which each
 * series, legend or title target can still be removed. Execute repeats matching checks for each
 * target and removes it from the right chart collection. It stops at the first target it cannot
 * delete and returns a failure, and targets already removed by then stay removed.
 */
using System.Collections;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// This class provides the delete command for series, titles, annotations
    /// and legends.
    /// </summary>
    internal class DeleteCommand : CommandBase
    {
        #region Constructors and Finalizers

        internal DeleteCommand()
            : base(ChartCommandType.Delete)
        {
        }

        #endregion // Constructors and Finalizers
		
        #region Command Properties Methods

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetSupportedElements[@name="Series_Title_Annotation_Legend"]/*' />
        protected internal override ContextElementType GetSupportedElements()
        {
            // Execute tests each target against this flag combination, so any other element type
            // makes the whole command fail.
            return ContextElementType.Series | ContextElementType.Title |
                ContextElementType.Annotation | ContextElementType.Legend;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/IsSupportState[@name="All"]/*' />
        internal override bool IsSupportState()
        {
            return true;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetEnableState[@name="Series_Title_Annotation_Legend"]/*' />
        internal override bool GetEnableState(Command cmd, object context, string parameters)
        {
            // The base answer gates the checks below: if it is false, the selection is never
            // inspected.
            bool result = base.GetEnableState(cmd, context, parameters);

            if (result)
            {
                // Get selection list
                ArrayList selection = this.CollectTargets(cmd, context, parameters, ContextElementType.None);
                // The chart is fetched once so every target is checked against the same
                // collections.
                Chart chart = cmd.ChartUI.GetChart(); 

                // Get result
                result = (selection.Count > 0);

                // Each target can only keep result true or turn it false; annotation targets and
                // element types not listed leave it unchanged.
                foreach (ChartHitContext target in selection)
                {
                    switch (target.HitElementType)
                    {
                        case ContextElementType.Series:
                            // The count is that of the chart as it is now, not after the other
                            // selected series are removed.
                            result = result && chart.Series.Count > 1;
                            break;
                        case ContextElementType.Legend:
                            // The legend held in chart.Legend can never be deleted; only other
                            // entries in chart.Legends can.
                            result = result && target.HitLegend != chart.Legend;
                            break;
                        case ContextElementType.Title:
                            result = result && (chart.Titles.Count > 0);
                            break;
                    }
                }
            }
            return result;
        }

		/// <include file='CommandsDoc.xml' path='CommandsDoc/Execute[@name="Generic"]/*' />
        internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            // Without ChartUI there is no chart to edit, so the command fails with a resource
            // message and changes nothing.
            if (cmd.ChartUI == null)
            {
                return new CommandResult(false, ChartUI.GetResourceString(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
            }

            // Get currently edited chart
            Chart chart = cmd.ChartUI.GetChart();
			
            // Get selected objects
            ArrayList targetList = this.CollectTargets(cmd, selectedObject, parameters, ContextElementType.None);

            CommandResult result;


            // Loop through the selections
            foreach (ChartHitContext target in targetList)
            {
                    // One unsupported target aborts the loop with a failure, but any earlier
                    // removals in the loop are not undone.
                    if (!target.HasElementType(this.GetSupportedElements()))
                    {
                        result = new CommandResult(false,
                            StringDecoder.a("ᒽᓑᓎᒉᓘᓋᓓᓎᓌᓝᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓍᓎᓕᓎᓝᓎᓍ"));
                        return result;
                    }
                
                    // Remove Annotation
                    if (target.HitAnnotation != null)
                    {
                        // Annotation is tested first, so a target that also carries a series,
                        // legend or title is handled only as an annotation.
                        chart.Annotations.Remove(target.HitAnnotation);
                    }
                    // Remove Series
                    else if (target.HitSeries != null && chart.Series.Count > 1)
                    {
                        // The series count is rechecked for each target. With two series both
                        // selected, the first is removed, and the second then finds a count of 1
                        // and falls through to the failure branch.
                        chart.Series.Remove(target.HitSeries);
                    }
                    // Remove Legend
                    else if (target.HitLegend != null && target.HitLegend != chart.Legend)
                    {
                        chart.Legends.Remove(target.HitLegend);
                    }
                    // Remove Title
                    else if (target.HitTitle != null && chart.Titles.Count > 0)
                    {
                        ((IList)chart.Titles).Remove(target.HitTitle);
                    }
                    else
                    {
                        // Reached when no element in the target can be removed, for example the
                        // legend in chart.Legend or the last remaining series.
                        result = new CommandResult(false,
                            StringDecoder.a("ᒽᓑᓎᒉᓘᓋᓓᓎᓌᓝᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓍᓎᓕᓎᓝᓎᓍ"));
                        return result;
                    }
                
            }

            // Returned when every target was removed, including when the target list is empty.
            result = new CommandResult();

            return result;
		}
		#endregion // Command Properties Methods
    }
}
