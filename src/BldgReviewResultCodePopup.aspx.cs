/*
 * Code-behind for a review result code popup page with code and description boxes, an
 * effective-only checkbox and a result grid; it assigns the header title in InitializeComponent
 * and again in Page_Load.
 */
using System;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgReviewResultCodePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebResultCode;
		protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.Grid gReviewResult;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgReviewResultCodePopup;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Assigns the same title string that InitializeComponent set earlier in OnInit.
            this.HeaderTitle = "BuildingApplicationReviewApplet";
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
            this.HeaderTitle = "BuildingApplicationReviewApplet";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
