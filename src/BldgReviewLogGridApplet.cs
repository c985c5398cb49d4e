/*
 * Manages the event log grid shown for a building review, together with the modal log editor it
 * opens. SetDefaultValues registers Review and Log components. InitView, InitViewEx and
 * LoadPrimaryComponent load the review by key, and InitialLoad and LoadPrimaryComponent set the
 * grid's add, edit, delete and view rights from the parent's access settings and the application
 * status. Grid client IDs are collected into a list kept in state, which GetGridID searches by
 * suffix. OnLogAdd and OnLogChange set an add-or-update flag in state before opening the editor,
 * and OnClickSaveEventLog reads that flag to choose AddEventLog or UpdateEventLog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgReviewLogGridApplet.
	/// </summary>
	public class BldgReviewLogGridApplet : ContainedVisualApplet
	{
		#region Constant Declarations

		private const string	m_BldgReview					= "Review";
		/// <summary>
		/// Action flags for GetGridCellData: m_nActionAdd reads added rows, and any other value
		/// reads updated rows.
		/// </summary>
		private const int		m_nActionAdd					= 1;
		private const int		m_nActionUpd					= 2;

		private const string	m_GridNames						= "GridNames";
		private const string	m_Log						= "Log";
		/// <summary>
		/// State key holding true while the editor adds a log and false while it updates one.
		/// </summary>
		private const string	m_STATE_IsAddNotUpdate			= "IsAddNotUpdate";

		#endregion	

		#region Local Variables

		/// <summary>
		/// Client IDs of the grids found on the page. The list is saved to state under m_GridNames
		/// and restored from there, so it is null after RetrieveStateSettings if nothing was
		/// stored.
		/// </summary>
		private ArrayList m_GridNamesList;

		#endregion

		#region PageUrl

		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/" + "BldgReviewLogGrid.ascx";
			}
		}

		#endregion

		#region Default Values and State

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			// A fresh, empty list. RetrieveStateSettings replaces it with the value held in state.
			m_GridNamesList = new ArrayList();

			if (result.IsSuccess)
			{
				base.CompList.Add("Welririx.CDR.Building.Review", m_BldgReview);
				base.CompList.Add("Welririx.CDR.Building.Log", m_Log);
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue(m_GridNames);
			ClearStateValue(m_STATE_IsAddNotUpdate);
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);

			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue(m_GridNames, m_GridNamesList);
		}

		#endregion

		#region InitView functions

		public override Result InitView(object key)
		{
			Result result = Result.Success;

			result = base.InitView(key);
			
			// Only integer keys above 1 load a review. The review is cleared first so no earlier
			// values remain.
			if (result.IsSuccess && key != null && key is int && (int)key > 1)
			{
				IReview review = (IReview) CompList.GetByID(m_BldgReview);
				review.Clear();
				review.ReviewKey = (int) key;
				result = review.LoadByKey();
			}

			return result;
		}

		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = Result.Success;

			result = base.InitViewEx(key, ucc);

			if (result.IsSuccess)
			{
				#region 	case 57313
				if (ucc.Controls.Count > 0)
				{							
					// Grids are looked for two levels down, among the children of each control in
					// the container.
					foreach (Control child in ucc.Controls)
					{
						foreach (Control gridControl in child.Controls)
						{
							if (gridControl != null)
							{
								Grid grid = gridControl as Grid;
								if (grid != null && m_GridNamesList != null && grid.ClientID.Length > 0)	
								{
									m_GridNamesList.Add(grid.ClientID);
								}	
							}
						}
					}
				}
				#endregion 	case 57313

				if (key != null && key is int && (int)key > 1)
				{
					IReview review = (IReview) CompList.GetByID(m_BldgReview);
					review.Clear();
					review.ReviewKey = (int) key;
					result = review.LoadByKey();
				}
				
			}

			return result;
			
		}

		#endregion

		#region Applet Overides

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			//Limit access to inspections inside this application route
			string ParentAppletID = this.ParentDelegate.AppletID;
			
			Grid grdEventLog = (Grid)this.FindControl("gEventLog");

			if (grdEventLog != null)
			{
				// The parent applet ID is compared in upper case, so casing does not matter. Other
				// parents get no access rights applied here.
				if (ParentAppletID.ToUpper().IndexOf("BLDGREVIEWRECORDRESULT") != -1)
				{
					result = result + SetAccessIdsFromRevType();
				}
				else if (ParentAppletID.ToUpper().IndexOf("BLDGREVIEWVIEWER") != -1)
				{
					result = result + SetAccessIdsFromRevType();
				}

				//Store a list of grid ID that we have encountered on the page
				if (m_GridNamesList != null && grdEventLog.ClientID.Length > 0)	//getting ClientID (and not ID) as a work around					
				{
					// Storing the client ID lets GetGridID match by suffix: a client ID such as
					// 'outer_gEventLog' is found for 'gEventLog'.
					m_GridNamesList.Add(grdEventLog.ClientID);
				}
			}
			
			return result;
	
		}

		public override Result OnValidate()
		{
			Result result = Result.Success;

			result = base.OnValidate();

			return result;
		}


		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("BldgReviewLogGrid.ascx", "Welririx.CDR.Building.Review", m_BldgReview));

			return Result.Success;
		}
		
		#endregion
		#region onClick Events

		/// <summary>
		/// Runs only when page validation passes. If the add-or-update flag is missing, neither
		/// save runs, yet the flag is cleared and the editor still closes with
		/// 'UpdateEventLogGrid', the name of the refresh handler below.
		/// </summary>
		public Result OnClickSaveEventLog(params object[] obj)
		{
			Result result = Result.Success;


			if (ValidatePageControls())
			{					
				ILog log = (ILog)CompList.GetByID(m_Log);
	
				if(log != null)
				{
					IReview review = (IReview)CompList.GetByID(m_BldgReview);

					if(review != null && GetStateValue(m_STATE_IsAddNotUpdate) != null)
					{
						bool bAdd = (bool)GetStateValue(m_STATE_IsAddNotUpdate);

						if(!bAdd)
						{
							result = result + UpdateEventLog(log, review);
						}
						else
						{
							result = result + AddEventLog(log, review);
						}
					}

					if (result.IsSuccess)
					{
						ClearStateValue(m_STATE_IsAddNotUpdate);
						CloseModalView("UpdateEventLogGrid");
					}
				}
			}
			return result;

		}

		public Result UpdateEventLogGrid(params object[] obj)
		{
			Result result = Result.Success;

			// Reloads the review and refreshes the log grid from the server.
			IReview review = (IReview)CompList.GetByID(m_BldgReview);

			if(review != null)
			{			
				result = result + review.LoadByKey();

				if (result.IsSuccess)
				{	
					Welririx.UI.Web.Controls.GridState gridState = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gEventLog");
					
					if (gridState != null)
					{
						gridState.Refresh(true);
					}
				}
			}

			return result;
		}

		public Result AddEventLog(ILog eventlog, IReview review)
		{
			Result result = Result.Success ;

			// A new log is tied to the review and to the review's building application before it
			// is added.
			eventlog.Review.ReviewKey = review.ReviewKey;
			eventlog.BuildingApplication.BuildingApplicationKey = review.BuildingApplication.BuildingApplicationKey;

			result = result + eventlog.AddLog();

			return result;
		}

		public Result UpdateEventLog(ILog eventlog, IReview review)
		{
			Result result = Result.Success ;

			result = result + eventlog.UpdateLog();

			return result;
		}

		public Result OnCloseLogGrid()
		{
			Result result = Result.Success;
			result = CloseModalView(false, false);
			return result;
		}

		public Result OnLogAdd()
		{	
			Result result  = Result.Success;

			ILog log = (ILog)CompList.GetByID(m_Log);

			if (log != null)
			{
				
				// The log is cleared so the editor starts empty, and the flag marks the save as an
				// add.
				result = result + log.Clear();
				SaveStateValue(m_STATE_IsAddNotUpdate, true);
				result = result + OpenModalWindow(base.PagePath + "/" + "BldgReviewLogGridUpdate.aspx",620,436,m_Log);
			}

			return result;
		}

		public Result OnLogChange(params object[] obj)
		{
			Result result  = Result.Success;

			if (obj != null)
			{
				ILog log = (ILog)CompList.GetByID(m_Log);

				if (log != null)
				{
					// Clear the log
					result = result + log.Clear();

					if (result.IsSuccess)
					{
						GridState gstData = (GridState)GetControlValueContaining("gEventLog");
						// obj[0] must be the boxed int key of the chosen log. The flag is set to
						// update only after the log loads.
						log.LogKey = (int)obj[0];
						result = result + log.LoadByKey();
						
					}
					if (result.IsSuccess)
					{
						SaveStateValue(m_STATE_IsAddNotUpdate, false);
						result = result + OpenModalWindow(base.PagePath + "/" + "BldgReviewLogGridUpdate.aspx",620,436,m_Log);
					}
				}
			}
			return result ;
		}

		public Result OnLogDelete()
		{		
			Result result  = Result.Success;

			// Deletion uses a fresh Log component, leaving the one in the component list
			// untouched.
			ILog log = (ILog)NewComponent("Welririx.CDR.Building.Log");
			// GetGridID never returns null; it returns "" when no name in the list matches.
			string gridName = GetGridID("gEventLog");

			if(gridName != null)
			{		
				object gridControlValue = GetControlValue(gridName);

				if (gridControlValue is Welririx.UI.Web.Controls.GridState)
				{
					ArrayList deletedKeys = ((Welririx.UI.Web.Controls.GridState)gridControlValue).DeletedKeys;
					string key;

					// Only a single deleted key is acted on. Zero or several keys skip the delete,
					// but the grid is still refreshed below.
					if(deletedKeys.Count == 1)
					{
						key = deletedKeys[0].ToString();
						
						try
						{
							// A key that is not a valid integer becomes an error result carrying
							// the exception message, and nothing is deleted.
							log.LogKey = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(key);
						}
						catch (Exception ex)
						{
							result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
						}


						// Keys of 1 or less are neither loaded nor deleted.
						if(result.IsSuccess && log.LogKey > 1)
						{
							result = log.LoadByKey();


							if(result.IsSuccess)
							{
								result = log.Delete();
							}
						}
					}

					IReview review = (IReview)CompList.GetByID(m_BldgReview);

					// The review is reloaded and the grid refreshed whenever the review key is
					// above 1, whatever happened to the delete.
					if(review != null && review.ReviewKey > 1)
					{
						review.LoadByKey();

						Welririx.UI.Web.Controls.GridState gridState = (Welririx.UI.Web.Controls.GridState)GetControlValue(gridName);
			
						if (gridState != null)
						{

							gridState.Refresh(true);
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Returns the value of the first cell bound to sBind in the grid's single added or updated
		/// row. With no matching cell, no grid state, or a row count other than one, it returns an
		/// empty string.
		/// </summary>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string sFound = "";
			string sGrid = "";

			// Check the grid passed in
			if (sGridName != null && sGridName.Length > 0)
			{
				sGrid = GetGridID(sGridName);

				if (sGrid != null)
				{
					Welririx.UI.Web.Controls.GridState gridState = this.GetControlValue(sGrid) as Welririx.UI.Web.Controls.GridState;

					if (gridState != null)
					{
						Welririx.UI.Web.Controls.GridState.GridRowCollection gridRows = null;

						if (nActionFlag == m_nActionAdd)
						{
							gridRows = gridState.AddedRows;
						}
						else
						{
							gridRows = gridState.UpdatedRows;
						}

						if (gridRows.Count == 1)
						{
							foreach (Welririx.UI.Web.Controls.GridState.GridCell gcValue in gridRows[0].Cells)
							{
								if (gcValue.Column.ID != null && (gcValue.Column.Bind.CompareTo(sBind) == 0))
								{
									sFound = gcValue.Value.ToString() ;
									break;
								}
							}
						}
					}
				}
			}

			return sFound;
		}

		/// <summary>
		/// Returns the first stored client ID that ends with sGridID, or an empty string if none
		/// does.
		/// </summary>
		private string GetGridID(string sGridID)
		{
			string sGridName = "";

			for (int i = 0; i < m_GridNamesList.Count; i++)
			{	
				if (((string)m_GridNamesList[i]).EndsWith(sGridID))
				{
					sGridName = (string)m_GridNamesList[i];
					break;
				}
			}
			
			return sGridName;
		}

		/// <summary>
		/// This function is responsible for setting the accessid on the EventLog. This is 
		/// done in order to make sure that this grid is only accesiible from the review menus.
		/// </summary>
		private Result SetAccessIdsFromRevType()
		{			
			Result result = Result.Success;

			if (this.ParentDelegate != null)
			{							
				// Both values come from the parent, and both must be present, or no rights are
				// set.
				string sAccessPath = (string)this.GetDelegateProperty(this.ParentDelegate, "BaseAccessPath");
				string sAccessType	= (string)this.GetDelegateProperty(this.ParentDelegate, "AccessType");
				string sAccessBasePath = "";

	
				if (sAccessPath != null && sAccessType != null)
				{	
					bool add = false;
					bool update = false;
					bool delete = false;
					bool view = false;

					// AccessType picks the status-code right tree. Any other value leaves the base
					// path empty.
					switch (sAccessType)
					{
						case "RecordResult": 
							sAccessBasePath = "CDR/Building/Status Codes/Review/Record Review Results/View Log/View Log/";
							break;

						case "ReviewViewer":
							sAccessBasePath = "CDR/Building/Status Codes/Review/View Review/View Log/View Log/";
							break; 
					}
		
					IReview review =(IReview)CompList.GetByID(m_BldgReview);

					if (review != null)
					{
						// Each right is checked against a path under the parent's base path and a
						// status-specific path. For AccessType 'ReviewViewer' and status code 'X',
						// the add check uses 'CDR/Building/Status Codes/Review/View Review/View
						// Log/View Log/Add/Status/X'. Without a review, all four rights stay
						// false.
						add		= CurrentUser.HaveAccRight(sAccessPath + "View Log/View Log/Add", sAccessBasePath + "Add/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code);
						update	= CurrentUser.HaveAccRight(sAccessPath + "View Log/View Log/Update", sAccessBasePath + "Update/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code);
						delete	= CurrentUser.HaveAccRight(sAccessPath + "View Log/View Log/Delete", sAccessBasePath + "Delete/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code);
						view	= CurrentUser.HaveAccRight(sAccessPath + "View Log/View Log/View Log", sAccessBasePath + "View/Status/" + review.BuildingApplication.BuildingApplicationStatus.Code);
					}
				
					// Rights go on the Grid control when it is present. Otherwise they go on the
					// posted grid state, whose visibility is set through the '_Outer' wrapper
					// control.
					Grid gdEventLog = (Grid)FindControl(GetDecoratedName("gEventLog"));
			
					if (gdEventLog != null)
					{
						gdEventLog.CanAdd   = add;
						gdEventLog.CanEdit  = update;
						gdEventLog.CanDelete = delete;
						result = result + ShowControl(GetDecoratedName("gEventLog"), view);
					}
					else
					{
						GridState gsGrid = GetControlValContaining<GridState>(GetDecoratedName("gEventLog"));
						if (gsGrid != null)
						{
							gsGrid.CanAdd   = add;
							gsGrid.CanEdit  = update;
							gsGrid.CanDelete = delete;
							result = result + ShowControl(GetDecoratedName("gEventLog") + "_Outer" , view);
						}
					}
				}
			}	
			return result;
		}
		#endregion

		#region LoadPrimaryComponent
		protected override Result LoadPrimaryComponent()
		{
			Result result = Result.Success;

			IReview rev = (IReview)CompList.GetByID(m_BldgReview);
			
			if(rev != null)
			{
				rev.Clear();

				// PrimaryKey must hold an int. Access rights are reapplied only if the review
				// loaded successfully.
				rev.ReviewKey = (int)PrimaryKey;
				result = rev.LoadByKey();

				GridState gstData =(GridState)GetControlValueContaining("gEventLog");

				if (gstData != null)
				{
					gstData.Refresh(true);
				}
			}

			if(result.IsSuccess)
			{
				result = SetAccessIdsFromRevType();
			}

			return result;
		}

		#endregion
	}
}
