<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgPlanCopyReviewerAssignCheckOut" %>
<form id="form1" runat="server">
    <radG:Grid ID="gPlanCopy" runat="server">
        <radG:GridColumn ID="gcPlanCopyId" runat="server" Bind="PlanCopies.PlanCopyKey" HideAlways="true" />
        <radG:GridColumn ID="gcCopyNo" runat="server" Text="Copy #" Bind="PlanCopies.CopyNumber" />
        <radG:GridColumn ID="gcStatus" runat="server" Text="Status" Bind="PlanCopies.CopyStatus" />
        <radG:GridColumn ID="gcLocation" runat="server" Text="Location" Bind="PlanCopies.CurrentLocation.Code" />
    </radG:Grid>
    <radG:GroupBox ID="Groupbox3" runat="server" HeaderText="Check out">
        <radG:EditBox ID="ebStatusDate" runat="server" LabelText="Date:" Bind="PlanCopy.CurrentLocationDateTime" />
        <radG:EditBox ID="ebLocation" runat="server" LabelText="Location:" Bind="PlanCopyLocation.Code" />
        <radG:EditBox ID="ebCheckInLocation" runat="server" LabelText="Check the assigned copy in at:" Bind="PlanCopy.CurrentLocation.Code" />
        <radG:HTMLComments ID="htmlComments" runat="server" LabelText="Comments:" Bind="PlanCopy.LogComments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="nbPlanCopyEdit" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="button1" runat="server" Text="Save" EventName="OnSavePlanCopy" />
            <radG:Button ID="button2" runat="server" Text="Close" EventName="OnClosePlanCopy" />
            <radG:Button ID="button3" runat="server" Text="Log History" EventName="OnLogHistory" GridID="gPlanCopy" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
