<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewRecordResultGroup" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="gbMain" runat="server" HeaderText="Result of the selected reviews">
        <radG:EditBox ID="ebInspStartedDate" runat="server" LabelText="Started:" Bind="Review.StartDateTime" />
        <radG:EditBox ID="ebInspComplDate" runat="server" LabelText="Completed:" Bind="Review.CompletedDateTime" />
        <radG:EditBox ID="ebInspResultDate" runat="server" LabelText="Result Date:" Bind="Review.ResultDateTime" />
        <radG:EditBox ID="ebActualTime" runat="server" LabelText="Actual Time:" Bind="Review.ActualTime" />
        <radG:EditBox ID="ebRevResult" runat="server" LabelText="Result:" Bind="Review.ReviewResult.Code" Read="required">
            <radG:Button ID="btnResultCode" runat="server" DisplayType="PopUp" EventName="OnResultCodePopup" ToolTip="Find a result code" />
        </radG:EditBox>
    </radG:GroupBox>
    <radG:UserControlContainer ID="uccSwap" runat="server" />
    <radG:NavigationBar ID="nbReviewResults" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="nbSave" runat="server" Text="Save" EventName="OnRecordResultSave" />
            <radG:Button ID="btnProblems" runat="server" Text="Add Problems" EventName="Rule_swpCodeViolationsGrid" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancelClick" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
