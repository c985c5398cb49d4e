<%@ Control Language="C#" %>
<radG:AttachmentsCtl ID="AttachmentsCtl1" runat="server" />
