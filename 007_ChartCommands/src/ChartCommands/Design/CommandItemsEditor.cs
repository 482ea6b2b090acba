using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Collection editor of commands and of toolbar and context menu items.
	/// </summary>
	internal class CommandItemsEditor : CollectionEditor
	{
		/// <summary>
		/// The command last created by an open editor. It has no chart UI yet; the command
		/// converter filters its properties as it does for the commands of a chart UI.
		/// </summary>
		internal static Command m_defaultCommand;

		public CommandItemsEditor(Type type)
			: base(type)
		{
		}

		protected override object CreateInstance(Type itemType)
		{
			object item = base.CreateInstance(itemType);
			if (item is Command)
			{
				m_defaultCommand = (Command)item;
			}
			return item;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				return base.EditValue(context, provider, value);
			}
			finally
			{
				m_defaultCommand = null;
			}
		}
	}
}
