/*
 * Holds the server controls and context helpers that the 3D chart settings page works with. The
 * derived page reads and sets these protected fields, and the two properties give it the current
 * request's profile and application instance.
 */
using ChartCommands;
using System.Web;

#region Using directives


#endregion Using directives


namespace ChartCommands
{
    #region C# using directives

    using System.ComponentModel.Design;
    using System.Drawing.Configuration;
    using System.Web;
    using System.Web.Profile;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using ChartCommands;
    using Dundas.Olap.WebUIControls;
    using Dundas.Olap.WebUIControls.Ajax;

    #endregion C# using directives

    internal class ChartSettingsPageBase : ChartEditorContext
    {
        /// <summary>
        /// These protected fields are the page's check boxes, labels, numeric editors and tables,
        /// which the derived page reads from and fills in.
        /// </summary>
        protected HtmlTableCell Enable3DCell;
        protected Label Enable3DCaptionLabel;
        protected Label Enable3DLabel;
        protected HtmlInputCheckBox Enable3DCheckBox;
        protected Label RightAngleAxesLabel;
        protected HtmlInputCheckBox RightAngleAxesCheckBox;
        protected Label PerspectiveLabel;
        protected DundasNumericEditor PerspectiveEditor;
        protected Label ClusteredHeadingLabel;
        protected Label ClusteredLabel;
        protected HtmlInputCheckBox ClusteredCheckBox;
        protected Label PointDepthLabel;
        protected DundasNumericEditor PointDepthEditor;
        protected Label PointGapDepthLabel;
        protected DundasNumericEditor PointGapDepthEditor;
        protected HtmlTable OuterTable;
        protected HtmlTable InnerTable;
        protected Label Angle3DLabel;
        protected Label YAngleLabel;
        protected DundasNumericEditor YAngleEditor;
        protected Label XAngleLabel;
        protected DundasNumericEditor XAngleEditor;
        protected Panel SettingsPanel;
        /// <summary>
        /// Returns null when the request's profile is not a DefaultProfile, because the code uses
        /// an "as" cast.
        /// </summary>
        protected DefaultProfile Profile
        {
            get
            {
                return base.Context.Profile as DefaultProfile;
            }
        }
        /// <summary>
        /// Hides the inherited Application member and returns the HttpApplication that is handling
        /// the current request.
        /// </summary>
        protected new HttpApplication Application
        {
            get
            {
                return base.Context.ApplicationInstance;
            }
        }
    }
}
