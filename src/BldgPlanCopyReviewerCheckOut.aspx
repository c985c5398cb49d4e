<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgPlanCopyReviewerCheckOut" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Check Out">
        <radG:EditBox ID="ebStatusDate" runat="server" LabelText="Date:" Bind="PlanCopy.CopyStatusDateTime" />
        <radG:EditBox ID="ebLocation" runat="server" LabelText="Location:" Bind="PlanCopy.CurrentLocation.Code" />
        <radG:HTMLComments ID="htmlComments" runat="server" LabelText="Comments:" Bind="PlanCopy.LogComments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="nbPlanCopyEdit" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="button1" runat="server" Text="Save" EventName="OnSavePlanCopy" />
            <radG:Button ID="button2" runat="server" Text="Close" EventName="OnClosePlanCopy" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
