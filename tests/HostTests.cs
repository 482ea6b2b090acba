/*
 * Checks through the shared "site" collection fixture that the root page renders with a view-state
 * field and the form1 form, so it can post back.
 */
using Xunit;

namespace Dundas.Olap.Tests
{
    [Collection("site")]
    public class HostTests
    {
        readonly SiteServer site;
        public HostTests(SiteServer site) { this.site = site; }

        [Fact]
        public void StartCommandServesDefaultPageWithPostback()
        {
            string page = site.Get("");
            Assert.Contains("__VIEWSTATE", page);
            Assert.Contains("form1", page);
        }
    }
}
