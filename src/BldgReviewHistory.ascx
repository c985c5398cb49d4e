<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewHistory" %>
<radG:Label ID="recordResultsLink" runat="server">
    <radG:Button ID="btnRecordResults" runat="server" Text="Record results" EventName="OnRecordResult" />
</radG:Label>
<radG:Grid ID="historyGrid" runat="server" MultiSelect="true">
    <radG:GridColumn ID="gcReviewNo" runat="server" Text="Review #" Bind="Review.BuildingApplication.Reviews.ReviewKey" />
    <radG:GridColumn ID="gcReviewType" runat="server" Text="Type" Bind="Review.BuildingApplication.Reviews.ReviewType.Code" />
    <radG:GridColumn ID="gcReviewTypeNo" runat="server" Text="Type #" Bind="Review.BuildingApplication.Reviews.ReviewTypeNumber" />
    <radG:GridColumn ID="gcReviewResult" runat="server" Text="Result" Bind="Review.BuildingApplication.Reviews.ReviewResult.Code" />
    <radG:GridColumn ID="gcResultDate" runat="server" Text="Result Date" Bind="Review.BuildingApplication.Reviews.ResultDateTime" />
    <radG:GridColumn ID="gcResultBy" runat="server" Text="Result By" Bind="Review.BuildingApplication.Reviews.ResultBy.EmployeeID" />
    <radG:GridColumn ID="gcDepartment" runat="server" Text="Department" Bind="Review.BuildingApplication.Reviews.Department.Code" />
    <radG:GridColumn ID="gdAssignedTo" runat="server" Text="Assigned To" Bind="Review.BuildingApplication.Reviews.AssignedTo.EmployeeID" />
    <radG:GridColumn ID="gcDueDate" runat="server" Text="Due" Bind="Review.BuildingApplication.Reviews.DueDate" />
    <radG:GridColumn ID="gcScheduledBy" runat="server" Text="Scheduled By" Bind="Review.BuildingApplication.Reviews.ScheduledBy.EmployeeID" />
    <radG:GridColumn ID="gcIssuedDateTime" runat="server" Text="Issued" Bind="Review.BuildingApplication.Reviews.IssuedDateTime" />
    <radG:GridColumn ID="gcStartDateTime" runat="server" Text="Started" Bind="Review.BuildingApplication.Reviews.StartDateTime" />
    <radG:GridColumn ID="gcCompletedDateTime" runat="server" Text="Completed" Bind="Review.BuildingApplication.Reviews.CompletedDateTime" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="Review.BuildingApplication.Reviews.Comments" />
    <radG:GridColumn ID="ReviewKey" runat="server" Bind="Review.BuildingApplication.Reviews.ReviewKey" HideAlways="true" />
</radG:Grid>
