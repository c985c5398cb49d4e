/*
 * Drives the popup page for creating a building review. It opens the page with an optional preset
 * application number and seeds the component list with the review, building application, re-review
 * and review problem components. On save it validates the input, checks the user's security access
 * and adds the review to the building application. The application, review type and result code
 * popups store their target control in session under an instance-specific key, and PopupClosed
 * writes the returned value into that control. A result whose action is ReReview pauses the save
 * for a modal dialog, whose OK handler stores a "SaveReview" flag that changes the next save's
 * path.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class CreateBldgReviewApplet : Welririx.UI.Web.ChildVisualApplet
	{
        /// <summary>
        /// Component list ID of the review being created; it is also an element of every security
        /// path built in Validate.
        /// </summary>
        private const string m_REVIEW = "Review";
        /// <summary>
        /// Component list ID of the extra review filled in by the re-review dialog and passed to
        /// RecordReviewResult by ScheduleReReview.
        /// </summary>
        private const string m_BldgReReview        = "ReReview";
        /// <summary>
        /// Component list ID of the review problem component passed with the re-review to
        /// RecordReviewResult.
        /// </summary>
        private const string m_BldgResolutionInfo  = "ReviewProblem";
		/// <summary>
		/// InitialLoad replaces this with the page's ebReviewActualTime control and saves it to
		/// state. RetrieveStateSettings restores it, so SaveBldgReview can attach the negative time
		/// message to its ID on a later request.
		/// </summary>
		Welririx.UI.Web.Controls.EditBox	ebActualTime = new Welririx.UI.Web.Controls.EditBox();

		#region PageUrl
		//----------------------------------------------------------------------
		protected override string PageUrl
		{
			get { return PagePath + "/CreateBldgReview.aspx"; }
		}
		#endregion PageUrl

		#region SessionPopupSource
		//---------------------------------------------------------------------
		protected string SessionPopupSource
		{
			// The key is prefixed with the instance ID, so each applet instance keeps its own
			// popup target in the shared session.
			get { return VContext.InstanceId + "_SOURCE"; }
		}
		#endregion SessionPopupSource

        #region InitView
        //------------------------------------------------------------
        ///
        /// <summary>
        /// Overridden to target Building Review applet
        /// </summary>
        ///
        /// <returns> Result</returns>
        ///
        ///
        public override Result InitView()
        {
            return SetViewPage(PagePath + "/CreateBldgReview.aspx");
        }
        #endregion InitView

        #region Initialisations

        //------------------------------------------------------------
        /// <summary>
        /// Addition of code to clean up - clear session information
        /// See also SetDefaultValues().
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clears the preset application number, any pending popup target, the re-review save
            // flag and the saved edit box, so a reused instance starts without them.
            ClearStateValue("InitialAPNo");
            // The session entry is removed only when one is present.
            if (VContext.Session[SessionPopupSource] != null)
            {
                VContext.Session.Remove(SessionPopupSource);
            }
            ClearStateValue("SaveReview");
            ClearStateValue("ebActualTime");
        }
        //------------------------------------------------------------
        /// <summary>
        /// To be able to retain the state setting.
        /// </summary>
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
            SaveStateValue("ebActualTime", ebActualTime);
        }
        //------------------------------------------------------------
        /// <summary>
        /// applied state when it comes back from the popup screen.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();
			// Restores the edit box stored by SaveStateSettings or InitialLoad, so validation
			// messages can use its ID after a postback.
			ebActualTime = (Welririx.UI.Web.Controls.EditBox) GetStateValue("ebActualTime");
            return res;
        }

        //---------------------------------------------------------------
        /// <summary>
        /// Addition of code to enable/disable Application Number
        /// See also SetDefaultValues().
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();

            Welririx.UI.Web.Controls.EditBox ebAppNo = (Welririx.UI.Web.Controls.EditBox)FindControl("ebApplicationNumber");
            string strInitialAPNo = (string)GetStateValue("InitialAPNo");
            // A non-empty preset number, stored by InitView(object), locks the application number
            // box to the caller's choice.
            if (ebAppNo != null && strInitialAPNo != null && strInitialAPNo.Length > 0)
            {
                ebAppNo.Enabled = false;
            }
            // The preset is consumed here, so only this load locks the box.
            ClearStateValue("InitialAPNo");
			// Binds the field to the real page control and saves it, so later requests can restore
			// it.
			ebActualTime = FindControl<Welririx.UI.Web.Controls.EditBox>("ebReviewActualTime");
			SaveStateValue("ebActualTime",ebActualTime);
			return res;
        }
        #endregion Initialisations


        public Welririx.Core.Result InitView(IBuildingApplication comp)
        {
            // Delegates to the key overload, using the application's number as the key.
            return InitView(comp.ApplicationNumber);
        }

        public Welririx.Core.Result InitView(object objKey)
        {
            Welririx.Core.Result res = Welririx.Core.Result.Success;
            // The key must be a string or null; an object of any other type makes this cast throw.
            string strKey = (string)objKey;

            // Stored so that InitialLoad disables the application number box.
            SaveStateValue("InitialAPNo", objKey);
            // The window opens at 800 by 636 before the key is copied onto the components.
            res = OpenWindow(PagePath + "/CreateBldgReview.aspx", 800, 636);

            // With a null key the window opens with nothing preset.
            if (strKey != null)
            {
                // The review component is expected to exist already, as SetDefaultValues adds it.
                IReview oBldgReview = (IReview)CompList.GetByID(m_REVIEW);
                oBldgReview.BuildingApplication.ApplicationNumber = strKey;

                IBuildingApplication oBldgApp = (IBuildingApplication)
                                             CompList.GetByID("BuildingApplication");
                // The building application copy is updated only if that component is listed.
                if (oBldgApp != null)
                {
                    oBldgApp.ApplicationNumber = strKey;
                }
            }
            return res;
        }

        #region SetDefaultValues

        //---------------------------------------------------------------
        ///
        /// <summary>
        /// Initialise the list and add a new component.
        /// Note that base.SetDefaultValues() is called first.
        /// See also CleanUpStateSettings().
        /// </summary>
        /// <returns></returns>
        ///
        protected override Result SetDefaultValues()
        {
            Result res = base.SetDefaultValues();

            // Components are added only after the base defaults succeed. Each is added only when
            // its ID is free, so repeated calls do not duplicate them.
            if (res.IsSuccess)
            {
                if (CompList.GetByID(m_REVIEW) == null)
                {
                    CompList.Add("Welririx.CDR.Building.Review", m_REVIEW);
                }
                if (CompList.GetByID("BuildingApplication") == null)
                {
                    CompList.Add("Welririx.CDR.Building.BuildingApplication",
                        "BuildingApplication");
                }

                // A new re-review component is created on every call, even when the ID is already
                // taken; it is added only when the ID is free.
                IReview objBldgReReview = ServerApplication.NewComponent<IReview>(CurrentUser);
                if (CompList.GetByID(m_BldgReReview) == null)
                {
                    CompList.Add(objBldgReReview, m_BldgReReview);
                }
                IReviewProblem objBldgResInfo = ServerApplication.NewComponent<IReviewProblem>(CurrentUser);
                // The review problem is also skipped when creating it returns null.
                if (objBldgResInfo != null && CompList.GetByID(m_BldgResolutionInfo) == null)
                {
                    CompList.Add(objBldgResInfo, m_BldgResolutionInfo);
                }
            }

            return res;
        }
        #endregion SetDefaultValues

        #region GetMainBusObjPageCollection
        //---------------------------------------------------------------
        ///
        /// <summary>
        /// Method to add component 'Review' to DAL MultiApplets.
        /// </summary>
        /// <param name="BusObjColl"></param>
        /// <returns></returns>
        ///
        public override Result GetMainBusObjPageCollection(out Welririx.UI.Web.BusObjPageCollection BusObjColl)
        {
            BusObjColl = new Welririx.UI.Web.BusObjPageCollection();
            // Registers one page item that ties this page and the building application type to the
            // review ID.
            BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem
                ("CreateBldgReview.aspx", "Welririx.CDR.Building.BuildingApplication", m_REVIEW));
            return Result.Success;
        }
        #endregion GetMainBusObjPageCollection

        #region SaveBldgReview
        //---------------------------------------------------------------
        /// <summary>
        /// Validate the entered review and add it to the building application.
        /// </summary>
		public Result SaveBldgReview()
		{
            Result res = Result.Success;
			bool failed = false;
            String strFlag = "";
            // strFlag is "true" only after OnReReviewOkay has stored it. Otherwise it stays empty
            // and the full validation path runs.
            if (GetStateValue("SaveReview") != null)
                strFlag = (String)GetStateValue("SaveReview");

			String strTime = Converter.CastToString(GetControlValueContaining("ebReviewActualTime"));
			// Any minus sign in the text, for example "-5", counts as negative and blocks the save
			// with a validation message. No other check is made on the value here.
			if(strTime.Length >0 && strTime.Contains("-"))
			{
				//The number is negative

				string strError = "NegativeActualTime";
				Page.AddCommand(new CmdSetValidationMsg(ebActualTime.ID, LoadLocalString(strError, new string[] { strError })));
			}
			else
			{
				IReview oBldgReview = (IReview)CompList.GetByID(m_REVIEW);
				IBuildingApplication oBldgApp = (IBuildingApplication)CompList.GetByID("BuildingApplication");
				// If either component is missing, nothing is saved and Success is returned.
				if (oBldgReview != null && oBldgApp != null)
				{

					// The review type lookup and Validate run only on the first pass. A save made
					// after the re-review dialog skips them and keeps what the first pass set.
					if (strFlag.CompareTo("true") != 0)
					{
						// Set IBuildingApplicationBase object of BuildingReview
						string strReviewType = "";
						string strDescription = "";
						strReviewType = (String) GetControlValContaining("ebReviewType");
						strDescription = (String) GetControlValContaining("ebReviewDescription");
						// Loads the application by the number typed on the page, so its
						// application type can be copied onto the review type.
						oBldgReview.BuildingApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
						oBldgReview.BuildingApplication.LoadByID();
						//Set application type from application number
						oBldgReview.ReviewType.ApplicationType.ApplicationTypeKey = oBldgReview.BuildingApplication.ApplicationType.ApplicationTypeKey;

						// If Review type description is empty and type is not empty, then validate.
						if (strDescription == "")
						{
							// To check that only one Review type is returned from the query
							IReviewTypeCollection objReviewTypeColl = this.NewComponent<IReviewTypeCollection>();
							DBOperativeCollection dbOpColl = new DBOperativeCollection();
							// Filters by the application type with Eq and by the review type code
							// with Co.
							dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.ApplicationType", ComparisonOperator.Eq, oBldgReview.BuildingApplication.ApplicationType.ApplicationTypeKey));
							dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.Code", ComparisonOperator.Co, strReviewType));

							objReviewTypeColl.Load(dbOpColl);
							// Found more than one matching ReviewType
							if (objReviewTypeColl.Count > 1)
							{
								// Several matches open the review type popup and end this save.
								// The user picks one type and saves again.
								res += BldgReviewTypePopup();
								return res;
							}
							else if (objReviewTypeColl.Count == 1)
							{
								// A single match is loaded by the typed code and the application
								// type, and its description is written to the page.
								IReviewType objReviewTypeData = this.NewComponent<IReviewType>();
								objReviewTypeData.Code = strReviewType;
								objReviewTypeData.ApplicationType.ApplicationTypeKey = oBldgReview.BuildingApplication.ApplicationType.ApplicationTypeKey;
								objReviewTypeData.Load();
								// set Review type code
								res += SetControlValueContaining("ebReviewDescription", objReviewTypeData.Description);
							}
						}
						// Validate reports through failed as well as through the result, because
						// some of its failures only set the flag.
						res += Validate(oBldgReview, oBldgApp, out failed);
					}
					// On the second pass res is still Success and failed is false, so control
					// comes straight here and adds the review.
					if (res.IsSuccess && !res.IsNoDataFound && !failed)
					{	
						// re-review
						oBldgReview.ReviewResult.LoadByKey();
						// On the first pass a ReReview result opens the re-review dialog instead
						// of saving. OnReReviewOkay then sets the flag, so the next save passes
						// this check.
						if (strFlag.CompareTo("true") != 0 && oBldgReview.ReviewResult.ResultAction == BuildingReviewResultAction.ReReview)
						{
							res += OpenModalWindow(PagePath + "/BldgReReview.aspx", 700, 636, "Schedule Re-Review");
							return res;
						}
						// The current user is recorded as the scheduler before the review is
						// added.
						oBldgReview.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
						res += oBldgApp.AddReview(oBldgReview);
						if (res.HasFailed)
						{
							// Only an invalid review type gets its own message; other failures are
							// returned as they are.
							if (res.Code == BuildingApplication.InvalidReviewType)	// invalid review type
							{
								res += DisplayMessage("InvalidReviewType","ebReviewType");
							}
						}
						else if (res.IsSuccess)
						{							
							// On the second pass the re-review is scheduled only after the review
							// itself has been added.
							if (strFlag.CompareTo("true") == 0)
							{
								//schedule a review for an existing building
								res += ScheduleReReview(oBldgReview);
							}
							if (res.IsSuccess)
							{
								// The application moves to its next state only when a result code
								// was recorded.
								if (oBldgReview.ReviewResult.Code.Trim() != "")
								{
									res += oBldgApp.ProcessNextState();
								}
								if (res.IsSuccess)
								{
									// The application key, the success text with the review
									// number, and the review viewer applet are handed either to
									// the parent or to the status applet.
									int nBldgAppKey = oBldgReview.BuildingApplication.BuildingApplicationKey;	
									string successInfo = oBldgReview.ReviewKey.ToString();
                                    int key = oBldgReview.ReviewKey;
                                    if (ParentDelegate != null)
                                    {
                                        // Use delegation model if there is a parent.
                                        CloseView(nBldgAppKey, null, true, true, nBldgAppKey, "Successfully created Review #", successInfo, "", "Welririx.CDR.Building.BldgReviewViewerApplet",key);
                                    }
                                    else
                                    {
                                        // Otherwise recreate the search page.
                                        // Note that the ReturnToHomePage unloads the applets, including the current one
                                        // Assumes that there is no parent.
                                        ReturnToHomePage();
                                        // Refresh the search page
                                        CallChildApplet("Welririx.CDR.Building.BuildingApplicationStatusApplet", null, true, true, nBldgAppKey, "Successfully created Review #", successInfo, "", "Welririx.CDR.Building.BldgReviewViewerApplet", key);
                                    }
								}
							}
						}
					}
				}
			}
            return res;
        }
        #endregion SaveBldgReview()

        #region Validate
        // -------------------------------------------------------------------
        ///
        /// <summary>
        /// Validate the input in CreateBldgReview.aspx fields
        /// </summary>
        /// <param name="objBldgReview"></param>
        /// <param name="oBldg"></param>
        /// <returns></returns>
        ///
        public Result Validate(IReview objBldgReview, IBuildingApplication oBldg, out bool failed)
        {
            Result res = Result.Success;
            failed = false;

            if (objBldgReview != null && oBldg != null)
            {
                if (objBldgReview != null && oBldg != null)
                {
                    // The review type is validated only when its key is at least 1 and its code is
                    // neither empty nor a single space.
                    if (objBldgReview.ReviewType.ReviewTypeKey >= 1 &&
                        objBldgReview.ReviewType.Code.Length > 0 &&
                        objBldgReview.ReviewType.Code.CompareTo(" ") != 0)
                    {
                        objBldgReview.ReviewType.ValidateReviewType();
                    }

                    // A result code that trims to NullDefault.StringDefault clears both the result
                    // and its ResultBy employee.
                    if (objBldgReview.ReviewResult.Code.Trim().Equals(NullDefault.StringDefault))
                    {
                        objBldgReview.ReviewResult.Clear();
                        objBldgReview.ResultBy.Clear();
                    }

                    // Build a string array to check user security against the app type
                    if (ValidatePageControls() && res.IsSuccess)
                    {
                        Result typeAccessResult;
                        Result statusAccessResult;

                        String strAppTypeCode = objBldgReview.BuildingApplication.ApplicationType.
                            ApplicationType;
                        String strReviewTypeCode = objBldgReview.ReviewType.Code;

                        // create review security structure
                        String[] strCreateReview = new String[] { "CDR", "Building",
								"Application Types", strAppTypeCode, m_REVIEW,
								strReviewTypeCode, "Create Review", "Create Review" };

                        // create review security structure
                        String[] strStatusCreateReview = new String[] { "CDR", "Building",
								"Status Codes", m_REVIEW, "Create Review",
								"Status", objBldgReview.BuildingApplication.
									BuildingApplicationStatus.Code };

                        // Check valid access for Review type within current application type
                        CurrentUser.GetAccessId(strCreateReview, out typeAccessResult);
                        // Check access for current Building Status
                        CurrentUser.GetAccessId(strStatusCreateReview, out statusAccessResult);

                        // GetAccessId must succeed for both paths before HasAccess is asked. A
                        // failed lookup gives InvalidReviewTypeAccess, while denied access gives
                        // InvalidUserAccessReviewType.
                        if (typeAccessResult.IsSuccess && statusAccessResult.IsSuccess)
                        {
                            // Test both the application type and the building status
                            if ((CurrentUser.HasAccess
                                (strCreateReview))
                                && (CurrentUser.HasAccess
                                (strStatusCreateReview)))
                            {
                                // An empty or single-space number on the page's application is
                                // filled from the review's application.
                                if ((oBldg.ApplicationNumber.Length == 0) ||
                                    (oBldg.ApplicationNumber.CompareTo(" ") == 0))
                                {
                                    oBldg.ApplicationNumber = objBldgReview.BuildingApplication.ApplicationNumber;
                                }

                                // create review security structure
                                strCreateReview = new String[] { "CDR", "Building",
								"Application Types", strAppTypeCode, m_REVIEW,
								strReviewTypeCode, "Record Review Results", "Record Review Results" };

                                // create review security structure
                                strStatusCreateReview = new String[] { "CDR", "Building",
								"Status Codes", m_REVIEW, "Record Review Results",
								"View", "Status", objBldgReview.BuildingApplication.
									BuildingApplicationStatus.Code };

                                if (objBldgReview.ReviewResult.Code.Trim() != "")
                                {
                                    // Lacking either record-results permission fails with
                                    // InvalidResultsAccess.
                                    if (!CurrentUser.HasAccess(strCreateReview) ||
                                        !CurrentUser.HasAccess(strStatusCreateReview))
                                    {
                                        res += DisplayMessage("InvalidResultsAccess", "ebReviewResult");
                                        failed = true;
                                    }
                                    else
                                    {
	                                    // The result code must pass the building review filter for
	                                    // this review type. The ResultBy default below is still
	                                    // applied when it fails.
	                                    if (!CDRUtils.ValidateFilterCode(
		                                          CDRProductFamily.BLDG, CDRFilterCodeGroupType.BUILDING_REVIEW,
		                                          objBldgReview.ReviewType.ReviewTypeKey,
		                                          objBldgReview.ReviewResult.Code, CurrentUser))
	                                    {
		                                    res += DisplayMessage("InvalidResult", "ebReviewResult");
		                                    failed = true;
	                                    }
	                                    // An empty or single-space ResultBy employee defaults to
	                                    // the current user.
	                                    if (objBldgReview.ResultBy.EmployeeID.CompareTo(" ") == 0 ||
		                                    objBldgReview.ResultBy.EmployeeID.Length <= 0 )
	                                    {
		                                    objBldgReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
	                                    }
                                    }
                                }                                
                            }
                            else
                            {
                                res += DisplayMessage("InvalidUserAccessReviewType", "ebReviewType");
                                failed = true;
                            }
                        }
                        else
                        {
                            res += DisplayMessage("InvalidReviewTypeAccess", "ebReviewType");
                            failed = true;
                        }
                    }
                    else
                    {
                        // A failed page control check sets failed without adding a message here.
                        failed = true;
                    }
                }
            }

            return res;
        }
        #endregion Validate

        #region ScheduleReReview
        // -------------------------------------------------------------------
        /// <summary>
        /// Schedule Re-Review for this review
        /// </summary>
        /// <param name="objBldgReview"></param>
        /// <returns></returns>
        public Result ScheduleReReview(IReview objBldgReview)
        {
            Result res = Result.Success;

            // Uses the re-review and review problem components seeded by SetDefaultValues. If the
            // review or either of these is missing, nothing is recorded and Success is returned.
            IReview objBldgReReview = (IReview)CompList.GetByID(m_BldgReReview);
            IReviewProblem objBldgResInfo = (IReviewProblem)CompList.GetByID(m_BldgResolutionInfo);
            if ((objBldgReview != null) && (objBldgReReview != null) && (objBldgResInfo != null))
            {
                res += objBldgReview.RecordReviewResult(objBldgReReview, objBldgResInfo);
            }
            return res;
        }
        #endregion ScheduleReReview

        #region DisplayMessage - private
        // -------------------------------------------------------------------
        /// <summary>
        /// Open message box to display error message
        /// </summary>
        /// <param name="p_strMsgID"></param>
        /// <param name="p_strControlID"></param>
        /// <returns></returns>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result res = Result.Success;

            string strMsgDesc = NullDefault.StringDefault;


            // The message text is loaded by ID; if loading fails, nothing is shown and the failed
            // result is returned.
            res += ServerApplication.Strings.LoadLocalString(ref strMsgDesc, this, p_strMsgID);
            if (res.IsSuccess)
            {
                // A control ID equal to NullDefault.StringDefault shows a warning box. Any other
                // ID attaches the text to that control as a validation message.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    res += OpenMessageBox(strMsgDesc, CmdShowMessageBox.MessageBoxType.Warning);
                }
                else
                {
                    res += SetValidationMessage(p_strControlID, strMsgDesc);
                }
            }

            return res;
        }
        #endregion DisplayMessage - private

		#region BldgApplicationsPopup()
		/// <summary>
		/// Method to call applet to query the List of application numbers
		/// </summary>
		/// <returns></returns>
		public Result BldgApplicationsPopup()
		{
			Result res = Result.Success;

			// Records the control that raised the event as the target for PopupClosed.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			res = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(PopupClosed), true);
			return res;
		}
		#endregion BldgApplicationsPopup

		#region BldgReviewTypePopup()
		/// <summary>
		/// Method to call applet to query the matched List of review types.
		/// </summary>
		/// <returns></returns>
		public Result BldgReviewTypePopup()
		{
			Result res = Result.Success;
			String strReviewTypeCode = "";
			String strDescription = "";
			strReviewTypeCode = (String) GetControlValContaining("ebReviewType");
			strDescription = (String) GetControlValContaining("ebReviewDescription");
			IReview objBldgReview = (IReview)CompList.GetByID(m_REVIEW);

			if (objBldgReview != null)
			{
				// Loads the application by the typed number, so the popup receives the review with
				// its application filled in.
				objBldgReview.BuildingApplication.ApplicationNumber = (String) GetControlValue("ebApplicationNumber");
				objBldgReview.BuildingApplication.LoadByID();
			}
			// Targets the review type box by its decorated name, so PopupClosed writes the picked
			// value there.
			VContext.Session[SessionPopupSource] = GetDecoratedName("ebReviewType");

			// Passes the review and the typed code and description to the popup.
			res = CallChildApplet("Welririx.CDR.Building.BldgReviewTypePopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(PopupClosed), true, objBldgReview, true, strReviewTypeCode, strDescription);
			return res;
		}
		#endregion BldgReviewTypePopup

		#region PopupClosed(params object[] info)
		public Result PopupClosed(params object[] info)
		{
			// Data set by grid popup applets - Application No, Review Type
			// Other popup applets simply return a value without info being a GridState.

			if (info != null && info.Length > 0 && (info[0] is GridState))
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					String sControlID = (String) VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gs = info[0] as GridState;
				
					if (gs != null && gs.SelectedRows.Count > 0)
					{
						// Every matching bound column of every selected row writes to the same
						// target control, so when several match, the last cell in order wins.
						foreach(GridState.GridRow gr in gs.SelectedRows)
						{
							foreach(GridState.GridCell gc in gr.Cells)
							{
								if (gc.Column.ID != null)
								{
									if (gc.Column.Bind.CompareTo("ReviewType.Code") == 0)
									{
										SetControlValue(sControlID, gc.Value.ToString());
									}
									else if (gc.Column.Bind.CompareTo("ReviewType.Description") == 0)
									{
										SetControlValue(sControlID, gc.Value.ToString());
									}
									else if (gc.Column.Bind.CompareTo("ReviewType.ReviewTypeKey") == 0)
									{
										// The review type key is not written to a control. A key
										// above 1, for example 5, sets the review's type key,
										// while 1 or less is ignored. int.Parse throws on
										// non-numeric text.
										int iReviewTypeKey = int.Parse(gc.Value.ToString());
										if (iReviewTypeKey > 1)
										{
											IReview objBldgReview = (IReview)CompList.GetByID(m_REVIEW);
											if (objBldgReview != null)
											{
												objBldgReview.ReviewType.ReviewTypeKey = iReviewTypeKey;
											}
										}
									}
									else if (gc.Column.Bind.CompareTo("BuildingApplication.ApplicationNumber") == 0)
									{
										SetControlValue(sControlID, gc.Value.ToString());
									}
									else if (gc.Column.Bind.CompareTo("ReviewResults.Code") == 0)
									{
										SetControlValue(sControlID, gc.Value.ToString());
									}
								}
							}
						}
					}
				}
			}
			else if ((info != null) && (info.Length > 0) && (VContext.Session[SessionPopupSource] != null))
			{
				String sControlID = (String) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				SetControlValue(sControlID, info[0].ToString());
			}
			// Success is returned whether or not anything was written.
			return Result.Success;
		}
		#endregion PopupClosed
		#region OnResultCodePopup
		public Result OnResultCodePopup()
		{
			Result res = Result.Success;

			// A separate result component carries the typed result code to the popup.
			IReviewResult objBldgReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Building.ReviewResult", null, CurrentUser);
			if (objBldgReviewResult != null)
			{
				objBldgReviewResult.Code = (String) GetControlValueContaining("ebReviewResult");
			}
			IReview objBldgReview = (IReview)CompList.GetByID(m_REVIEW);

			// The popup opens only when the review component is listed, because its review type
			// key is passed.
			if (objBldgReview != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;

				// Passes the building review filter group, the review's type key and the typed
				// code to the popup.
				res = CallChildApplet("Welririx.CDR.Building.BldgReviewResultCodePopupApplet",
					new Welririx.UI.Web.Events.EventDelegate(PopupClosed), CDRFilterCodeGroupType.BUILDING_REVIEW, objBldgReview.ReviewType.ReviewTypeKey, objBldgReviewResult.Code);
			}
			return res;
		}
		#endregion OnResultCodePopup(Filter Code)

        #region OnReReviewOkay
        //------------------------------------------------------------
        /// <summary>
        /// When button is clicked, indicate that the review is Assigned if
        /// needed.  Then close the dialog and flag the review for saving.
        /// </summary>
        public Result OnReReviewOkay()
        {
            Result res = Result.Success;
            // Nothing happens when page validation fails.
            if (ValidatePageControls())
            {
                IReview objReview = (IReview)CompList.GetByID(m_BldgReReview);
                if (objReview != null)
                {
                    // If the employee assignment has occurred, then indicate so
                    if ((objReview.AssignedTo != null) && (objReview.AssignedTo.EmployeeID.Length > 0)
                                                       && (objReview.AssignedTo.EmployeeID.CompareTo(" ") != 0))
                    {
                        objReview.IsAssigned = true;
                    }
                    else
                    {
                        objReview.IsAssigned = false;
                    }
                    // The flag is stored after the close. SaveBldgReview reads it to skip
                    // validation and to schedule the re-review after adding the review.
                    res = CloseModalView("SaveBldgReview");
                    SaveStateValue("SaveReview","true");
                }
            }
            return res;
        }
        #endregion OnReReviewOkay

        #region OnCancelClick
        /// <summary>OnCancelClick  -
        /// Cancel is clicked, no need to save.  Just close the Window
        /// </summary>
        ///
        ///
        public Result OnCancelClick()
        {
            // Closes without storing the SaveReview flag.
            return CloseModalView(false);
        }
        #endregion OnCancelClick
	}
}
