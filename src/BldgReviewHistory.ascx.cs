/*
 * Declares the server-control fields for a user control: a label, a grid and eighteen grid
 * columns. ASP.NET fills each field from the markup control whose ID matches its name. Page_Load
 * is empty, so no data is bound or read here.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgReviewHistory.
	/// </summary>
	public class BldgReviewHistory : System.Web.UI.UserControl
	{
		#region Web controls

		/// <summary>
		/// Control fields bound from the markup by ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label recordResultsLink;
		/// <summary>
		/// Grid that owns the column fields below; a field whose name matches no ID in the markup
		/// stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid historyGrid;

		/// <summary>
		/// One field per grid column; renaming a field needs the same change to its ID in the
		/// markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcReviewNo;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewTypeNo;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewResult;
		protected Welririx.UI.Web.Controls.GridColumn gcResultDate;
		protected Welririx.UI.Web.Controls.GridColumn gcResultBy;
		protected Welririx.UI.Web.Controls.GridColumn gcDepartment;
		/// <summary>
		/// This field uses the prefix gd rather than gc, so its markup ID must use gd too.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gdAssignedTo;
		protected Welririx.UI.Web.Controls.GridColumn gcDueDate;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduleDate;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduledBy;
		protected Welririx.UI.Web.Controls.GridColumn gcIssuedDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcIssuedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcStartDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcStartedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcCompletedDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcCompletedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;

		#endregion Web controls

		#region form events

		/// <summary>
		/// Does nothing; the grid is filled by whatever hosts this control.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{	
		}
		#endregion form events
	}
}
