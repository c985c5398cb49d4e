/*
 * Code-behind for BldgReviewLogGridUpdate.aspx, the page BldgReviewLogGridApplet opens as a modal
 * window to add or edit a review log entry. It holds no logic of its own: the fields expose the
 * page's log type, date, total time, started-by and stopped-by boxes, comments and navigation bar,
 * and Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgReviewLogGridUpdate.
	/// </summary>
	public class BldgReviewLogGridUpdate : Welririx.UI.Web.Controls.Page
	{
		#region Web controls

		protected Welririx.UI.Web.Controls.EditBox ebLogType;
		protected Welririx.UI.Web.Controls.EditBox ebLogFromDate;
		protected Welririx.UI.Web.Controls.EditBox ebLogToDate;
		protected Welririx.UI.Web.Controls.EditBox ebTotalTime;
		protected Welririx.UI.Web.Controls.EditBox ebStartedBy;
		protected Welririx.UI.Web.Controls.EditBox ebStoppedBy;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		#endregion Web controls

		#region form events


		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion form events
	}
}
