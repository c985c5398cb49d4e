/*
 * Tests the Problems and Log tabs of one review's record-result page, and the problems and log
 * tabs of the review viewer. RecordTab inserts a review with one problem whose key equals the
 * review key, optionally replaces the user's rights, then opens that review and the named tab.
 * Cells reduces each grid row to chosen columns for comparison. Dispose removes the T10 reviews,
 * every problem and log entry for keys 100 to 109, and resets the rights.
 */
using System;
using System.Linq;
using Xunit;

namespace Building.Tests
{
    /// <summary>A review's problems and time log from its tabs; the reviews these tests add (keys 100
    /// to 109, description T10), their problems and log entries are removed, and JSMITH's rights
    /// restored, after each test.</summary>
    public class ProblemLogTests : IDisposable
    {
        /// <summary>
        /// Prefix of the status-code right paths; a test appends its suffix, such as "View
        /// Problems/View Problems/View".
        /// </summary>
        const string Status = "CDR/Building/Status Codes/Review/Record Review Results/";

        public void Dispose()
        {
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE DESCRIPTION = 'T10'; DELETE FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY BETWEEN 100 AND 109;"
                + "DELETE FROM BLDGREVLOG WHERE APBLDGREVIEWKEY BETWEEN 100 AND 109; DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building')");
        }

        /// <summary>Adds JSMITH's review (with a problem when asked) and opens the tab of its record-result page.</summary>
        static WebSession RecordTab(int key, string tab, string rights = null)
        {
            var s = new WebSession().Get("/Default.aspx").Get("/Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet");
            // The seeded problem's key equals the review key, so each test starts with one IPC-305
            // problem.
            WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (" + key + ", 2, 5, 9, 'JSMITH', '2031-01-01 00:00:00', 'T10');"
                + "INSERT INTO BLDGREVPROBLEM (REVIEWPROBLEMKEY, APBLDGREVIEWKEY, CODEVIOLATION) VALUES (" + key + ", " + key + ", 'IPC-305')");
            // rights is raw VALUES tuple text that replaces all of the user's rights; this happens
            // after the list page opened but before the search.
            if (rights != null) WebSession.Sql("DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES " + rights);
            s.Post("button2");
            // Selects the row whose column 1 equals the key and presses Record Result.
            s.Post("button3", "gBldgReviews$sel", s.Rows("gBldgReviews").FindIndex(r => r.Split('|')[1] == key.ToString()).ToString());
            // The tab is posted by name, for example "tpResultInfo$tpgProblems".
            return s.Post("tpResultInfo$" + tab);
        }

        static string[] Cells(WebSession s, string grid, params int[] columns)
        {
            // For each row, joins the requested cells in the order given; row "A|B|C" with columns
            // 2, 0 gives "C|A". A column past the row's end throws IndexOutOfRangeException.
            return s.Rows(grid).Select(r => string.Join("|", columns.Select(c => r.Split('|')[c]))).ToArray();
        }

        [Fact]
        public void ProblemsAreAddedChangedResolvedTogetherAndDeleted()
        {
            // The added problem becomes row 1 after the seeded one, which has no recorded date.
            // Resolving needs a selection. Resolving both rows writes the same code, date and
            // comment into columns 3, 4 and 6. Deleting row 0 leaves only NEC-110 stored.
            var s = RecordTab(100, "tpgProblems").Post("gReviewProblems$add");
            s.Post("btnSave", "ebProblem", "IBC-1604", "ebRecordedDateTime", "12/05/2026 10:00");
            Assert.Equal(new[] { "IPC-305|", "IBC-1604|12/05/2026 10:00" }, Cells(s, "gReviewProblems", 0, 1));
            s.Post("gReviewProblems$edit", "gReviewProblems$sel", "1").Post("btnSave", "ebProblem", "NEC-110");
            Assert.Equal("NEC-110", s.Rows("gReviewProblems")[1].Split('|')[0]);
            Assert.Contains("An entry must be selected from the grid.", s.Post("btnResolve", "gReviewProblems$sel", null).Html);
            s.Post("btnResolve", "gReviewProblems$sel", "0\n1").Post("btnSave", "ebResolveCode", "FX", "ebResolutionDateTime", "12/06/2026", "htmlReviewProblemsComments", "done");
            Assert.Equal(new[] { "FX|12/06/2026|done", "FX|12/06/2026|done" }, Cells(s, "gReviewProblems", 3, 4, 6));
            s.Post("gReviewProblems$delete", "gReviewProblems$sel", "0");
            Assert.Equal("NEC-110", WebSession.Sql("SELECT group_concat(CODEVIOLATION) FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY = 100"));
        }

        [Fact]
        public void TheProblemTypeLookupFillsTheProblem()
        {
            // Searching the problem-type lookup by description returns NEC-110, and selecting it
            // fills the problem field.
            var s = RecordTab(101, "tpgProblems").Post("gReviewProblems$add").Post("btnProblem");
            Assert.Equal(new[] { "NEC-110" }, Cells(s.Post("btnSearch", "ebDescription", "elec"), "gdSearch", 0));
            Assert.Equal("NEC-110", s.Post("btnSelect", "gdSearch$sel", "0").Value("ebProblem"));
        }

        [Fact]
        public void WithoutTheStatusRightsProblemsAreOnlyListed()
        {
            // With only the view-problems right, the seeded problem is still listed, but no add,
            // edit, delete or resolve control appears, on reload as well.
            var s = RecordTab(102, "tpgProblems", "('JSMITH', 'CDR/Building/Application Types'), ('JSMITH', '" + Status + "View Problems/View Problems/View')");
            Assert.Single(s.Rows("gReviewProblems"));
            foreach (string offered in new[] { "$add", "$edit", "$delete", "btnResolve" }) Assert.DoesNotContain(offered, s.Html);
            Assert.DoesNotContain("btnResolve", s.Get(s.Url).Html);
        }

        [Fact]
        public void LogEntriesAreAddedWithTheirHoursChangedAndDeleted()
        {
            // Saving with only a start date gives the required message. The hours column is
            // derived from the two times: 09:00 to 10:30 gives 1.5, and moving the end to 11:00
            // gives 2. Deleting the entry removes it from both grid and table.
            var s = RecordTab(103, "tpgLog").Post("gEventLog$add");
            Assert.Contains("A value is required.", s.Post("btnSave", "ebLogFromDate", "12/05/2026 09:00").Html);
            s.Post("btnSave", "ebLogType", "PLANREV", "ebLogFromDate", "12/05/2026 09:00", "ebLogToDate", "12/05/2026 10:30", "ebStartedBy", "JSMITH");
            Assert.Equal(new[] { "PLANREV|1.5|JSMITH" }, Cells(s, "gEventLog", 0, 3, 4));
            s.Post("gEventLog$edit", "gEventLog$sel", "0").Post("btnSave", "ebLogToDate", "12/05/2026 11:00");
            Assert.Equal(new[] { "2" }, Cells(s, "gEventLog", 3));
            Assert.Empty(s.Post("gEventLog$delete", "gEventLog$sel", "0").Rows("gEventLog"));
            Assert.Equal("0", WebSession.Sql("SELECT COUNT(*) FROM BLDGREVLOG WHERE APBLDGREVIEWKEY = 103"));
        }

        [Fact]
        public void TheViewersProblemsTabEditsProblemsAndLogInPlace()
        {
            // RecordTab serves only to insert review 104 and its problem. A fresh session reaches
            // it through the review search and zoom instead.
            RecordTab(104, "tpgLog");
            var s = new WebSession().Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet")
                .Post("btnSearch", "srReviewNo$from", "104", "srReviewNo$to", "104").Post("gBldgReviews$zoom=0:0").Post("tabPage5");
            // These tabs edit in the grid through the $new$n fields, n being the column. Row 0 is
            // the seeded problem and row 1 the added one, so deleting row 1 leaves "IPC-305|seen".
            s.Post("gReviewProblems$add", "gReviewProblems$new$0", "IBC-1604", "gReviewProblems$new$1", "12/07/2026 08:00");
            s.Post("gReviewProblems$edit", "gReviewProblems$sel", "0", "gReviewProblems$new$7", "seen");
            s.Post("gReviewProblems$delete", "gReviewProblems$sel", "1");
            Assert.Equal(new[] { "IPC-305|seen" }, Cells(s, "gReviewProblems", 0, 7));
            // An unparseable start date is rejected by the grid, and 13:00 to 14:00 gives 1 hour
            // on the log tab.
            Assert.Contains("bad is not a valid value for DateTime.", s.Post("gEventLog$add", "gEventLog$new$0", "SITEVISIT", "gEventLog$new$1", "bad").Html);
            s.Post("gEventLog$add", "gEventLog$new$0", "SITEVISIT", "gEventLog$new$1", "12/07/2026 13:00", "gEventLog$new$3", "12/07/2026 14:00");
            Assert.Equal(new[] { "SITEVISIT|1" }, Cells(s.Post("tabPage7"), "gEventLog", 0, 3));
        }
    }
}
