// Where the OLAP client's toolbar places the report list, and its width.
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;

namespace Dundas.Olap
{
    public partial class OlapToolbar
    {
        /// <summary>
        /// Starts at the default value of OlapReportListPlacement until a caller sets it; the
        /// property below reads and writes it without checks.
        /// </summary>
        private OlapReportListPlacement reportListPlacement;
        /// <summary>
        /// Unit.Empty means no width has been chosen, which is not the same as a zero width.
        /// </summary>
        private Unit reportListWidth = Unit.Empty;

        public OlapReportListPlacement ReportListPlacement
        {
            get { return this.reportListPlacement; }
            set { this.reportListPlacement = value; }
        }

        public Unit ReportListWidth
        {
            get { return this.reportListWidth; }
            set { this.reportListWidth = value; }
        }
    }
}
