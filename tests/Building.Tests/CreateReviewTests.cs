/*
 * These tests drive the create-building-review page through a WebSession. Each test reaches the
 * page from the home page link and saves with one fixed application number, assignee and due date,
 * plus the fields that test needs. It then reads the new review number from the success message.
 * Results are checked against grid rows (cells joined by "|"), form field values, or a direct SQL
 * query.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Building.Tests
{
    public class CreateReviewTests
    {
        /// <summary>
        /// Asserts that the home page links to the create page before following the link, so a
        /// missing menu entry fails here rather than at a later post.
        /// </summary>
        static WebSession OpenCreate()
        {
            var s = new WebSession().Get("/Default.aspx");
            Assert.Contains("href=\"CreateBldgReview.aspx\">Create building review", s.Html);
            return s.Get("/CreateBldgReview.aspx");
        }

        /// <summary>
        /// The application number, assignee and due date are always posted; `more` is appended
        /// after them as alternating field names and values.
        /// </summary>
        static WebSession Save(WebSession s, string type, params string[] more)
        {
            return s.Post("btnSave", new[] { "ebApplicationNumber", "B24-0002", "ebReviewType", type, "ebAssignedTo", "BLEE", "ebDueDate", "06/02/2031" }.Concat(more).ToArray());
        }

        /// <summary>
        /// Returns the digits after "Review #"; if the message is absent, the page HTML becomes the
        /// assertion message.
        /// </summary>
        static string Created(WebSession s)
        {
            Match m = Regex.Match(s.Html, "Successfully created Review #(\\d+)");
            Assert.True(m.Success, s.Html);
            return m.Groups[1].Value;
        }

        [Fact]
        public void CreatedReviewIsSavedAndFoundBySearch()
        {
            string key = Created(Save(OpenCreate(), "STRUCT", "ebDepartment", "PLAN"));
            // A fresh session searches with the new key as both bounds of the range, so only the
            // new review can match; its row has a single-space cell between department and due
            // date.
            var search = new WebSession().Get("/Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet")
                .Post("btnSearch", "srReviewNo$from", key, "srReviewNo$to", key);
            Assert.Equal(new[] { key + "|B24-0002|STRUCT|BLEE|PLAN| |06/02/2031|" }, search.Rows("gBldgReviews"));
        }

        [Fact]
        public void TypeMatchingTwoOpensThePickerAndThePickedTypeIsUsed()
        {
            // "ELEC" matches both ELEC and ELECSVC, so saving shows the gReviewTypes picker
            // instead of creating a review; selecting row 1 and saving again creates an ELECSVC
            // review.
            var s = Save(OpenCreate(), "ELEC");
            Assert.Equal(new[] { "Electrical review|ELEC|COMMERCIAL", "Electrical service review|ELECSVC|COMMERCIAL" }, s.Rows("gReviewTypes"));
            s.Post("btnSelect", "gReviewTypes$sel", "1").Post("btnSave");
            string key = Created(s);
            Assert.Contains(key + "|ELECSVC|BLEE|06/02/2031| ", s.Rows("gReviews"));
        }

        [Fact]
        public void TheTypeLookupWritesTheCodeAndATypeTypedOverItIsSaved()
        {
            // The lookup button opens the picker, and row 0 writes STRUCT into the field; the
            // later Save posts ELECSVC over it, and the grid shows ELECSVC was stored.
            var s = OpenCreate().Post("btnReviewType", "ebApplicationNumber", "B24-0002", "ebReviewType", "STRUCT").Post("btnSelect", "gReviewTypes$sel", "0");
            Assert.Equal("STRUCT", s.Value("ebReviewType"));
            string key = Created(Save(s, "ELECSVC"));
            Assert.Contains(key + "|ELECSVC|BLEE|06/02/2031| ", s.Rows("gReviews"));
        }

        [Fact]
        public void TheResultLookupWritesThePickedCode()
        {
            var s = OpenCreate().Post("btnReviewResult", "ebApplicationNumber", "B24-0002", "ebReviewType", "STRUCT");
            Assert.Equal("AP", s.Post("btnSelect", "gReviewResult$sel", "0").Value("ebReviewResult"));
        }

        [Fact]
        public void ACorrectedApplicationNumberIsTheOneUsed()
        {
            // The first save with an unknown application number shows an error; the second save
            // posts B24-0002, and the join confirms the review hangs on that application.
            var s = OpenCreate().Post("btnSave", "ebApplicationNumber", "B99-0404", "ebReviewType", "STRUCT");
            Assert.Contains("There is no application B99-0404.", s.Html);
            string key = Created(Save(s, "STRUCT"));
            Assert.Equal("B24-0002", WebSession.Sql("SELECT a.APNO FROM BLDGREVIEW r JOIN BLDGAPP a ON a.APBLDGKEY = r.APBLDGKEY WHERE r.APBLDGREVIEWKEY = " + key));
        }

        [Fact]
        public void ReReviewResultOpensTheDialogAndSavesBothReviews()
        {
            // Result RR opens the Re-Review dialog; Okay with due date 07/01/2031 creates a second
            // STRUCT review with a blank result, matched by suffix because its key is not printed.
            var s = Save(OpenCreate(), "STRUCT", "ebReviewResult", "RR");
            Assert.Contains("<h1>Re-Review</h1>", s.Html);
            s.Post("btnOkay", "ebDueDate", "07/01/2031", "ebAssign", "BLEE");
            string key = Created(s);
            Assert.Contains(key + "|STRUCT|BLEE|06/02/2031|RR", s.Rows("gReviews"));
            Assert.Contains(s.Rows("gReviews"), r => r.EndsWith("|STRUCT|BLEE|07/01/2031| "));
        }

        [Fact]
        public void NegativeActualTimeIsRefusedUnderTheField()
        {
            // The error is rendered in the field's "_msg" element, and no review is created.
            var s = Save(OpenCreate(), "STRUCT", "ebReviewActualTime", "-2");
            Assert.Contains("id=\"ebReviewActualTime_msg\">The actual time cannot be negative.", s.Html);
            Assert.DoesNotContain("Successfully created", s.Html);
        }
    }
}
