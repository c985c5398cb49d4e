/*
 * Records one review result against a group of building reviews at once. InitView loads each
 * requested review by key into a collection, builds a template review that takes the type and
 * application of the first review, registers it with empty re-review and problem components in
 * CompList, and opens the group page. InitialLoad gathers the unresolved problems, chooses which
 * problem view to show and disables saving when the user has rights to none of the reviews. The
 * save handlers copy the template's result onto each review that passes the result-code filter and
 * both access checks, then close and pass the UPDATED flag to the caller. Child applets report
 * back through PopupClosed, UpdateCode, LoadCode and UpdateReviewProblemsResolutionStatus.
 */
using Welririx.CDR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Per-window values live in applet state through GetStateValue and SaveStateValue. Components
	/// live in CompList under the ID constants below, so every handler finds the same objects again
	/// on later requests.
	/// </summary>
	public class BldgReviewRecordResultGroupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Numeric codes for the error Results that DisplayMessage builds: 1 when showing the
		/// message failed, and 2 when the resource string could not be read.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static System.Int64 FAILEDOperation = 1;
			public static System.Int64 UNABLEToReadResource = 2;
		}

        #region Constants

        /// <summary>
        /// The monikers name component types for NewComponent. REVIEWS and REVIEW are the CompList
        /// IDs of the loaded collection and the template review. REVIEW also fills the "Review"
        /// segment of the access-right paths checked before saving.
        /// </summary>
        private const string REVIEWCOLLECTIONMONIKER = "Welririx.CDR.Building.ReviewCollection";
        private const string REVIEWS = "Reviews";
        private const string REVIEWMONIKER = "Welririx.CDR.Building.Review";
        private const string REVIEW = "Review";
        private const string LOADFAILEDMSG = "Could not load Review: ";
        private const string BADREVIEWCODE = "Review code could not be loaded.";
		/// <summary>
		/// State key of the counter behind NextGridVal.
		/// </summary>
		private const string NEXTVAL = "NextVal";
		private const string NOVIOLATION = "Could not find the code violation in the collection.";
		private const string COPYFAILED = "Failed to copy the review.";
		/// <summary>
		/// CompList ID of the empty review that holds the re-review input OnReReviewOkay passes to
		/// RecordReviewResult.
		/// </summary>
		private const string m_BldgReReview = "ReReview";
		/// <summary>
		/// CompList ID of the single problem component that OnResolveOkay passes to
		/// RecordReviewResult.
		/// </summary>
		private const string m_BldgComplianceInfo = "ReviewProblem";
		/// <summary>
		/// CompList ID of the collection that LoadProblemCollection refills with unresolved
		/// problems.
		/// </summary>
		private const string M_ReviewProblemInfo = "ReviewProblems";
        /// <summary>
        /// State key of the flag that shows whether any save succeeded. SetDefaultValues sets it to
        /// false, a successful save sets it to true, and the close paths hand it to the calling
        /// applet.
        /// </summary>
        private const string UPDATED = "Updated";

        #endregion

        public BldgReviewRecordResultGroupApplet ()
		{
		}

		/// <summary>
		/// The key carries the instance ID, so two instances of this applet in one session keep
		/// separate popup sources. It holds the ID of the control that opened a popup until
		/// PopupClosed uses and removes it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// Each read returns the stored value and saves that value plus one. With the seed of 2
		/// from SetDefaultValues, the first read gives 2, the next gives 3, and so on. Every read
		/// uses up a number. The int cast needs the seeded value to be present.
		/// </summary>
		private int NextGridVal
		{
			get
			{
				//Load the next state value.. this is really just
				//incrementing a grid value
				int iRet = ( int ) GetStateValue ( NEXTVAL );

				//save the new state value
				SaveStateValue ( NEXTVAL, iRet + 1 );

				//return the old number
				return iRet;
			}
		}

        /// <summary>
        /// Chooses between the problem grid and the no-problem view in InitialLoad. InitView stores
        /// whether all reviews share a type. InitialLoad runs LoadProblemCollection before it reads
        /// this flag, and that method resets it to whether any unresolved problems were found.
        /// </summary>
        private bool DisplayViolations
        {
            get
            {
                return ( bool )GetStateValue ( "bViolations" );
            }
            set
            {
                SaveStateValue ( "bViolations", value );
            }
        }

		protected override Result RetrieveStateSettings ()
		{
			return base.RetrieveStateSettings ();
		}

		/// <summary>
		/// Clears every state key this applet saves, and the session popup source, so a later use
		/// of the applet starts with none of them.
		/// </summary>
		protected override void CleanUpStateSettings ()
		{
			base.CleanUpStateSettings();
            ClearStateValue("bViolations");
			ClearStateValue ( "CurrentPage" );
			ClearStateValue ( NEXTVAL );
            ClearStateValue(UPDATED);
			VContext.Session.Remove ( SessionPopupSource );
		}

		/// <summary>
		/// Queues a client command that sets the disabled state of nbSave inside the
		/// nbReviewResults bar to the argument. The result is whatever adding the command returns.
		/// </summary>
		private Result DisableSaveButton(Boolean Disable)
		{
			Result res = Result.Success;
			string codeValue = ( string ) GetControlValueContaining ( "ebRevResult" );

			res += Page.AddCommand ( new CmdSetInternalButtonDisabled ( "nbReviewResults", "nbSave", Disable ) );

			return res;
		}

		/// <summary>
		/// Set the default values of the applet when the applet is initially displayed
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			// UPDATED starts false, so cancelling before any save closes with false. NEXTVAL
			// starts at 2 as the first number NextGridVal hands out.
			SaveStateValue ( UPDATED, false );
			SaveStateValue ( NEXTVAL, 2 );
			return base.SetDefaultValues();
		}

		/// <summary>
		/// Converts each boxed key with Converter.CastToInt and passes them to the int[] overload,
		/// keeping their order.
		/// </summary>
		public Result InitView(object[] ReviewKeys)
		{
            IList<int> keys = new List<int>();
            foreach (object o in ReviewKeys)
            {
                keys.Add(Converter.CastToInt(o));
            }

			return InitView(keys.ToArray());
		}

		/// <summary>
		/// Creates the Review component and comp list entries.
		/// </summary>
		/// <param name="ReviewKeys">The keys of the reviews to load.</param>
		/// <returns>Result value indicating whether we were successful creating the Review component.</returns>
		public Result InitView(int[] ReviewKeys)
		{
			Result result = Result.Success;
		    
			try
			{
				// Three helper components are created and registered first: the re-review input,
				// the single problem used when resolving, and the unresolved-problem collection.
				// If one comes back null it is not registered, and the handlers that look it up
				// skip their work when they find null.
				IReview BldgReReviewComponent = ( IReview ) ServerApplication.NewComponent ( REVIEWMONIKER, null, CurrentUser );

				if( BldgReReviewComponent != null )
				{
					CompList.Add ( BldgReReviewComponent, m_BldgReReview );
				}

				IReviewProblem ReviewProblemComponent = ( IReviewProblem ) ServerApplication.NewComponent ( "Welririx.CDR.Building.ReviewProblem", null, CurrentUser );

				if( ReviewProblemComponent != null )
				{
					CompList.Add ( ReviewProblemComponent, m_BldgComplianceInfo );
				}

				IReviewProblemCollection ReviewProblemDetails = ( IReviewProblemCollection ) ServerApplication.NewComponent ( "Welririx.CDR.Building.ReviewProblemCollection", null, CurrentUser );

				if ( ReviewProblemDetails != null )
				{
					CompList.Add ( ReviewProblemDetails, M_ReviewProblemInfo );
				}

				//Now get the review.
				IReviewCollection ReviewsCollection = ( IReviewCollection ) NewComponent ( REVIEWCOLLECTIONMONIKER );
                // Template review. It takes its type and application from the first review that
                // loads, and later carries the result code and result-by that are recorded onto
                // every review in the group.
                IReview ReviewComponent = (IReview)NewComponent(REVIEWMONIKER);

                if (ReviewsCollection != null && ReviewComponent != null)
                {
                    bool bSameTypes = true;
                    // Each key is loaded into its own review component. Loading stops at the first
                    // key that fails or has no data.
                    for (int i = 0; i < ReviewKeys.Length; i++)
                    {
                        IReview review = (IReview)NewComponent(REVIEWMONIKER);

                        if (review != null)
                        {
                            review.ReviewKey = ReviewKeys[i];
                            result = review.LoadByKey();

                            // The first review that loads sets the template type. Each later
                            // review is compared by ReviewTypeKey. For example, reviews with type
                            // keys 4, 4 and 7 leave bSameTypes false.
                            if (result.IsSuccess && !result.IsNoDataFound && i == 0)
                            {
                                ReviewComponent.ReviewType = review.ReviewType;
                                ReviewComponent.BuildingApplication = review.BuildingApplication;
                            }
                            else if (result.IsSuccess && !result.IsNoDataFound &&
                                review.ReviewType.ReviewTypeKey != ReviewComponent.ReviewType.ReviewTypeKey)
                            {
                                bSameTypes = false;
                            }

                            //if it fails or returns no data found then add a message
                            if (result.IsSuccess == false || result.IsNoDataFound == true)
                            {
                                OpenMessageBox(LOADFAILEDMSG + ReviewKeys[i].ToString());
                                break;
                            }

                            // Only reviews that loaded successfully are added to the collection.
                            ReviewsCollection.Add(review);
                        }
                    }
				
					// A review that failed or was not found stops the group from opening.
					if( result.IsSuccess && !result.IsNoDataFound )
					{
						if( result.IsSuccess )
						{
							// The template and collection are registered only when every key
							// loaded. The helper components registered above stay in CompList
							// either way.
							CompList.Add ( ReviewComponent, REVIEW );
							CompList.Add ( ReviewsCollection, REVIEWS );

							//init nav access and set initial state.. we didnt have reference to the
							//complist when we created the state setting
                            DisplayViolations = bSameTypes;

							// CurrentPage tells InitialLoad that the group page is showing, so it
							// swaps in a problem view.
							SaveStateValue ( "CurrentPage", "BldgReviewRecordResultGroup.aspx" );
				// The result of opening the window becomes the return value of InitView.
				result = OpenWindow(PagePath + "/BldgReviewRecordResultGroup.aspx", 800, 514);
						}
						else
						{
							OpenMessageBox ( BADREVIEWCODE );
						}
					}
				}
			}
			catch( Exception ex )
			{
				// Exceptions go to an error box, and the method returns whatever result held when
				// the exception was thrown. That may be Success.
				OpenErrorBox( ex ); 
			}

			return result;
		}

		/// <summary>
		/// A review counts as inaccessible when the user lacks either right: the recording right
		/// under its application type and review type, or the view right under its application
		/// status code. Save stays enabled if at least one review is accessible. An empty
		/// collection leaves bNoAccess true, so save is disabled.
		/// </summary>
		private Result SetAccessFromReviewType()
        {
            Result result = Result.Success;
            IReviewCollection reviews = (IReviewCollection)CompList.GetByID(REVIEWS);

            if (reviews != null)
            {
                bool bNoAccess = true;

                foreach (IReview rev in reviews)
                {
                    string strAppType = rev.ReviewType.ApplicationType.ApplicationType;
                    string strReviewType = rev.ReviewType.Code;
                    bNoAccess = 
                        bNoAccess && (!CurrentUser.HasAccess(new string[] { "CDR", "Building", "Application Types", strAppType, REVIEW, strReviewType, "Record Review Results", "Record Review Results" }) ||
                        !CurrentUser.HasAccess(new string[] { "CDR", "Building", "Status Codes", REVIEW, "Record Review Results", "View", "Status", rev.BuildingApplication.BuildingApplicationStatus.Code }));
                }

                DisableSaveButton(bNoAccess);
            }

            return result;
        }

		/// <summary>
		/// Set the state of the controls based on the State values. Also load
		/// the initial data into the grids.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			string sCurrentPage = "";

			// Expects CurrentPage to hold a string saved earlier, as InitView and the save
			// handlers do, because the next check reads its Length.
			sCurrentPage = ( string ) GetStateValue ( "CurrentPage" );

			// Loaded before the page check so that DisplayViolations reflects the unresolved
			// problems when the view is chosen below.
			result += LoadProblemCollection();

			if ( sCurrentPage.Length > 0 && sCurrentPage.CompareTo ( "BldgReviewRecordResultGroup.aspx" ) == 0 )
			{
				// The view swap happens only on the group page. Pages such as BldgReReview.aspx or
				// BldgReviewResolveInfo.aspx keep their own content, but the access check below
				// runs on every page.
				PageValidationMode = PageValidationMode.Visible;
                if (DisplayViolations)
                {
                    CmdSwapView cmdSwap;
                    // Both branches load a control into the uccSwap container: the problem grid
                    // when unresolved problems exist, otherwise the no-problem view.
                    SwapView("uccSwap", PagePath + "/BldgReviewRecordResultProblemGrid.ascx", out cmdSwap);
                }
                else
                {
                    CmdSwapView cmdSwap;
                    SwapView("uccSwap", PagePath + "/NoBldgReviewProblemGrid.ascx", out cmdSwap);
                }
			}
			result += SetAccessFromReviewType();

			return result;
		}

		/// <summary>
		/// Swap views to the BldgReviewproblems grid
		/// </summary>
		public Result Rule_swpCodeViolationsGrid ( params object[] keys )
		{
			// Initialize the variables for the result of the view.
			Result result = Result.Success;

			// The keys argument is not used, and Success is returned no matter how the swap goes.
			CmdSwapView cmdSwap;

			//Show the page to record the results.
			SwapView ( "uccSwap", PagePath + "/BldgRevCodeViolationGrid.ascx", out cmdSwap );

			//return the result.
            return result;
		}

		/// <summary>
		/// Open the result code popup Applet. Add the component to update as a parameter to launch the applet.
		/// </summary>
		/// <returns>
		/// Result.
		/// </returns>
		public Result OnResultCodePopup()
		{
			// Initialize the variables for the result of the view.
            Result result = Result.Success;

            // The popup receives a new ReviewResult whose Code comes from the ebRevResult control,
            // together with the loaded review collection.
            IReviewCollection coll = (IReviewCollection)CompList.GetByID(REVIEWS);
			//Create a new review result component to use as a parameter to the result popup applet.
			IReviewResult oReviewResult = ( IReviewResult ) ServerApplication.NewComponent ( "Welririx.CDR.Building.ReviewResult", null, CurrentUser );

			if ( oReviewResult != null )
			{
				oReviewResult.Code = ( string ) GetControlValueContaining ( "ebRevResult" );
			}
			// Stores the ID of the control that raised this event, so PopupClosed can write the
			// chosen code back into it.
			VContext.Session [ SessionPopupSource ] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Building.BldgReviewResultCodePopupApplet", new EventDelegate ( PopupClosed ), oReviewResult, coll);

			return result;
		}

		/// <summary>
		/// Close this window and navigate to the Rule_RecordReviewResults mode.
		/// </summary>
		/// <returns>
		/// Result.
		/// </returns>
		public Result OnRecordResultSave()
		{
			// Initialize the variables for the result of the view.
			Result result = Result.Success;

            //Let's validate the controls before sending in the parameters.
            if (ValidatePageControls())
            {
                // The set keeps each skipped review key only once for the insufficient-rights
                // message.
                HashSet<string> noAccessReviewKeys = new HashSet<string>();
                bool noReAccess = false;

                IReviewCollection reviews = (IReviewCollection)CompList.GetByID(REVIEWS);
                IReview reviewComponent = (IReview)CompList.GetByID(REVIEW);

                // Nothing happens without both the template and the collection, and Success is
                // returned.
                if (reviewComponent != null && reviews != null)
                {
                    //Check each review and see if it is assigned to an employee.
                    foreach (IReview rev in reviews)
                    {
                        //All reviews being approved same, so lets get employee
                        if (string.IsNullOrWhiteSpace(reviewComponent.ResultBy.EmployeeID))
                            rev.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;

                    }
                    // The group's review names the user too, as a review reloaded before a resolve or re-review is recorded loses its own.
                    if (string.IsNullOrWhiteSpace(reviewComponent.ResultBy.EmployeeID))
                        reviewComponent.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                    //Determine if the review has problems
                    if (reviewComponent.ReviewResult.Code.Length > 0 && reviewComponent.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        // Reached only when the result code is neither empty nor a single space.
                        // Otherwise the method returns Success without recording or closing.
                        // LoadByKey fills the result definition for the entered code, so the
                        // ResultAction and AutoResolveProblem checks below read its loaded values.
                        reviewComponent.ReviewResult.LoadByKey();
                        //Get the result code from the Review component.. so
                        //we can determine what to signal
                        if (reviewComponent.ReviewResult.ResultAction == BuildingReviewResultAction.ReschedulePending)
                        {
                            // A reschedule result records nothing yet. It opens the re-review
                            // dialog, and OnReReviewOkay finishes the save. CurrentPage is updated
                            // so InitialLoad on that page skips the grid swap.
                            result = OpenModalWindow(PagePath + "/BldgReReview.aspx", 500, 636, "Reschedule Review");
                            SaveStateValue("CurrentPage", "BldgReReview.aspx");
                            return result;
                        }

                        if (reviewComponent.ReviewResult.ResultAction == BuildingReviewResultAction.Resolve)
                        {
                            //Determine if there are any open problems
                            bool bHasProblems = false;

                            // Stops at the first review that has an open problem.
                            foreach (IReview review in reviews)
                            {
                                if (review.GetOpenProblemCount() > 0)
                                {
                                    bHasProblems = true;

                                    break;
                                }
                            }

                            if (bHasProblems)
                            {
                                // When a resolve result meets open problems and the result has no
                                // auto-resolve problem code, the user is asked for resolve details
                                // and OnResolveOkay records them. With an auto-resolve code set,
                                // recording continues below with no problem component.
                                if (reviewComponent.ReviewResult.AutoResolveProblem.Code.Length == 0 || reviewComponent.ReviewResult.AutoResolveProblem.Code.CompareTo(" ") == 0)
                                {
                                    result = OpenModalWindow(PagePath + "/BldgReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    SaveStateValue("CurrentPage", "BldgReviewResolveInfo.aspx");
                                    return result;
                                }
                            }
                        }
                        // Gathers one line per review whose type does not allow the entered result
                        // code, for example "Review# 15" followed by a newline.
                        string codeFilterFailed = "";
                        foreach (IReview review in reviews)
                        {
                            review.ProcessCollectionsRecursively = true;
                            // Reviews that fail the filter are listed and skipped. They do not
                            // change result.
                            if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.ReviewType,
                                review.ReviewType.ReviewTypeKey,
                                reviewComponent.ReviewResult.Code,
                                CurrentUser))
                            {
                                string strAppType = review.ReviewType.ApplicationType.ApplicationType;
                                string strReviewType = review.ReviewType.Code;
                                // These are the same two rights that SetAccessFromReviewType
                                // checks. A review missing either one is skipped and its key is
                                // collected.
                                if (!CurrentUser.HasAccess(new string[] { "CDR", "Building", "Application Types", strAppType, REVIEW, strReviewType, "Record Review Results", "Record Review Results" }) ||
                                    !CurrentUser.HasAccess(new string[] { "CDR", "Building", "Status Codes", REVIEW, "Record Review Results", "View", "Status", review.BuildingApplication.BuildingApplicationStatus.Code }))
                                {
                                    noAccessReviewKeys.Add(review.ReviewKey.ToString());
                                    noReAccess = true;
                                    continue;
                                }
                                // Plain recording passes no problem and no re-review, and both
                                // flags are false. The resolve path passes the problem component
                                // with the first flag true. The re-review path passes the
                                // re-review component with the second flag true.
                                result = review.RecordReviewResult(reviewComponent, null, null, false, false);

                                // The first failed recording ends the loop. Reviews recorded
                                // before it stay recorded, and the reviews after it are not
                                // attempted.
                                if (result.IsSuccess)
                                    continue;
                                else
                                    break;
                            }
                            else
                            {
                                codeFilterFailed = codeFilterFailed + "Review# " + review.ReviewKey + "\n";
                            }
                        }

                        // Both messages can appear after one save: one for missing rights and one
                        // for filtered result codes.
                        if (noReAccess)
                        {
                            string[] sNoAccessReviewKeys = new string[noAccessReviewKeys.Count];
                            noAccessReviewKeys.CopyTo(sNoAccessReviewKeys);
                            OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", sNoAccessReviewKeys)));
                        }
                        if (codeFilterFailed != "")
                            OpenMessageBox("Following Reveiw(s) do not allow result code (" + reviewComponent.ReviewResult.Code + ") \n\n" + codeFilterFailed);

                        // result is still Success when every review was skipped by the filter or
                        // the access checks. In that case UPDATED is set and the view closes even
                        // though nothing was recorded.
                        if (result.IsSuccess)
                        {
                            SaveStateValue(UPDATED, true);
                            if (result.IsSuccess)
                            {
                                // CloseGroupView passes the UPDATED flag to the caller.
                                result = CloseGroupView();
                            }
                        }
                    }
                }
            }

			return result;
		}

		/// <summary>
		/// Attempts to create a copy of a ReviewProblem and load the BldgReviewProblemDetail applet
		/// to modify the problem details.
		/// </summary>
		/// <param name="key">The ReviewProblem object to be modified.</param>
		/// <returns>Result Value indicating whether action was successful</returns>
		public Result OnProblemChange( object key )
		{
			// The problem is looked up in the template review's ReviewProblems. The child applet
			// edits a copy, and UpdateCode writes the edited fields back when the child returns.
			Result result = Result.Success;

			try
			{
				IReview reviewComp = ( IReview ) CompList.GetByID(REVIEW);
				IReviewProblem problem = null, copy = null;

				if( reviewComp != null )
				{	
					foreach ( IReviewProblem prob in reviewComp.ReviewProblems )
					{
						// The unboxing cast needs key to be a boxed int. Any other type throws,
						// and the catch below reports it.
						if( prob.ReviewProblemKey == ( int ) key)
						{
							problem = prob;
							break;
						}
					}

					if( problem != null )
					{	
						// CreateProblemCopy can return null, and the child applet then receives
						// null in place of the copy.
						copy = CreateProblemCopy(problem);
						result = CallChildApplet("Welririx.CDR.Building.BldgReviewProblemGroupApplet", new EventDelegate ( UpdateCode ), reviewComp, copy);
					}
					else
					{
						OpenMessageBox(NOVIOLATION);
					}
				}
			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}

			return result;
		}

		/// <summary>
		/// Open the BldgReviewProblemGroapApplet to create a new review problem.
		/// </summary>
		/// <returns>Result value indicating whether the action worked.</returns>
		public Result OnProblemAdd()
		{
			Result result = Result.Success;

			try
			{
				IReview reviewComp = ( IReview ) CompList.GetByID(REVIEW);

				if( reviewComp != null )
				{	
					// Each call uses up one number from NextGridVal. LoadCode expects the child to
					// return a bool that says whether a problem was added.
					result = CallChildApplet("Welririx.CDR.Building.BldgReviewProblemGroupApplet", new EventDelegate ( LoadCode ), reviewComp, NextGridVal );
				}
			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}

			return result;
		}

		/// <summary>
		/// Close the modal window and go back to the calling applet, so we can review applications
		/// </summary>
		/// <returns></returns>
		public Result OnCloseReviews()
		{
			Result result = Result.Success;

			// Passes true whatever UPDATED holds, whereas OnCancelClick passes the saved flag.
			result = CloseModalView ( true );

			return result;
		}

		public Result OnReReviewOkay()
		{
			Result result = Result.Success;
			bool bIsSuccess = true;

			//Let's validate the controls before sending in the parameters.
			if ( ValidatePageControls () )
			{
                HashSet<string> noAccessReviewKeys = new HashSet<string>();
                bool noReAccess = false;

				IReview oReReview = ( IReview ) CompList.GetByID ( m_BldgReReview );

				if ( oReReview != null )
				{
					// The re-review counts as assigned only when AssignedTo has an employee ID
					// that is neither empty nor a single space.
					if ( oReReview.AssignedTo != null && oReReview.AssignedTo.EmployeeID.Length > 0 && oReReview.AssignedTo.EmployeeID.CompareTo ( " " ) != 0 )
					{
						oReReview.IsAssigned = true;
					}
					else
					{
						oReReview.IsAssigned = false;
					}
					if ( bIsSuccess )
					{
                        IReview reviewComponent = (IReview)CompList.GetByID(REVIEW);
                        IReviewCollection reviews = (IReviewCollection)CompList.GetByID(REVIEWS);

                        if (reviewComponent != null && oReReview != null && reviews != null)
                        {
                            string codeFilterFailed = "";
                            foreach (IReview review in reviews)
                            {
                                review.ProcessCollectionsRecursively = true;
                                if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.ReviewType,
                                    review.ReviewType.ReviewTypeKey,
                                    reviewComponent.ReviewResult.Code,
                                    CurrentUser))
                                {
                                    string strAppType = review.ReviewType.ApplicationType.ApplicationType;
                                    string strReviewType = review.ReviewType.Code;

                                    if (!CurrentUser.HasAccess(new string[] { "CDR", "Building", "Application Types", strAppType, REVIEW, strReviewType, "Record Review Results", "Record Review Results" }) ||
                                        !CurrentUser.HasAccess(new string[] { "CDR", "Building", "Status Codes", REVIEW, "Record Review Results", "View", "Status", review.BuildingApplication.BuildingApplicationStatus.Code }))
                                    {
                                        noAccessReviewKeys.Add(review.ReviewKey.ToString());
                                        noReAccess = true;
                                        continue;
                                    }
                                    // Records each review with the re-review component as the
                                    // third argument and the last flag set to true. It uses the
                                    // same filter, access checks and stop-on-first-failure loop as
                                    // OnRecordResultSave.
                                    result = review.RecordReviewResult(reviewComponent, null, oReReview, false, true);

                                    if (result.IsSuccess)
                                        continue;
                                    else
                                        break;
                                }
                                else
                                {
                                    codeFilterFailed = codeFilterFailed + "Review# " + review.ReviewKey + "\n";
                                }
                            }

                            if (noReAccess)
                            {
                                string[] sNoAccessReviewKeys = new string[noAccessReviewKeys.Count];
                                noAccessReviewKeys.CopyTo(sNoAccessReviewKeys);
                                OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", sNoAccessReviewKeys)));
                            }
                            if (codeFilterFailed != "")
                                OpenMessageBox("Following Reveiw(s) do not allow result code (" + reviewComponent.ReviewResult.Code + ") \n\n" + codeFilterFailed);

                            // As in OnRecordResultSave, reviews skipped by the filter or the
                            // access checks leave result at Success, so UPDATED is set and the
                            // dialog closes.
                            if (result.IsSuccess)
                            {
                                SaveStateValue(UPDATED, true);
                                result = CloseModalView("SaveReview", false, false);
                            }
                        }
					}
				}
			}

			return ( result );
		}

		public Result OnResolveOkay()
		{
			Result result = Result.Success;

			//Let's validate the controls before sending in the parameters.
			if ( ValidatePageControls () )
			{
                HashSet<string> noAccessReviewKeys = new HashSet<string>();
                bool noReAccess = false;
				IReviewCollection reviews = ( IReviewCollection ) CompList.GetByID(REVIEWS);
				IReview reviewComponent = ( IReview ) CompList.GetByID(REVIEW);
				// OnResolveOkay needs the single problem component registered by InitView. Without
				// it, or without the template or collection, the method returns Success and
				// records nothing.
				IReviewProblem problem = ( IReviewProblem ) CompList.GetByID(m_BldgComplianceInfo);

				if ( reviewComponent != null && reviews != null && problem != null )
				{
                    string codeFilterFailed = "";
                    foreach (IReview review in reviews)
                    {
                        review.ProcessCollectionsRecursively = true;
                        if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.ReviewType,
                            review.ReviewType.ReviewTypeKey,
                            reviewComponent.ReviewResult.Code,
                            CurrentUser))
                        {
                            string strAppType = review.ReviewType.ApplicationType.ApplicationType;
                            string strReviewType = review.ReviewType.Code;
                            if (!CurrentUser.HasAccess(new string[] { "CDR", "Building", "Application Types", strAppType, REVIEW, strReviewType, "Record Review Results", "Record Review Results" }) ||
                                !CurrentUser.HasAccess(new string[] { "CDR", "Building", "Status Codes", REVIEW, "Record Review Results", "View", "Status", review.BuildingApplication.BuildingApplicationStatus.Code }))
                            {
                                noAccessReviewKeys.Add(review.ReviewKey.ToString());
                                noReAccess = true;
                                continue;
                            }
                            // The problem component goes to every accepted review, with the fourth
                            // argument true.
                            result = review.RecordReviewResult(reviewComponent, problem, null, true, false);

                            if (result.IsSuccess)
                                continue;
                            else
                                break;
                        }
                        else
                        {
                            codeFilterFailed = codeFilterFailed + "Review# " + review.ReviewKey + "\n";
                        }
                    }

                    if (noReAccess)
                    {
                        string[] sNoAccessReviewKeys = new string[noAccessReviewKeys.Count];
                        noAccessReviewKeys.CopyTo(sNoAccessReviewKeys);
                        OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", sNoAccessReviewKeys)));
                    }
                    if (codeFilterFailed != "")
                        OpenMessageBox("Following Reveiw(s) do not allow result code (" + reviewComponent.ReviewResult.Code + ") \n\n" + codeFilterFailed);

                    if (result.IsSuccess)
                    {
                        SaveStateValue(UPDATED, true);
                        result = CloseModalView("SaveReview", false, false);
                    }
				}
			}

			return result;
		}

		/// <summary>
		/// Disables the save button.
		/// </summary>
		/// <returns>Result Success.</returns>
		public Result SaveReview( bool bUseDefault, bool bCloseStatus )
		{
			// Both parameters are ignored. Only the save button is disabled.
			Result result = Result.Success;

			DisableSaveButton(true);

			return result;
		}

		public Result OnBldgReviewPopup()
		{
			Result result = Result.Success;
			// The popup applet receives a single true as its only filter parameter.
			object[] FilterParams = new object[1];
			FilterParams[0] = true;

			// Stores the triggering control, as OnResultCodePopup does, so PopupClosed can write
			// the popup's choice back into it.
			VContext.Session[ SessionPopupSource ] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Building.BldgReviewPopupApplet", new EventDelegate ( PopupClosed ), FilterParams);
			return result;
		}

		public Result PopupClosed ( params object [] info )
		{
			// Acts only when the popup returned a GridState and a source control is still stored
			// in the session.
			if ( info != null && info.Length > 0 && info [ 0 ] is GridState && VContext.Session [ SessionPopupSource ] != null )
			{
				PerformToWindow = false;
	
				string SourceControlName = ( string ) VContext.Session [ SessionPopupSource ];

				//since we used the session to get the source, remove it
				VContext.Session.Remove ( SessionPopupSource );
				GridState returnInfo = info [ 0 ] as GridState;
				// The selected key is written as a string into the control that opened the popup.
				// For example, a selected key of 42 sets that control to "42". With no selection,
				// nothing changes.
				if ( returnInfo.SelectedKey != null )
					return SetControlValue ( SourceControlName, Converter.CastToString ( returnInfo.SelectedKey ) );
			}
			return Result.Success;
		}

		public Result OnCancelClick()
		{
			// The cast needs UPDATED to have been seeded by SetDefaultValues.
			bool bUpdated = ( bool ) GetStateValue ( UPDATED );

			return ( CloseModalView ( bUpdated ) );
		}

        public Result CloseGroupView()
        {
            bool bInForm = true;
            object[] oCloseArgs = new object[1];

            if ( oCloseArgs != null )
            {
                // The single close argument is the UPDATED flag, so the caller can tell whether
                // anything was saved.
                oCloseArgs [ 0 ] = ( bool ) GetStateValue ( UPDATED );
            }

            return ( CloseView ( bInForm, oCloseArgs ) );
        }

        /// <summary>
        /// Launches the BldgResolveReviewProblem Applet to appropriately update the selected ReviewProblems rows.
        /// </summary>
        /// <returns></returns>
        public Result OnClickResolveProblems()
        {
		    Result result = Result.Success;

            GridState grdReviewProblemsState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;

            // At least one selected row is required. Otherwise a validation message is placed on
            // the gReviewProblems grid.
            if (grdReviewProblemsState != null && grdReviewProblemsState.SelectedRows.Count > 0)
            {
                result = CallChildApplet("Welririx.CDR.Building.BldgResolveReviewProblemApplet", new EventDelegate(UpdateReviewProblemsResolutionStatus));
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gReviewProblems"));
            }

            return ( result );
        }

        /// <summary>
        /// Updates all selected rows within the Review Problems grid with the selected Resolution value from 
        /// BldgResolveReviewProblem applet and refreshes grid appropriately
        /// </summary>
        /// <param name="obj">Resolution date, code, employee, version and comments</param>
        /// <returns>Result value indicating success of operation</returns>
        public Result UpdateReviewProblemsResolutionStatus(params object[] obj )
        {
            Result result = Result.Success;

            // obj is read by the positions in UpdateBulkResolutionValuesParams: date, code,
            // employee, version and comment.
            if (obj != null && obj.Length > 0)
            {
                GridState grdReviewProblemsState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;

                if (grdReviewProblemsState != null && grdReviewProblemsState.SelectedRows.Count > 0)
			    {
                    GridState.GridRowCollection rows = grdReviewProblemsState.SelectedRows;
                    IReviewProblemCollection col = (IReviewProblemCollection)NewComponent("Welririx.CDR.Building.ReviewProblemCollection", CurrentUser);

                    if ( col != null)
                    {			
                        foreach ( GridState.GridRow row in rows )
                        {
                            // The loop stops at the first earlier failure or at a cell not bound
                            // to ReviewProblemKey. Rows after that point are not processed.
                            GridState.GridCell cell = row.Cells.GetByInternalColumnID ( "ReviewProblemKey" );

                            if ( !result.IsSuccess || cell.Column.Bind.Equals("ReviewProblemKey") == false)
                                break;

                            IReviewProblem prob = (IReviewProblem)NewComponent("Welririx.CDR.Building.ReviewProblem", CurrentUser);

                            if ( prob != null )
                            {
                                //set the review problem key for this problem.
                                prob.ReviewProblemKey = Converter.CastToInt(cell.Value);
                                // Each problem is loaded by its key before it changes, so fields
                                // the popup left unset keep their loaded values.
                                result += prob.LoadByKey();

                                if (result.IsSuccess)
                                {
                                    //Set the other parameters.
                                    DateTime date = (DateTime)obj[(int)UpdateBulkResolutionValuesParams.ResolutionDateParam];
                                    // A value equal to its NullDefault counterpart means the popup
                                    // left that field unset, and the problem keeps its current
                                    // value.
                                    string resolutionCode = Converter.CastToString(obj[(int)UpdateBulkResolutionValuesParams.ResolutionCodeParam]);
                                    string employeeid = Converter.CastToString(obj[(int)UpdateBulkResolutionValuesParams.ResolutionByParam]);
                                    string version = Converter.CastToString(obj[(int)UpdateBulkResolutionValuesParams.ResolutionVersionParam]);
                                    string strCommentNew = Converter.CastToString(obj[(int)UpdateBulkResolutionValuesParams.ResolutionCommentParam]);
                                    
                                    // set ResolutionDate
                                    if (!date.Equals(NullDefault.DateTimeDefault))
                                        prob.ResolutionDate = date;
                                    // set Resultion Code
                                    if (!resolutionCode.Equals(NullDefault.StringDefault))
                                        prob.Resolution.Code = resolutionCode;
                                    // set Resolution Employee.
                                    if (!employeeid.Equals(NullDefault.StringDefault))
                                        prob.ResolvedBy.EmployeeID = employeeid;
                                    // set Resolution version
                                	if (!version.Equals(NullDefault.StringDefault))
                                        prob.ResolutionVersion = version;
                                    // New text is added after an existing comment. The existing
                                    // comment first has each "<br><br>" collapsed to "<br>", and
                                    // then "<br><br>" and the new text are appended. For example,
                                    // "A<br><br>B" plus "C" becomes "A<br>B<br><br>C". When the
                                    // existing comment is the default, the new comment replaces
                                    // it.
                                    if (!prob.Comments.Equals(NullDefault.StringDefault))
                                    {
                                        if (!strCommentNew.Equals(NullDefault.StringDefault))
                                            prob.Comments = prob.Comments.Replace ( "<br><br>", "<br>" ) + "<br><br>" + strCommentNew;
                                    }
                                    else
                                    {
                                        prob.Comments = strCommentNew;
                                    }

                                    //Add the problem to the collection for bulk update.
                                    col.Add(prob);							
                                }
                            }
                        }
					
                        // The bulk update runs only if result is still successful after the row
                        // loop. A binding mismatch alone leaves result successful, so the problems
                        // collected before it are still saved.
                        if (result.IsSuccess)
                        {
                            //ok lets load the collection, we have completed all
                            // the  checks, and now just load it.
                            result += col.ManageBulkUpdateReviewProblems();

                            if (result.IsSuccess)
                            {
                                result += RefreshGrids(grdReviewProblemsState);
                            }
                        }
                    }
                }
			}

            return ( result );
        }

		/// <summary>
		/// Reloads Problem collection and refreshes the ProblemGrid 
		/// </summary>
		/// <param name="grdProblemState">Control State of gReviewProblems grid</param>
		/// <returns>Returns Result Value indicating success of actions</returns>
		private Result RefreshGrids ( GridState grdProblemState )
		{
			Result result = Result.Success;

			// The collection is reloaded before the grid refreshes, so the grid shows the
			// unresolved problems as they are after the update.
			result += LoadProblemCollection();

			// refresh the grids
			if (result.IsSuccess)
			{
				result += grdProblemState.Refresh ( true );
			}

			return ( result );
		}

		/// <summary>
		/// Loads a message from the local resources and sets it on a validation control, or present it
		/// in a message box, depending on whether p_strControlID is specified.
		/// </summary>
		/// <param name="p_strMsgID">Message ID in the local resource file.</param>
		/// <param name="p_strControlID">ID of control to set the message, or empty string to use a
		/// message box.</param>
		/// <returns>Returns Result value indicating whether the function succeeded.</returns>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result result = Result.Success;
			string message = NullDefault.StringDefault;

			// An empty control ID, equal to NullDefault.StringDefault, sends the message to an
			// error message box. Any other ID sets it as the validation message of that control.
			result += ServerApplication.Strings.LoadLocalString ( ref message, this, p_strMsgID );
			if (result.IsSuccess)
			{
				if (p_strControlID.Equals(NullDefault.StringDefault))
				{
					result += OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.ERROR);
				}
				else
				{
					result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, message));
				}
				if (!result.IsSuccess)
				{
					// Adds a FAILEDOperation error to the result when showing the message failed.
					result += new Result ( this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed." );
				}
			}
			else
			{
				// Adds an UNABLEToReadResource error to the result when the string could not be
				// loaded from the resources.
				result += new Result ( this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage()." );
			}

			return result;
		}

		/// <summary>
		/// Updates the ReviewProblem grid with new/updated information from the ReviewProblem component 
		/// </summary>
		/// <param name="keys">Array containing mandatory key which contains information to be updated</param>
		/// <returns>Result Success</returns>
		public Result UpdateCode ( params object [] keys )
		{
			Result result = Result.Success;

			// The child applet returns the edited problem copy first. The original in the template
			// is found by ReviewProblemKey and its fields are overwritten one by one.
			if ( keys.Length > 0 && keys [ 0 ] is IReviewProblem )
			{
				IReviewProblem problem = ( IReviewProblem ) keys [ 0 ];
				IReview reviewComp = ( IReview ) CompList.GetByID(REVIEW);

				foreach ( IReviewProblem rProblem in reviewComp.ReviewProblems )
				{
					if ( rProblem.ReviewProblemKey == problem.ReviewProblemKey )
					{
						rProblem.CodeViolation.Code = problem.CodeViolation.Code;
						rProblem.CodeViolation.Description = problem.CodeViolation.Description;
						rProblem.RecordedDate = problem.RecordedDate;
						rProblem.RecordedBy.EmployeeID = problem.RecordedBy.EmployeeID;
						rProblem.RecordedVersion = problem.RecordedVersion;
						rProblem.Resolution.Code = problem.Resolution.Code;
						rProblem.Comments = problem.Comments;
						rProblem.CodeViolation.CodeText = problem.CodeViolation.CodeText;
						rProblem.ResolutionDate = problem.ResolutionDate;
						rProblem.ResolvedBy.EmployeeID = problem.ResolvedBy.EmployeeID;
						rProblem.ResolutionVersion = problem.ResolutionVersion;
						break;
					}
				}

				// The grid is refreshed even when no problem matched the key.
				GridState gCompliance = ( GridState ) GetControlValueContaining ( "gRevCodeViols" );

				if ( gCompliance != null )
				{
					gCompliance.Refresh(true);
				}
			}

			return result;
		}

		public Result LoadCode ( params object [] keys )
		{
			Result result = Result.Success;

			if ( keys.Length > 0 )
			{
				// keys[0] must be a bool. Only true, meaning a problem was added, refreshes the
				// gReviewProblems grid.
				bool bAdded = ( bool ) keys [ 0 ];
				
				if ( bAdded )
				{
                    GridState grdReviewProblemState = (GridState)GetControlValueContaining("gReviewProblems");
                    if (grdReviewProblemState != null)
                    {
                        IReview reviewComponent = ( IReview ) CompList.GetByID(REVIEW);

                        grdReviewProblemState.Refresh(true);
                    }
				}
			}

			return result;
		}

		private IReviewProblem CreateProblemCopy ( IReviewProblem problem )
		{
			IReviewProblem copyProblem = null;

			try
			{
				// The copy keeps the original ReviewProblemKey, which is how UpdateCode matches it
				// later. When either problem is null the method returns null, and exceptions are
				// shown in an error box.
				copyProblem = ( IReviewProblem ) NewComponent ( "Welririx.CDR.Building.ReviewProblem" );

				if( problem != null && copyProblem != null )
				{
					copyProblem.ReviewProblemKey = problem.ReviewProblemKey;
					copyProblem.CodeViolation.Code = problem.CodeViolation.Code;
					copyProblem.CodeViolation.Description = problem.CodeViolation.Description;
					copyProblem.RecordedDate = problem.RecordedDate;
					copyProblem.RecordedBy.EmployeeID = problem.RecordedBy.EmployeeID;
					copyProblem.RecordedVersion = problem.RecordedVersion;
					copyProblem.Resolution.Code = problem.Resolution.Code;
					copyProblem.ResolutionDate = problem.ResolutionDate;
					copyProblem.ResolvedBy.EmployeeID = problem.ResolvedBy.EmployeeID;
					copyProblem.ResolutionVersion = problem.ResolutionVersion;
					copyProblem.Comments = problem.Comments;
				}
				else
				{
					copyProblem = null;
				}
			}
			catch ( Exception ex )
			{
				OpenErrorBox(ex);
			}

			return copyProblem;
		}

		private Result LoadProblemCollection()
		{
			Result result = Result.Success;

			// Reset first, so missing components or a failed clear leave the problem view hidden.
			DisplayViolations = false;

			IReviewCollection reviews = ( IReviewCollection )CompList.GetByID(REVIEWS);
			IReviewProblemCollection problems = ( IReviewProblemCollection ) CompList.GetByID ( M_ReviewProblemInfo );

			if ( reviews != null && problems != null )
			{
				// Cleared before refilling, so repeated calls, such as the one in RefreshGrids, do
				// not add duplicates.
				result += problems.Clear();

				if( result.IsSuccess )
				{
					foreach ( IReview review in reviews )
					{
						// Reloaded first, so the problems read below are the stored ones.
						review.ReviewProblems.Load();
						foreach ( IReviewProblem problem in review.ReviewProblems )
						{
							// The review is reloaded for each of its problems, and that Result is
							// combined into result, which the next check requires to be
							// successful.
							result += review.LoadByKey();

							// Unresolved means the problem has no Resolution or its code is a
							// single space. A code of "FIX", or an empty string, is left out.
							if ( result.IsSuccess && problem != null && ( problem.Resolution == null || problem.Resolution.Code.CompareTo ( " " ) == 0 ) )
							{
								result += problems.Add ( problem );

								// The break leaves only the current review's problems. The outer
								// loop moves on to the next review.
								if ( result.HasFailed )
									break;
							}
						}
					}

					// The problem view is shown only when loading succeeded and at least one
					// unresolved problem was collected.
					if ( result.IsSuccess && problems.Count > 0 )
					{
						DisplayViolations = true;
					}
				}
			}

			return result;
		}
	}
}
