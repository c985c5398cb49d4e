/*
 * Tests for the building review search applet: filters, the application group lookup, assigning
 * reviews from the grid or the map, and deleting a review. Most tests rely on seeded reviews, such
 * as keys 2 to 7 on applications B24-0001 and B24-0002. The assign and delete tests add their own
 * reviews with keys of 80 and above through SearchAdded. The last step of each such test deletes
 * them, so the deletion runs only when every assertion before it has passed.
 */
using System.Linq;
using Xunit;

namespace Building.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Before opening the applet, checks that the home page offers a link to it.
        /// </summary>
        static WebSession OpenSearch()
        {
            var s = new WebSession().Get("/Default.aspx");
            Assert.Contains("Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet", s.Html);
            return s.Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet");
        }

        /// <summary>
        /// Grid rows are pipe-separated text, and the review key is the first column.
        /// </summary>
        static string[] ReviewKeys(WebSession s) { return s.Rows("gBldgReviews").Select(r => r.Split('|')[0]).ToArray(); }

        [Fact]
        public void SearchByApplicationNumberListsItsReviewsOnly()
        {
            var s = OpenSearch().Post("btnSearch", "ebApNumber", "B24-0001");
            // Sorted before comparing, so the grid's own row order does not matter here.
            Assert.Equal(new[] { "2", "3" }, ReviewKeys(s).OrderBy(k => k).ToArray());
        }

        [Fact]
        public void SearchByApplicationGroupListsItsApplicationsReviewsOnly()
        {
            // Opens the group lookup and selects its first row, which must fill ebGroupName with
            // that group's name.
            var s = OpenSearch().Post("btnGroupName").Post("btnSelect", "gApplicationGroups$sel", "0");
            Assert.Equal("Downtown projects", s.Value("ebGroupName"));
            Assert.Contains("4", ReviewKeys(s.Post("btnSearch")));
            // Column 1 of a search row is the application number; every review found must belong
            // to B24-0002.
            Assert.All(s.Rows("gBldgReviews"), r => Assert.Equal("B24-0002", r.Split('|')[1]));
            Assert.Empty(ReviewKeys(s.Post("btnSearch", "ebGroupName", "Residential additions")));
            // A second applet, the record-result search, filters by group with button2. Its rows
            // carry the application number first and the group name last.
            var list = new WebSession().Get("/Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet").Post("button2", "ebGroupName", "Downtown projects").Rows("gBldgReviews");
            Assert.NotEmpty(list);
            Assert.All(list, r => Assert.Equal("B24-0002|Downtown projects", r.Split('|')[0] + "|" + r.Split('|').Last()));
        }

        [Fact]
        public void PerformSearchBranches()
        {
            var s = OpenSearch();
            // With only unassigned reviews wanted, the seeded reviews 3 and 7 are expected.
            Assert.Equal(new[] { "3", "7" }, ReviewKeys(s.Post("btnSearch", "cbUnassignedOnly", "on")).OrderBy(k => k).ToArray());
            // The second search gives null for cbUnassignedOnly and sets cbNoResultRecorded;
            // review 4 must then be left out.
            Assert.DoesNotContain("4", ReviewKeys(s.Post("btnSearch", "cbUnassignedOnly", null, "cbNoResultRecorded", "on")));
            // With both filters given as null, at least six reviews are expected.
            Assert.True(ReviewKeys(s.Post("btnSearch", "cbNoResultRecorded", null)).Length >= 6);
        }

        /// <summary>Adds reviews with the given keys (80 and up, seen by no other test) and searches for them.</summary>
        static WebSession SearchAdded(params int[] keys)
        {
            var s = OpenSearch();
            // Builds one VALUES list. For keys 81 and 82 it gives (81, 2, 5, '2031-01-01'),(82, 2,
            // 5, '2031-01-01') and a search range of 81..82; a single key 83 searches 83..83. keys
            // must not be empty, since Min and Max would then throw.
            WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, SUSPDT) VALUES " + string.Join(",", keys.Select(k => "(" + k + ", 2, 5, '2031-01-01')")));
            return s.Post("btnSearch", "srReviewNo$from", keys.Min().ToString(), "srReviewNo$to", keys.Max().ToString());
        }

        /// <summary>
        /// Columns 3 and 4 are the assignee and department; an empty department yields "BLEE|".
        /// </summary>
        static string[] AssignedAndDepartment(WebSession s) { return s.Rows("gBldgReviews").Select(r => r.Split('|')[3] + "|" + r.Split('|')[4]).ToArray(); }

        [Fact]
        public void AssignTwoReviewsToAnEmployeeThenToADepartment()
        {
            // Selections are row indexes separated by "\n", so "0\n1" picks both added reviews;
            // cbAssignToEmp makes ebAssignedTo apply.
            var s = SearchAdded(81, 82).Post("mcReviewAssignTo", "gBldgReviews$sel", "0\n1").Post("btnSave", "ebAssignedTo", "BLEE", "cbAssignToEmp", "on");
            Assert.Contains("Reviews assigned successfully", s.Html);
            Assert.Equal(new[] { "BLEE|", "BLEE|" }, AssignedAndDepartment(s.Post("btnSearch")));
            // Assigning by department must keep the employee set before, giving BLEE|FIRE on both
            // rows.
            s.Post("mcReviewAssignTo", "gBldgReviews$sel", "0\n1").Post("btnSave", "ebDepartment", "FIRE", "cbAssignToDepartment", "on");
            Assert.Equal(new[] { "BLEE|FIRE", "BLEE|FIRE" }, AssignedAndDepartment(s.Post("btnSearch")));
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE APBLDGREVIEWKEY IN (81, 82)");
        }

        [Fact]
        public void AssignTheReviewsCheckedOnTheMap()
        {
            var s = SearchAdded(84, 85, 86);
            // The map lists the same reviews as the search without showing a message.
            Assert.Equal(new[] { "84", "85", "86" }, ReviewKeys(s.Post("MapDrawer1")));
            Assert.DoesNotContain("class=\"message\"", s.Html);
            // Unlike the grid, the map selection holds review keys (84 and 86), not row indexes;
            // review 85 must stay unassigned.
            s.Post("MapDrawer1", "MapDrawer1$sel", "84\n86").Post("btnSave", "ebAssignedTo", "BLEE", "cbAssignToEmp", "on");
            Assert.Equal("84|86", WebSession.Sql("SELECT group_concat(APBLDGREVIEWKEY, '|') FROM BLDGREVIEW WHERE ASSIGNEDTO = 'BLEE' AND APBLDGREVIEWKEY BETWEEN 84 AND 86"));
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE APBLDGREVIEWKEY IN (84, 85, 86)");
        }

        [Fact]
        public void DeleteAReviewAfterCancellingOnce()
        {
            var s = SearchAdded(83).Post("mcDeleteReview", "gBldgReviews$sel", "0");
            // A problem row and a log row are added for review 83. The count query at the end
            // checks that deleting the review removes them too.
            WebSession.Sql("INSERT INTO BLDGREVPROBLEM (APBLDGREVIEWKEY, CODEVIOLATION) VALUES (83, 'IBC-1604'); INSERT INTO BLDGREVLOG (APBLDGREVIEWKEY, LOGTYPE) VALUES (83, 'PLAN')");
            Assert.Contains("Delete Review # 83?", s.Html);
            // Cancel must keep review 83 in the grid.
            Assert.Equal(new[] { "83" }, ReviewKeys(s.Post("btnCancel")));
            s.Post("mcDeleteReview", "gBldgReviews$sel", "0").Post("btnOK");
            Assert.Contains("Review # 83 was deleted.", s.Html);
            Assert.Empty(ReviewKeys(s));
            Assert.Equal("0", WebSession.Sql("SELECT (SELECT COUNT(*) FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 83) + (SELECT COUNT(*) FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY = 83) + (SELECT COUNT(*) FROM BLDGREVLOG WHERE APBLDGREVIEWKEY = 83)"));
        }

        [Fact]
        public void AssignAndDeleteNeedASelection()
        {
            // A search with no criteria fills the grid. Assign needs at least one selected row,
            // and delete refuses two rows because it needs exactly one.
            var s = OpenSearch().Post("btnSearch").Post("mcReviewAssignTo");
            Assert.Contains("Select at least one entry from the grid.", s.Html);
            Assert.Contains("Select exactly one entry from the grid.", s.Post("mcDeleteReview", "gBldgReviews$sel", "0\n1").Html);
        }
    }
}
