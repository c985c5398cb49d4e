using System;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgReReview.
	/// </summary>
	public class BldgReReview : Welririx.UI.Web.Controls.Page
	{

        /// <summary>
        /// The controls have no code here; the applet populates them by name.
        /// </summary>
        protected Welririx.UI.Web.Controls.TextTemplate ttNextSchedInfo;
        protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
        protected Welririx.UI.Web.Controls.EditBox ebDepartment;
        protected Welririx.UI.Web.Controls.EditBox ebAssign;
        protected Welririx.UI.Web.Controls.EditBox ebDueDate;
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox5;
        protected Welririx.UI.Web.Controls.NavigationBar NBBldgReReview;


        private void Page_Load(object sender, System.EventArgs e)
		{
			// The title is set both in InitializeComponent and on load, so both places must change
			// together.
			HeaderTitle = "Re-Review";
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.HeaderTitle = "Re-Review";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
