/*
 * Runs the building review viewer window. It loads one review into the component list, opens the
 * viewer page and fills its tab pages. It also decides which tabs, menu commands, detail grids and
 * attachment buttons the current user may see, add to or delete from; nearly every such decision
 * requires two rights, one under the application-type/review-type path and one under the
 * status-code path. Shared state sits in the applet state store (review type, zoom flag, asset
 * flag, status-grid flag) and in a per-instance session key that popups read. Child applets for
 * details, viewers and result recording call back here to reload the review, refresh grids and
 * reset the plan copy child. Next/previous navigation loads the new review first, because the
 * access and constraint checks that follow read that review's type, status and process state.
 */
namespace Welririx.CDR.Building
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web.UI;

	using Welririx;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR.Building;
	using Welririx.Search;
	using Welririx.Property;
	using Welririx.AssetManagement;


	/**
	 * This class handles all events for the Review type Applet.
	 *   The event handlers are divided by three distinct categories:
	 *   1. Event Initiators(EI) 2. Event Callbacks(EC) 3. Rule handlers(RH)
	 */
	public class BldgReviewViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region "Application Constants"

		const string DEFAULTPLANCOPYMSG = "There are no Plan Copies assigned to this review.";
		const string PLANCOPYAPPLICANTMSG = "The assigned Plan Copy is checked out to an applicant.";
		const string PLANCOPYCHECKEDINMSG = "The assigned Plan Copy is checked in.";
		const string PLANCOPYOUTSOURCEMSG = "The assigned Plan Copy is checked out to an out source.";
		const string PLANCOPYREVIEWERMSG = "The assigned Plan Copy is checked out to {0}.";
		const string REVIEWERMSG = "There is no reviewer associated to the assigned Plan Copy.";

        /// <summary>
        /// LocalizedString key for the message that is displayed when no records are selected
        /// on the History grid and the Record Results button is clicked.
        /// </summary>
        const string NoSelectedReviewsLocalizedKey = "NoSelectedReviews";

		/// <summary>
		/// Used both as the component-list id under which the review component is stored and as the
		/// "Review" segment of every access path below, so changing it changes both the lookup and
		/// the rights being checked.
		/// </summary>
		const string m_REV = "Review";
		/// <summary>
		/// Component-list id of the building template setup that SetDefaultValues adds. The
		/// InitView overloads open the viewer window only when a component is found under this id.
		/// </summary>
		const string m_TMPL = "TemplateSetup";

		const int m_nActionAdd = 1;
		const int m_nActionUpd = 2;
        const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Building.BldgApplicationDetailsPopupApplet";
        /// <summary>
        /// Moniker of the popup that OnReviewDetailPopup opens with no arguments; its close
        /// callback is OnReviewDetailPopupClosed.
        /// </summary>
        const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Building.BldgReviewDetailsPopupApplet";
        /// <summary>
        /// Component moniker used to create a new application detail when the popup closes and to
        /// load each one before a delete is checked.
        /// </summary>
        const string ApplicationDetailMoniker = "Welririx.CDR.Building.ApplicationDetail";
        /// <summary>
        /// Component moniker used to create and load review details, mirroring
        /// ApplicationDetailMoniker for the review detail grid.
        /// </summary>
        const string ReviewDetailMoniker = "Welririx.CDR.Building.ReviewDetail";
        /// <summary>Identifier for the History GridState. 
        /// Returned by GetGridStateIdentifier</summary>
        const string HistoryGridKey = "historyGrid";
		/// <summary>
		/// License name checked by HasAsset together with the template setup's ShowAsset flag; both
		/// must hold for asset fields to appear.
		/// </summary>
		const string m_Asset = "Asset Management";
		#endregion

		#region "Session variables"
		/// <summary>
		/// Session key scoped to this applet instance. With an InstanceId of "7" the key is
		/// "7_SOURCE". The viewer and popup launchers store the current SourceID under it, and
		/// CleanUpStateSettings removes it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return this.VContext.InstanceId + "_SOURCE";
			}
		}

		protected bool HasAsset
		{
			get
			{
				// The first read computes the flag and caches it under "HasAsset". It loads the
				// building template setup by product family and yields true only when ShowAsset is
				// set and the user holds the asset license. Later reads return the cached value
				// until CleanUpStateSettings clears it or the setter overrides it.
				if (this.GetStateValue("HasAsset") == null)
				{
					Result oResult = Result.Success;
					ITemplateSetup oTemplateSetup = base.NewComponent<ITemplateSetup>();
					oTemplateSetup.CDRProductFamily = CDRProductFamily.CDRProductFamilyBuilding;
					oTemplateSetup.LoadByKey();
					bool bHasAsset = oTemplateSetup.ShowAsset && this.CurrentUser.HasPurchasedServerLicense(m_Asset);
					this.SaveStateValue("HasAsset", bHasAsset);
					return bHasAsset;
				}
				else
				{
					return (bool)this.GetStateValue("HasAsset");
				}
			}
			set
			{
				this.SaveStateValue("HasAsset", value);
			}
		}
		
		public int ReviewKey
		{
			get
			{
				// Stays 0 when no review component is registered under m_REV, so callers such as
				// ResetReview receive 0 rather than an exception.
				int nReviewKey = 0;

				if (this.CompList.GetById<IReview>(m_REV) != null)
				{
					IReview oReview = this.CompList.GetById<IReview>(m_REV);
				
					if (oReview != null)
					{
						nReviewKey = oReview.ReviewKey;
					}
				}

				return nReviewKey;	
			}
		}

		/// <summary>
		/// This method is used to retrieve the review code from state.
		/// </summary>
		protected string CurrentRevType
		{
			get
			{
				// An unset value reads as an empty string, which BaseAccessPath treats as "no
				// path".
				if (this.GetStateValue("CurrentRevType") == null)
				{
					return "";
				}			
				else
				{
					return ( string ) this.GetStateValue("CurrentRevType");
				}			
			}
			set
			{
				this.SaveStateValue("CurrentRevType", value);
			}
		}

		public string BaseAccessPath
		{
			get
			{
				// CurrentRevType holds "ApplicationType/ReviewCode". For example,
				// "Residential/Plumbing" splits into two nodes and gives "CDR/Building/Application
				// Types/Residential/Review/Plumbing/View Review/". An empty value returns null.
				if (!string.IsNullOrEmpty(this.CurrentRevType))
				{
					string[] nodes = CurrentRevType.Split('/');
				
					string sAppType = nodes[0];
					string sRevType = nodes[1];

					return ( "CDR/Building/Application Types/" + sAppType + "/Review/" + 
									sRevType + "/View Review/" );
				}
				else
				{
					return null;
				}
			}			
		}

		/// <summary>
		/// return access type "ReviewViewer"
		/// </summary>
		public string AccessType
		{
			get
			{
				return ("ReviewViewer");
			}
		}
		
		#endregion

		#region "Properties"
		/**
		 * Helps to form the link to the 'BldgReviewViewer.aspx' page for the Zoom Button.
		 */
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/BldgReviewViewer.aspx";
			}
		}
		#endregion

		#region "Overriden Control Initial Events"
		/// <summary>
		/// Perform a check of the required access paths for the Review Type and its''s status
		/// before calling the InfoViewerApplet equivlent method.  Required if this is going to be
		/// opened up in edit mode.
		/// </summary>
		/// <param name="editId">String identifier of the component being editted.</param>
		/// <returns>Result detailing the success/error of the event.</returns>
		public override Result InfoEditButtonClicked(string editID)
		{
			// Editing needs the Update right under both the application-type/review-type path and
			// the status-code path for the application's current status. Otherwise the localized
			// "NoEditAccess" message is shown and the base edit handler is not called.
			Result oResult = Result.Success;
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			bool bAccess = true;
			//Application Type root
			string[] sUpdateReviewArray = new string[]{"CDR","Building","Application Types",
					oReview.BuildingApplication.ApplicationType.ApplicationType,m_REV,
					oReview.ReviewType.Code,"View Review",Registry.Names.m_Update};
			//Status Codes root
			string[] sUpdateReviewStatusArray = new string[]{"CDR","Building","Status Codes",
					m_REV, "View Review",Registry.Names.m_Update, Registry.Names.m_Status,
					oReview.BuildingApplication.BuildingApplicationStatus.Code};
			//check access for both equivilent paths
			bAccess = this.CurrentUser.HasAccess(sUpdateReviewArray) && 
				this.CurrentUser.HasAccess(sUpdateReviewStatusArray);

			// Only with both rights does the framework's edit handling run; the result of the
			// message box becomes the method's result otherwise.
			if (bAccess)
			{
				//Update clicked, open the building review applet in update mode.
				oResult = base.InfoEditButtonClicked(editID);
			}
			else
			{
                string sError = LoadLocalString("NoEditAccess");
                oResult = base.OpenMessageBox(sError);
			}

			return oResult;
		}
		
		/// <summary>
		/// This method is used to clean up session variables when the page is closed
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears every state key this applet writes, plus the per-instance session key, so a
			// later window for the same instance starts with fresh zoom, review-type, asset and
			// status-grid flags.
			base.CleanUpStateSettings ();
			this.ClearStateValue("ShowNextPrevButton");
			this.ClearStateValue("CurrentRevType");
			this.ClearStateValue("InOriginalInitialLoad");
			this.ClearStateValue("IsZoomView");
            this.ClearStateValue("IsCheckStatusGrid");
            VContext.Session.Remove(SessionPopupSource);
			this.ClearStateValue("HasAsset");
		}

		/// <summary>
		/// This method is overridden to hook up the application header tabpanes with the appropriate appets and controls.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;

			// While this flag is present, any InitialLoad(string) call skips SetAccessOnTabSwap.
			// It is cleared again before base.InitialLoad runs, so calls made from there are not
			// affected.
			this.SaveStateValue("InOriginalInitialLoad", true);		

			BldgReviewViewer oPage = this.VContext.Page as BldgReviewViewer;
			TabPane oReviewApplInfoTabPane = ( TabPane ) oPage.FindControl("tpReviewApplInfo");
			TabPage oTabPage;
			EditBox oAsset;

			// Each tab page whose Moniker names this applet receives this instance's id as its
			// AppletId and, depending on its Method, has its user control loaded. Other tab pages
			// are left as they are.
			foreach (Control oCtl in oReviewApplInfoTabPane.Controls)
			{
				oTabPage = oCtl as TabPage;
				if (oTabPage.Moniker == "Welririx.CDR.Building.BldgReviewViewerApplet")
				{
					oTabPage.AppletId = this.VContext.InstanceId;

					switch (oTabPage.Method)
					{
						case "Rule_swpSite":
							oResult = oTabPage.LoadContent(this.PagePath + "/BldgReviewSiteTab.ascx");
							            
							// The asset edit box is hidden right after the site tab content loads,
							// because it only exists once LoadContent has created it.
							if (!HasAsset)
							{
								oAsset = this.FindControl<EditBox>(GetDecoratedName("ebAsset"));
								if (oAsset != null)
								{
									oAsset.Visible = false;
								}
							}
							// The constraint check runs after LoadContent for the same reason: it
							// looks up the site controls by decorated name.
							oResult += this.InitialLoadCheckConstraints("BldgReviewSiteTab");
							break;
						case "Rule_swpProblems":
							oResult = oTabPage.LoadContent(this.PagePath + "/BldgReviewProblemsTab.ascx");
							break;
						case "Rule_swpLog":
							oResult = oTabPage.LoadContent(this.PagePath + "/BldgReviewRecResultsTabLog.ascx");
							break;
						default:
							//do nothing in the default case
							break;
					}
				}
			}
			// Applies tab and action-menu access from the loaded review and stores CurrentRevType
			// before the base load runs.
			oResult += this.SetAccessFromReviewType();
			this.ClearStateValue("InOriginalInitialLoad");
			oResult += base.InitialLoad();

            if (oResult.IsSuccess)
            {
                // InitView(int) sets this flag when the viewer was opened from a status grid. It
                // is consumed here: Next and Previous are hidden, then the flag is cleared so only
                // this one load is affected.
                if (this.GetStateValue("IsCheckStatusGrid") != null)
                {
                    if ((bool)this.GetStateValue("IsCheckStatusGrid"))
                    {
                        Button oNext = (Button)this.FindControl("btNext");
                        Button oPrev = (Button)this.FindControl("btPrevious");
                        if (oNext != null)
                        {
                            oNext.Visible = false;
                        }
                        if (oPrev != null)
                        {
                            oPrev.Visible = false;
                        }
                    }
                    this.ClearStateValue("IsCheckStatusGrid");
                }
            }
            return oResult;
		}

		/// <summary>
		/// This method is overridden to check for access when swapping tabs in a review(i.e. its type).
		/// </summary>
		protected override Result InitialLoad(String id)
		{
			Result oResult = Result.Success;
			oResult += base.InitialLoad(id);

			// Outside the original InitialLoad, a tab-level load also calls SetAccessOnTabSwap.
			if (this.GetStateValue("InOriginalInitialLoad") == null)
			{
				oResult += this.SetAccessOnTabSwap();
			}

			return oResult;
		}
		#endregion

		#region "Overriden Control Events"
		/**
		* This method is used to initialize the view
		*/
		public override Result InitView()
		{
			Result oResult = Result.Success;

			//Set zoom flag to false, so no commands are in memory.
			if (this.GetStateValue("IsZoomView") == null)
			{	
				// Only seeds the zoom flag when it is absent, so a value already saved by
				// InitView(params) survives. OnPlanRecordResults relies on the flag being present
				// when it casts it to bool.
				this.SaveStateValue("IsZoomView", false);
			}
			
			// The window opens at 900 by 636 only when SetDefaultValues has registered a template
			// setup; otherwise the method returns Success without opening anything.
			ITemplateSetup oTemplateSetup = ( ITemplateSetup ) this.CompList.GetByID(m_TMPL);

			if (oTemplateSetup != null)
			{
				oResult = base.OpenWindow(this.PageUrl, 900, 636);
			}

			return oResult;
		}

		/**
		 * This method is used to initialize the view
		 */
		public override Result InitView(object key)
		{
			// The key may arrive wrapped in an array; after unwrapping, Convert.ToInt32 accepts
			// boxed numbers or numeric strings such as "42".
			key = this.UnwrapArray(key);
			return this.InitView(System.Convert.ToInt32(key));
		}

		/**
		 * This method is used to initialize the view when the result code is supplied
		 */
		public Result InitView(int nAPBldgReviewKey)
		{
			Result oResult = Result.Success;

			//Not show the next/prev buttons when the were launched from plan tracking applet
			if (ParentDelegate != null && ParentDelegate.AppletID.Contains("Welririx.CDR.PlanTrackingApplet"))
			{
				// When the parent applet id contains the plan tracking applet's name,
				// next/previous buttons are turned off for this viewer.
				this.SaveStateValue ("ShowNextPrevButton", false);
			}
			
			// InitInfoViewer registers the key with the base viewer first. The review component is
			// then given that primary key and loaded, so every later access check reads this
			// review.
			base.InitInfoViewer(nAPBldgReviewKey, m_REV);

			Welririx.Core.Business.IComponent oComponent = 
				this.CompList.GetByID(m_REV);

			oComponent.PrimaryKey = nAPBldgReviewKey;
			oComponent.LoadByKey();

			// Passing an empty object array selects the params overload, whose zero-length branch
			// opens the viewer window.
			oResult = InitView(new object[0]);

			if (this.VContext.SourceID != null)
			{
				// A SourceID containing "grevStatus" marks a launch from the status grid;
				// InitialLoad reads this flag and hides Next and Previous.
				if (this.VContext.SourceID.Contains("grevStatus"))
				{
					this.SaveStateValue("IsCheckStatusGrid", true);
				}
			}

			return oResult;
		}

		/**
		 * This method is used to initialize the view using the component either in zoom or non zoom mode.
		 */
		public Result InitView(params object[] val)
		{
			Result oResult = Result.Success;

			// A null array is retried as an empty one. Zero entries or more than two open the
			// window without changing the loaded review. One or two entries are treated as a
			// review key plus an optional zoom flag.
			if (val != null)
			{
				//no params or >2 params, go back to non zoom
				if (val.Length == 0 || val.Length > 2)
				{
					//not zoom view, so clear session saved zoom flag to prepaere for non zoom view
					if (this.GetStateValue("IsZoomView") == null)
					{		
						this.SaveStateValue("IsZoomView", false);
					}
			
					ITemplateSetup oTemplateSetup = 
						( ITemplateSetup ) this.CompList.GetByID(m_TMPL);

					if (oTemplateSetup != null)
					{
						oResult = base.OpenWindow(this.PageUrl, 900, 636);
					}
				}
				else
				{
					int nBuildingReviewKey;
					// A string key such as "42" is parsed with Int32.Parse. Any other first entry
					// is unboxed as int, so a boxed long or a non-numeric string throws.
					if (val[0].GetType() == typeof(System.String))
					{
						nBuildingReviewKey = System.Int32.Parse((string) val[0]);
					}
					else
					{
						nBuildingReviewKey = (int) val[0];					
					}

					//set Zoom view session variable
					if (val.Length == 2)
					{
						// The second entry must be a boxed bool. InitView(42, true) stores
						// IsZoomView = true; InitView(42, false) stores false.
						if ((bool) val[1] == true)
						{
							this.SaveStateValue("IsZoomView", true);
						}
						else
						{
							this.SaveStateValue("IsZoomView", false);
						}
					}
					// Hands the int to the int overload, which loads the review and then re-enters
					// this method with an empty array to open the window.
					oResult = InitView(nBuildingReviewKey);
				}				
			}
			else
			{
				oResult = InitView(new object[0]);				
			}

			return oResult;
		}
		#endregion

		#region "Overriden InfoViewerApplet Events"
		/// <summary>
		/// Set the default values before initializing the Building Application.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			// Runs only when the base defaults succeed. It registers the review component under
			// m_REV and the building template setup under m_TMPL; every CompList lookup in this
			// class depends on those two ids.
			Result oResult = base.SetDefaultValues();

			if (oResult.IsSuccess)
			{
				//Create a Building Application component if necessary
				this.CompList.Add(COM.WELRIRIX_CDR_BUILDING_REVIEW, m_REV);
	
				//Building Template setup
				ITemplateSetup oTemplateSetup = (ITemplateSetup) 
					this.NewComponent("Welririx.CDR.TemplateSetup", 
					base.Context.CurrentUser);

				if (oTemplateSetup != null)
				{
					// The template setup's primary key is the building product family, so
					// LoadByKey reads the building template.
					oTemplateSetup.PrimaryKey = CDRProductFamily.CDRProductFamilyBuilding;
					oTemplateSetup.LoadByKey();
					this.CompList.Add(oTemplateSetup, m_TMPL);
				}						
			}
			return oResult;
		}

		/// <summary>
		/// OVerriden method which is called when the next record button is clicked
		/// </summary>
		/// <param name="val">key value which is passed as parameter</param>
		/// <returns></returns>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result oResult = Result.Success;

			//val will not a string tab id every time
			if (oResult.IsSuccess && (val is string == false))
			{
				// A non-string val is the key of the review to show; it is loaded here before the
				// base handler runs. A string val skips this reload.
				IReview oReview = ( IReview ) this.CompList.GetByID(m_REV);

				if (oReview != null)
				{

					oReview.ReviewKey = ( int ) val;
					oResult = oReview.LoadByKey();
					// Builds "ApplicationType/ReviewCode" from the newly loaded review, which
					// BaseAccessPath and later access checks read.
					this.CurrentRevType = oReview.ReviewType.ApplicationType.ApplicationType + "/" 
						+ oReview.ReviewType.Code;			
				}
			}


			if (oResult.IsSuccess)
			{
				// The base handler runs only after the review has loaded successfully.
				oResult = base.InfoNextButtonClicked(val, windowClosed);
			}

			//This must be called after next/previous is loaded because CurrentRevType 
			//is empty when InitialLoad is called through the nextButton path
			if (oResult.IsSuccess)
			{
				oResult += this.SetAccessFromReviewType();
			}

			if (oResult.IsSuccess)
			{
				// This assignment replaces the accumulated result with the constraint check's
				// result.
				oResult = this.InfoNextPrevCheckConstraints();
			}

			if (oResult.IsSuccess)
			{
				//After a review is loaded, refresh all children of this form that
				//need the reviewkey set to zero or the new review key.
				//AssignedPlanCopyApplet is one child applet that needs this done.
				VisualDelegate oAssignedPlanCopyApplet = (VisualDelegate) 
					this.FindChild(COM.WELRIRIX_CDR_ASSIGNEDPLANCOPYAPPLET);

				if (oAssignedPlanCopyApplet != null)
				{
					// The plan copy child applet is told the new review key through its
					// ResetReview event so it does not keep showing the previous review's data.
					oResult += this.CallChildApplet(
						oAssignedPlanCopyApplet, "ResetReview", this.ReviewKey);
				}

			}

			if (oResult.IsSuccess)
			{
				// The attachment access result is not folded into oResult, so a failure there does
				// not stop the detail-area access updates that follow.
				this.SetAccessOnAttachmentArea();
			}

			if (oResult.IsSuccess)
			{
				oResult = this.SetAccessOnApplicationDetailArea();
			}

			if (oResult.IsSuccess)
			{
				oResult = this.SetAccessOnReviewDetailArea();
			}


			return oResult;
		}

		/// <summary>
		/// OVerriden method  which is called when the previous record button is clicked
		/// </summary>
		/// <param name="val">key value which is passed as parameter</param>
		/// <returns></returns>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result oResult = Result.Success;

			//val will not a string tab id every time
			if (oResult.IsSuccess && (val is string == false))
			{
				// Same sequence as InfoNextButtonClicked: load the review, run the base handler,
				// then reapply access, constraints, the child reset and area access. Keep the two
				// methods in step when changing either.
				IReview oReview = ( IReview ) this.CompList.GetByID(m_REV);

				if (oReview != null)
				{

					oReview.ReviewKey = ( int ) val;
					oResult = oReview.LoadByKey();
					this.CurrentRevType = oReview.ReviewType.ApplicationType.ApplicationType + "/" 
						+ oReview.ReviewType.Code;			
				}
			}


			if (oResult.IsSuccess)
			{
				// Runs only after the review has loaded successfully.
				oResult = base.InfoPreviousButtonClicked(val, windowClosed);
			}


			//This must be called after next/previous is loaded because CurrentRevType 
			//is empty when InitialLoad is called through the nextButton path
			if (oResult.IsSuccess)
			{
				// Called after the base handler so the access checks see the review that was just
				// loaded.
				oResult += this.SetAccessFromReviewType();
			}

			if (oResult.IsSuccess)
			{
				oResult = this.InfoNextPrevCheckConstraints();
			}

			if (oResult.IsSuccess)
			{
				//After a review is loaded, refresh all children of this form that
				//need the reviewkey set to zero or the new review key.
				//AssignedPlanCopyApplet is one child applet that needs this done.
				VisualDelegate oAssignedPlanCopyApplet = (VisualDelegate) 
					this.FindChild(COM.WELRIRIX_CDR_ASSIGNEDPLANCOPYAPPLET);

				if (oAssignedPlanCopyApplet != null)
				{
					oResult += this.CallChildApplet(
						oAssignedPlanCopyApplet, "ResetReview", this.ReviewKey);
				}
			}


			if (oResult.IsSuccess)
			{
				this.SetAccessOnAttachmentArea();
			}

			if (oResult.IsSuccess)
			{
				oResult = this.SetAccessOnApplicationDetailArea();
			}

			if (oResult.IsSuccess)
			{
				oResult = this.SetAccessOnReviewDetailArea();
			}


			return oResult;			
		}        
		#endregion

		#region "Custom Control Events"

		/// <summary>
		/// This method is called automatically by the framework when the save button gets clicked.
		/// </summary>
		/// <returns>Returns a Result value indicating success or failure.</returns>
		public  Result UpdateRule()
		{
			Result oResult = Result.Success;

			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			if(oReview != null)
			{
				// With no review component, nothing is updated but the success command is still
				// queued, because oResult stays Success.
				oResult += oReview.Update();
			}

			if (oResult.IsSuccess)
			{
				// CmdUpdateRecordSuccess is queued for the page only after a successful update.
				this.Page.AddCommand(new CmdUpdateRecordSuccess());
			}

			return oResult;
		}

		/// <summary>
		/// Converts a key to int. A string goes through Int32.Parse; any other value is unboxed as
		/// int. A boxed type other than int therefore throws InvalidCastException, and a null key
		/// throws when GetType is called.
		/// </summary>
		static int ParseKey(object key)
		{
			//Exception could be thrown if the key is
			//string and the format is incorrect.
			int ret;
		
			if (key.GetType() == typeof(System.String))
			{
				ret = System.Int32.Parse((string) key);
			}
			else if (key.GetType() == typeof(System.Int32))
			{
				ret = (int) key;
			}
			else
			{
				ret = (int) key;					
			}

			return ret;
		}

		public Result OnParcelInfoViewer()
		{
			Result oResult = Result.Success;
			IReview oReview = (IReview)CompList.GetByID(m_REV);
			if ( oReview == null )
			{
				return oResult;
			}
			else
			{
				if (!oReview.IsLoaded)
					oReview.LoadByKey();
				// Keys of 0 or 1 are treated as "no parcel", so the viewer opens only for keys of
				// 2 or more.
				object oKey = oReview.BuildingApplication.Parcel.ParcelKey;
				if ( ParseKey(oKey) > 1 )
				{
					// The SourceID is stored under this instance's session key before the child
					// viewer opens.
					this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
					oResult = this.CallChildApplet(COM.WELRIRIX_PROPERTY_PARCELVIEWER,
						null, oKey);
				}
			}
			return oResult;
		}

		public Welririx.Core.Result OnPropertyInfoViewer()
		{
			Result oResult = Result.Success;
			IReview oReview = (IReview)CompList.GetByID(m_REV);
			if ( oReview == null )
			{
				return oResult;
			}
			else
			{
				if (!oReview.IsLoaded)
					oReview.LoadByKey();
				// Same rule as the parcel viewer: a property key of 1 or less opens nothing.
				object oKey = oReview.BuildingApplication.Property.PropertyKey;
				if ( ParseKey(oKey) > 1 )
				{
					this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
					oResult = this.CallChildApplet(COM.WELRIRIX_PROPERTY_PROPERTYVIEWER,
						null, oKey);
				}
			}
			return oResult;
		}


		public Result OnAddressInfoViewer()
		{
			Result oResult = Result.Success;

			IReview oReview = (IReview)this.CompList.GetByID(m_REV);
			
			if (oReview == null)
			{
				return oResult;
			}
			else
			{
				if (!oReview.IsLoaded)
					oReview.LoadByKey();
				int nAddrKey = oReview.BuildingApplication.Address.AddressKey;
				if (nAddrKey > 1)
				{
					this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
					// The address viewer gets an extra true argument after the key, unlike the
					// parcel and property viewers.
					oResult = this.CallChildApplet(COM.WELRIRIX_PROPERTY_ADDRESSVIEWERAPPLET,
						null, nAddrKey, true);
				}
			}

			return oResult;

		}

		public Result OnPlanRecordResults()
		{
			//This method will be called when the Plan Record Results menu item
            //gets clicked
			Result oResult = Result.Success;
			IReview oReview = (IReview)this.CompList.GetByID(m_REV);
			// A review key of 1 or less means no loaded review, and nothing opens.
			if (oReview != null && oReview.ReviewKey > 1)
			{
				// In zoom view the record-result applet gets an extra true argument.
				// ReloadInfoViewer is passed as the callback in both cases, and the
				// CallChildApplet results are not added to oResult.
				bool isZoomView = (bool) this.GetStateValue("IsZoomView");
				if (isZoomView)
				{
                    this.CallChildApplet(COM.WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTAPPLET,
                        new EventDelegate(this.ReloadInfoViewer), oReview.ReviewKey, 
						true);
				}
				else
				{
                    this.CallChildApplet(COM.WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTAPPLET,
                        new EventDelegate(this.ReloadInfoViewer), oReview.ReviewKey);
				}
			}
			return oResult;
			
		}

        /// <summary>
        /// Event delegate that the Review, Application Detail, and Review Detail can all pass
        /// back to this method for force a reload of the components on the parent
        ///  BldgReviewViewer Applet.
        /// </summary>
        /// <param name="val">the values passed back from child applets.
        ///  If 0 or empty, then no action will be taken.
        /// </param>
        /// <returns></returns>
        public Result ReloadInfoViewer(params object[] val)
        {
            Result oResult = Result.Success;
            IReview oReview = (IReview)this.CompList.GetByID(m_REV);
            IReview oNewReview = (IReview)this.NewComponent(COM.WELRIRIX_CDR_BUILDING_REVIEW);

            // The reload runs only when the review is loaded with a key of 2 or more and a fresh
            // review component could be created.
            if (oReview != null && oNewReview != null && oReview.ReviewKey > 1)
            {
                // Each collection reloads only if the previous one succeeded, so the first failure
                // leaves the later ones (review details, attachments, problems, log) unreloaded.
                oResult = oReview.BuildingApplication.ApplicationDetails.Load();
                if (oResult.IsSuccess)
                    oResult += oReview.ReviewDetails.Load();
                if (oResult.IsSuccess)
                    oResult += oReview.ReviewAttachments.Load();
                if (oResult.IsSuccess)
                    oResult += oReview.ReviewProblems.Load();
                if (oResult.IsSuccess)
                    oResult += oReview.Log.Load();

                // A second review component is loaded by the same key. Its 13 scalar values are
                // then copied onto the existing component, which stays the same object in the
                // component list while its values change.
                oNewReview.ReviewKey = oReview.ReviewKey;
                Result oNewReviewResult = oNewReview.LoadByKey();
                // A failed reload of this fresh copy leaves the old values in place and does not
                // affect oResult.
                if (oNewReviewResult.IsSuccess)
                {
                    oReview.ResultDateTime = oNewReview.ResultDateTime;
                    oReview.ResultBy = oNewReview.ResultBy;
                    oReview.StartDateTime = oNewReview.StartDateTime;
                    oReview.CompletedDateTime = oNewReview.CompletedDateTime;
                    oReview.ActualTime = oNewReview.ActualTime;
                    oReview.ReviewResult = oNewReview.ReviewResult;
                    oReview.Comments = oNewReview.Comments;
                    oReview.AssignedTo = oNewReview.AssignedTo;
                    oReview.Department = oNewReview.Department;
                    oReview.IsAssigned = oNewReview.IsAssigned;
                    oReview.IssuedDateTime = oNewReview.IssuedDateTime;
                    oReview.DueDate = oNewReview.DueDate;
                    oReview.LastModifiedDateTime = oNewReview.LastModifiedDateTime;
                }

            }

            //Refresh grids.
            if (oResult.IsSuccess)
            {
                // Grid states are refreshed, then each child problems grid is told to reload; the
                // problems-grid result is not checked.
                base.UpdateGridStates();
                this.RefreshReviewCodeViolationsGrid();
            }
            
            //After a review is loaded, refresh the child AssignedPlanCopyApplet.
            if (oResult.IsSuccess)
            {
                //After a review is loaded, refresh all children of this form that
                //need the reviewkey set to zero or the new review key.
                //AssignedPlanCopyApplet is one child applet that needs this done.
                VisualDelegate oAssignedPlanCopyApplet = (VisualDelegate)
                    this.FindChild(COM.WELRIRIX_CDR_ASSIGNEDPLANCOPYAPPLET);

                if (oAssignedPlanCopyApplet != null)
                {
                    oResult += this.CallChildApplet(
                        oAssignedPlanCopyApplet, "ResetReview", this.ReviewKey);
                }

            }
            // Passes the child's return values on; when the first value is true, the application's
            // reviews and the history grid are reloaded.
            oResult += OnRecordResultCallback(val);
            return oResult;
        }

        /// <summary>
        /// Reloads the grid contained on the BldgReviewProblemGridApplet
        /// </summary>
        /// <returns></returns>
        private Result RefreshReviewCodeViolationsGrid()
        {
            Result oResult = Result.Success;
            // Every child applet whose moniker is the problem grid applet receives a
            // "ReloadProblemsGrid" event through a new VisualContext that carries this page and
            // the child's id.
            foreach (VisualDelegate child in this.ChildDelegates)
            {
                if (child.Moniker.Equals("Welririx.CDR.Building.BldgReviewProblemGridApplet"))
                {
                    oResult += VisualApplet.CallEventProc(
                        new VisualContext(this.VContext.InstanceId, this.VContext.Page, null,
                            child.AppletID, child.Moniker, null, null),
                        "ReloadProblemsGrid", null, true);
                }
            }
            return oResult;
        }

		public Result OnApplicationViewer()
		{
			Result oResult = Result.Success;
			IReview oReview = (IReview)this.CompList.GetByID(m_REV);
			// The application viewer opens only for an application key of 2 or more.
			if (oReview != null && oReview.BuildingApplication.BuildingApplicationKey > 1)
			{
				oResult = this.CallChildApplet(COM.WELRIRIX_CDR_BUILDING_APPLICATIONVIEWERAPPLET, null, 
					oReview.BuildingApplication.BuildingApplicationKey);
			}
			return oResult;
		}

		public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result oResult = Result.Success;
			// keys[0] must be the tab id as a string; an empty array throws. The page path plus
			// the control name gives the user control to load into the tab.
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewApplicationDetails.ascx");

			if (oResult.IsSuccess)
			{
				// Grid access is applied after FillTab, once the grid control has been created.
				oResult = this.SetAccessOnApplicationDetailArea();
			}
			return oResult;
		}

		public Result Rule_swpPermission(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewNoAccessTab.ascx");
			return oResult;
		}

		public Result Rule_swpReviewDetails(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewReviewDetails.ascx");

			if (oResult.IsSuccess)
			{
				oResult = this.SetAccessOnReviewDetailArea();
			}
			return oResult;
		}

		public Result Rule_swHistory(params object[] keys)
		{
			Result oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewHistory.ascx");

			// The Record Results link shows only when both the application-type/review-type path
			// and the status path grant "View History/Record Results".
			IReview oReview = this.CompList.GetById<IReview>(m_REV);

			string sRevType = oReview.ReviewType.Code;
			string sAppType = oReview.BuildingApplication.ApplicationType.ApplicationType;

			bool bAccess = this.CurrentUser.HasAccess(
				            new string[]{"CDR","Building","Application Types",
					            sAppType,m_REV,sRevType,"View Review","View History","Record Results"}) &&
						   this.CurrentUser.HasAccess(
				            new string[]{"CDR","Building","Status Codes",
					            m_REV,"View Review","View History","Record Results","Status",
					            oReview.BuildingApplication.BuildingApplicationStatus.Code});

			this.SetControlAttribute("recordResultsLink",
				"Visible", bAccess);

			return oResult;
		}

		public Result Rule_swpReview(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewTab.ascx");
			return oResult;
		}

		public Result Rule_swpInfo(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewInfoTab.ascx");

			// The info tab's field constraints are applied after its controls are loaded.
			oResult += this.InitialLoadCheckConstraints("BldgReviewInfoTab");
			return oResult;
		}

		public Result Rule_swpResults(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewResultsTab.ascx");
			return oResult;
		}

		public Result Rule_swpPlanTracking(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewPlanTrackingTab.ascx");
			return oResult;
		}

		public Result Rule_swpAttachments(params object[] keys)
		{
			Result oResult = Result.Success;
			oResult = this.FillTab(this.VContext.SourceID, ( String ) keys[0], 
				this.PagePath + "/BldgReviewAttachmentsTab.ascx");

			if (oResult.IsSuccess)
			{
				// As with the detail tabs, attachment rights are applied only after the tab's
				// control exists.
				this.SetAccessOnAttachmentArea();
			}
			return oResult;
		}
		#endregion

		#region "State Related Events"

		/// <summary>
		/// Finds the GridState contained in VContext.ControlValues that has a key containing
		/// the sGridID.  This is used to find gridstates with prefixes before the identifier
		/// which is more useful than the GetControlValueContaining method which requires a
		/// contains match somewhere within the key string which for a gridstate key
		/// is always the identifier followed by the postfix _GridState
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			// Matches a key that equals the id or contains "_" plus the id. For id "grdDetails",
			// the keys "grdDetails" and "tp1_grdDetails_GridState" both match. The value must also
			// be of the exact GridState type; the first match the enumerator yields is returned,
			// and null if there is none.
			string sNameWithPrefixSeperator = "_" + sGridID;
			IDictionaryEnumerator oEnumerator = VContext.ControlValues.GetEnumerator();
			while (oEnumerator.MoveNext())
			{
				if (oEnumerator.Key.ToString() == sGridID ||
					oEnumerator.Key.ToString().IndexOf(sNameWithPrefixSeperator) != -1)
				{
					if (oEnumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)oEnumerator.Value;
					}
				}
			}
			return null;
		}

		public Result UpdateDetailsGrid(params object[] val)
		{
			Result oResult = Result.Success;

			// Callback from the edit-detail applet: forces a refresh of the application details
			// grid when its state is found.
			GridState oGridState = FindGridState(GridApplicationDetails.GridID);
			if (oGridState != null)
			{
				oGridState.Refresh(true);
			}
			return oResult;
		}

		/// <summary>
		/// This method is called when the users clicks the Add button on the application detail area.
		/// It requeries the access allowed the user and passes that list to the detail popup applet.
		/// It also call the event callback method associated with the popup applet.
		/// </summary>
		public Result OnAddApplicationDetail()
		{
			Result oResult = Result.Success;
			// The review application's type key is passed to the popup along with true. The close
			// callback OnApplicationDetailPopupClosed adds the chosen detail.
			IBuildingApplication oApplication = ((IReview)this.CompList.GetByID(m_REV)).BuildingApplication;
			if ( oApplication != null )
			{
				this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
				oResult = CallChildApplet(COM.WELRIRIX_CDR_BUILDING_BLDGAPPLICATIONDETAILSPOPUPAPPLET,
					new EventDelegate(OnApplicationDetailPopupClosed), 
					oApplication.ApplicationType.ApplicationTypeKey, true);
			}
			return oResult;
		}

		/// <summary>
		/// This method is called when the users clicks the Add button on the review detail area.
		/// It requeries the access allowed the user and passes that list to the detail popup applet.
		/// It also call the event callback method associated with the popup applet.
		/// </summary>
		public Result OnAddReviewDetail()
		{
			Result oResult = Result.Success;
			IReview oReview = (IReview)this.CompList.GetByID(m_REV);
			if ( oReview != null )
			{
				this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
				// The whole review object is passed to the popup rather than a key.
				oResult = CallChildApplet(COM.WELRIRIX_CDR_BUILDING_BLDGREVIEWDETAILSPOPUPAPPLET,
					new EventDelegate(OnReviewDetailPopupClosed), oReview, true);
			}
			return oResult;
		}

		/// <summary>
		/// This method is called when the application detail popup is closed.
		/// It checks to see if the new detail item is unique and not already a part of the
		/// ApplicationDetails collection.  If it is unique, it adds it to the collection and
		/// refreshes the grid, else it does nothing.
		/// </summary>
		/// <param name="val">Return parameters from the Popup Applet.
		/// Created is true if they clicked the OK button and false otherwise.  The next 2
		/// entries are the marker and ID of the new code, respectively.
		/// </param>
		public Result OnApplicationDetailPopupClosed(params object[] val)
		{
			Result oResult = Result.Success;
			GridState oGridState = FindGridState( GridApplicationDetails.GridID );
			// The popup returns its new type id as the third entry. For example, {true, "marker",
			// "17"} yields type key 17. Fewer than three entries, or an empty third entry, leaves
			// everything unchanged.
			if ( oGridState != null && val.Length > 2 
				&& val[2].ToString().Length > 0 )
			{
				bool bExists = false;
				int nAppDetailTypeKey = int.Parse(val[2].ToString());

				IBuildingApplication oBldgApplication = ((IReview)this.CompList.GetByID(m_REV)).BuildingApplication;

				// bExists becomes true when the application already has a detail of this type. The
				// add below runs only when no such detail exists, which keeps one detail per type.
				foreach (IApplicationDetail oApplicationDetail in oBldgApplication.ApplicationDetails)
				{
					if (oApplicationDetail.ApplicationDetailType.ApplicationDetailTypeKey == nAppDetailTypeKey)
					{
						bExists = true;
						break;
					}
				}

				if (!bExists)
				{
					// The same action name must be used for begin, commit and rollback.
					string sAction = "AddApplicationDetails";
					IApplicationDetail oApplicationDetail = (IApplicationDetail) 
						this.NewComponent(ApplicationDetailMoniker);
					oApplicationDetail.ApplicationDetailType.ApplicationDetailTypeKey = nAppDetailTypeKey;
					oApplicationDetail.BuildingApplication.BuildingApplicationKey = oBldgApplication.BuildingApplicationKey;

					oResult = oApplicationDetail.BeginTransaction(sAction);
					// The insert's result decides between commit and rollback. On success the
					// detail is also added to the in-memory collection and the grid refreshed, so
					// the new row appears without reloading the application.
					oResult = oApplicationDetail.Add();
					
					if (oResult.IsSuccess)
					{
						oApplicationDetail.CommitTransaction(sAction);
						oBldgApplication.ApplicationDetails.Add(oApplicationDetail);
						oGridState.Refresh( true );
					}
					else
					{
						oApplicationDetail.RollBackTransaction(sAction);
					}
				}
			}
			return oResult;
		}

        /// <summary>
        /// This methd is called when the users clicks the Add button on the review detail area.
        ///  It starts the Review DetailPopupApplet which produces a form with icons containing the
        ///  review detail types that the user has access to.
        /// </summary>
        public Result OnReviewDetailPopup()
        {
            Result oResult = Result.Success;
            oResult = CallChildApplet(ReviewDetailsPopupAppletMoniker,
                    new EventDelegate(OnReviewDetailPopupClosed), (object[])null);
            return oResult;
        }


		/// <summary>
		/// This method is called when the review detail popup is closed.
		/// It checks to see if the new detail item is unique and not already a part of the
		/// ReviewDetails collection.  If it is unique, it adds it to the collection and
		/// refreshes the grid, else it does nothing.
		/// </summary>
		/// <param name="val">Return parameters from the Popup Applet.
		/// Created is true if they clicked the OK button and false otherwise.  The next 2
		/// entries are the marker and ID of the new code, respectively.
		/// </param>
		public Result OnReviewDetailPopupClosed(params object[] val)
		{
			Result oResult = Result.Success;
			GridState oGridState = FindGridState( GridReviewDetails.GridID );
			if ( oGridState != null && val.Length > 2 
				&& val[2].ToString().Length > 0 )
			{
				IReview oReview = (IReview)this.CompList.GetByID(m_REV);

				bool bExists = false;
				// The review detail type key comes from the third popup entry; for example, "23"
				// becomes 23.
				int nRevDetailTypeKey = int.Parse(val[2].ToString());
				if (nRevDetailTypeKey > 1)
				{
					foreach (IReviewDetail oReviewDetail in oReview.ReviewDetails)
					{
						if (oReviewDetail.ReviewDetailType.ReviewDetailTypeKey == nRevDetailTypeKey)
						{
							bExists = true;
							break;
						}
					}
				}

				if (!bExists)
				{
					IReviewDetail oReviewDetail = (IReviewDetail)this.NewComponent(ReviewDetailMoniker);
					oReviewDetail.ReviewDetailType.ReviewDetailTypeKey = nRevDetailTypeKey;
					oReviewDetail.Review.ReviewKey = oReview.ReviewKey;
					// Transaction handling as for application details, but without an action name.
					// On success the detail joins the review's collection and the grid refreshes.
					oResult = oReviewDetail.BeginTransaction();
					oResult = oReviewDetail.Add();
					if (oResult.IsSuccess)
					{
						oReviewDetail.CommitTransaction();
						oReview.ReviewDetails.Add(oReviewDetail);
						oGridState.Refresh( true );
					}
					else
					{
						oReviewDetail.RollBackTransaction();
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// This method is called when the edit button on the review detail area gets pressed.  
		/// It opens up a multi instance twise page applet that contains both grids and 
		/// allows the user to interchange detail items and save them to the database.
		/// </summary>
		public Result OnEditDetail()
		{
			Result oResult = Result.Success;
			IBuildingApplication oApplication = ((IReview)this.CompList.GetByID(m_REV)).BuildingApplication;
			if ( oApplication != null )
			{
				// Opens the two-grid detail applet with UpdateDetailsGrid as its callback; the
				// call's result is not used.
				CallChildApplet(COM.WELRIRIX_CDR_BUILDING_BLDGAPPLICATIONDETAILAPPLET,
					new EventDelegate(UpdateDetailsGrid), oApplication);
			}
			return oResult;
		}

		protected override Result DeleteGridRows(GridState gs)
		{
			Result oResult = Result.Success;
			ArrayList aPermittedKeys = new ArrayList();
			// The grid is matched by substring, so decorated ids count. Grids that are neither
			// detail grid use the base delete unchanged. In a detail grid only the keys that pass
			// the check are deleted, once, after the loop.
			if (gs.ID.IndexOf( GridApplicationDetails.GridID ) != -1)
			{
				// Each key marked for deletion is loaded so its detail type's access item can be
				// checked. Keys that fail to load produce no message and are left out of the
				// permitted list.
				foreach (int nDetailKey in gs.DeletedKeys)
				{
					IApplicationDetail oApplicationDetail = (IApplicationDetail) 
						this.NewComponent(ApplicationDetailMoniker);
					oApplicationDetail.ApplicationDetailKey = nDetailKey;
					oResult = oApplicationDetail.LoadByKey();
					if (oResult.IsSuccess)
					{
						int nDetailItemAccessID = oApplicationDetail.ApplicationDetailType.AccessItem.AccessId;
						// Access ids 0 and 1 are treated as "no access item", and the delete is
						// refused with a validation message.
						if (nDetailItemAccessID != 0 && nDetailItemAccessID != 1)
						{
							string sDetailItemAccessPath = "";
							Result oGetAccPathResult = CurrentUser.GetAccPath(nDetailItemAccessID, ref sDetailItemAccessPath);
							if (oGetAccPathResult.IsSuccess)
							{
								//Remove the last path element before verifying the delete/Status Access
								//e.g. remove /PT-1
								int indx = sDetailItemAccessPath.LastIndexOf("/");
								// Drops the last path element. A path ending in "/PT-1" loses that
								// segment, and "/Delete" is then appended to what remains.
								sDetailItemAccessPath = sDetailItemAccessPath.Remove(indx, 
									sDetailItemAccessPath.Length - indx);

								// The delete is permitted only when both the item's Delete right
								// and the status-code delete right for the application's current
								// status are held.
								if (CurrentUser.HaveAccRight(
									sDetailItemAccessPath+"/Delete",
									"CDR/Building/Status Codes/Application Detail/Delete/Status/" + 
									oApplicationDetail.BuildingApplication.BuildingApplicationStatus.Code))
								{
									aPermittedKeys.Add(nDetailKey);
								}
								else
								{
									base.SetValidationMessage(gs.ID, "User does not have access to delete " +
										oApplicationDetail.ApplicationDetailType.Description + 
										" application details.");
								}
							}
							else
							{
								base.OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							base.SetValidationMessage(gs.ID, "User does not have access to delete " +
								oApplicationDetail.ApplicationDetailType.Description + 
								" application details.");
						}
					}
				}
				// The grid's delete list is replaced with only the permitted keys before the base
				// delete runs, so refused rows stay in the grid after the refresh.
				gs.DeletedKeys.Clear();
				gs.DeletedKeys.AddRange(aPermittedKeys);
				oResult += base.DeleteGridRows(gs);
				gs.Refresh(true);
			}
			else if (gs.ID.IndexOf( GridReviewDetails.GridID ) != -1)
			{
				// Same filtering as the application detail branch, using review detail components
				// and the review-detail status path.
				foreach (int nDetailKey in gs.DeletedKeys)
				{
					IReviewDetail oReviewDetail = (IReviewDetail) 
						this.NewComponent(ReviewDetailMoniker);
					oReviewDetail.ReviewDetailKey = nDetailKey;
					oResult = oReviewDetail.LoadByKey();
					if (oResult.IsSuccess)
					{
						int nDetailItemAccessID = oReviewDetail.ReviewDetailType.AccessItem.AccessId;
						if (nDetailItemAccessID != 0 && nDetailItemAccessID != 1)
						{
							string sDetailItemAccessPath = "";
							Result oGetAccPathResult = CurrentUser.GetAccPath(nDetailItemAccessID, ref sDetailItemAccessPath);
							if (oGetAccPathResult.IsSuccess)
							{
								//Remove the last path element before verifying the delete/Status Access
								//e.g. remove /PT-1
								int indx = sDetailItemAccessPath.LastIndexOf("/");
								sDetailItemAccessPath = sDetailItemAccessPath.Remove(indx, 
									sDetailItemAccessPath.Length - indx);

								if (CurrentUser.HaveAccRight(
									sDetailItemAccessPath+"/Delete",
									"CDR/Building/Status Codes/Review/Review Detail/Delete/Status/" + 
									oReviewDetail.Review.BuildingApplication.BuildingApplicationStatus.Code))
								{
									aPermittedKeys.Add(nDetailKey);
								}
								else
								{
									base.SetValidationMessage(gs.ID, "User does not have access to delete " +
										oReviewDetail.ReviewDetailType.Description + " review details.");
								}
							}
							else
							{
								base.OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							base.SetValidationMessage(gs.ID, "User does not have access to delete " +
								oReviewDetail.ReviewDetailType.Description + " review details.");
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
				// Grids other than the two detail grids use the base delete unchanged.
				oResult = base.DeleteGridRows(gs);
			}
			return oResult;
		}

		#endregion

		#region "Other Privates"

		/// <summary>
		/// This method is used to set access on the attachments area.
		/// </summary>
		private Result SetAccessOnAttachmentArea()
		{
			Result oResult = Result.Success;

			string sAppType = "";
			string sRevType = "";
			string sStatus = "";
			
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			if (oReview != null)
			{
				//check the application type and review type
				sAppType = oReview.BuildingApplication.ApplicationType.ApplicationType;
				sRevType = oReview.ReviewType.Code;
				sStatus = oReview.BuildingApplication.BuildingApplicationStatus.Code;
			}

			// Access is set only when application type, review type and status are all non-blank.
			// With no review component all three stay empty and nothing changes.
			if( !( sAppType.Trim().Length == 0 || sRevType.Trim().Length == 0 || sStatus.Trim().Length == 0) )
			{
				bool bViewAttachment = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Attachments","View Attachments"});

				// The non-short-circuit & means the status-path check runs even when the type-path
				// check already failed; the combined value is true only when both grant.
				bViewAttachment = bViewAttachment & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Attachments",
									"View", "Status", sStatus});

				bool bDeleteAttachment = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Attachments","Delete"});

				bDeleteAttachment = bDeleteAttachment & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Attachments","Delete",
									"Status", sStatus});

				bool bAddAttachment = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Attachments","Add"});

				bAddAttachment = bAddAttachment & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Attachments","Add",
									"Status", sStatus});


				AttachmentsCtl ctlAttachmentCtl = (AttachmentsCtl) 
							this.FindControl(GetDecoratedName("AttachmentsCtl1"));
				if (ctlAttachmentCtl != null)
				{
					// On a server-side control, 0 allows an action and -1 denies it.
					ctlAttachmentCtl.ViewAccessId = (bViewAttachment ? 0 : -1);
					ctlAttachmentCtl.DeleteAccessId = (bDeleteAttachment ? 0 : -1);
					ctlAttachmentCtl.AddAccessId = (bAddAttachment ? 0 : -1);
				}
				else
				{
					// When the control is not found on the server, the same three rights are sent
					// as client commands (CanView, CanDelete, CanAdd), followed by a
					// RefreshButtonAccess call so the control redraws its buttons.
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),
						"CanView", bViewAttachment));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),
						"CanDelete", bDeleteAttachment));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),
						"CanAdd", bAddAttachment));
					oResult += this.Page.AddCommand(new CmdInvokeMethod(
						GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
				}
			}
			return oResult;
		}

		/// <summary>
		/// This method is used to set access on the application detail area.
		/// </summary>
		private Result SetAccessOnApplicationDetailArea()
		{
			Result oResult = Result.Success;

			string sAppType = "";
			string sRevType = "";
			string sStatus = "";
			
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			if (oReview != null)
			{
				//check the application type and review type
				sAppType = oReview.BuildingApplication.ApplicationType.ApplicationType;
				sRevType = oReview.ReviewType.Code;
				sStatus = oReview.BuildingApplication.BuildingApplicationStatus.Code;
			}
				
			//Proceed only if the fields are not empty
			if( !( sAppType.Trim().Length == 0 || sRevType.Trim().Length == 0 || sStatus.Trim().Length == 0) )
			{
				// View, Delete and Add are each checked under the application-type/review-type
				// path and then under the status path; each right needs both.
				bool bViewApplicationDetail = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Application Details","View Application Details"});

				bViewApplicationDetail = bViewApplicationDetail  & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Application Details",
									"View", "Status", sStatus});

				bool bDeleteApplicationDetail = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Application Details",
									"Delete"});

				bDeleteApplicationDetail = bDeleteApplicationDetail & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Application Details","Delete",
									"Status", sStatus});

				bool bAddApplicationDetail = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Application Details",
									"Add"});

				bAddApplicationDetail = bAddApplicationDetail  & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Application Details","Add",
									"Status", sStatus});

				string sAppDetId = GridApplicationDetails.GridID;
				Grid oAppDetGrid = (Grid) 
							this.FindControl(GetDecoratedName(sAppDetId));
				if (oAppDetGrid != null)	// web based
				{
					oAppDetGrid.ViewAccessID = (bViewApplicationDetail ? 0 : -1);
					oAppDetGrid.DeleteAccessID = (bDeleteApplicationDetail ? 0 : -1);
					oAppDetGrid.AddAccessID = (bAddApplicationDetail ? 0 : -1);
				}
				else // windows based
				{
					// Here the grid state carries CanDelete and CanAdd, and the view right shows
					// or hides the grid's "_Outer" wrapper control.
					GridState oGrid = base.GetControlValueContaining<GridState>(GetDecoratedName(sAppDetId));
					if (oGrid != null)
					{
						// pre-set values
						oGrid.CanDelete = bDeleteApplicationDetail;
						oGrid.CanAdd = bAddApplicationDetail;
							oResult += this.ShowControl( GetDecoratedName(sAppDetId) + "_Outer", 
								bViewApplicationDetail );
					}
				}
				
			}
			return oResult;
		}

		/// <summary>
		/// This method is used to set access on the review detail area.
		/// </summary>
		private Result SetAccessOnReviewDetailArea()
		{
			Result oResult = Result.Success;

			string sAppType = "";
			string sRevType = "";
			string sStatus = "";
			
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			if (oReview != null)
			{
				//check the application type and review type
				sAppType = oReview.BuildingApplication.ApplicationType.ApplicationType;
				sRevType = oReview.ReviewType.Code;
				sStatus = oReview.BuildingApplication.BuildingApplicationStatus.Code;
			}
				
			//Proceed only if the fields are not empty
			if( !( sAppType.Trim().Length == 0 || sRevType.Trim().Length == 0 || sStatus.Trim().Length == 0) )
			{
                // Same pattern as the application detail area, checked against the "View Review
                // Details" paths and applied to the review detail grid.
                bool bViewReviewDetail = this.CurrentUser.HasAccess(
                    new string[] { "CDR", "Building", "Application Types",
                                    sAppType,m_REV,sRevType,"View Review","View Review Details","View Review Details" });


                bViewReviewDetail = bViewReviewDetail & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Review Details",
									"View", "Status", sStatus});

				bool bDeleteReviewDetail = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Review Details",
									"Delete"});

				bDeleteReviewDetail = bDeleteReviewDetail & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Review Details","Delete",
									"Status", sStatus});

				bool bAddReviewDetail = this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Application Types",
									sAppType,m_REV,sRevType,"View Review","View Review Details",
									"Add"});

				bAddReviewDetail = bAddReviewDetail & this.CurrentUser.HasAccess(
					new string[]{"CDR","Building","Status Codes",
									m_REV,"View Review","View Review Details","Add",
									"Status", sStatus});
				
				string sRevDetailId = GridReviewDetails.GridID;
				Grid oRevDetGrid = (Grid) 
							this.FindControl(GetDecoratedName(sRevDetailId));
				if (oRevDetGrid != null)	// web based
				{
					oRevDetGrid.ViewAccessID = (bViewReviewDetail ? 0 : -1);
					oRevDetGrid.DeleteAccessID = (bDeleteReviewDetail ? 0 : -1);
					oRevDetGrid.AddAccessID = (bAddReviewDetail ? 0 : -1);
				}
				else // windows based
				{
					// As above, the grid state gets CanDelete and CanAdd, and the "_Outer" control
					// carries the view right.
					GridState oGrid = this.GetControlValueContaining<GridState>(GetDecoratedName( sRevDetailId ));
					if (oGrid != null)
					{
						// pre-set values
						oGrid.CanDelete = bDeleteReviewDetail;
						oGrid.CanAdd = bAddReviewDetail;
						oResult += this.ShowControl( GetDecoratedName(sRevDetailId) + "_Outer", 
							bViewReviewDetail );
					}
				}
			}
			return oResult;
		}



		/// <summary>
		/// This method is use dto check access for the current logged
		/// in user and build in a tab array to be pass to the IvwAppInfoBase
		/// when tabs are non existant.
		/// </summary>
		/// <returns></returns>
		private Result SetAccessFromReviewType()
		{
			Result oResult = Result.Success;

			IReview oReview = (IReview) this.CompList.GetByID(m_REV);

			if (oReview != null)
			{
				//check the application type and review type
				string sApplicationType = oReview.ReviewType.ApplicationType.ApplicationType;
				string sRevType = oReview.ReviewType.Code;
				// Stores "ApplicationType/ReviewCode" taken from the review type's own application
				// type; tab and action-menu access are then built from the same two values.
				this.CurrentRevType = sApplicationType + "/" + sRevType;
				
				oResult += this.SetAccessOnTabPanes(sApplicationType, sRevType, oReview);
				oResult += this.SetAccessOnActionButtons(sApplicationType, sRevType, oReview);
			}

			return oResult;

		}

		private Result SetAccessOnTabSwap()
		{
			Result oResult = Result.Success;

			return oResult;
		}

		private Result SetAccessGridItems(string apType, string revType)
		{
			Result oResult = Result.Success;
			return oResult;
		}

		private Result SetAccessGridItemsInOnLoad(string apType, string revType)
		{
			Result oResult = Result.Success;
			return oResult;
		}

		/// <summary>
		/// Shows or hides the review tab pages according to the user's access.
		/// </summary>
		private Result SetAccessOnTabPanes(string apType, string revType, IReview oReview)
		{
			Result oResult = Result.Success;

			bool bAccess; 

			// With apType "A", revType "R" and status "S", the first check reads
			// "CDR/Building/Application Types/A/Review/R/View Review/View Plan Copy/View Plan
			// Copy" against "CDR/Building/Status Codes/Review/View Review/View Plan
			// Copy/View/Status/S".
			string sBaseReviewPath = "CDR/Building/Application Types/" + apType + "/Review/" +
				revType + "/View Review/";
			string sBaseReviewStatusPath = "CDR/Building/Status Codes/" +
				"Review/View Review/";

			bool bAnyTabShown = false;

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Plan Copy/View Plan Copy",
				sBaseReviewStatusPath + "View Plan Copy/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			// Each tab gets a show or hide command matching its right, and bAnyTabShown records
			// whether at least one tab stays visible.
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", 
				"tpgPlanTracking", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Review Details/View Review Details",
				sBaseReviewStatusPath + "View Review Details/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", 
				"tpgReviewDetailsPage", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Application Details/View Application Details",
				sBaseReviewStatusPath + "View Application Details/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", 
				"tpgApplDetailsPage", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Attachments/View Attachments",
				sBaseReviewStatusPath + "View Attachments/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage6", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			// The log and problems status paths repeat their tab name ("View Log/View
			// Log/View/Status/..."), unlike the other tabs; the rights must exist under exactly
			// these paths.
			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Log/View Log",
				sBaseReviewStatusPath + "View Log/View Log/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage7", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}
                
			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Problems/View Problems",
				sBaseReviewStatusPath + "View Problems/View Problems/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage5", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Results/View Results",
				sBaseReviewStatusPath + "View Results/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage4", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Site Property/View Site Property",
				sBaseReviewStatusPath + "View Site Property/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			// Even with the right, the site tab is hidden when a site-address constraint for the
			// application's current process state is set to Hidden. Process state keys of 1 or
			// less skip the constraint lookup.
			if (bAccess)
			{
				//check for constraints to see if the site is hidden by a constraint
				IReview oReviewObj = (IReview) this.CompList.GetByID(m_REV);
				if (oReviewObj != null)
				{
					if (oReviewObj.BuildingApplication.ProcessState.ProcessStateKey > 1)
					{
						IConstraint oConstraintObj = (IConstraint) ServerApplication.NewComponent(
							"Welririx.CDR.Building.Constraint", null, this.CurrentUser);
						if (oConstraintObj != null)
						{
							DBOperativeCollection oCol = new DBOperativeCollection();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.SiteAddress));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReviewObj.BuildingApplication.ProcessState.ProcessStateKey));
							// This assignment replaces the result accumulated from the earlier tab
							// commands.
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
								{
									bAccess = false;
								}
							}
						}
					}
				}
			}
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage3", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Application Information/View Application Information",
				sBaseReviewStatusPath + "View Application Information/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage2", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			bAccess = this.CurrentUser.HaveAccRight(
				sBaseReviewPath + "View Building Review/View Building Review",
				sBaseReviewStatusPath + "View Building Review/View/Status/"
				+ oReview.BuildingApplication.BuildingApplicationStatus.Code);	
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage1", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}

			// The history tab is checked with HasAccess on path arrays rather than HaveAccRight
			// strings; both paths must grant.
			bAccess = this.CurrentUser.HasAccess(
				new string[]{"CDR","Building","Application Types",
					apType,m_REV,revType,"View Review","View History","View History"}) &&
				this.CurrentUser.HasAccess(
				new string[]{"CDR","Building","Status Codes",
					m_REV,"View Review","View History",
					"View", "Status", 
					oReview.BuildingApplication.BuildingApplicationStatus.Code});	
			oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabHistory", bAccess));

			if (bAccess)
			{
				bAnyTabShown = true;	
			}
			
			// When any tab is visible, the placeholder tab is hidden.
			if (bAnyTabShown)
			{
				oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPageHidden", false));
			}
			else
			{
				// With no visible tab, the placeholder tab is shown and made current, and the
				// Reports button is disabled.
				oResult += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPageHidden", true));
				SetCurrentTab(GetDecoratedName("tpReviewApplInfo"), "tabPageHidden");
				oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
			}
			return oResult;

		}

		/// <summary>
		/// Shows or hides the action menu commands according to the user's access.
		/// </summary>
		private Result SetAccessOnActionButtons(string apType, string revType, IReview oReview)
		{
			Result oResult = Result.Success;

			bool bAccess; 
			string sBaseReviewPath = "CDR/Building/Application Types/" + apType + "/Review/" + 
				revType + "/View Review/Action Menu/";
			string sBaseReviewStatusPath = "CDR/Building/Status Codes/" +
				"Review/View Review/Action Menu/";

			// Record Results
			bAccess = this.CurrentUser.HaveAccRight(
					sBaseReviewPath + "Record Results",
					sBaseReviewStatusPath + "Record Results/Status/" +
					oReview.BuildingApplication.BuildingApplicationStatus.Code);

			// Shows or hides the Record Results command in the action menu; both rights must be
			// held.
			oResult += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(
				"btAction", true, "mcPlanRecordResults", bAccess));

			return oResult;

		}
		#endregion
		#region "Constraint Related"
		/// <summary>
		/// Perform the initial constraint check
		/// </summary>
		private Result InitialLoadCheckConstraints(string loadingPage)
		{
			Result oResult = Result.Success;
			
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			
			// Nothing is checked unless the application has a process state key of 2 or more.
			// Constraints are looked up by control type together with that process state.
			if (oReview != null)
			{
				//Site must have a ProcessState associated to it, otherwise it is a NOP
				if (oReview.BuildingApplication.ProcessState.ProcessStateKey > 1)
				{
					IConstraint oConstraintObj = (IConstraint) ServerApplication.NewComponent(
						"Welririx.CDR.Building.Constraint", null, this.CurrentUser);
					if (oConstraintObj != null)
					{
						DBOperativeCollection oCol = new DBOperativeCollection();

						#region "BldgReviewInfoTab"
						// Each info-tab field repeats the same cycle: filter by control type and
						// process state, load the constraint, and when one is defined, hide the
						// field for Hidden or disable it for ReadOnly. Fields not found on the
						// server are skipped.
						if (loadingPage == "BldgReviewInfoTab")
						{
							//Building Valuation - Calculated
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.BuildingValCalculated));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							// The returned Result is that of the last constraint load made, not an
							// accumulation of all of them.
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oBldgValuationCalc = (EditBox) 
										this.FindControl(GetDecoratedName("ebCalculatedValuation"));
									if (oBldgValuationCalc != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oBldgValuationCalc.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oBldgValuationCalc.Enabled = false;
												break;
											default:
												break;
												// Do nothing
										}
									}
								}
							}

							//Building Valuation - Declared
							oCol = new DBOperativeCollection();
							// A new filter collection is built and the constraint component is
							// cleared before it is loaded for the next control type.
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.BuildingValDeclared));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oBldgValuationDeclare = (EditBox) 
										this.FindControl(GetDecoratedName("ebDeclaredValuation"));
									if (oBldgValuationDeclare != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oBldgValuationDeclare.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oBldgValuationDeclare.Enabled = false;
												break;
											default:
												break;
												// Do nothing
										}
									}
								}
							}

							//Building Area
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.BuildingArea));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oBldgArea = (EditBox) 
										this.FindControl(GetDecoratedName("ebBuildingArea"));
									if (oBldgArea != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oBldgArea.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oBldgArea.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}

							//BuildingType
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.BuildingType));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{

									EditBox oBldgType = (EditBox) 
										this.FindControl(GetDecoratedName("ebWorkType"));
									if (oBldgType != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oBldgType.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oBldgType.Enabled = false;
												break;
											default:
												break;
												// Do nothing
											}
									}

									// The description box next to the work type is only hidden;
									// ReadOnly leaves it enabled.
									EditBox oBldgTypeExt = (EditBox) 
										this.FindControl(GetDecoratedName("ebWorkTypeDesc"));
									if (oBldgTypeExt != null)
									{
										if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
										{
											oBldgTypeExt.Visible = false;
										}
									}
								}
							}

							//ApplicationName
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.ApplicationName));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{

									EditBox oApplicationName = (EditBox) 
										this.FindControl(GetDecoratedName("ebApplicationName"));
									if (oApplicationName != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oApplicationName.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oApplicationName.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}

							//NumberOfPlans
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.NumberOfPlans));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oNoofPlans = (EditBox) 
										this.FindControl(GetDecoratedName("ebNoOfPlans"));
									if (oNoofPlans != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oNoofPlans.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oNoofPlans.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}

							//NumberOfPages
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.NumberOfPages));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oPages = (EditBox) 
										this.FindControl(GetDecoratedName("ebNoOfPages"));
									if (oPages != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oPages.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oPages.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}

							//Priority
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.Priority));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{

									EditBox oPriority = (EditBox) 
										this.FindControl(GetDecoratedName("ebPriority"));
									if (oPriority != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oPriority.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oPriority.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}

									//priority ext
									EditBox oPriorityExt = (EditBox) 
										this.FindControl(GetDecoratedName("ebPriorityDesc"));
									if (oPriorityExt != null)
									{
										if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
										{
											oPriorityExt.Visible = false;
										}
									}
								}
							}

							//OccupancyType
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.OccupancyType));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{

									EditBox oOccType = (EditBox) 
										this.FindControl(GetDecoratedName("ebOccupancyType"));
									if (oOccType != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oOccType.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oOccType.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}

									//occupancy ext
									EditBox oOccTypeExt = (EditBox) 
										this.FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
									if (oOccTypeExt != null)
									{
										if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
										{
											oOccTypeExt.Visible = false;
										}
									}
								}
							}

							//Comments
							oCol = new DBOperativeCollection();
							oConstraintObj.Clear();
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.Comments));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									// Comments is an HTMLComments control rather than an EditBox,
									// but it follows the same Hidden/ReadOnly rule.
									HTMLComments oComments = (HTMLComments) 
										this.FindControl(GetDecoratedName("ebComments"));
									if (oComments != null)
									{
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oComments.Visible = false;
												break;
											case CDRConstraintsEnum.ReadOnly:
												oComments.Enabled = false;
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}
						}
						#endregion

						#region "BldgReviewSiteTab"
						// The site tab uses the collection created above, which is still empty
						// because the info-tab block runs only for a different page name.
						if (loadingPage == "BldgReviewSiteTab")
						{
							//Site Address
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.ConstraintControlType",
								ComparisonOperator.Equal,
								(int) CDRConstraintControlEnum.SiteAddress));
							oCol.Add(new IDOperativeByCommonID(
								"CDR.Building",
								"Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal,
								oReview.BuildingApplication.ProcessState.ProcessStateKey));
							oResult = oConstraintObj.Load(oCol);
							if (oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								if (oConstraintObj.Setting != CDRConstraintsEnum.NoDefinition)
								{
									EditBox oSiteAddress = (EditBox)
										this.FindControl(GetDecoratedName("ebAddress"));
									EditBox oSiteParcel = (EditBox)
										this.FindControl(GetDecoratedName("ebParcel"));
									EditBox oSiteProperty = (EditBox)
										this.FindControl(GetDecoratedName("ebPropertyID"));
									EditBox oSiteLocation = (EditBox)
										this.FindControl(GetDecoratedName("ebApplLocation"));
									// All four site edit boxes must be present before the
									// constraint is applied. The asset box is optional and changes
									// only when it exists.
									if (oSiteAddress != null && oSiteParcel != null && oSiteProperty != null && 
										oSiteLocation != null)
									{
										EditBox oAssetLocation = (EditBox)
											this.FindControl(GetDecoratedName("ebAsset"));
										switch (oConstraintObj.Setting)
										{
											case CDRConstraintsEnum.Hidden:														
												oSiteAddress.Visible = false;
												oSiteParcel.Visible = false;
												oSiteProperty.Visible = false;
												oSiteLocation.Visible = false;
												if (oAssetLocation != null)
												{
													oAssetLocation.Visible = false;
												}
												break;
											case CDRConstraintsEnum.ReadOnly:
												oSiteAddress.Enabled = false;
												oSiteParcel.Enabled = false;
												oSiteProperty.Enabled = false;
												oSiteLocation.Enabled = false;
												if (oAssetLocation != null)
												{
													oAssetLocation.Enabled = false;
												}
												break;
											default:
												// Do nothing
												break;
										}
									}
								}
							}

						}

						#endregion
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Applies the same constraint rules as InitialLoadCheckConstraints, but through queued
		/// client commands that name the controls, and it distinguishes only Hidden from every
		/// other setting. Each field is set not required and shown or hidden, so fields hidden for
		/// a previous record become visible again. A control type with no constraint found gets no
		/// command.
		/// </summary>
		private Result InfoNextPrevCheckConstraints()
		{
			Result oResult = Result.Success;
			
			IReview oReview = (IReview) this.CompList.GetByID(m_REV);
			
			if (oReview != null)
			{
				

				//Site must have a ProcessState associated to it, otherwise it is a NOP
				if (oReview.BuildingApplication.ProcessState.ProcessStateKey > 1)
				{

					IConstraint oConstraintObj = (IConstraint) ServerApplication.NewComponent(
						"Welririx.CDR.Building.Constraint", null, this.CurrentUser);
					if (oConstraintObj != null)
					{
						DBOperativeCollection oCol = new DBOperativeCollection();

						#region "BldgReviewInfoTab first construct for the loop"

						//Building Valuation - Calculated
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.BuildingValCalculated));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							// Hidden hides the field. Any other setting, including ReadOnly, shows
							// it; in both cases Required is set to false.
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", false));
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
							}
						}


						//Building Valuation - Declared
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.BuildingValDeclared));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));					
							}
						}

						//Building Area
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.BuildingArea));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Visible", true));					
							}
						}

						//BuildingType
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.BuildingType));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", false));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));					
							}
						}

						//ApplicationName
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.ApplicationName));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Visible", true));					
							}
						}

						//NumberOfPlans
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.NumberOfPlans));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));					
							}
						}

						//NumberOfPages
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.NumberOfPages));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));					
							}
						}

						//Priority
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.Priority));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", false));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", false));					

							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));					
							}
						}

						//OccupancyType
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.OccupancyType));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", false));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));					
							}
						}

						//Comments
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.Comments));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));					
							}
						}
						#endregion

						#region "Site tab 1st Constructs"

						// The site block starts from a new collection and a cleared component,
						// just like each info-tab field.
						oCol = new DBOperativeCollection();
						oConstraintObj.Clear();

						//Site Address
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.ConstraintControlType",
							ComparisonOperator.Equal,
							(int) CDRConstraintControlEnum.SiteAddress));
						oCol.Add(new IDOperativeByCommonID(
							"CDR.Building",
							"Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.Equal,
							oReview.BuildingApplication.ProcessState.ProcessStateKey));
						oResult = oConstraintObj.Load(oCol);
						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							if (oConstraintObj.Setting == CDRConstraintsEnum.Hidden)
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", false));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", false));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", false));					
								// Asset commands are queued only when the asset field is enabled
								// for this user. The location field receives only a Visible
								// command, never Required.
								if (this.HasAsset)
								{
									oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
									oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", false));					
								}
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", false));					
							}
							else
							{
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));					
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));					
								if (this.HasAsset)
								{
									oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
									oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));					
								}
								oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));					
							}
						}
						#endregion

					}
				}
				else
				{
					//we are in the Nop mode
					//BldgReviewInfoTab
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
					// With no process state (key 1 or less) no constraint applies, so every
					// info-tab and site field is set visible and not required.
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBuildingArea"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplicationName"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));					

					//BldgReviewSiteTab
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));					
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));					
					if (this.HasAsset)
					{
						oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
						oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));					
					}
					oResult += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));					
				}
			}
			return oResult;
		}

		#endregion

		/// <summary>
		/// This event callback method opens the asset info viewer (or the roadway info viewer
		/// for linear locations) for the asset of the application
		/// </summary>
		/// <returns></returns>
		public Result OnAssetInfoViewer() 
		{
			Result oResult = Result.Success;
			int assetKey;
			IReview oReview = (IReview)CompList.GetByID(m_REV);
			if (oReview != null)
			{
				if (!oReview.BuildingApplication.IsLoaded)
					oReview.BuildingApplication.LoadByKey();
				// The application is loaded first if needed. Asset keys of 1 or less open nothing.
				assetKey = oReview.BuildingApplication.Asset.AssetKey;
				if(assetKey > 1)
				{
					// When both linear offsets are 0 or less, the plain asset viewer opens.
					// Otherwise the roadway viewer opens with the from and to offsets and a true
					// argument.
					if (oReview.BuildingApplication.LinearFromFeet <= 0 && oReview.BuildingApplication.LinearToFeet <= 0)
					{
						oResult = base.CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", 
							null, oReview.BuildingApplication.Asset.AssetKey);
					}
					else
					{
						oResult = base.CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, 
							oReview.BuildingApplication.Asset.AssetKey, 
							oReview.BuildingApplication.LinearFromFeet, 
							oReview.BuildingApplication.LinearToFeet, true);
					}
				}
			}
			return oResult;
		}
		#region "Event Callbacks"
		/// <summary>
		/// Displays the selected review(s) in the history grid on the BldgReviewRecordResultApplet.
        /// If multiple reviews are selected, the applet will display a special multireview 
        /// results page.  If there is at least one review selected in the history grid, then
        /// the BldgReviewRecordResultApplet (or related applet) will open.
        /// If the applet is open, it just uses the currently selected records in the history
		/// grid <seealso cref="OnRecordResultCallback"/>
		/// </summary>
        public Result OnRecordResult()
        {
            Result oResult = Result.Success;

            // The history grid state is found by the "historyGrid" key and refreshed before its
            // selection is read.
            GridState oGrid = GetControlValContaining<GridState>(HistoryGridKey);
            oGrid.Refresh(true);
			if (oGrid.SelectedKeys != null && oGrid.SelectedKeys.Length > 0)
			{
				// One selected row opens the single-result applet with that row's ReviewKey cell.
				// Two or more open the group applet with every selected key. No selection shows
				// the localized "NoSelectedReviews" message.
				if (oGrid.SelectedKeys.Length == 1)
				{
					//single review results
					this.CallChildApplet(COM.WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTAPPLET,
						new EventDelegate(this.ReloadInfoViewer), oGrid.SelectedRows[0].Cells["ReviewKey"].Value);
				}
				else
				{
					//If mutliple reviews are selected, we launch the multi applet to record results
					this.CallChildApplet(COM.WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTGROUPAPPLET,
						new EventDelegate(this.ReloadInfoViewer), oGrid.SelectedKeys);
				}
			}
			else
			{
				base.OpenMessageBox(LoadLocalString(NoSelectedReviewsLocalizedKey));
			}
			return oResult;
        }

        /// <summary>
        /// After the single result or combined result applets execute, if they executed an update code,
        /// then reload the history grid (either on the window that they came from or via a call back
        /// to the main review window that they came from via a query to the Instance records)
        /// </summary>
        /// <param name="values">Array of parameters passed from the single result or multiple result applet,
        /// first item will be a boolean true if an update was done, false otherwise.
        ///</param>
        /// <returns></returns>
        public Result OnRecordResultCallback(params object[] values)
        {
			Result oResult = Result.Success;
			// Acts only when the first value converts to true. Convert.ToBoolean accepts a bool or
			// a string such as "True", and a non-convertible value throws.
			if (values != null && values.Length > 0 && Convert.ToBoolean(values[0]))
			{
				IReview oReview = this.CompList.GetById<IReview>(m_REV);
				// The application's review list is reloaded before the history grid is refreshed,
				// so the grid reads the updated reviews.
				oResult = oReview.BuildingApplication.Reviews.Load();
				if (oResult.IsSuccess)
				{
					try
					{
						GridState grdHistory = base.GetControlValContaining<GridState>( BldgReviewViewerApplet.HistoryGridKey );
						if ( grdHistory != null )
						{
							oResult = grdHistory.Refresh( true );
						}
					}
					catch (Exception expGridState)
					{
						// Any exception from finding or refreshing the history grid is turned into
						// an error Result with code -1 that carries the exception.
						oResult = new Result(
							-1, 
							ResultSeverity.Error, 
							"Could not find history gridstate.",
							expGridState);
					}
				}
			}
			return oResult;
        }
		#endregion
	}
}
