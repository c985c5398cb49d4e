/*
 * Declares the controls of a building review search user control. These are the criteria edit
 * boxes, date and number ranges, checkboxes, a result grid with its columns, a navigation bar, a
 * map drawer, an address container and two menu commands. ASP.NET assigns these protected fields
 * from the matching control IDs in the markup. InitializeComponent attaches empty handlers to the
 * TextChanged events of the priority, review type and assigned-to boxes and to the Load event.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public abstract class SearchBldgReviews : System.Web.UI.UserControl
	{
		#region Control Declarations
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		/// <summary>
		/// Result grid whose columns are the gridColumn and gc fields declared around it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gBldgReviews;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewApplKey;
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchBldgReview;
		protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.SearchRange srIssuedDate;
        protected Welririx.UI.Web.Controls.EditBox ebDepartment;
        protected Welririx.UI.Web.Controls.EditBox ebReviewType;
		protected Welririx.UI.Web.Controls.EditBox ebApplName;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebCompBy;
		protected Welririx.UI.Web.Controls.SearchRange srStartedDate;
		protected Welririx.UI.Web.Controls.SearchRange srCompletedDate;
		protected Welririx.UI.Web.Controls.SearchRange srDueDate;
		protected Welririx.UI.Web.Controls.EditBox ebResult;
		/// <summary>
		/// Checkbox declared beside cbNoResultRecorded among the search criteria.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.SearchRange srReviewNo;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.CheckBox cbNoResultRecorded;
		protected Welririx.UI.Web.Controls.GridColumn gcDueDate;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebGroupName;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.MenuCommand mcReviewAssignTo;
		protected Welririx.UI.Web.Controls.MenuCommand mcDeleteReview;
		#endregion Control Declarations

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the handlers are attached before the
		/// base initialisation and the Load event run.
		/// </summary>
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
			this.ebPriority.TextChanged += new System.EventHandler(this.ebPriority_TextChanged);
			this.ebReviewType.TextChanged += new System.EventHandler(this.ebReviewType_TextChanged);
			this.ebAssignedTo.TextChanged += new System.EventHandler(this.ebAssignedTo_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Empty; InitializeComponent attaches it to ebAssignedTo's TextChanged event.
		/// </summary>
		private void ebAssignedTo_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void ebSuffix_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Empty; InitializeComponent attaches it to ebReviewType's TextChanged event.
		/// </summary>
		private void ebReviewType_TextChanged(object sender, System.EventArgs e)
		{
					
		}

		/// <summary>
		/// Empty; InitializeComponent attaches it to ebPriority's TextChanged event.
		/// </summary>
		private void ebPriority_TextChanged(object sender, System.EventArgs e)
		{
		
		}
		
	}
}
