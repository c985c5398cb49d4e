/*
 * Declares the server controls of a page that pairs a code-violation search with a violated-code
 * section. The search has code, group and description boxes, an effective-only check box and a
 * result grid; the violated-code section has date, status and location boxes and an HTML comments
 * box. The class holds no logic beyond these fields.
 */
using Welririx.UI.Web.Controls;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgBulkRecordReviewProblems.
    /// </summary>
    public class BldgBulkRecordReviewProblems : Welririx.UI.Web.Controls.Page
    {
        #region Controls

        /// <summary>
        /// ASP.NET fills each protected field from the markup control whose ID matches the field
        /// name, so renaming a field without changing its markup ID leaves that field null.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GroupArea gbCodeViolationSearch;
        protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
        protected Welririx.UI.Web.Controls.EditBox ebCodeViol;
        protected Welririx.UI.Web.Controls.EditBox ebCVGroup;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.GroupArea gbCodeViolationSearchGrid;
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.GridColumn gcCodeViol;
        protected Welririx.UI.Web.Controls.GridColumn gcCVGrp;
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcCodeViolText;
        protected Welririx.UI.Web.Controls.GridColumn gcEffDate;
        protected Welririx.UI.Web.Controls.GridColumn gcExpDate;
        protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
        protected Welririx.UI.Web.Controls.EditBox ebViolatedDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebViolatedStatus;
        protected Welririx.UI.Web.Controls.EditBox ebViolatedStatusDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebViolatedLocation;
        protected Welririx.UI.Web.Controls.GroupBox gbHtmlComments;
        protected Welririx.UI.Web.Controls.HTMLComments htmlCodeViolationComments;

        #endregion


        #region protected void Page_Load(object sender, System.EventArgs e)
        /// <summary>
        /// Left empty, so loading the page runs only the base page class's processing.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {

		}
        #endregion

    }
}
