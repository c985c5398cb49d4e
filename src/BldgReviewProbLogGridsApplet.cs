namespace Welririx.CDR.Building
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Web.UI;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Resources;

	/// <summary>
	/// BldgReviewProbLogGridsApplet summary
	/// </summary>
	public class BldgReviewProbLogGridsApplet : ContainedVisualApplet
	{
		#region member variable

		/// <summary>
		/// BldgReview Component Name
		/// </summary>
		private const string m_BldgReview = "Review";

		/// <summary>
		/// Add Action
		/// </summary>
		private const int m_nActionAdd = 1;

		/// <summary>
		/// Update Action
		/// </summary>
		private const int m_nActionUpd = 2;


		/// <summary>
		/// Grid Names
		/// </summary>
		private const string m_GridNames = "GridNames";

		/// <summary>
		/// List for saving the all grids to allow access from AssertControl
		/// </summary>
		private ArrayList m_GridNamesList;

		#endregion

		#region Overridden methods

		/// <summary>
		/// Gets the path for the user control
		/// </summary>
		protected override string PageUrl
		{
			// The applet hosts this user control; the file name must match the .ascx beside this
			// code-behind.
			get { return PagePath + "/BldgReviewProbLogGrids.ascx"; }
		}

		/// <summary>
		/// Sets the default values of the comp, used in initialisation before initialload
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			// The base defaults run first; the component list is only filled when they succeed.
			Result result = base.SetDefaultValues();

			// This has to be created here, because CleanupStateSettings will be called before RetrieveStateValue ever is
			m_GridNamesList = new ArrayList();

			// m_GridNamesList is created even on failure so CleanUpStateSettings and
			// SaveStateSettings never see null.
			if (result.IsSuccess)
			{
				// create and use components
				CompList.Add("Welririx.CDR.Building.Review", m_BldgReview);
			}
			return result;
		}

		/// <summary>
		/// Clear all state settings
		/// This method is called at the end of onexit
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Base cleanup runs first, then the grid name list is dropped from state so a later
			// visit starts empty.
			base.CleanUpStateSettings();
			// Remove State information
			ClearStateValue(m_GridNames);
		}

		/// <summary>
		/// Restore state settings
		/// This method is called before button handlers are called when not InitView or initialLoad
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			// Replaces the list built in SetDefaultValues with the saved one; if nothing was saved
			// this is null and the later Add calls are skipped by their null checks, while
			// GetGridID would throw on a null list.
			m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);
			return result;
		}

		/// <summary>
		/// Stores the state settings
		/// This method is called at the end of OnValidate, OnInitViewEx and OnInitView
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			// Saves the same list instance, so names added during InitialLoad or InitViewEx
			// survive to the button handlers.
			SaveStateValue(m_GridNames, m_GridNamesList);
		}

		/// <summary>
		/// InitView is used to initialize the page in view mode, comp is loaded already
		/// </summary>
		/// <param name="key">Key of the Object to View</param>
		public override Result InitView(object key)
		{
			Result result = Result.Success;
			result = base.InitView(key);

			// Only an int key above 1 loads the review; keys 0 and 1 and non-int keys leave the
			// component as it was, since 1 is also used as the add action value.
			if (result.IsSuccess && key != null && key is int && (int)key > m_nActionAdd)
			{
				IReview objBldgReview = (IReview)CompList.GetByID(m_BldgReview);

				// Clear before setting the key so fields from an earlier load do not mix into this
				// one.
				objBldgReview.Clear();
				objBldgReview.ReviewKey = (int)key;
				result = objBldgReview.LoadByKey();
			}
			return result;
		}

		/// <summary>
		/// Called at the end of initialload, at this point you should do any queries that require
		/// comp info.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			// sAppletID is read but not used further here.
			string sAppletID = ParentDelegate.AppletID;

			Grid gridReviewProblem = (Grid)FindControl("gReviewProblems");

			// Records the problems grid client ID, for example a name ending in "gReviewProblems",
			// so GetGridID can map the short name to it.
			if (gridReviewProblem != null && m_GridNamesList != null && gridReviewProblem.ClientID.Length > 0)
			{
				m_GridNamesList.Add(gridReviewProblem.ClientID);
			}
			return result;
		}

		/// <summary>
		/// InitViewEx is used to initialize the applet in viewEx mode. viewex is used to
		/// initialize the comp and to pass the comp instance to the webpage. The applet initialization
		/// is then executed
		/// </summary>
		/// <param name="key">Object to View</param>
		/// <param name="ucc">The UserControlContainer object for the current applet</param>
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = Result.Success;

			result = base.InitViewEx(key, ucc);
			if (result.IsSuccess)
			{
				IReview objBldgReview;

				// Walks two levels, sub-applet controls and their direct children; grids nested
				// deeper are not recorded.
				if (ucc.Controls.Count > 0)
				{
					foreach (Control SubAppletCtrl in ucc.Controls)
					{
						foreach (Control control in SubAppletCtrl.Controls)
						{
							if (control != null)
							{
								Grid grid = control as Grid;
								// Every grid found is appended, so the same client ID can appear
								// more than once across calls; GetGridID stops at the first match.
								if (grid != null && m_GridNamesList != null && grid.ClientID.Length > 0)
								{
									m_GridNamesList.Add(grid.ClientID);
								}
							} // end of (control != null)
						} //end of (SubAppletCtrl.Controls);
					} // end of 	foreach (SubAppletCtrl in ucc.Controls)
				}
				// Same key rule as InitView: only an int above 1 loads the review.
				if (key != null && key is int && (int)key > m_nActionAdd)
				{
					objBldgReview = (IReview)CompList.GetByID(m_BldgReview);

					objBldgReview.Clear();
					objBldgReview.ReviewKey = (int)key;
					result = objBldgReview.LoadByKey();
				}
			}
			return result;
		}

		/// <summary>
		/// OnValidate is called just before the button action is to be taken, OnValidate is used to
		/// validate the input before the component is to be saved
		/// </summary>
		public override Result OnValidate()
		{
			Result result = Result.Success;
			result = base.OnValidate();

			return result;
		}
		#endregion Overridden methods

		#region Log Event
		/// <summary>
		/// AddOrUpdateLog
		/// </summary>
		private Result DoAddOrUpdateLog(int nAction)
		{
			Result result = Result.Success;
			string sLogKey;
			string sDateTime;

			//Instantiate a component and its required child components
			ILog objLog = (ILog)NewComponent("Welririx.CDR.Building.Log");

			// Get the current gridname
			string sGridName = "gEventLog";
			IReview objBldgReview = (IReview)CompList.GetByID(m_BldgReview);

			if (objBldgReview != null)
			{
				// Get the pkey of the log that's saved in the grid
				if (nAction == m_nActionUpd)
				{
					// Update reads the key from the single updated row; an empty or non-numeric
					// cell sets error 1004, and the later steps skip the save.
					sLogKey = GetGridCellData("LogKey", sGridName, m_nActionUpd);
					try
					{
						objLog.LogKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sLogKey);
					}
					catch (Exception ex)
					{
						// value is not in the right format
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
					objLog.LoadByKey();
				}
				else
				{
					// A new log hangs off the current review and takes its building application
					// from the freshly loaded review.
					objLog.Review = objBldgReview;
					objLog.Review.LoadByKey();
					objLog.BuildingApplication = objLog.Review.BuildingApplication;
				}

				//Set LogCode objLog.LogType
				objLog.LogType.Code = GetGridCellData("LogType.Code", sGridName, nAction);

				// An unparsable start time sets error 1004; later steps check result and skip the
				// stop time, comments and save.
				sDateTime = GetGridCellData("StartDateTime", sGridName, nAction);
				try
				{
					objLog.StartDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sDateTime);
				}
				catch (Exception ex)
				{
					// value is not in the right format
					result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
				}

				// Set StartedBy objLog.StartedBy
				objLog.StartedBy.EmployeeID = GetGridCellData("StartedBy.EmployeeID", sGridName, nAction);

				if (result.IsSuccess)
				{
					sDateTime = GetGridCellData("StopDateTime", sGridName, nAction);
					try
					{
						objLog.StopDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sDateTime);
					}
					catch (Exception ex)
					{
						// value is not in the right format
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
				}

				//Set StoppedBy objLog.StoppedBy
				objLog.StoppedBy.EmployeeID = GetGridCellData("StoppedBy.EmployeeID", sGridName, nAction);

				//Set objLog.Comments
				if (result.IsSuccess)
				{
					objLog.Comments = GetGridCellData("Comments", sGridName, nAction);
				}

				//if the Review is added via the BuildingApplicationFlow Applet, Add the ApplicationCode Value Manually
				if (objBldgReview.BuildingApplication.BuildingApplicationKey > m_nActionAdd)
				{
					objLog.BuildingApplication.BuildingApplicationKey = objBldgReview.BuildingApplication.BuildingApplicationKey;
				}
				// ADD or Update to the records
				if (result.IsSuccess)
				{
					if (nAction == m_nActionUpd)
					{
						if (result.IsSuccess)
						{
							result = objLog.UpdateLog();
						}
					}
					else
					{
						if (result.IsSuccess)
						{
							result = objLog.AddLog();
						}
					}
				}

				// Reload component and refresh grid
				if (objBldgReview.ReviewKey > m_nActionAdd)
				{
					String sGridRealID;
					sGridRealID = GetGridID(sGridName);
					GridState gridstate = (GridState)GetControlValue(sGridRealID);
					if (gridstate != null)
					{
						gridstate.Refresh(true);
					}
					objBldgReview.LoadByKey();
				}
			}
			return result;
		} // End of DoAddOrUpdateLog

		/// <summary>
		/// Called when an Log btnAdd button is clicked
		/// </summary>
		public Result OnLogAdd()
		{
			Result result = Result.Success;
			result = DoAddOrUpdateLog(m_nActionAdd);
			return result;
		} //End of method OnLogAdd

		/// <summary>
		/// Called when a Log Update button is Clicked
		/// </summary>
		public Result OnLogChange()
		{
			Result result = Result.Success;
			result = DoAddOrUpdateLog(m_nActionUpd);
			return result;
		} //End of OnLogChange

		/// <summary>
		/// Called when a Log Delete button is Clicked
		/// </summary>
		public Result OnLogDelete()
		{
			Result result = Result.Success;

			//Instantiate a component and its required child components
			ILog objLog = (ILog)NewComponent("Welririx.CDR.Building.Log");

			// GetGridID returns "" rather than null when nothing matches, so this check only
			// guards a null list entry.
			String sGridID = GetGridID("gEventLog");
			string sDeleteId;
			if (sGridID != null)
			{
				object objGridState = GetControlValue(sGridID);
				if (objGridState is GridState)
				{
					ArrayList alDeletedKeys = ((GridState)objGridState).DeletedKeys;
					// Exactly one deleted row is handled; zero or several deletions change nothing
					// but still refresh the grid.
					if (alDeletedKeys.Count == 1)
					{
						sDeleteId = alDeletedKeys[0].ToString();
						try
						{
							objLog.LogKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sDeleteId);
						}
						catch (Exception ex)
						{
							// value is not in the right format
							result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
						}

						// Keys of 1 or below are not deleted, matching the key rule used for
						// loading.
						if (result.IsSuccess && objLog.LogKey > m_nActionAdd)
						{
							// Load and delete share one transaction; any failure rolls back both.
							objLog.BeginTransaction();
							result = objLog.LoadByKey();
							if (result.IsSuccess)
							{
								result = objLog.Delete();
							}

							if (result.IsSuccess)
							{
								objLog.CommitTransaction();
							}
							else
							{
								objLog.RollBackTransaction();
							}
						}
					}

					// Reload component and refresh grid
					IReview objBldgReview = (IReview)CompList.GetByID(m_BldgReview);
					if (objBldgReview != null)
					{
						if (objBldgReview.ReviewKey > m_nActionAdd)
						{
							GridState gridstate = (GridState)GetControlValue(sGridID);
							if (gridstate != null)
							{
								gridstate.Refresh(true);
							}
							objBldgReview.LoadByKey();
						}
					}
				} // End of objGridState is GridState
			} // End of sGridID is not null
			return result;
		} //End of method OnLogDelete()

		#endregion Log Event

		#region Review Problem Event
		/// <summary>
		/// Both OnProblemAdd and OnProblemChange functions reference this function
		/// </summary>
		private Result DoAddOrUpdateProblem(int nAction)
		{
			Result result = Result.Success;
			String sProblemKey;
			String sDate;

			IReviewProblem objReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.Building.ReviewProblem");

			// Get the current gridname
			string sGridName = "gReviewProblems";
			IReview objBldgReview = (IReview)CompList.GetByID(m_BldgReview);

			if (objBldgReview != null)
			{
				if (nAction == m_nActionUpd)
				{
					// To Update anything, we have to get the old pkey first
					sProblemKey = GetGridCellData("ReviewProblemKey", sGridName, m_nActionUpd);
					try
					{
						objReviewProblem.ReviewProblemKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sProblemKey);
					}
					catch (Exception ex)
					{
						// value is not in the right format
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
					objReviewProblem.LoadByKey();
				}
				else
				{
					objReviewProblem.Review = objBldgReview;
					objReviewProblem.Review.LoadByKey();
				}

				// Set Review Problem Information
				//Set objReviewProblem.CodeViolation
				objReviewProblem.CodeViolation.Code = GetGridCellData("CodeViolation.Code", sGridName, nAction);

				//Set objReviewProblem.RecordedDate
				sDate = GetGridCellData("RecordedDate", sGridName, nAction);
				try
				{
					objReviewProblem.RecordedDate = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sDate);
				}
				catch (Exception ex)
				{
					// value is not in the right format
					result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
				}

				// set recordBy objReviewProblem.RecordedBy
				if (result.IsSuccess)
				{
					// Version and employee values are stored as the raw grid strings, with no
					// parsing.
					objReviewProblem.RecordedBy.EmployeeID = GetGridCellData("RecordedBy.EmployeeID", sGridName, nAction);
					objReviewProblem.RecordedVersion = GetGridCellData("RecordedVersion", sGridName, nAction);
				}

				// Set objReviewProblem.ResolutionDate
				if (result.IsSuccess)
				{
					// An empty resolution date fails conversion, so a problem cannot be saved
					// without one.
					sDate = GetGridCellData("ResolutionDate", sGridName, nAction);
					try
					{
						objReviewProblem.ResolutionDate = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sDate);
					}
					catch (Exception ex)
					{
						// value is not in the right format
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
				}

				// Set resolutionBy objReviewProblem.ResolvedBy
				if (result.IsSuccess)
				{
					objReviewProblem.ResolvedBy.EmployeeID = GetGridCellData("ResolvedBy.EmployeeID", sGridName, nAction);
					objReviewProblem.ResolutionVersion = GetGridCellData("ResolutionVersion", sGridName, nAction);
				}

				//Set objReviewProblem.Comments
				if (result.IsSuccess)
				{
					objReviewProblem.Comments = GetGridCellData("Comments", sGridName, nAction);
				}

				// ADD or Update to the records
				if (result.IsSuccess)
				{
					if (nAction == m_nActionUpd)
					{
						if (result.IsSuccess)
						{
							result = objReviewProblem.UpdateReviewProblem();
						}
					}
					else
					{
						if (result.IsSuccess)
						{
							result = objReviewProblem.AddReviewProblem();
						}
					}
				}

				// Reload component and refresh grid
				if (objBldgReview.ReviewKey > m_nActionAdd)
				{
					String sGridRealID;
					sGridRealID = GetGridID(sGridName);
					GridState gridstate = (GridState)GetControlValue(sGridRealID);
					if (gridstate != null)
					{
						gridstate.Refresh(true);
					}

					objBldgReview.LoadByKey();
				}
			}
			return result;
		} // End of DoAddOrUpdateProblem

		/// <summary>
		/// Called when an btnAdd button is clicked
		/// </summary>
		public Result OnProblemAdd()
		{
			Result result = Result.Success;
			result = DoAddOrUpdateProblem(m_nActionAdd);
			return result;
		} //End of method OnProblemAdd

		/// <summary>
		/// Called when an OnProblemChange event occur
		/// </summary>
		public Result OnProblemChange()
		{
			Result result = Result.Success;
			result = DoAddOrUpdateProblem(m_nActionUpd);
			return result;
		} //End of OnProblemChange

		/// <summary>
		/// Called when a Problem Delete button is Clicked
		/// </summary>
		public Result OnProblemDelete()
		{
			Result result = Result.Success;
			String sDeleteId;
			IReviewProblem objReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.Building.ReviewProblem");

			String sGridID = GetGridID("gReviewProblems");
			if (sGridID != null)
			{
				object objGridState = GetControlValue(sGridID);
				if (objGridState is GridState)
				{
					ArrayList alDeletedKeys = ((GridState)objGridState).DeletedKeys;
					if (alDeletedKeys.Count == 1)
					{
						sDeleteId = alDeletedKeys[0].ToString();
						try
						{
							objReviewProblem.ReviewProblemKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sDeleteId);
						}
						catch (Exception ex)
						{
							// value is not in the right format
							result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
						}

						// Unlike log deletion, problem deletion runs without a transaction.
						if (result.IsSuccess && objReviewProblem.ReviewProblemKey > m_nActionAdd)
						{
							if (result.IsSuccess)
							{
								result = objReviewProblem.LoadByKey();
								if (result.IsSuccess)
								{
									result = objReviewProblem.DeleteReviewProblem();
								}
							}
						}
					}

					// Reload component and refresh grid
					IReview objBldgReview = (IReview)CompList.GetByID(m_BldgReview);
					if (objBldgReview != null)
					{
						if (objBldgReview.ReviewKey > m_nActionAdd)
						{
							GridState gridstate = (GridState)GetControlValue(sGridID);
							if (gridstate != null)
							{
								gridstate.Refresh(true);
							}
							objBldgReview.LoadByKey();
						}
					}
				} // End of objGridState is GridState
			} // End of sGridID is not null
			return result;
		} //End of method OnProblemDelete
		#endregion Review Problem Event
		#region Helper function

		/// <summary>
		/// Helper function that returns the data from the grid
		/// </summary>
		/// <param name="sBind">the column that the data is retrieved from</param>
		/// <param name="sGridName">the current grid</param>
		/// <param name="nActionFlag">the current flag (add:1 or upd:2)</param>
		/// <returns>a string of the data that the grid cell has</returns>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			GridState gridstate;

			string sData = "";
			string sGridRealID = "";

			if (sGridName != null && sGridName.Length > 0)
			{
				sGridRealID = GetGridID(sGridName);
				if (sGridRealID != null)
				{
					gridstate = GetControlValue(sGridRealID) as GridState;
					if (gridstate != null)
					{
						GridState.GridRowCollection rows = null;
						if (nActionFlag == m_nActionAdd)
						{
							rows = gridstate.AddedRows;
						}
						else
						{
							rows = gridstate.UpdatedRows;
						}
						// Only a single added or updated row is read; with none or several, every
						// field comes back as "".
						if (rows.Count == 1)
						{
							foreach (GridState.GridCell cell in rows[0].Cells)
							{
								// Cells whose column has no ID are skipped even if their bind
								// matches.
								if (cell.Column.ID != null)
								{
									if (cell.Column.Bind.CompareTo(sBind) == 0)
									{
										// First column whose Bind equals sBind exactly (ordinal
										// comparison) wins.
										sData = cell.Value.ToString();
										break;
									}
								}
							}
						}
					}
				}
			}
			return sData;
		}
		#endregion Helper function
		#region GetGridID
		/// <summary>
		/// Helper function that returns the client id of a grid from the saved grid names
		/// </summary>
		/// <param name="sGridID">the grid name to be retrieved from the grids</param>
		private string GetGridID(string sGridID)
		{
			string sRealGridID = "";

			// Matches by suffix, so "gEventLog" finds any client ID ending in it; if nothing
			// matches "" is returned.
			foreach (object oGridName in m_GridNamesList)
			{
				if (((string)oGridName).EndsWith(sGridID))
				{
					sRealGridID = (string)oGridName;
					break;
				}
			}
			return sRealGridID;
		}
		#endregion GetGridID
	}
}
