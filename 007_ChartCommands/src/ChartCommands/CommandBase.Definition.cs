// What a command object reads from its definition: name, texts, shortcut, popup style, type,
// interface type and the definitions of its sub-commands.
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    internal partial class CommandBase
    {
        private CommandInterfaceType? commandInterface;
        private static ResourceManager resources;

        /// <summary>The command's type.</summary>
        internal ChartCommandType CommandType
        {
            get { return this.CommandKind; }
        }

        /// <summary>A string of the chart's resources, or null when there is none under the key.</summary>
        internal static string FindResource(string key)
        {
            if (resources == null)
            {
                resources = new ResourceManager("Dundas.Olap.WebUIControls.Resources", typeof(CommandBase).Assembly);
            }

            try
            {
                return resources.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>The command's type; commands that stand for a group compare it with the group's type.</summary>
        public ChartCommandType UpdateDisplayName()
        {
            return this.CommandKind;
        }

        /// <summary>How the command is offered; the definition's own interface type until set.</summary>
        internal CommandInterfaceType CommandInterface
        {
            get { return this.commandInterface ?? this.GetCommandIType(); }
            set { this.commandInterface = value; }
        }

        public string GetText()
        {
            return this.Title;
        }

        public string GetDescription()
        {
            return this.Description;
        }

        public string GetToolTip()
        {
            return this.Description;
        }

        public string GetName()
        {
            return this.InternalName;
        }

        public Shortcut GetShortcut()
        {
            return this.Hotkey;
        }

        public CommandPopupStyle GetPopupStyle()
        {
            return this.GetCommandPopupStyle();
        }

        public ChartCommandType GetCommandType()
        {
            return this.CommandKind;
        }

        internal List<CommandBase> GetSubCommandDefinitions()
        {
            return new List<CommandBase>(this.SubCommandTypes);
        }

        /// <summary>Reads the texts and the image of the command again when those parts change.</summary>
        public void OnUpdateUI(UpdateUIPart part)
        {
            if (part == UpdateUIPart.Text || part == UpdateUIPart.Image)
            {
                this.SetDefaultItems();
            }
        }
    }

    /// <summary>Commands that work on the chart image itself (save, print).</summary>
    internal interface ICommandSupport
    {
    }

    /// <summary>Commands that need a postback rather than a callback (the browser receives a file).</summary>
    internal interface PostbackCommand
    {
    }

    /// <summary>Commands whose state (enabled, toggled) depends on the chart.</summary>
    internal interface IChartCommandState
    {
    }
}
