using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Drop-down of CommandDropDownEditor: the commands of the chart UI, the current one selected;
	/// a click picks a command and closes the drop-down.
	/// </summary>
	internal class CommandPickerControl : UserControl
	{
		private ListBox commandList;
		private IWindowsFormsEditorService editorService;

		public CommandPickerControl()
		{
			this.commandList = new ListBox();
			this.commandList.Dock = DockStyle.Fill;
			this.commandList.BorderStyle = BorderStyle.None;
			this.commandList.DisplayMember = "Name";
			this.commandList.Click += new EventHandler(this.OnCommandClick);
			this.Controls.Add(this.commandList);
			this.Height = 160;
		}

		/// <summary>
		/// Lists the commands of the chart UI, sub-commands after their parent.
		/// </summary>
		/// <param name="oldCommandName">Name of the command selected at first.</param>
		/// <param name="context">Context of the edited property.</param>
		/// <param name="editorService">Service that shows the drop-down.</param>
		/// <param name="chartUIParent">Chart UI whose commands are listed.</param>
		public CommandPickerControl(string oldCommandName, ITypeDescriptorContext context, IWindowsFormsEditorService editorService, ChartUI chartUIParent)
			: this()
		{
			this.editorService = editorService;
			this.AddCommands(chartUIParent.Commands, oldCommandName);
		}

		private void AddCommands(CommandCollection commands, string selectedName)
		{
			foreach (Command command in commands)
			{
				int index = this.commandList.Items.Add(command);
				if (command.Name == selectedName)
				{
					this.commandList.SelectedIndex = index;
				}
				this.AddCommands(command.SubCommands, selectedName);
			}
		}

		/// <summary>
		/// Gets the key by which the command collection finds the selected command: the command
		/// type, followed by "_" and the command ID when one is set; null when none is selected.
		/// </summary>
		public string getSelectedCommand()
		{
			Command command = this.commandList.SelectedItem as Command;
			if (command == null)
			{
				return null;
			}
			if (command.CommandID != 0)
			{
				return command.CommandType.ToString() + "_" + command.CommandID.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			return command.CommandType.ToString();
		}

		private void OnCommandClick(object sender, EventArgs e)
		{
			if (this.editorService != null)
			{
				this.editorService.CloseDropDown();
			}
		}
	}
}
