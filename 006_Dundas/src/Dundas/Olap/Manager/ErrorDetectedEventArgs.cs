using System;
using System.ComponentModel;

namespace Dundas.Olap.Manager
{
	#region ErrorDetectedEventArgs class

	/// <summary>
	/// ErrorDetectedEventArgs class is used for information if an error is detected.
	/// </summary>
	public class ErrorDetectedEventArgs
	{
		#region Members

		private Exception _ex;
		private bool _handled = false;

		#endregion // Members

		#region Constructors

		private ErrorDetectedEventArgs()
		{
		}

		/// <summary>
		/// ErrorDetectedEventArgs constructor.
		/// </summary>
		/// <param name="ex">Represents the exception event argument.</param>
		public ErrorDetectedEventArgs(Exception ex)
		{
			this._ex = ex;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the exception event argument.
		/// </summary>	
		[Description("Gets the exception event argument.")]
		public Exception ErrorException
		{
			get
			{
				return _ex;
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the error was already handled.
		/// </summary>	
		[Description("Gets or sets a flag that indicates if the error was already handled.")]
		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}

		#endregion // Properties
	}

	#endregion // ErrorDetectedEventArgs class

}
