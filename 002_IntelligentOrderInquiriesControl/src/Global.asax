<%@ Application Inherits="IntelligentOrderInquiries.MvcApplication" Language="C#" %>
