/*
 * Flips one boolean of the selected axis: its major grid, minor grid, reversal or interlacing,
 * chosen by the command kind given at construction. GetEnableState, GetToggleState and Execute
 * each collect targets filtered to axis and axis-label elements and use only the first one,
 * reading its axis through GetAxis2. GetToggleState reports the current value without inverting
 * it, and Execute negates that value after the base Execute succeeds.
 */
using System.Collections;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Toggles grid lines, reversal and interlacing of an axis.
	/// </summary>
	internal class ToggleAxisCommand : CommandBase
	{
		#region Constructors and finalizers
        /// <summary>
        /// The kind passed to the base is read back through CommandKind to pick which axis property
        /// the switches below use.
        /// </summary>
        internal ToggleAxisCommand(ChartCommandType type)
			: base(type)
		{
		}
		#endregion
		
        #region Methods

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetSupportedElements[@name="Axis_AxisLabel"]/*' />
        protected internal override ContextElementType GetSupportedElements()
        {
            return ContextElementType.Axis | ContextElementType.AxisLabel;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/IsSupportState[@name="All"]/*' />
        internal override bool IsSupportState()
        {
            return true;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetEnableState[@name="NotNull"]/*' />
        internal override bool GetEnableState(Command cmd, object context, string parameters)
        {
            // Only the first collected target matters; any further selected axes are ignored.
            ArrayList selection = this.CollectTargets(cmd, context, parameters, GetSupportedElements());
            ChartHitContext selected = null;

            if (selection.Count > 0)
            {
                selected = (ChartHitContext)selection[0];
            }

            // Enabled only when that first target resolves to an axis through GetAxis2.
            return selected != null && selected.GetAxis2() != null;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetToggleState[@name="None"]/*' />
        internal override bool GetToggleState(Command cmd, object context, string parameters)
        {
            ArrayList selection = this.CollectTargets(cmd, context, parameters, GetSupportedElements());
            ChartHitContext selected = null;

            if (selection.Count > 0)
            {
                selected = (ChartHitContext)selection[0];
            }

            if (selected != null && selected.GetAxis2() != null)
            {
                Axis tempAxis = selected.GetAxis2();
                // Each case returns the property unchanged, so true means the feature is currently
                // on.
                switch (this.CommandKind)
                {
                    // this toggling logic is not inverted!
                    case ChartCommandType.ToggleMajorGridLines:
                        return tempAxis.MajorGrid.Enabled;
                    case ChartCommandType.ToggleMinorGridLines:
                        return tempAxis.MinorGrid.Enabled;
                    case ChartCommandType.ToggleReverseAxes:
                        return tempAxis.Reverse;
                    case ChartCommandType.ToggleInterlacedAxes:
                        return tempAxis.Interlaced;
                }
            }

            // Reached when there is no selection, no axis, or a command kind not handled above.
            return false;
        }

		/// <include file='CommandsDoc.xml' path='CommandsDoc/Execute[@name="Axis"]/*' />
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
            // The base Execute runs first; if it fails, its result is returned as is and the axis
            // is not touched.
            CommandResult result = base.Execute(cmd, selectedObject, parameters);

            if (result.Success())
            {
                ArrayList selection = this.CollectTargets(cmd, selectedObject, parameters, GetSupportedElements());
                ChartHitContext selected = null;

                if (selection.Count > 0)
                {
                    selected = (ChartHitContext)selection[0];
                }

                // On top of the filter used by CollectTargets, the target is checked against the
                // supported element types again before anything changes.
                if (selected != null && selected.GetAxis2() != null && selected.HasElementType(this.GetSupportedElements()))
                {
                    Axis tempAxis = selected.GetAxis2();
                    switch (this.CommandKind)
                    {
                        case ChartCommandType.ToggleMajorGridLines:
                            // Each case negates the current value, so running the same command
                            // twice restores the original setting.
                            tempAxis.MajorGrid.Enabled = !tempAxis.MajorGrid.Enabled;
                            break;
                        case ChartCommandType.ToggleMinorGridLines:
                            tempAxis.MinorGrid.Enabled = !tempAxis.MinorGrid.Enabled;
                            break;
                        case ChartCommandType.ToggleReverseAxes:
                            tempAxis.Reverse = !tempAxis.Reverse;
                            break;
                        case ChartCommandType.ToggleInterlacedAxes:
                            tempAxis.Interlaced = !tempAxis.Interlaced;
                            break;
                        // Other kinds leave the axis unchanged but still return the base's
                        // successful result.
                        default:
                            break;
                    }
                }
                else
                {
                    // The failure message is built from a resource string formatted with the
                    // command's Text.
                    result = new CommandResult(false, ChartUI.GetResourceString(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒲᓗᓌᓘᓛᓛᓎᓌᓝᒬᓘᓗᓝᓎᓡᓝ"), new object[]{cmd.Text}));
                }
            }
			
            return result;
		}

		#endregion // Methods
	}
}
