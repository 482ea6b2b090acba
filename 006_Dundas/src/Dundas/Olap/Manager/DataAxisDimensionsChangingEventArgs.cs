using System.ComponentModel;
using Dundas.Olap.Data;

namespace Dundas.Olap.Manager
{
	#region DataAxisDimensionsChangingEventArgs class

	/// <summary>
	/// DataAxisDimensionsChangingEventArgs class is used for information if data axis dimensions is changing.
	/// </summary>
	public class DataAxisDimensionsChangingEventArgs
	{
		#region Members

		private DataAxisType _axisType;
		private DimensionDescriptor _dim;
		private DataAxisChangeMode _changeMode;
		private bool _cancel;

		#endregion // Members

		#region Constructors

		private DataAxisDimensionsChangingEventArgs()
		{
		}

		/// <summary>
		/// DataAxisDimensionsChangingEventArgs.
		/// </summary>
		/// <param name="axisType">Represents the axis being changed.</param>
		/// <param name="dim">Represents the DimensionDescriptor object instance.</param>
		/// <param name="mode">Represents change mode.</param>
		public DataAxisDimensionsChangingEventArgs(DataAxisType axisType, DimensionDescriptor dim, DataAxisChangeMode mode)
		{
			_axisType = axisType;
			_changeMode = mode;
			_dim = dim;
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

		/// <summary>
		/// Gets value indicating the change type.
		/// </summary>	
		[Description("Gets value indicating the change type.")]
		public DataAxisChangeMode ChangeMode
		{
			get
			{
				return _changeMode;
			}
		}

		/// <summary>
		/// Gets DimensionDescriptor object instance.
		/// </summary>	
		[Description("Gets DimensionDescriptor object instance.")]
		public DimensionDescriptor DimensionDescriptor
		{
			get
			{
				return _dim;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether action is canceled.
		/// </summary>	
		[Description("Gets or sets value indicating whether action is canceled.")]
		public bool Canceled
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel = value;
			}
		}

		#endregion // Properties
	}

	#endregion // DataAxisDimensionsChangingEventArgs class
}
