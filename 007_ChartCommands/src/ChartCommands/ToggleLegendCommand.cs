/*
 * Toggles whether the targeted legends are enabled. Targets come from the command context, with
 * GetChartElements as the fallback. The state is on only when every target is enabled, and Execute
 * saves the UI state first, then flips each legend on its own.
 */
using System.Collections;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	internal class ToggleLegendCommand : CommandBase
	{
		internal ToggleLegendCommand() : base(ChartCommandType.ToggleLegend)
		{}
        internal override bool IsSupportState()
        {
            return true;
        }
		internal override bool GetToggleState(Command cmd, object context, string parameters)
		{
			bool toggleState = true;
			ArrayList refElements = CollectTargets(cmd,context,parameters,ContextElementType.Legend);
            if (refElements.Count == 0)
            {
                refElements = GetChartElements(cmd, ContextElementType.Legend, false);
                // When there are no context targets and the fallback finds no legends, the state
                // is off.
                toggleState = refElements.Count > 0;
            }
            
			foreach(ChartHitContext refElement in refElements)
			{
				toggleState = toggleState && refElement.HitLegend.Enabled;
			}
			return toggleState;
		}
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            if (cmd.ChartUI == null)
            {
                return new CommandResult(false, ChartUI.GetSRString(StringDecoder.Decode("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
            }

			cmd.ChartUI.SaveState();
			ArrayList refElements = CollectTargets(cmd,selectedObject,parameters,ContextElementType.Legend);
            if (refElements.Count == 0)
            {
                refElements = GetChartElements(cmd, ContextElementType.Legend, false);
               
            }

			foreach(ChartHitContext refElement in refElements)
			{
				// Each legend is inverted on its own, so a mixed set stays mixed.
				refElement.HitLegend.Enabled = !refElement.HitLegend.Enabled;
			}
			return new CommandResult();
		}
	}
}
