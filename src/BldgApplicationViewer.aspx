<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Building Application" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="BuildingApplication.ApplicationNumber" ReadOnly="true" />
    <radG:EditBox ID="ebApplicationName" runat="server" LabelText="Name:" Bind="BuildingApplication.ApplicationName" ReadOnly="true" />
    <radG:EditBox ID="ebApplicationType" runat="server" LabelText="Type:" Bind="BuildingApplication.ApplicationType.Description" ReadOnly="true" />
    <radG:EditBox ID="ebStatus" runat="server" LabelText="Status:" Bind="BuildingApplication.BuildingApplicationStatus.Description" ReadOnly="true" />
    <radG:EditBox ID="ebPriority" runat="server" LabelText="Priority:" Bind="BuildingApplication.Priority" ReadOnly="true" />
    <radG:EditBox ID="ebExpires" runat="server" LabelText="Expires:" Bind="BuildingApplication.ExpireDateTime" ReadOnly="true" />
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
