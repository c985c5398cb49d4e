<%@ Control Language="C#" %>
<radG:Grid ID="gRevCodeViols" runat="server" CanEdit="true" EventName="OnProblemChange">
    <radG:GridColumn ID="gcProblem" runat="server" Text="New Problem" Bind="Review.ReviewProblems.CodeViolation.Code" />
    <radG:GridColumn ID="gcRecordedDate" runat="server" Text="Recorded" Bind="Review.ReviewProblems.RecordedDate" />
    <radG:GridColumn ID="gcRecordedBy" runat="server" Text="Recorded By" Bind="Review.ReviewProblems.RecordedBy.EmployeeID" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="Review.ReviewProblems.Comments" />
</radG:Grid>
<radG:Button ID="btnAddProblem" runat="server" Text="Add" EventName="OnProblemAdd" />
