/*
 * Shows a modal grid of plan copies from which the user picks one, returning its key to the
 * caller. The two-argument InitView stores the application's copies and the review in CompList.
 * InitialLoad then calls LoadPlanCopies, which builds a new collection under PLANCOPYCOLLECTION
 * and fills it through FilterPlanCopies. That filter loads every review of the review's building
 * application with all their plan-copy links and keeps only checked-in copies that no link points
 * at; when no review has a link, every copy is kept. OnGridSelected closes with the selected key,
 * and OnCloseRule closes with no data.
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
    /// Summary description for BldgPlanCopyPopupApplet.
	/// </summary>
    public class BldgPlanCopyPopupApplet : ChildVisualApplet
	{
		#region Constants
        private const string POPUPTITLE = "Plan Copy Popup";
        /// <summary>
        /// CompList key of the filtered collection that LoadPlanCopies builds.
        /// </summary>
        private const string PLANCOPYCOLLECTION = "PlanCopyCollection";
        /// <summary>
        /// CompList keys of the two inputs stored by the two-argument InitView and read back by
        /// LoadPlanCopies.
        /// </summary>
        private const string PLANCOPIES = "PlanCopies";
        private const string REVIEW = "Review";
		#endregion

		#region Constructor
        public BldgPlanCopyPopupApplet() : base() { }
		#endregion

		#region Properties
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/BldgPlanCopyPopup.aspx";
            }
        }
        #endregion

        #region State Clean Up
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }
        #endregion


        #region InitView()
        /// <summary>
        /// Opens the window without storing copies or a review, so LoadPlanCopies finds no inputs
        /// and the collection stays empty.
        /// </summary>
        public override Core.Result InitView()
        {
            Result result = Result.Success;
            try
            {
                result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }

            return result;
        }

        /// <summary>
        /// key is not used; this overload behaves like the one without arguments.
        /// </summary>
        public override Core.Result InitView(Object key )
        {
            Result result = Result.Success;
            try
            {
                result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }

            return result;
        }

        /// <summary>
        /// Stores both inputs in CompList, where LoadPlanCopies later reads them back by key, then
        /// opens the window.
        /// </summary>
        public Result InitView(IPlanCopyCollection planCopies, IReview review)
        {
            Result result = Result.Success;
            try
            {
                CompList.Add(planCopies, PLANCOPIES);
                CompList.Add(review, REVIEW);
                result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }

            return result;
        }
        #endregion

        #region InitialLoad
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();

            // Runs after the base load, so the filtered collection is built whenever the page's
            // initial load happens.
            result += LoadPlanCopies();
            return result;
        }
        #endregion

        #region CloseRule

        public Result OnCloseRule()
        {
            Result result = Result.Success;
            CloseModalView();
            
            return result;
        }

        public Result OnGridSelected()
        {
            // Holds a single element, so the caller's callback always receives an array of length
            // one.
            Object[] searchInfo = new object[1];

            // Returns null when the grid has no state; the popup then closes with a single null
            // element and the caller leaves its source control unchanged.
            GridState gridState = (GridState)GetControlValue("PlanCopyGrid");

            if (gridState != null)
            {
                searchInfo[0] = gridState.SelectedKey;
            }
            // A null selection reaches the caller as info[0] == null, which the assign applets
            // treat as no choice.
            return CloseModalView(searchInfo);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Linear scan by PlanCopyKey that stops at the first match; returns false for an empty
        /// link collection.
        /// </summary>
        private bool DoesPlanCopyExist(IPlanCopyReviewCollection planCopyReviews, IPlanCopy planCopy)
        {
            bool result = false;
            foreach (IPlanCopyReview planCopyReview in planCopyReviews)
            {
                if (planCopyReview.PlanCopy.PlanCopyKey == planCopy.PlanCopyKey)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }


        /// <summary>
        /// Adds copies that are checked in and not linked to any of the given links' reviews.
        /// </summary>
        private Result FilterPlanCopies(IPlanCopyReviewCollection planCopyReviews, IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection)
        {
            Result result = Result.Success;
            foreach (IPlanCopy planCopy in planCopies)
            {
                // Example: a checked-out copy is dropped even if unlinked, and a checked-in copy
                // with key 7 is dropped when any link points at key 7.
                if ((planCopy.CopyStatus == CopyStatus.CheckedIn) && (!DoesPlanCopyExist(planCopyReviews, planCopy)))
                {
                    planCopyCollection.Add(planCopy);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the review-list load result; a failed link load for one review is skipped, not
        /// returned.
        /// </summary>
        private Result FilterPlanCopies(IBuildingApplication app, IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection)
        {
            Result result = Result.Success;
            Result planCopyResult = Result.Success;
            bool foundPlanCopyReviews = false;

            IReviewCollection reviewCollection = (IReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Building.ReviewCollection", null, CurrentUser);
            IPlanCopyReviewCollection planCopyReviewCollection = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection", null, CurrentUser);
            // The links of all the reviews, gathered so that the copies are filtered once.
            IPlanCopyReviewCollection linkedPlanCopyReviews = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Building.PlanCopyReviewCollection", null, CurrentUser);

            // If either component could not be created, the lookup is skipped and the fallback
            // below offers every copy.
            if ((reviewCollection != null) && (planCopyReviewCollection != null))
            {
                // Loads every review of the whole building application, not only the review being
                // worked on.
                reviewCollection.BuildingApplication = app.Application.ApplicationKey;
                result = reviewCollection.Load();
                if (result.IsSuccess)
                {
                    foreach (IReview review in reviewCollection)
                    {
                        planCopyResult = Result.Success;
                        // The same collection is reused for each review, so it is cleared before
                        // each load, and its links are copied out so they survive the next clear.
                        planCopyReviewCollection.Clear();
                        planCopyReviewCollection.Review = review.ReviewKey;
                        planCopyResult = planCopyReviewCollection.Load();
                        // A review with no links, or a failed load, adds nothing and leaves
                        // foundPlanCopyReviews unchanged.
                        if (planCopyResult.IsSuccess && (!planCopyResult.IsNoDataFound))
                        {
                            foreach (IPlanCopyReview planCopyReview in planCopyReviewCollection)
                            {
                                linkedPlanCopyReviews.Add(planCopyReview);
                            }
                            foundPlanCopyReviews = true;
                        }
                    }
                    if (foundPlanCopyReviews)
                    {
                        result += FilterPlanCopies(linkedPlanCopyReviews, planCopies, planCopyCollection);
                    }
                }
            }

            // Reached when no review has a link, when the review load failed or when the
            // components were missing; every copy is offered, whatever its status.
            if (!foundPlanCopyReviews)
            {
                foreach (IPlanCopy planCopy in planCopies)
                {
                    result += planCopyCollection.Add(planCopy);
                }
            }

            return result;
        }

        private Result LoadPlanCopies()
        {
            Result result = Result.Success;
            IPlanCopyCollection srchPlanCopyCollection = (IPlanCopyCollection)NewComponent("Welririx.CDR.Building.PlanCopyCollection");
            // Stored before the inputs are checked, so CompList holds the collection even when it
            // stays empty.
            CompList.Add(srchPlanCopyCollection, PLANCOPYCOLLECTION);

            IReview review = (IReview)CompList.GetByID(REVIEW);
            IPlanCopyCollection planCopies = (IPlanCopyCollection)CompList.GetByID(PLANCOPIES);

            // Without the stored copies or review, such as after the argument-less InitView, the
            // collection stays empty.
            if ((planCopies != null) && (review != null) && (srchPlanCopyCollection != null))
            {
                result += FilterPlanCopies(review.BuildingApplication, planCopies, srchPlanCopyCollection);
            }
            return result;
        }

        #endregion

    }
}
