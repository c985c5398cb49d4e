using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Shows an application, its status and its reviews after a change, with the change's message
	/// ("Successfully created Review #" + number); a review number opens the review's viewer.
	/// </summary>
	public class BuildingApplicationStatusApplet : ChildVisualApplet
	{
		public Result InitView(bool refresh, bool showMessage, int applicationKey, string message, string number, string suffix, string viewer, int key)
		{
			BuildingApplication app = new BuildingApplication();
			app.BuildingApplicationKey = applicationKey;
			Result res = app.LoadByKey();
			CompList.Add(app, "BuildingApplication");
			OpenMessageBox(message + number + suffix);
			return res + SetViewPage(PagePath + "/BuildingApplicationStatus.ascx");
		}
	}
}
