<%@ Control Language="C#" Inherits="Welririx.CDR.Building.SearchBldgReviews" %>
<radG:GroupBox ID="gbSearchCriteria" runat="server" HeaderText="Search Building Reviews">
    <radG:EditBox ID="ebApNumber" runat="server" LabelText="Application #:" Bind="Review.BuildingApplication.ApplicationNumber">
        <radG:Button ID="button1" runat="server" DisplayType="PopUp" EventName="BldgApplicationsPopup" ToolTip="Find an application" />
    </radG:EditBox>
    <radG:EditBox ID="ebApplType" runat="server" LabelText="Application Type:" Bind="Review.BuildingApplication.ApplicationType.ApplicationType" />
    <radG:EditBox ID="ebApplName" runat="server" LabelText="Application Name:" Bind="Review.BuildingApplication.ApplicationName" />
    <radG:EditBox ID="ebPriority" runat="server" LabelText="Priority:" Bind="Review.BuildingApplication.Priority" />
    <radG:EditBox ID="ebGroupName" runat="server" LabelText="Application Group:" Bind="Review.BuildingApplication.ApplicationGroup.ApplicationGroupName">
        <radG:Button ID="btnGroupName" runat="server" DisplayType="PopUp" EventName="OnGroupNamePopup" ToolTip="Find an application group" />
    </radG:EditBox>
    <br />
    <radG:EditBox ID="ebReviewType" runat="server" LabelText="Review Type:" Bind="Review.ReviewType.Code">
        <radG:Button ID="btnReviewType" runat="server" DisplayType="PopUp" EventName="ShowReviewAppTypePopup" ToolTip="Find a review type" />
    </radG:EditBox>
    <radG:EditBox ID="ebDepartment" runat="server" LabelText="Department:" Bind="Review.Department.Code" />
    <radG:EditBox ID="ebAssignedTo" runat="server" LabelText="Assigned To:" Bind="Review.AssignedTo.EmployeeID" />
    <radG:EditBox ID="ebResult" runat="server" LabelText="Result:" Bind="Review.ReviewResult.Code" />
    <radG:EditBox ID="ebCompBy" runat="server" LabelText="Result By:" Bind="Review.ResultBy.EmployeeID" />
    <br />
    <radG:SearchRange ID="srReviewNo" runat="server" LabelText="Review #:" Bind="Review.ReviewKey" />
    <radG:SearchRange ID="srIssuedDate" runat="server" LabelText="Issued:" Bind="Review.IssuedDateTime" />
    <radG:SearchRange ID="srStartedDate" runat="server" LabelText="Started:" Bind="Review.StartDateTime" />
    <radG:SearchRange ID="srCompletedDate" runat="server" LabelText="Completed:" Bind="Review.CompletedDateTime" />
    <radG:SearchRange ID="srDueDate" runat="server" LabelText="Due:" Bind="Review.DueDate" />
    <br />
    <radG:CheckBox ID="cbUnassignedOnly" runat="server" LabelText="Unassigned only" />
    <radG:CheckBox ID="cbNoResultRecorded" runat="server" LabelText="No result recorded" />
    <radG:Label ID="lblAddress" runat="server" Text="Address:" />
    <radG:UserControlContainer ID="uccAddress" runat="server" />
    <radG:MapDrawer ID="MapDrawer1" runat="server" LabelText="Map:" Bind="Review" EventName="OnReviewAssignToFromGIS" Text="Assign To" />
</radG:GroupBox>
<radG:NavigationBar ID="nbSearchBldgReview" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="PerformSearch" />
        <radG:Button ID="btnNewSearch" runat="server" Text="New Search" EventName="ClearFields" />
        <radG:MenuCommand ID="mcReviewAssignTo" runat="server" Text="Assign To" EventName="OnReviewAssignTo" />
        <radG:MenuCommand ID="mcDeleteReview" runat="server" Text="Delete" EventName="OnDeleteReview" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<radG:Grid ID="gBldgReviews" runat="server" MultiSelect="true">
    <radG:GridColumn ID="gridColumn1" runat="server" Text="Review #" Bind="Review.ReviewKey" Zoom="Welririx.CDR.Building.BldgReviewViewerApplet" />
    <radG:GridColumn ID="gridColumn2" runat="server" Text="Application #" Bind="Review.BuildingApplication.ApplicationNumber" />
    <radG:GridColumn ID="gridColumn3" runat="server" Text="Review Type" Bind="Review.ReviewType.Code" />
    <radG:GridColumn ID="gridColumn4" runat="server" Text="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
    <radG:GridColumn ID="gridColumn5" runat="server" Text="Department" Bind="Review.Department.Code" />
    <radG:GridColumn ID="gridColumn6" runat="server" Text="Result" Bind="Review.ReviewResult.Code" />
    <radG:GridColumn ID="gcDueDate" runat="server" Text="Due" Bind="Review.DueDate" />
    <radG:GridColumn ID="gridColumn10" runat="server" Text="Description" Bind="Review.Description" />
    <radG:GridColumn ID="gcReviewApplKey" runat="server" Bind="Review.BuildingApplication.BuildingApplicationKey" HideAlways="true" />
</radG:Grid>
