using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgPlanCopyReassign.
    /// </summary>
    public class BldgPlanCopyReassign : Welririx.UI.Web.Controls.Page
    {
        #region Controls

        /// <summary>
        /// Code-behind for the Change Assigned Plan Copy modal; it shares
        /// BldgPlanCopyReviewerAssignCheckOutApplet with the assign and check out page.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgPlanCopyReassign;
        protected Welririx.UI.Web.Controls.Grid gPlanCopy;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;

        #endregion

        #region Event Handler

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
            // The Load handler is attached before base initialisation runs.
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
