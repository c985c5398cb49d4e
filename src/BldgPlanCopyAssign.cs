using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgPlanCopyAssign.
    /// </summary>
    public class BldgPlanCopyAssign : Welririx.UI.Web.Controls.Page
    {
        #region Controls

        /// <summary>
        /// Code-behind for the Assign Copy # modal opened by BldgPlanCopyAssignApplet; its logic
        /// lives in that applet, and control IDs must match the markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgPlanCopyAssign;
        protected Welririx.UI.Web.Controls.EditBox ebCopyNo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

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
            // InitializeComponent runs before base.OnInit so the Load handler is attached before
            // the base page starts its own initialisation.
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
