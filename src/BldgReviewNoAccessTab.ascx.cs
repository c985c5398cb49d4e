using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgReviewNoAccessTab.
	/// </summary>
	public abstract class BldgReviewNoAccessTab : System.Web.UI.UserControl
	{
		#region form events

		/// <summary>
		/// Placeholder tab with no controls or behaviour; Page_Load is wired in
		/// InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{	
		}

		#endregion form events

		#region Web Form Designer generated code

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
