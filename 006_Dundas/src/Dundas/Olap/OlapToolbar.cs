using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.Manager;

namespace Dundas.Olap
{
	/// <summary>
	/// The OLAP toolbar: shows the commands of every toolbar client of its OLAP manager, one group
	/// per client in the order of their group order bases, and runs a command when it is clicked.
	/// The manager renders the toolbar into its callback reply as a "toolbar" control.
	/// </summary>
	[ToolboxData("<{0}:OlapToolbar runat=server></{0}:OlapToolbar>")]
	public partial class OlapToolbar : WebControl, IOlapCallbackHandler, IPostBackEventHandler
	{
		private OlapManager olapManager;
		private string olapManagerID = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="OlapToolbar"/> class.
		/// </summary>
		public OlapToolbar() : base(HtmlTextWriterTag.Div)
		{
		}

		/// <summary>
		/// Gets or sets the OLAP manager whose toolbar clients the toolbar shows.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OlapManager OlapManager
		{
			get { return this.olapManager; }
			set { this.olapManager = value; }
		}

		/// <summary>
		/// Gets or sets the ID of the OLAP manager the toolbar takes when none is set in code.
		/// </summary>
		[Category("Olap"), DefaultValue(""), TypeConverter(typeof(ChartCommands.OlapManagerNameConverter))]
		public string OlapManagerID
		{
			get { return this.olapManagerID; }
			set { this.olapManagerID = value == null || value == DundasResSR.NotSet ? string.Empty : value; }
		}

		/// <summary>
		/// Registers the toolbar with the manager's callbacks.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (this.olapManager == null)
			{
				this.olapManager = ManagerSupport.ControlHelper.FindControlValue(this.NamingContainer, this.olapManagerID) as OlapManager;
			}
			if (this.olapManager != null)
			{
				this.olapManager.RegisterCallBackControl(this);
			}
		}

		/// <summary>
		/// Renders the commands.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			this.RenderCommands(writer);
		}

		void IOlapCallbackHandler.PopulateCallbackContent(HtmlTextWriter output, string contentType)
		{
			if (string.IsNullOrEmpty(contentType))
			{
				this.RenderCommands(output);
			}
		}

		/// <summary>
		/// Runs the command named by the argument: the toolbar client identifier and the command
		/// identifiers from the top command down, separated by slashes.
		/// </summary>
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			string[] path = eventArgument.Split('/');
			foreach (IToolbarClient client in this.GetClients())
			{
				if (client.ToolbarClientID != path[0])
				{
					continue;
				}
				IEnumerable<ICommand> commands = client.Commands;
				OlapToolbarCommand command = null;
				for (int i = 1; i < path.Length && commands != null; i++)
				{
					command = null;
					foreach (ICommand candidate in commands)
					{
						if (candidate.CommandID == path[i])
						{
							command = candidate as OlapToolbarCommand;
							break;
						}
					}
					commands = command == null ? null : ((ICommand)command).Commands;
				}
				if (command != null)
				{
					command.Run(command.Parameters);
					client.IsChanged = true;
				}
				return;
			}
		}

		private List<IToolbarClient> GetClients()
		{
			List<IToolbarClient> clients = new List<IToolbarClient>();
			if (this.olapManager != null)
			{
				clients.AddRange(((ITollbarClientProvider)this.olapManager).ToolbarClients);
			}
			// A stable sort keeps the registration order of clients with the same order base.
			List<IToolbarClient> sorted = new List<IToolbarClient>();
			foreach (IToolbarClient client in clients)
			{
				int index = sorted.Count;
				while (index > 0 && sorted[index - 1].GroupOrderBase > client.GroupOrderBase)
				{
					index--;
				}
				sorted.Insert(index, client);
			}
			return sorted;
		}

		private void RenderCommands(HtmlTextWriter writer)
		{
			bool groupWritten = false;
			foreach (IToolbarClient client in this.GetClients())
			{
				bool separatorWritten = false;
				foreach (ICommand command in client.Commands)
				{
					if (!separatorWritten && groupWritten)
					{
						this.RenderSeparator(writer);
					}
					separatorWritten = true;
					OlapToolbarCommand toolbarCommand = command as OlapToolbarCommand;
					if (command.IsSeparator)
					{
						this.RenderSeparator(writer);
					}
					else if (command.IsSpace || toolbarCommand == null)
					{
						writer.Write("&nbsp;");
					}
					else
					{
						this.RenderCommand(writer, client.ToolbarClientID + "/" + command.CommandID, toolbarCommand);
					}
				}
				groupWritten |= separatorWritten;
				client.IsChanged = false;
			}
		}

		private void RenderSeparator(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "OlapToolbarSeparator");
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.RenderEndTag();
		}

		private void RenderCommand(HtmlTextWriter writer, string argument, OlapToolbarCommand command)
		{
			string script;
			if (command.RequiresPostback || this.olapManager == null || this.Page == null)
			{
				script = this.Page == null ? string.Empty : this.Page.ClientScript.GetPostBackEventReference(this, argument);
			}
			else
			{
				script = this.olapManager.GetCallbackEventReference(this, argument, this.GetType());
			}
			// A command with sub-commands opens and closes the list of its sub-commands that follows it.
			List<ICommand> subCommands = new List<ICommand>(((ICommand)command).Commands);
			if (subCommands.Count > 0)
			{
				script = "var m = this.nextSibling; m.style.display = m.style.display == 'none' ? '' : 'none'";
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, script + ";return false;");
			writer.AddAttribute(HtmlTextWriterAttribute.Title, command.Description == null ? string.Empty : command.Description);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, command.Toggled ? "OlapToolbarCommandToggled" : "OlapToolbarCommand");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			if (command.ImageUrl.Length > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, command.ImageUrl);
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, command.DisplayText == null ? string.Empty : command.DisplayText);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			else
			{
				writer.WriteEncodedText(command.DisplayText == null ? string.Empty : command.DisplayText);
			}
			writer.RenderEndTag();
			if (subCommands.Count > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "OlapToolbarMenu");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				foreach (ICommand subCommand in subCommands)
				{
					OlapToolbarCommand item = subCommand as OlapToolbarCommand;
					if (item != null)
					{
						// the sub-command's caption, as the images of a list may all look alike
						OlapToolbarCommand captioned = new OlapToolbarCommand(item.CommandID, string.Empty, item.DisplayText, item.Description);
						captioned.RequiresPostback = item.RequiresPostback;
						this.RenderCommand(writer, argument + "/" + item.CommandID, captioned);
					}
				}
				writer.RenderEndTag();
			}
		}
	}
}
