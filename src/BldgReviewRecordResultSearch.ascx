<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="BldgReviewRecordResultSearch.ascx.cs" Inherits="Welririx.CDR.Building.BldgReviewRecordResultSearch" %>
<%@ Register TagPrefix="radG" Namespace="Welririx.UI.Web.Controls" %>
<radG:GroupBox runat="server" HeaderText="Search Building Reviews" ID="gbSearchCriteria"
    HasAccessKey="false" StyleRow1="TextTemplate2">
    <radG:EditBox ID="ebReviewer" runat="server" Width="119px" LabelText="Reviewer:" Read="required" Bind="Review.AssignedTo.EmployeeID">
        <radG:Button runat="server" ID="button5" DisplayType="PopUp" Width="14px" EventName="PopupShow"
            Height="14px">
            <PopupScreen DialogResizable="yes" DialogScrollbars="yes" DialogWidth="450px" DialogTitle="Search"
                DialogHeight="200px" CenterOnParent="false" PanelID="Panel0"></PopupScreen>
        </radG:Button>
    </radG:EditBox>
    <radG:EditBox ID="ebGroupName" runat="server" Width="119px" LabelText="Application Group:"
        ReadOnly="false" DisplayType="lov" Bind="Review.BuildingApplication.ApplicationGroup.ApplicationGroupName">
        <radG:Button runat="server" ID="button1" DisplayType="PopUp" Width="14px" EventName="OnGroupNamePopup"
            Height="14px">
            <PopupScreen DialogResizable="yes" DialogScrollbars="yes" DialogWidth="450px" DialogTitle="Search"
                DialogHeight="200px" CenterOnParent="false" PanelID="Panel0"></PopupScreen>
        </radG:Button>
    </radG:EditBox>
    <radG:NavigationBar Orientation="Horizontal" runat="server" ID="NavigationBar1" CellPadding="0"
        CellSpacing="0">
        <radG:NavigationGroup>
            <radG:Button Text="Search" ValidationGroup="Group1" DisplayType="Text" DefaultButton="true"
                EventName="PerformSearch" HasAccessKey="true" AccessKeyValue="s" ToolTip="Search"
                PopupScreen-DialogResizable="true" runat="server" ID="button2" />
            <radG:Button Text="New Search" ValidationGroup="Group1" DisplayType="Text" HasAccessKey="true"
                AccessKeyValue="n" ToolTip="Start a search from scratch" EventName="ClearFields"
                PopupScreen-DialogResizable="true" runat="server" ID="button4" />
            <radG:Button Text="Record Result" DisplayType="Text" ToolTip="Record a result by multiple reviews"
                EventName="OnRecordResult" HasAccessKey="true" AccessKeyValue="d" PopupScreen-DialogResizable="true"
                runat="server" ID="button3" />
            <radG:Button Text="Record By Group" ValidationGroup="Group1" DisplayType="Text" HasAccessKey="true"
                AccessKeyValue="r" ToolTip="Record a result by application group" EventName="OnGroupNamePopup"
                PopupScreen-DialogResizable="true" runat="server" ID="button7" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
    <radG:Grid ID="gBldgReviews" runat="server" Width="100%" SelectEnabled="true" Rows="15"
        CssClass="RecordMaintenanceGrid" GridLines="Both" HighlightRow="true" EventName="OnRecordResultFromGIS"
        AllowColumnSelections="True" MultiRowSelect="True">
        <radG:GridColumn ColumnType="Custom" Text="Application #" runat="server" UseCurrentCulture="True"
            ID="gcReviewRequestNo" Bind="Review.BuildingApplication.ApplicationNumber" Wrap="False">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Custom" Text="Review" runat="server" UseCurrentCulture="True"
            ID="gcReview" Bind="Review.ReviewKey" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Review Type #" runat="server" UseCurrentCulture="True"
            ID="gcReviewTypeNo" Bind="Review.ReviewTypeNumber" Wrap="False" DataType="Int64"></radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Review Type" runat="server" UseCurrentCulture="True"
            ID="gcRC_Desc" Bind="Review.ReviewType.Description" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Reviewer" runat="server" UseCurrentCulture="True"
            ID="gcAssignedToStaffID" Bind="Review.AssignedTo.EmployeeID" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Reviewer Name" runat="server" UseCurrentCulture="True"
            ID="Field1" Bind="Review.AssignedTo.EmployeeDisplayName" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Date Due" runat="server" UseCurrentCulture="True"
            ID="gcReviewDueDate" Bind="Review.DueDate" Wrap="False" DataType="Date">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Application Status" runat="server" UseCurrentCulture="True"
            ID="gcStatus" Bind="Review.BuildingApplication.BuildingApplicationStatus.Description" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Current Status" runat="server" Secured="CDR4BLDGAPP_CDR_UPDATE_STATUS_SOURCE"
            UseCurrentCulture="True" ID="gcCurSTatus" Bind="Review.ReviewResult.Code" Wrap="False"
            DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Role" Text="Assigned Group" runat="server" UseCurrentCulture="True"
            ID="gcAssignedGroup" Bind="Review.Department.Description" Wrap="False" DataType="String">
        </radG:GridColumn>
        <radG:GridColumn ColumnType="Field" Text="Application Group" runat="server" UseCurrentCulture="True"
            ID="gcGroupName" Bind="ApplicationGroup.ApplicationGroupName" Wrap="False" DataType="String">
        </radG:GridColumn>
    </radG:Grid>
</radG:GroupBox>
