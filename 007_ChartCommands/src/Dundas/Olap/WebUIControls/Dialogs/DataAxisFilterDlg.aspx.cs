/*
 * Code-behind base for the data axis filter dialog, holding no logic of its own. It declares the
 * protected controls for the value filter, the top/bottom filter and the sorting options, plus the
 * dialog container. It also exposes the request's profile and application instance taken from the
 * current HttpContext.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dundas.Olap.WebUIControls.Dialogs
{
    /// <summary>
    /// Summary description for Controls_DataAxisFilterDlg.
    /// </summary>
    [
    #region Toolbox attributes
        ToolboxItem(false)
    #endregion
    ]
    public class Controls_DataAxisFilterDlg_Ctrl : UserControl
    {
        /// <summary>
        /// These fields are bound by control ID from the dialog markup, so renaming one breaks that
        /// binding.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox checkBoxFilter;
        protected System.Web.UI.WebControls.DropDownList comboBoxFilterCondition;
        protected System.Web.UI.WebControls.TextBox textBoxFilterValue;
        protected System.Web.UI.WebControls.TextBox textBoxFilterValue2;
        protected System.Web.UI.WebControls.DropDownList comboBoxFilterMeasure;
        protected System.Web.UI.WebControls.CheckBox checkBoxFiltertopBottom;
        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomFilterType;
        /// <summary>
        /// A plain TextBox, so the top/bottom count arrives as unvalidated text.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox numericUpDownTopBottomValue;
        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomValueType;
        protected System.Web.UI.WebControls.DropDownList comboBoxTopBottomFilterMeasure;
        protected System.Web.UI.WebControls.CheckBox checkBoxTopFilterBreakHirarchy;
        protected System.Web.UI.WebControls.CheckBox checkBoxSorting;
        protected System.Web.UI.WebControls.DropDownList comboBoxSortOrder;
        protected System.Web.UI.WebControls.DropDownList comboBoxSortingMeasure;
        protected System.Web.UI.WebControls.CheckBox checkBoxSortBreakHirarchy;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivDialog;


        protected DefaultProfile Profile
        {
            // The cast throws InvalidCastException if the configured profile is not a
            // DefaultProfile.
            get { return (DefaultProfile)Context.Profile; }
        }


        protected System.Web.HttpApplication ApplicationInstance
        {
            get { return Context.ApplicationInstance; }
        }

    }
}
