/*
 * Loads one building application by the key its opener passes, registers it for the page as
 * "BuildingApplication" and opens the read-only viewer at 800 by 536; OnClose just closes the
 * view.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
    /// <summary>Shows one building application, read-only.</summary>
    public class BldgApplicationViewerApplet : ChildVisualApplet
    {
        protected override string PageUrl { get { return PagePath + "/BldgApplicationViewer.aspx"; } }

        public override Result InitView(object applicationKey)
        {
            BuildingApplication application = new BuildingApplication();
            application.BuildingApplicationKey = Converter.CastToInt(applicationKey);
            Result r = application.LoadByKey();
            // A failed load returns at once, so no window opens.
            if (r.HasFailed) return r;
            CompList.Add(application, "BuildingApplication");
            return OpenWindow(PageUrl, 800, 536);
        }

        public Result OnClose() { return CloseView(); }
    }
}
