/*
 * Runs a search screen for building reviews that have no result code yet, loaded through the
 * SearchApplet base with a result-code filter and, when the user's employee ID is not a single
 * space, an assigned-employee filter. Selected grid rows, or components passed in a ComponentList,
 * yield Review.ReviewKey values that open either the single or the group record-result child
 * applet. Child applets report back through OnUpdateGrid, which reruns the search and clears the
 * grid selection. The application-group popup writes its pick into ebGroupName and state, and the
 * applications popup writes to the control whose ID was stored in session before the call.
 */
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.Resources; // IEmployeeBase used

using Welririx.CDR;
using Welririx.CDR.Building ;


using Welririx.Search;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Linq;

namespace Welririx.CDR.Building
{
    public class BldgReviewRecordResultSearchApplet : SearchApplet
    {
        /// <summary>
        /// Shown by OnRecordResult when GetSelectedReviewKeys returns null.
        /// </summary>
        private const string NOREVIEWMSG = "No reviews are selected in the grid.";

        public BldgReviewRecordResultSearchApplet()
            : base()
    		{}

        /// <summary>
        /// Session key built from the instance ID plus "_SOURCE", so each applet instance gets its
        /// own slot; BldgApplicationsPopup writes it and PopupClosed reads and removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }


        #region  Public Method

    	/// <summary>
		/// Initialize the process of Searching
		/// </summary>
		/// <returns></returns>
		public override Welririx.Core.Result InitView()
		{
            // - the decisions are that for the activities of the current user logged in 	
			DBOperativeCollection whereOps = new DBOperativeCollection();

            // The initial view lists only reviews whose result code equals a single space;
            // PerformSearch later widens this to null and empty codes as well.
            whereOps.Add(new IDOperativeByCommonID("CDR.Building"
                                                 , "Review.ReviewResult.Code"
                                                 , ComparisonOperator.Equals
                                                 , " "));

            // The assignee filter is added only when the employee ID differs from a single space;
            // otherwise reviews for every assignee are listed.
            if (CurrentUser.Employee.EmployeeID != " ") //logged in user should be an employee with emp id
            {
                whereOps.Add(new IDOperativeByCommonID("CDR.Building"
                                                      , "Review.AssignedTo.EmployeeID"
                                                      , ComparisonOperator.Equals
                                                      ,CurrentUser.Employee.EmployeeID.ToString()));
			}

			// build the overall expression
			return this.InitView(true,this.PagePath + "/BldgReviewRecordResultSearch.ascx", whereOps);

		}

		/// <summary>
		/// OverLoad the InitView.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public Welririx.Core.Result InitView(int key)
		{
			// - the decisions are that for the activities of the current user logged in 	
			DBOperativeCollection whereOps = new DBOperativeCollection();


			// Same filters as the parameterless InitView, preceded by a match on the building
			// application key so only that application's reviews load; the base call here takes an
			// extra leading false flag.
			whereOps.Add(new IDOperativeByCommonID("CDR.Building"
                                                 , "Review.BuildingApplication.BuildingApplicationKey"
                                                 , ComparisonOperator.Equals
                                                 , key));

			whereOps.Add(new IDOperativeByCommonID(  "CDR.Building"
                                                   , "Review.ReviewResult.Code"
                                                   , ComparisonOperator.Equals
                                                   , " "));

            if (CurrentUser.Employee.EmployeeID != " ") //logged in user should be an employee with emp id
			{
                whereOps.Add(new IDOperativeByCommonID("CDR.Building"
                                                      , "Review.AssignedTo.EmployeeID"
                                                      , ComparisonOperator.Equals
                                                      , CurrentUser.Employee.EmployeeID.ToString()));
			}

			// build the overall expression
			return this.InitView(false,true,this.PagePath + "/BldgReviewRecordResultSearch.ascx", whereOps);
		}

		/// <summary>
		/// Perform the search
		/// </summary>
		/// <returns></returns>
		public override Welririx.Core.Result PerformSearch()
		{
			Result retVal= Result.Success;
			DBOperativeCollection andOps = new DBOperativeCollection();

            // The three result-code tests form an OR group that is joined to the rest with AND, so
            // a review matches when its code is null, empty or a single space.
            DBOperativeCollection orOp = new DBOperativeCollection();

            orOp.Add(new IDOperativeByCommonID("CDR.Building"
                                             , "Review.ReviewResult.Code"
                                             , ComparisonOperator.IsNull));

            orOp.Add(new IDOperativeByCommonID("CDR.Building"
                                             , "Review.ReviewResult.Code"
                                             , ComparisonOperator.Equals
                                             , ""));

            orOp.Add(new IDOperativeByCommonID("CDR.Building"
                                         , "Review.ReviewResult.Code"
                                         , ComparisonOperator.Equals
                                         , " "));

            andOps.Add(new IDOpNestCollection(orOp, Concatinator.Or, Concatinator.And));

            // The base adds these ops to the where clause and its result is returned unchanged.
            retVal = PerformSearchAddingWhereOps(andOps);
			return retVal;
		}


        public Result OnGroupNamePopup()
        {
            Result retVal = Result.Success;
            // The current text of the group-name box is passed to the popup as its starting value.
            string AGName = GetControlValueContaining("ebGroupName").ToString();

            // OnGroupClosePopup is registered as the callback, so the chosen row comes back to
            // this applet.
            retVal += CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupClosePopup)
                                      , true
                                      , Welririx.CDR.CDRProductFamily.Building
                                      , AGName);

            return retVal;
        }

        public Result OnGroupClosePopup(params object[] val)
        {
            Result retVal = Result.Success;

            // Only a GridState as the first argument is handled; any other argument, or none,
            // changes nothing and returns success.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gs = val[0] as GridState;
                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow selectedRow in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell selectedCell in selectedRow.Cells)
                        {
                            if ((selectedCell.Column).ID != null)
                            {
                                if (selectedCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    // int.Parse throws if the cell value is not an integer.
                                    int apGroupKey = int.Parse(selectedCell.Value.ToString());
                                    // The key is saved only when it is greater than 1; a key of 1
                                    // or less leaves any earlier ApGroupKey in state.
                                    if (apGroupKey > 1)
                                    {
                                        this.SaveStateValue("ApGroupKey", apGroupKey);
                                    }

                                }

                                if (selectedCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    // Writes the chosen name into the group-name box, whichever
                                    // control opened the popup.
                                    this.SetControlValueContaining("ebGroupName", selectedCell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }
		
        public Welririx.Core.Result OnRecordResultFromGIS(ComponentList cl)
		{
			Result retVal = Result.Success;

            // An empty list returns success without opening any applet.
            if (cl.Count > 0)
            {
                // Each component must implement IReview; otherwise the cast throws
                // InvalidCastException.
                var reviewKeyQuery = from x in cl
                               select ((IReviewBase)(IReview)x).ReviewKey;

                int[] reviewKeys = reviewKeyQuery.ToArray();
                // Two or more keys open the group applet with the whole array, and exactly one
                // opens the single-review applet; neither call registers a callback, so the grid
                // is not refreshed afterwards.
                if (reviewKeys.Length > 1)
                {
                    retVal += CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultGroupApplet", null,reviewKeys);
                }
                else
                {
                    retVal += CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultApplet"
                                             , null
                                             , reviewKeys[0]);
                }
            }
			return retVal;
		}

        public Welririx.Core.Result OnRecordResult()
        {
            Result retVal = Result.Success;
            // null means no grid name was found or no row is selected; otherwise the array has at
            // least one entry.
            int[] reviewKeys = GetSelectedReviewKeys();
            if (reviewKeys!=null)
            {
                // Unlike the component path, both child applets get OnUpdateGrid as their
                // callback, so the grid refreshes when they close.
                if (reviewKeys.Length == 1)
                {
                    retVal = CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultApplet", OnUpdateGrid,reviewKeys[0]);
                }
                else
                {
                    retVal = CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultGroupApplet", OnUpdateGrid, reviewKeys);
                }
            }
            else
            {
                OpenMessageBox(NOREVIEWMSG);
            }
            
            return retVal;
        }
		
		public Result OnUpdateGrid(params object[] vals)
        {
            Result retVal = Result.Success;

            // The first argument must be a bool, and true triggers the refresh; an empty array
            // skips it.
            if (vals.Length > 0 && (bool)vals[0])
            {
                retVal = PerformSearch(); //so that the child applet can reinitialize a new search
                if (retVal.IsSuccess)
                {
                    GridState gs = (GridState)GetControlValContaining("gBldgReviews");
                    if (gs != null)
                    {
                        // Clearing after the fresh search keeps old selections from carrying into
                        // the next record-result action.
                        retVal = gs.ClearSelections();                        
                    }
                }
               
            }
            return retVal;
		}

		private int[] GetSelectedReviewKeys()
		{
			int[] reviewKeys = null;
			int count = 0;

			// The grid control name is read from ControlValues under EditBoxGridName; if it is
			// absent, the method returns null.
			string source = this.VContext.ControlValues[EditBoxGridName] as string;
			if (source != null)
            { 
                GridState gs = GetControlValue(source) as GridState;
                if (gs != null && gs.SelectedRows.Count > 0)
				{
					// There is one slot per selected row, and a row without a Review.ReviewKey
					// column leaves its slot at 0.
					reviewKeys = new int[gs.SelectedRows.Count];	

					foreach(GridState.GridRow selectedRow in gs.SelectedRows)
					{
                        foreach (GridState.GridCell selectedCell in selectedRow.Cells)
                        {
                            if ((selectedCell.Column).ID != null && selectedCell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                            {
                                reviewKeys[count] = int.Parse(selectedCell.Value.ToString());
                                count++;
                                // Stopping at the first ReviewKey cell of a row advances count
                                // once per row.
                                break;
                            }
                        }
                    }
				}
			}
			return reviewKeys;
		}

        /// <summary>
        /// get the applkey/code if single selection only, must have 1 selected row for it to work
        /// </summary>
        /// <returns></returns>
        private int GetReviewKey()
        {
            int reviewkey = 0;
            string source = "";
            foreach (System.Collections.DictionaryEntry de in this.VContext.ControlValues)
            {
                // The first ControlValues key ending in gBldgReviews is taken as the grid's
                // control name.
                if (de.Key.ToString().EndsWith("gBldgReviews"))
                {
                    source = de.Key.ToString();
                    break;
                }
            }
            if (source != null)
            {
                GridState gs = GetControlValue(source) as GridState;
                // With no SelectedKey, a message is shown and 0 is returned.
                if (gs != null && gs.SelectedKey != null)
                {
                    if (gs.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow selectedRow in gs.SelectedRows)
                        {
                            foreach (GridState.GridCell selectedCell in selectedRow.Cells)
                            {
                                if ((selectedCell.Column).ID != null && selectedCell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                {
                                    reviewkey = int.Parse(selectedCell.Value.ToString());
                                    // The break leaves only the cell loop, so with several
                                    // selected rows the last row's key is returned; for example,
                                    // rows with keys 12 and 15 yield 15.
                                    break;
                                }
                            }
                        }
                    }
                }
                else //show error
                {
                    OpenMessageBox("Select an item from the grid.");
                }
            }
            return reviewkey;
        }
        /// <summary>
        /// Implementing a popup since clicking on the lov icon did not work
        /// </summary>
        /// <returns></returns>
        public Result BldgApplicationsPopup()
        {
            Result retVal = Result.Success;
            object[] fatherArgs = new object[1];
            fatherArgs[0] = true;

            // Records which control opened the popup so PopupClosed knows where to write the
            // picked key; it must be stored before the child applet is called.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            retVal = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate(PopupClosed), fatherArgs);
            return retVal;
        }

        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string source = (string)VContext.Session[SessionPopupSource];
                    // Removed before use, so a later close without a new popup call writes
                    // nothing.
                    VContext.Session.Remove(SessionPopupSource);

                    GridState gs = info[0] as GridState;
                    if (gs.SelectedKey != null)
                    {

                        // Writes the selected key as a string into the control that opened the
                        // popup and returns the result of that write.
                        return SetControlValue(source, Converter.CastToString(gs.SelectedKey));
                    }
                }
            }

            return Result.Success;
        }

        
        #endregion
    }
}
