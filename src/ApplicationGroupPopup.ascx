<%@ Control Language="C#" %>
<radG:NavigationBar ID="nbApplicationGroups" runat="server">
    <radG:NavigationGroup runat="server">
        <radG:Button ID="btnSelect" runat="server" Text="Select" EventName="OnSelect" />
        <radG:Button ID="btnCancel" runat="server" Text="Cancel" EventName="OnCancel" />
    </radG:NavigationGroup>
</radG:NavigationBar>
<radG:Grid ID="gApplicationGroups" runat="server">
    <radG:GridColumn ID="gcGroupKey" runat="server" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
    <radG:GridColumn ID="gcGroupName" runat="server" Text="Application Group" Bind="ApplicationGroup.ApplicationGroupName" />
</radG:Grid>
