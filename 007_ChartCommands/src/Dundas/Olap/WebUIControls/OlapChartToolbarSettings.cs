/*
 * Builds and caches the toolbar buttons shown with an OLAP chart. Each button is made from one of
 * the chart's UI commands, and clicking it runs that command again. GetEmbededCommands assembles a
 * fixed, ordered list from the lazily created command properties, and each property calls
 * CreateToolbarCommand. That method finds the chart command, picks its image, text and
 * description, copies its settings and adds enabled subcommands as child entries. Every button and
 * child entry routes clicks to OnCommandExecute, which rebinds the chart, executes the command,
 * copies any toggle change back to the button and invalidates the toolbar and chart.
 */
namespace Dundas.Olap.WebUIControls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Drawing.Design;
    using System.Drawing;
    using System.Security;
    using System.Security.Permissions;
    using System.Web.Security;
    using System.Security.Principal;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Compilation;
    using System.Web.UI;
    using System.Web.SessionState;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using Dundas.Olap;
    using Dundas.Olap.WebUIControls;
    using System.Xml.Serialization;
    using System.Web.UI.Design;
    using System.Windows.Forms;
    using System.Web.UI.Design.WebControls;

    using Dundas.Olap.Manager;

    

    /// <summary>
    /// Represents the settings for the Olap toolbar used on the OlapChart control.
    /// </summary>
    public class OlapChartToolbarSettings : OlapToolbarSettings {

        /// <summary>
        /// Initializes a new instance of the <see cref="OlapChartToolbarSettings"/> class for the specified parent OlapChart.
        /// </summary>
        public OlapChartToolbarSettings(OlapChart parent) : base(parent) {
            // Kept as a typed OlapChart apart from the base owner, because GetChart,
            // CreateToolbarCommand, OnCommandExecute and ToggleLegend all read the chart through
            // this field.
            this.chart = parent;
            // Matches the DefaultValue attribute on SeparatorPlacement, so a freshly built
            // instance reports the default and the designer has nothing to persist for it.
            this.SeparatorPlacement = Dundas.Olap.Manager.ToolbarSeparatorPlacement.OnBothSides;
        }

        /// <summary>
        /// Returns the embeded commands associated with Olap charts.
        /// </summary>
        protected override IList<ICommand> GetEmbededCommands() {
            // The list is built once and cached. It holds the same instances the properties below
            // cache, so later changes to those buttons show up in this list too.
            if (this.embeddedCommands == null) {
                // The collection is owned by the same base.Owner that each button gets as its
                // Parent.
                OlapToolbarCommandCollection commands = new OlapToolbarCommandCollection(base.Owner);
                commands.Add(SaveImage);
                commands.Add(Copy);
                commands.Add(Print);
                commands.Add(PrintPreview);
                // Separator names are made unique by their order argument: 0 here and 1 below give
                // two distinct names. The dividers split the output commands (save, copy, print,
                // preview), the chart editing commands and the palette picker.
                commands.Add(this.CreateSeparator(0));
                commands.Add(SelectChartType);
                commands.Add(ToggleLegend);
                commands.Add(Properties);
                commands.Add(this.CreateSeparator(1));
                commands.Add(SelectPalette);
                this.embeddedCommands = commands.ToGenericList();
            }
            return this.embeddedCommands;
        }

        /// <summary>
        /// Gets the default order for toolbars added this toolbar.
        /// </summary>
        protected override int GetDefaultOrderBase() {
            return 100;
        }

        /// <summary>
        /// Returns the command string from the given chart command type.
        /// </summary>
        internal string FormatCommandType(ChartCommandType commandType) {
            // The "G" format yields the enum member name, so ChartCommandType.Print becomes
            // "Print". A value with no named member comes back as its number in text.
            return Enum.Format(typeof(ChartCommandType), commandType, "G");
        }

        /// <summary>
        /// Returns the image URL for the given command.
        /// </summary>
        private string GetImageUrl(Command command) {
            // Eight command types get a fixed image from named resources. The checks run in order
            // and the first type that matches returns.
            if (command.CommandType == ChartCommandType.SelectPaletteGroup) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_PaletteGroupCommandName");
            }
            else if (command.CommandType == ChartCommandType.SelectChartGroup) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_ChartGroupCommandName");
            }
            else if (command.CommandType == ChartCommandType.Properties) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_PropertiesCommandName");
            }
            else if (command.CommandType == ChartCommandType.SaveImage) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_SaveImageCommandName");
            }
            else if (command.CommandType == ChartCommandType.ToggleLegend) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_ToggleLegendCommandName");
            }
            else if (command.CommandType == ChartCommandType.Print) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_PrintCommandName");
            }
            else if (command.CommandType == ChartCommandType.PrintPreview) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_PrintPreviewCommandName");
            }
            else if (command.CommandType == ChartCommandType.Copy) {
                return DundasGetResPage.ResolveImageUrl("DundasChart_UI_CopyCommandName");
            }
            // Any other type falls back to the HTTP handler's image URL for the command, which is
            // also the image source for child entries.
            return ChartHttpHandler.GetCommandImageUrl(command);
        }

        /// <summary>
        /// Only Print and PrintPreview replace the text with fixed literals; every other type keeps
        /// the chart command's own Text.
        /// </summary>
        private string GetCommandText(Command command) {
            switch (command.CommandType) {
                case ChartCommandType.Print:
                    return @"{pclipart:{not-supported:{embedded:{html:{b:{471,699,588,557,375,408}}}},print:{embedded:{html:{b:{21,6,8,36,46,16}}}}}}";
                case ChartCommandType.PrintPreview:
                    return @"{pclipart:{not-supported:{embedded:{html:{b:{599,129,279,475,315,538,607,402,390,32,6,8,36,46,16}}}},print_preview:{embedded:{html:{b:{471,699,588,557,375,408,491,557,506,573,600,479,333,21,6,8,36,46,16}}}}}}";
                default:
                    return command.Text;
            }
        }

        /// <summary>
        /// Uses the same two literals as GetCommandText for Print and PrintPreview; every other
        /// type falls back to the command's Description.
        /// </summary>
        private string GetCommandDescription(Command command) {
            switch (command.CommandType) {
                case ChartCommandType.Print:
                    return @"{pclipart:{not-supported:{embedded:{html:{b:{471,699,588,557,375,408}}}},print:{embedded:{html:{b:{21,6,8,36,46,16}}}}}}";
                case ChartCommandType.PrintPreview:
                    return @"{pclipart:{not-supported:{embedded:{html:{b:{599,129,279,475,315,538,607,402,390,32,6,8,36,46,16}}}},print_preview:{embedded:{html:{b:{471,699,588,557,375,408,491,557,506,573,600,479,333,21,6,8,36,46,16}}}}}}";
                default:
                    return command.Description;
            }
        }

        /// <summary>
        /// Returns an OlapToolbarCommand for the given ChartCommandType.
        /// </summary>
        internal OlapToolbarCommand CreateToolbarCommand(ChartCommandType commandType) {
            // Returns null when the chart's UI has no command of this type. The property caches
            // then stay null, so the lookup is tried again on their next get.
            Command command = this.GetChart().UI.Commands.FindCommand(commandType);
            if (command == null) {
                return null;
            }
            // The toolbar command takes the chart command's Name. OnCommandExecute passes that
            // name to FindCommand to get back the chart command, so the two names must stay equal.
            OlapToolbarCommand toolbarCommand = new OlapToolbarCommand(command.Name, this.GetImageUrl(command), this.GetCommandText(command), this.GetCommandDescription(command));
            toolbarCommand.Parent = base.Owner;
            // Only the Table popup style is carried over; any other style leaves the toolbar
            // command's own default.
            if (command.PopupStyle == CommandPopupStyle.Table) {
                toolbarCommand.PopupStyle = ToolbarMenuStyle.Table;
            }
            // Commands whose definition is a PostbackCommand are marked as needing a postback; all
            // other commands leave RequiresPostback untouched.
            if (command.GetCommandDefinition() is ChartCommands.PostbackCommand) {
                toolbarCommand.RequiresPostback = true;
            }
            toolbarCommand.Parameters = command.Parameters;
            // Applies only when Properties has exactly an empty string as parameters (null does
            // not match). The default then passes seven named tabs for the properties dialog.
            if (command.CommandType == ChartCommandType.Properties && toolbarCommand.Parameters == string.Empty) {
                toolbarCommand.Parameters = "{tabs:[\"ChartTypeTab\",\"DataDefinitionTab\",\"DataPointsTab\",\"DataLabelsTab\",\"SmartLabelsTab\",\"FormatTab\",\"MiscTab\"]}";
            }
            // Wired once per created button; because the properties cache their button, repeated
            // gets do not add more handlers.
            toolbarCommand.Execute += new OlapToolbarCommand.ExecuteEventHandler(this.OnCommandExecute);
            if (command.SubCommands.Count > 0) {
                foreach (Command subCommand in command.SubCommands) {
                    // For the chart-type group only, the name is stripped of
                    // "EditCommandChartType" and looked up in a comma-delimited exclusion list.
                    // Wrapping the name in commas blocks partial matches: "AxisX" matches
                    // ",AxisX," and is skipped, but "Axis" matches neither entry and is kept.
                    if (command.CommandType == ChartCommandType.SelectChartGroup) {
                        string subCommandName = subCommand.Name.Replace("EditCommandChartType", "");
                        if (",SeriesSymbol,MiscElements,SmartLabelStyle,SmartPalette,IsValueShownAsPercentage,ChartType,AxisX,AxisY,OutsidePlotAreaEmptyLabelStyle,PaletteBorderSkinStyle,PaletteColor,PaletteShadowColor,FilterEmptyLabel,EmptyLabelStyle,ScaleType,LabelStyle,Enable,ShadowOffset,IsTextOrientationAuto,LegendStyle,AxisEnabled,AxisType,Interval,IntervalOffset,ArrowStyle,HeaderSeparator,ColorByPoint,ShapeOrigin,ShapeType,MarkerStyle,DrawStyle,ScrollArrowColor,ScrollArrowsVisible,ScrollBarColor,ScrollBarLineColor,ScrollBarSize,ScrollBarVisible,ScrollBarButtonColor,LineStyle,LineDashStyle,BorderStyle,ShowInColumn,".Contains("," + subCommandName + ",")) {
                            continue;
                        }
                    }
                    // If IsEnabled or Visible throws, enabled stays false and only that subcommand
                    // is left out, while the toolbar is still built.
                    bool enabled = false;
                    try {
                        enabled = subCommand.IsEnabled() && subCommand.Visible;
                    }
                    catch {
                    }
                    if (enabled) {
                        // Child entries use the handler image and their own Text and Description.
                        // Unlike the parent, they get no Print text overrides, popup style,
                        // postback flag or parameters.
                        OlapToolbarCommand cmd = new OlapToolbarCommand(subCommand.Name, ChartHttpHandler.GetCommandImageUrl(subCommand), subCommand.Text, subCommand.Description);
                        // Uses the same handler, so a click on a child finds its chart command
                        // through subCommand.Name.
                        cmd.Execute += new OlapToolbarCommand.ExecuteEventHandler(this.OnCommandExecute);
                        toolbarCommand.Commands.Add(cmd);
                    }
                }
            }
            return toolbarCommand;
        }

        private void OnCommandExecute(object sender, OlapToolbarCommand.CommandExecuteEventArgs e) {
            // The name comes from the button that raised the event, which CreateToolbarCommand set
            // to the chart command's Name.
            Command command = this.GetChart().UI.Commands.FindCommand(e.CommandName);
            // the command works on the chart's series and areas (the properties dialog lists its pages from them)
            this.GetChart().BindData(false);
            // The toggle state is read before Execute so a change can be detected afterwards. For
            // example, a command toggled true that turns false sets the button's Toggled to false
            // and invalidates the toolbar so it redraws.
            bool isToggled = command.IsToggled();
            // Parameters come from the clicked toolbar command, meaning those copied in
            // CreateToolbarCommand or the default tab list for Properties.
            command.Execute(null, e.Command.Parameters);
            if (isToggled != command.IsToggled()) {
                e.Command.Toggled = command.IsToggled();
                base.Invalidate();
            }
            // The chart is invalidated after every executed command, whether or not the toggle
            // state changed.
            this.GetChart().Invalidate();
        }

        private OlapToolbarCommand CreateSeparator(int order) {
            // A separator is a plain toolbar command with "---" as text and an empty image and
            // description. No Execute handler is attached to it.
            return new OlapToolbarCommand(Constants.SEPARATOR_COMMAND + order.ToString(), string.Empty, "---", string.Empty);
        }

        internal OlapChart GetChart() {
            return this.chart;
        }

        [DefaultValue(ToolbarSeparatorPlacement.OnBothSides)]
        public override ToolbarSeparatorPlacement SeparatorPlacement {
            get {
                return base.SeparatorPlacement;
            }
            set {
                base.SeparatorPlacement = value;
            }
        }

        /// <summary>
        /// Gets the Save Image command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the Save Image command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand SaveImage {
            get {
                // Created on first get and then cached. If the chart lacks the command, the field
                // stays null and creation is tried again on the next get.
                if (this.saveImageCommand == null) {
                    this.saveImageCommand = this.CreateToolbarCommand(ChartCommandType.SaveImage);
                }

                return this.saveImageCommand;
            }
        }

        /// <summary>
        /// Gets the Copy command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the Copy command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand Copy {
            get {
                if (this.copyCommand == null) {
                    this.copyCommand = this.CreateToolbarCommand(ChartCommandType.Copy);
                }

                return this.copyCommand;
            }
        }

        /// <summary>
        /// Gets the Print command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the Print command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand Print {
            get {
                if (this.printCommand == null) {
                    this.printCommand = this.CreateToolbarCommand(ChartCommandType.Print);
                }

                return this.printCommand;
            }
        }

        /// <summary>
        /// Gets the Print Preview command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the Print Preview command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand PrintPreview {
            get {
                if (this.printPreviewCommand == null) {
                    this.printPreviewCommand = this.CreateToolbarCommand(ChartCommandType.PrintPreview);
                }

                return this.printPreviewCommand;
            }
        }

        /// <summary>
        /// Gets the select chart type command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the Copy command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand SelectChartType {
            get {
                if (this.selectChartTypeCommand == null) {
                    // Built from SelectChartGroup, so its subcommands pass through the exclusion
                    // list in CreateToolbarCommand.
                    this.selectChartTypeCommand = this.CreateToolbarCommand(ChartCommandType.SelectChartGroup);
                }

                return this.selectChartTypeCommand;
            }
        }

        /// <summary>
        /// Gets the toggle legend command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the toggle legend command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand ToggleLegend {
            get {
                if (this.toggleLegendCommand == null) {
                    this.toggleLegendCommand = this.CreateToolbarCommand(ChartCommandType.ToggleLegend);
                }
                // Unlike the other properties, this one copies the chart command's toggle state
                // onto the button on every get. The button therefore stays in step even when the
                // legend state was changed elsewhere.
                if (this.GetChart() != null) {
                    Command command = this.GetChart().UI.Commands.FindCommand(ChartCommandType.ToggleLegend);
                    if (command != null) {
                        this.toggleLegendCommand.Toggled = command.IsToggled();
                    }
                }
                return this.toggleLegendCommand;
            }
        }

        /// <summary>
        /// Gets the properties command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the properties command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand Properties {
            get {
                if (this.propertiesCommand == null) {
                    // This command receives the default tab list when the chart command has empty
                    // parameters.
                    this.propertiesCommand = this.CreateToolbarCommand(ChartCommandType.Properties);
                }

                return this.propertiesCommand;
            }
        }

        /// <summary>
        /// Gets the select palette command used in the OLAP Toolbar.
        /// </summary>
        [Category("Olap Toolbar")]
        [Description("Gets the select palette command used in the OLAP Toolbar.")]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public OlapToolbarCommand SelectPalette {
            get {
                if (this.selectPaletteCommand == null) {
                    // Built from SelectPaletteGroup, which GetImageUrl maps to the palette group
                    // image resource.
                    this.selectPaletteCommand = this.CreateToolbarCommand(ChartCommandType.SelectPaletteGroup);
                }

                return this.selectPaletteCommand;
            }
        }

        /// <summary>
        /// Holds the result of GetEmbededCommands, null until its first call.
        /// </summary>
        private IList<ICommand> embeddedCommands;

        /// <summary>
        /// Set once by the constructor and returned by GetChart.
        /// </summary>
        private OlapChart chart;

        /// <summary>
        /// This field and the seven below each cache the button created by the matching property.
        /// Each stays null until its first get, or for as long as the chart has no such command.
        /// </summary>
        OlapToolbarCommand saveImageCommand;

        OlapToolbarCommand copyCommand;

        OlapToolbarCommand printCommand;

        OlapToolbarCommand printPreviewCommand;

        OlapToolbarCommand selectChartTypeCommand;

        OlapToolbarCommand selectPaletteCommand;

        OlapToolbarCommand toggleLegendCommand;

        OlapToolbarCommand propertiesCommand;


    }
}
