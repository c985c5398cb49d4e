<%@ Control Language="C#" %>
<radG:GroupBox ID="gbApplication" runat="server" HeaderText="Application">
    <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="BuildingApplication.ApplicationNumber" ReadOnly="true" />
    <radG:EditBox ID="ebStatus" runat="server" LabelText="Status:" Bind="BuildingApplication.BuildingApplicationStatus.Description" ReadOnly="true" />
</radG:GroupBox>
<radG:Grid ID="gReviews" runat="server">
    <radG:GridColumn ID="gcReviewKey" runat="server" Text="Review #" Bind="BuildingApplication.Reviews.ReviewKey" Zoom="Welririx.CDR.Building.BldgReviewViewerApplet" />
    <radG:GridColumn ID="gcReviewType" runat="server" Text="Review Type" Bind="BuildingApplication.Reviews.ReviewType.Code" />
    <radG:GridColumn ID="gcAssignedTo" runat="server" Text="Assigned To" Bind="BuildingApplication.Reviews.AssignedTo.EmployeeID" />
    <radG:GridColumn ID="gcDueDate" runat="server" Text="Due" Bind="BuildingApplication.Reviews.DueDate" />
    <radG:GridColumn ID="gcResult" runat="server" Text="Result" Bind="BuildingApplication.Reviews.ReviewResult.Code" />
</radG:Grid>
