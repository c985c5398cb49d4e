<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewProblemGrid" %>
<radG:Grid ID="gReviewProblems" runat="server" MultiSelect="true" EventName="OnProblemChange" AddEventName="OnProblemAdd">
    <radG:GridColumn ID="gcProblem" runat="server" Text="Problem" Bind="Review.ReviewProblems.CodeViolation.Code" />
    <radG:GridColumn ID="gcRecordedDate" runat="server" Text="Recorded" Bind="RecordedDate" />
    <radG:GridColumn ID="gcRecordedBy" runat="server" Text="Recorded By" Bind="RecordedBy.EmployeeID" />
    <radG:GridColumn ID="gcResolution" runat="server" Text="Resolution" Bind="Resolution.Code" />
    <radG:GridColumn ID="gcResolutionDate" runat="server" Text="Resolved" Bind="ResolutionDate" />
    <radG:GridColumn ID="gcResolvedBy" runat="server" Text="Resolved By" Bind="ResolvedBy.EmployeeID" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="Comments" />
    <radG:GridColumn ID="ReviewProblemKey" runat="server" Bind="ReviewProblemKey" HideAlways="true" />
</radG:Grid>
<radG:Label ID="lblUpdateStatus" runat="server" Text="Update status: ">
    <radG:Button ID="btnResolve" runat="server" Text="Resolve" EventName="OnClickResolveProblems" />
</radG:Label>
