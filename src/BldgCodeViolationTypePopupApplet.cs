using Welririx.Core;

namespace Welririx.CDR.Building
{
    /// <summary>The problem types (code violations) lookup: search by code or description, select one.</summary>
    public class BldgCodeViolationTypePopupApplet : Welririx.Search.CustomSearchApplet
    {
        public Result InitView(bool performSearch) { return InitView(performSearch, "/BldgBulkRecordReviewProblems.aspx"); }
    }
}
