<%@ Control Language="C#" %>
<radG:Grid ID="gReviewProblems" runat="server" MultiSelect="true">
    <radG:GridColumn ID="gcProblem" runat="server" Text="Open Problem" Bind="ReviewProblems.CodeViolation.Code" />
    <radG:GridColumn ID="gcReviewNo" runat="server" Text="Review #" Bind="ReviewProblems.Review.ReviewKey" />
    <radG:GridColumn ID="gcRecordedDate" runat="server" Text="Recorded" Bind="ReviewProblems.RecordedDate" />
    <radG:GridColumn ID="gcComments" runat="server" Text="Comments" Bind="ReviewProblems.Comments" />
    <radG:GridColumn ID="ReviewProblemKey" runat="server" Bind="ReviewProblemKey" HideAlways="true" />
</radG:Grid>
<radG:Button ID="btnResolve" runat="server" Text="Resolve" EventName="OnClickResolveProblems" />
