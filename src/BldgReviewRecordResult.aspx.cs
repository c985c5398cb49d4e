/*
 * Declares the controls of a building review record-result info viewer page. Its only behaviour is
 * in OnInit, which calls InitializeComponent to set the header title and page ID and to attach the
 * empty Page_Load handler before the base page's own initialization runs.
 */
namespace Welririx.CDR.Building
{
	using System;
	using System.ComponentModel;

	using Welririx.Core;
	using Welririx.Resources;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for BldgReviewRecordResult.
	/// </summary>
	public class BldgReviewRecordResult : InfoViewerPage
	{
		#region UI Controls
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
		protected Welririx.UI.Web.Controls.TabPane tpResultInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgProblems;
		protected Welririx.UI.Web.Controls.EditBox ebInspectionNo;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgInspectionRecordResult;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgReviewRecordResult;
		protected Welririx.UI.Web.Controls.EditBox ebReviewNo;
		protected Welririx.UI.Web.Controls.EditBox ebReviewType;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
		protected Welririx.UI.Web.Controls.EditBox ebReviewTypeNo;
		protected Welririx.UI.Web.Controls.TabPage tpgDetails;
		protected Welririx.UI.Web.Controls.TabPage tpgReviewDetailsPage;
		protected Welririx.UI.Web.Controls.Label pc2Label2;
		protected Welririx.UI.Web.Controls.Label pc2Label3;
		protected Welririx.UI.Web.Controls.UserControlContainer uccPlanCopy;
		protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
		#endregion UI Controls
		#region UI Event Handler

		#region Fixed by Visual Studio

		/// <summary>
		/// Does nothing. It is attached to Load in InitializeComponent, so code added here runs on
		/// every load of the page, postbacks included.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent, so the header title, ID and Load handler are already
			// set when the base page initializes.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Building Review - Record Result InfoViewer";
			this.ID = "BldgInspectionRecordResult";
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#endregion UI Event Handler
	}
}
