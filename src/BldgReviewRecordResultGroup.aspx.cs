using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Page for recording a plan review's dates, time spent and outcome.
	/// </summary>
	public class BldgReviewRecordResultGroup : Welririx.UI.Web.Controls.Page
	{
	
		#region declaration

		/// <summary>
		/// ASP.NET fills these protected fields from markup controls with matching IDs; renaming a
		/// field without its control ID leaves it null at run time.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccSwap ; 
		protected Welririx.UI.Web.Controls.GroupBox gbMain ; 
		protected Welririx.UI.Web.Controls.EditBox ebInspStartedDate ; 
		protected Welririx.UI.Web.Controls.EditBox ebInspComplDate ; 
		protected Welririx.UI.Web.Controls.EditBox ebInspResultDate ; 
		protected Welririx.UI.Web.Controls.EditBox ebActualTime ; 
		protected Welririx.UI.Web.Controls.EditBox ebRevResult ;
		protected Welririx.UI.Web.Controls.NavigationBar nbReviewResults ;

		#endregion 

		#region Event Handler
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		#endregion 


		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is already attached when
		/// the page lifecycle later raises Load.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void ebInspResultDate_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
