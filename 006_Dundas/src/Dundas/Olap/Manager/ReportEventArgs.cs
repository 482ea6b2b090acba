using System.ComponentModel;

namespace Dundas.Olap.Manager
{
	#region ReportEventArgs class

	/// <summary>
	/// ReportEventArgs class is used for information if excecution 
	/// </summary>
	public class ReportEventArgs
	{
		#region Constructors

		private ReportEventArgs()
		{
		}

		/// <summary>
		/// ReportEventArgs constructor
		/// </summary>
		/// <param name="report">Report which will occur</param>
		public ReportEventArgs(OlapReport report)
		{
			this._report = report;
		}

		#endregion // Constructors

		#region Properties

		OlapReport _report = null;

		/// <summary>
		/// Gets an OlapReport event argument.
		/// </summary>	
		[Description("Gets an OlapReport event argument.")]
		public OlapReport Report
		{
			get
			{
				return _report;
			}
		}

		#endregion // Properties

	}

	#endregion // ReportEventArgs class

}
