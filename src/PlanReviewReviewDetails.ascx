<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review's details (row key: the detail key). Add opens the detail type popup (OnAddReviewDetail), Delete goes
     to the applet's DeleteGridRows, the detail # opens the detail viewer. Loaded by the review viewer and the
     record-result page. --%>
<wx:Grid ID="gridReviewDetails" runat="server" Bind="Review.ReviewDetails" CanAdd="true" CanDelete="true" AddMethod="OnAddReviewDetail">
	<wx:GridColumn ID="gcReviewDetailKey" runat="server" Caption="Detail #" Bind="ReviewDetailKey" Zoom="Welririx.CDR.Planning.PlanReviewViewerDetailApplet" />
	<wx:GridColumn ID="gcReviewDetailType" runat="server" Caption="Detail type" Bind="ReviewDetailType.Description" />
	<wx:GridColumn ID="gcReviewDetailComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
