<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Shown when the user may see none of the review's tabs. --%>
<p class="wx-info">You have no access to the information of this review.</p>
