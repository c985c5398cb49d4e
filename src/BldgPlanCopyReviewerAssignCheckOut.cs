/*
 * Declares the controls of a modal page used to assign and check out a plan copy. It has a
 * navigation bar, three buttons, drop-down items for checked in, reviewer, applicant and
 * outsource, a plan copy grid, status date and location boxes and an HTML comments box. OnInit
 * attaches an empty Load handler.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgPlanCopyReviewerAssignCheckOut.
    /// </summary>
    public class BldgPlanCopyReviewerAssignCheckOut : Welririx.UI.Web.Controls.Page
    {
        #region Controls

        protected Welririx.UI.Web.Controls.NavigationBar nbPlanCopyEdit;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCheckedIn;
        protected Welririx.UI.Web.Controls.DropDownItem ddiReviewer;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplicant;
        protected Welririx.UI.Web.Controls.DropDownItem ddiOutsource;
        protected Welririx.UI.Web.Controls.GridColumn gcPlanCopyId;
        protected Welririx.UI.Web.Controls.Grid gPlanCopy;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
        protected Welririx.UI.Web.Controls.EditBox ebStatusDate;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

        #endregion

        #region Event Handler

        /// <summary>
        /// Left empty; the page adds no load-time work of its own.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        #endregion


        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the Load handler is attached before the base Init
            // processing runs.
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

    }
}
