<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewViewerDetailsTab" %>
<radG:EditBox ID="ebDetailType" runat="server" LabelText="Detail:" Bind="ReviewDetail.ReviewDetailType.Description" ReadOnly="true" />
<radG:UserControlContainer ID="UserControlUcc" runat="server" />
