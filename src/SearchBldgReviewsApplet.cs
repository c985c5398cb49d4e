/*
 * Runs the building-review search screen: it adds two checkbox filters to the inherited search,
 * assigns or deletes selected reviews, and opens several popups whose results are written back
 * into the screen's controls. State values tie the steps together. OnDeleteReview saves
 * "DeletedKey" and sets "CurrentPage" to the confirm page, and InitialLoad reads both to fill the
 * confirm label. After OK, DeleteBldgReview reads "DeletedKey" again, deletes through
 * DoBldgDelete, and reruns PerformSearch to refresh the grid. Popups hand a GridState back to
 * their callback, and CleanUpStateSettings clears every state key this applet adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Search;

namespace Welririx.CDR.Building
{
	public class SearchBldgReviewsApplet : SearchApplet
	{
        /// <summary>
        /// License name passed to CurrentUser.HasPurchasedServerLicense. The asset control is kept
        /// visible only when the template setup also enables assets.
        /// </summary>
        private const string m_Asset = "Asset Management";
		/// <summary>
		/// Constructor
		/// </summary>
		public SearchBldgReviewsApplet()
		{
		}

        /// <summary>
        /// Computed once and cached in state under "HasAsset". Later reads return the cached bool
        /// until CleanUpStateSettings clears it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A null state value means the flag has not been computed yet for this applet.
                if (GetStateValue("HasAsset") == null)
                {
                    Result res;
                    ITemplateSetup tss = NewComponent<ITemplateSetup>();
                    tss.CDRProductFamily = CDRProductFamily.BuildingApplication;
                    res = tss.LoadByKey();
                    
                    // Both conditions must hold. For example, ShowAsset true without the purchased
                    // license gives false, so the asset control is hidden.
                    bool b = tss.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);

                    this.SaveStateValue("HasAsset", b);
                    return b;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            // Lets a caller overwrite the cached flag without loading the template setup.
            set{SaveStateValue("HasAsset", value);}
        }
        
        /// <summary>
        /// Session key built from the instance id, so "A1" gives "A1_SOURCE". Two open instances
        /// therefore keep separate popup sources.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        public override Result InitView()
        {
            // Records the shown page before init, because InitialLoad compares "CurrentPage" to
            // choose whether to fill the delete-confirm label.
            this.SaveStateValue("CurrentPage", "SearchBldgReviews.ascx");
            return InitView(false, PagePath + "/SearchBldgReviews.ascx");
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings ();
            // Removes every state key this class writes, so a later load does not see an old page,
            // delete key, group key or cached asset flag.
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("DeletedKey");
            this.ClearStateValue("ApGroupKey");
            this.ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Runs the base load first and does its own work only when that succeeds. Any exception
        /// goes to an error box, and the last Result assigned is returned.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            try
            {
                //Call base InitialLoad
                res = base.InitialLoad();
                if (res.IsSuccess)
                {
                    //Check state
                    string sPage = (string)this.GetStateValue("CurrentPage");
                    // Only the delete-confirm page carries the confirm label, so the review is
                    // loaded just when "CurrentPage" exactly matches that page name.
                    if(sPage.CompareTo("BldgReviewDeleteConfirm.aspx") == 0)
                    {
                        //Get selected key
                        int nDeletedKey = (int)this.GetStateValue("DeletedKey");
                        Label lblBldgDeleteConfirm = (Label)FindControl("lblBldgDeleteConfirm");
                        // Keys of 1 or less are treated as no review, the same threshold
                        // OnDeleteReview and DeleteBldgReview use.
                        if(lblBldgDeleteConfirm != null && nDeletedKey > 1)
                        {
                            IReview iReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, CurrentUser);
                            if (iReview != null)
                            {
                                iReview.ReviewKey = nDeletedKey;
                                res = iReview.LoadByKey();
                                if(res.IsSuccess)
                                {
                                    //Set label
                                    string sLabel = "  Delete Review # " + iReview.ReviewKey + "?";
                                    lblBldgDeleteConfirm.Text = sLabel;                                    
                                }
                            }
                        }                        
                    }

                    // Hide asset control
                    if (!HasAsset)
                    {
                        //Get apptype control
                        AssetControl assetControl = (AssetControl)FindControl("assetControl");
                        if (assetControl != null)
                        {
                            assetControl.Visible = false;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        // IAA v8 - Handle the new option added
        public override Result PerformSearch()
        {
            Result res = Result.Success;
            string skey;
            bool bvalue = false;

            // Create a collection of clauses to add to the search
            DBOperativeCollection dbops = new DBOperativeCollection();

            IDictionaryEnumerator de = VContext.ControlValues.GetEnumerator();
            if (de != null)
            {
                while (de.MoveNext())
                {
                    skey = de.Key.ToString();
                    // Keys are matched by suffix, so any prefix in front of the checkbox name
                    // still matches.
                    if (skey.EndsWith("cbUnassignedOnly"))
                    {
                        // The control value is cast straight to bool, so the checkbox value must
                        // be stored as a bool.
                        bvalue = (bool)de.Value;
                        if (bvalue)
                        {
                            // Unassigned-only keeps reviews whose IsAssigned flag equals "N".
                            dbops.Add(new IDOperativeByCommonID("CDR.Building", "Review.IsAssigned", ComparisonOperator.Equals, "N"));
                        }
                    }
                    else
                        if (skey.EndsWith("cbNoResultRecorded"))
                        {
                            bvalue = (bool)de.Value;
                            if (bvalue)
                            {
                                // "No result recorded" must match a result code that is either
                                // null or a single space, so the two tests are grouped.
                                DBOperativeCollection dbopsNoResult = new DBOperativeCollection();
                                dbopsNoResult.Add(new IDOperativeByCommonID("CDR.Building", 
                                                                     "Review.ReviewResult.Code", 
                                                                     ComparisonOperator.IsNull, 
                                                                     "null"));
                                dbopsNoResult.Add(new IDOperativeByCommonID("CDR.Building", 
                                                                     "Review.ReviewResult.Code", 
                                                                     ComparisonOperator.Equals, 
                                                                     " "));
                                // The group is joined with Concatinator.Or, so a review matches
                                // when either test holds.
                                dbops.Add(new IDOpNestCollection(dbopsNoResult, Concatinator.Or, Concatinator.NoConcatinator));
                            }
                        }
                }
            }

            // Add collection
            if (dbops.Count > 0)
            {
                res = PerformSearchAddingWhereOps(dbops);
            }
            else
            {
                // Call the base search
                res = base.PerformSearch();
            }
            return res;
        }

        /// <summary>
        /// Needs at least one selected grid row. It passes the list of integer review keys to the
        /// assign-to child applet as a single argument.
        /// </summary>
        public Result OnReviewAssignTo()
        {
            Result res = Result.Success;

            ArrayList al = null;

            //Get Selected Rows (from Grid control of this applet)
            al = GetSelectedReviews();
            if (al != null && al.Count > 0)
            {
                // The key list is wrapped in an object array, so the child applet receives the
                // whole ArrayList as one parameter.
                CallChildApplet("Welririx.CDR.Building.BldgReviewAssignToApplet", null, new object[] { al });
            }
            else
            {
                OpenMessageBox("Select at least one entry from the grid.");
            }
            return res;
        }

        /// <summary>
        /// GIS entry point for the same assign-to applet. The keys come from the components, each
        /// of which is cast to IReview.
        /// </summary>
        public Result OnReviewAssignToFromGIS(ComponentList cl)
        {
            Result res = Result.Success;

            if(cl.Count > 0)
            {
               // ToList runs the deferred Select before the keys are copied into the ArrayList the
               // child applet expects.
               IEnumerable<int> keyList = cl.Select(x => ((IReview)x).ReviewKey);

               // An empty list returns Success without opening the applet and without the message
               // the grid path shows.
               res += CallChildApplet("Welririx.CDR.Building.BldgReviewAssignToApplet", null, new object[] { new ArrayList(keyList.ToList()) });
            }

            return res;
            
        }

        /// <summary>
        /// Starts deletion of the single selected review. GetReviewKey returns 0 after showing its
        /// own message when the selection is not usable.
        /// </summary>
        public Result OnDeleteReview()
        {            
            Result res = Result.Success;

            //Get selected key
            int nSelectedKey = 0;
            nSelectedKey = GetReviewKey();
            
            //Valid??
            if (nSelectedKey > 1)
            {
                //Save state and launch confirmation page
                this.SaveStateValue("DeletedKey", nSelectedKey);
                // Switching "CurrentPage" makes InitialLoad fill the confirm label when the
                // confirm page loads.
                this.SaveStateValue("CurrentPage", "BldgReviewDeleteConfirm.aspx");

                // Opens the confirm page as a 400 by 236 modal window.
                res = OpenModalWindow(PagePath + "/BldgReviewDeleteConfirm.aspx", 400, 236, "Review Delete Confirm");
            }
            else
            {
                // A key of exactly 1 gets its own message. Key 0 has already been reported by
                // GetReviewKey.
                if (nSelectedKey == 1)
                    OpenMessageBox("There is no APBLDGKEY associated with the selected record");
            }

            return res;
        }

         public Result OnGroupNamePopup()
        {
            Result res = Result.Success;

            // The group name typed so far is passed to the popup along with true and the building
            // product family.
            string sGpName = this.GetControlValueContaining("ebGroupName").ToString();
            res = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet",
                                  new EventDelegate(OnGroupClosePopup),
                                  new object[] {true, CDRProductFamily.BuildingApplication, sGpName});

            return res;
        }

         /// <summary>
         /// Reads the group chosen in the popup. A key cell above 1 is saved as "ApGroupKey", and a
         /// name cell is copied into the group-name box.
         /// </summary>
         public Result OnGroupClosePopup(params object[] val)
         {
             Result res = Result.Success;

             if (val != null && val.Length > 0
                                && val[0] is GridState)
                 {
                     GridState gsParent = val[0] as GridState;
                     if (gsParent != null && gsParent.SelectedRows.Count > 0)
                     {
                         // Every selected row is walked, so with several rows the last one's key
                         // and name win.
                         foreach (GridState.GridRow row in gsParent.SelectedRows)
                         {
                             foreach (GridState.GridCell cell in row.Cells)
                             {
                                 // Cells whose column has no ID are skipped before their binding
                                 // is compared.
                                 if (cell.Column.ID != null)
                                 {
                                     if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                     {
                                         int nSelectedKey = int.Parse(cell.Value.ToString());
                                         if (nSelectedKey > 1)
                                         {
                                             this.SaveStateValue("ApGroupKey", nSelectedKey);
                                         }
                                     }
                                     else
                                         if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                         {
                                             // The name goes to the group-name box.
                                             SetControlValueContaining("ebGroupName", cell.Value.ToString());
                                         }
                                 }
                             }
                         }
                     }
                 }
             return res;
         }

        public Result OnDeleteConfirmCancel()
        {
            // Cancel closes the confirm window with false, so no delete runs.
            return CloseModalView(false);
        }

        public Result OnDeleteConfirmOK()
        {
            // OK closes the confirm window and passes the name of DeleteBldgReview.
            return CloseModalView("DeleteBldgReview");
        }

        /// <summary>
        /// Reads the key saved by OnDeleteReview. Any exception, such as a missing or non-int state
        /// value, is shown in an error box.
        /// </summary>
        public Result DeleteBldgReview()
        {
            Result res = Result.Success;

            try
            {
                //Get selected key - saved to state
                int nSelectedKey = (int)this.GetStateValue("DeletedKey");
                if(nSelectedKey > 1)
                {
                    //Perform delete
                    res = DoBldgDelete(nSelectedKey);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }            

            return res;
        }

        /// <summary>
        /// Opens the review application-type search popup and routes its result to
        /// ReviewAppTypePopupClosed.
        /// </summary>
        public Result ShowReviewAppTypePopup()
        {
            return OpenCustomSearchWindow(new EventDelegate(ReviewAppTypePopupClosed),
                                 true,
                                 true,
                                 PagePath + "/BldgReviewAppTypePopup.ascx");
        }

        /// <summary>
        /// Copies the ReviewType.Code value of the first selected popup row into the first control
        /// whose key contains "ebReviewType". Returns NoDataFound when nothing is selected or no
        /// such control exists.
        /// </summary>
        public Result ReviewAppTypePopupClosed(params object[] info)
        {
            string sKey = "ReviewType.Code";

            if (info != null && info.Length > 0
                && info[0] is GridState)
            {
                GridState gsParent = info[0] as GridState;
                if (gsParent != null
                    && gsParent.SelectedKey != null
                    && sKey != null
                    && gsParent.SelectedRows.Count > 0)
                {
                    //Get Index for the specified field
                    int idx = 0;
                    // Leaves idx at the first column bound to the review-type code.
                    for (idx = 0; idx < gsParent.Columns.Count; idx++)
                    {
                        if (gsParent.Columns[idx].Bind == sKey) break;
                    }

                    //Find the first control whose ID contains ebReviewType
                    IDictionaryEnumerator deEnum = this.VContext.ControlValues.GetEnumerator();
                    while (deEnum.MoveNext())
                    {
                        if (deEnum.Key.ToString().IndexOf("ebReviewType") != -1)
                        {
                            return SetControlValue(deEnum.Key.ToString(), Converter.CastToString(gsParent.SelectedRows[0].Cells[idx].Value));
                        }
                        
                    }
                }
            }
            return Result.NoDataFound;
        }

        /// <summary>
        /// Loads the review by key, then deletes it through its building application. On success it
        /// shows a confirmation and reruns the search so the grid drops the row. Later results are
        /// combined into res with +=.
        /// </summary>
        private Result DoBldgDelete(int nSelectedKey)
        {
            Result res = Result.Success;
            //Get Review
            IReview iReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, CurrentUser);
            if (iReview != null)
            {
                //Load data
                iReview.ReviewKey = nSelectedKey;
                res = iReview.LoadByKey();
                if(res.IsSuccess)
                {
                    //Delete From BldgApp
                    res = iReview.BuildingApplication.DeleteReview(iReview);
                    if (res.IsSuccess)
                    {
                        //Display confirmation message
                        object[] src = { nSelectedKey };
                        // The "ReviewDeleted" string is formatted with the key as {0}, so key 57
                        // fills in 57.
                        DisplayMessage("ReviewDeleted", src);

                        //Refresh the grid
                        res += this.PerformSearch();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the review keys of all selected grid rows, taking one key per row. Returns null
        /// when the grid state is missing or no row is selected.
        /// </summary>
        private ArrayList GetSelectedReviews()
        {
            ArrayList pks = null;
            
            //Find the gird
            string sGridID = "";
            // The grid is found by a control key ending in "gBldgReviews". The loop stops at the
            // first match.
            foreach (DictionaryEntry de in this.VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gBldgReviews"))
                {
                    sGridID = de.Key.ToString();
                    break;
                }
            }

            //Get grid control
            if (sGridID != null)
            {
                GridState grdState = GetControlValue(sGridID) as GridState;

                if (grdState != null)
                {
                    if (grdState.SelectedRows.Count > 0)
                    {
                        pks = new ArrayList(grdState.SelectedRows.Count);

                        foreach (GridState.GridRow row in grdState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    // Only the first "Review.ReviewKey" cell of each row is taken.
                                    // The break then moves on to the next row.
                                    if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                    {
                                        pks.Add(Int32.Parse(cell.Value.ToString()));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return pks;
        }

        /// <summary>
        /// Returns the review key of the one selected row, or 0. Shows "SingleGridEntryOnly" when
        /// zero or several rows are selected, and "GridEntryMustBeSelected" when no grid state is
        /// found.
        /// </summary>
        private int GetReviewKey()
        {
            int nSelectedKey = 0;
            
            //Find the gird
            string sGridID = "";
            foreach (DictionaryEntry de in this.VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gBldgReviews"))
                {
                    sGridID = de.Key.ToString();
                    break;
                }
            }

            //Get grid control
            if (sGridID != null)
            {
                GridState grdState = GetControlValue(sGridID) as GridState;

                if (grdState != null)
                {
                    // Exactly one row is required, so the outer loop below runs once.
                    if (grdState.SelectedRows.Count == 1)
                    {    
                        //Get First row
                        foreach (GridState.GridRow row in grdState.SelectedRows)
                        {                            
                            //Loop to find id and value pair
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                    {
                                        nSelectedKey = int.Parse(cell.Value.ToString());
                                        // This break exits only the cell loop. That is enough
                                        // because a single row is being read.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //Msg
                        DisplayMessage("SingleGridEntryOnly");
                    }
                }
                else
                {
                    //Msg
                    DisplayMessage("GridEntryMustBeSelected");
                }
            }

            return nSelectedKey;
        }

        /// <summary>
        /// Loads a localized string by ID and shows it unless the load reports NoDataFound. The
        /// load result is returned.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result result = Result.Success;
            string sMsg = "";

            result = LoadLocalString(ref sMsg, sMsgID);
            if (!result.IsNoDataFound)		//and no error!
            {
                OpenMessageBox(sMsg);
            }
            return result;
        }

        /// <summary>
        /// Same as the one-argument form, but it fills placeholders from oParams first.
        /// </summary>
        private Result DisplayMessage(string sMsgID, object[] oParams)
        {
            Result result = Result.Success;
            string sMsg = "";

            result = LoadLocalString(ref sMsg, sMsgID);
            if (!result.IsNoDataFound)		//and no error!
            {
                if (oParams != null)
                {
                    int i = oParams.Length;
                    // Formats with one to five parameters. Zero or more than five show the
                    // unformatted string.
                    switch (i)
                    {
                        case 1:
                            sMsg = String.Format(sMsg, oParams[0]);
                            break;
                        case 2:
                            sMsg = String.Format(sMsg, oParams[0], oParams[1]);
                            break;
                        case 3:
                            sMsg = String.Format(sMsg, oParams[0], oParams[1], oParams[2]);
                            break;
                        case 4:
                            sMsg = String.Format(sMsg, oParams[0], oParams[1], oParams[2], oParams[3]);
                            break;
                        case 5:
                            sMsg = String.Format(sMsg, oParams[0], oParams[1], oParams[2], oParams[3], oParams[4]);
                            break;
                        default:
                            break;
                    }

                }
                OpenMessageBox(sMsg);
            }
            return result;
        }

        /// <summary>
        /// Saves the ID of the control that raised this event in session, so PopupClosed knows
        /// where to write the chosen key.
        /// </summary>
        public Result BldgApplicationsPopup()
        {
            Result result = Result.Success;

            object[] param = { true };

            //Save Source control Id to session
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            //Display popup
            result = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", 
                                     new EventDelegate(PopupClosed),
                                     param);

            return result;
        }

        /// <summary>
        /// Writes the popup's selected key, as a string, into the control saved by
        /// BldgApplicationsPopup.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0
                             && info[0] is GridState
                             && VContext.Session[SessionPopupSource] != null)
            {
                string sSourceID = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed before the key is checked, so it is cleared even
                // when nothing was selected.
                VContext.Session.Remove(SessionPopupSource);

                GridState gridState = info[0] as GridState;

                if (gridState.SelectedKey != null)
                {                    
                    return SetControlValue(sSourceID, Converter.CastToString(gridState.SelectedKey));                    
                }
            }
            // Returns Success even when no value was written.
            return Result.Success;
        }
    }
}
