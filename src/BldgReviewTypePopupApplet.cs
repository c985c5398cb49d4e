using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// The review-type picker: the review-type lookup page, listing the types of the review's
	/// application type whose code contains the typed code; Select returns the grid state.
	/// </summary>
	public class BldgReviewTypePopupApplet : CustomSearchApplet
	{
		public Result InitView(bool performSearch, IReview review, bool multiSelect, string code, string description)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.ApplicationType", ComparisonOperator.Eq, review.BuildingApplication.ApplicationType.ApplicationTypeKey));
			where.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.Code", ComparisonOperator.Co, code));
			return InitView(performSearch, PagePath + "/BldgReviewAppTypePopup.ascx", where);
		}
	}
}
