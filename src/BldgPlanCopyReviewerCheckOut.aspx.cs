using System;
using System.ComponentModel;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgPlanCopyReviewerCheckOut.
	/// </summary>
	public class BldgPlanCopyReviewerCheckOut : Welririx.UI.Web.Controls.Page
	{
		#region VSControls
		// View Controls

		protected Welririx.UI.Web.Controls.NavigationBar 	nbPlanCopyEdit;
		/// <summary>
		/// These fields pair by name with the markup controls; a mismatch leaves the field null at
		/// run time.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button 			button1;
		protected Welririx.UI.Web.Controls.Button 			button2;
		protected Welririx.UI.Web.Controls.Button 			button3;

		// PlanCopy Group Box
		protected Welririx.UI.Web.Controls.EditBox 			ebLocation;
		protected Welririx.UI.Web.Controls.EditBox 			ebStatusDate;		
		
		// PlanCopy Dropdown
		protected Welririx.UI.Web.Controls.DropDownItem 		ddiCheckedIn;
		protected Welririx.UI.Web.Controls.DropDownItem 		ddiReviewer;
		protected Welririx.UI.Web.Controls.DropDownItem 		ddiApplicant;
		protected Welririx.UI.Web.Controls.DropDownItem 		ddiOutsource;
		
		// PlanCopyId Column
		protected Welririx.UI.Web.Controls.GridColumn 		gcPlanCopyId;
	
		// Group Box Controls (Comment Box)
		protected Welririx.UI.Web.Controls.GroupBox 			gbComments;
		/// <summary>
		/// The applet, not this page, fills and reads these controls.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments		htmlComments;

        //Group Boxes
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GroupBox PageGroupBox;


		#endregion VSControls

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// Controls are wired before base initialisation so the base page sees the Load handler
			// and the declared fields.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
