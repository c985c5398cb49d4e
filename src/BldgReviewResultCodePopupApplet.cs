/*
 * Backs a modal picker for building review result codes. It searches result codes into a grid,
 * lets the user pick a row or delete rows, and narrows the search to the filter groups tied to the
 * caller's review type. Three components registered in SetDefaultValues hold the shared state:
 * "ReviewResult" holds the typed code and description used as search criteria, "ReviewResults"
 * holds the grid rows, and the filter group collection holds the groups that restrict the codes.
 * InitView fills the criteria and the filter groups and opens the window, while InitialLoad and
 * OnReviewResultSearch run LoadFilterCode. LoadFilterCode queries through group links when groups
 * exist and directly against the result code table when none do, and deletion first checks that no
 * review uses a code.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using Welririx.CDR.Building;
using Welririx.CDR;

namespace Welririx.CDR.Building {
    /// <summary>
    /// This class implements the bldgReviewResultCodePopup visual applet.
    /// </summary>
    public class BldgReviewResultCodePopupApplet : ChildVisualApplet {
        /// <summary>
        /// Message shown by DeleteGridRows whenever OnReviewResultDelete does not report both
        /// success and no data found.
        /// </summary>
        private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
        /// <summary>
        /// Component ID of the filter group collection. InitView fills it and LoadFilterCode reads
        /// it, and an empty collection means the codes are not restricted by group.
        /// </summary>
        private const string FILTERGROUP = "FilterGroupCollection";
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BldgReviewResultCodePopupApplet() { }
        /// <summary>
        /// The PageUrl property provides the absolute path to the applet's aspx page.
        /// </summary>
        protected override string PageUrl {
            // Both InitView overloads open this page as the modal window.
            get { return base.PagePath + "/BldgReviewResultCodePopup.aspx"; }
        }
        /// <summary>
        /// Returns the string used for instance id
        /// </summary>
        protected string SessionPopupSource {
            get {
                // Builds the key from the view context's instance id, so an instance id of "X7"
                // gives "X7_SOURCE".
                return VContext.InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// Deletes the selected result codes from the grid when they are not in use.
        /// </summary>
        protected override Result DeleteGridRows(GridState gs) {
            Result res = Result.Success;
            // The usage check runs before any row is removed. Only a result that is both
            // successful and flagged no-data-found, meaning no review was found for the marked
            // codes, lets the delete go ahead.
            res = OnReviewResultDelete();
            if (res.IsSuccess && res.IsNoDataFound) {
                // After the base delete, the grid's result collection is reloaded so it matches
                // the stored rows, and the load's result is added to the delete's result.
                res = base.DeleteGridRows(gs);
                IReviewResultCollection coll = (IReviewResultCollection)CompList.GetByID("ReviewResults");
                if (coll != null) {
                    res += coll.Load();
                }
            } else {
                // On the refusal path nothing is deleted: the grid is refreshed and the in-use
                // message is opened.
                gs.Refresh(true);
                OpenMessageBox(CODEINUSE);
            }
            return res;
        }

        /// <summary>
        /// Creates at the User Interface side all the components that will be handled by the applet.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result res = base.SetDefaultValues();
            if (res.IsSuccess) {
                // The IDs registered here are the ones every other method looks up through
                // CompList.GetByID, so renaming one here means renaming its lookups too.
                CompList.Add("Welririx.CDR.Building.ReviewResult", "ReviewResult");
                CompList.Add("Welririx.CDR.Building.ReviewResultCollection", "ReviewResults");
                CompList.Add("Welririx.CDR.Building.FilterGroupCollection", FILTERGROUP);
            }
            return res;
        }

        /// <summary>
        /// Performs the initial search.
        /// </summary>
        protected override Result InitialLoad() {
            Result res = Result.Success;
            res += base.InitialLoad();
            // The first grid fill uses the criteria and filter groups currently held in the shared
            // components, as InitView left them.
            IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
            res += LoadFilterCode(objRevResult);
            return res;
        }

        /// <summary>
        /// handles selection of result code from picklist
        /// </summary>
        /// <returns>A Result object</returns>
        public Result InitView(IReviewResult oReviewRes) {
            Result res = Result.Success;
            this.IsClean = true;
            if (res.IsSuccess) {

                // Only the code and description are copied into the criteria component. The filter
                // group collection is left as it is, so any groups from an earlier call still
                // restrict the search.
                IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
                objRevResult.Code = oReviewRes.Code;
                objRevResult.Description = oReviewRes.Description;

                // Opens the picker page as an 800 by 536 modal window and returns that call's
                // result.
                res = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
            }
            return res;
        }
        /// <summary>
        /// handles selection of result code from picklist
        /// </summary>
        /// <returns>A Result object</returns>
        public Result InitView(IReviewResult oReviewRes, IReviewCollection objReviews) {
            Result res = Result.Success;
            this.IsClean = true;
            int iReviewTypeKey = 0;
            if (res.IsSuccess) {
                IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
                objRevResult.Code = oReviewRes.Code;
                objRevResult.Description = oReviewRes.Description;

                //Check if all review types has same rollover code groups
                bool breakOut = false; //if true then break from all looping structures
                // Set when the single review type has no result-code filter groups, which leaves
                // the search unrestricted.
                bool noFilterGrps = false;
                IFilterGroupCollection filterGroupColl = ((IFilterGroupCollection)CompList.GetByID(FILTERGROUP));
                IReviewTypeCollection objReviewTypeColl = (IReviewTypeCollection)NewComponent("Welririx.CDR.Building.ReviewTypeCollection"
                    , ((IComponent)CurrentUser).UserInfo);
                IReviewType rt = null;
                IFilterGroup iFilGrp = null;
                if (filterGroupColl != null && objReviewTypeColl != null) {
                    // Collects the distinct review types of the reviews and empties the collection
                    // as soon as a second distinct type appears. Example: types 5, 5, 7 add 5,
                    // find 5 again, then add 7 and reach a count of 2. The collection is cleared,
                    // so no type remains and the codes are not filtered.
                    foreach (IReview objReview in objReviews) {
                        iReviewTypeKey = Converter.CastToInt(objReview.ReviewType.ReviewTypeKey);
                        // Only keys greater than 1 are collected, so a review whose type key is 1
                        // or less adds no type.
                        if (iReviewTypeKey > 1) //check for uniqueness so that duplicated review types can be removed
                        {
                            // FindByKey sets rt when the type is already collected, so each type
                            // is added once.
                            objReviewTypeColl.FindByKey(iReviewTypeKey, ref rt);
                            if (rt == null) {
                                objReviewTypeColl.Add(objReview.ReviewType);
                            }
                            if (objReviewTypeColl.Count > 1) {
                                objReviewTypeColl.Clear();
                                break;
                            }
                        }
                    }
                    // The shared groups are emptied before they are rebuilt, so groups from an
                    // earlier call do not carry over.
                    filterGroupColl.Clear();
                    // At most one type reaches this loop, since two or more were cleared above.
                    foreach (IReviewTypeBase objRevTypeBase in objReviewTypeColl) {
                        DBOperativeCollection objDbOpColl = new DBOperativeCollection();
                        IFilterGroupCollection objFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Building.FilterGroupCollection"
                            , ((IComponent)CurrentUser).UserInfo);
                        if (filterGroupColl != null && objFilterGroupColl != null) {
                            // Query for filter groups of the review-result group type that are
                            // linked to this review type.
                            objDbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "FilterGroup.GroupType",
                                ComparisonOperator.Equals, CDRFilterCodeGroupType.ReviewResult));

                            objDbOpColl.Add(new IDOperativeByCommonID("CDR.Building"
                                , "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Equals
                                , objRevTypeBase.ReviewTypeKey));
                            res += objFilterGroupColl.Load(objDbOpColl);
                            // A type with no groups at all means no restriction, so the shared
                            // collection is cleared below.
                            if (objFilterGroupColl.Count == 0) {
                                noFilterGrps = true;
                                break;
                            }
                            // A group flagged ShowAllCode lifts the restriction. Otherwise each
                            // group not already present by key is added to the shared collection.
                            foreach (IFilterGroup filterGroup in objFilterGroupColl) {
                                if (filterGroup.ShowAllCode) {
                                    breakOut = true;
                                    break;
                                } else {
                                    filterGroupColl.FindByKey(filterGroup.FilterGroupKey, ref iFilGrp);
                                    if (iFilGrp == null) {
                                        res += filterGroupColl.Add(filterGroup);
                                    }
                                }
                            }
                            if (breakOut) {
                                break;
                            }
                        }
                    }
                    // Both cases end with an empty shared collection, which makes LoadFilterCode
                    // search the whole result code table.
                    if (breakOut || noFilterGrps) {
                        res += filterGroupColl.Clear();
                    }
                }

                // The result of opening the window replaces the accumulated load and add results,
                // and that is what the method returns.
                res = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
            }
            return res;
        }

        /// <summary>
        /// The result-code picker of one review: its type's filter groups restrict the codes, starting at the typed code.
        /// </summary>
        public Result InitView(CDRFilterCodeGroupType groupType, int reviewTypeKey, string code) {
            // Builds a one-review collection carrying the given type key and typed code, then
            // reuses the two-argument overload. Example: key 7 and code "AB" restrict the codes to
            // type 7's groups when it has any. A key of 1 or less is not collected and leaves the
            // codes unrestricted.
            IReviewResult typed = NewComponent<IReviewResult>();
            typed.Code = code;
            Review review = new Review();
            review.ReviewType.ReviewTypeKey = reviewTypeKey;
            ReviewCollection reviews = new ReviewCollection();
            reviews.Add(review);
            return InitView(typed, reviews);
        }

        /// <summary>
        /// Loads the reviews that use the result codes marked for deletion
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnReviewResultDelete() {
            Result res = Result.Success;
            // Reads the grid state whose control name contains gReviewResult. With no grid, or no
            // keys marked for deletion, an error result is returned, which DeleteGridRows treats
            // as a refusal.
            GridState gs = (GridState)GetControlValueContaining("gReviewResult");
            if (gs == null || gs.DeletedKeys.Count == 0) {
                return new Result(100L, ResultSeverity.Error,
                    "Could not find grid or grids deleted keys in control list");
            }
            // Every marked code is checked; the first one in use (or blank) stops the check.
            foreach (string identifier in gs.DeletedKeys) {
                // Empty or single-space keys are skipped, leaving res as it was after the previous
                // key.
                if (identifier != null && identifier.Length > 0 && identifier.CompareTo(" ") != 0) {
                    IReviewCollection coll = (IReviewCollection)NewComponent("Welririx.CDR.Building.ReviewCollection");
                    if (coll != null) {
                        DBOperativeCollection objOpMain = new DBOperativeCollection();
                        DBOperativeCollection objNestedConditions = new DBOperativeCollection();
                        if (objOpMain != null && objNestedConditions != null) {
                            objOpMain.Add(new IDOperative("CDR.Building",
                                "BLDGREVIEW"));
                            // The key is placed inside a quoted literal with each single quote
                            // doubled, so a key such as O'B becomes 'O''B'.
                            objNestedConditions.Add(new IDOpFreeForm(" BLDGREVIEW.RESULT = '" + identifier.Replace("'", "''") + "'"));
                            // Loads the building reviews whose RESULT column equals this code; a
                            // no-data-found result means the code is unused.
                            res = coll.Load(objOpMain, objNestedConditions);
                        }
                    }
                }
                if (!res.IsNoDataFound) {
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Clears search criteria
        /// </summary>
        /// <returns>Result object</returns>
        public Result OnClearSearchCriteria() {
            Result res = Result.Success;
            // Gathers the keys of the result code and description boxes first, so the enumeration
            // of ControlValues is finished before any value is set.
            IDictionaryEnumerator dictionaryEnum = VContext.ControlValues.GetEnumerator();
            ArrayList keys = new ArrayList();
            while (dictionaryEnum.MoveNext()) {
                if (dictionaryEnum.Key.ToString().EndsWith("ebResultCode")
                    || dictionaryEnum.Key.ToString().EndsWith("ebCodeDesc")) {
                    keys.Add(dictionaryEnum.Key.ToString());
                }
            }
            foreach (String key in keys) {
                if (key.Length > 0) {
                    // Blanks each collected box and stops at the first set that fails.
                    res = SetControlValue(key, "");
                }
                if (!res.IsSuccess) {
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// handles search
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnReviewResultSearch() {
            Result res = Result.Success;
            IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
            if (objRevResult != null) {
                // Re-runs the search with the criteria held in the ReviewResult component. When
                // that component is missing, the grid is left untouched and success is returned.
                res = LoadFilterCode(objRevResult);
            }
            return res;
        }

        /// <summary>
        /// handles selection of result code from grid
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnReviewResultSelect() {
            Result res = Result.Success;
            string controlID = "gReviewResult";
            if (null != controlID) {
                GridState gs = GetControlValue(controlID) as GridState;
                // The window closes only when a row is selected, and the grid state is handed to
                // CloseModalView. With no selection the click does nothing.
                if (gs != null && gs.SelectedRows.Count > 0) {
                    CloseModalView(gs);
                }
            }
            return res;
        }

        /// <summary>
        /// handles click event of ok button on bldgReviewResultCodePopup applet
        /// </summary>
        public void OnReviewResultClose() {
            // Closes without passing a grid state, unlike OnReviewResultSelect.
            CloseModalView();
        }

        /// <summary>
        /// loads the filter code based on the filter group and search result
        /// </summary>
        /// <returns>result object</returns>
        private Result LoadFilterCode(IReviewResult objRevResult) {
            Result res = Result.Success;
            IReviewResultCollection coll = (IReviewResultCollection)CompList.GetByID("ReviewResults");
            IFilterGroupCollection grps = (IFilterGroupCollection)CompList.GetByID(
                FILTERGROUP);
            IReviewResult reviewResult = null;
            // Does nothing and returns success when either the grid collection or the filter group
            // collection is not registered.
            if (res.IsSuccess && grps != null && coll != null) {
                if (res.IsSuccess) {
                    // The grid collection is emptied first, so each search replaces the previous
                    // rows.
                    coll.Clear();

                    GridState gs = (GridState)GetControlValueContaining("gReviewResult");
                    DBOperativeCollection objDbOpMain = new DBOperativeCollection();

                    // With groups present, the search runs through the result-to-group link table.
                    // With none, it runs directly against the result code table.
                    if (grps.Count > 0) {
                        string linkTableNm = "ReviewResultGroupLink";
                        string mainTableNm = "ReviewResult";
                        if (coll != null) {
                            DBOperativeCollection objDBColl;
                            IReviewResultGroupLinkCollection groupLinkColl;
                            objDBColl = new DBOperativeCollection();
                            groupLinkColl = (IReviewResultGroupLinkCollection)NewComponent(
                                "Welririx.CDR.Building.ReviewResultGroupLinkCollection", CurrentUser);
                            objDBColl = new DBOperativeCollection();
                            // Adds one condition per group name, nested with OR and joined to the
                            // rest with AND, so a link matches if its group is any of the held
                            // groups.
                            foreach (IFilterGroup objFilterGroup in grps) {
                                objDBColl.Add(new IDOperativeByCommonID("CDR.Building",
                                    linkTableNm + ".FilterGroup.Name",
                                    ComparisonOperator.Equals,
                                    objFilterGroup.Name));
                            }

                            objDbOpMain.Add(new IDOpNestCollection(objDBColl, Concatinator.Or,
                                Concatinator.And));

                            //review result code
                            if (objRevResult != null && objRevResult.Code.Length > 0 && !objRevResult.Code.Equals(" ")) {
                                // Code and description are case-insensitive prefix matches, added
                                // only when the criterion is neither empty nor a single space. For
                                // example, code "B" matches "B10" and "b2".
                                objDbOpMain
                                    .Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".Code", ComparisonOperator.StartsWithIgnoreCase,
                                    objRevResult.Code));
                            }
                            //review result description
                            if (objRevResult.Description != null && objRevResult.Description.Length > 0
                                && !objRevResult.Description.Equals(" ")) {
                                objDbOpMain.Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".Description",
                                    ComparisonOperator.StartsWithIgnoreCase, objRevResult.Description));
                            }
                            // When the effective-only check box is not found on the page, the date
                            // window is applied by default.
                            string strEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
                            if (null == strEffectiveOnly || (bool)GetControlValue(strEffectiveOnly)) {

                                // The effective window requires EffectiveDate to be null or on or
                                // before today, and ExpireDate to be null or after today, so a
                                // code expiring today is excluded.
                                DBOperativeCollection objDBColl1 = new DBOperativeCollection();

                                objDBColl1.Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".EffectiveDate",
                                    ComparisonOperator.IsNull, "null"));
                                objDBColl1.Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".EffectiveDate",
                                    ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));

                                objDbOpMain.Add(new IDOpNestCollection(objDBColl1
                                    , Concatinator.Or, Concatinator.And));


                                DBOperativeCollection objDBColl2 = new DBOperativeCollection();

                                objDBColl2.Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".ExpireDate",
                                    ComparisonOperator.IsNull, "null"));
                                objDBColl2.Add(new IDOperativeByCommonID("CDR.Building", linkTableNm
                                    + "." + mainTableNm + ".ExpireDate",
                                    ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));

                                objDbOpMain.Add(new IDOpNestCollection(objDBColl2
                                    , Concatinator.Or, Concatinator.And));
                            }

                            // Loads the matching links, then loads each linked result by its code.
                            // A code linked through several groups is added to the grid only once,
                            // found by key.
                            res = groupLinkColl.Load(objDbOpMain);
                            foreach (IReviewResultGroupLink objResGrpLink in groupLinkColl) {
                                IReviewResult objRes = (IReviewResult)NewComponent("Welririx.CDR.Building.ReviewResult", CurrentUser);
                                objRes.Code = objResGrpLink.ReviewResult.Code;
                                res += objRes.LoadByKey();
                                if (res.IsSuccess && !res.IsNoDataFound) {
                                    coll.FindByKey(objRes.Code, ref reviewResult);
                                    if (reviewResult == null) {
                                        res = coll.Add(objRes);
                                    }
                                }
                            }
                        }
                    } else {
                        // Unrestricted branch: all rows of the result code table, with the same
                        // prefix and date conditions, sorted by code.
                        DBOperativeCollection objDBColl;
                        objDBColl = new DBOperativeCollection();
                        objDBColl.Add(new IDOperative("CDR.Building",
                            "BLDGREVIEWRESULT"));

                        if (objRevResult != null && objRevResult.Code.Length > 0 && !objRevResult.Code.Equals(" ")) {
                            objDbOpMain
                                .Add(new IDOperativeByCommonID("CDR.Building", "ReviewResult.Code"
                                    , ComparisonOperator.StartsWithIgnoreCase, objRevResult.Code));
                        }
                        //review result description
                        if (objRevResult.Description != null && objRevResult.Description.Length > 0
                            && !objRevResult.Description.Equals(" ")) {
                            objDbOpMain.Add(new IDOperativeByCommonID("CDR.Building", "ReviewResult.Description",
                                ComparisonOperator.StartsWithIgnoreCase, objRevResult.Description));
                        }
                        string strEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
                        if (null == strEffectiveOnly || (bool)GetControlValue(strEffectiveOnly)) {

                            DBOperativeCollection objDBColl1 = new DBOperativeCollection();

                            objDBColl1.Add(new IDOperativeByCommonID("CDR.Building",
                                "ReviewResult.EffectiveDate",
                                ComparisonOperator.IsNull, "null"));
                            // This branch compares dates against GetDateNow, while the group
                            // branch uses GetDateToday.
                            objDBColl1.Add(new IDOperativeByCommonID("CDR.Building",
                                "ReviewResult.EffectiveDate",
                                ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateNow()));

                            objDbOpMain.Add(new IDOpNestCollection(objDBColl1
                                , Concatinator.Or, Concatinator.And));


                            DBOperativeCollection objDBColl2 = new DBOperativeCollection();

                            objDBColl2.Add(new IDOperativeByCommonID("CDR.Building",
                                "ReviewResult.ExpireDate",
                                ComparisonOperator.IsNull, "null"));
                            objDBColl2.Add(new IDOperativeByCommonID("CDR.Building",
                                "ReviewResult.ExpireDate",
                                ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));

                            objDbOpMain.Add(new IDOpNestCollection(objDBColl2
                                , Concatinator.Or, Concatinator.And));
                        }

                        DBOperativeCollection objDBCollSort = new DBOperativeCollection();
                        objDBCollSort.Add(new IDOperativeByCommonID("CDR.Building",
                                "ReviewResult.Code"));
                        // Passes the table, the criteria and the sort order to Load as separate
                        // operand collections.
                        res = coll.Load(objDBColl, objDbOpMain, objDBCollSort);
                    }

                    // The grid is refreshed in both branches so it shows the rebuilt collection.
                    if (gs != null) {//refresh grid
                        gs.Refresh(true);
                    }
                }
            }
            return res;
        }
    }
}
