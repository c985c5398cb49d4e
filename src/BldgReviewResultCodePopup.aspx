<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewResultCodePopup" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebResultCode" runat="server" LabelText="Code:" Bind="ReviewResult.Code" />
    <radG:EditBox ID="ebCodeDesc" runat="server" LabelText="Description:" Bind="ReviewResult.Description" />
    <radG:CheckBox ID="ckEffectiveOnly" runat="server" LabelText="Effective only" Checked="true" />
    <radG:Grid ID="gReviewResult" runat="server" CanDelete="true" MultiSelect="true">
        <radG:GridColumn ID="gcCode" runat="server" Text="Code" Bind="ReviewResults.Code" />
        <radG:GridColumn ID="gcDescription" runat="server" Text="Description" Bind="ReviewResults.Description" />
        <radG:GridColumn ID="gcEffDate" runat="server" Text="Effective" Bind="ReviewResults.EffectiveDate" />
        <radG:GridColumn ID="gcExpDate" runat="server" Text="Expires" Bind="ReviewResults.ExpireDate" />
    </radG:Grid>
    <radG:NavigationBar ID="NBBldgReviewResultCodePopup" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="OnReviewResultSearch" />
            <radG:Button ID="btnClear" runat="server" Text="Clear" EventName="OnClearSearchCriteria" />
            <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnReviewResultSelect" />
            <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnReviewResultClose" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
