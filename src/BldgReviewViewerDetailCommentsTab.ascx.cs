/*
 * Code-behind for the comments tab control that the viewer applet fills into its tab pane; its
 * Page_Load is empty.
 */
using System;
using System.Web;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgReviewViewerDetailCommentsTab : System.Web.UI.UserControl
	{
    protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
