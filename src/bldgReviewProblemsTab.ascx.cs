namespace Welririx.CDR.Building
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using Welririx.Core;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Code-behind for the problems tab; the container holds the grids that InitViewEx looks
	/// through.
	/// </summary>
	public abstract class bldgReviewProblemsTab : System.Web.UI.UserControl
{
	protected Welririx.UI.Web.Controls.UserControlContainer uccProbLogGrids;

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
