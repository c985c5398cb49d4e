namespace Welririx.CDR.Building
{
	using Welririx.Core;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;


	/// <summary>
	/// Modal child applet for adding or editing one review problem; the problem is handed back to
	/// the caller, and saved here only when opened for a stored review.
	/// </summary>
	public class BldgReviewProblemGroupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string m_Problem = "ReviewProblem";
		private const string m_Review = "Review";
		/// <summary>
		/// State key for the key given to a new problem; SetDefaultValues starts it at 1.
		/// </summary>
		private const string DUMMYKEY = "DummyKey";
		
		public BldgReviewProblemGroupApplet()
		{

		}


		protected override string PageUrl
		{
			get 
			{
				return PagePath + "/Welririx/CDR/BldgReviewProblem.aspx";
			}
		} 

		protected string SessionPopupSource
		{
			get { return this.VContext.InstanceId + "_SOURCE"; }
		}
		///////////////////////////////////////////////////
		// Public member functions
		///////////////////////////////////////////////////

        /// <summary>
        /// Close the model view...
        /// </summary>
	    public Result OnCloseCondition()
        {			
            Result result = Result.Success;
			this.CompList.Clear();
			result = this.CloseModalView(true);
            return result;
        }

		/// <summary>
		/// Abstract method override. Called when the applet is first loaded.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			try 
			{
				result = base.InitialLoad();
			} 
			catch (System.Exception e) 
			{
				OpenErrorBox (e);
			}
			return result;
		}

		/// <summary>
		/// Opens the problem page to add a new problem.
		/// </summary>
		/// <param name="oReview"></param>
		/// <param name="iProblemKey"></param>
		/// <returns></returns>
		public Result InitView(IReview oReview, int iProblemKey)
		{
			Result result = Result.Success;
			try 
			{
				// Add mode: a new blank problem is created, and the given key is stored so
				// OnCodeSave can assign it.
				this.SaveStateValue("CurrentMode", "Add");
				SaveStateValue(DUMMYKEY,iProblemKey);
				this.CompList.Add(oReview,m_Review);
				IReviewProblem oProblem = (IReviewProblem) Core.ServerApplication.NewComponent(
					"Welririx.CDR.Building.ReviewProblem", null, base.CurrentUser);
				if (oProblem != null)
				{
					this.CompList.Add(oProblem,m_Problem);
				}
				result = this.OpenModalWindow(this.PageUrl, 700, 636, "Problem");
			} 
			catch (System.Exception e) 
			{
				OpenErrorBox (e);
			}
			return result;
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oReview"></param>
        /// <param name="oProblemCopy"></param>
        /// <returns></returns>
		public Result InitView(IReview oReview, IReviewProblem oProblemCopy)	
		{
			Result result = Result.Success;
			try 
			{
				this.SaveStateValue("CurrentMode", "Update");
				// Read before the null check below, so a null problem throws here and is reported
				// through OpenErrorBox.
				SaveStateValue(DUMMYKEY,oProblemCopy.ReviewProblemKey);
				this.CompList.Add(oReview,m_Review);
				if (oProblemCopy != null)
				{
					this.CompList.Add(oProblemCopy,m_Problem);
				}
				result = this.OpenModalWindow(this.PageUrl, 700, 636, "Problem");
			} 
			catch (System.Exception e) 
			{
				OpenErrorBox (e);
			}
			return result;
		}

		/// <summary>
		/// Opens a stored review's problem as its problem grid asks: (1, review key, "Add") or
		/// (problem key, review key, "Update"); Save then writes the problem and returns true.
		/// </summary>
		public Result InitView(object problemKey, int reviewKey, string mode)
		{
			Review review = new Review();
			review.ReviewKey = reviewKey;
			Result result = review.LoadByKey();
			SaveStateValue("Stored", true);
			if (mode == "Add") return result + InitView(review, 1);
			ReviewProblem problem = new ReviewProblem();
			problem.ReviewProblemKey = Converter.CastToInt(problemKey);
			result += problem.LoadByKey();
			return result + InitView(review, problem);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue("CurrentMode");
			this.ClearStateValue(this.SessionPopupSource);
			this.ClearStateValue(DUMMYKEY);

		}

		/// <summary>
		/// Init values in complist
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try 
			{
				SaveStateValue("CurrentMode","");
				SaveStateValue(DUMMYKEY,1);
				result = base.SetDefaultValues ();
                if (this.CompList != null)
                    CompList.Clear();

			} 
			catch (System.Exception e) 
			{
				OpenErrorBox (e);
			}
			return result;
		}
		public Result OnCodeSave()
		{
			Result result = Result.Success;
			
			IReview oReview = (IReview) this.CompList.GetByID(m_Review);
			IReviewProblem oReviewProblem = (IReviewProblem) this.CompList.GetByID(m_Problem);
			if (oReview != null)
			{
				if (this.ValidatePageControls())
				{
					string sCurrentMode = (string) this.GetStateValue("CurrentMode");
					if (GetStateValue("Stored") != null)
					{
						((ReviewProblem)oReviewProblem).Review = (Review)oReview;
						result = sCurrentMode == "Add" ? ((ReviewProblem)oReviewProblem).Add() : ((ReviewProblem)oReviewProblem).Update();
						return result.IsSuccess ? CloseModalView(true) : result;
					}
					if(sCurrentMode == "Add")
					{
						// The new problem takes the stored key and is added only to the review's
						// in-memory collection.
						oReviewProblem.ReviewProblemKey = (int) this.GetStateValue(DUMMYKEY);
						oReview.ReviewProblems.Add(oReviewProblem);
						if (result.IsSuccess)
						{
							this.CompList.Clear();
							result = this.CloseModalView(true, true);
						}
					}
					else
					{
					if (result.IsSuccess)
					{
						this.CompList.Clear();
						// In Update mode the edited problem object is passed back to the caller to
						// apply.
						result = base.CloseModalView(oReviewProblem);							
					}
					}
					
				}
			}
			return result;
		}	
	
		/// <summary>The problem box's lookup: the problem types popup, whose pick PopupClosed writes back.</summary>
		public Result BldgCVTypePopup()
		{
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet("Welririx.CDR.Building.BldgCodeViolationTypePopupApplet", new EventDelegate(PopupClosed), true);
		}

		public Result PopupClosed(params object[] info)
		{
		    // First we check to see if return info was sent, and find session information
            if (info != null && info.Length > 0 && info[0] is GridState && 
                this.VContext.Session[this.SessionPopupSource] != null)
            {
                // Get where the data caller is and our return value
                string sControlID = (string) VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);

                GridState gridState = info[0] as GridState;
                if (gridState.SelectedKey != null)
                {
                    return this.SetControlValue(sControlID, Welririx.Core.Converter.CastToString(gridState.SelectedKey));
                }
            }

            // Other wise it is just a straight close type thing.
            return Result.Success;
		}

	}
}
