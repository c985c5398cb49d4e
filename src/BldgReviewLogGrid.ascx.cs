using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgReviewLogGrid.
	/// </summary>
	public abstract class BldgReviewLogGrid : System.Web.UI.UserControl
	{
		#region Web controls

		/// <summary>
		/// Fields bound from the markup; the applet looks up the grid by the name "gEventLog".
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gdTotalTime;
		protected Welririx.UI.Web.Controls.Grid gEventLog;

		#endregion Web controls

		#region form events

		private void Page_Load(object sender, System.EventArgs e)
		{	
		}

		#endregion form events

		#region Web Form Designer generated code

		/// <summary>
		/// Hooks Page_Load before base initialisation runs.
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
