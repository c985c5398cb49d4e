/*
 * Loads one plan copy by key, registers it as "PlanCopy" and opens its log page at 685 by 536.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
    /// <summary>Shows a plan copy's status, location, reviewer and log comments, read-only.</summary>
    public class BldgPlanCopyLogApplet : ChildVisualApplet
    {
        public Result InitView(object planCopyKey)
        {
            IPlanCopy planCopy = (IPlanCopy)NewComponent("Welririx.CDR.Building.PlanCopy");
            planCopy.PlanCopyKey = Converter.CastToInt(planCopyKey);
            CompList.Add(planCopy, "PlanCopy");
            // Both calls always run, so the window opens even when the load fails; their results
            // are combined with +.
            return planCopy.LoadByKey() + OpenWindow(PagePath + "/BldgPlanCopyLog.aspx", 685, 536);
        }

        public Result OnClose() { return CloseView(); }
    }
}
