/*
 * Changes the 3D view of chart areas, either by rotating their X and Y angles or by stepping their
 * perspective, point depth or point gap up or down. Group kinds report a Mixed interface and list
 * their direction or Dec/Inc sub-commands, while every kind does real work in Execute. Execute
 * gathers the target areas, reads an optional size step and direction from the parameters, and
 * passes the list to one of four private methods chosen by CommandKind. Those methods write new
 * values straight into each area's Area3DStyle and return a default CommandResult.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// UI Command that rotates and/or modifies 3D chart.
    /// </summary>
    internal class Rotate3DCommand : CommandBase
    {
        /// <summary>
        /// Step direction. Rotate3D maps Left/Right to the Y angle and Up/Down to the X angle.
        /// ModifyValue treats Left and Up as an increase and Right and Down as a decrease.
        /// </summary>
        protected internal enum Directions : int
        {
            Left = (int)0,
            Right = (int)1,
            Up = (int)2,
            Down = (int)3
        }

        /// <summary>
        /// Constructs the command
        /// </summary>
        /// <param name="type">Type of the command</param>
        internal Rotate3DCommand(ChartCommandType type) : base(type)
        {
        }

        /// <summary>
        /// Gets interface type - overridden to return Mixed when appropriate.
        /// </summary>
        /// <returns>Command interface type</returns>
        protected internal override CommandInterfaceType GetCommandIType()
        {
            // The kind is taken from what UpdateDisplayName returns, not from CommandKind
            // directly. Each of the four group kinds is reported as Mixed, and any other kind
            // falls through to the base type.
            ChartCommandType type = UpdateDisplayName();
            switch(type)
            {
                case ChartCommandType.Rotate3DGroup:
                case ChartCommandType.Modify3DPerspectiveGroup:
                case ChartCommandType.Modify3DPointDepthGroup:
                case ChartCommandType.Modify3DPointGapGroup:
                    return CommandInterfaceType.Mixed;
            }
            return base.GetCommandIType();
        }

        /// <summary>
        /// Gets types of sub-commands - overridden to return Members when appropriate.
        /// </summary>
        /// <returns>Dundas.Olap.WebUIControls.ChartCommandype[]</returns>
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            ChartCommandType type = UpdateDisplayName();
            switch (type)
            {
                case ChartCommandType.Rotate3DGroup:
                    // The rotation group offers all four directions. The three modify groups below
                    // each offer a Dec/Inc pair, and Execute maps each Dec to Down and each Inc to
                    // Up.
                    return new ChartCommandType[] {
										ChartCommandType.RotateLeft , 			
										ChartCommandType.RotateRight , 	
										ChartCommandType.RotateUp , 	
										ChartCommandType.RotateDown 
									};
                case ChartCommandType.Modify3DPerspectiveGroup:
                    return new ChartCommandType[] {
										ChartCommandType.Modify3DPerspectiveDec , 			
										ChartCommandType.Modify3DPerspectiveInc
                                    };
                case ChartCommandType.Modify3DPointDepthGroup:
                    return new ChartCommandType[] {
										ChartCommandType.Modify3DPointDepthDec , 			
										ChartCommandType.Modify3DPointDepthInc
                                    };
                case ChartCommandType.Modify3DPointGapGroup:
                    return new ChartCommandType[] {
										ChartCommandType.Modify3DPointGapDec , 			
										ChartCommandType.Modify3DPointGapInc
                                    };
            }

            // Leaf kinds get whatever the base class returns.
            return base.GetSubCommandTypes();
        }

        #region ICommand overrides

        /// <summary>
        /// Gets the enabled state - always true.
        /// </summary>
        /// <returns>Always true</returns>
        internal override bool IsSupportState()
        {
            return true;
        }

        /// <summary>
        /// Gets the Enable state - true if 3D is enabled
        /// </summary>
        /// <returns>True if 3D is enabled for the chart areas</returns>
        internal override bool GetEnableState(Dundas.Olap.WebUIControls.Command cmd,
                                                        object context,
                                                        string parameters)
        {
            // This branch runs only with no context object and parameters exactly equal to the
            // empty string; null parameters take the else branch. Only the first chart area is
            // checked: the command is enabled when that area has 3D on, and disabled when the
            // chart has no areas.
            if(context == null && parameters == string.Empty)
            {
                Chart c = cmd.ChartUI.ChartInternal;
                return (c.ChartAreas.Count > 0 &&
                        ((ChartArea)(c.ChartAreas[0])).Area3DStyle.Enable3D);
            }
            else
            {
                ArrayList objects = CollectTargets(cmd,
                                                      context,
                                                      parameters,
                                                      ContextElementType.ChartArea);
                Chart c = cmd.ChartUI.ChartInternal;
                if (objects.Count == 0)
                {
                    // With no explicit target, this falls back to every chart area, as Execute
                    // does, so the enabled state reflects the areas the command would change.
                    objects = GetChartElements(cmd, 
                                              ContextElementType.ChartArea, 
                                              false);
                }

                // The command is enabled only if there is at least one area and every one of them
                // has 3D on. For example, two areas with Enable3D true and false give false.
                bool enable = objects.Count > 0;
                foreach(ChartHitContext contextMember in objects)
                {
                    enable = enable &&
                             contextMember.HitChartArea.Area3DStyle.Enable3D;
                }
                return enable;
            }
        }

        /// <summary>
        /// Executes the command - executes the specific 3D command: rotate, change perspective, etc.
        /// </summary>
        internal override CommandResult Execute(Dundas.Olap.WebUIControls.Command cmd,
                                                object selectedObject,
                                                string parameters)
        {
            // Without a ChartUI there is no chart to change, so a failed result carrying a message
            // is returned.
            if(cmd.ChartUI == null)
            {
                return new CommandResult(false, SR.ExceptionUiCommandChartUINotSpecified);
            }

            // Build list of chart areas from context objects
            Chart c = cmd.ChartUI.ChartInternal;
            // This list collects distinct ChartArea objects. Several hit contexts can point at the
            // same area, and without the Contains check that area would be rotated or stepped more
            // than once.
            ArrayList chartAreasList = new ArrayList();
            ArrayList contextObjects = CollectTargets(cmd, 
                                                  selectedObject, 
                                                  parameters, 
                                                  ContextElementType.ChartArea);
            // When the selection and parameters name no chart area, the command applies to every
            // area of the chart.
            if (contextObjects.Count == 0)
            {
                contextObjects = GetChartElements(cmd, 
                                                 ContextElementType.ChartArea, 
                                                 false);
            }
            foreach(ChartHitContext co in contextObjects)
            {
                // Contexts that hit no chart area are skipped.
                if(co.HitChartArea != null)
                {
                    if(!chartAreasList.Contains(co.HitChartArea))
                        chartAreasList.Add(co.HitChartArea);
                }
            }

            // Parse parameters
            StringDictionary parametersDictionary = CommandBase.ParseParameters(parameters);
            // The same number serves as the rotation angle and as the step for perspective, point
            // depth and point gap. A negative size reverses the step.
            int rotationAngle = 5; // Default rotation angle
            if(parametersDictionary.ContainsKey("size"))
            {
                // Validate rotation angle value
                try
                {
                    // A size value that fails to parse, whether it is text or too large for an
                    // int, is swallowed and the default of 5 is kept.
                    rotationAngle = Int32.Parse(parametersDictionary["size"]);
                }
                catch
                {}
            }
            // Right is the fallback because the switch has no case for group kinds. A group kind
            // with no direction parameter therefore rotates right, or decreases its value through
            // ModifyValue.
            Directions direction = Directions.Right;
            switch(CommandKind)
            {
                case ChartCommandType.RotateDown:
                case ChartCommandType.Modify3DPointGapDec:
                case ChartCommandType.Modify3DPointDepthDec:
                case ChartCommandType.Modify3DPerspectiveDec:
                    direction = Directions.Down;
                    break;
                case ChartCommandType.RotateUp:
                case ChartCommandType.Modify3DPointGapInc:
                case ChartCommandType.Modify3DPointDepthInc:
                case ChartCommandType.Modify3DPerspectiveInc:
                    direction = Directions.Up;
                    break;
                case ChartCommandType.RotateLeft:
                    direction = Directions.Left;
                    break;
                case ChartCommandType.RotateRight:
                    direction = Directions.Right;
                    break;
            }
            // An explicit direction parameter overrides the direction implied by the kind; for
            // example, RotateUp with direction=left rotates left. After upper-casing and trimming,
            // only the first letter counts, so 'Down', 'd' and 'Dx' all mean Down. Any other
            // letter, or an empty value, keeps the earlier direction.
            if (parametersDictionary.ContainsKey("direction"))
            {
                // The first letter of the parameter selects the direction
                string directionText = parametersDictionary["direction"].ToUpper().Trim();
                if (directionText.Length > 0)
                {
                    switch (directionText[0])
                    {
                        case 'L':
                            direction = Directions.Left;
                            break;
                        case 'R':
                            direction = Directions.Right;
                            break;
                        case 'U':
                            direction = Directions.Up;
                            break;
                        case 'D':
                            direction = Directions.Down;
                            break;
                    }
                }
            }

            // Execute command
            switch (CommandKind)
            {
                // Group kinds perform the same action as their leaves, using the direction worked
                // out above.
                case ChartCommandType.Rotate3DGroup:
                case ChartCommandType.RotateLeft:
                case ChartCommandType.RotateRight:
                case ChartCommandType.RotateUp:
                case ChartCommandType.RotateDown:
                    return Rotate3D(chartAreasList,
                                    direction,
                                    rotationAngle);
                case ChartCommandType.Modify3DPerspectiveGroup:    
                case ChartCommandType.Modify3DPerspectiveInc:
                case ChartCommandType.Modify3DPerspectiveDec:
                    return Modify3DPerspective(chartAreasList,
                                               direction,
                                               rotationAngle);
                case ChartCommandType.Modify3DPointDepthGroup:    
                case ChartCommandType.Modify3DPointDepthInc:
                case ChartCommandType.Modify3DPointDepthDec:
                    return Modify3DPointDepth(chartAreasList,
                                               direction,
                                               rotationAngle);
                case ChartCommandType.Modify3DPointGapGroup:    
                case ChartCommandType.Modify3DPointGapInc:
                case ChartCommandType.Modify3DPointGapDec:
                    return Modify3DPointGap(chartAreasList,
                                               direction,
                                               rotationAngle);

            }
            // This is reached only for kinds this class does not handle, and nothing is changed.
            return new CommandResult();
        }

        #endregion

        #region Private member

       /// <summary>
        /// Rotate the given areas by the given direction and angle
        /// </summary>
        /// <param name="chartAreasList">List of chart areas to rotate</param>
        /// <param name="direction">Rotation direction</param>
        /// <param name="rotationAngle">Rotation angle</param>
        /// <returns>Command result</returns>
        private CommandResult Rotate3D(ArrayList chartAreasList,
                                       Directions direction,
                                       int rotationAngle )
        {
            // Each area is updated from its own current angles, so areas that start at different
            // angles stay apart by the same amount.
            foreach (ChartArea chartArea in chartAreasList)
            {
                // Get current area angle values
                int xAngle = chartArea.Area3DStyle.XAngle;
                int yAngle = chartArea.Area3DStyle.YAngle;

                // Calculate new angle values
                switch (direction)
                {
                    case Directions.Left:
                        yAngle += rotationAngle;
                        break;
                    case Directions.Right:
                        yAngle -= rotationAngle;
                        break;
                    case Directions.Up:
                        xAngle += rotationAngle;
                        break;
                    case Directions.Down:
                        xAngle -= rotationAngle;
                        break;
                }

                // Normalize values
                if (yAngle < -180 || yAngle > 180)
                {
                    // A YAngle outside [-180, 180] is set to -180 when moving Left and to 180
                    // otherwise. For example, 178 moved Left by 5 gives 183, which is stored as
                    // -180; -178 moved Right by 5 gives -183, which is stored as 180.
                    yAngle = (direction == Directions.Left) ? -180 : 180;
                }
                if (xAngle < -90 || xAngle > 90)
                {
                    // XAngle is clamped to [-90, 90]. For example, 88 moved Up by 5 gives 93,
                    // which is stored as 90, and -88 moved Down by 5 is stored as -90.
                    xAngle = (xAngle > 90) ? 90 : -90;
                }

                // Update the angles
                chartArea.Area3DStyle.XAngle = xAngle;
                // Both angles are written back even when only one of them changed.
                chartArea.Area3DStyle.YAngle = yAngle;
            }

            return new CommandResult();
        }

        /// <summary>
        /// Increases or decreases a value according to the direction
        /// </summary>
        /// <param name="value">Current value</param>
        /// <param name="direction">Modification direction</param>
        /// <param name="modify">Amount of the change</param>
        /// <returns>New value</returns>
        private int ModifyValue(int value, 
                                Directions direction,
                                int modify)
        {
            // Left and Up add the step, and Right and Down subtract it. For example, 30 moved Down
            // by 5 gives 25.
            int newValue = value;
            switch (direction)
            {
                case Directions.Left:
                    newValue += modify;
                    break;
                case Directions.Right:
                    newValue -= modify;
                    break;
                case Directions.Up:
                    newValue += modify;
                    break;
                case Directions.Down:
                    newValue -= modify;
                    break;
            }
            return newValue;
        }

        /// <summary>
        /// Change perspective value
        /// </summary>
        /// <param name="chartAreasList">List of chart areas to process</param>
        /// <param name="direction">Modification direction</param>
        /// <param name="perspectiveValue">Perspective percentage</param>
        /// <returns>Command result</returns>
        private CommandResult Modify3DPerspective(ArrayList chartAreasList,
                                            Directions direction,
                                            int perspectiveValue)
        {
            foreach (ChartArea chartArea in chartAreasList)
            {
                int newPerspectiveValue = ModifyValue(chartArea.Area3DStyle.Perspective,
                                                      direction,
                                                      perspectiveValue);

                // Perspective is kept within 0..100. A step that would leave that range ends the
                // whole loop: this area and any later ones stay as they were, earlier areas keep
                // their change, and a default result is returned. For example, perspective 98
                // increased by 5 gives 103, so nothing is written.
                if (newPerspectiveValue < 0 || newPerspectiveValue > 100)
                {
                    return new CommandResult();
                }

                // This is written only after the range check passes.
                chartArea.Area3DStyle.Perspective = newPerspectiveValue;
            }

            return new CommandResult();
        }

        /// <summary>
        /// Change point gap value
        /// </summary>
        /// <param name="chartAreasList">List of chart areas to process</param>
        /// <param name="direction">Modification direction</param>
        /// <param name="perspectiveValue">Amount of the change</param>
        /// <returns>Command result</returns>
        private CommandResult Modify3DPointGap(ArrayList chartAreasList,
                                            Directions direction,
                                            int perspectiveValue)
        {
            foreach (ChartArea chartArea in chartAreasList)
            {
                int newPerspectiveValue = ModifyValue(chartArea.Area3DStyle.PointGapDepth,
                                                      direction,
                                                      perspectiveValue);

                // Point gap depth must stay within 0..1000. Going out of range stops the loop in
                // the same way as for perspective; for example, 998 increased by 5 stops it.
                if (newPerspectiveValue < 0 || newPerspectiveValue > 1000)
                {
                    return new CommandResult();
                }

                chartArea.Area3DStyle.PointGapDepth = newPerspectiveValue;
            }

            return new CommandResult();
        }

        /// <summary>
        /// Change point depth value
        /// </summary>
        /// <param name="chartAreasList">List of chart areas to process</param>
        /// <param name="direction">Modification direction</param>
        /// <param name="perspectiveValue">Amount of the change</param>
        /// <returns>Command result</returns>
        private CommandResult Modify3DPointDepth(ArrayList chartAreasList,
                                                 Directions direction,
                                                 int perspectiveValue)
        {
            foreach (ChartArea chartArea in chartAreasList)
            {
                int newPerspectiveValue = ModifyValue(chartArea.Area3DStyle.PointDepth,
                                                      direction,
                                                      perspectiveValue);

                // The same 0..1000 rule applies to point depth, with the same early stop.
                if (newPerspectiveValue < 0 || newPerspectiveValue > 1000)
                {
                    return new CommandResult();
                }

                chartArea.Area3DStyle.PointDepth = newPerspectiveValue;
            }

            return new CommandResult();
        }


        #endregion

    } // class Rotate3DCommand
} // namespace ChartCommands
