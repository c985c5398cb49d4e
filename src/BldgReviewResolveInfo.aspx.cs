/*
 * Code-behind for the resolution information page, holding its navigation bar, text template and
 * resolution and date edit boxes; it sets the header title during OnInit and again on Load.
 */
using System;
	
namespace Welririx.CDR.Building
{
	public class BldgReviewResolveInfo : Welririx.UI.Web.Controls.Page
	{

		protected Welririx.UI.Web.Controls.NavigationBar NBBldgResolveInfo;
		protected Welririx.UI.Web.Controls.TextTemplate ttResolveInfo;
		protected Welririx.UI.Web.Controls.EditBox EBResolution;
		protected Welririx.UI.Web.Controls.EditBox EBResolveDateTime;


		private void Page_Load(object sender, System.EventArgs e)
		{
            // Repeats the title that InitializeComponent already assigned during OnInit.
            this.HeaderTitle = "Resolution Information";
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
            this.HeaderTitle = "Resolution Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
