// The OLAP client's own toolbar command: switching between the simple view (side panels hidden)
// and the advanced view.
using System.Collections.Generic;
using Dundas.Olap.Manager;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Adds one embedded command, Maximize, to the toolbar settings of an OLAP client. The command
    /// is built on first use, and running it switches the client between the simple and advanced
    /// views.
    /// </summary>
    public class OlapClientToolbarSettings : OlapToolbarSettings
    {
        /// <summary>
        /// Null when built with the parameterless constructor; OnMaximize then has no client to
        /// toggle.
        /// </summary>
        private readonly OlapClient client;
        private OlapToolbarCommand maximize;
        private IList<ICommand> embeddedCommands;

        public OlapClientToolbarSettings()
            : this(null)
        {
        }

        public OlapClientToolbarSettings(OlapClient client)
            : base(client)
        {
            this.client = client;
        }

        /// <summary>The command that hides or shows all side panels.</summary>
        public OlapToolbarCommand Maximize
        {
            get
            {
                // Built lazily and only once, so the OnMaximize handler is attached a single time
                // however often the property is read.
                if (this.maximize == null)
                {
                    this.maximize = new OlapToolbarCommand("Maximize", DundasGetResPage.ResolveImageUrl("TOOLBAR_EXPAND"), "Simple View", "Switch to the simple view");
                    this.maximize.Execute += new OlapToolbarCommand.ExecuteEventHandler(this.OnMaximize);
                }

                return this.maximize;
            }
        }

        protected override IList<ICommand> GetEmbededCommands()
        {
            if (this.embeddedCommands == null)
            {
                // The list is built on the first call and cached, so later calls return the same
                // list holding the same Maximize instance.
                OlapToolbarCommandCollection commands = new OlapToolbarCommandCollection(this.client);
                commands.Add(this.Maximize);
                this.embeddedCommands = commands.ToGenericList();
            }

            return this.embeddedCommands;
        }

        protected override int GetDefaultOrderBase()
        {
            return 0;
        }

        private void OnMaximize(object sender, OlapToolbarCommand.CommandExecuteEventArgs e)
        {
            // A settings object built without a client still lists the command, but executing it
            // does nothing.
            if (this.client != null)
            {
                this.client.ToggleSimpleView();
            }
        }
    }
}
