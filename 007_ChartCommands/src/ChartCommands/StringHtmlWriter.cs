using System;
using System.Web.UI;

namespace ChartCommands
{
	/// <summary>
	/// Custom text writer for internal use.
	/// </summary>
	internal class StringHtmlWriter : HtmlTextWriter
	{
		internal StringHtmlWriter() : base(new System.IO.StringWriter()) { }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (InnerWriter != null)
				{
					System.Text.StringBuilder outputBuffer = ((System.IO.StringWriter)InnerWriter).GetStringBuilder();
					outputBuffer.Length = 0;
					outputBuffer.Capacity = 0;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the text written so far.
		/// </summary>
		/// <returns>
		/// String representation of control's HTML.
		/// </returns>
		public override string ToString()
		{
			return InnerWriter.ToString();
		}
	}
}
