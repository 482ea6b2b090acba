/*
 * Creates the definition object of each chart command type: the class that knows the command's
 * texts, sub-commands, state and execution. Group commands and their sub-commands share a class.
 */
using System;
using System.Collections.Generic;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// Builds definitions through GetCommand, which returns a new object on every call. Only
    /// TopLevelTypes is cached.
    /// </summary>
    internal static class CommandDefinitionRegistry
    {
        private static ChartCommandType[] topLevelTypes;

        internal static CommandBase CreateCommandMetadata(ChartCommandType type)
        {
            // Returns null for any type that GetCommand does not map.
            return GetCommand(type);
        }

        /// <summary>The definitions of every command type.</summary>
        internal static List<CommandBase> CreateCommandMetadata()
        {
            List<CommandBase> list = new List<CommandBase>();
            foreach (ChartCommandType type in Enum.GetValues(typeof(ChartCommandType)))
            {
                // Types that have no definition are skipped, so the list can be shorter than the
                // enum.
                CommandBase definition = GetCommand(type);
                if (definition != null)
                {
                    list.Add(definition);
                }
            }

            return list;
        }

        /// <summary>
        /// The command types a chart UI offers from the start: every type that is not the
        /// sub-command of a group (those come with their group), nor user defined, a separator or a spacer.
        /// </summary>
        public static ChartCommandType[] TopLevelTypes
        {
            get
            {
                // Built on the first read and then kept, so later reads return the same array
                // instance.
                if (topLevelTypes == null)
                {
                    List<CommandBase> all = CreateCommandMetadata();
                    HashSet<ChartCommandType> subTypes = new HashSet<ChartCommandType>();
                    // The first pass collects every type that any definition lists as a
                    // sub-command.
                    foreach (CommandBase definition in all)
                    {
                        foreach (ChartCommandType subType in definition.GetSubCommandTypes())
                        {
                            subTypes.Add(subType);
                        }
                    }

                    List<ChartCommandType> types = new List<ChartCommandType>();
                    foreach (CommandBase definition in all)
                    {
                        ChartCommandType type = definition.GetCommandType();
                        // The second pass keeps the remaining types, apart from UserDefined,
                        // Separator and Spacer.
                        if (!subTypes.Contains(type) && type != ChartCommandType.UserDefined &&
                            type != ChartCommandType.Separator && type != ChartCommandType.Spacer)
                        {
                            types.Add(type);
                        }
                    }

                    topLevelTypes = types.ToArray();
                }

                return topLevelTypes;
            }
        }

        internal static CommandBase GetCommand(ChartCommandType type)
        {
            switch (type)
            {
                case ChartCommandType.UserDefined: return new UserDefinedCommand();
                case ChartCommandType.Copy: return new CopyCommand();
                case ChartCommandType.Paste: return new PasteCommand();
                case ChartCommandType.Delete: return new DeleteCommand();
                // Group types and their members share one class, which is constructed with the
                // specific type.
                case ChartCommandType.LoadGroup:
                case ChartCommandType.LoadAppearance:
                case ChartCommandType.LoadAll:
                case ChartCommandType.ResetAppearance:
                    return new AppearanceCommand(type);
                case ChartCommandType.SaveGroup:
                case ChartCommandType.SaveImage:
                case ChartCommandType.SaveAppearance:
                case ChartCommandType.SaveAll:
                    return new SaveChartCommand(type);
                case ChartCommandType.PrintPreview: return new PrintPreviewCommand();
                case ChartCommandType.Print: return new PrintCommand();
                case ChartCommandType.Properties: return new ChartPropertiesCommand();
                case ChartCommandType.ToggleDataLabels: return new ToggleDataLabelsCommand();
                case ChartCommandType.ToggleLegend: return new ToggleLegendCommand();
                case ChartCommandType.Toggle3DGroup:
                case ChartCommandType.Toggle3D:
                case ChartCommandType.Toggle3DClustered:
                case ChartCommandType.Toggle3DRightAngle:
                    return new Toggle3DCommand(type);
                case ChartCommandType.Separator: return new SeparatorCommand();
                case ChartCommandType.Spacer: return new SpacerCommand();
                case ChartCommandType.SendToBack:
                case ChartCommandType.BringToFront:
                    return new ZOrderCommand(type);
                case ChartCommandType.ToggleMinorGridLines:
                case ChartCommandType.ToggleMajorGridLines:
                case ChartCommandType.ToggleReverseAxes:
                case ChartCommandType.ToggleInterlacedAxes:
                    return new ToggleAxisCommand(type);
                case ChartCommandType.ErrorBar: return new ErrorBarCommand();
            }

            // These ranges depend on the enum's declaration order. Any value that falls
            // numerically between the two bounds goes to that range's class, including members
            // added to the enum later between them.
            if (type >= ChartCommandType.Rotate3DGroup && type <= ChartCommandType.Modify3DPerspectiveDec)
            {
                return new Rotate3DCommand(type);
            }

            if (type >= ChartCommandType.SelectChartGroup && type <= ChartCommandType.SelectChartStackedRose)
            {
                return new SelectChartGroupCommand(type);
            }

            if (type >= ChartCommandType.SelectPaletteGroup && type <= ChartCommandType.SelectPaletteWaterLilies)
            {
                return new SelectPaletteGroupCommand(type);
            }

            if (type >= ChartCommandType.AddAnnotationGroup && type <= ChartCommandType.AddHorizontalLineAnnotation)
            {
                return new AddAnnotationGroupCommand(type);
            }

            // Forecasting lies outside the indicator range, so it is added to this case on its
            // own.
            if ((type >= ChartCommandType.FinancialIndicatorsGroup && type <= ChartCommandType.BollingerBands) || type == ChartCommandType.Forecasting)
            {
                return new ChartIndicatorCommand(type);
            }

            // Types that match no case or range return null, and CreateCommandMetadata drops
            // these.
            return null;
        }
    }
}
