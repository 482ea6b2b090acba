/*
 * Flips the on/off 3D switches of chart areas: 3D itself, clustered series and right-angle axes,
 * plus a group kind that acts like the plain 3D switch. The enable and toggle-state queries let a
 * UI grey out or check each entry, reading only the first chart area when there is no context and
 * the targeted areas otherwise. Execute flips the chosen flag on each targeted area, or on every
 * area when nothing is targeted, and then re-applies saved appearance when parameters is empty.
 */
using System;
using System.Collections;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// UI Command that toggles 3D rendering of the chart.
    /// </summary>
    internal class Toggle3DCommand : CommandBase
    {
        /// <summary>
        /// Constructs the command
        /// </summary>
        /// <param name="type">Type of the command</param>
        internal Toggle3DCommand(ChartCommandType type) : base(type)
        {
        }

        /// <summary>
        /// Gets types of sub-commands - overridden to return Members when appropriate.
        /// </summary>
        /// <returns>Dundas.Olap.WebUIControls.ChartCommandype[]</returns>
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            // Unlike GetCommandIType, this checks CommandKind directly rather than the kind
            // UpdateDisplayName returns.
            if (CommandKind == ChartCommandType.Toggle3DGroup)
            {
                return new ChartCommandType[] {
										ChartCommandType.Toggle3D , 			
										ChartCommandType.Toggle3DClustered , 	
										ChartCommandType.Toggle3DRightAngle 
									};
            }

            return base.GetSubCommandTypes();
        }

        /// <summary>
        /// Gets interface type - overridden to return Mixed for the group command.
        /// </summary>
        /// <returns>Command interface type</returns>
        protected internal override CommandInterfaceType GetCommandIType()
        {
            // Return Mixed only for group command
            ChartCommandType type = UpdateDisplayName();
            // Only the group is shown as Mixed, and the three leaf toggles keep the base interface
            // type.
            if (type == ChartCommandType.Toggle3DGroup)
                return CommandInterfaceType.Mixed;
            return base.GetCommandIType();
        }

        #region ICommand overrides
        /// <summary>
        /// Gets the enabled state - always true.
        /// </summary>
        /// <returns>Always true</returns>
        internal override bool IsSupportState()
        {
            // Support is fixed, so whether the entry is usable depends on GetEnableState.
            return true;
        }

        /// <summary>
        /// Gets the Enable state - true if the 3D setting can be changed
        /// </summary>
        /// <returns>True if the 3D setting can be changed</returns>
        internal override bool GetEnableState(Dundas.Olap.WebUIControls.Command cmd,
                                                        object context,
                                                        string parameters)
        {
            // This path runs only with no context and parameters exactly empty, and it reads only
            // the first chart area. The group is always enabled, Toggle3D needs at least one area
            // to exist, and the clustered and right-angle toggles also need that first area's
            // Enable3D.
            if(context == null && parameters == string.Empty)
            {
                Chart c = cmd.ChartUI.ChartInternal;
                switch(CommandKind)
                {
                    case ChartCommandType.Toggle3DGroup:
                        return true;
                    case ChartCommandType.Toggle3D:
                        return c.ChartAreas.Count > 0;
                    case ChartCommandType.Toggle3DClustered:
                        return c.ChartAreas.Count > 0 &&
                               ((ChartArea)(c.ChartAreas[0])).Area3DStyle.Enable3D;
                    case ChartCommandType.Toggle3DRightAngle:
                        return c.ChartAreas.Count > 0 &&
                               ((ChartArea)(c.ChartAreas[0])).Area3DStyle.Enable3D;
                    default:
                        return true;
                }
            }
            else
            {                
                ArrayList objects = CollectTargets(cmd,
                                                      context, 
                                                      parameters,
                                                      ContextElementType.ChartArea);
                Chart c = cmd.ChartUI.ChartInternal;
                // Unlike Execute, this has no fallback to all areas, so with no targets every leaf
                // kind is disabled. The clustered and right-angle toggles additionally need 3D on
                // in every target; for example, two targets with 3D on and off give false.
                bool enable = objects.Count > 0;
                switch(CommandKind)
                {
                    case ChartCommandType.Toggle3DGroup:
                        return true;
                    case ChartCommandType.Toggle3D:
                        return enable;
                    case ChartCommandType.Toggle3DClustered:
                        foreach(ChartHitContext contextMember in objects)
                        {
                            enable = enable &&
                                     contextMember.HitChartArea.Area3DStyle.Enable3D;
                        }
                        return enable;
                    case ChartCommandType.Toggle3DRightAngle:
                        foreach(ChartHitContext contextMember in objects)
                        {
                            enable = enable &&
                                     contextMember.HitChartArea.Area3DStyle.Enable3D;
                        }
                        return enable;
                    default:
                        return objects.Count > 0;
                }
            }
        }

        /// <summary>
        /// Gets the toggle state (checked/unchecked) of the 3D setting.
        /// </summary>
        /// <returns>True if the 3D setting is on</returns>
        internal override bool GetToggleState(Dundas.Olap.WebUIControls.Command cmd,
                                                        object context,
                                                        string parameters)
        {
            // Without a context, the checked state comes from the first area's matching flag. The
            // group entry is never checked, and a chart with no areas shows unchecked.
            if(context == null && parameters == string.Empty)
            {
                Chart c = cmd.ChartUI.ChartInternal;
                switch(CommandKind)
                {
                    case ChartCommandType.Toggle3DGroup:
                        return false;
                    case ChartCommandType.Toggle3D:
                        return (c.ChartAreas.Count > 0) &&
                               ((ChartArea)(c.ChartAreas[0])).Area3DStyle.Enable3D ;
                    case ChartCommandType.Toggle3DClustered:
                        return (c.ChartAreas.Count > 0) &&
                               ((ChartArea)(c.ChartAreas[0])).Area3DStyle.Clustered ;
                    case ChartCommandType.Toggle3DRightAngle:
                        return (c.ChartAreas.Count > 0) &&
                               ((ChartArea)(c.ChartAreas[0])).Area3DStyle.RightAngleAxes ;
                    default:
                        return true;
                }
            }
            else
            {
                // Targets come only from CollectTargets, with no fallback to all areas.
                ArrayList objects = CollectTargets(cmd,
                                                      context, 
                                                      parameters,
                                                      ContextElementType.ChartArea);
                Chart c = cmd.ChartUI.ChartInternal;
                // Because this starts true, an empty target list reports checked. Otherwise an
                // entry is checked only when every target has the flag on; for example, one
                // clustered area and one non-clustered area give unchecked.
                bool enable = true;
                switch(CommandKind)
                {
                    case ChartCommandType.Toggle3DGroup:
                        return false;
                    case ChartCommandType.Toggle3D:
                        foreach(ChartHitContext contextMember in objects)
                        {
                            enable = enable &&
                                     contextMember.HitChartArea.Area3DStyle.Enable3D;
                        }
                        return enable;
                    case ChartCommandType.Toggle3DClustered:
                        foreach(ChartHitContext contextMember in objects)
                        {
                            enable = enable &&
                                     contextMember.HitChartArea.Area3DStyle.Clustered;
                        }
                        return enable;
                    case ChartCommandType.Toggle3DRightAngle:
                        foreach (ChartHitContext contextMember in objects)
                        {
                            enable = enable &&
                                     contextMember.HitChartArea.Area3DStyle.RightAngleAxes;
                        }
                        return enable;
                    default:
                        return enable;
                }
            }
        }

        /// <summary>
        /// Executes the command - toggles the 3D.
        /// </summary>
        internal override CommandResult Execute(Dundas.Olap.WebUIControls.Command cmd,
                                                    object selectedObject,
                                                    string parameters)
        {
            ArrayList objects = CollectTargets(cmd,
                                                  selectedObject,
                                                  parameters,
                                                  ContextElementType.ChartArea);

            // When nothing is targeted, the command acts on every chart area.
            if (objects.Count == 0)
            {
                objects = GetChartElements(cmd, 
                                          ContextElementType.ChartArea, 
                                          false);
            }

            foreach (ChartHitContext contextMember in objects)
            {
                ChartArea ca = contextMember.HitChartArea;
                // Hit contexts without a chart area are skipped.
                if (ca != null)
                {
                    // Each area's flag is inverted on its own, so areas that differ stay
                    // different; for example, one area with 3D on and one with 3D off swap states.
                    // The group kind acts like Toggle3D.
                    switch (CommandKind)
                    {
                        case ChartCommandType.Toggle3DGroup:
                        case ChartCommandType.Toggle3D:
                            ca.Area3DStyle.Enable3D = !ca.Area3DStyle.Enable3D;
                            break;
                        case ChartCommandType.Toggle3DClustered:
                            ca.Area3DStyle.Clustered = !ca.Area3DStyle.Clustered;
                            break;
                        case ChartCommandType.Toggle3DRightAngle:
                            ca.Area3DStyle.RightAngleAxes = !ca.Area3DStyle.RightAngleAxes;
                            break;
                    }
                }
            }

            // ChartAppearance2.ApplySavedAppearance runs on the chart only when parameters is
            // exactly the empty string, and null does not qualify. It runs after all the flags
            // have been flipped.
            if(string.Empty == parameters)
                ChartAppearance2.ApplySavedAppearance(cmd.ChartUI.ChartInternal);

            return new CommandResult();
        }

        #endregion

    } // class Toggle3DCommand
} // namespace ChartCommands
