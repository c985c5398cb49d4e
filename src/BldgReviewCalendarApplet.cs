// ----------------------------------------------------------------------------
// Import statements.
// ----------------------------------------------------------------------------
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Calendar;
using Welririx.Core.Data;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Populates the building review calendar with a summary month view and a detail week view.
  /// </summary>
  public class BldgReviewCalendarApplet : ContainedVisualApplet, ICalendarPopulator
  {
    /// <summary>
    /// No args is the default constructor.
    /// </summary>
    public BldgReviewCalendarApplet()
		{
		}        
    
    /// <summary>
    /// Initializes the view.
    /// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			return Result.Success;
		}
    
    /// <summary>
    /// Builds one summary item per day that has reviews due, with the day's count. An empty
    /// employee list loads nothing and returns Success with no items.
    /// </summary>
    public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
    {
      Result result = Result.Success;

		  string sDisplayText= "BuildingReviewMonthAssignedDisplay";
          
      if (oEmployeeIds.Length > 0)
      {
        // -------------------------------
        // Object list of employee IDs to filter
        // Load the BO with new and set its filters to the summary item
        // -------------------------------
        ArrayList empIdValueTypeList = new ArrayList();
        foreach (string empid in oEmployeeIds)
        {
          empIdValueTypeList.Add(empid);
        }
		
		// A single space is the employee ID matched for unassigned reviews, so it is added only
		// when they are requested.
		if(showUnassigned)
		{
			empIdValueTypeList.Add(" ");
		}
        
        IReviewCollection reviews = (IReviewCollection)this.NewComponent("Welririx.CDR.Building.ReviewCollection");        

        ((IReadOnlyComponent)reviews).Clear();
     
        DBOperativeCollection wheres = new DBOperativeCollection();
        wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.AssignedTo.EmployeeID", ComparisonOperator.In, empIdValueTypeList));
        // The range is widened to whole days, from 00:00:00 on the first day to 23:59:59 on the
        // last, so reviews due at any time on the last day are still loaded.
        wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.DueDate", ComparisonOperator.GreaterThanOrEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
        wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.DueDate", ComparisonOperator.LessThanOrEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));

        if (!showCompleted)
        {
          // With completed reviews hidden, only reviews whose result code is a single space are
          // loaded.
          wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewResult.Code", ComparisonOperator.Equal, " " ));
        }

        result += reviews.Load(wheres);

        if (result.IsSuccess && reviews.Count > 0)
        {
          // Each day is matched against every loaded review, so the cost grows with days times
          // reviews. Days with no matches get no item.
          for (DateTime dt = oItems.BeginRange; dt < oItems.EndRange; dt = dt.AddDays(1))
          {
            int calItemCount = 0;
				
            foreach ( IReview rev in reviews )
				{
				if (rev.DueDate.Date == dt.Date)
				{ 
					calItemCount ++ ;
				}
            }
            if (calItemCount > 0)
            {

				 // This must be reset every time. LoadLocalString writes the formatted text back
				 // through the ref argument, and without the reset the next day would use that
				 // text as its lookup key.
				 sDisplayText = "BuildingReviewMonthAssignedDisplay";

			       // The count fills the string's placeholder. For example, 3 reviews due that day
			       // give the text built from the key with "3".
			       result += LoadLocalString (ref sDisplayText , sDisplayText, new string[]{calItemCount.ToString()} );
               oItems.Add(new SummaryCalendarItem(dt, sDisplayText));
            }
          }  
        }
      } 
      return result;
    }
		
		
    /// <summary>
    /// Adds one detail item per loaded review. The item is keyed by ReviewKey as text and starts
    /// and ends on the due date. Nothing is added for an empty employee list or when the collection
    /// cannot be created.
    /// </summary>
    public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
    {
      Result result = Result.Success;

		string sItemType= "ReviewAssignedDailyType", sDescription="ReviewAssignedDailyDesc";

		if (oEmployeeIds.Length > 0)
     
      {
        // -------------------------------
        // Object list of employee IDs to filter
        // Load the BO with new and set its filters to the summary item
        // -------------------------------
        ArrayList empIdValueTypeList = new ArrayList();
        foreach (string empid in oEmployeeIds)
        {
          empIdValueTypeList.Add(empid);
        }
		
		if(showUnassigned)
		{
			empIdValueTypeList.Add(" ");
		}
        
        IReviewCollection reviews = (IReviewCollection)this.NewComponent("Welririx.CDR.Building.ReviewCollection");

        if (reviews !=null)
        {
        ((IReadOnlyComponent)reviews).Clear();
     
        DBOperativeCollection wheres = new DBOperativeCollection();
        wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.DueDate", ComparisonOperator.GreaterThanOrEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
        wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.DueDate", ComparisonOperator.LessThanOrEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
		wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.AssignedTo.EmployeeID", ComparisonOperator.In, empIdValueTypeList));
        
        if (!showCompleted)
        {
          wheres.Add(new IDOperativeByCommonID("CDR.Building", "Review.ReviewResult.Code", ComparisonOperator.Equal, " " ));
        }

        result += reviews.Load(wheres);

        if (result.IsSuccess && reviews.Count > 0)
        {
          foreach (IReview rev in reviews)
          {	
				// These are reset for the same reason as in the summary: LoadLocalString
				// overwrites the key variable through ref.
				sItemType= "ReviewAssignedDailyType";
				sDescription="ReviewAssignedDailyDesc";
	  
				LoadLocalString (ref sItemType , sItemType, new string[0] );
				LoadLocalString (ref sDescription , sDescription, new string[]{rev.ReviewType.Code} );

	      DetailCalendarItem detailCalendarItem = new DetailCalendarItem(rev.ReviewKey.ToString(), rev.DueDate, rev.DueDate, sItemType, rev.AssignedTo.EmployeeID, sDescription, rev);
          oItems.Add(detailCalendarItem);
        }
          // sItemType here is the localized type from the last review. Every review uses the same
          // key, so any review gives the same value. This line is reached only when at least one
          // review was loaded.
          oItems.SetCanReschedule(true, sItemType );
        }
      }} 
      return result;
    }
    
        /// <summary>
        /// sKey must convert to the review key. The viewer is opened as a child, and ViewerClosed
        /// runs when it closes.
        /// </summary>
        public Result OnZoom(string sKey)
        {
            Result result = Result.Success;
            result += CallChildApplet("Welririx.CDR.Building.BldgReviewViewerApplet", new EventDelegate(ViewerClosed), new object[] { Welririx.Core.Converter.CastToInt(sKey), true });
            return result;
        }
    
        public Result ViewerClosed(params object[] returnValues)
        {
            // Asks the parent to refresh so the calendar shows any edits made in the viewer.
            return CallParentDelegate("RefreshForChild");
        }

    /// <summary>
	/// Reschedules this calendar item to a different date and start time.  After the reschedule, this method forces the
	/// rescheduling date to have the time set to midnight. When rescheduling, this method is called with the appropriate calendar item.
	/// </summary>
	/// <param name="key">The calendar item key.</param>
	/// <param name="empid">The employee id being moved to.</param>
	/// <param name="startDate">The DateTime to which to move the appointment.</param>
	/// <param name="items">The collection that receives the rescheduled item.</param>
	public Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items)
	{
		Result result = Result.Success;
        
        IReview rev = (IReview)this.NewComponent("Welririx.CDR.Building.Review");
        // Int32.Parse throws on a key that is not an integer.
        rev.ReviewKey = Int32.Parse(key);
		result = rev.LoadByKey();
		
		if (result.IsSuccess)
		{	
			rev.AssignedTo.EmployeeID = empid;
			rev.DueDate = startDate.Date;

			// Nothing is written unless the review loaded. The item is added back only after the
			// update succeeds, so the calendar never shows a move that was not saved.
			result = rev.Update();

			if (result.IsSuccess)
			{
			    string sItemType = "ReviewAssignedDailyType";
		        string sDescription = "ReviewAssignedDailyDesc";
	  
			    LoadLocalString (ref sItemType , sItemType, new string[0]);
			    LoadLocalString (ref sDescription , sDescription, new string[]{rev.ReviewType.Code});

				// Built the same way as in GetDetailCalendarItems so a moved item looks like a
				// freshly loaded one.
				DetailCalendarItem detail = new DetailCalendarItem(rev.ReviewKey.ToString(), rev.DueDate, rev.DueDate, sItemType, rev.AssignedTo.EmployeeID, sDescription, rev);				

				//used to let the calendar widget know if this item can be moved.
				detail.CanReschedule = true;
        
				items.Add(detail);
			}
		}
		return result;
	}
  }
}
