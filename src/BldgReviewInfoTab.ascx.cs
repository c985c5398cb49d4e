using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgReviewInfoTab.
	/// </summary>
	public abstract class BldgReviewInfoTab : System.Web.UI.UserControl
	{
		#region Web controls

		/// <summary>
		/// Edit boxes filled from markup by ID; this control has no logic of its own.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebBuildingArea;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationName;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPlans;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPages;
		protected Welririx.UI.Web.Controls.EditBox ebDeclaredValuation;

		#endregion Web controls

		
		#region form events

		private void Page_Load(object sender, System.EventArgs e)
		{	
		}

		#endregion form events


		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit so Page_Load is wired before the Load event
		/// can fire.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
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
		#endregion
	}
}
