/*
 * Code-behind for the details tab that the viewer applet fills into its tab pane before adding
 * page extensions; its Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgReviewViewerDetailsTab.
	/// </summary>
	public class BldgReviewViewerDetailsTab : System.Web.UI.UserControl
	{

    protected void Page_Load(object sender, System.EventArgs e)
		{

    }
  }
}
