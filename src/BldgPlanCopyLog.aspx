<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Plan Copy Log" %>
<form id="form1" runat="server">
    <radG:EditBox ID="ebCopyNo" runat="server" LabelText="Copy #:" Bind="PlanCopy.CopyNumber" ReadOnly="true" />
    <radG:EditBox ID="ebStatus" runat="server" LabelText="Status:" Bind="PlanCopy.CopyStatus" ReadOnly="true" />
    <radG:EditBox ID="ebStatusDate" runat="server" LabelText="Status Date:" Bind="PlanCopy.CopyStatusDateTime" ReadOnly="true" />
    <br />
    <radG:EditBox ID="ebLocation" runat="server" LabelText="Location:" Bind="PlanCopy.CurrentLocation.Code" ReadOnly="true" />
    <radG:EditBox ID="ebLocationDate" runat="server" LabelText="Location Date:" Bind="PlanCopy.CurrentLocationDateTime" ReadOnly="true" />
    <radG:EditBox ID="ebReviewer" runat="server" LabelText="Reviewer:" Bind="PlanCopy.Reviewer.EmployeeID" ReadOnly="true" />
    <br />
    <radG:HTMLComments ID="htmlLogComments" runat="server" LabelText="Log:" Bind="PlanCopy.LogComments" ReadOnly="true" />
    <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
</form>
