<%@ Page Language="C#" Inherits="Welririx.UI.Web.ToDoListPage" HeaderTitle="Reviews To Do" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebReviewer" runat="server" LabelText="Reviewer:" Bind="Review.AssignedTo.EmployeeID">
        <radG:Button ID="btnReviewerLookup" runat="server" Text="..." EventName="ReviewerPopupSearch" />
    </radG:EditBox>
    <radG:Button ID="btnReload" runat="server" Text="Show" EventName="ReloadReview" />
</form>
