using System.ComponentModel;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Represents type editor for string properties such as DataYMember, DataGroupYMember, etc.
	/// It lists the non-string data fields resolved from the type descriptor context.
	/// </summary>
	internal class ContextYValuesEditor: YValuesEditor
	{
		#region methods
		/// <summary>
		/// Creates the drop-down list.
		/// </summary>
		/// <param name="chart">Chart control.</param>
		/// <param name="context">The formatting context.</param>
		/// <param name="value">The currently visible value within the Property Grid.</param>
		/// <param name="flag">Flag.</param>
		/// <returns>The <see cref="ContextFieldListBox"/> object.</returns>
		internal override CheckedMemberListBox GetDropDownControl(
			Chart chart,
			ITypeDescriptorContext context,
			object value, 
			bool flag)
		{
			return new ContextFieldListBox(
				chart,
				context,
				value,
				flag);
		}
		#endregion
    }
}
