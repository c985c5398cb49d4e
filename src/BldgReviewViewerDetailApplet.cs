/*
 * Drives the popup viewer for a single building review detail. InitView loads the detail by key,
 * registers it in CompList under the ReviewDetail ID and opens BldgReviewViewerDetail.aspx.
 * InitialLoad and the previous/next handlers then read that same component back to set save-button
 * state, fill the details tab and show or hide comments. Update and view rights come from
 * HasAccess, which checks the detail type's access path together with a status path built from the
 * parent application's status code. Saving validates the page, updates the detail, runs the
 * default save rule and can close the modal view.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Resources;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Collections;

namespace Welririx.CDR.Building
{
	public class BldgReviewViewerDetailApplet: InfoViewerApplet
	{
		/// <summary>
		/// ID under which the loaded review detail is stored in CompList and passed to
		/// InitInfoViewer; each handler below looks the component up by this value.
		/// </summary>
		private const string m_REVIEWDETAIL_ID = "ReviewDetail";
		/// <summary>
		/// Button IDs that DisableSaveButton always toggles together, so Save and Save-and-Close
		/// share one enabled state.
		/// </summary>
		private const string NavBarSaveButton = "NavBarSaveButton"; 
		private const string NavigationBarID   = "nbDetail";
		private const string NavBarSaveNCloseButton = "btnSaveClose";
		private const string ReviewViewerDetailAppletMoniker = "Welririx.CDR.Building.BldgReviewViewerDetailApplet";
		private const string ReviewDetailMoniker = "Welririx.CDR.Building.ReviewDetail";

		//METHODS-------------------------------------------------------------------------------------
		public BldgReviewViewerDetailApplet():base()
		{			
		}

		/// <summary>
		/// Session key under which the source of the popup is kept.
		/// </summary>
		protected string SessionPopupSource
		{
		  get
		  {
		    // Keyed by instance ID so each open viewer gets its own session entry, e.g. instance
		    // "A1" uses "A1_SOURCE".
		    return VContext.InstanceId + "_SOURCE";
		  }
		}

		/// <summary>
		/// Override the Retrieval of persistent values and save in Session to the definfed members of this applet. This is required to
		/// maintin state when the aspx page is closed.  This method should set the internal members (persist session).  It should
		/// call base.RetrieveStateSettings FIRST since that populates the pagesettings (which is used by the attachments).
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings()
		{
		  return base.RetrieveStateSettings();
		}

		/// <summary>
		/// Saves the state settings for this applet that previously were stored in session.  This method is called from CollapseChanges which
		/// is a user only action to collapse the editbox and save its state in session variables.  CleanUp should be cleared of any session
		/// references stored in the Retrieve that are the same referenced here.
		/// </summary>
		/// <param name="final">Set to true will remove session variables used to restore the editbox state in RetrieveStateSetting</param>
		protected override void SaveStateSettings(bool final)
		{
		  base.SaveStateSettings (final);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
      // Drops the popup source entry along with the base state, so the value written during
      // previous/next navigation does not outlive cleanup.
      if (SessionPopupSource != null)
      {
        VContext.Session.Remove(SessionPopupSource);
      }
		}
      

		private Result DisableSaveButton(bool Disable)
		{
			Result result = Result.Success;
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveButton , Disable));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));
			return result;
		}

		/// <summary>
		/// Depth-first search that returns the control itself if it is a NavigationBar, otherwise
		/// the first match among its descendants in child order, or null if there is none.
		/// </summary>
		private NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if (cont is NavigationBar)
			{return cont as NavigationBar;}

			if (cont.HasControls() )
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar nav = findNavBar(cont.Controls[i]);
					if (nav!= null) return nav;
				}
			}
			return null;
		}

		/// <summary>
		/// Initialize the viewer
		/// </summary>
		/// <param name="reviewDetailKey">Key of the review detail to view</param>
		/// <returns></returns>
		public override Result InitView(object reviewDetailKey)
		{
			Result result = Result.Success;

			InitInfoViewer(reviewDetailKey, m_REVIEWDETAIL_ID); 

			try
			{
				IReviewDetail dtl = (IReviewDetail) NewComponent(ReviewDetailMoniker);
        
				if (dtl != null)
				{
					// The key is parsed from its string form; a non-numeric key throws, and the
					// catch turns that into an error box and a failing Result.
					dtl.ReviewDetailKey = Int32.Parse(reviewDetailKey.ToString());
         
					result = dtl.LoadByKey();

					if (result.IsSuccess)
					{
						// The window opens only after a successful load and registration, so the
						// page and later handlers can find the detail in CompList.
						CompList.Add(dtl, m_REVIEWDETAIL_ID);
						OpenWindow(PagePath + "/BldgReviewViewerDetail.aspx", 685, 536);
					}
				}
			}
			catch(Exception ex)
			{
					OpenErrorBox(ex); 
					// Result code -1 with Error severity carries the exception message back to the
					// caller.
					result = new Result(-1, ResultSeverity.Error, ex.Message, ex);
			}

			return result; 
		}
    
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				IReviewDetail dtl = (IReviewDetail) CompList.GetByID(m_REVIEWDETAIL_ID);            
				// Save buttons are disabled when the user lacks Update access; if this throws, an
				// error box is shown and base.InitialLoad still runs.
				result += this.DisableSaveButton (!HasAccess("Update", dtl));
			}           
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result + base.InitialLoad();
		}

		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			IReviewDetail dtl = (IReviewDetail) CompList.GetByID(m_REVIEWDETAIL_ID);              
			if (dtl != null)
			{
				// Only when val has text are agency children removed and the tab, comments and
				// button state refreshed afterwards; a null or empty val skips both.
				if (val != null && val.ToString().Length > 0)
					result += dtl.RemoveAgencyChildren();

				// The source ID sits in session only around the base navigation call and is
				// removed at the end of this method.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result += base.InfoPreviousButtonClicked(val, windowClosed);
				if (val != null && val.ToString().Length > 0)
				{
					if (result.IsSuccess)
					{
						Rule_swpDetails();
						OnSelectComments();
						result += this.DisableSaveButton (!HasAccess("Update", dtl));
					}
				}
			}
			if (SessionPopupSource != null)
			{
				VContext.Session.Remove(SessionPopupSource);
			}
			return result;
		}
    
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;            
			IReviewDetail dtl = (IReviewDetail) CompList.GetByID(m_REVIEWDETAIL_ID);              
			
			if (dtl != null)
			{
				if (val != null && val.ToString().Length > 0)
					result += dtl.RemoveAgencyChildren();

				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result += base.InfoNextButtonClicked(val, windowClosed);

				if (val != null && val.ToString().Length > 0)
				{
					// Unlike the previous handler, this one pushes VContext.Data to the window
					// first; if that or navigation fails, both save buttons are disabled.
					result += ToWindow(VContext.Data);
					if (result.IsSuccess)
					{
						Rule_swpDetails();
						OnSelectComments();
						result += this.DisableSaveButton (!HasAccess("Update", dtl));
					}
					else
					{
						result += this.DisableSaveButton (true);
					}
				}
			}			
			if (SessionPopupSource != null)
			{
				VContext.Session.Remove(SessionPopupSource);
			}
			return result;
		}

		/// <summary>
		/// Returns true only when both the detail type's access path, with its last element
		/// replaced by UpdateView, and the status path pass. For example, "Update" with status "X"
		/// checks CDR/Building/Status Codes/Review/Review Detail/Update/Status/X. If the access
		/// path cannot be read, a message box is shown and false is returned.
		/// </summary>
		public bool HasAccess(string UpdateView, IReviewDetail dtl)
		{
			bool hasUpdateAccess = false;            
			IList<string> accesspath;
			IList<string> statuspath = new List<string>(); 
			statuspath.Add("CDR");    
			statuspath.Add("Building");    
			statuspath.Add("Status Codes");
			statuspath.Add("Review");
			statuspath.Add("Review Detail");
			statuspath.Add(UpdateView);
			statuspath.Add("Status");
			statuspath.Add(dtl.Review.BuildingApplication.BuildingApplicationStatus.Code);
			Result accessresult = CurrentUser.GetAccessPath(dtl.ReviewDetailType.AccessItem.AccessId, out accesspath);
			if (accessresult.IsSuccess) 
			{								
				accesspath.RemoveAt(accesspath.Count - 1);
				accesspath.Add(UpdateView);
				if (CurrentUser.HasAccess(accesspath) && CurrentUser.HasAccess(statuspath))
				{
					hasUpdateAccess = true;
				}
			}
			else 
			{
				OpenMessageBox ("There was a problem getting the access id from the review detail type. " + accessresult.Description); 
			} 
			return hasUpdateAccess;
		}
		
    public Result Rule_swpDetails()
    {
      Result result = Result.Success;
      string tabId = "tbDetail";

      // Page extensions are added only if the tab fills, the type's class name is non-empty, the
      // user has View access and a UserControlUcc container is found.
      result += FillTab(GetDecoratedName("tpViewerDetail"), tabId, PagePath + "/BldgReviewViewerDetailsTab.ascx");
      if (result.IsSuccess)
      {
        IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);        
        if (dtl.ReviewDetailType.ClassName.Length > 0 )
        {
          AgencyPageExtensionColl pecoll = null;
          ArrayList classNames = new ArrayList();
          classNames.Add(dtl.ReviewDetailType.ClassName); 
          if (this.HasAccess("View", dtl))
          {
            // This assignment replaces the running result rather than adding to it.
            result = Welririx.Core.ServerApplication.GetPageExtensionCollection(classNames, out pecoll);
            if (pecoll != null)
            {
              object ucc = this.FindControl("UserControlUcc"); 
              if (ucc!= null)
              {
                UserControlContainer ucc2 = ucc as UserControlContainer; 
                ucc2.AppletId = VContext.InstanceId;
                ucc2.AppletMoniker = BldgReviewViewerDetailApplet.ReviewViewerDetailAppletMoniker;
                result += Welririx.UI.Web.ServerControlUtils.AddPageExtensionCollection ( pecoll, "BldgReviewViewerDetail.aspx" , (System.Web.UI.Control)ucc) ;          
              }
            }
          }
        }
      }
      return result;		
    }  

    public Result Rule_swpComments()
    {
      Result result = Result.Success;
      string tabId = "tbComment";
      result += FillTab(GetDecoratedName("tpViewerDetail"), tabId, PagePath + "/BldgReviewViewerDetailCommentsTab.ascx");
      return result;
    }

    public Result OnSelectComments()
    {
      Result result = Result.Success;
      IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);              
            
      // If the comments control is present, its visibility is set directly. Otherwise it is set by
      // decorated name, or, when no name exists, the comments tab is filled and the method runs
      // again.
      object oCommentsControl = this.FindControl("hcComments");
      HTMLComments hcComments = oCommentsControl as HTMLComments;
      if (hcComments!=null)
      {        
        hcComments.Visible = HasAccess("View", dtl);        
      }
      else
      {
        string name= this.GetDecoratedName("hcComments");
        if(name != null)
        {
          result += SetControlAttribute (name, "visible", HasAccess("View", dtl));
        }
        else
        {
          Rule_swpComments();
          OnSelectComments();
        }
      }

      return result;
    }
       
		public Result OnClickSaveAndClose()
		{
			Result result = Result.Success;
			result += OnSave( new object[] { "Save&Close" } );
			return result;
		}
		
    public Result OnSave(params object [] objValues)
		{			
			Result result = Result.Success;

      // When validation fails, nothing is saved, no message is shown, and Success is returned.
      if (this.ValidatePageControls())
      {

        IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
         
        if (result.IsSuccess)
        {
          string DialogButton = NullDefault.StringDefault;
         
          // The first argument, if any, names the triggering button; with none, DialogButton keeps
          // its default and the view stays open.
          if (objValues != null && objValues.Length >0)
          {
            DialogButton = Converter.CastToString ( objValues[ 0 ]);
          }

          // The default save rule runs only after the update succeeds, and the view closes only if
          // both succeed; any failure shows "Save Failed".
          result = dtl.UpdateReviewDetail();
          if (result.IsSuccess)
          {
           result= this.DefaultSaveRule();
          }
          if (result.IsSuccess && DialogButton.Equals( "Save&Close"))
          {
            result += CloseModalView();            
          }
        } 
        
        if (!result.IsSuccess)
        {
          OpenMessageBox ( "Save Failed");
        }
      }
      return result;
    } 
	}
}
