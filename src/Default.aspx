<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Building reviews</title></head>
<body>
<h1>Building reviews</h1>
<% if (Request.QueryString["error"] != null) { %><div class="message"><%= HttpUtility.HtmlEncode(Request.QueryString["error"]) %></div><% } %>
<ul>
<li><a href="CreateBldgReview.aspx">Create building review</a></li>
<li><a href="Open.axd?applet=Welririx.CDR.Building.SearchBldgReviewsApplet">Search building reviews</a></li>
<li><a href="Open.axd?applet=Welririx.CDR.Building.BldgReviewRecordResultSearchApplet">Record review results</a></li>
<li><a href="Open.axd?applet=Welririx.CDR.Building.BldgReviewCheckToDoListApplet">To-do list</a></li>
<li><a href="Calendar.axd?applet=Welririx.CDR.Building.BldgReviewCalendarApplet">Review calendar</a></li>
</ul>
</body>
</html>
