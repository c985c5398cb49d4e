<%@ Control Language="C#" Inherits="Welririx.CDR.Building.BldgReviewNoAccessTab" %>
You have no access to any part of this review.
