/*
 * Shows a modal window in which a reviewer checks a plan copy back in. InitView loads the plan
 * copy by key and, only when a row is found, stores it and the passed review in CompList before
 * opening the page. InitialLoad and OnSavePlanCopy then read both back under the same ids.
 * InitialLoad stamps the current time on the copy's location and status dates, and OnSavePlanCopy
 * validates the page, calls CheckInCopy and closes the window with the copy's key on success.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgPlanCopyReviewerCheckInApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string WINDOW_TITLE		= "Reviewer Check In Plan Copy";

		/// <summary>
		/// PLANCOPY and REVIEW are the CompList ids shared by InitView and the handlers, so
		/// renaming one breaks every lookup.
		/// </summary>
		private const string PLANCOPY = "PlanCopy";
		private const string PLANCOPYMONIKER = "Welririx.CDR.Building.PlanCopy";
		private const string REVIEW = "Review";

		public BldgPlanCopyReviewerCheckInApplet()
			: base()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return(PagePath + "/BldgPlanCopyReviewerCheckIn.aspx");
			}
		}

		protected string SessionPopupSource
		{
			// Built from the instance id so each applet instance has its own entry, for example
			// "X_SOURCE" for instance "X"; CleanUpStateSettings clears it.
			get {return (VContext.InstanceId + "_SOURCE"); }
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			
			result = base.InitialLoad();
			// Null when InitView did not add the copy, in which case no timestamps are set.
			IPlanCopy plancopy	  = (IPlanCopy)CompList.GetByID(PLANCOPY);
			if(plancopy != null)
			{
				//Update Applet will Save the data
				plancopy.CurrentLocationDateTime = System.DateTime.Now;
				plancopy.CopyStatusDateTime = System.DateTime.Now;
			}
			return result;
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
					// A load that succeeds but finds no row opens no window and returns that
					// result to the caller.
					if(result.IsSuccess && !(result.IsNoDataFound))
					{
						CompList.Add(plancopy, PLANCOPY);
						// A review object that is not an IReview throws here, and the exception
						// goes to the error box below.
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

			// If validation fails, nothing is saved, the window stays open and Success is
			// returned.
			if(ValidatePageControls())
			{
				try
				{
					IPlanCopy plancopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
					IReview review = (IReview) CompList.GetByID(REVIEW);
					if (plancopy != null && review != null)
					{
						// On failure the window stays open and the failing Result goes back to the
						// caller.
						result = plancopy.CheckInCopy();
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
			
			// Closes without calling CheckInCopy.
			result = CloseModalView();
			return result;
		}
	}
}
