using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// A list of toolbar commands. A command added without a parent gets the owner of the list.
	/// </summary>
	public class OlapToolbarCommandCollection : CollectionBase
	{
		private Control owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="OlapToolbarCommandCollection"/> class.
		/// </summary>
		/// <param name="owner">The control the commands act on.</param>
		public OlapToolbarCommandCollection(Control owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Gets the command at the given index.
		/// </summary>
		public OlapToolbarCommand this[int index]
		{
			get { return (OlapToolbarCommand)this.List[index]; }
		}

		/// <summary>
		/// Adds a command; a null command is skipped.
		/// </summary>
		public void Add(OlapToolbarCommand command)
		{
			if (command == null)
			{
				return;
			}
			if (command.Parent == null)
			{
				command.Parent = this.owner;
			}
			this.List.Add(command);
		}

		/// <summary>
		/// Returns the commands as a list of <see cref="ICommand"/>.
		/// </summary>
		public List<ICommand> ToGenericList()
		{
			List<ICommand> list = new List<ICommand>();
			foreach (OlapToolbarCommand command in this.List)
			{
				list.Add(command);
			}
			return list;
		}
	}
}
