namespace Dundas.Olap.Manager {
	using System.ComponentModel;
	using System.Web;

	/// <summary>
	/// Defines an interface for a popup dialog.  The popup dialog is intended to 
	/// act as a temporary modal form that collects a specific set of information 
	/// from the user.  All OlapManager dialogs allow the OlapManager instance 
	/// to be set via the OlapManager property, since they are children or sublings of 
	/// an OlapManager instance.  In addition, all PopupDialogs and PopupDialog controls 
	/// as defined by this interface will provide a Parameters string property that
	/// can be used for modal dialog input and output. 
	/// This interface also defines a DialogPostBack property that can be used to signal that
	/// the XMLA data adapter should be called at the earliest possible opportunity.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IOlapPopupDialog {
        /// <summary>
        /// A required property that must be set to the containing OlapManager instance.
        /// </summary>
        OlapManager OlapManager { get; set; }

        /// <summary>
        /// Parameters sent to the popup dialog
        /// </summary>
        string Parameters { get; set; }

        /// <summary>
        /// Notifies the page activator that the dialog needs a postback.  Used to receive data from the modal dialog by having it self-post to the server.
        /// </summary>
        bool DialogPostBack { get; set; }

        /// <summary>
        /// The name that will be shown in the modal dialog Window's Caption.
        /// </summary>
        string Caption { get; set; }

	}

}
