namespace Dundas.Olap.Manager
{
	using System.Web.UI;

	/// <summary>
	/// A control that the OLAP manager renders into its callback reply. The control is registered with
	/// <see cref="OlapManager.RegisterCallBackControl"/>, and the reply carries its content for every
	/// callback that names its type.
	/// </summary>
	public interface IOlapCallbackHandler
	{
		/// <summary>
		/// Writes the content the client puts in place of the control.
		/// </summary>
		/// <param name="output">The writer of the callback reply.</param>
		/// <param name="contentType">Empty for the control markup, or the name of a particular part of it.</param>
		void PopulateCallbackContent(HtmlTextWriter output, string contentType);
	}
}
