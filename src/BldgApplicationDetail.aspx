<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Application Details" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="BuildingApplication.ApplicationNumber" ReadOnly="true" />
    <radG:Grid ID="gApplicationDetails" runat="server">
        <radG:GridColumn ID="gcApplicationDetail" runat="server" Text="Application Detail" Bind="BuildingApplication.ApplicationDetails.ApplicationDetailType.Description" />
    </radG:Grid>
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
