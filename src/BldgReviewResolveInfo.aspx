<%@ Page Language="C#" Inherits="Welririx.CDR.Building.BldgReviewResolveInfo" %>
<form id="form1" runat="server">
    <radG:TextTemplate ID="ttResolveInfo" runat="server">
        <radG:EditBox ID="EBResolution" runat="server" LabelText="Resolution:" Bind="ReviewProblem.Resolution.Code" />
        <radG:EditBox ID="EBResolveDateTime" runat="server" LabelText="Resolved Date/Time:" Bind="ReviewProblem.ResolutionDate" />
    </radG:TextTemplate>
    <radG:NavigationBar ID="NBBldgResolveInfo" runat="server">
        <radG:NavigationGroup runat="server">
            <radG:Button ID="btnOkay" runat="server" Text="Okay" EventName="OnResolveOkay" />
        </radG:NavigationGroup>
    </radG:NavigationBar>
</form>
