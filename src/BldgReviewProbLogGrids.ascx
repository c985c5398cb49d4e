<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewProbLogGrids" %>
<radG:Grid ID="gReviewProblems" runat="server" Bind="Review.ReviewProblems" InPlace="true" CanAdd="true" CanEdit="true" CanDelete="true"
    EventName="OnProblemChange" AddEventName="OnProblemAdd" DeleteEventName="OnProblemDelete">
    <radG:GridColumn ID="gcProblem" runat="server" Text="Problem" Bind="CodeViolation.Code" />
    <radG:GridColumn ID="gcRecordedDate" runat="server" Text="Recorded" Bind="RecordedDate" />
    <radG:GridColumn ID="gcRecordedBy" runat="server" Text="Recorded By" Bind="RecordedBy.EmployeeID" />
    <radG:GridColumn ID="gcRecordedVersion" runat="server" Text="Version" Bind="RecordedVersion" />
    <radG:GridColumn ID="gcResolutionDate" runat="server" Text="Resolved" Bind="ResolutionDate" />
    <radG:GridColumn ID="gcResolvedBy" runat="server" Text="Resolved By" Bind="ResolvedBy.EmployeeID" />
    <radG:GridColumn ID="gcResolutionVersion" runat="server" Text="Version" Bind="ResolutionVersion" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="Comments" />
    <radG:GridColumn ID="gcProblemKey" runat="server" Bind="ReviewProblemKey" HideAlways="true" />
</radG:Grid>
<radG:Grid ID="gEventLog" runat="server" Bind="Review.Log" InPlace="true" CanAdd="true" CanEdit="true" CanDelete="true"
    EventName="OnLogChange" AddEventName="OnLogAdd" DeleteEventName="OnLogDelete">
    <radG:GridColumn ID="gcLogType" runat="server" Text="Type" Bind="LogType.Code" />
    <radG:GridColumn ID="gcStart" runat="server" Text="Start" Bind="StartDateTime" />
    <radG:GridColumn ID="gcStartedBy" runat="server" Text="Started By" Bind="StartedBy.EmployeeID" />
    <radG:GridColumn ID="gcStop" runat="server" Text="End" Bind="StopDateTime" />
    <radG:GridColumn ID="gcStoppedBy" runat="server" Text="Stopped By" Bind="StoppedBy.EmployeeID" />
    <radG:GridColumn ID="gcLogComments" runat="server" Text="Comments" Bind="Comments" />
    <radG:GridColumn ID="gcLogKey" runat="server" Bind="LogKey" HideAlways="true" />
</radG:Grid>
