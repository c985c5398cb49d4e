<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewDetailLog" HeaderTitle="Review Detail Log" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Review Detail">
        <radG:EditBox ID="ebDescription" runat="server" LabelText="Detail:" Bind="ReviewDetail.ReviewDetailType.Description" ReadOnly="true" />
    </radG:GroupBox>
    <radG:Grid ID="gDetailsLog" runat="server">
        <radG:GridColumn ID="gridColumn1" runat="server" Text="Changed" Bind="ReviewDetailLog.LogDateTime" />
        <radG:GridColumn ID="gridColumn2" runat="server" Text="By" Bind="ReviewDetailLog.ChangedBy.EmployeeID" />
        <radG:GridColumn ID="gridColumn3" runat="server" Text="Comments" Bind="ReviewDetailLog.Comments" />
    </radG:Grid>
    <radG:NavigationBar ID="nbDetail" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="button1" runat="server" Text="Close" EventName="OnClose" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
