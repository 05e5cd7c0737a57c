<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The details of the review's application (row key: the detail key). Add opens the detail type popup
     (OnAddApplicationDetail), Delete goes to the applet's DeleteGridRows. Loaded by the review viewer and the
     record-result page. --%>
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="Review.PlanningApplication.ApplicationDetails" CanAdd="true" CanDelete="true" AddMethod="OnAddApplicationDetail">
	<wx:GridColumn ID="gcApplicationDetailKey" runat="server" Caption="Detail #" Bind="ApplicationDetailKey" />
	<wx:GridColumn ID="gcApplicationDetailType" runat="server" Caption="Detail type" Bind="ApplicationDetailType.Description" />
	<wx:GridColumn ID="gcApplicationDetailComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
