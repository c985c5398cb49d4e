using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	/// <summary>
	/// The employee lookup: lists employees by id and name; Select returns the grid state, keyed by
	/// employee id, to the opener.
	/// </summary>
	public class InspectorPopupApplet : SearchApplet
	{
		public Result InitView(bool performSearch, bool singleSelect, string moniker, string keyPath)
		{
			return InitView(performSearch, PagePath + "/InspectorPopup.ascx");
		}

		public Result OnSelect()
		{
			return CloseView(GetControlValContaining<GridState>("gInspectors"));
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}
}
