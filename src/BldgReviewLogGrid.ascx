<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewLogGrid" %>
<radG:Grid ID="gEventLog" runat="server" Bind="Review.Log" EventName="OnLogChange" AddEventName="OnLogAdd" DeleteEventName="OnLogDelete">
    <radG:GridColumn ID="gcLogType" runat="server" Text="Type" Bind="LogType.Code" />
    <radG:GridColumn ID="gcStart" runat="server" Text="Start" Bind="StartDateTime" />
    <radG:GridColumn ID="gcStop" runat="server" Text="End" Bind="StopDateTime" />
    <radG:GridColumn ID="gdTotalTime" runat="server" Text="Hours" Bind="TotalTime" />
    <radG:GridColumn ID="gcStartedBy" runat="server" Text="Employee" Bind="StartedBy.EmployeeID" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="Comments" />
</radG:Grid>
