<%@ Control Language="C#" %>
<radG:GroupBox ID="gbCriteria" runat="server" HeaderText="Find Employee">
    <radG:EditBox ID="ebEmployeeID" runat="server" LabelText="Employee ID:" Bind="Employee.EmployeeID" />
    <radG:EditBox ID="ebEmployeeName" runat="server" LabelText="Name:" Bind="Employee.EmployeeDisplayName" />
</radG:GroupBox>
<radG:NavigationBar ID="nbInspectors" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="PerformSearch" />
        <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnSelect" />
        <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<radG:Grid ID="gInspectors" runat="server" KeyColumn="Employee.EmployeeID">
    <radG:GridColumn ID="gcEmployeeID" runat="server" Text="Employee ID" Bind="Employee.EmployeeID" />
    <radG:GridColumn ID="gcEmployeeName" runat="server" Text="Name" Bind="Employee.EmployeeDisplayName" />
</radG:Grid>
