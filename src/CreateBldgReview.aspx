<%@ Page Language="C#" Inherits="Welririx.CDR.Building.CreateBldgReview" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Review">
        <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="Review.BuildingApplication.ApplicationNumber">
            <radG:Button ID="btnApplication" runat="server" DisplayType="PopUp" EventName="BldgApplicationsPopup" ToolTip="Find an application" />
        </radG:EditBox>
        <radG:EditBox ID="ebReviewType" runat="server" LabelText="Review Type:" Bind="Review.ReviewType.Code">
            <radG:Button ID="btnReviewType" runat="server" DisplayType="PopUp" EventName="BldgReviewTypePopup" ToolTip="Find a review type" />
        </radG:EditBox>
        <radG:EditBox ID="ebReviewDescription" runat="server" LabelText="Description:" Bind="Review.Description" />
        <radG:EditBox ID="ebDepartment" runat="server" LabelText="Department:" Bind="Review.Department.Code" />
        <radG:EditBox ID="ebAssignedTo" runat="server" LabelText="Assigned To:" Bind="Review.AssignedTo.EmployeeID" />
        <radG:EditBox ID="ebIssuedDate" runat="server" LabelText="Issued:" Bind="Review.IssuedDateTime" />
        <radG:EditBox ID="ebDueDate" runat="server" LabelText="Due:" Bind="Review.DueDate" />
    </radG:GroupBox>
    <radG:GroupBox ID="Groupbox2" runat="server" HeaderText="Result">
        <radG:EditBox ID="ebReviewResult" runat="server" LabelText="Result:" Bind="Review.ReviewResult.Code">
            <radG:Button ID="btnReviewResult" runat="server" DisplayType="PopUp" EventName="OnResultCodePopup" ToolTip="Find a result code" />
        </radG:EditBox>
        <radG:EditBox ID="ebReviewActualTime" runat="server" LabelText="Actual Time:" Bind="Review.ActualTime" />
        <radG:HTMLComments ID="hcComments" runat="server" LabelText="Comments:" Bind="Review.Comments" />
    </radG:GroupBox>
    <radG:AttachmentsCtl ID="AttachmentsCtl1" runat="server" />
    <radG:NavigationBar ID="nbCreateBldgReview" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="SaveBldgReview" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancelClick" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
