using System.ComponentModel;

namespace Dundas.Olap.Manager
{
	#region DataAxisDimensionsChangedEventArgs class

	/// <summary>
	/// DataAxisDimensionsChangedEventArgs class is used for information if data axis dimensions is changed.
	/// </summary>
	public class DataAxisDimensionsChangedEventArgs
	{
		#region Members

		private DataAxisType _axisType;

		#endregion // Members

		#region Constructors

		private DataAxisDimensionsChangedEventArgs()
		{
		}

		/// <summary>
		/// DataAxisDimensionsChangedEventArgs.
		/// </summary>
		/// <param name="axisType">Represents the axis being changed.</param>
		public DataAxisDimensionsChangedEventArgs(DataAxisType axisType)
		{
			_axisType = axisType;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the axis type that was changed.
		/// </summary>	
		[Description("Gets the axis type that was changed.")]
		public DataAxisType AxisType
		{
			get
			{
				return _axisType;
			}
		}

		#endregion // Properties
	}

	#endregion // DataAxisDimensionsChangedEventArgs class
}
