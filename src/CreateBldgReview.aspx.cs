/*
 * Code-behind for the Create Building Review page. It declares the page's navigation bar, edit
 * boxes, group boxes, attachments and comments controls. At init it binds the page to
 * CreateBldgReviewApplet and sets the header title.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for CreateBldgReview.
	/// </summary>
	public class CreateBldgReview : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateBldgReview;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
		protected Welririx.UI.Web.Controls.EditBox ebReviewType;
		protected Welririx.UI.Web.Controls.EditBox ebDepartment;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebDueDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Runs from OnInit before base.OnInit, so the applet moniker, title and handlers are in
		/// place before base initialization; the TextChanged handler attached here is empty.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebApplicationNumber.TextChanged += new System.EventHandler(this.ebApplicationNumber_TextChanged);
			this.Applet = "Welririx.CDR.Building.CreateBldgReviewApplet";
			this.HeaderTitle = "Create Building Review";
			this.Load += new System.EventHandler(this.Page_Load);

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion

		private void ebApplicationNumber_TextChanged(object sender, System.EventArgs e)
		{

		}


	}
}
