<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgPlanCopyPopup" %>
<form id="form1" runat="server">
    <radG:Grid ID="PlanCopyGrid" runat="server" KeyColumn="gcCopyNo">
        <radG:GridColumn ID="gcCopyNo" runat="server" Text="Copy #" Bind="PlanCopyCollection.CopyNumber" />
        <radG:GridColumn ID="gcStatus" runat="server" Text="Status" Bind="PlanCopyCollection.CopyStatus" />
        <radG:GridColumn ID="gcLocation" runat="server" Text="Location" Bind="PlanCopyCollection.CurrentLocation.Code" />
    </radG:Grid>
    <radG:NavigationBar ID="PageNavBar" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnGridSelected" />
            <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnCloseRule" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
