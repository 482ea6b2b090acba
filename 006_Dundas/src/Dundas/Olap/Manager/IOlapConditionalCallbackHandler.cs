namespace Dundas.Olap.Manager {
	using System.ComponentModel;
	using System.Web;

	/// <summary>
	/// This interface is used by OlapManager for querying an interested party
	/// to see if it wants the content to populated. This interface is handy
	/// for building an ajaxified UI like the "Drill Down" panel that can conditionally
	/// decide depending on the type of Member clicked 
	/// (DimensionMau without children, or a Member with children)
	/// what content will be populated.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IOlapConditionalCallbackHandler {
		/// <summary>
		/// Sent when an AJAX callback is queued within OLAP Manager. Use this method
		/// to indicate if the client side of the OLAP Manager should request data
		/// from the OLAP DP to update itself. Return true if the client should request
		/// data, else false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ShouldPopulateCallbackContent();
	}
}
