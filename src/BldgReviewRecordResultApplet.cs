/*
 * Runs the modal page where a user records the result of a building review. CompList holds three
 * business components: the review being recorded, a second review for a scheduled re-review, and a
 * review problem that carries resolution information. InitView loads the review by key and opens
 * the page, and InitialLoad fills the tabs of the tpResultInfo pane. Access paths built from the
 * application type, the review type and the application status decide which tabs, grids,
 * attachment actions and save buttons the user gets. OnRecordResultSave branches on the result
 * code's action, and its popups close through CloseModalView with the name SaveReview. Applet
 * state values and session entries keyed by the instance id carry data between requests, and
 * CleanUpStateSettings clears them.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Builds the review-recording page on InfoViewerApplet. Its previous and next handlers are
    /// overridden to reload the review and reapply every access area.
    /// </summary>
    public class BldgReviewRecordResultApplet : InfoViewerApplet
    {
        /// <summary>
        /// CompList id of the review whose result is being recorded. The Set*Area methods also pass
        /// it as the "Review" segment of their HasAccess paths, so changing it changes those access
        /// checks too.
        /// </summary>
        private const string m_Review = "Review";
        /// <summary>
        /// CompList id of a second Review component that the Schedule Re-Review popup fills in.
        /// SaveReview hands it to RecordReviewResult with the resolution component.
        /// </summary>
        private const string m_BldgReReview = "ReReview";
        /// <summary>
        /// CompList id of the ReviewProblem component that holds the remark entered in the Resolve
        /// Information popup.
        /// </summary>
        private const string m_BldgResolutionInfo = "ReviewProblem";
        /// <summary>
        /// State key of the flag saying a result was saved. SetDefaultValues sets it to false, a
        /// successful save sets it to true, and OnCancelClick and OnClose pass it back to the
        /// caller when closing.
        /// </summary>
        private const string UPDATED = "Updated";
        private const string PLANCOPY = "PlanCopy";
        /// <summary>
        /// Each label constant is followed by a rule name that matches a method below. For example,
        /// PLANCOPYCHECKOUT pairs with OnPlanCopyCheckedIn, which opens the reviewer check-out
        /// applet.
        /// </summary>
        private const string PLANCOPYCHECKOUT = "Check Out";
        private const string PLANCOPYCHECKOUTRULE = "OnPlanCopyCheckedIn";
        private const string PLANCOPYCHECKIN = "Check In";
        private const string PLANCOPYCHECKINRULE = "OnPlanCopyReviewer";
        private const string PLANCOPYASSIGNDCOPY = "Assign a Different Copy";
        private const string PLANCOPYASSIGNDCOPYRULE = "OnPlanCopyAssign1";
        private const string PLANCOPYRECHECKOUT = "Reassign and Check Out";
        private const string PLANCOPYRECHECKOUTRULE = "OnPlanCopyAssign2";

        private const string PLANCOPYCHECKINOUTTMPL = "{0}     {1}     {2}.";
        private const string PLANCOPYASSIGNREASSIGNTMPL = "{0}     {1}.";
        private const string PLANCOPYNOREVIEWER = "{0}.";
        private const string PLANCOPYNOREVIEWER2 = "A Reviewer must be assigned first.";
        private const string PLANCOPYCHECKOUTTEXT = "The assigned copy {0} version {1} is available to be checked out.";
        private const string PLANCOPYCHECKINTEXT = "The assigned copy {0} version {1} is checked out.";
        private const string PLANCOPYDIFFREVIEWERTEXT = "The assigned copy {0} version {1} is checked out by different reviewer.";
        private const string PLANCOPYCHECKOUTAPPLICANTTEXT = "The assigned copy {0} version {1} is checked out to an applicant.";
        private const string PLANCOPYCHECKOUTOUTSOURCETEXT = "The assigned copy {0} version {1} is checked out to an out source.";
        /// <summary>
        /// OpenPlanCopyApplet shows this text when the plan copies grid gives no key to work with.
        /// </summary>
        private const string PLANCOPYASSIGN1 = "A Copy # is not assigned to this review.";
        private const string PLANCOPYASSIGN2 = "Click";
        private const string PLANCOPYASSIGN3 = "Assign";
        private const string PLANCOPYASSIGN4 = " or ";
        private const string PLANCOPYASSIGN5 = "Assign and Check Out";
        private const string PLANCOPYASSIGN2TMPL2 = "{0} {1} {2} {3}.";
        private const string PLANCOPYASSIGNRULE1 = "OnPlanCopyAssign1";
        private const string PLANCOPYASSIGNRULE2 = "OnPlanCopyAssign2";

        /// <summary>
        /// Monikers of the popup applets that list detail types. Their close handlers,
        /// OnApplicationDetailPopupClosed and OnReviewDetailPopupClosed, add the type the user
        /// picked.
        /// </summary>
        private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Building.BldgApplicationDetailsPopupApplet";
        private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Building.BldgReviewDetailsPopupApplet";

        /// <summary>
        /// Component monikers passed to NewComponent when a single detail row is created for adding
        /// or loaded for a delete check.
        /// </summary>
        private const string ApplicationDetailMoniker = "Welririx.CDR.Building.ApplicationDetail";
        private const string ReviewDetailMoniker = "Welririx.CDR.Building.ReviewDetail";

        #region Constructors

        public BldgReviewRecordResultApplet()
        {
        }

        #endregion Constructors

        /// <summary>
        /// An Accessor for the Review Key of the InfoViewerApplet.
        /// </summary>
        public int ReviewKey
        {
            // Returns 0 when no review component is registered under m_Review, as after
            // OnRecordResultCancel empties CompList. Otherwise it returns the key currently
            // loaded, which changes as the user moves with previous and next.
            get
            {
                int iResult = 0;
                if (CompList.GetById<IReview>(m_Review) != null)
                {
                    IReview oReview = CompList.GetById<IReview>(m_Review);

                    if (oReview != null)
                    {
                        iResult = oReview.ReviewKey;
                    }
                }
                return iResult;
            }
        }

        protected override string PageUrl
        {
            // InitView opens this page in an 850 by 636 window, and InitialLoad compares
            // CurrentPage against its file name.
            get { return PagePath + "/BldgReviewRecordResult.aspx"; }
        }

        protected string SessionPopupSource
        {
            // Session key unique to this applet instance. It holds the id of the control that
            // opened a popup so that PopupClosed can write the chosen value back. PopupClosed
            // removes it once the value is used.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        protected string CurrentRevType
        {
            // Holds "applicationType/reviewType" as last applied by SetAccessFromReviewType. When
            // nothing is stored it reads as an empty string, never null, so the first comparison
            // there always counts as a change.
            get
            {
                if (GetStateValue("CurrentRevType") == null)
                {
                    return "";
                }
                else
                {
                    return (string)GetStateValue("CurrentRevType");
                }
            }
            set { SaveStateValue("CurrentRevType", value); }
        }
        #region Applet State Properties

        public string BaseAccessPath
        {
            // Splits CurrentRevType back into its two parts to build the access path prefix. For
            // example, "Res/Plan" gives "CDR/Building/Application Types/Res/Review/Plan/Record
            // Review Results/".
            get
            {
                if (CurrentRevType != null)
                {
                    string appType = CurrentRevType.Split('/')[0];
                    string revType = CurrentRevType.Split('/')[1];
                    return "CDR/Building/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/";
                }
                return null;
            }
        }

        public string AccessType
        {
            get
            {
                return "RecordResult";
            }
        }

        private string InitialValue
        {
            // These instance-prefixed names serve only as session keys, which CleanUpStateSettings
            // removes. InitInfoViewer stores its values in applet state under the unprefixed names
            // instead.
            get { return VContext.InstanceId + "_InfoViewerInitVal"; }
        }

        public string ComponentName
        {
            get { return VContext.InstanceId + "_InfoViewerComponentName"; }
        }

        private string GridName
        {
            get { return VContext.InstanceId + "_InfoViewerGridName"; }
        }

        private string ZoomColumn
        {
            get { return VContext.InstanceId + "_LastZoomColumn"; }
        }

        #endregion Applet State Properties

        #region Applet State Settings

        protected override Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        protected override void CleanUpStateSettings()
        {
            // After the base clean-up, clears each applet state key this class writes and removes
            // the instance-prefixed session entries.
            base.CleanUpStateSettings();

            ClearStateValue("CurrentPage");
            ClearStateValue("CurrentRevType");
            ClearStateValue("InfoViewerGridName");
            ClearStateValue("InfoViewerInitVal");
            ClearStateValue("LastZoomColumn");
            ClearStateValue("InOriginalInitialLoad");
            ClearStateValue("InfoViewerComponentName");
            ClearStateValue(SessionPopupSource);
            ClearStateValue("IsZoomView");
            ClearStateValue(UPDATED);
            ClearStateValue("CurrentAction");

            VContext.Session.Remove(SessionPopupSource);
            VContext.Session.Remove(GridName);
            VContext.Session.Remove(ZoomColumn);
            VContext.Session.Remove(ComponentName);
            VContext.Session.Remove(InitialValue);
        }

        #endregion Applet State Settings

        #region Applet Methods

        protected override Result SetDefaultValues()
        {
            // Rebuilds CompList from scratch with three fresh components under the m_Review,
            // m_BldgReReview and m_BldgResolutionInfo ids, and every later lookup by those ids
            // relies on this. A component that NewComponent does not create is left out. An
            // exception opens an error box, and the method returns the base result, or Success if
            // the base call itself threw.
            Result oResult = Result.Success;

            PageValidationMode = PageValidationMode.Invalidate;
            try
            {
                oResult = base.SetDefaultValues();

                if (CompList != null)
                {
                    CompList.Clear();
                }

                // These are two distinct Review instances. InitView loads the first by key. The
                // second is never loaded here and only collects the re-review input that
                // OnReReviewOkay and SaveReview read.
                IReview oReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, CurrentUser);
                if (oReview != null)
                {
                    CompList.Add(oReview, m_Review);
                }

                IReview oBldgReReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, CurrentUser);
                if (oBldgReReview != null)
                {
                    CompList.Add(oBldgReReview, m_BldgReReview);
                }

                // Starts empty. The Resolve Information popup fills it, and SaveReview passes it
                // to RecordReviewResult as the resolution.
                IReviewProblem oReviewResolution = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Building.ReviewProblem", null, CurrentUser);
                if (oReviewResolution != null)
                {
                    CompList.Add(oReviewResolution, m_BldgResolutionInfo);
                }

                //Set default Item Values
                SaveStateValue(UPDATED, false);
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }

            return oResult;
        }

        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Maps this page file to the BuildingApplication business object under the m_Review
            // component id for the base class.
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("BldgReviewRecordResult.aspx", "Welririx.CDR.Building.BuildingApplication", m_Review));
            return Result.Success;
        }
        #endregion Applet Methods

        private Result DisableSaveButton(bool Disabled)
        {
            // Queues client commands that set the disabled state of the assign and save-and-close
            // buttons on nbBldgReviewRecordResult. SetAccessFromReviewType passes true when the
            // user lacks the record right.
            Result rc = Result.Success;
            rc += Page.AddCommand(new CmdSetInternalButtonDisabled("nbBldgReviewRecordResult", "btnAssignReview", Disabled));
            rc += Page.AddCommand(new CmdSetInternalButtonDisabled("nbBldgReviewRecordResult", "btnSaveClose", Disabled));
            return rc;
        }

        private NavigationBar findNavBar(System.Web.UI.Control cont)
        {
            // Searches the control tree depth first and returns the first NavigationBar it finds,
            // which can be the starting control itself. Returns null when there is none.
            if (cont is NavigationBar)
                return cont as NavigationBar;
            if (cont.HasControls())
            {
                for (int j = 0; j < cont.Controls.Count; j++)
                {
                    NavigationBar oNav = findNavBar(cont.Controls[j]);
                    if (oNav != null)
                        return oNav;
                }
            }
            return null;
        }

        /// <summary>
        /// This method Initializes the Applet.
        /// </summary>
        /// <param name="objKey">A Generic Object Holding the Key for the InfoViewerApplet</param>
        /// Sets the Key (objKey) for the InfoViewerApplet.
        /// <returns>Indication of Success/Failure.</returns>
        public override Result InitView(object objKey)
        {
            Result oResult = Result.Success;

            try
            {
                // The unboxing cast needs objKey to be a boxed int. If the cast throws, the catch
                // below shows the exception in an error box.
                int reviewKey = (int)objKey;

                // Applet state value used to determine if this applet was loaded from a zoom or not
                if (GetStateValue("IsZoomView") == null) SaveStateValue("IsZoomView", false);

                // Only records the grid name, key, component name and zoom column in state. The
                // review itself is loaded below.
                InitInfoViewer(reviewKey, m_Review);

                IReview oReview = (IReview)CompList.GetByID(m_Review);

                oReview.ReviewKey = reviewKey;
                oReview.ProcessCollectionsRecursively = true;
                oResult = oReview.LoadByKey();

                if (oResult.IsSuccess)
                {
                    // With a BuildingApplicationKey of 0 or 1 the application is not loaded, but
                    // the window still opens.
                    if (oReview.BuildingApplication.BuildingApplicationKey > 1)
                    {
                        oReview.BuildingApplication.LoadByKey();
                    }

                    // Load the page into the modal window
                    oResult = OpenWindow(PageUrl, 850, 636);

                    // InitialLoad fills the tabs and sets access only while this value names the
                    // results page. The popups in OnRecordResultSave overwrite it with their own
                    // page names.
                    SaveStateValue("CurrentPage", "BldgReviewRecordResult.aspx");
                }
                else
                {
                    // A failed load becomes an exception so that the catch shows its description
                    // in an error box. The failed Result is still returned to the caller.
                    throw new Exception(oResult.Description);
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }

            return oResult;
        }

        public Result InitView(Object[] oParam)
        {
            // Takes either [reviewKey] or [reviewKey, isZoomView]. With two items the zoom flag is
            // stored first, so the other overload keeps it instead of defaulting it to false. A
            // null array returns error 2943002 without opening anything.
            Result r = Result.Success;
            
            if (oParam != null)
            {
                if (oParam.Length == 2)
                {
                    SaveStateValue("IsZoomView", (bool)oParam[1]);
                }
                r = InitView((int)oParam[0]);
            }
            else
            {
                r = new Result(2943002, ResultSeverity.Error, "No Review Key Provided");
            }
            return r;
        }

        /// <summary>
        /// This method initializes the Page.
        /// </summary>
        /// <returns>Indication of Success/Failure.</returns>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            // Marks the page-level load as under way. InitialLoad(string) runs SetAccessOnTabSwap
            // only while this flag is absent, and the flag is cleared again at the end of this
            // method.
            SaveStateValue("InOriginalInitialLoad", true);

            string sCurrentPage = "";
            sCurrentPage = (string)GetStateValue("CurrentPage");

            // Runs only for the results page. When CurrentPage names the re-review or resolve
            // popup page, the load only sets and clears the flag.
            if (sCurrentPage.Length > 0 && sCurrentPage.CompareTo("BldgReviewRecordResult.aspx") == 0)
            {
                // on the right page...
                BldgReviewRecordResult oPage = (VContext.Page as BldgReviewRecordResult);

                // loop thru all the child TabPane controls on the page
                // using LoadContent() instead of Moniker property. Tested Moniker property and it does not work.
                TabPane tpResultInfo = ((TabPane)oPage.FindControl("tpResultInfo"));

                foreach (System.Web.UI.Control control in tpResultInfo.Controls)
                {
                    // Tab pages whose moniker is this applet get this instance's id. The Method
                    // string then picks which user control to load, and any other Method value is
                    // left to its Rule_ handler.
                    TabPage t = control as TabPage;

                    // set applet ID
                    if (t.Moniker == "Welririx.CDR.Building.BldgReviewRecordResultApplet")
                    {
                        t.AppletId = VContext.InstanceId;

                        switch (t.Method)
                        {
                            // The tab content is loaded here instead of through Rule_ methods
                            case "Rule_swpResults":
                                oResult = t.LoadContent(PagePath + "/BldgReviewRecResultsTabResults.ascx");
                                break;
                            case "Rule_swpProblems":
                                oResult = t.LoadContent(PagePath + "/BldgReviewRecResultsTabProblems.ascx");
                                break;
                            case "Rule_swpLog":
                                oResult = t.LoadContent(PagePath + "/BldgReviewRecResultsTabLog.ascx");
                                break;
                            case "Rule_swpConditions":
                                oResult = t.LoadContent(PagePath + "/BldgReviewRecResultsTabConditions.ascx");
                                break;
                        }
                    }
                }
                // The base load runs after the tab contents are in place. Access is then applied
                // with cameFromNextPrevious false, so the tabs and buttons change only when the
                // review type differs from CurrentRevType.
                oResult = base.InitialLoad();

                oResult += SetAccessFromReviewType(false);
            }

            ClearStateValue("InOriginalInitialLoad");

            return oResult;
        }

        protected override Welririx.Core.Result InitialLoad(string id)
        {
            // Per-id load. SetAccessOnTabSwap runs only outside the page-level InitialLoad,
            // because that method holds the InOriginalInitialLoad flag while it runs.
            Result r = Result.Success;
            r += base.InitialLoad(id);

            if (GetStateValue("InOriginalInitialLoad") == null)
            {
                r += SetAccessOnTabSwap();
            }

            return r;
        }

        public override Result InitInfoViewer(object key, string componentName)
        {
            // Stores the info viewer settings in applet state: the grid name decorated for this
            // instance, the starting key, the component id, and Review.ReviewKey as the last zoom
            // column. It does no loading itself and always returns Success.
            SaveStateValue("InfoViewerGridName", GetDecoratedName("gBldgReviews"));
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", componentName);
            SaveStateValue("LastZoomColumn", "Review.ReviewKey");

            return Result.Success;
        }

        #region Tab Methods

        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            Result res = Result.Success;

            // keys[0] is the tab page id, filled inside the pane that raised the event. Grid
            // access is applied only if the fill succeeded, because the grid it adjusts comes from
            // the loaded control.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/BldgReviewApplicationDetails.ascx");

            if(res.IsSuccess)
            {
                res = SetAccessOnApplicationDetailArea();
            }

            return res;
        }

        public Result Rule_swpPlanTracking(params object[] keys)
        {
            Result res = Result.Success;

            // Loads the plan tracking control with no further access step. Whether the tab is
            // visible was already decided in SetAccessOnTabPanes.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/BldgReviewPlanTrackingTab.ascx");

            return res;
        }

        // The plan tracking tab's rules open the plan-copy applets with the review; check out and
        // check in take the copy selected in the tab's grid, else its first.
        public Result OnPlanCopyCheckedIn() { return OpenPlanCopyApplet("BldgPlanCopyReviewerCheckOutApplet"); }

        public Result OnPlanCopyReviewer() { return OpenPlanCopyApplet("BldgPlanCopyReviewerCheckInApplet"); }

        public Result OnPlanCopyAssign1()
        {
            // If the review has no PlanCopyReviews yet, opens the plain assign applet. Otherwise
            // it opens the assign-and-check-out applet with false as its last argument, while
            // OnPlanCopyAssign2 opens that same applet with true.
            Review review = CompList.GetById<Review>(m_Review);
            if (review.PlanCopyReviews.Count == 0) return CallChildApplet("Welririx.CDR.Building.BldgPlanCopyAssignApplet", null, review);
            return CallChildApplet("Welririx.CDR.Building.BldgPlanCopyReviewerAssignCheckOutApplet", null, review, false);
        }

        public Result OnPlanCopyAssign2() { return CallChildApplet("Welririx.CDR.Building.BldgPlanCopyReviewerAssignCheckOutApplet", null, CompList.GetByID(m_Review), true); }

        private Result OpenPlanCopyApplet(string applet)
        {
            // Takes the key from the gPlanCopies grid state: the selected row first, else the
            // first row, else null. For example, with no selection and rows keyed 7 and 9 the key
            // is 7. With no grid state or no rows, the user sees PLANCOPYASSIGN1 and no applet
            // opens.
            GridState gs = GetControlValueContaining<GridState>("gPlanCopies");
            object key = gs == null ? null : gs.SelectedKey ?? (gs.Rows.Count > 0 ? gs.Rows[0].Key : null);
            if (key == null) return OpenMessageBox(PLANCOPYASSIGN1);
            return CallChildApplet("Welririx.CDR.Building." + applet, null, CompList.GetByID(m_Review), key);
        }

        public Result Rule_swpReviewDetails(params object[] keys)
        {
            Result res = Result.Success;

            // Access on the review detail grid is applied only after a successful fill, because
            // the grid comes from the loaded control.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/BldgReviewReviewDetails.ascx");

            if(res.IsSuccess)
            {
                res = SetAccessOnReviewDetailArea();
            }
 
            return res;           
        }

        public Result Rule_swpComments(params object[] keys)
        {
            Result res = Result.Success;

            // Loads the comments control into the tab that raised the event, with no access step.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/BldgReviewRecResultsTabComments.ascx");

            return res;    
        }

        private Result ReloadAttachments()
        {
            Result r = Result.Success;

            // Uses fixed pane and tab ids rather than the event source, so it can refill the
            // attachments tab from any event. Unlike Rule_swpAttachments, it does not reapply
            // attachment access.
            r = FillTab("tpResultInfo", "tpgAttachments", PagePath + "/BldgReviewAttachmentsTab.ascx");

            return r;      
        }

        public Result Rule_swpAttachments(params object[] keys)
        {
            Result r = Result.Success;

            // The result of SetAccessOnAttachmentArea is not used. Only the fill result is
            // returned.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/BldgReviewAttachmentsTab.ascx");

            if (r.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            return r;           
        }

        #endregion Tab Methods

        #region Rules

        /// <summary>
        /// This method processes the MouseUp  Rule for the Results Code Popup.
        /// </summary>
        /// <returns>Indication of Success/Failure.</returns>
        public Result OnResultCodePopup()
        {
            Result oResult = Result.Success;

            // A new ReviewResult serves only to carry the code typed in ebReviewResult, which the
            // popup receives as its starting filter value.
            IReviewResult oReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Building.ReviewResult", null, CurrentUser);
            if (oReviewResult != null)
            {
                oReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");
            }

            IReview oReview = (IReview)CompList.GetByID(m_Review);
            if (oReview != null)
            {
                // Remembers which control opened the popup before it opens. PopupClosed writes
                // nothing back unless this entry exists.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The popup is filtered by the Result code group and the review's type key.
                // PopupClosed receives the chosen code.
                oResult = CallChildApplet("Welririx.CDR.Building.BldgReviewResultCodePopupApplet",
                                            new EventDelegate(PopupClosed),
                                            new object[] { CDRFilterCodeGroupType.Result,
                                            oReview.ReviewType.ReviewTypeKey,
                                            oReviewResult.Code });
            }

            return oResult;
        }

        /// <summary>
        /// This method fills the value and calls LookupApplet for 
        /// SourceID on this Applet.
        /// </summary>
        /// <param name="info">The Value to be filled</param>
        /// <returns>Indication of Success/Failure.</returns>
        public Result PopupClosed(params object[] info)
        {
            // Handles two shapes of reply. If the reply is a GridState, its selected key is
            // written to the stored source control. Any other first item is written as its string.
            if ((info != null) && (info.Length > 0) && (info[0] is GridState))
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    PerformToWindow = false;
                    String sSource = (String)VContext.Session[SessionPopupSource];
                    // The entry is removed before the value is written, so a second close does
                    // nothing. A GridState with no selection removes the entry but leaves the
                    // control unchanged.
                    VContext.Session.Remove(SessionPopupSource);

                    GridState oGS = info[0] as GridState;
                    if (oGS.SelectedKey != null)
                    {
                        return SetControlValue(sSource, Converter.CastToString(oGS.SelectedKey));
                    }
                }
            }
            else if ((info != null) && (info.Length > 0) && (VContext.Session[SessionPopupSource] != null))
            {
                String sSource = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                SetControlValue(sSource, info[0].ToString());
            }

            return Result.Success;
        }

        public void OnRecordResultCancel()
        {
            // Drops all three components before the view closes, so nothing from this review
            // remains in CompList.
            CompList.Clear();
            CloseView();
        }

        #endregion Rules

        /// <summary>
        /// This method processes the MouseUp  Rule for the Applet <PREVIOUS> button.
        /// </summary>
        /// <param name="val">The current Value of key field</param>
        /// <returns>The Value of the previous Record.</returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            // A string value skips the reload. Otherwise val is the int key of the record to move
            // to, and it is loaded into the same component before the base handler runs.
            if (!(val is string))
            {
                IReview oReview = (IReview)CompList.GetByID(m_Review);
                if (oReview != null)
                {
                    oReview.ReviewKey = (int)val;
                    oReview.LoadByKey();
                }

                // cameFromNextPrevious true makes the save buttons reevaluate even when the review
                // type stays the same, because the application status can differ between records.
                oResult += SetAccessFromReviewType(true);
            }

            // Base navigation runs after the reload. Each step after it runs only while the result
            // is still a success.
            oResult = base.InfoPreviousButtonClicked(val, windowClosed);

            if (oResult.IsSuccess)
            {
                // update any Plan Copy tab applet
                VisualDelegate vChildApplet = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (vChildApplet != null)
                {
                    // An open plan copy child applet gets the new key through ResetReview, so it
                    // shows the copies of the record now displayed.
                    oResult += CallChildApplet(vChildApplet, "ResetReview", ReviewKey);
                }
            }

            // To show / hide the tabs based on the tab's status.
            if (oResult.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            // Both detail grids are reevaluated because the application type, review type or
            // status can differ on the new record.
            if (oResult.IsSuccess)
            {
                oResult = SetAccessOnApplicationDetailArea();
            }

            if (oResult.IsSuccess)
            {
                oResult = SetAccessOnReviewDetailArea();
            }

            return oResult;
        }

        /// <summary>
        /// This method processes the EventProc <NEXT> button.
        /// </summary>
        /// <param name="val">The current Value of key field.</param>
        /// <param name="windowClosed">the current modal window is closed.</param>
        /// <returns>The Value of the next Record.</returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            if (!(val is string))
            {
                IReview oReview = (IReview)CompList.GetByID(m_Review);
                if (oReview != null)
                {
                    oReview.ReviewKey = (int)val;
                    oReview.LoadByKey();
                }

                // Same sequence as InfoPreviousButtonClicked: reload when val is a key, reapply
                // access with cameFromNextPrevious true, run the base handler, then refresh the
                // plan copy child and the three access areas.
                oResult += SetAccessFromReviewType(true);
            }

            oResult = base.InfoNextButtonClicked(val, windowClosed);

            if (oResult.IsSuccess)
            {
                // update any Plan Copy tab applet
                VisualDelegate vChildApplet = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (vChildApplet != null)
                {
                    oResult += CallChildApplet(vChildApplet, "ResetReview", ReviewKey);
                }
            }
            

            // To show / hide the tabs based on the tab's status.
            if (oResult.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (oResult.IsSuccess)
            {
                oResult = SetAccessOnApplicationDetailArea();
            }

            if (oResult.IsSuccess)
            {
                oResult = SetAccessOnReviewDetailArea();
            }

            return oResult;
        }

        /// <summary>
        /// This method processes the Cancel button of the modal window.
        /// </summary>
        /// <returns>Indication of Success/Failure.</returns>
        public Result OnCancelClick()
        {
            // The UPDATED flag decides whether the close asks the caller to refresh. It is false
            // after SetDefaultValues and true once a save has succeeded, and the unboxing cast
            // relies on SetDefaultValues having stored it.
            bool bRefresh = (bool)GetStateValue(UPDATED);

            return CloseModalView(bRefresh);
        }

        /// <summary>
        /// This method processes the Re-Review Applet <Okay> button.
        /// </summary>
        /// <returns>The Indication of Success/Failure.</returns>
        public Result OnReReviewOkay()
        {
            // Handles the Schedule Re-Review popup. If page validation fails, the popup stays open
            // and Success is returned. Otherwise it sets the assigned flag, marks the results page
            // as updated, and closes the popup with the name SaveReview.
            Result oResult = Result.Success;
            bool bInputValid = true;
            if (ValidatePageControls())
            {
                IReview oReReview = (IReview)CompList.GetByID(m_BldgReReview);

                if (oReReview != null)
                {
                    //Check if the user has selected any Assigned user or not.
                    if (oReReview.AssignedTo != null && oReReview.AssignedTo.EmployeeID.Length > 0 && oReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        // Assigned only when AssignedTo exists and has an EmployeeID that is
                        // neither empty nor a single space. Otherwise IsAssigned is reset to
                        // false.
                        oReReview.IsAssigned = true;
                    }
                    else
                    {
                        oReReview.IsAssigned = false;
                    }

                    if (bInputValid)
                    {

                        SaveStateValue(UPDATED, true);

                        oResult = CloseModalView("SaveReview", false, false);
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// This method processes the Resolve Remarks Applet <Okay> button.
        /// </summary>
        /// <returns>Indication Of Success/Failure.</returns>
        public Result OnResolveOkay()
        {
            Result oResult = Result.Success;
            // Same close path as OnReReviewOkay for the Resolve Information popup. Page validation
            // is its only check.
            if (ValidatePageControls())
            {
                SaveStateValue(UPDATED, true);
                oResult = CloseModalView("SaveReview", false, false);
            }

            return oResult;
        }

        /// <summary>
        /// Method to Record a ReviewResult and Resolve Remarks.
        /// </summary>
        /// <param name="bUseDefault">To indicate if this is an Update or Insert.</param>
        /// <param name="bCloseProblem">To indicates if the Problems are to be closed.</param>
        /// <returns>Indication Of Success/Failure.</returns>
        public Result SaveReview(bool bUseDefault, bool bCloseProblem)
        {
            Result oResult = Result.Success;

            IReview oReview = (IReview)CompList.GetByID(m_Review);
            IReview oBldgReReview = (IReview)CompList.GetByID(m_BldgReReview);
            IReviewProblem oReviewResolution = (IReviewProblem)CompList.GetByID(m_BldgResolutionInfo);

            // All three CompList components must exist. If any is missing, nothing is recorded and
            // Success is returned.
            if (oReview != null && oBldgReReview != null && oReviewResolution != null)
            {
		
		// Records the result together with the re-review and resolution components filled in by
		// the popups.
		oResult += oReview.RecordReviewResult(oBldgReReview, oReviewResolution);

                if (oResult.IsSuccess)
                {
                    //Check if the saveclose was clicked
                    if (GetStateValue("CurrentAction") != null)
                    {
                        string sAction = Converter.CastToString(GetStateValue("CurrentAction"));

                        if (sAction.Equals("Save&Close"))
                        {
                            SaveStateValue(UPDATED, true);
                            oResult += OnClose();
                        }
                        else
                        {
                            ReloadProblemsGrid();
                        }
                    }
                    else
                    {
                        ReloadProblemsGrid();
                    }
                }
            }

            return oResult;
        }

        public Result ReloadProblemsGrid()
        {
            Result oResult = Result.Success;
            // Calls ReloadProblemsGrid with the argument true on each child applet whose moniker
            // is the problem grid applet. Each call gets a VisualContext built from this page and
            // that child's id. With no such child, nothing happens and Success is returned.
            foreach (VisualDelegate child in ChildDelegates)
            {
                if (child.Moniker.Equals("Welririx.CDR.Building.BldgReviewProblemGridApplet"))
                {
                    oResult += VisualApplet.CallEventProc(new VisualContext(VContext.InstanceId, VContext.Page, null,
                      child.AppletID, child.Moniker, null, null),
                      "ReloadProblemsGrid", null, new object[] { true });
                }
            }
            return oResult;
        }
        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result r = Result.Success;
            // Button entry that passes Save&Close as the action, so a successful save ends by
            // closing the view.
            r += OnRecordResultSave("Save&Close");
            return r;
        }

        /// <summary>
        /// This method processes the MouseUp  Rule for the Applet <APPLY> (Record Result) button.
        /// </summary>
        /// <returns>Indication of Success/Failure.</returns>
        public Result OnRecordResultSave(params object[] objValues)
        {
            Result oResult = Result.Success;

            // Key of the localized message shown after a save that keeps the window open.
            string sMessageKEY = "RecordResultSuccess";

            // Find the Review applet
            IReview oReview = (IReview)CompList.GetByID(m_Review);

            if (oReview != null)
            {
                // bInputValid turns false only when a non-blank code fails the filter check for
                // this review type, which also puts a message on ebReviewResult. A blank code
                // skips that check but fails the non-empty test below, so nothing is saved.
                bool bInputValid = true;

                // Verify the Result Code is valid
                if (oReview.ReviewResult.Code.Trim() != string.Empty && !CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.Result, oReview.ReviewType.ReviewTypeKey, oReview.ReviewResult.Code, CurrentUser))
                {
                    string sMessage = "Invalid Review Result";
                    oResult += SetValidationMessage(GetDecoratedName("ebReviewResult"), sMessage);

                    bInputValid = false;
                }

                // Verify the input controls were valid
                if (ValidatePageControls())
                {
                    // Make sure the result code was not empty
                    if (bInputValid && oReview.ReviewResult.Code.Length > 0 && oReview.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        //Check if the Save or SaveClose was clicked.
                        string sAction = NullDefault.StringDefault;
                        // The first argument picks the action. Save&Close is stored as is and any
                        // other value is stored as Save. With no argument, CurrentAction keeps
                        // what an earlier save stored, and sAction stays at its default, which
                        // leads to the stay-open path.
                        if ((objValues != null) && (objValues.Length > 0))
                        {
                            sAction = Converter.CastToString(objValues[0]);
                            if (sAction.Equals("Save&Close"))
                            {
                                SaveStateValue("CurrentAction", "Save&Close");
                            }
                            else
                            {
                                SaveStateValue("CurrentAction", "Save");
                            }
                        }

                        // Determine whether any unresolved problems exist
                        bool bProblemsExist = false;
                        // Counted before anything is recorded, so it reflects the problems that
                        // were open when the user pressed save.
                        if (oReview.GetOpenProblemCount() > 0)
                            bProblemsExist = true;

                        // Use the current user as the 'ResultBy':
                        if (string.IsNullOrWhiteSpace(oReview.ResultBy.EmployeeID))
                        {
                            // Only an empty or whitespace ResultBy is replaced. An employee
                            // already set as ResultBy is kept.
                            oReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }

                        // Refresh so we get the correct result action:
                        oResult = oReview.ReviewResult.LoadByKey();

                        // Open popup if result is Schedule Reinspection:
                        if (oResult.IsSuccess && oReview.ReviewResult.ResultAction == BuildingReviewResultAction.RequestReinspection)
                        {
                            // The re-review popup takes over. CurrentPage is switched so that
                            // InitialLoad skips the results-page setup, and the save itself
                            // happens later through SaveReview after OnReReviewOkay.
                            oResult = OpenModalWindow(PagePath + "/BldgReReview.aspx", 500, 636, "Schedule Re-Review");

                            SaveStateValue("CurrentPage", "BldgReReview.aspx");
                            return oResult;
                        }

                        // Check if the result is an auto-confirming result, or there were no open problems
                        if (oResult.IsSuccess && oReview.ReviewResult.ResultAction == BuildingReviewResultAction.ConfirmResult)
                        {
                            // A confirm result with a blank auto-resolve code and open problems
                            // opens the Resolve Information popup. In every other confirm case a
                            // new problem is recorded, carrying the auto-resolve code and the
                            // current time. For example, a blank code with GetOpenProblemCount()
                            // at 2 opens the popup, while the same code with 0 records a problem
                            // with a blank resolution code.
                            if (string.IsNullOrEmpty(oReview.ReviewResult.AutoResolveProblem.Code.Trim()))
                            {
                                if (bProblemsExist)
                                {
                                    // Open the 'Review Resolve Info' popup so the user can enter a remark:
                                    oResult = OpenModalWindow(PagePath + "/BldgReviewResolveInfo.aspx", 500, 336, "Resolve Information");

                                    SaveStateValue("CurrentPage", "BldgReviewResolveInfo.aspx");
                                    return oResult;
                                }

                            }

                            // Generate a problem:
                            IReviewProblem oRevProblem = NewComponent<IReviewProblem>();
                            if (oRevProblem != null)
                            {
                                oRevProblem.Resolution.Code = oReview.ReviewResult.AutoResolveProblem.Code;
                                oRevProblem.ResolutionDate = DateTime.Now;

                                // Passing null for the re-review records the result with only the
                                // generated resolution problem.
                                oResult = oReview.RecordReviewResult(null, oRevProblem);
                                if (oResult.IsSuccess)
                                {
                                    this.IsClean = true;

                                    // Close the window
                                    SaveStateValue(UPDATED, true);
                                    // Save&Close closes through OnClose with UPDATED already true.
                                    // A plain save stays open, shows the success message and
                                    // reloads the problems grid.
                                    if (sAction.Equals("Save&Close"))
                                    {
                                        oResult = OnClose();
                                    }
                                    else
                                    {
                                        OpenMessageBox(LoadLocalString(sMessageKEY));
                                        oResult = ReloadProblemsGrid();
                                    }

                                }
                            }
                            else
                            {
                                // Shown when NewComponent returns no problem component. Nothing is
                                // recorded in that case.
                                oResult = OpenMessageBox("Cannot create ReviewProblem Component");
                            }
                        }
                        else if (oResult.IsSuccess)
                        {

                            // Update the database
                            oResult = oReview.RecordReviewResult();

                            //if saved successfully
                            if (oResult.IsSuccess)
                            {

                                bool bIsZoomView = false; // Not currently used, but keep it around...
                                if (GetStateValue("IsZoomView") != null) { bIsZoomView = (bool)GetStateValue("IsZoomView"); }

                                // Close the window
                                this.IsClean = true;

                                // Any other result action is recorded without companion
                                // components. On success, the same close-or-stay choice follows as
                                // in the confirm branch.
                                SaveStateValue(UPDATED, true);

                                if (sAction.Equals("Save&Close"))
                                {
                                    oResult += OnClose();
                                }
                                else
                                {
                                    OpenMessageBox(LoadLocalString(sMessageKEY));
                                    ReloadProblemsGrid();
                                }
                            }
                        }
                    }
                }
            }

            // If the review component is missing or page validation fails, the result holds only
            // what the validation message step added.
            return oResult;
            
        }

        public Result OnApplicationViewer()
        {
            Result oResult = Result.Success;

            IReview oReview = (IReview)CompList.GetByID(m_Review);
            // Opens the application viewer only for an application key above 1, the same test
            // InitView uses before loading the application. The child call's result is not
            // returned.
            if (oReview != null && oReview.BuildingApplication.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.BldgApplicationViewerApplet", null, 
                                oReview.BuildingApplication.BuildingApplicationKey);
            }

            return oResult;
        }

        public Result OnClose()
        {
            // Always asks for a refresh and passes the UPDATED flag as the single close argument.
            // The cast relies on SetDefaultValues having stored that flag.
            bool bRefresh = true;
            
            return CloseView(bRefresh, new object[] { (bool)GetStateValue(UPDATED) });
        }

        #region Application/Review Detail Methods

        // Used to get a GridState from the VContext.ControlValues
        private GridState FindGridState(string sGridID)
        {
            // A key matches when it equals the id or contains "_" followed by the id, which covers
            // instance-decorated names; for example "x3_gridApplicationDetails" matches
            // "gridApplicationDetails". The first match whose value's full type name is exactly
            // GridState is returned, or null if none is found.
            string sSearchString = "_" + sGridID;
            System.Collections.IDictionaryEnumerator enu = VContext.ControlValues.GetEnumerator();
            while (enu.MoveNext())
            {
                if (enu.Key.ToString() == sGridID || enu.Key.ToString().IndexOf(sSearchString) != -1)
                {
                    if (enu.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enu.Value;
                    }
                }
            }

            return null;
        }

        public Result UpdateDetailsGrid(params object[] val)
        {
            Result rc = Result.Success;

            // Callback for the application detail editor. It refreshes the application details
            // grid when its state is present and ignores its arguments.
            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
            {
                gs.Refresh(true);
            }

            return rc;
        }

        public Result OnAddApplicationDetail()
        {
            Result rc = Result.Success;

            // Find the BuildingApplication Object
            IReview oReview = (IReview)CompList.GetByID(m_Review);
            IBuildingApplication oBldgApp = oReview.BuildingApplication;

            if (oBldgApp != null)
            {
                // Stores the source control in session, then opens the detail-type popup with the
                // application's type key and true. OnApplicationDetailPopupClosed adds the type
                // that comes back.
                VContext.Session[SessionPopupSource] = this.VContext.SourceID;

                rc = CallChildApplet(ApplicationDetailsPopupAppletMoniker, OnApplicationDetailPopupClosed, oBldgApp.ApplicationType.ApplicationTypeKey, true);
            }

            return rc;
        }

        public Result OnAddReviewDetail()
        {
            Result rc = Result.Success;

            // Find the BuildingReview Object
            IReview oReview = (IReview)CompList.GetByID(m_Review);

            if (oReview != null)
            {
                // Opens the review details popup with the review and true.
                // OnReviewDetailPopupClosed adds the chosen type to this review.
                VContext.Session[SessionPopupSource] = this.VContext.SourceID;

                rc = CallChildApplet(ReviewDetailsPopupAppletMoniker, OnReviewDetailPopupClosed, oReview, true);
            }

            return rc;
        }

        public Result OnReviewDetailPopup()
        {
            Result rc = Result.Success;

            // Opens the same popup with null as its argument and the same close handler, without
            // storing a source control.
            rc = CallChildApplet(ReviewDetailsPopupAppletMoniker, OnReviewDetailPopupClosed, null);

            return rc;
        }

        public Result OnApplicationDetailPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;

            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
            {
                // The third reply item is the chosen detail type key, and an empty or missing one
                // does nothing. The type is added only when no existing detail has it, so picking
                // a type twice adds it once. For example, reply [a, b, "12"] while types 5 and 12
                // are present adds nothing.
                if (val.Length > 2 && val[2].ToString().Length > 0)
                {
                    bool bExists = false;
                    int key = int.Parse(val[2].ToString());

                    // Find the BuildingApplication Object
                    IReview oReview = (IReview)CompList.GetByID(m_Review);
                    IBuildingApplication oBldgApp = oReview.BuildingApplication;

                    foreach (IApplicationDetail detail in oBldgApp.ApplicationDetails)
                    {
                        if (detail.ApplicationDetailType.ApplicationDetailTypeKey == key)
                        {
                            bExists = true;
                            break;
                        }
                    }

                    if (!bExists)
                    {
                        // The new detail is linked to the application by key only. It joins
                        // ApplicationDetails and the grid refreshes only when AddApplicationDetail
                        // succeeds.
                        IApplicationDetail oAppDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);

                        oAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = key;
                        oAppDetail.BuildingApplication.BuildingApplicationKey = oBldgApp.BuildingApplicationKey;

                        oResult = oAppDetail.AddApplicationDetail();
                        if (oResult.IsSuccess)
                        {
                            oBldgApp.ApplicationDetails.Add(oAppDetail);
                            gs.Refresh(true);
                        }
                    }
                }
            }

            return oResult;
        }

        public Result OnReviewDetailPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;

            GridState gs = FindGridState("gridReviewDetails");
            if (gs != null)
            {
                // Same duplicate check and add as the application detail handler, but against the
                // review's ReviewDetails, with the new row linked by ReviewKey and
                // gridReviewDetails refreshed.
                if (val.Length > 2 && val[2].ToString().Length > 0)
                {
                    bool bExists = false;
                    int key = int.Parse(val[2].ToString());

                    // Find the BuildingReview Object
                    IReview oReview = (IReview)CompList.GetByID(m_Review);

                    foreach (IReviewDetail detail in oReview.ReviewDetails)
                    {
                        if (detail.ReviewDetailType.ReviewDetailTypeKey == key)
                        {
                            bExists = true;
                            break;
                        }
                    }

                    if (!bExists)
                    {
                        IReviewDetail oRevDetail = (IReviewDetail)NewComponent(ReviewDetailMoniker);

                        oRevDetail.ReviewDetailType.ReviewDetailTypeKey = key;
                        oRevDetail.Review.ReviewKey = oReview.ReviewKey;

                        oResult = oRevDetail.AddReviewDetail();
                        if (oResult.IsSuccess)
                        {
                            oReview.ReviewDetails.Add(oRevDetail);
                            gs.Refresh(true);
                        }
                    }
                }
            }

            return oResult;
        }

        public Result OnEditApplicationDetail()
        {
            Result oResult = Result.Success;

            // Find the BuildingApplication Object
            IReview oReview = (IReview)CompList.GetByID(m_Review);
            IBuildingApplication oBldgApp = oReview.BuildingApplication;

            if (oBldgApp != null)
            {
                // Passes the whole application to the detail editor. UpdateDetailsGrid refreshes
                // the grid when the editor closes.
                CallChildApplet("Welririx.CDR.Building.BldgApplicationDetailApplet", UpdateDetailsGrid, oBldgApp);
            }

            return oResult;
        }

        protected override Result DeleteGridRows(GridState gs)
        {
            Result oResult = Result.Success;
            ArrayList aPermittedKeys = new ArrayList();
            // Filters the keys marked for deletion on the two detail grids before the base delete
            // runs. Grids are told apart by their ids containing the grid names, and any other
            // grid goes straight to the base delete.
            if (gs.ID.IndexOf("gridApplicationDetails") != -1) // if is the application details grid
            {
                // Each deleted key is loaded on its own so that its detail type and application
                // status can be checked. A row whose load fails is skipped without any message.
                // Only the keys that pass are deleted, once, after the loop.
                foreach (int key in gs.DeletedKeys)
                {
                    IApplicationDetail oAppDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    oAppDetail.ApplicationDetailKey = key;
                    oResult = oAppDetail.LoadByKey();

                    if (oResult.IsSuccess)
                    {
                        // An AccessId of 0 or 1 counts as no delete right and gets the validation
                        // message. Otherwise the type's access path loses its last segment and
                        // gains "/Delete", and that path is checked together with the status path
                        // for the application's current status. For example, "A/B/View" becomes
                        // "A/B/Delete".
                        int iAccessID = oAppDetail.ApplicationDetailType.AccessItem.AccessId;
                        string sTempAccPath = "";
                        if (iAccessID != 0 && iAccessID != 1)
                        {
                            Result r = CurrentUser.GetAccPath(iAccessID, ref sTempAccPath);
                            if (r.IsSuccess)
                            {
                                int index = sTempAccPath.LastIndexOf("/");
                                sTempAccPath = sTempAccPath.Remove(index, sTempAccPath.Length - index);
                                if (CurrentUser.HaveAccRight(sTempAccPath + "/Delete", "CDR/Building/Status Codes/Application Detail/Delete/Status/" + oAppDetail.BuildingApplication.BuildingApplicationStatus.Code))
                                {
                                    aPermittedKeys.Add(key);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + oAppDetail.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                // If the access path lookup fails, the key is left out of the
                                // delete and a general message box is shown.
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + oAppDetail.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // DeletedKeys is replaced with only the permitted keys, so the base deletes just
                // those, and the grid is then refreshed. With nothing permitted, the base gets an
                // empty list.
                gs.DeletedKeys.Clear();
                gs.DeletedKeys.AddRange(aPermittedKeys);
                oResult += base.DeleteGridRows(gs);
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridReviewDetails") != -1) // if is the review detail grid
            {
                // Same per-key checks as the application grid, using the review detail type's
                // access item and the status of the review's application. A row whose load fails
                // is skipped without a message.
                foreach (int key in gs.DeletedKeys)
                {
                    IReviewDetail oRevDetail = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    oRevDetail.ReviewDetailKey = key;
                    oResult = oRevDetail.LoadByKey();

                    if (oResult.IsSuccess)
                    {
                        int iAccessID = oRevDetail.ReviewDetailType.AccessItem.AccessId;
                        string sTempAccPath = "";

                        if (iAccessID != 0 && iAccessID != 1)
                        {
                            Result r = CurrentUser.GetAccPath(iAccessID, ref sTempAccPath);
                            if (r.IsSuccess)
                            {
                                int index = sTempAccPath.LastIndexOf("/");
                                sTempAccPath = sTempAccPath.Remove(index, sTempAccPath.Length - index);
                                if (CurrentUser.HaveAccRight(sTempAccPath + "/Delete", "CDR/Building/Status Codes/Review/Review Detail/Delete/Status/" + oRevDetail.Review.BuildingApplication.BuildingApplicationStatus.Code))
                                {
                                    aPermittedKeys.Add(key);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + oRevDetail.ReviewDetailType.Description + " review details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + oRevDetail.ReviewDetailType.Description + " review details.");
                        }
                    }
                }
                gs.DeletedKeys.Clear();
                gs.DeletedKeys.AddRange(aPermittedKeys);
                oResult += base.DeleteGridRows(gs);
                gs.Refresh(true);
            }
            else
            {
                oResult = base.DeleteGridRows(gs);
            }

            return oResult;
        }

        #endregion

        #region Access Methods
        private Result SetAccessOnAttachmentArea()
        {
            Result r = Result.Success;
            string appType = "";
            string revType = "";
            string oStatusCode = "";
            IReview oReview = (IReview)CompList.GetByID(m_Review);
            if (oReview != null)
            {
                appType = oReview.BuildingApplication.ApplicationType.ApplicationType;
                revType = oReview.ReviewType.Code;
                oStatusCode = oReview.BuildingApplication.BuildingApplicationStatus.Code;
            }
            // Each right needs both the application-type and review-type path and the status path
            // for the current application status, giving three pairs for view, delete and add. If
            // the review is missing, or if the application type, review type or status code is
            // blank, nothing changes.
            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(oStatusCode.Trim()))
            {
                bool vw1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Attachments", "View Attachments");
                bool vw2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Attachments", "View", "Status", oStatusCode);
                bool dl1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Attachments", "Delete");
                bool dl2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Attachments", "Delete", "Status", oStatusCode);
                bool add1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Attachments", "Add");
                bool add2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Attachments", "Add", "Status", oStatusCode);

                // When the control is on the server page, its access ids are set directly: 0 when
                // both checks pass, -1 otherwise. When it is not, client commands set CanView,
                // CanDelete and CanAdd and then ask the control to refresh its buttons.
                AttachmentsCtl oAttachmentCtrl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));

                if (oAttachmentCtrl != null)
                {
                    oAttachmentCtrl.ViewAccessId = (vw1 && vw2) ? 0 : -1;
                    oAttachmentCtrl.DeleteAccessId = (dl1 && dl2) ? 0 : -1;
                    oAttachmentCtrl.AddAccessId = (add1 && add2) ? 0 : -1;
                }
                else
                {
                    r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", vw1 && vw2));
                    r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", dl1 && dl2));
                    r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", add1 && add2));
                    r += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }

            return r;
        }

        private Result SetAccessOnApplicationDetailArea()
        {
            Result r = Result.Success;
            string appType = "";
            string revType = "";
            string oStatusCode = "";
            IReview oReview = (IReview)CompList.GetByID(m_Review);
            if (oReview != null)
            {
                appType = oReview.BuildingApplication.ApplicationType.ApplicationType;
                revType = oReview.ReviewType.Code;
                oStatusCode = oReview.BuildingApplication.BuildingApplicationStatus.Code;
            }
            // Same two-path checks as the attachment area, applied to gridApplicationDetails under
            // the View Application Details segment.
            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(oStatusCode.Trim()))
            {
                bool vw1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Application Details", "View Application Details");
                bool vw2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Application Details", "View", "Status", oStatusCode);
                bool dl1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Application Details", "Delete");
                bool dl2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Application Details", "Delete", "Status", oStatusCode);
                bool add1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Application Details", "Add");
                bool add2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Application Details", "Add", "Status", oStatusCode);

                string sGridID = "gridApplicationDetails";
                Grid oGrid = (Grid)this.FindControl(this.GetDecoratedName(sGridID));

                if (oGrid != null)
                {
                    oGrid.ViewAccessID = (vw1 && vw2) ? 0 : -1;
                    oGrid.DeleteAccessID = (dl1 && dl2) ? 0 : -1;
                    oGrid.AddAccessID = (add1 && add2) ? 0 : -1;
                }
                else
                {
                    // Without a server-side grid, the grid state takes the delete and add rights,
                    // and the view right shows or hides the grid's _Outer wrapper. If no grid
                    // state exists either, nothing changes.
                    GridState gsGrid = this.GetControlValueContaining<GridState>(this.GetDecoratedName(sGridID));

                    if (gsGrid != null)
                    {
                        gsGrid.CanDelete = dl1 && dl2;
                        gsGrid.CanAdd = add1 && add2;

                        r += this.ShowControl(this.GetDecoratedName(sGridID) + "_Outer", (vw1 && vw2));
                    }
                }
            }

            return r;
        }

        private Result SetAccessOnReviewDetailArea()
        {
            Result r = Result.Success;
            string appType = "";
            string revType = "";
            string oStatusCode = "";
            IReview oReview = (IReview)CompList.GetByID(m_Review);
            if (oReview != null)
            {
                appType = oReview.BuildingApplication.ApplicationType.ApplicationType;
                revType = oReview.ReviewType.Code;
                oStatusCode = oReview.BuildingApplication.BuildingApplicationStatus.Code;
            }
            // Counterpart of SetAccessOnApplicationDetailArea for review details, using the View
            // Review Details segment and gridReviewDetails.
            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(oStatusCode.Trim()))
            {
                bool vw1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Review Details", "View Review Details");
                bool vw2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Review Details", "View", "Status", oStatusCode);
                bool dl1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Review Details", "Delete");
                bool dl2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Review Details", "Delete", "Status", oStatusCode);
                bool add1 = CurrentUser.HasAccess("CDR", "Building", "Application Types", appType, m_Review, revType, "Record Review Results", "View Review Details", "Add");
                bool add2 = CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_Review, "Record Review Results", "View Review Details", "Add", "Status", oStatusCode);

                string sGridID = "gridReviewDetails";
                Grid oGrid = (Grid)this.FindControl(this.GetDecoratedName(sGridID));

                if (oGrid != null)
                {
                    oGrid.ViewAccessID = (vw1 && vw2) ? 0 : -1;
                    oGrid.DeleteAccessID = (dl1 && dl2) ? 0 : -1;
                    oGrid.AddAccessID = (add1 && add2) ? 0 : -1;
                }
                else
                {
                    GridState gsGrid = this.GetControlValueContaining<GridState>(this.GetDecoratedName(sGridID));
                    
                    if (gsGrid != null)
                    {
                        gsGrid.CanDelete = dl1 && dl2;
                        gsGrid.CanAdd = add1 && add2;

                        r += this.ShowControl(this.GetDecoratedName(sGridID) + "_Outer", (vw1 && vw2));
                    }
                }
            }

            return r;
        }

        private Result SetAccessFromReviewType(bool cameFromNextPrevious)
        {
            Result rc = Result.Success;

            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {

                string appType = review.ReviewType.ApplicationType.ApplicationType;
                string revType = review.ReviewType.Code;

                //if type has changed then set access for new type
                if (CurrentRevType == null || CurrentRevType != appType + "/" + revType)
                {
                    CurrentRevType = appType + "/" + revType;

                    rc += SetAccessOnTabPanes(appType, revType, review);

                    string sAccessPath = "CDR/Building/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results";
                    string sStatusPath = "CDR/Building/Status Codes/Review/Record Review Results/View/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code;

                    // The user is read-only unless both the record path for this type and the
                    // status path for the application's status grant the right, and read-only
                    // disables the assign and save-and-close buttons. For example, type "Res/Plan"
                    // checks ".../Res/Review/Plan/Record Review Results/Record Review Results".
                    bool bReadOnly = !CurrentUser.HaveAccRight(sAccessPath, sStatusPath);
                    DisableSaveButton(bReadOnly);
                }
                //returning from a prev/next, so set rule access
                else if (cameFromNextPrevious)
                {

                    string sAccessPath = "CDR/Building/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results";
                    string sStatusPath = "CDR/Building/Status Codes/Review/Record Review Results/View/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code;

                    bool bReadOnly = !CurrentUser.HaveAccRight(sAccessPath, sStatusPath);
                    DisableSaveButton(bReadOnly);

                }

            }


            return rc;
        }

        private Result SetAccessOnTabSwap()
        {
            Result oResult = Result.Success;

            return oResult;
        }

        private Result SetAccessGridItems(string apType, string revType)
        {
            Result r = Result.Success;

            return r;
        }

        private Result SetAccessGridItemsInOnLoad(string apType, string revType)
        {
            Result r = Result.Success;
          
            return r;
        }

        private Result SetAccessOnTabPanes(string apType, string revType, IReview oReview)
        {
            // Queues one CmdShowTab for each access-controlled tab in tpResultInfo. Each tab is
            // shown only when both the type path and the status path for the application's current
            // status grant its view right. For example, apType "Res" and revType "Plan" give
            // appPath "CDR/Building/Application Types/Res/Review/Plan/Record Review Results/".
            Result oResult = Result.Success;
            bool Access;

            //Build the path prefixes used throughout this method
            string appPath = "CDR/Building/Application Types/" + apType + "/Review/" + revType + "/Record Review Results/";
            string statusPath = "CDR/Building/Status Codes/Review/Record Review Results/";

            //tpgPlanTracking
            Access = CurrentUser.HaveAccRight(
                appPath + "View Plan Copy/View Plan Copy",
                statusPath + "View Plan Copy/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgPlanTracking", Access));

            //tpgReviewDetailsPage
            Access = CurrentUser.HaveAccRight(
                appPath + "View Review Details/View Review Details",
                statusPath + "View Review Details/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgReviewDetailsPage", Access));

            //tpgApplDetailsPage
            Access = CurrentUser.HaveAccRight(
                appPath + "View Application Details/View Application Details",
                statusPath + "View Application Details/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplDetailsPage", Access));

            //tpgAttachments
            Access = CurrentUser.HaveAccRight(
                appPath + "View Attachments/View Attachments",
                statusPath + "View Attachments/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", Access));

            //tpgConditions
            Access = CurrentUser.HaveAccRight(
                appPath + "View Conditions/View Conditions",
                statusPath + "View Conditions/View Conditions/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", Access));

            //tpgLog
            Access = CurrentUser.HaveAccRight(
                appPath + "View Log/View Log",
                statusPath + "View Log/View Log/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", Access));

            //tpgProblems
            // Empty calls to CurrentUser.Haveaccright() are not typos
            CurrentUser.HaveAccRight(
               appPath + "View Problems/View Problems");
            CurrentUser.HaveAccRight(
                statusPath + "View Problems/View Problems/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);

            // Only the outcome of this two-path check decides whether the Problems tab is shown.
            Access = CurrentUser.HaveAccRight(
                appPath + "View Problems/View Problems",
                statusPath + "View Problems/View Problems/View/Status/" + oReview.BuildingApplication.BuildingApplicationStatus.Code);
            oResult += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgProblems", Access));

            return oResult;
        }

        #endregion Access Methods
    }
}
