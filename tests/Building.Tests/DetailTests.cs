/*
 * The tests reach review 90 through the review search and a zoom on the first result row, then
 * post tab and button names to add, edit and delete details. Midway through a test, rights are
 * changed by rewriting JSMITH's ACCESSRIGHT rows. Stored state is read back with SQL, often as
 * comma-joined detail type keys. Fire sprinklers is type key 3 and Square footage is type key 2.
 */
using System;
using Xunit;

namespace Building.Tests
{
    /// <summary>Review and application details of review 90 on application 90 (both added here); the
    /// rows, their details and logs are removed, and JSMITH's rights restored, after each test.</summary>
    public class DetailTests : IDisposable
    {
        /// <summary>
        /// Log rows are deleted first because their subquery finds them through the REVIEWDETAIL
        /// rows deleted next. The two ACCESSITEM paths moved by the folder test are reset here as
        /// well.
        /// </summary>
        public void Dispose()
        {
            WebSession.Sql("DELETE FROM REVIEWDETAILLOG WHERE REVIEWDETAILKEY IN (SELECT REVIEWDETAILKEY FROM REVIEWDETAIL WHERE APBLDGREVIEWKEY = 90);"
                + "DELETE FROM REVIEWDETAIL WHERE APBLDGREVIEWKEY = 90; DELETE FROM APPLICATIONDETAIL WHERE APBLDGKEY = 90;"
                + "DELETE FROM BLDGREVIEW WHERE APBLDGREVIEWKEY = 90; DELETE FROM BLDGAPP WHERE APBLDGKEY = 90;"
                + "DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES ('JSMITH', 'CDR/Building');"
                + "UPDATE ACCESSITEM SET PATH = 'CDR/Building/Review Details/Fire Sprinklers' WHERE ACCESSID = 11;"
                + "UPDATE ACCESSITEM SET PATH = 'CDR/Building/Application Details/Zoning' WHERE ACCESSID = 13");
        }

        /// <summary>
        /// `rights` is a VALUES list of tuples inserted as written; it replaces every ACCESSRIGHT
        /// row JSMITH had.
        /// </summary>
        static void Rights(string rights) { WebSession.Sql("DELETE FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'; INSERT INTO ACCESSRIGHT VALUES " + rights); }

        /// <summary>Finds review 90 with the review search, views it and opens the tab.</summary>
        static WebSession Open(string tab)
        {
            var s = new WebSession().Get("/Default.aspx").Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet");
            // INSERT OR IGNORE leaves rows that a test inserted itself, such as the commercial
            // test's application type 2 and review type 2.
            WebSession.Sql("INSERT OR IGNORE INTO BLDGAPP (APBLDGKEY, APNO, APTYPEKEY, STATUS) VALUES (90, 'B24-0090', 3, 'OPEN');"
                + "INSERT OR IGNORE INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (90, 90, 5, 1, 'JSMITH', '2031-01-01 00:00:00', 'T9')");
            // Searches review numbers 90 to 90, zooms cell 0:0 of the result to open the review,
            // then posts the tab.
            return s.Post("btnSearch", "srReviewNo$from", "90", "srReviewNo$to", "90").Post("gBldgReviews$zoom=0:0").Post(tab);
        }

        /// <summary>Add, then the popup's row (which enables Select), then Select.</summary>
        static WebSession AddReviewDetail(WebSession s, int row)
        {
            return s.Post("btnAddReviewDetail").Post("ReviewDetailTypeGrid$row", "ReviewDetailTypeGrid$sel", row.ToString()).Post("NavBarSelectButton");
        }

        /// <summary>
        /// Detail type keys of review 90, sorted ascending and comma-joined, so Fire sprinklers
        /// plus Square footage gives "2,3".
        /// </summary>
        static string Details() { return WebSession.Sql("SELECT group_concat(APBLDGREVDTLTYPEKEY) FROM (SELECT APBLDGREVDTLTYPEKEY FROM REVIEWDETAIL WHERE APBLDGREVIEWKEY = 90 ORDER BY 1)"); }

        [Fact]
        public void ReviewDetailsAreAddedOncePerTypeAndDeleted()
        {
            // mcPlanRecordResults switches to the recording screen before the details tab is
            // opened.
            var s = Open("tabPage1").Post("mcPlanRecordResults").Post("tpgReviewDetailsPage").Post("btnAddReviewDetail");
            Assert.Equal(new[] { "Fire sprinklers|Sprinklered building", "Square footage|" }, s.Rows("ReviewDetailTypeGrid"));
            Assert.Contains("value=\"Select\" disabled=\"disabled\"", s.Html);
            Assert.DoesNotContain("disabled", s.Post("ReviewDetailTypeGrid$row", "ReviewDetailTypeGrid$sel", "0").Html);
            s.Post("NavBarSelectButton");
            // Square footage (row 1) is added, then row 0 again; the result is still two details,
            // "2,3", so a type is not added twice.
            AddReviewDetail(AddReviewDetail(s, 1), 0);
            // The last cell of each row is dropped so only the leading cells are compared.
            Assert.Equal(new[] { "Fire sprinklers|", "Square footage|" }, s.Rows("gridReviewDetails").ConvertAll(r => r.Substring(0, r.LastIndexOf('|') + 1)));
            Assert.Equal("2,3", Details());
            // Row 0 is Fire sprinklers (key 3), so deleting it leaves "2".
            Assert.Single(s.Post("gridReviewDetails$delete", "gridReviewDetails$sel", "0").Rows("gridReviewDetails"));
            Assert.Equal("2", Details());
        }

        [Fact]
        public void ACommercialReviewIsOfferedNoResidentialDetailTypes()
        {
            new WebSession().Get("/Default.aspx");
            // The rows are inserted before Open, whose OR IGNORE keeps them; the picker then
            // renders but lists no types.
            WebSession.Sql("INSERT INTO BLDGAPP (APBLDGKEY, APNO, APTYPEKEY, STATUS) VALUES (90, 'B24-0090', 2, 'OPEN');"
                + "INSERT INTO BLDGREVIEW (APBLDGREVIEWKEY, APBLDGKEY, REVIEWTYPEKEY, TYPENO, ASSIGNEDTO, SUSPDT, DESCRIPTION) VALUES (90, 90, 2, 1, 'JSMITH', '2031-01-01 00:00:00', 'T9')");
            var s = Open("tpgReviewDetailsPage").Post("btnAddReviewDetail");
            Assert.Contains("ReviewDetailTypeGrid", s.Html);
            Assert.Empty(s.Rows("ReviewDetailTypeGrid"));
        }

        [Fact]
        public void ApplicationDetailsAreAddedOnceShownAndDeleted()
        {
            var s = Open("tpgApplDetailsPage").Post("btnAddApplicationDetail");
            Assert.Equal(new[] { "Valuation", "Zoning" }, s.Rows("gApplicationDetailTypes"));
            // Zoning (row 1) is picked twice but appears once.
            s.Post("btnSelect", "gApplicationDetailTypes$sel", "1").Post("btnAddApplicationDetail").Post("btnSelect", "gApplicationDetailTypes$sel", "1");
            Assert.Equal(new[] { "Zoning" }, s.Rows("gridApplicationDetails"));
            Assert.Equal(new[] { "Zoning" }, s.Post("btnEditApplicationDetails").Rows("gApplicationDetails"));
            // btnClose leaves the edit dialog before the row is deleted from the tab's grid.
            Assert.Empty(s.Post("btnClose").Post("gridApplicationDetails$delete", "gridApplicationDetails$sel", "0").Rows("gridApplicationDetails"));
            Assert.Equal("0", WebSession.Sql("SELECT COUNT(*) FROM APPLICATIONDETAIL WHERE APBLDGKEY = 90"));
        }

        [Fact]
        public void EditingADetailStoresItAndItsLogShowsTheChange()
        {
            // Row 1 of the picker is Square footage; zooming cell 0:0 of the details grid opens
            // the detail editor.
            var s = AddReviewDetail(Open("tpgReviewDetailsPage"), 1).Post("gridReviewDetails$zoom=0:0");
            Assert.Equal("Square footage", s.Value("ebDetailType"));
            // The comment is entered on the tbComment tab and stored by Save & Close.
            s.Post("tbComment").Post("btnSaveClose", "hcComments", "1200 sq ft checked");
            Assert.Equal("1200 sq ft checked", WebSession.Sql("SELECT COMMENTS FROM REVIEWDETAIL WHERE APBLDGREVIEWKEY = 90"));
            // Zooming cell 0:1 opens the log view; only the first cell of the first log row is
            // split off before comparing.
            s.Post("gridReviewDetails$zoom=0:1");
            Assert.Equal("Square footage", s.Value("ebDescription"));
            Assert.Equal("JSMITH|1200 sq ft checked", s.Rows("gDetailsLog")[0].Split(new[] { '|' }, 2)[1]);
            Assert.Contains("gridReviewDetails", s.Post("button1").Html);
        }

        [Fact]
        public void WithoutTheDeleteAndUpdateRightsADetailIsKeptAndSaveIsDisabled()
        {
            var s = AddReviewDetail(Open("tpgReviewDetailsPage"), 0);
            // JSMITH keeps the View right but loses Delete and Update, so the delete is refused,
            // key 3 stays, and Save & Close renders disabled.
            Rights("('JSMITH', 'CDR/Building/Application Types'), ('JSMITH', 'CDR/Building/Status Codes'), ('JSMITH', 'CDR/Building/Review Details/View')");
            s.Post("gridReviewDetails$delete", "gridReviewDetails$sel", "0");
            Assert.Contains("User does not have access to delete Fire sprinklers review details.", s.Html);
            Assert.Single(s.Rows("gridReviewDetails"));
            Assert.Equal("3", Details());
            Assert.Contains("value=\"Save &amp; Close\" disabled=\"disabled\"", s.Post("gridReviewDetails$zoom=0:0").Html);
        }

        /// <summary>Fire sprinklers and Zoning move under folders whose Delete right JSMITH lacks; both
        /// details of each kind are deleted at once, in the viewer and in the recording screen.</summary>
        [Fact]
        public void OfDetailsDeletedTogetherOnlyThoseTheUserMayDeleteGo()
        {
            // Runs first in the viewer and then in the recording screen; Dispose ends each pass,
            // so the second pass starts from the same rows, rights and paths.
            foreach (bool recording in new[] { false, true })
            {
                var s = Open("tabPage1");
                if (recording) s.Post("mcPlanRecordResults");
                AddReviewDetail(AddReviewDetail(s.Post("tpgReviewDetailsPage"), 0), 1).Post("tpgApplDetailsPage");
                // Valuation (row 0) and then Zoning (row 1) are added as application details.
                s.Post("btnAddApplicationDetail").Post("btnSelect", "gApplicationDetailTypes$sel", "0").Post("btnAddApplicationDetail").Post("btnSelect", "gApplicationDetailTypes$sel", "1");
                WebSession.Sql("UPDATE ACCESSITEM SET PATH = 'CDR/Building/Review Details/Fire/Fire Sprinklers' WHERE ACCESSID = 11;"
                    + "UPDATE ACCESSITEM SET PATH = 'CDR/Building/Application Details/Zoning/Zoning' WHERE ACCESSID = 13");
                Rights("('JSMITH', 'CDR/Building/Application Types'), ('JSMITH', 'CDR/Building/Status Codes'), ('JSMITH', 'CDR/Building/Review Details/View'),"
                    + "('JSMITH', 'CDR/Building/Review Details/Delete'), ('JSMITH', 'CDR/Building/Application Details/Delete')");
                // "0\n1" selects both rows. Only Zoning survives, and the final check expects key
                // 3 left in both the review and application detail tables.
                Assert.Equal(new[] { "Zoning" }, s.Post("gridApplicationDetails$delete", "gridApplicationDetails$sel", "0\n1").Rows("gridApplicationDetails"));
                s.Post("tpgReviewDetailsPage").Post("gridReviewDetails$delete", "gridReviewDetails$sel", "0\n1");
                Assert.Equal("3|3", Details() + "|" + WebSession.Sql("SELECT group_concat(APPLICATIONDETAILTYPEKEY) FROM APPLICATIONDETAIL WHERE APBLDGKEY = 90"));
                Dispose();
            }
        }

        [Fact]
        public void DetailTypesAreListedByTheRightToAddThemInTheApplicationsStatus()
        {
            // Viewing rights are shared; the only thing that changes is the application status
            // named in the Add right.
            const string Viewing = "('JSMITH', 'CDR/Building/Application Types'), ('JSMITH', 'CDR/Building/Status Codes/Review/View Review'), ('JSMITH', 'CDR/Building/Review Details'), ";
            var s = Open("tpgReviewDetailsPage");
            Rights(Viewing + "('JSMITH', 'CDR/Building/Status Codes/Review/Review Detail/Add/Status/ISSUED')");
            // Review 90's application is OPEN, so an Add right limited to ISSUED offers no types.
            Assert.Empty(s.Post("btnAddReviewDetail").Rows("ReviewDetailTypeGrid"));
            Rights(Viewing + "('JSMITH', 'CDR/Building/Status Codes/Review/Review Detail/Add/Status/OPEN')");
            // With the Add right limited to OPEN, a freshly opened review offers both types.
            Assert.Equal(2, Open("tpgReviewDetailsPage").Post("btnAddReviewDetail").Rows("ReviewDetailTypeGrid").Count);
        }
    }
}
