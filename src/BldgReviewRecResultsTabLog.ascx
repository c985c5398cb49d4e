<%@ Control Language="C#" %>
<radG:UserControlContainer ID="uccLogGrid" runat="server" AppletMoniker="Welririx.CDR.Building.BldgReviewLogGridApplet" />
