<%@ Control Language="C#" Inherits="Welririx.CDR.Building.bldgReviewProblemsTab" %>
<radG:UserControlContainer ID="uccProbLogGrids" runat="server" AppletMoniker="Welririx.CDR.Building.BldgReviewProbLogGridsApplet" />
