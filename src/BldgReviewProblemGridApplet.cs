using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Applet behind the review problem grid: loads the Review by key, sets grid rights from the
	/// application status, opens add, edit and resolve screens, and applies bulk resolution updates
	/// to the selected rows.
	/// </summary>
	public class BldgReviewProblemGridApplet : Welririx.UI.Web.ContainedVisualApplet
	{
		// Used for the review object.
		private const string m_BldgReview = "Review";

		/// <summary>
		/// Keys up to this value mean Add mode, so only a key greater than 1 is treated as a real
		/// review key to load.
		/// </summary>
		const int m_nActionAdd = 1;
		const int m_nActionUpd = 2;

		/// <summary>
		/// Session key under which the client ids of the found grids are kept across postbacks.
		/// </summary>
		private const string m_GridNames = "GridNames";
		private System.Collections.ArrayList m_GridNamesList;


		/// <summary>
		/// Result codes raised by this applet's own error paths.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long NULLComplist = 0;
			public static long FAILEDOperation = 1;
			public static long UNABLEToReadResource = 2;
		}

		///////////////////////////////////////////////////
		// Overrides for BaseClientApplet
		///////////////////////////////////////////////////
		protected override string PageUrl
		{
			get 
			{
				return PagePath + "/BldgReviewProblemGrid.ascx";
			}
		}

		protected string SessionPopupSource
		{
			get { return this.VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// Init values in complist:
		/// 
		/// Review
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			// Created before the base result is checked, so the grid-name list is never null after
			// this call even when setup fails.
			m_GridNamesList = new System.Collections.ArrayList();

			// Instantiating the primary (main).   
			if(result.IsSuccess)
				CompList.Add("Welririx.CDR.Building.Review", m_BldgReview);
	
			return result;
		}

		/// <summary>
		/// Clean up session state (if it needs to happen)
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			this.ClearStateValue(m_GridNames);
		}

		/// <summary>
		/// Retrieve state in response to the applet client call back
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings ();
			// Replaces the list made in SetDefaultValues; if nothing was saved under this key it
			// becomes null, and the Add calls below then skip recording grids.
			m_GridNamesList = (System.Collections.ArrayList) this.GetStateValue(m_GridNames);
			return result;
		}


		/// <summary>
		/// Save state that needs to be persisted within or out of this post back
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
			this.SaveStateValue(m_GridNames, m_GridNamesList);
		}

		///////////////////////////////////////////////////
		// Public member functions
		///////////////////////////////////////////////////
		public override Result InitView(object key)
		{
			Result result = Result.Success;
			// The base result is overwritten when a review is loaded, so a failure from base is
			// lost unless LoadByKey also fails.
			result = base.InitView(key);
			//Load the data based on the key for Review object. Eg. Applet opened to Update or View Tab.
			if (key != null && key is int && (int)key > m_nActionAdd)
			{
				//Get the Review object.
				IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
				
				//Set the ReviewKey from the key. This key is passed via delegate call.
				oReview.Clear();
				oReview.ReviewKey = (int)key;
				result = oReview.LoadByKey();
			
			}
			return result;
		}

		public override Result InitViewEx(object key, UserControlContainer ucc)
		{

			// Always put this call first
			Result result = Result.Success;
			result = base.InitViewEx (key, ucc);
	
			if (result.IsSuccess == true)
			{
				// Walks only two levels of the container (children and grandchildren); a grid
				// nested any deeper is not recorded in m_GridNamesList.
				if (ucc.Controls.Count > 0) 
				{
					foreach (Control child in ucc.Controls)
					{
						foreach (Control gridControl in child.Controls)
						{
							if (gridControl != null)
							{
								// Look for Grid controls...
								Grid grid = gridControl as Grid;
							
								if (grid != null)
								{
									if (this.m_GridNamesList != null &&
										grid.ClientID.Length > 0)
									{
										this.m_GridNamesList.Add(grid.ClientID);
									}
								}
							}
						}
					}
				}
					
				//Load the data based on the key for Review object. Eg. Applet opened to Update or View Tab.
				if (key != null && key is int && (int) key > m_nActionAdd)
				{
					//Get the Review object.
					IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
					
					//Set the ReviewKey from the key. This key is passed via delegate call.
					oReview.Clear();
					oReview.ReviewKey = (int) key;
					result = oReview.LoadByKey();
			
				}
			
			
			}
			return result;
		}

		/// <summary>
		/// Called when the applet is launched for the first time
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad ();

			// Set up the guts of the applet...
			string sMyAppletID = this.ParentDelegate.AppletID;
			Grid grdReviewProblems = (Grid)FindControl("gReviewProblems");
			
			

			// Bulkupdate Type applet has no grids
			if(grdReviewProblems != null)
			{

				// Rights are applied only when the applet id contains one of these two names,
				// compared upper-cased; any other host leaves the grid with its default rights.
				if(sMyAppletID.ToUpper().IndexOf("BLDGREVIEWRECORDRESULT")!=-1)
				{
					// Set Grid access rights per application status
					result += SetAccessIdsFromRevType();
				}
				else if(sMyAppletID.ToUpper().IndexOf("BLDGREVIEWVIEWER")!=-1)
				{
					// Set Grid access rights per application status
					result += SetAccessIdsFromRevType();
				}
				if (this.m_GridNamesList != null &&
					grdReviewProblems.ClientID.Length > 0)
				{
					this.m_GridNamesList.Add(grdReviewProblems.ClientID);
				}				
			}
			
			return result;
		}
		

		public override Result OnValidate()
		{
			Result result = Result.Success;
			result = base.OnValidate ();
			return result;
		}


		/// <summary>
		/// GetMainBusObjPageCollection
		/// </summary>
		/// <param name="BusObjColl"></param>
		/// <returns></returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("BldgReviewProblemGrid.ascx", "Welririx.CDR.Building.Review", m_BldgReview));
			return Result.Success;
		}

 
		public Result OnProblemAdd()
		{
			Result result = Result.Success;
			try
			{
				IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
				if (oReview != null)
				{
					result = CallChildApplet
						("Welririx.CDR.Building.BldgReviewProblemGroupApplet",
						new EventDelegate(LoadProblem),
						m_nActionAdd,oReview.ReviewKey,"Add");
				}        // if (oReview != null)

			} 
			catch (System.Exception e) 
			{
				OpenErrorBox(e);
			}
			return result;
		}      // OnProblemAdd()

		public Result OnProblemChange(object key)
		{
			Result result = Result.Success;
			try
			{
				IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
				if (oReview != null)
				{
					result = CallChildApplet
						("Welririx.CDR.Building.BldgReviewProblemGroupApplet",
						new EventDelegate(LoadProblem),
						key,oReview.ReviewKey,"Update");
				}        // if (oReview != null)

			} 
			catch (System.Exception e) 
			{
				OpenErrorBox(e);
			}
			return result;
		}      // OnProblemChange()


		public Result LoadProblem(params object[] keys)
		{
			Result result = Result.Success;
			// keys[0] must be a bool; the child applet passes true when the problem list changed,
			// and an empty or non-bool array throws here.
			bool bRefresh = (bool)keys[0];
			if(bRefresh)
			{
				// Matches the grid by part of its name, so the decorated client id does not have
				// to be known here.
				GridState gridProblems = (GridState)this.GetControlValueContaining("gReviewProblems");
				if (gridProblems != null)
				{
					IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
					oReview.ReviewProblems.Load();
					gridProblems.Refresh(true);
				}

			}
			return result;
		}



		/// <summary>
		/// Load or refresh complist value
		/// </summary>
		private Result RefreshComplist()
		{
			Result result = Result.Success;
			IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
			
			// First clear the complist comp.
			if (oReview != null)
			{
				// The key is saved and then restored because Clear wipes it; a key of 1 or less
				// means nothing has been saved yet, so there is nothing to reload.
				if (oReview.ReviewKey > m_nActionAdd)
				{
					int nReviewKey = oReview.ReviewKey;
					result += oReview.Clear();
					if (result.IsSuccess == true)
					{
						// Then set the actionkey
						oReview.ReviewKey= nReviewKey;
						result += oReview.LoadByKey();
					}
				}
			}
			else
			{
				result += new Result(ResultCodesApplet.NULLComplist,
					ResultSeverity.Critical,
					"Unable to retrive Review object from the complist in RefreshComplist()");
			}
			return result;
		}			// RefreshComplist()


		/// <summary>
		/// DisplayMessage
		/// </summary>
		/// <param name="p_strMsgID"></param>
		/// <param name="p_strControlID"></param>
		/// <returns>Result</returns>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result result = Result.Success;
			string sTemp = NullDefault.StringDefault;
			result += Core.ServerApplication.Strings.LoadLocalString(ref sTemp, this, p_strMsgID);

			if(result.IsSuccess)
			{
				// An empty control id shows a message box; otherwise the text is attached to that
				// control as a validation message.
				if(p_strControlID.Equals(NullDefault.StringDefault))
				{
					result += OpenMessageBox(sTemp, CmdShowMessageBox.MessageBoxType.ok);
				}
				else
				{
					// OK button was pressed
					result += this.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, sTemp));
				}

				if(!result.IsSuccess)
				{
					result += new Result(this, ResultCodesApplet.FAILEDOperation
						, ResultSeverity.Critical, "DisplayMessage() failed.");
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.UNABLEToReadResource
					, ResultSeverity.Critical, "Unable to read resource file in DisplayMessage().");
			}
			return result;
		}

		/// <summary>
		/// GetGridCellData
		/// </summary>
		/// <param name="sBind"></param>
		/// <param name="sGridName"></param>
		/// <param name="nActionFlag"></param>
		/// <returns></returns>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string sInsVal = "";
			string sGridRealID = "";
			

			if(sGridName != null && sGridName.Length > 0)
			{
				sGridRealID = this.GetGridID(sGridName);
				if(sGridRealID != null)
				{
					GridState gridState = this.GetControlValue(sGridRealID) as GridState;
					if(gridState != null)
					{
						// Get the rows of added/updated data if any
						GridState.GridRowCollection gridRows = null;
						if(nActionFlag == m_nActionAdd)
						{
							gridRows = gridState.AddedRows;
						}
						else
						{
							gridRows = gridState.UpdatedRows;
						}

						// Grab the first row of data only
						if(gridRows.Count == 1)
						{
							foreach(GridState.GridCell cell in gridRows[0].Cells)
							{
								if(cell.Column.ID != null && cell.Column.Bind.CompareTo(sBind) == 0)
								{
									sInsVal = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}

			return sInsVal;
		}

		/// <summary>
		/// GetGridID
		/// </summary>
		/// <param name="sGridID"></param>
		/// <returns></returns>
		private string GetGridID(string sGridID)
		{
			string sRet = "";
			System.Collections.IEnumerator myEnumerator = m_GridNamesList.GetEnumerator();
			
			while ( myEnumerator.MoveNext() )
			{
				// Matches by suffix because client ids carry naming-container prefixes. If nothing
				// matches, an empty string is returned.
				if(((string)myEnumerator.Current).EndsWith(sGridID))
				{
					sRet = (string)myEnumerator.Current;
					break;
				}
			}
			return sRet;
		}

		/// <summary>
		/// Grid rights are granted only when the user holds both the base path right and the right
		/// for the application's current status code, e.g. ".../Add/Status/" followed by the code.
		/// </summary>
		private Result SetAccessIdsFromRevType()
		{
			Result result = Result.Success;
			
			// Get the review object 
			IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
			
			if ( (ParentDelegate != null) && (oReview != null) )
			{
				string sAccessPath = (string)GetDelegateProperty(ParentDelegate,"BaseAccessPath" );
				string sAccessType = (string)GetDelegateProperty(ParentDelegate,"AccessType" );

				string sProbGridAccess = "";
				string sUpdStatusGridAccess = "";

				
				if (sAccessPath != null && sAccessType != null)
				{
					Grid gridProblem = (Grid)this.FindControl(this.GetDecoratedName("gReviewProblems"));
					Label lblUpdateStatus = (Label)this.FindControl("lblUpdateStatus");
                    			
					if (gridProblem != null &&
						lblUpdateStatus != null )
					{
						//  Determine main branch of view problems and other activity status grids
						switch ( sAccessType )
						{
							case "RecordResult":
								sProbGridAccess = sAccessPath + "View Problems/View Problems/";
								sUpdStatusGridAccess = "CDR/Building/Status Codes/Review/Record Review Results/View Problems/View Problems/";								
								break;
							case "ReviewViewer":
								sProbGridAccess = sAccessPath + "View Problems/View Problems/";
								sUpdStatusGridAccess = "CDR/Building/Status Codes/Review/View Review/View Problems/View Problems/";								
                                break;
						}

						// Set problem grid Add/Update/Delete according to application's status
						gridProblem.CanAdd = CurrentUser.HaveAccRight(sProbGridAccess+"Add", sUpdStatusGridAccess+"Add/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);
						gridProblem.CanEdit = CurrentUser.HaveAccRight(sProbGridAccess+"Update", sUpdStatusGridAccess+"Update/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);
						gridProblem.CanDelete = CurrentUser.HaveAccRight(sProbGridAccess+"Delete", sUpdStatusGridAccess+"Delete/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);

						// Set grid visibility state
						result += ShowControl(
							this.GetDecoratedName("gReviewProblems"),
							CurrentUser.HaveAccRight(sProbGridAccess+"View Problems",sUpdStatusGridAccess+"View/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code));

						// Hide update status label if cannot add/edit/delete problems
						if(!gridProblem.CanEdit)
						{
							lblUpdateStatus.IsVisible = false;						
						}
                    }
				}
			} // if parent delegate

			return result;
		}

		/// <summary>
		/// Does the same rights check as SetAccessIdsFromRevType, but on the posted GridState, so
		/// it takes effect on every load of the primary component and not only on the first.
		/// </summary>
		protected override Result LoadPrimaryComponent()
		{
			Result result = base.LoadPrimaryComponent ();
			
			// Get the review object 
			IReview oReview = (IReview) CompList.GetByID(m_BldgReview);
			
			if ( (ParentDelegate != null) && (oReview != null) )
			{
				string sAccessPath = (string)GetDelegateProperty(ParentDelegate,"BaseAccessPath" );
				string sAccessType = (string)GetDelegateProperty(ParentDelegate,"AccessType" );

				string sProbGridAccess = "";
				string sUpdStatusGridAccess = "";

				
				if (sAccessPath != null && sAccessType != null)
				{
					GridState gridProblem = (GridState)this.GetControlValueContaining("gReviewProblems");
					
					if (gridProblem != null )
					{
						//  Determine main branch of view problems and other activity status grids
						switch ( sAccessType )
						{
							case "RecordResult":
								sProbGridAccess = sAccessPath + "View Problems/View Problems/";
								sUpdStatusGridAccess = "CDR/Building/Status Codes/Review/Record Review Results/View Problems/View Problems/";								
								break;
							case "ReviewViewer":
								sProbGridAccess = sAccessPath + "View Problems/View Problems/";
								sUpdStatusGridAccess = "CDR/Building/Status Codes/Review/View Review/View Problems/View Problems/";								
                                break;
						}

						// Set problem grid Add/Update/Delete according to application's status
						gridProblem.CanAdd = CurrentUser.HaveAccRight(sProbGridAccess+"Add", sUpdStatusGridAccess+"Add/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);
						gridProblem.CanEdit = CurrentUser.HaveAccRight(sProbGridAccess+"Update", sUpdStatusGridAccess+"Update/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);
						gridProblem.CanDelete = CurrentUser.HaveAccRight(sProbGridAccess+"Delete", sUpdStatusGridAccess+"Delete/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code);

						// Enable/disable grid according to app. status access right
						result += ShowControl(
							this.GetDecoratedName("gReviewProblems")+"_Outer",
							CurrentUser.HaveAccRight(sProbGridAccess+"View Problems",sUpdStatusGridAccess+"View/Status/"+oReview.BuildingApplication.BuildingApplicationStatus.Code));
						
						// Hide update status label if not editable
						string controlName = GetControlName("lblUpdateStatus");

						// GetControlName returns an empty string when no control value ends with
						// the name, so the label is left alone.
						if(!controlName.Equals(NullDefault.StringDefault))
						{	
							if(!gridProblem.CanEdit)
                                SetControlAttribute(controlName, "Visible", false);
							else
                                SetControlAttribute(controlName, "Visible", true);
						}	
	                }
				}
			} // if parent delegate

			return result;
		} 

		private string GetControlName(string sName)
		{
			string sRet = "";
			System.Collections.IDictionaryEnumerator clientEnum = this.VContext.ControlValues.GetEnumerator();			
			if(clientEnum != null)
			{
				while(clientEnum.MoveNext())
				{
					// Found an entry, set the return key and get out of loop
					if(clientEnum.Key.ToString().EndsWith(sName))
					{
						sRet = clientEnum.Key.ToString();
						break;
					}
				}
			}
			return sRet;
		}

        /// <summary>
        /// BldgCVTypePopup
        /// </summary>
        /// <returns></returns>
        public Result BldgCVTypePopup()
        {
            Result result = Result.Success;
            IReview oBldgReview = (IReview)CompList.GetByID(m_BldgReview);
            if (oBldgReview != null)
            {
                // Saves the caller's source id so PopupClosed can write the picked key back into
                // that control.
                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
                // pop-up the applet view of the grid in a modal dialog
                result = CallChildApplet("Welririx.CDR.Building.BldgCodeViolationTypePopupApplet",
                    new EventDelegate(this.PopupClosed),
                    true);
                   
            }
            else
            {
                OpenMessageBox("Unable to load Review component.");
            }
            return result;
        }

		/// <summary>
		/// PopupClosed
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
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
				// A popup closed without a selection leaves the source control unchanged; the
				// session entry has already been removed either way.
				if (gridState.SelectedKey != null)
				{
					return this.SetControlValue(sControlID, Welririx.Core.Converter.CastToString(gridState.SelectedKey));
				}
			}

			// Other wise it is just a straight close type thing.
			return Result.Success;
		}

	public Result OnClickResolveProblems()
	{
		Result result = Result.Success;
		string sGridName = GetDecoratedName("gReviewProblems");
		GridState gridProblemState = GetControlValue(sGridName) as GridState;

		// Opens the resolve screen only when at least one row is selected; otherwise a validation
		// message is set on the grid.
		if ( (gridProblemState != null) && ( gridProblemState.SelectedRows.Count > 0 ) )
		{
			result = CallChildApplet("Welririx.CDR.Building.BldgResolveReviewProblemApplet", 
						new EventDelegate(UpdateReviewProblemsResolutionStatus) 
						);
		}
		else
		{
			result = result + DisplayMessage("GridEntryMustBeSelected", sGridName);
		}
		

		return result;
	}

	 /// <summary>
	 /// obj is the array built by BldgResolveReviewProblemApplet.OnClickSave: date, resolution
	 /// code, resolved-by id, version, comments, in that order.
	 /// </summary>
	 public Result UpdateReviewProblemsResolutionStatus(params object[] obj)
	{
		Result result = Result.Success;

		if (obj != null && obj.Length > 0)
		{
			string sGridName = GetDecoratedName("gReviewProblems");
			GridState gridProblemState = GetControlValue(sGridName) as GridState;
			if(gridProblemState == null || (gridProblemState.SelectedRows.Count == 0)) 
			{
				return result; 
			}


			GridState.GridRowCollection orows = gridProblemState.SelectedRows;
			IReviewProblemCollection reviewProblems = (IReviewProblemCollection) this.NewComponent("Welririx.CDR.Building.ReviewProblemCollection", this.CurrentUser);
			
			if (reviewProblems != null)
			{               
				foreach (GridState.GridRow row in orows)
				{
					GridState.GridCell cell = row.Cells.GetByInternalColumnID("ReviewProblemKey");			

					// Stops at the first failed load or at a key column bound to something else;
					// rows already gathered are still not saved, because the bulk update only runs
					// when result is a success.
					if(!result.IsSuccess || !cell.Column.Bind.Equals("ReviewProblemKey"))
					   break;

					IReviewProblem problem = (IReviewProblem) this.NewComponent("Welririx.CDR.Building.ReviewProblem", this.CurrentUser);
					
					if(problem != null)
					{
						problem.ReviewProblemKey = Converter.CastToInt(cell.Value);
						
						result += problem.LoadByKey();
						if (result.IsSuccess == true)
						{
							DateTime dtResolutionDate = (DateTime)obj[0];
							string sResolution = Converter.CastToString(obj[1]);
							string sResolvedBy = Converter.CastToString(obj[2]);
							string sResolutionVersion= Converter.CastToString(obj[3]);
							string sAdditionalComments= Converter.CastToString(obj[4]);

							// A default value in any field means "leave unchanged", so one dialog
							// can update selected fields across many problems.
							if ( !dtResolutionDate.Equals(NullDefault.DateTimeDefault) )
							{
								problem.ResolutionDate = dtResolutionDate;
							}

							if ( !sResolution.Equals(NullDefault.StringDefault) )
							{
								problem.Resolution.Code = sResolution;
							}

							if ( !sResolvedBy.Equals(NullDefault.StringDefault) )
							{
								problem.ResolvedBy.EmployeeID = sResolvedBy;
							}

							if ( !sResolutionVersion.Equals(NullDefault.StringDefault) )
							{
								problem.ResolutionVersion = sResolutionVersion;
							}

							//Update comments.
							if(!problem.Comments.Equals(NullDefault.StringDefault))
							{
								if ( !sAdditionalComments.Equals(NullDefault.StringDefault) )
								{
									// Double breaks already in the comments are collapsed to
									// single ones, so the double break alone marks where each
									// appended comment begins; e.g. "a<br><br>b" plus "c" becomes
									// "a<br>b<br><br>c".
									problem.Comments = problem.Comments.Replace("<br><br>","<br>")+"<br><br>"+sAdditionalComments;
								}
							}
							else
							{
								// With no existing comments, the new text replaces them, even when
								// that text is itself the default.
								problem.Comments = sAdditionalComments;
							}

							reviewProblems.Add(problem);
						}
					}
				}
				if (result.IsSuccess)
				{
					// Perform bulk process for updating th problems resolution and other information.
					result += reviewProblems.ManageBulkUpdateReviewProblems();
				
					// Refresh the grids to reflect change of problems' resolution date and such...
					if (result.IsSuccess)
						result += RefreshGrids(gridProblemState);
				}

			}
		}
	return result;
	}

	public Result ReloadProblemsGrid(params object[] keys)
	{
		Result result = Result.Success;
		string sGridName = GetDecoratedName("gReviewProblems");
		GridState gridProblemState = GetControlValue(sGridName) as GridState;
		if(gridProblemState != null)
			result = RefreshGrids(gridProblemState);
		return result;
	}
			
	/// <summary>
	/// The complist is reloaded before the grid is refreshed so the grid redraws from freshly
	/// loaded problems; the refresh is skipped if the reload fails.
	/// </summary>
	private Result RefreshGrids(GridState grdProblemState)
	{
		Result result = Result.Success;
		result += RefreshComplist();
		if (result.IsSuccess)
			result += grdProblemState.Refresh(true);
		return result;
	}

}
}
