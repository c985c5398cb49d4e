<%@ Control Language="C#" %>
<radG:EditBox ID="ebReviewTypeNo" runat="server" LabelText="Type #:" Bind="Review.ReviewTypeNumber" ReadOnly="true" />
<radG:EditBox ID="ebDescription" runat="server" LabelText="Description:" Bind="Review.Description" />
<radG:EditBox ID="ebDepartment" runat="server" LabelText="Department:" Bind="Review.Department.Description" ReadOnly="true" />
<radG:EditBox ID="ebAssignedTo" runat="server" LabelText="Assigned To:" Bind="Review.AssignedTo.EmployeeDisplayName" ReadOnly="true" />
<radG:EditBox ID="ebScheduledBy" runat="server" LabelText="Scheduled By:" Bind="Review.ScheduledBy.EmployeeID" ReadOnly="true" />
<radG:EditBox ID="ebIssuedDate" runat="server" LabelText="Issued:" Bind="Review.IssuedDateTime" ReadOnly="true" />
<radG:EditBox ID="ebDueDate" runat="server" LabelText="Due:" Bind="Review.DueDate" />
<radG:HTMLComments ID="hcComments" runat="server" LabelText="Comments:" Bind="Review.Comments" />
