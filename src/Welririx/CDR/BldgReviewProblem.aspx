<%@ Page Language="C#" Inherits="Welririx.CDR.BldgReviewProblem" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox5" runat="server" HeaderText="Problem">
        <radG:EditBox ID="ebProblem" runat="server" LabelText="Problem:" Bind="ReviewProblem.CodeViolation.Code" Read="required">
            <radG:Button ID="btnProblem" runat="server" DisplayType="PopUp" EventName="BldgCVTypePopup" ToolTip="Find a problem type" />
        </radG:EditBox>
        <radG:EditBox ID="ebRecordedDateTime" runat="server" LabelText="Recorded:" Bind="ReviewProblem.RecordedDate" />
        <radG:EditBox ID="ebRecordedBy" runat="server" LabelText="Recorded By:" Bind="ReviewProblem.RecordedBy.EmployeeID" />
        <radG:EditBox ID="ebRecordedVersion" runat="server" LabelText="Recorded Version:" Bind="ReviewProblem.RecordedVersion" />
        <radG:EditBox ID="ebResolveCode" runat="server" LabelText="Resolution:" Bind="ReviewProblem.Resolution.Code" />
        <radG:EditBox ID="ebResolutionDateTime" runat="server" LabelText="Resolved:" Bind="ReviewProblem.ResolutionDate" />
        <radG:EditBox ID="ebResolvedBy" runat="server" LabelText="Resolved By:" Bind="ReviewProblem.ResolvedBy.EmployeeID" />
        <radG:EditBox ID="ebResolvedVersion" runat="server" LabelText="Resolved Version:" Bind="ReviewProblem.ResolutionVersion" />
        <radG:HTMLComments ID="HTMLComments2" runat="server" LabelText="Comments:" Bind="ReviewProblem.Comments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="NBBldgConditions" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="OnCodeSave" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCloseCondition" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
