<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgBulkRecordReviewProblems" HeaderTitle="Problem Types" %>
<form id="Form1" runat="server">
    <radG:GroupArea ID="gbCodeViolationSearch" runat="server" HeaderText="Search">
        <radG:EditBox ID="ebCodeViol" runat="server" LabelText="Code:" Bind="CodeViolation.Code" />
        <radG:EditBox ID="ebDescription" runat="server" LabelText="Description:" Bind="CodeViolation.Description" />
    </radG:GroupArea>
    <radG:GroupArea ID="gbCodeViolationSearchGrid" runat="server" HeaderText="Problem Types">
        <radG:Grid ID="gdSearch" runat="server">
            <radG:GridColumn ID="gcCodeViol" runat="server" Text="Code" Bind="CodeViolation.Code" />
            <radG:GridColumn ID="gcDescription" runat="server" Text="Description" Bind="CodeViolation.Description" />
            <radG:GridColumn ID="gcCodeViolText" runat="server" Text="Text" Bind="CodeViolation.CodeText" />
        </radG:Grid>
    </radG:GroupArea>
    <radG:NavigationBar ID="NavigationBar1" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSearch" runat="server" Text="Search" EventName="PerformSearch" />
            <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnSelect" />
            <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
