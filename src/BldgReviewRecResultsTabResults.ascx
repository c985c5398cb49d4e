<%@ Control Language="C#" %>
<radG:EditBox ID="ebReviewResult" runat="server" LabelText="Result:" Bind="Review.ReviewResult.Code">
    <radG:Button ID="btnResultCode" runat="server" DisplayType="PopUp" EventName="OnResultCodePopup" ToolTip="Find a result code" />
</radG:EditBox>
<radG:EditBox ID="ebResultBy" runat="server" LabelText="Result By:" Bind="Review.ResultBy.EmployeeID" />
<radG:EditBox ID="ebResultDate" runat="server" LabelText="Result Date:" Bind="Review.ResultDateTime" />
<radG:EditBox ID="ebStartedDate" runat="server" LabelText="Started:" Bind="Review.StartDateTime" />
<radG:EditBox ID="ebCompletedDate" runat="server" LabelText="Completed:" Bind="Review.CompletedDateTime" />
<radG:EditBox ID="ebActualTime" runat="server" LabelText="Actual Time:" Bind="Review.ActualTime" />
