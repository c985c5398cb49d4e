<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgPlanCopyAssign" %>
<form id="form1" runat="server">
    <radG:GroupBox ID="GroupBox1" runat="server" HeaderText="Assign Copy #">
        <radG:EditBox ID="ebCopyNo" runat="server" LabelText="Copy #:" Read="required">
            <radG:Button ID="btnCopyNo" runat="server" DisplayType="PopUp" EventName="OnPlanCopyNoPopupRule" ToolTip="Pick a copy" />
        </radG:EditBox>
    </radG:GroupBox>
    <radG:NavigationBar ID="nbBldgPlanCopyAssign" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnSave" runat="server" Text="Save" EventName="OnSaveAssign" />
            <radG:Button ID="btnClose" runat="server" Text="Close" EventName="OnClose" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
