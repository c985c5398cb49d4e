/*
 * Runs a small modal window where the user types a plan copy number to link a copy of the building
 * application to a building review. InitView keeps the review in CompList, the handlers read it
 * back by the same key, and OnClose empties the list. OnPlanCopyNoPopupRule records in session
 * which control raised it before opening the plan copy popup applet, and OnAssignPopupClosed
 * writes the popup's chosen key into that control. OnSaveAssign matches the entered number against
 * the application's copies, creates a review-to-copy link component and calls AssignReview,
 * closing the window with the copy's key on success.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
    /// Summary description for BldgPlanCopyAssignApplet.
	/// </summary>
    public class BldgPlanCopyAssignApplet : ChildVisualApplet
	{
		#region Constants
        /// <summary>
        /// CompList key under which InitView stores the review and the handlers look it up again.
        /// </summary>
        private const string BLDGREVIEW = "BldgReview";
        /// <summary>
        /// Component name handed to NewComponent in OnSaveAssign to create the link between a plan
        /// copy and the review.
        /// </summary>
        private const string PLANCOPYREVIEW = "Welririx.CDR.Building.PlanCopyReview";
        /// <summary>
        /// Shown by OnSaveAssign when no copy of the application carries the entered number.
        /// </summary>
        private readonly string m_InvalidCopyNumber = "Invalid Copy Number";
		#endregion

		#region Constructor
        public BldgPlanCopyAssignApplet() : base() { }
		#endregion

		#region Properties
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/BldgPlanCopyAssign.aspx";
            }
        }

        /// <summary>
        /// Session key for the control that opened the popup; the instance id prefix keeps two open
        /// instances of this applet from sharing one entry.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        #endregion


        #region State Clean Up
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the popup-source entry that OnPlanCopyNoPopupRule put into session.
            ClearStateValue(SessionPopupSource);
        }
        #endregion

        #region SetDefaultValues

        protected override Core.Result SetDefaultValues()
        {
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return result;
        }
        #endregion

        #region public Result InitView()
        /// <summary>
        /// bldgReview must be an IReview; any other type throws on the cast, the catch shows an
        /// error box and Success is still returned.
        /// </summary>
        public override Result InitView(object bldgReview)
        {
            Result result = Result.Success;
            try
            {
                CompList.Add((IReview)bldgReview, BLDGREVIEW);

                if (result.IsSuccess)
                {
                    // result is still Success here, so the window opens whenever the review was
                    // stored.
                    result = OpenModalWindow(this.PageUrl, 300, 146, "Assign Copy #");
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }

            return result;
        }
        #endregion

        #region log history
        /// <summary>
        /// Opens the plan copy log applet for the given key with no callback, so nothing is
        /// refreshed when it closes.
        /// </summary>
        public Result OnLogHistory(Object key)
        {
            Result result = Result.Success;
            result = CallChildApplet(
                "Welririx.CDR.Building.BldgPlanCopyLogApplet",
                null,
                new Object[] { key });
            return result;
        }
        #endregion

        #region PopupRule
        /// <summary>
        /// Callback handed to the popup applet; info[0] carries the key selected in the popup.
        /// </summary>
        public Result OnAssignPopupClosed(params Object[] info)
        {
            Result result = Result.Success;
            try
            {
                // An empty info array or a null key means the popup closed without a selection, so
                // the control is left unchanged.
                if (info.Length > 0 && info[0] != null)
                {
                    // The session entry set by OnPlanCopyNoPopupRule names the control to fill; if
                    // it is missing, ToString throws and the catch shows an error box.
                    SetControlValue(VContext.Session[this.SessionPopupSource].ToString(), info[0].ToString());
                }
            }
            catch (System.Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }
        
        public Result OnPlanCopyNoPopupRule()
        {
            Result result = Result.Success;
            IReview bldgReview = (IReview)CompList.GetByID(BLDGREVIEW);

            if (bldgReview != null)
            {
                // The raising control is recorded before the popup opens so the callback knows
                // where to put the result.
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                // The application's full copy list is passed along with the review; the popup does
                // its own filtering.
                result = CallChildApplet(
                    "Welririx.CDR.Building.BldgPlanCopyPopupApplet",
                    new EventDelegate(OnAssignPopupClosed),
                    new Object[] { bldgReview.BuildingApplication.PlanCopies, bldgReview });

            }

            return result;
        
        }
        #endregion

        #region cancel OnClose
        public void OnClose()
        {
            CompList.Clear();
            CloseView();
        }
        #endregion

        #region public Result OnSaveAssign()
        public Result OnSaveAssign()
        {
            Result result = Result.Success;
            if (ValidatePageControls())
            {

                IReview bldgReview = (IReview)CompList.GetByID(BLDGREVIEW);

                if (bldgReview != null)
                {
                    bool foundPlanCopy = false;
                    // The box text is parsed as a whole number; for example, "3" selects the copy
                    // whose CopyNumber is 3.
                    int inputCopyNo = int.Parse(GetControlValue("ebCopyNo").ToString());
                    foreach (IPlanCopy planCopy in bldgReview.BuildingApplication.PlanCopies)
                    {
                        if (planCopy.CopyNumber == inputCopyNo)
                        {
                            foundPlanCopy = true;
                            IPlanCopyReview planCopyReview;
                            planCopyReview = (IPlanCopyReview)NewComponent(PLANCOPYREVIEW);
                            planCopyReview.PlanCopy = planCopy;
                            planCopyReview.Review = bldgReview;
                            result = planCopyReview.AssignReview();
                            // The window stays open when AssignReview failed.
                            if (result.IsSuccess)
                            {
                                CloseModalView(new object[] { planCopy.PlanCopyKey });
                            }
                            // Only the first copy with the matching number is used.
                            break;
                        }
                    }
                    if (!foundPlanCopy)
                    {
                        OpenMessageBox(m_InvalidCopyNumber);
                    }
                }
            }
            // Returns Success when validation fails or no copy matched; only AssignReview's result
            // is ever passed back.
            return result;
        }


        #endregion
    }
}
