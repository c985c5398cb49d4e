<%@ Control Language="C#" %>
<radG:Grid ID="gPlanCopies" runat="server" KeyColumn="gcPlanCopyKey">
    <radG:GridColumn ID="gcPlanCopyKey" runat="server" Bind="Review.PlanCopyReviews.PlanCopy.PlanCopyKey" HideAlways="true" />
    <radG:GridColumn ID="gcCopyNo" runat="server" Text="Copy #" Bind="Review.PlanCopyReviews.PlanCopy.CopyNumber" />
    <radG:GridColumn ID="gcStatus" runat="server" Text="Status" Bind="Review.PlanCopyReviews.PlanCopy.CopyStatus" />
    <radG:GridColumn ID="gcReviewer" runat="server" Text="Reviewer" Bind="Review.PlanCopyReviews.PlanCopy.Reviewer.EmployeeID" />
    <radG:GridColumn ID="gcLocation" runat="server" Text="Location" Bind="Review.PlanCopyReviews.PlanCopy.CurrentLocation.Code" />
</radG:Grid>
<radG:NavigationBar ID="nbPlanTracking" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnCheckOut" runat="server" Text="Check Out" EventName="OnPlanCopyCheckedIn" />
        <radG:Button ID="btnCheckIn" runat="server" Text="Check In" EventName="OnPlanCopyReviewer" />
        <radG:Button ID="btnAssign" runat="server" Text="Assign" EventName="OnPlanCopyAssign1" />
        <radG:Button ID="btnAssignCheckOut" runat="server" Text="Assign and Check Out" EventName="OnPlanCopyAssign2" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<script runat="server">
    // The review viewer only shows the copies: its applet has none of the recording's plan-copy rules.
    protected override void OnInit(EventArgs e) { base.OnInit(e); if (Page is Welririx.CDR.Building.BldgReviewViewer) nbPlanTracking.Visible = false; }
</script>
