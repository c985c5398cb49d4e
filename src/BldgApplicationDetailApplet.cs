using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
    /// <summary>Shows an application's details; closing it refreshes the opener's details grid.</summary>
    public class BldgApplicationDetailApplet : ChildVisualApplet
    {
        public Result InitView(IBuildingApplication application)
        {
            CompList.Add(application, "BuildingApplication");
            return OpenWindow(PagePath + "/BldgApplicationDetail.aspx", 685, 536);
        }

        public Result OnClose() { return CloseView(); }
    }
}
