<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewViewerDetailsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The details tab of PlanReviewViewerDetail.aspx: the page extensions of the detail's type go into UserControlUcc. --%>
<wx:UserControlContainer ID="UserControlUcc" runat="server" />
