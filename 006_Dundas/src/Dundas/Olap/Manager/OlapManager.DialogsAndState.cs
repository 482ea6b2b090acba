/*
 * Opens OLAP popup dialogs during callbacks and keeps the manager's state alive between requests.
 * A dialog is created either from an .ascx path or from a type name. InitializeDialog then wires
 * it to this manager, adds it under the fixed id ClientID + "_dialog", and embeds hidden fields
 * naming the dialog and its arguments, which RestorePopupDialog reads to rebuild it when those
 * fields come back. SaveViewState packs reports, templates, data provider, paging and browser
 * settings into a ManagerState stored in the session and, optionally, a signed hidden field.
 * LoadViewState restores it once per request, guarded by persistenceLoaded, or reports an expired
 * session when a postback finds no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;

using System.Text;
using System.Xml.XPath;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Remoting;
using System.Web.Caching;
using Dundas.Olap.Data;
using ManagerSupport;




namespace Dundas.Olap.Manager
{
    /// <summary>
    /// Dundas OLAP manager control
    /// </summary>
    public partial class OlapManager : Control, ICallbackEventHandler , ITollbarClientProvider,IToolbarClient, IPostBackEventHandler, ILocalizableControl
	{
        #region Dialog support

        #region Dialog execution

        /// <summary>
        /// Rebuilds the open dialog from the two hidden fields that AddDialogStateFields wrote into
        /// it, so a dialog survives a postback of its own form; with no field posted, nothing is
        /// created.
        /// </summary>
        private void RestorePopupDialog()
        {
            // Outside a web request there is no Request to read, so nothing is restored.
            if (System.Web.HttpContext.Current != null)
            {
                string id = System.Web.HttpContext.Current.Request[this.ClientID + "_DoExecuteDialog"];
                string args = System.Web.HttpContext.Current.Request[this.ClientID + "_DoExecuteDialogArguments"];

                if (!string.IsNullOrEmpty(id))
                {
                    IOlapPopupDialog dialog = CreateDialog(id);

                    // Passing false makes InitializeDialog set DialogPostBack to true, which marks
                    // this as the dialog's own postback rather than its first display.
                    if (dialog != null)
                        InitializeDialog(dialog as Control, id, args, false);
                }
            }
        }

        /// <summary>
        /// Executes Sort and Filter dialog for specified <see cref="DataAxisType"/>.
        /// </summary>
        /// <param name="axisType">The <see cref="DataAxisType"/> object representing the axis type.</param>
        public void ExecuteSortAndFilterDialog(DataAxisType axisType)
        {
            // The dialog receives its axis as a query-like parameter, for example "AxisType="
            // followed by the enum member name.
            ShowDialog("Dundas.Olap.WebUIControls.Dialogs.Controls_DataAxisFilterDlg", string.Format("AxisType={0}", axisType));
        }


        /// <summary>
        /// Executes Rename Report dialog
        /// </summary>
        public void ExecuteRenameReportDialog()
        {
            ShowDialog("Dundas.Olap.WebUIControls.Dialogs.Controls_RenameReportDlg", string.Empty);
        }

        /// <summary>
        /// Executes Load Report dialog
        /// </summary>
        public void ExecuteLoadReportsDialog()
        {
            ShowDialog("Dundas.Olap.WebUIControls.Dialogs.Controls_LoadReportsDlg", string.Empty);
        }

        /// <summary>
        /// Executes Edit and Dimension dialog for given hierarchy on an axis.
        /// </summary>
        /// <param name="dimensionDescriptorIndex">The dimension index of a hierarchy to edit and to show in the dialog.</param>
        /// <param name="axisType">The <see cref="DataAxisType"/> object representing the axis type.</param>
        public void ExecuteEditDimensionDialog(int dimensionDescriptorIndex, DataAxisType axisType)
        {
            // An extra subset-descriptor string left in Context.Items by other code for this
            // request is sent to the client after the caption, prefixed with "&".
            String altDescriptors = string.Empty;

            if (Context.Items["AllSubsetDescriptors"] is String)
                altDescriptors = "&" + (string)Context.Items["AllSubsetDescriptors"];

            // For index 2 the parameters read "dimensionDescriptorIndex=2&AxisType=" plus the axis
            // name; the axis also drives keyword replacement in the caption.
            ShowDialogWithCaption("Dundas.Olap.WebUIControls.Dialogs.Controls_DimensionMembersDlg", altDescriptors, string.Format("dimensionDescriptorIndex={0}&AxisType={1}",dimensionDescriptorIndex, axisType), axisType);
        }

        /// <summary>
        /// Executes Edit and Dimension dialog for given hierarchy on an axis.
        /// </summary>
        /// <param name="dimensionDescriptorIndex">The index of a hierarchy that will appear after adding.</param>
        /// <param name="axisType">The <see cref="DataAxisType"/> object representing the axis type.</param>
        public void ExecuteAddDimensionDialog(int dimensionDescriptorIndex, DataAxisType axisType)
        {
            ShowDialogWithCaption("Dundas.Olap.WebUIControls.Dialogs.Controls_DimensionBrowserDlg", string.Empty, string.Format("dimensionDescriptorIndex={0}&AxisType={1}", dimensionDescriptorIndex, axisType), axisType);
        }

        /// <summary>
        /// Every dialog display path calls this first, because the dialog markup goes back through
        /// UpdateClientControl as a callback response; a missing Page or an ordinary postback
        /// throws.
        /// </summary>
        private void EnsureCallback()
        {
            bool throwIt = false;
            if (Page == null)
                throwIt = true;

            if (Page != null && !Page.IsCallback)
                throwIt = true;

            if (throwIt)
                throw new Exception("Dialogs are only supported in callback mode.");
        }

        #endregion

        #region Dialog utility methods

        /// <summary>
        /// The two field names must match the keys RestorePopupDialog reads from the request, or
        /// the dialog cannot be rebuilt after it posts back.
        /// </summary>
        private void AddDialogStateFields(Control dialog, string userControlVirtualPath, string parameters)
        {
            HtmlInputHidden hiddenInput = new HtmlInputHidden();
            hiddenInput.ID = this.ClientID + "_DoExecuteDialog";
            hiddenInput.Value = userControlVirtualPath;

            // The hidden input is rendered to markup at once, so the same object can be reused
            // below with a new id and value and still produce two separate fields.
            dialog.Controls.Add(new LiteralControl(ClientScriptHelper.RenderControlToString(hiddenInput)));

            hiddenInput.ID = this.ClientID + "_DoExecuteDialogArguments";
            hiddenInput.Value = parameters;

            dialog.Controls.Add(new LiteralControl(ClientScriptHelper.RenderControlToString(hiddenInput)));
        }

        /// <summary>
        /// Walks the whole subtree under control, stripping the named attributes from every control
        /// whose runtime type equals one of controlTypes exactly; derived types do not match.
        /// </summary>
        private void RemoveAttributesRecursive(Control control, IEnumerable<string> attributes, IEnumerable<Type> controlTypes)
        {
            foreach (Type type in controlTypes)
            {
                // Only WebControl and HtmlControl expose an attribute collection here; a matching
                // control of any other kind is left unchanged.
                if (type == control.GetType())
                {
                    foreach (string attrName in attributes)
                    {
                        WebControl wc = control as WebControl;
                        HtmlControl hc = control as HtmlControl;

                        if (wc != null)
                            wc.Attributes.Remove(attrName);
                        else if (hc != null)
                            hc.Attributes.Remove(attrName);
                    }
                }
            }


            // Recursion runs into every child whether or not the parent matched, so nested matches
            // are reached too.
            foreach (Control ctl in control.Controls)
                RemoveAttributesRecursive(ctl, attributes, controlTypes);
        }


        /// <summary>
        /// private, intializes and loads dialog as a control but does not wrap the dialog into
        /// any additional containers.
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="userControlVirtualPath"></param>
        /// <param name="parameters"></param>
        private void InitializeDialog(Control dialog, string userControlVirtualPath, string parameters, bool dialogPostBack)
        {
            // A control that does not implement IOlapPopupDialog is rejected with
            // ArgumentException before anything is added to the control tree.
            IOlapPopupDialog popupdialog = dialog as IOlapPopupDialog;
            if (popupdialog != null)
            {
                popupdialog.OlapManager = this;
                popupdialog.Parameters = parameters;

                // The flag is inverted: ShowDialog and ExecuteDialog pass true, giving
                // DialogPostBack false on first display, while RestorePopupDialog passes false,
                // giving true.
                popupdialog.DialogPostBack = !dialogPostBack;

                // Paths without ".ascx" are type names created by Activator in CreateDialog, which
                // skips Page.LoadControl, so the user control must be initialised against the page
                // by hand before it is used.
                if (!userControlVirtualPath.EndsWith(".ascx"))
                {
                    ((UserControl)dialog).InitializeAsUserControl(this.Page);
                    // For the dimension-members dialog only, onclick handlers are removed from
                    // every HtmlTableCell inside it.
                    if (popupdialog.GetType().Name == "Controls_DimensionMembersDlg")
                    {
                        Control ctrl = popupdialog as Control;

                        string[] attr = new string[] { "onclick" };
                        RemoveAttributesRecursive(ctrl, attr, new Type[] { typeof(HtmlTableCell) });
                    }
                    // Localization is applied to the dialog after initialisation, so its controls
                    // already exist when their texts are replaced.
                    LocalizationManager.Load();
                    LocalizationManager.LoadControl((Control)popupdialog);
                }

                // Giving every dialog the same id means at most one dialog child with that id
                // stays under the manager at a time.
                dialog.ID = ClientID + "_dialog";
                // a dialog shown while another is open (its fields posted, so the request built it again) takes its place, as in the page
                Controls.Remove(FindControl(dialog.ID));

  
                // State fields go inside the dialog, so they post back only while the dialog's
                // content is on the client.
                AddDialogStateFields(dialog, userControlVirtualPath, parameters);

                Controls.Add(dialog);
            }
            else
                throw new ArgumentException("UserControl is not valid OLAP dialog, since it does not implement IOlapDialog.");
        }


        /// <summary>
        /// Loads a user control from a path without extension; the ".ascx" appended for
        /// InitializeDialog steers it past the manual-initialisation branch, because
        /// Page.LoadControl has already initialised the control.
        /// </summary>
        private Control LoadDialogControl( string userControlVirtualPath, string parameters, bool dialogPostBack)
		{
            UserControl dialog = Page.LoadControl(userControlVirtualPath) as UserControl;
            if (dialog != null)
            {
                InitializeDialog(dialog, userControlVirtualPath + ".ascx", parameters, dialogPostBack);
                return dialog;
            }
            else
                throw new ArgumentException("Cannot load user control : " + userControlVirtualPath + ResourceStrings.a("ᒐᒗ"));
		}

        /// <summary>
        /// Builds the dialog, attaches it and sends its markup to the client under the
        /// "dialogText|" prefix, with the dialog's own caption as the title; CreateDialog returning
        /// null sends nothing.
        /// </summary>
        private void ShowDialog(string userControlVirtualPath, string parameters)
        {
            EnsureCallback();

            IOlapPopupDialog dialog = CreateDialog(userControlVirtualPath);
            if (dialog != null)
            {
                InitializeDialog(dialog as Control, userControlVirtualPath, parameters, true);
                UpdateClientControl("dialogText|" + dialog.Caption, dialog as Control);
            }
        }

        /// <summary>
        /// Loads and dialog and sends updatable response to the client.
        /// </summary>
        /// <param name="userControlVirtualPath">The UserControl virtual path.</param>
        /// <param name="altDescriptors">The SubsetDescriptors that to be applied before the dialog is loaded.</param>
        /// <param name="parameters">The serialized parameters.</param>
        /// <param name="axisType">The <see cref="axisType"/> enumarator specifying the axis.</param>
        private void ShowDialogWithCaption(string userControlVirtualPath, string altDescriptors, string parameters, DataAxisType axisType)
        {
            // Same flow as ShowDialog, except the caption passes through ReplaceAxisKeywords for
            // the axis and altDescriptors is appended to the caption text.
            EnsureCallback();

            IOlapPopupDialog dialog = CreateDialog(userControlVirtualPath);
            if (dialog != null)
            {
                InitializeDialog(dialog as Control, userControlVirtualPath, parameters, true);
                string axisName = dialog.Caption;
                axisName = ReplaceAxisKeywords(axisName, axisType);
                // The client receives "dialogText|" + caption + altDescriptors; altDescriptors is
                // either empty or begins with "&".
                UpdateClientControl("dialogText|" + axisName + altDescriptors, dialog as Control);
            }
        }

        #endregion

        #region Public dialog execution methods

        /// <summary>
        /// Loads the dialog specified with the <paramref name="userControlVirtualPath"/> arguments and prints out
        /// it to the client stream.
        /// </summary>
        /// <param name="userControlVirtualPath">The virtual path of the user control dialog.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="parameters">The custom parameters of the dialog.</param>
        public void ExecuteDialog(string userControlVirtualPath, string title, string parameters)
        {
            // Callers pass the user-control path without its extension; ".ascx" is appended both
            // for loading and for InitializeDialog, so the manual-initialisation branch is
            // skipped.
            EnsureCallback();

            IOlapPopupDialog dialog = CreateDialog(userControlVirtualPath + ".ascx");
            if (dialog != null)
            {
                InitializeDialog(dialog as Control, userControlVirtualPath + ".ascx", parameters, true);
                UpdateClientControl("dialogText|" + title, dialog as Control);
            }
        }

        /// <summary>
        /// The ".ascx" suffix decides how the dialog is made: loaded as a user control from that
        /// virtual path, or instantiated by type name from the assembly named below. Either way the
        /// result is null if the object is not an IOlapPopupDialog.
        /// </summary>
        private IOlapPopupDialog CreateDialog(string dialogInfo)
        {
            if (dialogInfo.EndsWith(".ascx"))
            {
                UserControl uc = Page.LoadControl(dialogInfo) as UserControl;

                return uc as IOlapPopupDialog;
            }
            else
            {
                // Activator.CreateInstance with an assembly name returns an ObjectHandle that must
                // be unwrapped to reach the object.
                ObjectHandle handle = Activator.CreateInstance("Dundas.Olap.WebUIControls", dialogInfo);

                return handle != null ? handle.Unwrap() as IOlapPopupDialog : null;
            }
        }
        #endregion

        #endregion

        #region Misc support methods

        /// <summary>
        /// Determines whether OlapManager is initialized, or not. Should not used outside of dialog logic.
        /// </summary>
        /// <returns></returns>
        public bool IsInitialized()
        {
            // isDisposed is set at the end of LoadViewState's persistence block, so this is true
            // once state loading has run this request, or on a first non-postback request.
            return isDisposed || (Page != null && !Page.IsPostBack);
        }


        /// <summary>
        /// Used internally only, to match changes with data source
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool IsStateChanged(OlapManagerState state)
        {
            // managerState holds flags, so this is true when any flag in state is set; for example
            // with two flags set, asking about either one returns true, while asking about None
            // returns false.
            return (managerState & state) > 0;
        }

        #endregion


        /// <summary>
        /// Resets all change flags, after which IsStateChanged reports false for every flag until
        /// new changes set them again.
        /// </summary>
        private void ClearManagerState()
        {
            managerState = OlapManagerState.None;
        }


        #region Control lifetime maintenance
        /// <summary>
        /// The expired-session alert is registered here so the script is queued before the page
        /// renders.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            ShowSessionExpiredScript();
        }

        /// <summary>
        /// The control renders no markup; it registers its UniqueID for event validation, which
        /// must happen during rendering, so callbacks and postbacks aimed at it are accepted.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Page != null)
                Page.ClientScript.RegisterForEventValidation(this.UniqueID);
        }

        #endregion


        #region Session Maintenance

        /// <summary>
        /// Key of the persisted session. Can be used to persist page-specific settings.
        /// WARINIG: Changing this value will result in losing control state completely.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string SessionKey
        {
            get
            {
                // The key is computed lazily on first read and kept in currentCubeName afterwards;
                // without a Page it stays empty, and LoadViewState then skips loading state.
                if (currentCubeName == string.Empty && Page != null)
                {
                    // A format string from ResourceStrings combines the page type's full name with
                    // ClientID; its hash becomes the suffix, so the key reads "_olap" followed by
                    // a decimal number that may be negative.
                    currentCubeName = string.Format("_olap{0}", string.Format(ResourceStrings.a("ᒸᒶᒖᓤᒙᓦᒖᓤᒚᓦ"), Page.GetType().FullName, ClientID).GetHashCode());
                }
                return currentCubeName;
            }
            set
            {
                currentCubeName = value;
            }
        }

        /// <summary>
        /// Loads session data if exists
        /// </summary>
        public void LoadPersistenceData()
        {
            // Clearing the guard lets LoadViewState run the session load again even if it already
            // ran in this request; null is passed because no base view state is being restored.
            persistenceLoaded = false;
            LoadViewState(null);
        }


        /// <summary>
        /// Saves session data
        /// </summary>
        public void SavePersistenceData()
        {
            // Clearing the guard lets SaveViewState write state again even if it already saved
            // once in this request.
            isUpdating = false;
            SaveViewState();
        }

        /// <summary>
        /// Unlike SessionKey, this key hashes the request's URL path with ClientID; it names the
        /// postback-counter cookie.
        /// </summary>
        private string BuildSessionKey()
        {
            return string.Format("_olap{0}", (Page.Request.Url.LocalPath + ClientID).GetHashCode());
        }


        /// <summary>
        /// Builds client script that sets window variables read by client code, with message stored
        /// as the parent-window value, and calls the client's body-load error handler only when
        /// that function exists.
        /// </summary>
        private string BuildCookieScript(string message)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("var clientWindowName=null;");
            sb.Append(Environment.NewLine);
            sb.Append(String.Format("window.deny_reload_parent_wnd='{0}';", message));
            sb.Append(Environment.NewLine);
            sb.Append("window.deny_reload_source_wnd='';");
            sb.Append(Environment.NewLine);
            sb.Append("window.deny_reload_warning_message='This page has waited too long to receive a response from the server. The server might be busy, or have stopped responding. Please wait for content to appear before interacting with this page.';");
            sb.Append(Environment.NewLine);
            sb.Append("if (window.deny_reload_bodyLoadedError)");
            sb.Append(Environment.NewLine);
            sb.Append("window.deny_reload_bodyLoadedError();");
            sb.Append(Environment.NewLine);
            sb.Append("this.focus();");
            sb.Append(Environment.NewLine);


            return sb.ToString();
        }

        /// <summary>
        /// Keeps a per-page postback counter in a cookie: a request cookie of "4" gives "5", while
        /// a missing or non-numeric cookie counts from 0 and gives "1".
        /// </summary>
        private void WriteCounterCookie()
        {
            string cookieName = BuildSessionKey();
            int postbackCount = 0;
            if (Page.Request.Cookies[cookieName] != null)
            {

                // A value int.Parse cannot read is ignored, leaving the count at 0.
                try
                {
                    postbackCount = int.Parse(Page.Request.Cookies[cookieName].Value);
                }
                catch
                {
                }
            }

            postbackCount++;

            Page.Response.Cookies[cookieName].Value = postbackCount.ToString();

            string clientId = this.ClientID + "_dbg";

            // The script key "DialogPost" is fixed, so a second registration for the same page is
            // ignored; the script embeds the ClientID + "_dbg" id and the formatted cookie name
            // and count.
            Page.RegisterClientScriptBlock("DialogPost", ResourceStrings.a("ᒥᓒᓗᓙᓞᓝᒉᓝᓢᓙᓎᒦᒋᓑᓒᓍᓍᓎᓗᒋᒉᓗᓊᓖᓎᒦᒋ") + clientId + ResourceStrings.a("ᒋᒉᓒᓍᒦᒋ") + clientId + ResourceStrings.a("ᒋᒉᓟᓊᓕᓞᓎᒦᒋ") + string.Format(ResourceStrings.a("ᓤᒙᓦᒍᓤᒚᓦ"), cookieName, postbackCount.ToString()) + ResourceStrings.a("ᒋᒘᒧ"));

            // The error script wraps BuildCookieScript, with the ClientID + "_dbg" id as its
            // message.
            Page.RegisterClientScriptBlock("ErrorDlg", ResourceStrings.a("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᑳᑶ") + BuildCookieScript(ClientID + "_dbg") + ResourceStrings.a("ᑳᑶᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
        }


        /// <summary>
        /// A posted hidden field takes precedence over the session, so page-persisted state wins
        /// whenever the page sent it back.
        /// </summary>
        private ManagerState LoadSessionState()
        {
            if (Page.Request[this.ClientID + "_hdn"] != null)
            {
                // The MAC settings and key modifier must match those used in SaveSessionState, or
                // the posted string will not deserialize.
                LosFormatter formatter = new LosFormatter(true, this.ClientID);
                return formatter.Deserialize(Page.Request[this.ClientID + "_hdn"]) as ManagerState;// get as page persistence string
            }
            else
            {
                // Returns null when the session holds nothing under SessionKey, which
                // LoadViewState treats as an expired session on a postback.
                return Page.Session[SessionKey] as ManagerState;// get as session persistence data
            }
        }


        private void SaveSessionState(ManagerState model)
        {
            // With page view state on, the serialized model also goes into a hidden field named
            // ClientID + "_hdn", which LoadSessionState reads first.
            if (UsePageViewState)
            {
                // persist it in the ViewState
                StringBuilder sb = new StringBuilder();
                using (StringWriter writer = new StringWriter(sb))
                {
                    LosFormatter formatter = new LosFormatter(true, this.ClientID);
                    formatter.Serialize(writer, model);
                    this.Page.RegisterHiddenField(this.ClientID + "_hdn", sb.ToString());
                }
            }

            // and always save in the main session, in case of postbacks postbacks from the client side, etc.
            Page.Session[SessionKey] = model;

            // put a cookie for track postbacks
            if (this.PreventBackNavigation == PreventBackNavigation.True || (this.PreventBackNavigation == PreventBackNavigation.Auto && !UsePageViewState))
            {
                // The counter cookie is written when PreventBackNavigation is True, or when it is
                // Auto and state lives only in the session.
                WriteCounterCookie();
            }
        }


        private string GetSessionExpiredMessage()
        {
            // Session.Timeout is in minutes and is placed into the localized message text.
            int timeout = Page.Session.Timeout;
            return string.Format(Messages.SessionExpired, timeout);
        }

        /// <summary>
        /// Shows the expired-session alert once: the flag that LoadViewState stored in the session
        /// is cleared right after the script is registered.
        /// </summary>
        private void ShowSessionExpiredScript()
        {
            if (Page.Session[SessionKey + "_fake"] != null)
            {
                Page.RegisterStartupScript(SessionKey + "_fake", ResourceStrings.a("ᒥᓜᓌᓛᓒᓙᓝᒉᓕᓊᓗᓐᓞᓊᓐᓎᒦᒋᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧᓊᓕᓎᓛᓝᒑᒐ") + GetSessionExpiredMessage() + ResourceStrings.a("ᒐᒒᒤᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
                Page.Session[SessionKey + "_fake"] = null;
            }
        }

        #endregion

        #region State save/load

        /// <summary>
        /// Loads state of the control.
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState)
        {
            // SaveViewState returns the integer 0 when the base class had nothing to save; that
            // marker is not base view state, so it is not passed on.
            if ( (savedState is Int32) == false )
                base.LoadViewState(savedState);

            // persistenceLoaded keeps the session state from being loaded more than once per
            // request unless LoadPersistenceData resets it.
            if ( Page != null && SessionKey != String.Empty && persistenceLoaded == false )
            {
                Page.Trace.Write("OlapManager", "Begin loading standard state");

                ManagerState persistenceInfo = LoadSessionState();

                if ( persistenceInfo != null )
                {
                    // isRestoringState and the BeginUpdate that follows stay in force until the
                    // finally block, or the early return when no data provider remains.
                    isRestoringState = true;


                    // to forbid unnecessary operations.
                    BeginUpdate();

                    // The usePaging and stateKey fields carry the localization switch and culture
                    // path, in the same pairing SaveViewState writes.
                    if (LocalizationManager != null)
                    {
                        LocalizationManager.Enabled = persistenceInfo.usePaging;
                        LocalizationManager.CultureXmlPath = persistenceInfo.stateKey;
                    }

                    if (persistenceInfo.dataProvider != null)
                    {
                        // The current provider is closed before the restored one replaces it.
                        if (activeDataProvider != null)
                            activeDataProvider.Close();

                        DataProvider = persistenceInfo.dataProvider;
                    }

                    // Without a provider, none of the report state can be applied, so the update
                    // is ended and loading stops.
                    if (DataProvider == null)
                    {
                        isRestoringState = false;
                        EndUpdate();
                        return;
                    }

                    // The handler is detached while paging is copied, so restoring the page number
                    // does not raise the page-changed logic, then reattached.
                    CellSetPaging.PageNumberUpdated -= new EventHandler(OnCellSetPageNumberUpdated);

                    CellSetPaging.CopyFrom(persistenceInfo.paging);

                    CellSetPaging.PageNumberUpdated += new EventHandler(OnCellSetPageNumberUpdated);

                    if (persistenceInfo.browserSettings != null)
                    {
                        browserSettingsCache = persistenceInfo.browserSettings;
                    }

                    try
                    {
                        byte[] savedData = persistenceInfo.cubeBytes;
                        
                        if (savedData != null)
                        {
                            using (MemoryStream stream = new MemoryStream(savedData))
                            {
                                // Reports are restored from the bytes SaveReports wrote; the
                                // active one is then looked up by the name saved in contextKey.
                                LoadReportsFromStream(stream, true);
                            }


                            Page.Trace.Write("OlapManager", "End loading standard state implemented olapmanager");

                            ApplyReport(OlapReports[persistenceInfo.contextKey], true);

                            if (persistenceInfo.schemaBytes != null)
                            {
                                loadedReport = new OlapReport();
                                using (MemoryStream stream = new MemoryStream(persistenceInfo.schemaBytes))
                                {
                                    loadedReport.LoadReport(stream);
                                }
                            }

                            // A saved template is restored only when none is already set, so a
                            // template assigned earlier in the request is kept.
                            if (persistenceInfo.layoutBytes != null && newOlapReportTemplate == null)
                            {
                                newOlapReportTemplate = new OlapReport();
                                using (MemoryStream stream = new MemoryStream(persistenceInfo.layoutBytes))
                                {
                                    newOlapReportTemplate.LoadReport(stream);
                                }
                            }

                            Page.Trace.Write("OlapManager", "End loading standard state implemented olapmanager");
                        }
                    }
                    finally
                    {
                        // Runs even if report loading throws, so the restoring flag and update
                        // lock are released and the change flags cleared.
                        isRestoringState = false;
                        persistenceLoaded = true;
                        EndUpdate();

                        ClearManagerState();
                    }
                }
                else if ( !UsePageViewState && Page != null && Page.IsPostBack)
                {

                    // No state on a postback that does not use page view state means the session
                    // expired; the error is raised through OnErrorDetected, which may rethrow it.
                    try
                    {
                        OnErrorDetected(new OlapSessionExpiredException());
                    }
                    catch (OlapSessionExpiredException oseexc)
                    {
                        // During a callback the exception is held in pendingException; on a full
                        // postback it is stored in the session for ShowSessionExpiredScript to
                        // display.
                        if (Page.IsCallback)
                        {
                            pendingException = oseexc;
                        }
                        else
                        {
                            // Read by ShowSessionExpiredScript while the page is prepared for rendering.
                            Page.Session[SessionKey + "_fake"] = oseexc;
                        }
                    }
                    catch (ApplicationException aex)
                    {
                        // This exact message sets isUpdating, which stops SaveViewState from
                        // saving state later in the request; other ApplicationExceptions are held
                        // during callbacks or rethrown.
                        if (aex.Message == "YOU LOST YOUR LAST DIMENSION ON THE AXIS.")
                        {
                            isUpdating = true;
                        }
                        else
                        {
                            if (Page.IsCallback)
                            {
                                pendingException = aex;
                            }
                            else
                                throw;
                        }
                    }
                }

                // Marks state loading as done for IsInitialized, whether or not any state was
                // found.
                isDisposed = true;
                Page.Trace.Write("OlapManager", "End loading standard state");
            }
        }

        /// <summary>
        /// Saves state of control (_cubeBrowser + _olapToolbar persistence)
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            // isUpdating makes the save happen at most once per request; SavePersistenceData
            // clears it to allow another save.
            if (Page != null && isUpdating == false)
            {
                ManagerState m = new ManagerState();

                // Store localization settings
                if (LocalizationManager != null)
                {
                    m.usePaging = LocalizationManager.Enabled;
                    m.stateKey = LocalizationManager.CultureXmlPath;
                }


                using (MemoryStream stream = new MemoryStream())
                {
                    // All reports are serialized together; LoadViewState reloads them and picks
                    // the active one by contextKey.
                    SaveReports(stream);


                    m.cubeBytes = stream.ToArray();
                }

                if (NewOlapReportTemplate != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        NewOlapReportTemplate.SaveReport(stream);
                        m.layoutBytes = stream.ToArray();
                    }
                }


                if (loadedReport != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        loadedReport.SaveReport(stream);
                        m.schemaBytes = stream.ToArray();
                    }
                }


                // The current report's name is the key LoadViewState uses to look it up in
                // OlapReports again.
                m.contextKey = CurrentOlapReport.Name;
                // The provider object itself is kept in state and closed here; LoadViewState
                // assigns it back as DataProvider on the next request.
                m.dataProvider = activeDataProvider;

                if (activeDataProvider != null)
                    activeDataProvider.Close();

                m.browserSettings = CubeBrowserSettings;

                // A fresh CellSetPaging copy is stored, so later changes to the live paging object
                // do not alter the saved model.
                m.paging = new Dundas.Olap.Data.CellSetPaging();
                m.paging.CopyFrom(CellSetPaging);

                SaveSessionState(m);

                // Setting the guard after saving means any further SaveViewState call in this
                // request returns only the base state.
                isUpdating = true;
            }

            {
                object state = base.SaveViewState();
                if (state != null)
                    return state;

                // Returning 0 instead of null gives the page a non-null value to pass back to
                // LoadViewState on postback, where the Int32 check recognizes it and skips the
                // base class.
                return 0;
            }
        }


        #endregion


        #region Events' handling


        protected override void OnLoad(EventArgs e)
        {
            if (DataProvider != null)
            {
                try
                {
                    BeginUpdate();

                    // Makes sure at least one report exists: the current report is added, first
                    // taking the first available cube if it names none.
                    if (OlapReports.Count == 0)
                    {
                        // GetCubesInfo is called up to three times here; each call must return the
                        // same list for the check and the index to agree.
                        if (CurrentOlapReport.CubeName == String.Empty && GetCubesInfo() != null && GetCubesInfo().Count > 0)
                        {
                            CurrentCubeName = GetCubesInfo()[0].Name;
                        }

                        OlapReports.Add ( CurrentOlapReport );
                    }
                    else if (CurrentCubeName == String.Empty && GetCubesInfo() != null && GetCubesInfo().Count > 0)
                    {
                        CurrentCubeName = GetCubesInfo()[0].Name;
                    }
                }
                finally
                {
                    EndUpdate();
                    ClearManagerState();
                }
            }

            // With localization on, texts are applied, items re-sorted by ItemOrderComparer, and
            // the current report's name replaced by its localized text.
            if (LocalizationManager.Enabled)
            {
                LocalizationManager.Load();
                LocalizationManager.LoadControl(this);
                Items.Sort(new ItemOrderComparer());
                CurrentOlapReport.Name = GetLocalizationInfo(CurrentOlapReport.Name).Text;
            }

            base.OnLoad(e);
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
        }

        /// <summary>
        /// Used to getches JS method to raise postback event from the client side.
        /// </summary>
        /// <param name="targetControl"></param>
        /// <param name="arguments"></param>
        /// <param name="affectedControlTypes"></param>
        /// <returns></returns>
        public string GetCallbackEventReference(Control targetControl, string arguments, params Type[] affectedControlTypes)
        {
            // The built string is passed as the callback context, not the argument; for target
            // "Grid1", types Button and Label, and arguments "x" it reads
            // "->Grid1||Button,Label->x->->".
            StringBuilder sb = new StringBuilder();

            // Without a target the segment is "->||", with the type list still following.
            if (targetControl != null)
                sb.Append("->" + targetControl.UniqueID + "||");
            else
                sb.Append("->||");

            for (int i = 0; i < affectedControlTypes.Length; i++)
            {
                sb.Append(affectedControlTypes[i].Name);
                if (i < affectedControlTypes.Length - 1)
                    sb.Append(",");

            }

            sb.Append("->" + arguments + "->->");

            // The client variable ScriptArguments is sent as the callback argument, and
            // UpdateClientData handles the response.
            return string.Format("WebForm_DoCallback('{0}',ScriptArguments, UpdateClientData, '{1}', null,true);", UniqueID, sb.ToString());
        }


        /// <summary>
        /// Used to getches JS method to raise postback event from the client side.
        /// </summary>
        /// <param name="targetControl"></param>
        /// <param name="arguments"></param>
        /// <param name="affectedControlTypesList"></param>
        /// <returns></returns>
        public string GetCallbackEventReference(Control targetControl, string arguments, string affectedControlTypesList)
        {
            // Same format as the params overload, but the caller supplies the comma-joined type
            // names as one string.
            StringBuilder sb = new StringBuilder();

            if (targetControl != null)
                sb.Append("->" + targetControl.UniqueID + "||" + affectedControlTypesList);
            else
                sb.Append("->||" + affectedControlTypesList);

            sb.Append("->" + arguments + "->->");

            return string.Format("WebForm_DoCallback('{0}',ScriptArguments, UpdateClientData, '{1}', null,true);", UniqueID, sb.ToString());
        }

        public string GetCallbackCloseDialogScript()
        {
            // The close-dialog script is held as a fixed text in ResourceStrings rather than built
            // here.
            return ResourceStrings.a("ᒭᓞᓗᓍᓊᓜᒬᓑᓊᓛᓝᒗᓝᓘᓙᒭᓒᓊᓕᓘᓐᒑᒒᒉᒨᒉᒭᓞᓗᓍᓊᓜᒬᓑᓊᓛᓝᒗᓝᓘᓙᒭᓒᓊᓕᓘᓐᒑᒒᒗᓌᓕᓘᓜᓎᒑᒒᒉᒣᒉᓟᓘᓒᓍᒑᒙᒒᒤ");
        }

        /// <summary>
        /// Used only in design mode; at run time it always returns false.
        /// </summary>
        bool IsDuplicateSiteName ( Control ctl )
        {
            // Outside the designer no site names can collide, so the check ends here.
            if (!DesignMode)
                return false;

            // Check to see if the targetControl is sited. If it is not, then it isn't contained
            // in the document or the document is not currently being edited, so it should not be rendered.
            if (ctl.Site != null)
            {
                // Get a reference to the designer host service
                IDesignerHost ohost = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));

                if (ohost != null)
                {
                    // Within the design window, check whether the ctl is being rendered by the designer
                    foreach (IComponent ocomponent in ohost.Container.Components)
                    {
                        // Any component in the designer container whose site name matches ctl's,
                        // ignoring case, makes the result false.
                        if (string.Equals(ctl.Site.Name, ocomponent.Site.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The control is being rendered in the Web Form Designer, so don't let it rend again
                            return false;
                        }
                    }
                }
            }
            // Reached when ctl is not sited, no designer host is available, or no site name
            // matched.
            return true;
        }


        #endregion
    }
}
