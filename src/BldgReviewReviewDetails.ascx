<%@ Control Language="C#" %>
<radG:Grid ID="gridReviewDetails" runat="server">
    <radG:GridColumn ID="gcReviewDetail" runat="server" Text="Review Detail" Bind="Review.ReviewDetails.ReviewDetailType.Description" />
</radG:Grid>
