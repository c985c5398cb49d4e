<%@ Control Language="C#" Inherits="Welririx.CDR.Building.NoBldgReviewProblemGrid" %>
<radG:Label ID="Label1" runat="server" Text="The selected reviews have no open problems." />
