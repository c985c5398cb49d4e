<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgResolveReviewProblems" %>
<form id="form1" runat="server">
    <radG:GroupArea ID="gbViolatedCode" runat="server" HeaderText="Resolve the selected problems">
        <radG:EditBox ID="ebResolveCode" runat="server" LabelText="Resolution:" Bind="ReviewProblem.Resolution.Code" />
        <radG:EditBox ID="ebResolutionDateTime" runat="server" LabelText="Resolved:" Bind="ReviewProblem.ResolutionDate" />
        <radG:EditBox ID="ebResolvedBy" runat="server" LabelText="Resolved By:" Bind="ReviewProblem.ResolvedBy.EmployeeID" />
        <radG:EditBox ID="ebResolvedVersion" runat="server" LabelText="Resolved Version:" Bind="ReviewProblem.ResolutionVersion" />
    </radG:GroupArea>
    <radG:GroupBox ID="gbHtmlComments" runat="server" HeaderText="Comment to append">
        <radG:HTMLComments ID="htmlReviewProblemsComments" runat="server" Bind="ReviewProblem.Comments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="nbResolve" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="OnClickSave" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
