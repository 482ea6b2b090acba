// The toolbar of the report list: save, load, add, remove, rename and revert the reports of the
// OLAP manager. Its buttons post back through the report list ("Toolbar_<command>").
using System;
using System.ComponentModel;
using System.Web.UI;
using Dundas.Olap.Manager;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Renders one link per allowed report command. With an enabled toolbar, a page and a manager,
    /// each link runs the manager's callback: to the report list with "Toolbar_&lt;command&gt;"
    /// when a list is set, otherwise to this toolbar with the plain command. Execute then applies
    /// the command to the manager.
    /// </summary>
    [ToolboxItem(false)]
    public class OlapReportListToolBar : Dundas.Olap.OlapToolbar, IPostBackEventHandler
    {
        /// <summary>
        /// When set, this list is the callback target, and its manager is preferred over the
        /// toolbar's own.
        /// </summary>
        private OlapReportList reportList;
        private string olapManagerID = string.Empty;
        private bool allowSaving = true;
        private bool allowLoading = true;
        private bool allowAdding = true;
        private bool allowRemoving = true;
        private bool allowRenaming = true;
        private bool allowReverting = true;

        /// <summary>Css class of the buttons; localizable.</summary>
        public string cssImage { get; set; } = "OlapToolbarCommand";

        /// <summary>Css class of a button under the mouse; localizable.</summary>
        public string cssImageHover { get; set; } = "OlapToolbarCommandToggled";

        public void SetReportList(OlapReportList list)
        {
            this.reportList = list;
        }

        public string OlapManagerID
        {
            get { return this.olapManagerID; }
            set
            {
                // Null becomes empty. A nonempty ID is resolved at once against the naming
                // container, so setting it while there is no naming container leaves OlapManager
                // as it was.
                this.olapManagerID = value ?? string.Empty;
                if (this.olapManagerID.Length > 0 && this.NamingContainer != null)
                {
                    this.OlapManager = OlapHelpers.FindControlOrField(this.NamingContainer, this.olapManagerID) as OlapManager;
                }
            }
        }

        public bool AllowReportSaving { get { return this.allowSaving; } set { this.allowSaving = value; } }

        public bool AllowReportLoading { get { return this.allowLoading; } set { this.allowLoading = value; } }

        public bool AllowReportAdding { get { return this.allowAdding; } set { this.allowAdding = value; } }

        public bool AllowReportRemoving { get { return this.allowRemoving; } set { this.allowRemoving = value; } }

        public bool AllowReportRenaming { get { return this.allowRenaming; } set { this.allowRenaming = value; } }

        public bool AllowReportReverting { get { return this.allowReverting; } set { this.allowReverting = value; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            this.RenderButton(writer, "Save", this.allowSaving);
            this.RenderButton(writer, "Load", this.allowLoading);
            this.RenderButton(writer, "Add", this.allowAdding);
            this.RenderButton(writer, "Remove", this.allowRemoving);
            this.RenderButton(writer, "Rename", this.allowRenaming);
            this.RenderButton(writer, "Revert", this.allowReverting);
        }

        /// <summary>The manager of the report list, which finds it once the page is built.</summary>
        private OlapManager Manager
        {
            // Falls back to the toolbar's own OlapManager when there is no list or the list has no
            // manager.
            get { return this.reportList != null && this.reportList.OlapManager != null ? this.reportList.OlapManager : this.OlapManager; }
        }

        /// <summary>The controls that show the current report, refreshed when it changes.</summary>
        internal const string ReportControls = "OlapReportList,AxisBuilder,OlapGrid,OlapChart,CubeDimensionBrowser,CubeSelector";

        private void RenderButton(HtmlTextWriter writer, string command, bool allowed)
        {
            // A command that is not allowed renders nothing at all, not a disabled link.
            if (!allowed)
            {
                return;
            }

            Control target = this.reportList != null ? (Control)this.reportList : this;
            string argument = this.reportList != null ? "Toolbar_" + command : command;
            // Without an enabled toolbar, a page or a manager, the link gets no href or onclick
            // and clicking it does nothing.
            if (this.Enabled && this.Page != null && this.Manager != null)
            {
                // Through the manager's callback: the rename and load dialogs open only there.
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                // "return false;" is appended so the browser does not follow the "#" href after
                // the callback starts.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, this.Manager.GetCallbackEventReference(target, argument, ReportControls) + "return false;");
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.cssImage);
            // The hover class goes out as a custom attribute, not as a class, so it is not applied
            // by this markup itself.
            writer.AddAttribute("hoverclass", this.cssImageHover);
            writer.AddAttribute(HtmlTextWriterAttribute.Title, command);
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.WriteEncodedText(command);
            writer.RenderEndTag();
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // A postback reaches here with the plain command that RenderButton writes when no
            // report list is set.
            this.Execute(eventArgument);
        }

        /// <summary>Runs a report command on the manager.</summary>
        internal void Execute(string command)
        {
            OlapManager manager = this.Manager;
            // Without a manager, every command is ignored without any message.
            if (manager == null)
            {
                return;
            }

            // Unknown commands match no case and do nothing. Each case checks its Allow flag
            // again, so a posted command whose button was hidden is still refused.
            switch (command)
            {
                case "Save":
                    if (this.allowSaving)
                    {
                        // The report takes the controls' state and becomes what Revert returns to.
                        manager.UpdateCurrentReport();
                        manager.SetCurrentOlapReport(manager.CurrentOlapReport);
                    }
                    break;
                case "Load":
                    if (this.allowLoading)
                    {
                        manager.ExecuteLoadReportsDialog();
                    }
                    break;
                case "Add":
                    if (this.allowAdding && manager.CurrentOlapReport != null)
                    {
                        // The new report is a clone of the current one with a fresh name. It is
                        // added to the reports and then made current.
                        OlapReport report = manager.CurrentOlapReport.Clone();
                        report.Name = this.NewReportName(manager);
                        manager.OlapReports.Add(report);
                        manager.SetCurrentOlapReport(report);
                    }
                    break;
                case "Remove":
                    // Removes only while more than one report exists, then makes the first report
                    // current. With a single report, a callback instead registers a script that
                    // shows the one-report message.
                    if (this.allowRemoving && manager.CurrentOlapReport != null && manager.OlapReports.Count > 1)
                    {
                        manager.OlapReports.Remove(manager.CurrentOlapReport);
                        manager.SetCurrentOlapReport(manager.OlapReports[0]);
                    }
                    else if (this.allowRemoving && manager.Page != null && manager.Page.IsCallback)
                    {
                        // The last report stays; the user is told why.
                        manager.RegisterCallbackScriptExpression("oneReport", "alert(" + System.Web.HttpUtility.JavaScriptStringEncode(manager.ReplaceLocalizationKeywords(manager.Messages.OneReportErrorMessage, manager.CurrentOlapReport), true) + ");");
                    }
                    break;
                case "Rename":
                    if (this.allowRenaming)
                    {
                        manager.ExecuteRenameReportDialog();
                    }
                    break;
                case "Revert":
                    if (this.allowReverting)
                    {
                        manager.RevertToOriginalReport();
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a name from the current report's name and the first free number from 2 up.
        /// Example: with "Sales" current and "Sales (2)" taken, it returns "Sales (3)". Adding
        /// while "Sales (2)" is current gives "Sales (2) (2)". The loop has no upper bound and ends
        /// at the first unused name.
        /// </summary>
        private string NewReportName(OlapManager manager)
        {
            string baseName = manager.CurrentOlapReport.Name;
            for (int i = 2; ; i++)
            {
                string name = baseName + " (" + i + ")";
                if (manager.OlapReports.FindByName(name) == null)
                {
                    return name;
                }
            }
        }
    }
}
