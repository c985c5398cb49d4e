/*
 * Code-behind for the popup page that the review detail viewer applet opens. It declares the
 * navigation bar and tab pane that the applet fills, and it attaches Page_Load while the page
 * initializes.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgReviewViewerDetail.
	/// </summary>
	public class BldgReviewViewerDetail : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		/// <summary>
		/// Tab pane whose decorated name the applet passes to FillTab when it loads the details and
		/// comments tabs.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpViewerDetail;
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(Page_Load);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		#endregion

	}
}
