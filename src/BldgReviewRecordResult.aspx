<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewRecordResult" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Review">
        <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="Review.BuildingApplication.ApplicationNumber" ReadOnly="true">
            <radG:Button ID="btnApplicationViewer" runat="server" DisplayType="PopUp" EventName="OnApplicationViewer" ToolTip="View the application" />
        </radG:EditBox>
        <radG:EditBox ID="ebReviewNo" runat="server" LabelText="Review #:" Bind="Review.ReviewKey" ReadOnly="true" />
        <radG:EditBox ID="ebReviewType" runat="server" LabelText="Review Type:" Bind="Review.ReviewType.Code" ReadOnly="true" />
        <radG:EditBox ID="ebReviewTypeNo" runat="server" LabelText="Type #:" Bind="Review.ReviewTypeNumber" ReadOnly="true" />
    </radG:GroupBox>
    <radG:TabPane ID="tpResultInfo" runat="server">
        <radG:TabPage ID="tpgResults" runat="server" Text="Results" Moniker="Welririx.CDR.Building.BldgReviewRecordResultApplet" Method="Rule_swpResults" />
        <radG:TabPage ID="tpgProblems" runat="server" Text="Problems" Moniker="Welririx.CDR.Building.BldgReviewRecordResultApplet" Method="Rule_swpProblems" />
        <radG:TabPage ID="tpgLog" runat="server" Text="Log" Moniker="Welririx.CDR.Building.BldgReviewRecordResultApplet" Method="Rule_swpLog" />
        <radG:TabPage ID="tpgConditions" runat="server" Text="Conditions" Moniker="Welririx.CDR.Building.BldgReviewRecordResultApplet" Method="Rule_swpConditions" />
        <radG:TabPage ID="tpgComments" runat="server" Text="Comments" Method="Rule_swpComments" />
        <radG:TabPage ID="tpgApplDetailsPage" runat="server" Text="Application Details" Method="Rule_swpApplicationDetails" />
        <radG:TabPage ID="tpgReviewDetailsPage" runat="server" Text="Review Details" Method="Rule_swpReviewDetails" />
        <radG:TabPage ID="tpgPlanTracking" runat="server" Text="Plan Tracking" Method="Rule_swpPlanTracking" />
        <radG:TabPage ID="tpgAttachments" runat="server" Text="Attachments" Method="Rule_swpAttachments" />
    </radG:TabPane>
    <radG:NavigationBar ID="nbBldgReviewRecordResult" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="button1" runat="server" Text="Previous" EventName="OnInfoPrevious" />
            <radG:Button ID="button2" runat="server" Text="Next" EventName="OnInfoNext" />
            <radG:Button ID="btnAssignReview" runat="server" Text="Save" EventName="OnRecordResultSave" />
            <radG:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" EventName="OnClickRecordCodeViolationSaveAndClose" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancelClick" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
