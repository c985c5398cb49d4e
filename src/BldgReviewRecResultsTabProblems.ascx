<%@ Control Language="C#" %>
<radG:UserControlContainer ID="uccProblemGrid" runat="server" AppletMoniker="Welririx.CDR.Building.BldgReviewProblemGridApplet" />
