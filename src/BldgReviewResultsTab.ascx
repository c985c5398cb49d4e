<%@ Control Language="C#" %>
<radG:EditBox ID="ebReviewResult" runat="server" LabelText="Result:" Bind="Review.ReviewResult.Code" ReadOnly="true" />
<radG:EditBox ID="ebResultDesc" runat="server" Bind="Review.ReviewResult.Description" ReadOnly="true" />
<radG:EditBox ID="ebResultBy" runat="server" LabelText="Result By:" Bind="Review.ResultBy.EmployeeID" ReadOnly="true" />
<radG:EditBox ID="ebResultDate" runat="server" LabelText="Result Date:" Bind="Review.ResultDateTime" ReadOnly="true" />
<radG:EditBox ID="ebStartedDate" runat="server" LabelText="Started:" Bind="Review.StartDateTime" ReadOnly="true" />
<radG:EditBox ID="ebCompletedDate" runat="server" LabelText="Completed:" Bind="Review.CompletedDateTime" ReadOnly="true" />
<radG:EditBox ID="ebActualTime" runat="server" LabelText="Actual Time:" Bind="Review.ActualTime" ReadOnly="true" />
