using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Code-behind for the search control; the protected fields are bound by ID to the same-named
	/// controls in the markup, so renaming either side breaks the binding.
	/// </summary>
	public abstract class BldgReviewRecordResultSearch : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gBldgReviews;
        protected EditBox ebReviewer;
        protected Button button2;
        protected Button button3;
        protected Button button4;
        protected Button button5;
        protected GroupBox gbSearchCriteria;
        protected NavigationBar NavigationBar1;
        protected GridColumn gcReviewDueDate;
        protected GridColumn gcReviewTypeNo;
        protected EditBox ebGroupName;
        protected Button button1;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is attached before
		/// the page lifecycle raises Load.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
