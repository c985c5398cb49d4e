<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewLogGridUpdate" HeaderTitle="Log Entry" %>
<form id="Form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Log Entry">
        <radG:EditBox ID="ebLogType" runat="server" LabelText="Type:" Bind="Log.LogType.Code" Read="required" />
        <radG:EditBox ID="ebLogFromDate" runat="server" LabelText="Start:" Bind="Log.StartDateTime" />
        <radG:EditBox ID="ebLogToDate" runat="server" LabelText="End:" Bind="Log.StopDateTime" />
        <radG:EditBox ID="ebTotalTime" runat="server" LabelText="Hours:" Bind="Log.TotalTime" ReadOnly="true" />
        <radG:EditBox ID="ebStartedBy" runat="server" LabelText="Started By:" Bind="Log.StartedBy.EmployeeID" />
        <radG:EditBox ID="ebStoppedBy" runat="server" LabelText="Stopped By:" Bind="Log.StoppedBy.EmployeeID" />
        <radG:HTMLComments ID="HTMLComments1" runat="server" LabelText="Comments:" Bind="Log.Comments" />
    </radG:GroupBox>
    <radG:NavigationBar ID="NavigationBar1" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="OnClickSaveEventLog" />
            <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnCloseLogGrid" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
