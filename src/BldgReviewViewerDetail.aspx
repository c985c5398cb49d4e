<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewViewerDetail" HeaderTitle="Review Detail" %>
<form id="form1" runat="server">
    <radG:TabPane ID="tpViewerDetail" runat="server">
        <radG:TabPage ID="tbDetail" runat="server" Text="Details" Method="Rule_swpDetails" />
        <radG:TabPage ID="tbComment" runat="server" Text="Comments" Method="Rule_swpComments" />
    </radG:TabPane>
    <radG:NavigationBar ID="nbDetail" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="NavBarSaveButton" runat="server" Text="Save" EventName="OnSave" />
            <radG:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" EventName="OnClickSaveAndClose" />
            <radG:Button ID="btClose" runat="server" Text="Close" EventName="OnInfoClose" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
