/*
 * Tests for the reviewer's to-do list and the review calendar, both reached from links on the home
 * page. They rely on seeded reviews due in December 2026, including reviews 2 and 5, and JSMITH is
 * the default reviewer. AddReview inserts extra reviews described T11, which Dispose removes after
 * each test. Keys and Day turn the grids and the month table into strings that can be compared
 * directly.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Building.Tests
{
    /// <summary>The to-do list and the calendar; the reviews these tests add (description T11) are removed after each test.</summary>
    public class ToDoCalendarTests : IDisposable
    {
        /// <summary>
        /// Inserts a review assigned to JSMITH on application key 2 with type number 9. due must be
        /// an ISO date-time text such as 2026-12-17 00:00:00.
        /// </summary>
        static void AddReview(int key, string due) { WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (" + key + ", 2, 5, 9, 'JSMITH', '" + due + "', 'T11')"); }

        public void Dispose() { WebSession.Sql("DELETE FROM BLDGREVIEW WHERE DESCRIPTION = 'T11'"); }

        /// <summary>
        /// link is checked on the home page and then requested relative to the site root.
        /// </summary>
        static WebSession Open(string link)
        {
            var s = new WebSession().Get("/Default.aspx");
            Assert.Contains(link, s.Html);
            return s.Get("/" + link);
        }

        static string[] Keys(WebSession s, string grid) { return s.Rows(grid).Select(r => r.Split('|')[0]).ToArray(); }

        /// <summary>The month view's texts on that day.</summary>
        static string Day(WebSession s, int day) { return Regex.Match(s.Html, "<td id=\"d" + day + "\">" + day + "(.*?)</td>").Groups[1].Value.Replace("<br />", ""); }

        [Fact]
        public void ToDoListShowsMyOpenReviewsOfUnexpiredApplicationsEarliestDueFirstAndRecordingOneDropsIt()
        {
            var s = Open("Open.axd?applet=Welririx.CDR.Building.BldgReviewCheckToDoListApplet");
            // Seeded rows in due order: review 5 (due 12/16/2026) before review 2 (due
            // 12/18/2026).
            Assert.Equal(new[] { "5|200 Main St, Springfield|ELEC|1|B24-0002|COMMERCIAL|11/25/2026 11:00|12/16/2026",
                "2|12 Elm St, Springfield|STRUCT|1|B24-0001|RESIDENTIAL|12/01/2026 09:00|12/18/2026" }, s.Rows("gToDoList"));
            AddReview(70, "2026-12-17 00:00:00");
            // Review 70, due 12/17, sorts between them and appears only after the list is
            // refreshed.
            Assert.Equal(new[] { "5", "70", "2" }, Keys(s.Post("btToDoRefresh"), "gToDoList"));
            // Without a selected row, cmdOnRecordResult must leave the list unchanged.
            Assert.Equal(new[] { "5", "70", "2" }, Keys(s.Post("cmdOnRecordResult"), "gToDoList"));
            // Row 1 is review 70; recording its result moves to the record-result page.
            s.Post("cmdOnRecordResult", "gToDoList$sel", "1");
            Assert.Contains("/BldgReviewRecordResult.aspx", s.Url);
            s.Post("btnSaveClose", "ebReviewResult", "AP");
            // Once review 70 has a result it no longer counts as open and drops out of the list.
            Assert.Equal(new[] { "5", "2" }, Keys(s, "gToDoList"));
            Assert.Equal("AP", WebSession.Sql("SELECT RESULT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 70"));
        }

        [Fact]
        public void ReviewerLookupShowsThatReviewersOpenReviews()
        {
            var s = Open("Open.axd?applet=Welririx.CDR.Building.BldgReviewCheckToDoListApplet");
            Assert.Equal("JSMITH", s.Value("ebReviewer"));
            s.Post("btnReviewerLookup");
            // Row index of MJONES in the lookup grid; the value is -1 if MJONES is missing.
            int row = Keys(s, "gInspectors").ToList().IndexOf("MJONES");
            s.Post("btnSelect", "gInspectors$sel", row.ToString());
            Assert.Equal("MJONES", s.Value("ebReviewer"));
            // MJONES has no open reviews, so reloading empties the list.
            Assert.Empty(s.Post("btnReload").Rows("gToDoList"));
        }

        [Fact]
        public void MonthCountsReviewsPerDueDayWithCompletedAndUnassignedAsOptions()
        {
            var s = Open("Calendar.axd?applet=Welririx.CDR.Building.BldgReviewCalendarApplet");
            Assert.Equal("JSMITH", s.Value("ebEmployees"));
            // ebEmployees takes a comma-separated list of employees; the month shown is December
            // 2026.
            s.Post("btMonth", "ebEmployees", "JSMITH, MJONES", "ebDate", "12/01/2026");
            // Days 16, 18 and 31 each hold one due review, while days 10 and 22 stay empty until
            // completed and unassigned reviews are included.
            Assert.Equal(new[] { "", "1 review(s) due", "1 review(s) due", "", "1 review(s) due" }, new[] { 10, 16, 18, 22, 31 }.Select(d => Day(s, d)));
            s.Post("btMonth", "cbShowCompleted", "on", "cbShowUnassigned", "on");
            Assert.Equal(new[] { "1 review(s) due", "1 review(s) due" }, new[] { 10, 22 }.Select(d => Day(s, d)));
            // An empty employee list must show no counts and no error message.
            s.Post("btMonth", "ebEmployees", "");
            Assert.DoesNotContain("due", s.Html);
            Assert.DoesNotContain("class=\"message\"", s.Html);
        }

        [Fact]
        public void DayViewListsEachReviewAndRescheduleMovesIt()
        {
            var s = Open("Calendar.axd?applet=Welririx.CDR.Building.BldgReviewCalendarApplet");
            AddReview(71, "2026-12-30 00:00:00");
            s.Post("btDay", "ebEmployees", "JSMITH, MJONES", "ebDate", "12/30/2026");
            Assert.Equal(new[] { "71|12/30/2026|JSMITH|Building review|STRUCT review" }, s.Rows("gItems"));
            // 12/32/2026 does not exist, so the reschedule is refused with "Invalid date".
            s.Post("btReschedule", "gItems$sel", "0", "ebNewEmployee", "MJONES", "ebNewDate", "12/32/2026");
            Assert.Contains("Invalid date", s.Html);
            // This post gives only the new date; the stored row afterwards shows MJONES as the
            // assignee and 2026-12-16 as the due date.
            s.Post("btReschedule", "gItems$sel", "0", "ebNewDate", "12/16/2026");
            Assert.Empty(s.Rows("gItems"));
            Assert.Equal("MJONES|2026-12-16 00:00:00", WebSession.Sql("SELECT ASSIGNEDTO || '|' || SUSPDT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 71"));
            Assert.Contains("71|12/16/2026|MJONES|Building review|STRUCT review", s.Post("btDay", "ebDate", "12/16/2026").Rows("gItems"));
            // Day 16 now counts two: the seeded review due that day plus the moved review 71.
            Assert.Equal("2 review(s) due", Day(s.Post("btMonth"), 16));
        }
    }
}
