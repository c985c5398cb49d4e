<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Application Detail Types" %>
<form id="form1" runat="server">
    <radG:Grid ID="gApplicationDetailTypes" runat="server">
        <radG:GridColumn ID="gcDescription" runat="server" Text="Application Detail" Bind="ApplicationDetailTypes.Description" />
    </radG:Grid>
    <radG:NavigationBar ID="nbApplicationDetailTypes" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnGridSelected" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
