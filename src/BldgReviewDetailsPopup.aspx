<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewDetailsPopup" HeaderTitle="Review Detail Types" %>
<form id="form1" runat="server">
    <radG:Grid ID="ReviewDetailTypeGrid" runat="server" SelectEnabled="true" EventName="OnRowSelected">
        <radG:GridColumn ID="gridColumn1" runat="server" Text="Review Detail" Bind="ReviewDetailType.Description" />
        <radG:GridColumn ID="gridColumn2" runat="server" Text="Added On" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" />
        <radG:GridColumn ID="gridColumn3" runat="server" Bind="ReviewDetailType.ClassName" HideAlways="true" />
    </radG:Grid>
    <radG:NavigationBar ID="PageNavBar" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="NavBarSelectButton" runat="server" Text="Select" EventName="OnGridSelected" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
