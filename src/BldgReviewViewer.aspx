<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewViewer" HeaderTitle="Building Review" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="gbReview" runat="server" HeaderText="Review">
        <radG:EditBox ID="ebReviewNo" runat="server" LabelText="Review #:" Bind="Review.ReviewKey" ReadOnly="true" />
        <radG:EditBox ID="ebApplicationNumber" runat="server" LabelText="Application #:" Bind="Review.BuildingApplication.ApplicationNumber" ReadOnly="true">
            <radG:Button ID="btnApplicationViewer" runat="server" DisplayType="PopUp" EventName="OnApplicationViewer" ToolTip="View the application" />
        </radG:EditBox>
        <radG:EditBox ID="ebReviewType" runat="server" LabelText="Review Type:" Bind="Review.ReviewType.Code" ReadOnly="true" />
    </radG:GroupBox>
    <radG:TabPane ID="tpReviewApplInfo" runat="server">
        <radG:TabPage ID="tabPage1" runat="server" Text="Review" Method="Rule_swpReview" />
        <radG:TabPage ID="tabPage2" runat="server" Text="Application" Method="Rule_swpInfo" />
        <radG:TabPage ID="tabPage3" runat="server" Text="Site" Moniker="Welririx.CDR.Building.BldgReviewViewerApplet" Method="Rule_swpSite" />
        <radG:TabPage ID="tabPage4" runat="server" Text="Results" Method="Rule_swpResults" />
        <radG:TabPage ID="tabPage5" runat="server" Text="Problems" Moniker="Welririx.CDR.Building.BldgReviewViewerApplet" Method="Rule_swpProblems" />
        <radG:TabPage ID="tabPage7" runat="server" Text="Log" Moniker="Welririx.CDR.Building.BldgReviewViewerApplet" Method="Rule_swpLog" />
        <radG:TabPage ID="tpgApplDetailsPage" runat="server" Text="Application Details" Method="Rule_swpApplicationDetails" />
        <radG:TabPage ID="tpgReviewDetailsPage" runat="server" Text="Review Details" Method="Rule_swpReviewDetails" />
        <radG:TabPage ID="tpgPlanTracking" runat="server" Text="Plan Tracking" Method="Rule_swpPlanTracking" />
        <radG:TabPage ID="tabPage6" runat="server" Text="Attachments" Method="Rule_swpAttachments" />
        <radG:TabPage ID="tabHistory" runat="server" Text="History" Method="Rule_swHistory" />
        <radG:TabPage ID="tabPageHidden" runat="server" Text="No Access" Method="Rule_swpPermission" />
    </radG:TabPane>
    <radG:NavigationBar ID="nbReviewViewer" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btPrevious" runat="server" Text="Previous" EventName="OnInfoPrevious" />
            <radG:Button ID="btNext" runat="server" Text="Next" EventName="OnInfoNext" />
            <radG:Button ID="btEdit" runat="server" Text="Edit" EventName="InfoEditButtonClicked" />
            <radG:Button ID="btSave" runat="server" Text="Save" EventName="UpdateRule" />
            <radG:Button ID="btClose" runat="server" Text="Close" EventName="OnInfoClose" />
        </radG:NavigationGroup>
        <radG:NavigationGroup ID="btAction" runat="server" Text="Action:">
            <radG:MenuCommand ID="mcPlanRecordResults" runat="server" Text="Record Results" EventName="OnPlanRecordResults" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
