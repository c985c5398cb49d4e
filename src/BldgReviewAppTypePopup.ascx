<%@ Control Language="C#" %>
<radG:GroupBox ID="gbCriteria" runat="server" HeaderText="Find Review Type">
    <radG:EditBox ID="ebCode" runat="server" LabelText="Review Type:" Bind="ReviewType.Code" />
    <radG:EditBox ID="ebApplicationType" runat="server" LabelText="Application Type:" Bind="ReviewType.ApplicationType.ApplicationType" />
</radG:GroupBox>
<radG:NavigationBar ID="nbReviewTypes" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="PerformSearch" />
        <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnSelect" />
        <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<radG:Grid ID="gReviewTypes" runat="server">
    <radG:GridColumn ID="gcDescription" runat="server" Text="Description" Bind="ReviewType.Description" />
    <radG:GridColumn ID="gcCode" runat="server" Text="Review Type" Bind="ReviewType.Code" />
    <radG:GridColumn ID="gcApplicationType" runat="server" Text="Application Type" Bind="ReviewType.ApplicationType.ApplicationType" />
    <radG:GridColumn ID="gcReviewTypeKey" runat="server" Bind="ReviewType.ReviewTypeKey" HideAlways="true" />
</radG:Grid>
