/*
 * Drives a modal popup that lists the review detail types a user may add to a review and returns
 * the chosen one to the caller. SetDefaultValues registers a ReviewDetailType component. InitView
 * adds the caller's review, points the detail type at the review's type and stores the application
 * status code in state before opening the window. InitialLoad queries matching detail types into
 * the grid and disables the Select button, OnRowSelected enables it again while a row is selected,
 * and OnGridSelected closes the window with the chosen type's namespace, class name and key. With
 * RestrictResults set, rows the user lacks the add right for are filtered out.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgReviewDetailsPopupApplet.
	/// </summary>
	public class BldgReviewDetailsPopupApplet : ChildVisualApplet
	{
		const string POPUPTITLE = "Review Detail Types";
		const string m_DETAIL = "ReviewDetailType";
		const string m_REVIEW = "Review";
        const string ReviewDetailTypeMoniker	= "Welririx.CDR.Building.ReviewDetailType";
		const string ReviewMoniker				= "Welririx.CDR.Building.Review";
		const string NavigationBarSelectButtonID = "NavBarSelectButton";
		const string ReviewDetailTypeGridID = "ReviewDetailTypeGrid";

		//Must initiailize components of the applet in SetDefaultValues, which this
		//method will call.
		public BldgReviewDetailsPopupApplet() : base()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/BldgReviewDetailsPopup.aspx";
			}
		}

		/// <summary>
		/// Kept in applet state so it survives between requests, and a missing value reads as
		/// false. When true, LoadReviewDetailType drops the detail types the user may not add.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				return (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults")) ;
			}
			set
			{
				SaveStateValue("RestrictResults", value);
			}
		}

		/// <summary>
		/// Mirrors the Select button's disabled flag in state, and a missing value reads as false.
		/// </summary>
		protected bool SelectBtnDisabled
		{
			get 
			{
				if (GetStateValue("SelectBtnDisabled") == null)
				{
					return false;
				}
				else
				{
					return (bool)GetStateValue("SelectBtnDisabled");
				}
			}

			set 
			{
				SaveStateValue("SelectBtnDisabled", value);
			}
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			//The purpose of ReviewDetailType is to create a list of ReviewDetailTypes that apply to this review. Therefore
			//a line item will not be entered in the Activity Detail table for the ReviewDetailType, but will 
            //be for the Review which is receiving the additional workflows.
			if (result.IsSuccess)
			{
                // The detail type is registered under m_DETAIL so that InitView and InitialLoad
                // can fetch it with CompList.GetByID.
                base.CompList.Add(ReviewDetailTypeMoniker, m_DETAIL);
			}

			return result;
		}

		/// <summary>
		/// Clears the three state keys this applet writes, on top of whatever the base class
		/// clears.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("RestrictResults");
			ClearStateValue("StatusCode");
			ClearStateValue("SelectBtnDisabled");
		}

		/// <summary>
		/// Opens the popup without a review, so no status code is saved. If RestrictResults is set
		/// in state, LoadReviewDetailType then excludes every row.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;

			try
			{
				result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}
 
		public override Result InitView(object oReview)
		{
			Result result = Result.Success;
			
			try
			{
                // oReview must implement IReview, or the cast throws and the error box is shown
                // instead of the popup.
                base.CompList.Add((IReview)oReview, m_REVIEW);

				IReviewDetailType reviewDetailType = (IReviewDetailType) base.CompList.GetByID(m_DETAIL);
				
				if (reviewDetailType != null)
				{
					// The detail type takes the review's type key and reloads that type, so
					// LoadReviewDetailType can filter by the type's application type.
					reviewDetailType.ReviewType.ReviewTypeKey = (((IReviewBase)oReview).ReviewType.ReviewTypeKey);
					reviewDetailType.ReviewType.LoadByKey();
				}

				// Saved for LoadReviewDetailType, which checks add rights against this status
				// code.
				SaveStateValue("StatusCode", ((IReviewBase)oReview).BuildingApplication.BuildingApplicationStatus.Code);

				result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		public Result InitView(object oReview, bool restrictResults)
		{
			// Saved to state first, because LoadReviewDetailType reads it from state rather than
			// taking it as a parameter.
			RestrictResults = restrictResults;
			return InitView(oReview);
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			
			result = result + base.InitialLoad();

			IReviewDetailType reviewDetailType = (IReviewDetailType)base.CompList.GetByID(m_DETAIL);

			if (reviewDetailType != null)
			{
				result = result + LoadReviewDetailType(reviewDetailType);		
			}

			if (result.IsSuccess)
			{
				// The button starts disabled because no grid row is selected yet, and
				// OnRowSelected changes it as the selection changes.
				SelectBtnDisabled = true;
				result = result + Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			}

			return result;

		}

		public Result OnRowSelected()
		{
			Result result = Result.Success;
			

			bool bSelectBtnDisabled = false;

			Welririx.UI.Web.Controls.GridState gstData = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(ReviewDetailTypeGridID);
			
			if (gstData != null)
			{
				// Disabled when no row is selected. If the grid value can't be found, the button
				// is enabled.
				bSelectBtnDisabled = !(gstData.SelectedRows.Count > 0);
			}

			SelectBtnDisabled = bSelectBtnDisabled;
			result = result + Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, bSelectBtnDisabled));

			return result;
		}

		public Result OnGridSelected()
		{
			// Defaults returned when nothing is selected: two empty strings and 1.
			object[] closeArgs = new object[] {"", "", 1};
			Welririx.UI.Web.Controls.GridState gstData = (Welririx.UI.Web.Controls.GridState)GetControlValue(ReviewDetailTypeGridID);

			if (gstData.SelectedRows.Count > 0)
			{
				//If we have more than one selected, pick the first one
				//We are confident there is at least one GUI row
				string sClassName = gstData.SelectedRows[0].Cells["ReviewDetailType.ClassName"].Value.ToString();

				if (sClassName.Length > 0)
				{
					// The objects to constituting the moniker
					closeArgs[0] = sClassName.Substring(0, sClassName.LastIndexOf("."));
					closeArgs[1] = sClassName.Substring(sClassName.LastIndexOf(".") + 1);
				}
				// The third slot takes the grid's selected key even when the class name is empty.
				closeArgs[2] = gstData.SelectedKey; 
			}

			return CloseModalView(closeArgs);
		}

		/// <summary>
		/// Queries detail types into the grid. The base filter is chosen by application type. Under
		/// RestrictResults, a second query adds a NOT IN filter built from the first result.
		/// </summary>
		private Result LoadReviewDetailType(IReviewDetailType reviewDetailType)
		{
			Result result = Result.Success;
			SqlBuilder cmd = new SqlBuilder(reviewDetailType.UserInfo.UsersDefaultProvider);

			cmd.InitializeQuery();
			DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();

			// A type key above General restricts rows to that application type. Otherwise any
			// detail type with a class name qualifies.
			if (reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey > (int)ApplicationType.ApplicationTypes.General)
			{
				dbOperativeCollection.Add(new IDOperativeByCommonID(CommonID, "ReviewDetailType.ReviewType.ApplicationType", ComparisonOperator.Equal, reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey));
			}
			else
			{
				dbOperativeCollection.Add(new IDOperativeByCommonID(CommonID, "ReviewDetailType.ClassName", ComparisonOperator.IsNotNull, "null"));

			}

			if (dbOperativeCollection.Count > 0)
			{
				cmd.SetAllWhereOperatives(dbOperativeCollection);
			}

			// Add the tables to the query
			cmd.AddTableToQuery(CommonID, m_DETAIL);
			cmd.AddTableToQuery(CommonID, "ReviewDetailType.ReviewType.ApplicationType");
			cmd.AddTableToQuery(CommonID, "ReviewDetailType.AddOnConditionFormula");
			cmd.AddTableToQuery(CommonID, "ReviewDetailType.ReviewType.AddOnProcessState");

			// Add the columns to the query
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.ReviewDetailTypeKey");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.Description");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.AddOnConditionFormula.HandlerDisplayName");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.DisplayOrder");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.PagePath");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.ClassName");
			cmd.AddSelectColumn(CommonID, "ReviewDetailType.AccessItem");

			cmd.AddOrderBy(CommonID, "ReviewDetailType.Description");

			DataSetPager dsPager = null;
			result = cmd.ExecuteSql(out dsPager);


			// Restriction runs only after a successful first query. Each row is checked, and the
			// keys of failing rows are collected.
			if (result.IsSuccess && this.RestrictResults)
			{

				ArrayList reviewDetailTypeToExclude = new ArrayList();
                int reviewDetailTypekey = 0;
				int nAccessId = 0;
				string sAccessPath = "";
				Result rValue = new Result();

				foreach (DataRow row in dsPager.Tables[0].Rows)
				{
					reviewDetailTypekey =  Converter.CastToInt(row["APBLDGREVDTLTYPEKEY"]);
					nAccessId  = CurrentUser.GetProvider().GetInt(row["ACCESSID"]);

					// Access IDs 0 and 1 are excluded outright, as are rows whose access path
					// lookup fails and all rows when no status code was saved.
					if (nAccessId != 0 && nAccessId != 1)
					{
						rValue = CurrentUser.GetAccPath(nAccessId, ref sAccessPath);
						bool haveAccess = false;

						if(rValue.IsSuccess) 
						{
							if(this.GetStateValue("StatusCode") != null)
							{

								string sStatusCode = this.GetStateValue("StatusCode").ToString();
							
								// Check to see if this process state have an add on route
								if (sStatusCode != null)
								{
									// The last path segment is dropped and '/Add' appended, so
									// 'A/B/C' is checked as 'A/B/Add', together with the
									// status-specific add right for the saved code.
									int iLastSlash = sAccessPath.LastIndexOf("/");
									sAccessPath = sAccessPath.Remove(iLastSlash, sAccessPath.Length - iLastSlash);

									haveAccess = CurrentUser.HaveAccRight(sAccessPath + "/Add","CDR/Building/Status Codes/Review/Review Detail/Add/Status/" + sStatusCode);

									if (!haveAccess)
									{
										reviewDetailTypeToExclude.Add(reviewDetailTypekey);
									}
								}
								else
								{
									reviewDetailTypeToExclude.Add(reviewDetailTypekey);
								}
							}
							else
							{
								reviewDetailTypeToExclude.Add(reviewDetailTypekey);
							}

						}
						else
						{
							reviewDetailTypeToExclude.Add(reviewDetailTypekey);
						}
					}
					else
					{
						reviewDetailTypeToExclude.Add(reviewDetailTypekey);
					}						
				}

				if (result.IsSuccess && reviewDetailTypeToExclude.Count > 0)
				{
					// The exclusion joins the existing filters, and the query runs again,
					// replacing dsPager.
					dbOperativeCollection.Add(new IDOperativeByCommonID(CommonID, "ReviewDetailType.ReviewDetailTypeKey", ComparisonOperator.NotIn, reviewDetailTypeToExclude));
					cmd.SetAllWhereOperatives(dbOperativeCollection);

					result = cmd.ExecuteSql(out dsPager);
				}

			}

			if (result.IsSuccess)
			{

				if (dsPager.Tables.Count > 0)
				{					
					// Rows go into the posted grid state when it exists, otherwise directly into
					// the Grid control.
					GridState gridState = (GridState)this.GetControlValue(ReviewDetailTypeGridID);
					if (gridState != null)
					{
						gridState.AddData(dsPager.Tables[0]);
					}
					else
					{
						Grid grid = (Grid)this.FindControl(ReviewDetailTypeGridID);
						if (grid != null)
						{
							grid.AddData(dsPager.Tables[0]);
						}
					}
				}
			}

			return result;
		}
	}
}
