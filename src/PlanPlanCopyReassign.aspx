<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanPlanCopyReassign" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Change Assigned Plan Copy</title></head>
<body>
	<wx:NavigationBar ID="nbPlanPlanCopyReassign" runat="server" Title="Change Assigned Plan Copy">
		<wx:Button ID="btSave" runat="server" Text="Save" Method="OnSavePlanCopy" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnClosePlanCopy" />
	</wx:NavigationBar>
	<wx:GroupBox ID="GroupBox1" runat="server" Title="Other copies of the application">
		<%-- The first cell of a row is the copy key (the applet reads it on save); Open shows the copy's log. --%>
		<wx:Grid ID="gPlanCopy" runat="server" Bind="PlanCopies" RowMethod="OnLogHistory" MultiSelect="false">
			<wx:GridColumn ID="gcPlanCopyId" runat="server" Caption="Copy key" Bind="PlanCopyKey" />
			<wx:GridColumn ID="gcCopyNo" runat="server" Caption="Copy #" Bind="CopyNumber" />
			<wx:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="CopyStatus" />
			<wx:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="CurrentLocation.Code" />
			<wx:GridColumn ID="gcReviewer" runat="server" Caption="Reviewer" Bind="Reviewer.EmployeeID" />
		</wx:Grid>
	</wx:GroupBox>
	<wx:GroupBox ID="GroupBox2" runat="server" Title="Location">
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="PlanCopyLocation.Code" />
	</wx:GroupBox>
</body>
</html>
