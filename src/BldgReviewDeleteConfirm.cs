/*
 * Code-behind for the page that confirms deleting a building review; it only sets the page ID and
 * attaches an empty Load handler.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgReviewDeleteConfirm.
    /// </summary>
    public class BldgReviewDeleteConfirm : Welririx.UI.Web.Controls.Page
    {
        #region Controls Defined in the .ASPX file

        /// <summary>
        /// Bound to controls declared in the .aspx markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Label lblBldgDeleteConfirm;

        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit, so the page ID and Load handler are in place before the
            // base page initializes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ID = "BldgInspectionDeleteConfirm";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
