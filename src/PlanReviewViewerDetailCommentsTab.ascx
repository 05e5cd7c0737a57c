<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewViewerDetailCommentsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The comments tab of PlanReviewViewerDetail.aspx; OnSelectComments shows hcComments only with the View right. --%>
<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="ReviewDetail.Comments" />
