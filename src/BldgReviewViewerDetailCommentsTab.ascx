<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewViewerDetailCommentsTab" %>
<radG:HTMLComments ID="hcComments" runat="server" LabelText="Comments:" Bind="ReviewDetail.Comments" />
