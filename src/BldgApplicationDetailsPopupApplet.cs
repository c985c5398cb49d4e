using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    /// <summary>Lists the detail types of an application type (restricted: those the user may add, an
    /// Add right beside the type's access item) and returns the one selected as [namespace, class, key].</summary>
    public class BldgApplicationDetailsPopupApplet : ChildVisualApplet
    {
        public Result InitView(int applicationTypeKey, bool restrict)
        {
            ApplicationDetailTypeCollection types = new ApplicationDetailTypeCollection { ApplicationType = applicationTypeKey };
            Result r = types.Load();
            string path = "";
            foreach (ApplicationDetailType t in types)
                if (restrict && (t.AccessItem.AccessId <= 1 || CurrentUser.GetAccPath(t.AccessItem.AccessId, ref path).HasFailed
                    || !CurrentUser.HaveAccRight(path.Substring(0, path.LastIndexOf('/')) + "/Add"))) types.Remove(t);
            CompList.Add(types, "ApplicationDetailTypes");
            return r + OpenModalWindow(PagePath + "/BldgApplicationDetailsPopup.aspx", 625, 296, "Application Detail Types");
        }

        public Result OnGridSelected()
        {
            GridState gs = GetControlValueContaining<GridState>("gApplicationDetailTypes");
            return CloseModalView("", "", gs == null || gs.SelectedKey == null ? "" : gs.SelectedKey);
        }

        public Result OnCancel() { return CloseView(); }
    }
}
