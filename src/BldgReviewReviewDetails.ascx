<%@ Control Language="C#" %>
<radG:Grid ID="gridReviewDetails" runat="server" CanDelete="true" MultiSelect="true">
    <radG:GridColumn ID="gcReviewDetail" runat="server" Text="Review Detail" Bind="Review.ReviewDetails.ReviewDetailType.Description" Zoom="Welririx.CDR.Building.BldgReviewViewerDetailApplet" />
    <radG:GridColumn ID="gcReviewDetailLog" runat="server" Text="Log of Detail #" Bind="Review.ReviewDetails.ReviewDetailKey" Zoom="Welririx.CDR.Building.BldgReviewDetailLogApplet" />
</radG:Grid>
<radG:Button ID="btnAddReviewDetail" runat="server" Text="Add" EventName="OnAddReviewDetail" />
