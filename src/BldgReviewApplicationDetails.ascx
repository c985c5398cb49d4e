<%@ Control Language="C#" %>
<radG:Grid ID="gridApplicationDetails" runat="server" CanDelete="true" MultiSelect="true">
    <radG:GridColumn ID="gcApplicationDetail" runat="server" Text="Application Detail" Bind="Review.BuildingApplication.ApplicationDetails.ApplicationDetailType.Description" />
</radG:Grid>
<radG:Button ID="btnAddApplicationDetail" runat="server" Text="Add" EventName="OnAddApplicationDetail" />
<radG:Button ID="btnEditApplicationDetails" runat="server" Text="Details" EventName="OnEditApplicationDetail" />
<script runat="server">
    // The review viewer names its handler of this button OnEditDetail.
    protected override void OnInit(EventArgs e) { base.OnInit(e); if (Page is Welririx.CDR.Building.BldgReviewViewer) btnEditApplicationDetails.EventName = "OnEditDetail"; }
</script>
