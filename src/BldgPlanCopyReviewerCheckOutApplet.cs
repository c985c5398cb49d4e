/*
 * Shows a modal window in which a plan copy is checked out to the reviewer of a given review.
 * InitView loads the copy by key and, only when a row is found, stores it and the review in
 * CompList and opens the page. InitialLoad stamps the current time on the copy's location and
 * status dates. OnSavePlanCopy copies the review's assignee onto the copy before calling
 * CheckOutToReviewer, and on success closes the window with the copy's key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgPlanCopyReviewerCheckOutApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string WINDOW_TITLE		= "Reviewer Check Out Plan Copy";

		/// <summary>
		/// CompList ids shared by InitView, InitialLoad and OnSavePlanCopy; both sides must use the
		/// same values.
		/// </summary>
		private const string PLANCOPY = "PlanCopy";
		private const string PLANCOPYMONIKER = "Welririx.CDR.Building.PlanCopy";
		private const string REVIEW = "Review";

		public BldgPlanCopyReviewerCheckOutApplet(): base()
		{	
		}

		protected override string PageUrl
		{
			get
			{
				return(PagePath + "/BldgPlanCopyReviewerCheckOut.aspx");
			}
		}

		protected string SessionPopupSource
		{
			// Per-instance session key, for example "X_SOURCE" for instance "X", removed in
			// CleanUpStateSettings.
			get {return (VContext.InstanceId + "_SOURCE"); }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(SessionPopupSource);
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			
			result = base.InitialLoad();
			// Null when InitView did not store a copy, and then the dates are left unchanged.
			IPlanCopy plancopy	  = (IPlanCopy)CompList.GetByID(PLANCOPY);
			if(plancopy != null)
			{
				//Update Applet will Save the data
				plancopy.CurrentLocationDateTime = System.DateTime.Now;
				plancopy.CopyStatusDateTime = System.DateTime.Now;
			}
			return result;
		}

		public Result InitView(object review, int planCopyKey)
		{
			Result result = Result.Success;

			try
			{
				IPlanCopy plancopy = (IPlanCopy) NewComponent(PLANCOPYMONIKER);
			
				if(plancopy != null)
				{
					plancopy.PlanCopyKey = planCopyKey;

					//we will need to load these object
					result = plancopy.Load();
					// A successful load that finds no row opens no window.
					if(result.IsSuccess && !(result.IsNoDataFound))
					{
						CompList.Add(plancopy, PLANCOPY);
						CompList.Add((IReview)review, REVIEW);

						// Open Applet in a window
						result = OpenModalWindow(PageUrl, 650, 361, WINDOW_TITLE);
					}
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		public Result OnSavePlanCopy()
		{
			Result result = Result.Success;

			// A failed validation returns Success without saving, so the window stays open.
			if(ValidatePageControls())
			{
				try
				{
					IPlanCopy plancopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
					IReview review = (IReview) CompList.GetByID(REVIEW);
					// Both components are needed, because the reviewer comes from the review.
					if (plancopy != null && review != null)
					{
						// Must be set before CheckOutToReviewer so the copy goes to the review's
						// current assignee.
						plancopy.Reviewer = review.AssignedTo;
						result = plancopy.CheckOutToReviewer();
						if(result.IsSuccess)
							//Close the View
							CloseModalView(plancopy.PlanCopyKey);
					}
				}
				catch(Exception ex)
				{
					OpenErrorBox(ex);
				}
			}
			return result;
		}

		public Result OnClosePlanCopy()
		{
			Result result = Result.Success;
			
			// Closes without checking the copy out.
			result = CloseModalView();
			return result;
		}
	}
}
