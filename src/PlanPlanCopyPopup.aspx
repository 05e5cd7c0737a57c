<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanPlanCopyPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Plan Copy Popup</title></head>
<body>
	<wx:NavigationBar ID="PageNavBar" runat="server" Title="Plan Copy Popup">
		<wx:Button ID="btSelect" runat="server" Text="Select" Method="OnGridSelected" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseRule" />
	</wx:NavigationBar>
	<%-- The key of a row is the copy number: the assign page puts it into its copy number box. --%>
	<wx:Grid ID="PlanCopyGrid" runat="server" Bind="PlanCopyCollection" KeyColumn="gcCopyNo" MultiSelect="false">
		<wx:GridColumn ID="gcCopyNo" runat="server" Caption="Copy #" Bind="CopyNumber" />
		<wx:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="CopyStatus" />
		<wx:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="CurrentLocation.Code" />
		<wx:GridColumn ID="gcReviewer" runat="server" Caption="Reviewer" Bind="Reviewer.EmployeeID" />
	</wx:Grid>
</body>
</html>
