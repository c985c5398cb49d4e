namespace Welririx.CDR.Building
{
	using System;
	using System.Web.UI;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Code-behind for the problem grid user control; the applet drives all of its behaviour, and
	/// this class only wires the designer's Load handler.
	/// </summary>
	public abstract class BldgReviewProblemGrid : UserControl
	{
		/// <summary>
		/// Looked up by the applet under the id "gReviewProblems", so the field name must stay in
		/// step with the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gReviewProblems;
		protected Welririx.UI.Web.Controls.Label lblUpdateStatus;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
