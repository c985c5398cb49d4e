using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgPlanCopyPopup.
    /// </summary>
    public class BldgPlanCopyPopup : Welririx.UI.Web.Controls.Page
    {
        #region Controls

        /// <summary>
        /// Code-behind for the plan copy picker popup; selection handling lives in
        /// BldgPlanCopyPopupApplet.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid PlanCopyGrid;
        protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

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
