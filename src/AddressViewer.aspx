<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Address" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebFullAddress" runat="server" LabelText="Address:" Bind="Record.FullAddress" ReadOnly="true" />
    <radG:EditBox ID="ebCity" runat="server" LabelText="City:" Bind="Record.City" ReadOnly="true" />
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
