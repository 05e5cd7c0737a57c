<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The plan copies of the review's application (the plan copy dialogs are on the portal menu). --%>
<wx:Grid ID="gridPlanCopies" runat="server" Bind="Review.PlanningApplication.PlanCopies" MultiSelect="false">
	<wx:GridColumn ID="gcCopyNo" runat="server" Caption="Copy" Bind="CopyNumber" />
	<wx:GridColumn ID="gcCopyStatus" runat="server" Caption="Status" Bind="CopyStatus" />
	<wx:GridColumn ID="gcCopyLocation" runat="server" Caption="Location" Bind="CurrentLocation.Code" />
	<wx:GridColumn ID="gcCopyLocationDate" runat="server" Caption="Since" Bind="CurrentLocationDateTime" />
	<wx:GridColumn ID="gcCopyReviewer" runat="server" Caption="Reviewer" Bind="Reviewer.EmployeeID" />
</wx:Grid>
