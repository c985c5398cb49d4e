/*
 * Runs one of two modal windows for a building review's plan copy. With bAssignAndCheckOut true,
 * it shows a page that gives a checked-in copy to the review's assigned employee and checks it out
 * to a location; with it false, it shows a page that changes which copy the review is linked to.
 * InitView saves the mode in state and stores blank plan copy and location components, the review
 * and a candidate list in CompList, where OnSavePlanCopy reads them back. OnSavePlanCopy takes the
 * key from the first selected grid row, loads that copy and follows the mode. The popup and
 * log-history handlers work as in the plain assign applet.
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
    /// Summary description for BldgPlanCopyReviewerAssignCheckOutApplet.
	/// </summary>
    public class BldgPlanCopyReviewerAssignCheckOutApplet : ChildVisualApplet
	{
		#region Constants
        /// <summary>
        /// CompList key of the blank plan copy created in InitView; OnSavePlanCopy reads its
        /// location date, location code and log comments as the values to apply to the chosen copy.
        /// </summary>
        private const string PLANCOPY = "PlanCopy";
        /// <summary>
        /// CompList key of the blank location component whose Code becomes the chosen copy's
        /// location in assign mode.
        /// </summary>
        private const string PLANCOPYLOCATION = "PlanCopyLocation";
        private const string WINDOW_TITLE = "Reviewer Assign and Check Out Plan Copy";
        private const string PLANCOPYMONIKER = "Welririx.CDR.Building.PlanCopy";
        private const string PLANCOPYLOCATIONMONIKER = "Welririx.CDR.Building.PlanCopyLocation";
        private const string REVIEW = "Review";
        private const string CHECKOUT = "CheckOut";
        private const string PLANCOPYREVIEW = "Welririx.CDR.Building.PlanCopyReview";
        private readonly string m_InvalidCopyNumber = "Invalid Copy Number";
        /// <summary>
        /// CompList key of the candidate copy list that InitView builds.
        /// </summary>
        private const string PLANCOPIES = "PlanCopies";
		#endregion

		#region Constructor
        public BldgPlanCopyReviewerAssignCheckOutApplet() : base() { }
		#endregion

		#region Properties
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/BldgPlanCopyReviewerAssignCheckOut.aspx";
            }
        }

        /// <summary>
        /// Session key for the control that opened the popup, prefixed with the instance id so that
        /// instances do not share it.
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
            ClearStateValue(SessionPopupSource);
            // Also clears the mode flag that InitView saved.
            ClearStateValue("bAssignAndCheckOut");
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


        /// <summary>
        /// Stamps the input plan copy with the current server time as its default location date.
        /// </summary>
        protected override Core.Result InitialLoad()
        {
            Result result = Result.Success;
            result = base.InitialLoad();

            IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);

            if (planCopy != null)
            {
                planCopy.CurrentLocationDateTime = System.DateTime.Now;

            }
            return result;
        }

        #region public Result InitView()
        /// <summary>
        /// review must be an IReview; bAssignAndCheckOut decides both which page opens and how the
        /// candidate list is filtered.
        /// </summary>
        public Result InitView(object review, bool bAssignAndCheckOut)
        {
            Result result = Result.Success;
            try
            {
                // Kept in state so that OnSavePlanCopy can read the mode back.
                SaveStateValue("bAssignAndCheckOut", bAssignAndCheckOut);
                IPlanCopy planCopy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);
                if (planCopy != null)
                {
                    CompList.Add(planCopy, PLANCOPY);
                }
                IPlanCopyLocation plancopyLocation = (IPlanCopyLocation)NewComponent(PLANCOPYLOCATIONMONIKER);
                if (plancopyLocation != null)
                {
                    CompList.Add(plancopyLocation, PLANCOPYLOCATION);
                }

                CompList.Add((IReview)review, REVIEW);
                IPlanCopyCollection planCopyCollection = (IPlanCopyCollection)ServerApplication.NewComponent("Welririx.CDR.Building.PlanCopyCollection", null, CurrentUser);
                IPlanCopyReviewCollection planCopyReviewCollection = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection", null, CurrentUser);
                if ((planCopyCollection != null) && (planCopyReviewCollection != null))
                {
                    // Starts at 1; when the review already has links, it becomes the key of the
                    // first linked copy, and that copy is left out of the candidates.
                    int planCopyKey = 1;
                    planCopyReviewCollection.Review = ((IReview)review).ReviewKey;
                    result = planCopyReviewCollection.Load();
                    // A failed or empty load leaves the starting key in place.
                    if (result.IsSuccess && (!result.IsNoDataFound))
                    {
                        planCopyKey = ((IPlanCopyReview)planCopyReviewCollection[0]).PlanCopy.PlanCopyKey;
                    }

                    // Example: with a link to key 12 and application copies 5, 12 and 20, change
                    // mode offers 5 and 20, while assign mode offers only those of 5 and 20 that
                    // are checked in.
                    foreach (IPlanCopy appPlanCopy in ((IReview)review).BuildingApplication.PlanCopies)
                    {
                        if (appPlanCopy.PlanCopyKey != planCopyKey)
                        {
                            if (!bAssignAndCheckOut)
                            {
                                planCopyCollection.Add(appPlanCopy);
                            }
                            else
                            {
                                if (appPlanCopy.CopyStatus == CopyStatus.CheckedIn)
                                {
                                    planCopyCollection.Add(appPlanCopy);
                                }
                            }
                        }
                    }
                    CompList.Add(planCopyCollection, PLANCOPIES);
                }


                // The mode picks which page opens; the check-out page is taller than the reassign
                // page.
                if (bAssignAndCheckOut)
                {
                    result = OpenModalWindow(PagePath + "/BldgPlanCopyReviewerAssignCheckOut.aspx", 800, 536, WINDOW_TITLE);
                }
                else
                {
                    result = OpenModalWindow(PagePath + "/BldgPlanCopyReassign.aspx", 800, 386, "Change Assigned Plan Copy");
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
        /// Opens the plan copy log applet for the key with no callback.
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
        /// Callback for the popup applet: a non-null info[0] is written into the control recorded
        /// under SessionPopupSource, and a missing entry throws into the catch.
        /// </summary>
        public Result OnAssignPopupClosed(params Object[] info)
        {
            Result result = Result.Success;
            try
            {
                if (info.Length > 0 && info[0] != null)
                {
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
            IReview bldgReview = (IReview)CompList.GetByID(REVIEW);

            if (bldgReview != null)
            {
                // The raising control is recorded before the popup opens so the callback can fill
                // it.
                VContext.Session[this.SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(
                    "Welririx.CDR.Building.BldgPlanCopyPopupApplet",
                    new EventDelegate(OnAssignPopupClosed),
                    new Object[] { bldgReview.BuildingApplication.PlanCopies, bldgReview });

            }

            return result;

        }
        #endregion

        #region public Result OnSavePlanCopy()
        /// <summary>
        /// Returns the last step's result; a missing selection or a failed validation returns
        /// Success with nothing saved.
        /// </summary>
        public Result OnSavePlanCopy()
        {
            Result result = Result.Success;

            GridState gridState = (GridState)GetControlValueContaining("gPlanCopy");
            bool isAssignAndCheckOut = false;
            // When the flag is absent from state, change mode is used.
            if (GetStateValue("bAssignAndCheckOut") != null)
            {
                isAssignAndCheckOut = (bool)GetStateValue("bAssignAndCheckOut");
            }

            // A grid with no selected rows stops here with a prompt.
            if ((gridState != null) && (gridState.SelectedRows.Count == 0))
            {
                OpenMessageBox("Select Plan Copy from the grid.");
            }
            else if (ValidatePageControls())
            {
                try
                {
                    IReview bldgReview = (IReview)CompList.GetByID(REVIEW);
                    IPlanCopy planCopyInput = (IPlanCopy)CompList.GetByID(PLANCOPY);
                    IPlanCopy planCopy = null;
                    IPlanCopyReview planCopyReview = (IPlanCopyReview)NewComponent(PLANCOPYREVIEW);

                    if ((bldgReview != null) && (planCopyInput != null) && (planCopyReview != null))
                    {
                        // The key comes from the first cell of the first selected row.
                        int planCopyKey = int.Parse(gridState.SelectedRows[0].Cells[0].Value.ToString());
                        planCopy = (IPlanCopy)ServerApplication.NewComponent(PLANCOPYMONIKER, null, CurrentUser);
                        if (planCopy != null)
                        {
                            planCopy.PlanCopyKey = planCopyKey;
                            result = planCopy.LoadByKey();
                        }

                        // In assign mode, a checked-in copy whose reviewer id is not empty takes
                        // the review's assigned employee as reviewer, provided that id is neither
                        // empty nor a single space. Assign mode then goes on to the link step
                        // below whether or not this applies.
                        if (isAssignAndCheckOut && planCopy.CopyStatus == CopyStatus.CheckedIn && (planCopy.Reviewer.EmployeeID.Length > 0 || planCopy.Reviewer.EmployeeID == " ") &&
                            (bldgReview.AssignedTo.EmployeeID.Length > 0 && bldgReview.AssignedTo.EmployeeID != " "))
                            planCopy.Reviewer = bldgReview.AssignedTo;
                        else
                        {
                            // Change mode always returns inside this block.
                            if (!isAssignAndCheckOut)
                            {
                                bool foundPlanCopy = false;
                                // The selected key must belong to a copy of the review's own
                                // building application.
                                foreach (IPlanCopy appPlanCopy in bldgReview.BuildingApplication.PlanCopies)
                                {
                                    if (appPlanCopy.PlanCopyKey == planCopyKey)
                                    {
                                        IPlanCopyReviewCollection planCopyReviewCollection;
                                        planCopyReviewCollection = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection");
                                        if (planCopyReviewCollection != null)
                                        {
                                            planCopyReviewCollection.Review = bldgReview.ReviewKey;
                                            result = planCopyReviewCollection.Load();
                                            // The review already has a link, so its first link is
                                            // repointed to the selected copy and updated.
                                            if (result.IsSuccess && (!result.IsNoDataFound))
                                            {
                                                foundPlanCopy = true;
                                                ((IPlanCopyReview)planCopyReviewCollection[0]).PlanCopy.PlanCopyKey = planCopyKey;
                                                result = ((IPlanCopyReview)planCopyReviewCollection[0]).Update();
                                                CloseModalView(new object[] { appPlanCopy.PlanCopyKey });
                                                break;
                                            }
                                            else
                                            {
                                                // The load succeeded but found no link, so a new
                                                // link between the copy and the review is created.
                                                if (result.IsSuccess)
                                                {
                                                    foundPlanCopy = true;
                                                    planCopyReview.PlanCopy = appPlanCopy;
                                                    planCopyReview.Review = bldgReview;
                                                    result = planCopyReview.AssignReview();
                                                    CloseModalView(new object[] { appPlanCopy.PlanCopyKey });
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                // Also shown when the copy matched but loading its links failed.
                                if (!foundPlanCopy)
                                {
                                    OpenMessageBox(m_InvalidCopyNumber);
                                }


                                return result;
                            }
                        }

                        #region Search for Plan Copy Review

                        IPlanCopyReviewCollection bldgPlanCopyReviewCollection = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection");
                        if (bldgPlanCopyReviewCollection != null)
                        {
                            bldgPlanCopyReviewCollection.Review = bldgReview.ReviewKey;
                            // Assign mode: the review's existing link, if any, is moved to the
                            // selected copy.
                            if (isAssignAndCheckOut)
                            {
                                // planCopyReview is cleared before reuse; it is then replaced by
                                // the first existing link or used to create a new one.
                                result = bldgPlanCopyReviewCollection.Load();
                                planCopyReview.Clear();
                                if (result.IsSuccess && (!result.IsNoDataFound))
                                {
                                    planCopyReview = (IPlanCopyReview)bldgPlanCopyReviewCollection[0];
                                    // A linked copy that is still checked out is checked back in
                                    // first, taking the input date and location code and having
                                    // the input comments appended to its own.
                                    if (planCopyReview.PlanCopy.CopyStatus == CopyStatus.CheckedOut)
                                    {
                                        planCopyReview.PlanCopy.CurrentLocationDateTime = planCopyInput.CurrentLocationDateTime;
                                        planCopyReview.PlanCopy.CurrentLocation.Code = planCopyInput.CurrentLocation.Code;
                                        planCopyReview.PlanCopy.LogComments = planCopyReview.PlanCopy.LogComments + planCopyInput.LogComments;
                                        result = planCopyReview.PlanCopy.CheckInCopy();
                                    }
                                    // When no check-in was needed, result still holds the
                                    // successful load, so the reassignment goes ahead.
                                    if (result.IsSuccess)
                                    {
                                        // The links are loaded again after the check-in; the first
                                        // one is repointed to the selected key and
                                        // ReassignReviewer is called.
                                        IPlanCopyReviewCollection reloadedPlanCopyReviewCollection = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection");
                                        if (reloadedPlanCopyReviewCollection != null)
                                        {
                                            reloadedPlanCopyReviewCollection.Review = bldgReview.ReviewKey;
                                            result = reloadedPlanCopyReviewCollection.Load();
                                            if (result.IsSuccess && (!result.IsNoDataFound))
                                            {
                                                ((IPlanCopyReview)reloadedPlanCopyReviewCollection[0]).PlanCopy.PlanCopyKey = planCopyKey;
                                                result = ((IPlanCopyReview)reloadedPlanCopyReviewCollection[0]).ReassignReviewer();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The review had no link, so a new one is created to the
                                    // chosen copy.
                                    planCopyReview.Review = bldgReview;
                                    planCopyReview.PlanCopy = planCopy;
                                    result = planCopyReview.AssignReview();
                                }
                            }
                            else
                            {
                                bldgPlanCopyReviewCollection.PlanCopy = planCopyInput.PlanCopyKey;
                                result = bldgPlanCopyReviewCollection.Load();
                                if (result.IsSuccess && (!result.IsNoDataFound))
                                {
                                    planCopyReview = (IPlanCopyReview)bldgPlanCopyReviewCollection[0];
                                }
                            }
                        }
                        #endregion

                        #region plancopy update

                        if (planCopy == null)
                        {
                            OpenMessageBox(m_InvalidCopyNumber);
                            return result;
                        }

                        // Without the location component in CompList, the copy is not updated and
                        // the window stays open.
                        IPlanCopyLocation planCopyLocation = (IPlanCopyLocation)CompList.GetByID(PLANCOPYLOCATION);
                        if (planCopyLocation != null)
                        {
                            if (isAssignAndCheckOut && result.IsSuccess)
                            {
                                // The copy is reloaded after the link steps. It then takes the
                                // input date as both its location and status date, the chosen
                                // location code and the input comments appended to its own, and is
                                // checked out to the review's assigned employee.
                                result = planCopy.Load();
                                if (result.IsSuccess)
                                {
                                    planCopy.CurrentLocationDateTime = planCopyInput.CurrentLocationDateTime;
                                    planCopy.CopyStatusDateTime = planCopy.CurrentLocationDateTime;
                                    planCopy.CurrentLocation.Code = planCopyLocation.Code;
                                    planCopy.LogComments = planCopy.LogComments + planCopyInput.LogComments;
                                    result = (planCopy.ReassignAndCheckOutToReviewer(bldgReview.AssignedTo));


                                }

                            }
                            else if (result.IsSuccess)
                            {
                                result = planCopyReview.ReassignReviewPlanCopy(planCopyInput,planCopy,planCopyLocation);
                            }

                            // The window closes with the copy's key only when the last step
                            // succeeded; otherwise it stays open.
                            if (result.IsSuccess)
                            {
                                CloseModalView(new object[] { planCopy.PlanCopyKey });
                            }
                        }

                        #endregion
                    }

                }
                catch (System.Exception exp)
                {
                    OpenErrorBox(exp);
                }
            }
            return result;
        }


        #endregion

        #region cancel OnClosePlanCopy
        public Result OnClosePlanCopy()
        {
            Result result = Result.Success;
            // Closes the window with no data, so the caller receives no key.
            result = CloseModalView();
            return result;
        }
        #endregion
    }
}
