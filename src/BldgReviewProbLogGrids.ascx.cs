namespace Welririx.CDR.Building
{
	using Welririx.Core;

	/// <summary>
	/// Summary description for BldgReviewProbLogGrids.
	/// </summary>
	public abstract class BldgReviewProbLogGrids : System.Web.UI.UserControl
	{
		#region UI Controls
		/// <summary>
		/// Grid IDs here are found by the applet through their client ID suffix, so renaming
		/// gEventLog or gReviewProblems breaks GetGridID lookups.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.Grid gReviewProblems;
		#endregion UI Controls
		#region UI Event Handler

		#region Fixed by Visual Studio

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is wired before the
		/// base raises later events.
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

		#endregion UI Event Handler
	}
}
