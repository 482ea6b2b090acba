namespace Dundas.Olap.Manager
{
	using System.Collections.Generic;

	/// <summary>
	/// A command that a toolbar client offers to the OLAP toolbar.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Gets the identifier of the command, unique within its toolbar client.
		/// </summary>
		string CommandID { get; }

		/// <summary>
		/// Gets a flag that indicates if the command only separates command groups.
		/// </summary>
		bool IsSeparator { get; }

		/// <summary>
		/// Gets a flag that indicates if the command only leaves an empty space.
		/// </summary>
		bool IsSpace { get; }

		/// <summary>
		/// Gets the sub-commands of the command.
		/// </summary>
		IEnumerable<ICommand> Commands { get; }
	}
}
