<%@ Control Language="C#" %>
<radG:Grid ID="gridApplicationDetails" runat="server">
    <radG:GridColumn ID="gcApplicationDetail" runat="server" Text="Application Detail" Bind="Review.BuildingApplication.ApplicationDetails.ApplicationDetailType.Description" />
</radG:Grid>
