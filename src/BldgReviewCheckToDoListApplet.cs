/*
 * Lists the building reviews that are assigned to one employee, have no recorded result, and
 * belong to an application that expires after today or has no expiry date. InitializeToDoListGrid
 * defines the grid columns, saves the grid ID and reviewer ID in state and binds the rows that
 * ReturnDataTable fetches. The "Record Results" command runs OnRecordResult, which opens a child
 * applet for the selected review. When that applet closes, ReloadReview2 calls ReloadReview and
 * LoadNotResolvedReview, which re-query and refill either the live grid or its grid state.
 * CleanUpStateSettings removes the state keys this applet uses.
 */
using System;
using Welririx.Core.Data.Paging;
using Welririx.Core.Data;
using Welririx.Core;
using Welririx.Property;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using System.Collections.Specialized;


namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgReviewCheckToDoListApplet.
    /// </summary>
    public class BldgReviewCheckToDoListApplet : VisualApplet, IToDoList
    {
        /// <summary>
        /// Tag for the Review component in CompList, also used as the tag of the page item in
        /// GetMainBusObjPageCollection.
        /// </summary>
        private const string m_REV = "Review";
        /// <summary>
        /// State key holding the ID of the grid that LoadNotResolvedReview refreshes.
        /// </summary>
        private const string m_REV_GRID_ID = "gBldgReview";
        #region Properties

        /// <summary>
        /// Reads and writes the displayed grid ID through applet state, so the ID survives between
        /// server calls; it is null until SetToDoListGridId runs.
        /// </summary>
        private string m_DispGridId
        {
            get
            {
                return GetStateValue(m_REV_GRID_ID) as string;
            }
            set
            {
                SaveStateValue(m_REV_GRID_ID, value);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Resets the component list to a single new Review whose AssignedTo is the current user's
        /// employee. A failure in the base call or in Clear skips the remaining steps and returns
        /// that failed Result. An exception opens the error box and returns the last assigned
        /// Result.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();
                if (result.IsSuccess)
                {
                    result = CompList.Clear();
                    if (result.IsSuccess)
                    {
                        // If NewComponent returns null, CompList stays empty and the method still
                        // returns the Clear result.
                        IReview review = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, CurrentUser);
                        if (review != null)
                        {
                            review.AssignedTo.EmployeeID = CurrentUser.Employee.EmployeeID;
                            CompList.Add(review, m_REV);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Clears every state key written by this applet, together with "CurrentPage", so a later
        /// session starts without a stale grid ID or reviewer.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_REV_GRID_ID);
            ClearStateValue("CurrentPage");
            ClearStateValue("ReviewerID");
            ClearStateValue("GridID");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps the applet's single page to the Review component tag.
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) 
        {
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("BldgReviewCheckToDoList.aspx", "Welririx.CDR.Building", m_REV));
            return Result.Success;
        }
        #endregion Public Methods

        #region IToDoList public methods

        /// <summary>
        /// InitView
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Result InitView(object key)
        {
            // Nothing to prepare here; the grid is built in InitializeToDoListGrid.
            return Result.Success;
        }

        /// <summary>
        /// UpdateToDoListGrid
        /// </summary>
        /// <param name="gridId"></param>
        /// <param name="gstate"></param>
        /// <param name="user"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result UpdateToDoListGrid(string gridId, Welririx.UI.Web.Controls.GridState gstate, Core.AccessControl.IAccessUser user, StringDictionary parameters)
        {
            // Re-queries for the given user's employee; gridId and parameters are not used.
            DataTablePager dt = null;
            ReturnDataTable(user.Employee.EmployeeID, out dt);
            // With a null grid state, the query still runs and nothing is bound.
            if (gstate != null)
            {
                gstate.AddData(dt, false);
            }
            return Result.Success;
        }

        /// <summary>
        /// SetToDoListGridId
        /// </summary>
        /// <param name="gridId"></param>
        /// <returns></returns>
        public Result SetToDoListGridId(string gridId)
        {
            // Saved so that LoadNotResolvedReview can locate the grid again after the
            // record-result applet closes.
            m_DispGridId = gridId;
            return Result.Success;
        }

        /// <summary>
        /// InitializeToDoListGrid
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="user"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result InitializeToDoListGrid(Grid grid, Core.AccessControl.IAccessUser user, StringDictionary parameters)
        {
            // Existing columns are cleared first, so calling this method again rebuilds the
            // columns instead of appending duplicates.
            Grid gReviewGrid = grid;                
            gReviewGrid.Columns.Clear();
            gReviewGrid.UseBindForId = true;
            gReviewGrid.MultiSelect = false;
            // Sorts on the Due Date column, which is added further down.
            gReviewGrid.SortColumn = "SUSPDT";

            // set grid id for event handler use
            SaveStateValue("GridID", grid.ID);

            // get user id and save to statevalue
            string sEmployeeID = user.Employee.EmployeeID;
            // Stored under "ReviewerID"; CleanUpStateSettings clears this key.
            SaveStateValue("ReviewerID", sEmployeeID);

            // load grid
            DataTablePager dt = null;
            // The data is fetched before the columns are defined and is bound only after KeyColumn
            // is set.
            ReturnDataTable(user.Employee.EmployeeID, out dt);

            //add grid column: [Review #]
            GridColumn REVIEWKEY = new GridColumn("APBLDGREVIEWKEY", "Review #", "Review.ReviewKey");
            // The review key column zooms to the review viewer applet, using its own value as the
            // zoom key.
            REVIEWKEY.DataType = DataType.String;
            REVIEWKEY.ZoomColumn = "APBLDGREVIEWKEY";
            REVIEWKEY.DecimalPlaces = 0;
            REVIEWKEY.Moniker = "Welririx.CDR.Building.Review";
            REVIEWKEY.Zoom = "Welririx.CDR.Building.BldgReviewViewerApplet";
            gReviewGrid.Columns.Add(REVIEWKEY);

            //add grid colunm: [Address]
            GridColumn ADDRESS = new GridColumn("ADDRKEY", "Address", "Review.BuildingApplication.Address");
            // The address is rendered by the address columns applet in compact mode, not as a
            // single plain field.
            ADDRESS.SourceMoniker = "Welririx.Property.AddressColumnsApplet";
            ADDRESS.SourceMode = "Compact";
            ADDRESS.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(ADDRESS);

            //add grid colunm: [Review Type]
            GridColumn REVIEWTYPE = new GridColumn("REVIEWTYPE", "Review Type", "Review.ReviewType.Code");
            REVIEWTYPE.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(REVIEWTYPE);

            //add grid colunm: [#]
            GridColumn TYPENO = new GridColumn("TYPENO", "#", "Review.ReviewTypeNumber");
            TYPENO.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(TYPENO);

            //add grid colunm: [A/P #]
            GridColumn APNO = new GridColumn("APNO", "A/P #", "Review.BuildingApplication.ApplicationNumber");
            // The application number zooms through the hidden APBLDGKEY column, so the viewer
            // receives the application key rather than the displayed number.
            APNO.ZoomColumn = "APBLDGKEY";
            APNO.Zoom = "Welririx.CDR.Building.BldgApplicationViewerApplet";
            APNO.Moniker = "Welririx.CDR.Building.Review";
            APNO.Width = 100;
            gReviewGrid.Columns.Add(APNO);

            //add grid colunm: [Application Type]
            GridColumn APTYPE = new GridColumn("APTYPE", "Application Type", "Review.BuildingApplication.ApplicationType.ApplicationType");
            APTYPE.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(APTYPE);

            //add grid colunm: [Issued]
            GridColumn ISSDTTM = new GridColumn("ISSDTTM", "Issued", "Review.IssuedDateTime");
            ISSDTTM.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(ISSDTTM);

            //add grid colunm: [Due Date]
            GridColumn SUSPDT = new GridColumn("SUSPDT", "Due Date", "Review.DueDate");
            SUSPDT.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(SUSPDT);

            // Hidden column that supplies APBLDGKEY for the A/P # zoom.
            GridColumn APBLDGKEY = new GridColumn("APBLDGKEY", "", "Review.BuildingApplication.BuildingApplicationKey");
            APBLDGKEY.HideAlways = true;
            APBLDGKEY.Moniker = "Welririx.CDR.Building.Review";
            gReviewGrid.Columns.Add(APBLDGKEY);

            // Makes the grid's SelectedKey the review key, which OnRecordResult reads.
            gReviewGrid.KeyColumn = "APBLDGREVIEWKEY";

            //Binding to grid
            gReviewGrid.AddData(dt);

            return Result.Success;
        }

        /// <summary>
        /// PopulateToDoListActionCommands
        /// </summary>
        /// <param name="commands"></param>
        /// <returns></returns>
        public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
        {
            // The command name must match the server method OnRecordResult.
            commands.Add(new MenuCommand("Record Results", "OnRecordResult"));
            return Result.Success;
        }


        /// <summary>
        /// OnRecordResult
        /// </summary>
        /// <param name="sGridId"></param>
        /// <returns></returns>
        [ServerMethod(CauseValidation = true, EnableTransactionFilter = true, Encrypt = false)]
        public Result OnRecordResult(string sGridId)
        {
            Result result = Result.Success;

            // The grid ID passed in by the client selects which grid state is read.
            GridState gsReviewGrid = GetControlValue(sGridId) as GridState;

            // get Review Key
            int reviewKey = 0;

            // With no selection the key stays 0. Only a key greater than 1 opens the applet, so 0
            // or 1 does nothing and Success is returned.
            object objReviewKey = gsReviewGrid.SelectedKey;
            if (objReviewKey != null)
            {
                reviewKey = (int)objReviewKey;
            }

            // call an applet to record result
            if (reviewKey > 1)
            {
                // Opens the record-result applet for that review; ReloadReview2 runs when it
                // closes, so the grid drops reviews that now have a result.
                CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultApplet", new EventDelegate(ReloadReview2), reviewKey);
            }
            
            return result;
        }

        /// <summary>
        /// OnValidate
        /// </summary>
        /// <returns></returns>
        public Result OnValidate()
        {
            // No validation rules; always succeeds.
            return Result.Success;
        }

        /// <summary>
        /// ReloadReview
        /// </summary>
        /// <returns></returns>
        [ServerMethod(CauseValidation = true, EnableTransactionFilter = true, Encrypt = false)]
        public Result ReloadReview()
        {
            Result result = Result.Success;
            try
            {
                // A null value in the reviewer edit box passes null to LoadNotResolvedReview,
                // which then falls back to the current user.
                object ob = GetControlValue("ebReviewer");

                string sEmployeeID = null;
                if (ob != null)
                {
                    sEmployeeID = ob.ToString();
                }

                result = LoadNotResolvedReview(sEmployeeID);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// ReloadReview2
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [ServerMethod(CauseValidation = true, EnableTransactionFilter = true, Encrypt = false)]
        public Result ReloadReview2(params object[] obj)
        {
            // Adapts ReloadReview to the EventDelegate signature; any arguments from the closing
            // applet are ignored.
            return ReloadReview();
        }

        /// <summary>
        /// ReviewerPopupSearch
        /// </summary>
        /// <returns></returns>
        [ServerMethod(CauseValidation = true, EnableTransactionFilter = true, Encrypt = false)]
        public Result ReviewerPopupSearch()
        {
            // Opens the inspector popup to search employees and return Employee.EmployeeID;
            // SystemPopupClosed is called when the popup closes.
            return CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(SystemPopupClosed),
                                   true, true, "Welririx.Resources.Employee", "Employee.EmployeeID");

        }


        #endregion IToDoList methods

        #region Private Methods
        /// <summary>
        ///  Summary:    LoadNotResolvedReview
        /// </summary>
        /// <returns>Result</returns>
        private Result LoadNotResolvedReview(string sEmployeeID)
        {
            Result result = Result.Success;
            try
            {
                // InViewPage decides the target: on the page, the Grid control found by ID is
                // refilled; otherwise the grid's state value is refilled.
                bool bInViewPage = InViewPage;
                DataTablePager dt = null;

                if (sEmployeeID == null)
                {
                    sEmployeeID = CurrentUser.Employee.EmployeeID;
                }

                // A failed query leaves dt null and skips both loaders, so the failed Result is
                // returned.
                result = ReturnDataTable(sEmployeeID, out dt);

                if (result.IsSuccess)
                {
                    if (bInViewPage)
                    {
                        result = LoadDataTableToGrid(dt, m_DispGridId);
                    }
                    else
                    {
                        result = LoadDataTableToGridState(dt, m_DispGridId);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// LoadDataTableToGrid
        /// </summary>
        /// <param name="table"></param>
        /// <param name="sGridName"></param>
        /// <returns></returns>
        private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
        {
            Result result = Result.Success;

            try
            {
                // If the grid control is missing or the table is null, result 32004 is returned
                // instead of binding.
                Grid gGrid = (Grid)FindControl(sGridName);
                if (table != null && gGrid != null)
                {
                    result = gGrid.AddData(table);
                }
                else
                {
                    result = new Result(32004, ResultSeverity.Error,
                        "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// LoadDataTableToGridState
        /// </summary>
        /// <param name="table"></param>
        /// <param name="sGridName"></param>
        /// <returns></returns>
        private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
        {
            Result result = Result.Success;
            try
            {
                // A null name falls back to the "GridID" saved in InitializeToDoListGrid; this
                // covers the case where SetToDoListGridId was never called.
                if (sGridName == null)
                {
                    sGridName = (string)GetStateValue("GridID");
                }

                GridState gsReviewGrid = GetControlValue(sGridName) as GridState;

                // Uses the same 32004 error as LoadDataTableToGrid when either the state or the
                // table is missing.
                if (table != null && gsReviewGrid != null)
                {
                    result = gsReviewGrid.AddData(table);
                }
                else
                {
                    result = new Result(32004, ResultSeverity.Error,
                        "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }


        
        /// <summary>
        /// Builds the column list, the filters and a schema joining review, application,
        /// application type, address tables and review type, then selects one flat table. dt stays
        /// null when any schema step, Init or Select fails, and the failed Result is returned. An
        /// exception opens the error box and returns the last assigned Result.
        /// </summary>
        private Result ReturnDataTable(string sEmployeeID, out DataTablePager dt)
        {
            Result result = Result.Success;
            dt = null;

            try
            {
                #region Select Columns
                Welririx.Core.Data.DBOperativeCollection selectColColl = new Welririx.Core.Data.DBOperativeCollection();
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewKey"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewType.Code"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewTypeNumber"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.DueDate"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.IssuedDateTime"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.BuildingApplication.ApplicationNumber"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.BuildingApplication.ApplicationType.ApplicationType"));
                selectColColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.BuildingApplication.BuildingApplicationKey"));
                

                // address
                IAddress addr = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
                // The address component appends its own search columns to selectColColl, so the
                // address fields need no separate entries here.
                result = addr.GetSearchParams("CDR.Building", "Review.BuildingApplication.Address", selectColColl, null, null, false, false);

                #endregion

                #region Filter Section
                Welririx.Core.Data.DBOperativeCollection filterColl = new Welririx.Core.Data.DBOperativeCollection();
                filterColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.AssignedTo", 
                    Welririx.Core.Data.ComparisonOperator.Equal, sEmployeeID));
                // Keeps only reviews whose ReviewResult equals a single space, meaning no result
                // has been recorded yet.
                filterColl.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewResult",
                    Welririx.Core.Data.ComparisonOperator.Equal, " "));

                // filter group for the application's expire date
                Welririx.Core.Data.DBOperativeCollection expireDateGroupColl = new Welririx.Core.Data.DBOperativeCollection();

                // Strictly after today: an application expiring tomorrow stays in the list, while
                // one expiring today or yesterday is dropped, unless its expiry is null.
                expireDateGroupColl.Add<IReview>(x=> x.BuildingApplication.ExpireDateTime > ServerApplication.GetDateToday());
                expireDateGroupColl.Add<IReview>(x=> x.BuildingApplication.ExpireDateTime == null);
                // Nests the two expiry conditions, so a review passes when either condition holds,
                // alongside the other filters.
                filterColl.Add(new IDOpNestCollection(expireDateGroupColl, Welririx.Core.Data.Concatinator.Or, Welririx.Core.Data.Concatinator.And));

                #endregion Filters

                DataSource dSource = new DataSource();
                if (dSource != null)
                {
                    // Get the schema objects
                    SchemaLoader sload = ServerApplication.GetSchemaLoader(this.CurrentUser.GetProvider());
                    CDBSchema schObj = null;
                    // The schema starts from BuildingApplication; each following step adds tables
                    // to the same schObj.
                    result = sload.GenerateSchemaByCommonID("CDR.Building", "Review.BuildingApplication", ref schObj);
                    if (!result.IsSuccess)
                        return result;

                    result = sload.AddToSchemaByCommonID("CDR.Building", "Review.BuildingApplication.ApplicationType", ref schObj);
                    if (!result.IsSuccess)
                        return result;

                    result = addr.AddTablesToSchema(sload, "CDR.Building", "Review.BuildingApplication.Address", ref schObj);
                    if (!result.IsSuccess)
                        return result;

                    result = sload.AddToSchemaByCommonID("CDR.Building", "Review.ReviewType", ref schObj);
                    if (!result.IsSuccess)
                        return result;

                    result = dSource.Init(schObj, this.CurrentUser.GetProvider());
                    if (result.IsSuccess)
                    {
                        DataSetPager dsp = null;
                        // Select_AsSingleTable returns the joined columns as one table, and the
                        // first table is taken as the result.
                        result = dSource.Select_AsSingleTable(selectColColl, filterColl, null, ref dsp);
                        if (result.IsSuccess)
                        {
                            dt = dsp.Tables[0];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }


        #endregion Private methods
    }
}
