<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Parcel" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebParcelNumber" runat="server" LabelText="Parcel:" Bind="Record.ParcelNumber" ReadOnly="true" />
    <radG:EditBox ID="ebDescription" runat="server" LabelText="Description:" Bind="Record.Description" ReadOnly="true" />
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
