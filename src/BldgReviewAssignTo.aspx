<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Assign Reviews" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="gbAssignTo" runat="server" HeaderText="Assign the selected reviews">
        <radG:EditBox ID="ebAssignedTo" runat="server" LabelText="Employee:" Bind="Review.AssignedTo.EmployeeID" />
        <radG:CheckBox ID="cbAssignToEmp" runat="server" LabelText="Assign to employee" />
        <br />
        <radG:EditBox ID="ebDepartment" runat="server" LabelText="Department:" Bind="Review.Department.Code" />
        <radG:CheckBox ID="cbAssignToDepartment" runat="server" LabelText="Assign to department" />
    </radG:GroupBox>
    <radG:NavigationBar ID="nbAssignTo" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="OnAssignToSave" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnAssignToCancel" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
