<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review's attachments; the applets set the view, add and delete rights of AttachmentsCtl1. --%>
<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Bind="Review.ReviewAttachments" />
