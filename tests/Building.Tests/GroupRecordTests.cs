/*
 * Tests recording one result for several selected reviews at once, driving the web pages through
 * WebSession and checking the stored rows with direct SQL. Each test inserts its reviews through
 * OpenGroup, which searches the list again so the new rows appear, selects them by grid position
 * and presses Record Result to reach the group page. Results reads the stored result codes back in
 * key order. Dispose undoes every row and right a test may have changed, so each test starts from
 * a single Building right and no T7 reviews.
 */
using System;
using System.Linq;
using Xunit;

namespace Building.Tests
{
    /// <summary>Recording one result for several reviews of JSMITH; the reviews these tests add (keys
    /// 70 to 79, description T7) and their problems are removed after each test.</summary>
    public class GroupRecordTests : IDisposable
    {
        /// <summary>
        /// Applet URL of the record-result search list; every test opens it before its first direct
        /// insert.
        /// </summary>
        const string List = "/Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet";

        public void Dispose()
        {
            // Problems go first because their subquery finds the T7 reviews, which the next
            // statement deletes. The extra code AA is removed in case its test did not delete it.
            // The user's rights are replaced outright with the one Building path, which undoes the
            // narrowing in ReviewsWithoutTheRecordRightAreRefused.
            WebSession.Sql("DELETE FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY IN (SELECT APBLDGREVIEWKEY FROM BLDGREVIEW WHERE DESCRIPTION = 'T7');"
                + "DELETE FROM BLDGREVIEW WHERE DESCRIPTION = 'T7'; DELETE FROM BLDGREVIEWRESULT WHERE CODE = 'AA';"
                + "DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building')");
        }

        /// <summary>
        /// keys is a comma-separated list placed verbatim inside IN (...), and the inner ORDER BY
        /// fixes the order group_concat joins in. For example, "70, 71" with 70 approved and 71 not
        /// yet recorded gives "AP| ", because an unrecorded result is stored as a single space.
        /// </summary>
        static string Results(string keys) { return WebSession.Sql("SELECT group_concat(RESULT, '|') FROM (SELECT RESULT FROM BLDGREVIEW WHERE APBLDGREVIEWKEY IN (" + keys + ") ORDER BY APBLDGREVIEWKEY)"); }

        /// <summary>Opens my list, adds reviews given as "key:review type:application", searches again,
        /// selects them and presses Record Result.</summary>
        static WebSession OpenGroup(params string[] reviews)
        {
            // The page is fetched before the rows exist, so its first listing lacks them; button2
            // below searches again to bring them in.
            var s = new WebSession().Get(List);
            // Each argument such as "70:5:2" splits into key, review type key and application key,
            // and the insert places the application (r[2]) before the review type (r[1]). The T7
            // description is what Dispose deletes by.
            foreach (string[] r in reviews.Select(x => x.Split(':')))
                WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (" + r[0] + ", " + r[2] + ", " + r[1] + ", 9, 'JSMITH', '2031-01-01 00:00:00', 'T7')");
            // Column 1 of each grid row is the review key, so keys[i] is the key shown at grid
            // position i.
            string[] keys = s.Post("button2").Rows("gBldgReviews").Select(r => r.Split('|')[1]).ToArray();
            // The selection is the newline-joined grid positions of the given reviews. With keys
            // ["71","70","72"] and reviews 70, 71, 72 it is "1\n0\n2"; a key missing from the grid
            // would give -1.
            return s.Post("button3", "gBldgReviews$sel", string.Join("\n", reviews.Select(r => Array.IndexOf(keys, r.Split(':')[0]).ToString())));
        }

        /// <summary>
        /// The query string is cut off before matching the group page. Saving with actual time 1.5
        /// returns to the search list, stores AP on all three, and writes the time on review 71 as
        /// a sample of each.
        /// </summary>
        [Fact]
        public void ApprovingThreeReviewsRecordsEach()
        {
            var s = OpenGroup("70:5:2", "71:5:2", "72:5:2");
            Assert.EndsWith("BldgReviewRecordResultGroup.aspx", s.Url.Split('?')[0]);
            s.Post("nbSave", "ebRevResult", "AP", "ebActualTime", "1.5");
            Assert.Contains("BldgReviewRecordResultSearch", s.Html);
            Assert.Equal("AP|AP|AP", Results("70, 71, 72"));
            Assert.Equal("1.5", WebSession.Sql("SELECT ACTUALTIME FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 71"));
        }

        /// <summary>
        /// Review 71 has type 6, whose codes do not include AP. The message names review 71, while
        /// review 70 is still saved, so the results read "AP| ".
        /// </summary>
        [Fact]
        public void ReviewsWhoseTypeRefusesTheCodeAreNamed()
        {
            var s = OpenGroup("70:5:2", "71:6:2").Post("nbSave", "ebRevResult", "AP");
            Assert.Contains("Following Reveiw(s) do not allow result code (AP)", s.Html);
            Assert.Contains("Review# 71", s.Html);
            Assert.Equal("AP| ", Results("70, 71"));
        }

        /// <summary>
        /// The rights are narrowed after the group page has loaded, so review 71 (type 2,
        /// application 4) is refused by the check made at save while 70 is saved. A new group of
        /// two such reviews then opens with Save disabled.
        /// </summary>
        [Fact]
        public void ReviewsWithoutTheRecordRightAreRefused()
        {
            var s = OpenGroup("70:5:2", "71:2:4");
            WebSession.Sql("UPDATE ACCESSRIGHT SET PATH = 'CDR/Building/Application Types' WHERE EMPLOYEEID = 'JSMITH';"
                + "INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building/Status Codes/Review/Record Review Results/View/Status/OPEN')");
            Assert.Contains("You may not record results for review(s) 71.", s.Post("nbSave", "ebRevResult", "AP").Html);
            Assert.Equal("AP| ", Results("70, 71"));
            Assert.Contains("value=\"Save\" disabled=\"disabled\"", OpenGroup("72:2:4", "73:2:4").Html);
        }

        /// <summary>
        /// RP asks for the re-review. Confirming with an assignee and a due date adds one new T7
        /// review per selected review, which is why the count is 2. The group page is then left
        /// with Save disabled, and Cancel goes back to the search.
        /// </summary>
        [Fact]
        public void RescheduleResultSchedulesANextReviewForEach()
        {
            var s = OpenGroup("70:5:2", "71:5:2").Post("nbSave", "ebRevResult", "RP");
            Assert.Contains("<h1>Re-Review</h1>", s.Html);
            s.Post("btnOkay", "ebAssign", "MJONES", "ebDueDate", "02/01/2031");
            Assert.Contains("value=\"Save\" disabled=\"disabled\"", s.Html);
            Assert.Equal("RP|RP", Results("70, 71"));
            Assert.Equal("2", WebSession.Sql("SELECT COUNT(*) FROM BLDGREVIEW WHERE DESCRIPTION = 'T7' AND ASSIGNEDTO = 'MJONES' AND SUSPDT = '2031-02-01 00:00:00'"));
            Assert.Contains("BldgReviewRecordResultSearch", s.Post("btnCancel").Html);
        }

        /// <summary>
        /// The problem is added after the page loads, so only review 71 has an open problem when CF
        /// is saved. The resolution dialog's code WV is stored on that problem, with both resolver
        /// and result-by set to the signed-in user.
        /// </summary>
        [Fact]
        public void ResolveResultWithOpenProblemsAsksForTheResolution()
        {
            var s = OpenGroup("70:5:2", "71:5:2");
            WebSession.Sql("INSERT INTO BLDGREVPROBLEM (APBLDGREVIEWKEY, CODEVIOLATION, COMMENTS) VALUES (71, 'IBC-1604', 'Beam')");
            s.Post("nbSave", "ebRevResult", "CF");
            Assert.Contains("<h1>Resolution Information</h1>", s.Html);
            s.Post("btnOkay", "EBResolution", "WV");
            Assert.Equal("CF|CF", Results("70, 71"));
            Assert.Equal("WV|JSMITH|JSMITH", WebSession.Sql("SELECT p.RESOLUTIONCODE || '|' || p.RESOLVEDBY || '|' || r.RESULTBY FROM BLDGREVPROBLEM p JOIN BLDGREVIEW r ON r.APBLDGREVIEWKEY = p.APBLDGREVIEWKEY WHERE p.APBLDGREVIEWKEY = 71"));
        }

        /// <summary>
        /// Both reviews are type 5, whose codes are AP and RI; each row has four cells, the last
        /// two empty. Posting null clears the effective-only box and still lists two. The code
        /// field must be posted as "" because it still holds AP from the previous search. Row 0 of
        /// the final single-row grid is RI.
        /// </summary>
        [Fact]
        public void PickerSearchesTheTypesEffectiveCodesAndReturnsOne()
        {
            var s = OpenGroup("70:5:2", "71:5:2").Post("btnResultCode");
            Assert.Equal(new[] { "AP|Approved||", "RI|Request re-inspection||" }, s.Rows("gReviewResult"));
            Assert.Equal(new[] { "AP|Approved||" }, s.Post("btnSearch", "ebResultCode", "AP").Rows("gReviewResult"));
            Assert.Equal(2, s.Post("btnSearch", "ckEffectiveOnly", null).Rows("gReviewResult").Count);
            Assert.Equal(new[] { "RI|Request re-inspection||" }, s.Post("btnSearch", "ebResultCode", "", "ebCodeDesc", "req").Rows("gReviewResult"));
            Assert.Equal("RI", s.Post("btnSelect", "gReviewResult$sel", "0").Value("ebRevResult"));
        }

        /// <summary>
        /// The session is opened before the insert, as in the helpers.
        /// </summary>
        [Fact]
        public void PickerDeletesOnlyCodesNotInUse()
        {
            new WebSession().Get(List);
            const string InUse = "The result code cannot be deleted because it is currently in use.";
            // AA is a code that no review uses.
            WebSession.Sql("INSERT INTO BLDGREVIEWRESULT (CODE, DESCRIPTION, RESULTACTION) VALUES ('AA', 'Unused', 0)");
            var s = OpenGroup("70:5:2", "71:6:2").Post("btnResultCode").Post("btnSearch", "ebResultCode", "A");
            // Row 1 of the search for "A" is a code in use, so deleting it alone, or together with
            // row 0, shows the in-use message. Searching for AA and deleting its only row then
            // removes it, while AP remains.
            Assert.Contains(InUse, s.Post("gReviewResult$delete", "gReviewResult$sel", "1").Html);
            Assert.Contains(InUse, s.Post("gReviewResult$delete", "gReviewResult$sel", "0\n1").Html);
            s.Post("btnSearch", "ebResultCode", "AA").Post("gReviewResult$delete", "gReviewResult$sel", "0");
            Assert.Equal("AP|0", WebSession.Sql("SELECT group_concat(CODE) || '|' || (SELECT COUNT(*) FROM BLDGREVIEWRESULT WHERE CODE = 'AA') FROM BLDGREVIEWRESULT WHERE CODE = 'AP'"));
        }

        /// <summary>
        /// A group with no open problems says so. Saving a new problem without a code gives the
        /// required message. Spaces are stripped from the grid cells before comparing. Editing then
        /// cancelling shows no message. After the comment is changed to Joist, saving AP stores the
        /// problem once on each of 70 and 71.
        /// </summary>
        [Fact]
        public void ProblemsAddedToTheGroupAreStoredOnEachReview()
        {
            var s = OpenGroup("70:5:2", "71:5:2");
            Assert.Contains("The selected reviews have no open problems.", s.Html);
            s.Post("btnProblems").Post("btnAddProblem");
            Assert.Contains("A value is required.", s.Post("btnSave").Html);
            s.Post("btnSave", "ebProblem", "IBC-1604", "HTMLComments2", "Beam");
            Assert.Equal(new[] { "IBC-1604|||Beam" }, s.Rows("gRevCodeViols").Select(r => r.Replace(" ", "")));
            Assert.DoesNotContain("class=\"message\"", s.Post("gRevCodeViols$edit", "gRevCodeViols$sel", "0").Post("btnCancel").Html);
            s.Post("gRevCodeViols$edit", "gRevCodeViols$sel", "0").Post("btnSave", "HTMLComments2", "Joist");
            Assert.Equal("Joist", s.Rows("gRevCodeViols")[0].Split('|')[3]);
            s.Post("nbSave", "ebRevResult", "AP");
            Assert.Equal("IBC-1604 Joist|IBC-1604 Joist", WebSession.Sql("SELECT group_concat(CODEVIOLATION || ' ' || COMMENTS, '|') FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY IN (70, 71)"));
        }

        /// <summary>
        /// Review 79 shares application 2 but is not in the group, so its problem must stay
        /// unresolved. Resolving needs a grid selection. The new comment is appended after
        /// "&lt;br&gt;&lt;br&gt;" to a non-empty comment ("Beam&lt;br&gt;&lt;br&gt;Checked") and
        /// stands alone for an empty one. Resolved problems leave the grid, while 79 keeps a blank
        /// code, read as "  Not mine".
        /// </summary>
        [Fact]
        public void ResolvingSelectedProblemsAppendsTheComment()
        {
            new WebSession().Get(List);
            WebSession.Sql("INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, DESCRIPTION) VALUES (79, 2, 5, 'T7');"
                + "INSERT INTO BLDGREVPROBLEM (APBLDGREVIEWKEY, CODEVIOLATION, COMMENTS) VALUES (70, 'IBC-1604', 'Beam'), (71, 'IPC-305', ''), (79, 'IPC-305', 'Not mine')");
            var s = OpenGroup("70:5:2", "71:5:2");
            Assert.Contains("An entry must be selected from the grid.", s.Post("btnResolve").Html);
            s.Post("btnResolve", "gReviewProblems$sel", "0\n1").Post("btnSave", "ebResolveCode", "FX", "htmlReviewProblemsComments", "Checked");
            Assert.Empty(s.Rows("gReviewProblems"));
            Assert.Equal("FX Beam<br><br>Checked|FX Checked|  Not mine", WebSession.Sql("SELECT group_concat(RESOLUTIONCODE || ' ' || COMMENTS, '|') FROM (SELECT * FROM BLDGREVPROBLEM WHERE APBLDGREVIEWKEY IN (70, 71, 79) ORDER BY APBLDGREVIEWKEY)"));
        }
    }
}
