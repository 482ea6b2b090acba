using System.Collections;
using System.ComponentModel;
using Dundas.Olap.WebUIControls;
namespace ChartCommands
{
	#region ContextFieldListBox

	/// <summary>
	/// Extends functionality of drop-down control, that represents type editor for string properties such as DataYMember, DataGroupYMember, etc.
	/// </summary>
	internal class ContextFieldListBox: CheckedMemberListBox
	{
		#region Fields

		/// <summary>
		/// Context
		/// </summary>
		private ITypeDescriptorContext context;
		#endregion

		#region Constructors

		/// <summary>
		/// Represents drop-down list chart control.
		/// </summary>
		/// <param name="chart">Chart Control.</param>
		/// <param name="context">The formatting context.</param>
		/// <param name="editValue">Edit Value</param>
		/// <param name="usedForYValue">Used For Y Values.</param>
		public ContextFieldListBox(
            Chart chart,
            ITypeDescriptorContext context,
            object editValue,
			bool usedForYValue): base(chart, context.Instance, editValue, usedForYValue)
		{
            this.context = context;
            this.AutoSize = false;
       }
        #endregion
		#region Methods

		/// <summary>
		/// Get member names from context using NonStringFieldConverter class.
		/// </summary>
		/// <returns>ArrayList with members names.</returns>
		internal override ArrayList GetMemberNames()
		{
			NonStringFieldConverter converter = new NonStringFieldConverter();
			System.ComponentModel.TypeConverter.StandardValuesCollection values = converter.GetStandardValues(this.context);

			return new ArrayList(values);
		}

		#endregion
	}
	#endregion ContextFieldListBox
}
