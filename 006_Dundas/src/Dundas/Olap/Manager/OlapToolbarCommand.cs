using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// A command of the OLAP toolbar: an identifier, a caption, a description, an image and the
	/// action the toolbar runs when the command is clicked. A command may hold sub-commands.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OlapToolbarCommand : ICommand, ILocalizableCommand
	{
		#region Delegates and event arguments

		/// <summary>
		/// The action of a command.
		/// </summary>
		/// <param name="uIParameters">The parameters the client sent with the click.</param>
		public delegate void ExecuteCommand(string uIParameters);

		/// <summary>
		/// Returns the URL of the command image.
		/// </summary>
		public delegate string GetDefaultImage();

		/// <summary>
		/// Handles the <see cref="Execute"/> event.
		/// </summary>
		public delegate void ExecuteEventHandler(object sender, CommandExecuteEventArgs e);

		/// <summary>
		/// Arguments of the <see cref="Execute"/> event.
		/// </summary>
		public class CommandExecuteEventArgs : EventArgs
		{
			private string commandName;
			private OlapToolbarCommand command;

			/// <summary>
			/// Initializes a new instance of the <see cref="CommandExecuteEventArgs"/> class.
			/// </summary>
			public CommandExecuteEventArgs(string commandName, OlapToolbarCommand command)
			{
				this.commandName = commandName;
				this.command = command;
			}

			/// <summary>
			/// Gets the identifier of the executed command.
			/// </summary>
			public string CommandName
			{
				get { return this.commandName; }
			}

			/// <summary>
			/// Gets the executed command.
			/// </summary>
			public OlapToolbarCommand Command
			{
				get { return this.command; }
			}
		}

		#endregion // Delegates and event arguments

		#region Members

		private ExecuteCommand executeCommand;
		private GetDefaultImage getDefaultImage;
		private string commandId;
		private string imageUrl = string.Empty;
		private string displayText;
		private string description;
		private string parameters = string.Empty;
		private bool requiresPostback;
		private bool toggled;
		private ToolbarMenuStyle popupStyle = ToolbarMenuStyle.Menu;
		private Control parent;
		private OlapToolbarCommandCollection commands;

		/// <summary>
		/// Occurs when the command is executed.
		/// </summary>
		public event ExecuteEventHandler Execute;

		#endregion // Members

		#region Constructors

		/// <summary>
		/// Initializes a command that runs a delegate and takes its image from a delegate.
		/// </summary>
		/// <param name="execute">The action of the command.</param>
		/// <param name="defaultImage">Returns the URL of the command image.</param>
		/// <param name="commandId">The command identifier.</param>
		/// <param name="displayText">The caption.</param>
		/// <param name="description">The description shown as a tooltip.</param>
		public OlapToolbarCommand(ExecuteCommand execute, GetDefaultImage defaultImage, string commandId, string displayText, string description)
		{
			this.executeCommand = execute;
			this.getDefaultImage = defaultImage;
			this.commandId = commandId;
			this.displayText = displayText;
			this.description = description;
		}

		/// <summary>
		/// Initializes a command whose action is handled through the <see cref="Execute"/> event.
		/// </summary>
		/// <param name="commandId">The command identifier.</param>
		/// <param name="imageUrl">The URL of the command image.</param>
		/// <param name="displayText">The caption.</param>
		/// <param name="description">The description shown as a tooltip.</param>
		public OlapToolbarCommand(string commandId, string imageUrl, string displayText, string description)
		{
			this.commandId = commandId;
			this.imageUrl = imageUrl == null ? string.Empty : imageUrl;
			this.displayText = displayText;
			this.description = description;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the identifier of the command.
		/// </summary>
		[Browsable(false)]
		public string CommandID
		{
			get { return this.commandId; }
		}

		/// <summary>
		/// Gets a flag that indicates if the command only separates command groups.
		/// </summary>
		[Browsable(false)]
		public bool IsSeparator
		{
			get { return this.commandId != null && this.commandId.StartsWith(Constants.SEPARATOR_COMMAND, StringComparison.Ordinal); }
		}

		/// <summary>
		/// Gets a flag that indicates if the command only leaves an empty space: it has no caption and no image.
		/// </summary>
		[Browsable(false)]
		public bool IsSpace
		{
			get { return !this.IsSeparator && string.IsNullOrEmpty(this.displayText) && this.ImageUrl.Length == 0; }
		}

		/// <summary>
		/// Gets or sets the caption of the command.
		/// </summary>
		[NotifyParentProperty(true), Description("Gets or sets the caption of the command.")]
		public string DisplayText
		{
			get { return this.displayText; }
			set { this.displayText = value; }
		}

		/// <summary>
		/// Gets or sets the description of the command, shown as its tooltip.
		/// </summary>
		[NotifyParentProperty(true), Description("Gets or sets the description of the command, shown as its tooltip.")]
		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		/// <summary>
		/// Gets the URL of the command image.
		/// </summary>
		[Browsable(false)]
		public string ImageUrl
		{
			get
			{
				if (this.getDefaultImage != null)
				{
					string url = this.getDefaultImage();
					return url == null ? string.Empty : url;
				}
				return this.imageUrl;
			}
		}

		/// <summary>
		/// Gets or sets the parameters sent with the command.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue("")]
		public string Parameters
		{
			get { return this.parameters; }
			set { this.parameters = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the command needs a full postback instead of a callback.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(false)]
		public bool RequiresPostback
		{
			get { return this.requiresPostback; }
			set { this.requiresPostback = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the command is shown pressed.
		/// </summary>
		[Browsable(false)]
		public bool Toggled
		{
			get { return this.toggled; }
			set { this.toggled = value; }
		}

		/// <summary>
		/// Gets or sets how the sub-commands are shown.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(ToolbarMenuStyle.Menu)]
		public ToolbarMenuStyle PopupStyle
		{
			get { return this.popupStyle; }
			set { this.popupStyle = value; }
		}

		/// <summary>
		/// Gets or sets the control the command acts on.
		/// </summary>
		[Browsable(false)]
		public Control Parent
		{
			get { return this.parent; }
			set { this.parent = value; }
		}

		/// <summary>
		/// Gets the sub-commands of the command.
		/// </summary>
		[Browsable(false)]
		public OlapToolbarCommandCollection Commands
		{
			get
			{
				if (this.commands == null)
				{
					this.commands = new OlapToolbarCommandCollection(this.parent);
				}
				return this.commands;
			}
		}

		IEnumerable<ICommand> ICommand.Commands
		{
			get { return this.Commands.ToGenericList(); }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Runs the action of the command and raises the <see cref="Execute"/> event.
		/// </summary>
		/// <param name="uIParameters">The parameters the client sent with the click.</param>
		public void Run(string uIParameters)
		{
			if (this.executeCommand != null)
			{
				this.executeCommand(uIParameters);
			}
			if (this.Execute != null)
			{
				this.Execute(this, new CommandExecuteEventArgs(this.commandId, this));
			}
		}

		#endregion // Methods
	}
}
