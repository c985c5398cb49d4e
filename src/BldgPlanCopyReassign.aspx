<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgPlanCopyReassign" %>
<form id="form1" runat="server">
    <radG:Grid ID="gPlanCopy" runat="server">
        <radG:GridColumn ID="gcPlanCopyId" runat="server" Bind="PlanCopies.PlanCopyKey" HideAlways="true" />
        <radG:GridColumn ID="gcCopyNo" runat="server" Text="Copy #" Bind="PlanCopies.CopyNumber" />
        <radG:GridColumn ID="gcStatus" runat="server" Text="Status" Bind="PlanCopies.CopyStatus" />
        <radG:GridColumn ID="gcLocation" runat="server" Text="Location" Bind="PlanCopies.CurrentLocation.Code" />
    </radG:Grid>
    <radG:NavigationBar ID="nbBldgPlanCopyReassign" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="button1" runat="server" Text="Save" EventName="OnSavePlanCopy" />
            <radG:Button ID="button2" runat="server" Text="Close" EventName="OnClosePlanCopy" />
            <radG:Button ID="button3" runat="server" Text="Log History" EventName="OnLogHistory" GridID="gPlanCopy" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
