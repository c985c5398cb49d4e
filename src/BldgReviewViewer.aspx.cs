using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>The review viewer's page: a review, its tabs (tpReviewApplInfo) and its actions.</summary>
    public class BldgReviewViewer : InfoViewerPage { }
}
