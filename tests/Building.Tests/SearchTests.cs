using System.Linq;
using Xunit;

namespace Building.Tests
{
    public class SearchTests
    {
        static WebSession OpenSearch()
        {
            var s = new WebSession().Get("/Default.aspx");
            Assert.Contains("Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet", s.Html);
            return s.Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet");
        }

        static string[] ReviewKeys(WebSession s) { return s.Rows("gBldgReviews").Select(r => r.Split('|')[0]).ToArray(); }

        [Fact]
        public void SearchByApplicationNumberListsItsReviewsOnly()
        {
            var s = OpenSearch().Post("btnSearch", "ebApNumber", "B24-0001");
            Assert.Equal(new[] { "2", "3" }, ReviewKeys(s).OrderBy(k => k).ToArray());
        }

        [Fact]
        public void PerformSearchBranches()
        {
            var s = OpenSearch();
            Assert.Equal(new[] { "3", "7" }, ReviewKeys(s.Post("btnSearch", "cbUnassignedOnly", "on")).OrderBy(k => k).ToArray());
            Assert.DoesNotContain("4", ReviewKeys(s.Post("btnSearch", "cbUnassignedOnly", null, "cbNoResultRecorded", "on")));
            Assert.True(ReviewKeys(s.Post("btnSearch", "cbNoResultRecorded", null)).Length >= 6);
            Assert.Empty(ReviewKeys(s.Post("btnSearch", "ebApNumber", "NOSUCH")));
        }
    }
}
