<%@ Control Language="C#" %>
<radG:HTMLComments ID="hcComments" runat="server" LabelText="Comments:" Bind="Review.Comments" />
