/*
 * Tests the list of reviews awaiting the reviewer's result and the single-review record page
 * opened from it. ListWith opens the list, inserts open T6 reviews and searches by reviewer.
 * OpenReview selects the first given key by grid position and presses Record Result. Keys and Row
 * map review keys to grid positions through column 1. Dispose removes the T6 reviews and the
 * problems keyed 60 to 69, and resets the rights path that SaveIsDisabledWithoutTheRecordRight
 * narrows.
 */
using System;
using System.Linq;
using Xunit;

namespace Building.Tests
{
    /// <summary>Reviews awaiting my result (JSMITH) and recording one; the reviews these tests add
    /// (keys 60 and up, description T6) are removed after each test.</summary>
    public class RecordResultTests : IDisposable
    {
        const string List = "/Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet";

        public void Dispose()
        {
            // The rights rows are updated in place rather than replaced, resetting only their
            // path.
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE DESCRIPTION = 'T6'; DELETE FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY BETWEEN 60 AND 69;"
                + "UPDATE ACCESSRIGHT SET PATH = 'CDR/Building' WHERE EMPLOYEEID = 'JSMITH'");
        }

        static string[] Keys(WebSession s) { return s.Rows("gBldgReviews").Select(r => r.Split('|')[1]).ToArray(); }

        /// <summary>Opens the list (its search makes the database), adds open structural reviews of
        /// JSMITH and searches again.</summary>
        static WebSession ListWith(params int[] keys)
        {
            var s = new WebSession().Get(List);
            foreach (int k in keys)
                WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (" + k + ", 2, 5, 9, 'JSMITH', '2031-01-01 00:00:00', 'T6')");
            // Searches with the reviewer field set, so only that reviewer's open reviews are
            // listed.
            return s.Post("button2", "ebReviewer", "JSMITH");
        }

        /// <summary>The list with those reviews added, recording the first.</summary>
        static WebSession OpenReview(params int[] keys)
        {
            // Needs at least one key, since keys[0] is read.
            var s = ListWith(keys);
            return s.Post("button3", "gBldgReviews$sel", Row(s, keys[0]));
        }

        /// <summary>
        /// The grid position as text, or "-1" if the key is not listed.
        /// </summary>
        static string Row(WebSession s, int key) { return Array.IndexOf(Keys(s), key.ToString()).ToString(); }

        [Fact]
        public void GridEventRecordsOneSelectedReviewOrTheGroupOfSeveral()
        {
            // The grid's list event with no selection stays on the list without a message, and
            // with one row it opens that review. ListWith() searches again so 60 and 61 are
            // listed, and two rows open the group page, where AP is saved on both. Review 63 is
            // deleted after the list shows it, so loading it fails and no save control is offered.
            var s = ListWith(60, 61);
            Assert.Contains("60", Keys(s.Post("gBldgReviews$list")));
            Assert.DoesNotContain("class=\"message\"", s.Html);
            Assert.Equal("61", s.Post("gBldgReviews$list", "gBldgReviews$sel", Row(s, 61)).Value("ebReviewNo"));
            s = ListWith();
            s.Post("gBldgReviews$list", "gBldgReviews$sel", Row(s, 60) + "\n" + Row(s, 61)).Post("nbSave", "ebRevResult", "AP");
            Assert.Equal("2", WebSession.Sql("SELECT COUNT(*) FROM BLDGREVIEW WHERE DESCRIPTION = 'T6' AND RESULT = 'AP'"));
            s = ListWith(62, 63);
            WebSession.Sql("DELETE FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 63");
            s.Post("gBldgReviews$list", "gBldgReviews$sel", Row(s, 62) + "\n" + Row(s, 63));
            Assert.Contains("Could not load Review: 63", s.Html);
            Assert.DoesNotContain("nbSave", s.Html);
        }

        [Fact]
        public void RecordByGroupPutsThePickedGroupInTheGroupBox()
        {
            // Record by Group opens the application-group picker, and row 0 fills the group name.
            Assert.Equal("Downtown projects", ListWith().Post("button7").Post("btnSelect", "gApplicationGroups$sel", "0").Value("ebGroupName"));
        }

        [Fact]
        public void ListShowsMyOpenReviewsAndApprovingOneDropsIt()
        {
            // The home page links to the list; Substring drops the leading slash.
            Assert.Contains(List.Substring(1), new WebSession().Get("/Default.aspx").Html);
            var s = OpenReview(60);
            Assert.Equal("60", s.Value("ebReviewNo"));
            // Save & Close with AP returns to the list without 60. Every remaining row has the
            // signed-in reviewer in column 4 and a blank column 8. Result, result-by and the date
            // part of the result timestamp are stored.
            s.Post("btnSaveClose", "ebReviewResult", "AP");
            Assert.DoesNotContain("60", Keys(s));
            Assert.All(s.Rows("gBldgReviews"), r => Assert.Equal("JSMITH| ", string.Join("|", r.Split('|')[4], r.Split('|')[8])));
            Assert.Equal("AP|JSMITH|" + DateTime.Today.ToString("yyyy-MM-dd"), WebSession.Sql("SELECT RESULT || '|' || RESULTBY || '|' || substr(RESULTDTTM, 1, 10) FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 60"));
        }

        [Fact]
        public void RecordingNeedsASelectionAndAValidCode()
        {
            // Record Result needs a selection, an unknown code is refused, and the result stays a
            // single space.
            Assert.Contains("No reviews are selected in the grid.", new WebSession().Get(List).Post("button3").Html);
            Assert.Contains("Invalid Review Result", OpenReview(61).Post("btnAssignReview", "ebReviewResult", "ZZ").Html);
            Assert.Equal(" ", WebSession.Sql("SELECT RESULT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 61"));
        }

        [Fact]
        public void ReReviewResultSchedulesTheNextReview()
        {
            // RR asks for the next review. An assignee alone gives the required message, and an
            // unparseable due date gives the field's invalid message. A valid pair keeps review 62
            // open with RR stored and adds exactly one unrecorded review for the other reviewer at
            // that due date.
            var s = OpenReview(62).Post("btnAssignReview", "ebReviewResult", "RR");
            Assert.Contains("A value is required.", s.Post("btnOkay", "ebAssign", "MJONES").Html);
            Assert.Contains("id=\"ebDueDate_msg\">Invalid value", s.Post("btnOkay", "ebDueDate", "next friday").Html);
            s.Post("btnOkay", "ebAssign", "MJONES", "ebDueDate", "01/15/2031");
            Assert.Equal("62", s.Value("ebReviewNo"));
            Assert.Equal("RR", WebSession.Sql("SELECT RESULT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 62"));
            Assert.Equal("1", WebSession.Sql("SELECT COUNT(*) FROM BLDGREVIEW WHERE DESCRIPTION = 'T6' AND ASSIGNEDTO = 'MJONES' AND SUSPDT = '2031-01-15 00:00:00' AND RESULT = ' '"));
        }

        [Fact]
        public void ConfirmingResultWithAnOpenProblemResolvesIt()
        {
            var s = OpenReview(63);
            // The problem is inserted after the review opens, so it is open when CF is saved. The
            // resolution code FX is stored on it, and Cancel returns to a list without 63.
            WebSession.Sql("INSERT INTO BLDGREVPROBLEM (REVIEWPROBLEMKEY, APBLDGREVIEWKEY, CODEVIOLATION) VALUES (63, 63, 'IBC-1604')");
            s.Post("btnAssignReview", "ebReviewResult", "CF");
            Assert.Contains("<h1>Resolution Information</h1>", s.Html);
            s.Post("btnOkay", "EBResolution", "FX");
            Assert.Equal("CF|FX", WebSession.Sql("SELECT r.RESULT || '|' || p.RESOLUTIONCODE FROM BLDGREVIEW r JOIN BLDGREVPROBLEM p ON p.APBLDGREVIEWKEY = r.APBLDGREVIEWKEY WHERE r.APBLDGREVIEWKEY = 63"));
            Assert.DoesNotContain("63", Keys(s.Post("btnCancel")));
        }

        [Fact]
        public void PickerListsTheTypesCodesAndReturnsOne()
        {
            // The result field is posted empty, so the picker lists the type's AP and RI, and row
            // 1 returns RI.
            var s = OpenReview(64).Post("btnResultCode", "ebReviewResult", "");
            Assert.Equal(new[] { "AP|Approved||", "RI|Request re-inspection||" }, s.Rows("gReviewResult"));
            Assert.Equal("RI", s.Post("btnSelect", "gReviewResult$sel", "1").Value("ebReviewResult"));
        }

        [Fact]
        public void NextAndPreviousStepThroughTheListWithNoTabOpened()
        {
            // The review opens on 65. Next goes to 66, Next again on the last review stays on 66
            // without a message, and Previous returns to 65.
            var s = OpenReview(65, 66);
            Assert.Equal("66", s.Post("button2").Value("ebReviewNo"));
            Assert.DoesNotContain("class=\"message\"", s.Html);
            Assert.Equal("66", s.Post("button2").Value("ebReviewNo"));
            Assert.Equal("65", s.Post("button1").Value("ebReviewNo"));
            Assert.DoesNotContain("class=\"message\"", s.Html);
        }

        [Fact]
        public void SearchByAnotherReviewerListsTheirOpenReviews()
        {
            var s = new WebSession().Get(List);
            WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (69, 2, 5, 9, 'MJONES', '2031-01-01 00:00:00', 'T6')");
            // Another reviewer's review is listed only when searched for by that reviewer, not in
            // the default list.
            Assert.Equal(new[] { "69" }, Keys(s.Post("button2", "ebReviewer", "MJONES")));
            Assert.DoesNotContain("69", Keys(new WebSession().Get(List)));
        }

        [Fact]
        public void TabsOpenAndTheApplicationZoomShowsTheApplication()
        {
            var s = OpenReview(67);
            // The comments tab renders its editor. The application viewer shows application 2's
            // number, and Close returns to review 67.
            Assert.Contains("hcComments", s.Post("tpResultInfo$tpgComments").Html);
            Assert.Equal("B24-0001", s.Post("btnApplicationViewer").Value("ebApplicationNumber"));
            Assert.Equal("67", s.Post("btnClose").Value("ebReviewNo"));
        }

        [Fact]
        public void SaveIsDisabledWithoutTheRecordRight()
        {
            new WebSession().Get(List);
            // The rights are narrowed before the review opens, so the page renders Save disabled.
            WebSession.Sql("UPDATE ACCESSRIGHT SET PATH = 'CDR/Building/Application Types' WHERE EMPLOYEEID = 'JSMITH'");
            Assert.Contains("value=\"Save\" disabled=\"disabled\"", OpenReview(68).Html);
        }
    }
}
