/*
 * Tests the plan tracking tab of a review's record-result page, where an application's plan copies
 * are assigned to the review, checked out to a reviewer and checked back in at a location. OpenTab
 * inserts one application, two reviews and three copies, the third already out and linked to the
 * other review. It optionally links review 70 to a copy, then opens review 70 and switches to the
 * tab. Copy and LinkedCopy read the stored copy and link state that the tests assert against.
 */
using System;
using System.Linq;
using Xunit;

namespace Building.Tests
{
    /// <summary>Plan copies from the plan tracking tab of JSMITH's review 70 on application 70, whose copies
    /// #1-#3 are keys 70-72 (#3 is out to BLEE for review 71); all removed after each test.</summary>
    public class PlanCopyTests : IDisposable
    {
        public void Dispose()
        {
            // Links are deleted by review key: 70 for links the tests make, 71 for the fixed one,
            // and 73 for the one ACopyThatServedAnotherReviewIsNotOffered adds. Review 73 itself
            // goes with the application 70 reviews.
            WebSession.Sql("DELETE FROM BLDGAPP WHERE APBLDGKEY = 70; DELETE FROM BLDGREVIEW WHERE APBLDGKEY = 70;"
                + "DELETE FROM PLANCOPY WHERE APBLDGKEY = 70; DELETE FROM PLANCOPYREVIEW WHERE APBLDGREVIEWKEY IN (70, 71, 73)");
        }

        /// <summary>
        /// Gives status|reviewer|location. A checked-in copy with no reviewer reads like "1|
        /// |SHELF-A", since status 1 lists as CheckedIn, 2 as CheckedOut, and a free copy's
        /// reviewer is a single space.
        /// </summary>
        static string Copy(int key) { return WebSession.Sql("SELECT COPYSTATUS || '|' || REVIEWER || '|' || LOCATION FROM PLANCOPY WHERE PLANCOPYKEY = " + key); }

        /// <summary>
        /// Comma-joined keys of the copies linked to review 70.
        /// </summary>
        static string LinkedCopy() { return WebSession.Sql("SELECT group_concat(PLANCOPYKEY) FROM PLANCOPYREVIEW WHERE APBLDGREVIEWKEY = 70"); }

        /// <summary>Adds the data (review 70 linked to the copy key given, if any) and opens the tab.</summary>
        static WebSession OpenTab(int linked)
        {
            // Opened before the inserts, so button2 must search again to list review 70.
            var s = new WebSession().Get("/Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet");
            // A linked value above 0 extends the last insert with one more tuple; OpenTab(71) adds
            // ", (71, 70)", linking copy #2 to review 70, while 0 adds nothing.
            WebSession.Sql("INSERT INTO BLDGAPP (APBLDGKEY, APNO, APNAME, PRIORITY, APTYPEKEY, STATUS, EXPDTTM) VALUES (70, 'T12', 'T12', 'Low', 3, 'OPEN', NULL);"
                + "INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT) VALUES (70, 70, 5, 1, 'JSMITH', '2031-01-01 00:00:00'), (71, 70, 6, 1, 'BLEE', NULL);"
                + "INSERT INTO PLANCOPY (PLANCOPYKEY, APBLDGKEY, COPYNO, COPYSTATUS, LOCATION, REVIEWER) VALUES (70, 70, 1, 1, 'SHELF-A', ' '), (71, 70, 2, 1, 'FRONT DESK', ' '), (72, 70, 3, 2, ' ', 'BLEE');"
                + "INSERT INTO PLANCOPYREVIEW (PLANCOPYKEY, APBLDGREVIEWKEY) VALUES (72, 71)" + (linked > 0 ? ", (" + linked + ", 70)" : ""));
            s.Post("button2");
            int row = s.Rows("gBldgReviews").FindIndex(r => r.Split('|')[1] == "70");
            // Selects review 70's row, presses Record Result and switches to the plan tracking
            // tab.
            return s.Post("button3", "gBldgReviews$sel", row.ToString()).Post("tpResultInfo$tpgPlanTracking");
        }

        [Fact]
        public void AssignACopyByNumberOrPickedFromTheCheckedInFreeOnes()
        {
            // With no link, check-out is refused and copy number 9 does not exist. The picker
            // offers only checked-in copies, not #3, and copy #2 at row 1 is saved as key 71.
            var s = OpenTab(0);
            Assert.Empty(s.Rows("gPlanCopies"));
            Assert.Contains("A Copy # is not assigned to this review.", s.Post("btnCheckOut").Html);
            Assert.Contains("Invalid Copy Number", s.Post("btnAssign").Post("btnSave", "ebCopyNo", "9").Html);
            // Picker rows are copy no|status|location; the tab's grid adds the reviewer as its
            // third cell.
            Assert.Equal(new[] { "1|CheckedIn|SHELF-A", "2|CheckedIn|FRONT DESK" }, s.Post("btnCopyNo").Rows("PlanCopyGrid"));
            Assert.Equal("2", s.Post("btnSelect", "PlanCopyGrid$sel", "1").Value("ebCopyNo"));
            Assert.Equal(new[] { "2|CheckedIn| |FRONT DESK" }, s.Post("btnSave").Rows("gPlanCopies"));
            Assert.Equal("71", LinkedCopy());
        }

        [Fact]
        public void ACopyThatServedAnotherReviewIsNotOffered()
        {
            // Copy #2 is checked in but linked to review 73, so the picker offers only #1.
            var s = OpenTab(0);
            WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO) VALUES (73, 70, 6, 2); INSERT INTO PLANCOPYREVIEW (PLANCOPYKEY, APBLDGREVIEWKEY) VALUES (71, 73)");
            Assert.Equal(new[] { "1|CheckedIn|SHELF-A" }, s.Post("btnAssign").Post("btnCopyNo").Rows("PlanCopyGrid"));
        }

        [Fact]
        public void CheckOutToTheReviewerAndBackInAtALocation()
        {
            // Check-out proposes the copy's current location and, once confirmed, records the
            // signed-in user as reviewer. Check-in resets the status to 1 and the reviewer to a
            // space, storing the location and comment given.
            var s = OpenTab(71).Post("btnCheckOut");
            Assert.Equal("FRONT DESK", s.Value("ebLocation"));
            Assert.Equal(new[] { "2|CheckedOut|JSMITH|FRONT DESK" }, s.Post("button1").Rows("gPlanCopies"));
            s.Post("btnCheckIn").Post("button1", "ebLocation", "SHELF-A", "htmlComments", "back");
            Assert.Equal("1| |SHELF-A|back", WebSession.Sql("SELECT COPYSTATUS || '|' || REVIEWER || '|' || LOCATION || '|' || LOGCOMMENTS FROM PLANCOPY WHERE PLANCOPYKEY = 71"));
        }

        [Fact]
        public void ReassignAndCheckOutChecksTheOldCopyIn()
        {
            // After #2 is out, Assign & Check Out lists only the free copy #1 and needs a
            // selection. Picking it checks #1 out at FRONT DESK and checks the old copy 71 back in
            // at the location from ebCheckInLocation.
            var s = OpenTab(71).Post("btnCheckOut").Post("button1").Post("btnAssignCheckOut");
            Assert.Equal(new[] { "1|CheckedIn|SHELF-A" }, s.Rows("gPlanCopy"));
            Assert.Contains("Select Plan Copy from the grid.", s.Post("button1").Html);
            s.Post("button1", "gPlanCopy$sel", "0", "ebLocation", "FRONT DESK", "ebCheckInLocation", "SHELF-A");
            Assert.Equal(new[] { "1|CheckedOut|JSMITH|FRONT DESK" }, s.Rows("gPlanCopies"));
            Assert.Equal("1| |SHELF-A", Copy(71));
        }

        [Fact]
        public void LogHistoryOfThePickedCopyShowsTheCommentsSaved()
        {
            // The second assign and check-out moves the review to another free copy and checks #1
            // back in at SHELF-A. The log of #1 then shows both saved comments run together in one
            // textarea.
            var s = OpenTab(0).Post("btnAssignCheckOut").Post("button1", "gPlanCopy$sel", "0", "htmlComments", "Sent to the fire desk");
            s.Post("btnAssignCheckOut").Post("button1", "gPlanCopy$sel", "0", "ebCheckInLocation", "SHELF-A", "htmlComments", "Back from the fire desk");
            // button3 opens the log dialog even with no row selected.
            Assert.Contains("<h1>Plan Copy Log</h1>", s.Post("btnAssignCheckOut").Post("button3").Html);
            s.Post("btnClose").Post("button3", "gPlanCopy$sel", "0");
            Assert.Equal("1|CheckedIn|SHELF-A", string.Join("|", s.Value("ebCopyNo"), s.Value("ebStatus"), s.Value("ebLocation")));
            Assert.Contains(">Sent to the fire deskBack from the fire desk</textarea>", s.Html);
            Assert.Equal(new[] { "1|CheckedIn|SHELF-A" }, s.Post("btnClose").Rows("gPlanCopy"));
        }

        [Fact]
        public void AssignWithACopyLinkedChangesTheLinkOnly()
        {
            // With #2 linked, Assign also lists #3, which is out to another reviewer. Picking it
            // only moves the link to key 72, leaving copy 72's status, reviewer and location as
            // they were.
            var s = OpenTab(71).Post("btnAssign");
            Assert.Equal(new[] { "1|CheckedIn|SHELF-A", "3|CheckedOut| " }, s.Rows("gPlanCopy"));
            s.Post("button1", "gPlanCopy$sel", "1");
            Assert.Equal("72", LinkedCopy());
            Assert.Equal("2|BLEE| ", Copy(72));
        }
    }
}
