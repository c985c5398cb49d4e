<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReReview" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="Groupbox5" runat="server" HeaderText="Schedule the next review">
        <radG:TextTemplate ID="ttNextSchedInfo" runat="server">
            <radG:EditBox ID="ebIssuedDate" runat="server" LabelText="Issued:" Bind="ReReview.IssuedDateTime" />
            <radG:EditBox ID="ebDepartment" runat="server" LabelText="Department:" Bind="ReReview.Department.Code" />
            <radG:EditBox ID="ebAssign" runat="server" LabelText="Assign To:" Bind="ReReview.AssignedTo.EmployeeID" />
            <radG:EditBox ID="ebDueDate" runat="server" LabelText="Due:" Bind="ReReview.DueDate" Read="required" />
        </radG:TextTemplate>
        <radG:HTMLComments ID="hcComments" runat="server" LabelText="Comments:" Bind="ReReview.Comments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="NBBldgReReview" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnOkay" runat="server" Text="Okay" EventName="OnReReviewOkay" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
