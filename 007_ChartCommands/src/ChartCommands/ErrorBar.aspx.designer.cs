using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dundas.Olap.WebUIControls.Ajax;

namespace ChartCommands
{
    internal class ErrorBarPageBase : ChartEditorContext
    {
        protected global::System.Web.UI.WebControls.Label NoneLabel;

        protected global::System.Web.UI.HtmlControls.HtmlImage FirstPreviewImage;
        protected global::System.Web.UI.HtmlControls.HtmlImage SecondPreviewImage;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton NoneRadio;

        protected global::System.Web.UI.WebControls.Label FirstChoiceLabel;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton FirstChoiceRadio;

        protected global::System.Web.UI.WebControls.Label ModeOneLabel;

        protected global::System.Web.UI.HtmlControls.HtmlImage ThirdPreviewImage;
        protected global::System.Web.UI.HtmlControls.HtmlImage FourthPreviewImage;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton SecondChoiceRadio;

        protected global::System.Web.UI.WebControls.Label ModeTwoLabel;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton ThirdChoiceRadio;

        protected global::System.Web.UI.WebControls.Label ModeThreeLabel;
        protected global::System.Web.UI.HtmlControls.HtmlTable ChoiceTable;

        protected global::System.Web.UI.WebControls.Label ModeFourLabel;
        protected global::System.Web.UI.WebControls.Label ConstantLabel;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton ModeOneRadio;
        protected global::Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor ModeOneValueEditor;
        protected global::System.Web.UI.WebControls.Label ModeFiveLabel;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton ModeTwoRadio;
        protected global::Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor ModeTwoValueEditor;
        protected global::System.Web.UI.WebControls.Label ModeSixLabel;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton ModeThreeRadio;
        protected global::Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor ModeThreeValueEditor;
        protected global::System.Web.UI.WebControls.Label ModeSevenLabel;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton ModeFourRadio;
        protected global::Dundas.Olap.WebUIControls.Ajax.DundasNumericEditor ModeFourValueEditor;
        protected global::System.Web.UI.HtmlControls.HtmlTable ModeTable;
        protected global::System.Web.UI.WebControls.Panel OptionsPanel;
        protected new System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected new System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }
    }
}
