using System;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// The application lookup: lists building applications by number and name; Select returns the
	/// grid state to the opener, whose PopupClosed reads the application number.
	/// </summary>
	public class BldgApplicationsPopupApplet : SearchApplet
	{
		public Result InitView(bool performSearch)
		{
			return InitView(performSearch, PagePath + "/BldgApplicationsPopup.ascx");
		}

		public Result OnSelect()
		{
			return CloseView(GetControlValContaining<GridState>("gApplications"));
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}
}
