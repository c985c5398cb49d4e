<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewDeleteConfirm" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server">
        <radG:Label ID="lblBldgDeleteConfirm" runat="server" />
    </radG:GroupBox>
    <radG:NavigationBar ID="NavigationBar1" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnOK" runat="server" Text="OK" EventName="OnDeleteConfirmOK" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnDeleteConfirmCancel" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
