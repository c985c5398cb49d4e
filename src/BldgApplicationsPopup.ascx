<%@ Control Language="C#" %>
<radG:GroupBox ID="gbCriteria" runat="server" HeaderText="Find Application">
    <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="BuildingApplication.ApplicationNumber" />
    <radG:EditBox ID="ebApplicationName" runat="server" LabelText="Name:" Bind="BuildingApplication.ApplicationName" />
</radG:GroupBox>
<radG:NavigationBar ID="nbApplications" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="PerformSearch" />
        <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnSelect" />
        <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<radG:Grid ID="gApplications" runat="server" KeyColumn="BuildingApplication.ApplicationNumber">
    <radG:GridColumn ID="gcApplicationNumber" runat="server" Text="Application #" Bind="BuildingApplication.ApplicationNumber" />
    <radG:GridColumn ID="gcApplicationName" runat="server" Text="Name" Bind="BuildingApplication.ApplicationName" />
    <radG:GridColumn ID="gcApplicationType" runat="server" Text="Type" Bind="BuildingApplication.ApplicationType.ApplicationType" />
    <radG:GridColumn ID="gcStatus" runat="server" Text="Status" Bind="BuildingApplication.BuildingApplicationStatus.Code" />
</radG:Grid>
