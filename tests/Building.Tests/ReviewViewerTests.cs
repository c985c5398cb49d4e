/*
 * Tests for the review viewer, which opens when a review is zoomed from the review search results.
 * Open loads the home page and the search applet, adds reviews 40 and 41 and can replace JSMITH's
 * access rights. Only then does it search and zoom on the first row, so the search finds the new
 * rows under the chosen rights. The tests then move through tabs, navigation, result recording and
 * editing, and check both the page and the BLDGREVIEW table. xUnit calls Dispose after each test,
 * which deletes the rows and resets JSMITH's rights.
 */
using System;
using Xunit;

namespace Building.Tests
{
    /// <summary>The review viewer, opened from the review search; the reviews these tests add (keys 40
    /// and 41, description T8) are removed, and JSMITH's rights restored, after each test.</summary>
    public class ReviewViewerTests : IDisposable
    {
        /// <summary>
        /// Prefix of the rights paths for RESIDENTIAL structural reviews; the rights test appends
        /// action names to it to build individual access-right entries.
        /// </summary>
        const string Types = "CDR/Building/Application Types/RESIDENTIAL/Review/STRUCT/View Review/";

        /// <summary>
        /// Deletes by description rather than key, so every row with the description T8 is removed.
        /// It then leaves JSMITH with the single right 'CDR/Building', whatever an earlier test
        /// granted.
        /// </summary>
        public void Dispose()
        {
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE DESCRIPTION = 'T8'; DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building')");
        }

        /// <summary>Searches reviews from..to and zooms on the first.</summary>
        static WebSession Open(string from, string to, string rights = null)
        {
            var s = new WebSession().Get("/Default.aspx").Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet");
            // INSERT OR IGNORE skips a key that already exists instead of failing. Review 40
            // (JSMITH, due 2031-01-01) and review 41 (BLEE, due 2031-01-02) both hang off
            // application key 2.
            WebSession.Sql("INSERT OR IGNORE INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES "
                + "(40, 2, 5, 8, 'JSMITH', '2031-01-01 00:00:00', 'T8'), (41, 2, 5, 9, 'BLEE', '2031-01-02 00:00:00', 'T8')");
            // The rights text is spliced into VALUES as is, so it must be one or more
            // parenthesized tuples joined by commas; it replaces every right JSMITH held.
            if (rights != null) WebSession.Sql("DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES " + rights);
            // zoom=0:0 opens the first row of the grid, which is the lowest key in the range in
            // these tests.
            return s.Post("btnSearch", "srReviewNo$from", from, "srReviewNo$to", to).Post("gBldgReviews$zoom=0:0");
        }

        [Fact]
        public void ViewerShowsTheTabsStepsEditsAndRecordsAResult()
        {
            var s = Open("40", "41");
            // SUSPDT is stored as '2031-01-01 00:00:00' but shown as 01/01/2031.
            Assert.Equal("40|01/01/2031", s.Value("ebReviewNo") + "|" + s.Value("ebDueDate"));
            Assert.Equal("Alteration", s.Post("tabPage2").Value("ebWorkTypeDesc"));
            Assert.Equal("12 Elm St", s.Post("tabPage3").Value("ebAddress"));
            Assert.Equal("101-22-003", s.Post("btnParcel").Value("ebParcelNumber"));
            // btnClose leaves the parcel view; btNext then steps to review 41, the next review in
            // the searched range 40..41.
            Assert.Equal("41", s.Post("btnClose").Post("btNext").Value("ebReviewNo"));
            Assert.Equal("40", s.Post("btPrevious").Value("ebReviewNo"));
            s.Post("mcPlanRecordResults").Post("btnSaveClose", "ebReviewResult", "AP");
            Assert.Equal("AP", s.Post("tabPage4").Value("ebReviewResult"));
            // Editing the due date happens after the result is recorded, so the final query sees
            // both changes. Here 02/03/2031 typed in the form is stored as 2031-02-03 00:00:00.
            s.Post("tabPage1").Post("btEdit").Post("btSave", "ebDueDate", "02/03/2031");
            Assert.Equal("AP|2031-02-03 00:00:00", WebSession.Sql("SELECT RESULT || '|' || SUSPDT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 40"));
        }

        [Fact]
        public void HistoryRecordsTheSelectedReviewAndWantsOne()
        {
            var s = Open("40", "41").Post("tabHistory");
            // Pressing btnRecordResults with no history row selected must give this message rather
            // than opening the recorder.
            Assert.Contains("Select one or more reviews in the history grid first.", s.Post("btnRecordResults").Html);
            // The selection is a row index, not a key, so the index of the row whose text starts
            // with "41|" is looked up; if no row matches, FindIndex gives -1.
            s.Post("btnRecordResults", "historyGrid$sel", s.Rows("historyGrid").FindIndex(r => r.StartsWith("41|")).ToString());
            Assert.Equal("41", s.Value("ebReviewNo"));
            // History rows start with key|review type|type number|result, so review 41 (TYPENO 9)
            // recorded as DN reads "41|STRUCT|9|DN|".
            Assert.Contains(s.Post("btnSaveClose", "ebReviewResult", "DN").Rows("historyGrid"), r => r.StartsWith("41|STRUCT|9|DN|"));
        }

        [Fact]
        public void RightsHideTabsAndActionsAndRefuseEdit()
        {
            // Grants only Status Codes, View Building Review and View History, so tab 2, the
            // record-results command, the history record button and editing must all be denied.
            var s = Open("40", "40", "('JSMITH', 'CDR/Building/Status Codes'), ('JSMITH', '" + Types + "View Building Review'), ('JSMITH', '" + Types + "View History/View History')");
            Assert.DoesNotContain("tabPage2", s.Html);
            Assert.DoesNotContain("mcPlanRecordResults", s.Html);
            Assert.DoesNotContain("btnRecordResults", s.Post("tabHistory").Html);
            Assert.Contains("You do not have access to edit this review.", s.Post("btEdit").Html);
        }

        [Fact]
        public void ConstraintsOfTheApplicationsStepHideOrLockFields()
        {
            // Reviews 4 and 6 come from the seeded data. The first should hide ebNoOfPages and
            // lock ebApplicationName on tab 2; the second should hide tab 3 entirely.
            var s = Open("4", "4").Post("tabPage2");
            Assert.DoesNotContain("ebNoOfPages", s.Html);
            // The pattern requires disabled= inside the same tag as ebApplicationName, because
            // [^>]* stops at the end of that tag.
            Assert.Matches("ebApplicationName\"[^>]* disabled=", s.Html);
            Assert.DoesNotContain("tabPage3", Open("6", "6").Html);
        }
    }
}
