<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Property" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebPropertyID" runat="server" LabelText="Property:" Bind="Record.PropertyID" ReadOnly="true" />
    <radG:EditBox ID="ebDescription" runat="server" LabelText="Description:" Bind="Record.Description" ReadOnly="true" />
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
