/*
 * Declares the controls of a page for resolving review problems: a group area for the violated
 * code, edit boxes for the resolve code, date, person and version, and a comments box. Page_Load
 * is empty, so the class adds no behaviour beyond its base Page.
 */
using System;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgResolveReviewProblem.
	/// </summary>
	public class BldgResolveReviewProblems : Welririx.UI.Web.Controls.Page
	{
		#region ViewControls

		// View Controls
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		// Group Box Controls
		protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;

		// Group Box Controls Second Tab
		protected Welririx.UI.Web.Controls.EditBox ebResolveCode;
		protected Welririx.UI.Web.Controls.EditBox ebResolutionDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedBy;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedVersion;
        protected Welririx.UI.Web.Controls.GroupBox gbHtmlComments;
        protected Welririx.UI.Web.Controls.HTMLComments htmlReviewProblemsComments;

		#endregion ViewControls
        
		protected void Page_Load(object sender, System.EventArgs e)
		{}
	}
}
