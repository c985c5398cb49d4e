using System;
using System.ComponentModel;


using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgPlanCopyReviewerCheckIn.
	/// </summary>
	public class BldgPlanCopyReviewerCheckIn : Welririx.UI.Web.Controls.Page
	{
		#region VSControls
		// View Controls

		protected Welririx.UI.Web.Controls.NavigationBar 	nbPlanCopyEdit;
		/// <summary>
		/// These fields are bound by name to the controls in the markup, so renaming one here
		/// without renaming the markup leaves it null.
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
		/// The page has no logic of its own; its applet fills and reads these controls.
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
			// Designer-declared controls must be wired before the base Page initialises, so
			// InitializeComponent runs before base.OnInit.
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
