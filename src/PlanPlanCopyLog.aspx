<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Plan Copy Log</title></head>
<body>
	<wx:NavigationBar ID="nbPlanCopyLog" runat="server" Title="Plan Copy Log">
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbPlanCopy" runat="server" Title="Plan copy">
		Copy # <wx:Label ID="lbCopyNo" runat="server" Bind="PlanCopy.CopyNumber" />,
		<wx:Label ID="lbStatus" runat="server" Bind="PlanCopy.CopyStatus" />
		at <wx:Label ID="lbLocation" runat="server" Bind="PlanCopy.CurrentLocation.Code" />
	</wx:GroupBox>
	<wx:Grid ID="gPlanCopyLog" runat="server" Bind="PlanCopyLog" MultiSelect="false">
		<wx:GridColumn ID="gcLogDate" runat="server" Caption="Date" Bind="LogDateTime" />
		<wx:GridColumn ID="gcLogStatus" runat="server" Caption="Status" Bind="CopyStatus" />
		<wx:GridColumn ID="gcLogLocation" runat="server" Caption="Location" Bind="Location" />
		<wx:GridColumn ID="gcLogReviewer" runat="server" Caption="Reviewer" Bind="Reviewer" />
		<wx:GridColumn ID="gcLogComments" runat="server" Caption="Comments" Bind="Comments" />
	</wx:Grid>
</body>
</html>
