<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanPlanCopyAssign" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Assign Copy #</title></head>
<body>
	<wx:NavigationBar ID="nbPlanPlanCopyAssign" runat="server" Title="Assign Copy #">
		<wx:Button ID="btOK" runat="server" Text="OK" Method="OnSaveAssign" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnClose" />
	</wx:NavigationBar>
	<wx:GroupBox ID="GroupBox1" runat="server" Title="Plan copy">
		<wx:EditBox ID="ebCopyNo" runat="server" Caption="Copy #" Required="true" Popup="OnPlanCopyNoPopupRule" />
	</wx:GroupBox>
	<%-- The application's copies; Open shows a copy's log. --%>
	<wx:Grid ID="gPlanCopy" runat="server" Caption="Copies of the application" Bind="PlanReview.PlanningApplication.PlanCopies" RowMethod="OnLogHistory" MultiSelect="false">
		<wx:GridColumn ID="gcCopyNo" runat="server" Caption="Copy #" Bind="CopyNumber" />
		<wx:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="CopyStatus" />
		<wx:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="CurrentLocation.Code" />
		<wx:GridColumn ID="gcReviewer" runat="server" Caption="Reviewer" Bind="Reviewer.EmployeeID" />
	</wx:Grid>
</body>
</html>
