/*
 * Code-behind for an ASP.NET Web Forms page that declares its edit boxes, group box, comments and
 * navigation bar controls as fields. OnInit calls InitializeComponent, which attaches Page_Load to
 * the Load event. Page_Load is empty, so the page adds no logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.CDR;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR {
    public class BldgReviewProblem : Welririx.UI.Web.Controls.Page {

        /// <summary>
        /// ASP.NET fills these fields from page controls whose IDs match the field names.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebProblem;
        protected Welririx.UI.Web.Controls.EditBox ebRecordedDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebRecordedBy;
        protected Welririx.UI.Web.Controls.EditBox ebRecordedVersion;
        protected Welririx.UI.Web.Controls.EditBox ebResolveCode;
        protected Welririx.UI.Web.Controls.EditBox ebResolutionDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebResolvedBy;
        protected Welririx.UI.Web.Controls.EditBox ebResolvedVersion;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
        protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;

        private void Page_Load(object sender, System.EventArgs e) {

        }
        #region Web Form Designer generated code
        /// <summary>
        /// The handler is attached before base.OnInit, so it is registered before the Load phase
        /// raises the event.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Without this subscription, Page_Load would never run.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
