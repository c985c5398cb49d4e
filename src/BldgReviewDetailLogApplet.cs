/*
 * Child applet that loads one review detail and its log entries by key and opens
 * BldgReviewDetailLog.aspx in a 673 by 536 window. InitView adds both components to CompList and
 * then loads the detail. The log collection is loaded only when the detail loads successfully.
 * OnClose closes the view.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgReviewDetailLogApplet.
    /// </summary>
    public class BldgReviewDetailLogApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Tags under which the detail and its log collection are stored in CompList.
        /// </summary>
        private const string m_REVIEWDETAIL = "ReviewDetail";
        private const string m_REVIEWDETAILLOG = "ReviewDetailLog";
        private const string ReviewDetailLogCollectionMoniker = "Welririx.CDR.Building.ReviewDetailLogCollection";
        private const string ReviewDetailMoniker = "Welririx.CDR.Building.ReviewDetail";

        #region Methods

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        public override Welririx.Core.Result InitView(object oKey)
        {
            Result result = Result.Success;
            try
            {
                // An empty key adds both components unloaded but still opens the window; a
                // non-numeric key makes Int32.Parse throw, which opens the error box.
                string key = oKey.ToString();

                IReviewDetail reviewDetail = (IReviewDetail) NewComponent(ReviewDetailMoniker);
                IReviewDetailLogCollection logColl =
                    (IReviewDetailLogCollection) NewComponent(ReviewDetailLogCollectionMoniker);
                if (reviewDetail != null && logColl != null)
                {
                    CompList.Add(reviewDetail, m_REVIEWDETAIL);
                    CompList.Add(logColl, m_REVIEWDETAILLOG);

                    
                    if (key.Length > 0)
                    {
                        // The same key is the detail's own key and the collection's filter, so the
                        // log lists entries for that detail only.
                        reviewDetail.ReviewDetailKey = Int32.Parse(key);
                        logColl.ReviewDetail = Int32.Parse(key);

                        result = reviewDetail.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = logColl.Load();
                        }
                    }

                    // open window
                    OpenWindow(PagePath + "/BldgReviewDetailLog.aspx",673,536);

                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }        

        /// <summary>
        /// Closes this child view.
        /// </summary>
        public Result OnClose() { return CloseView(); }
        #endregion
    }
}
