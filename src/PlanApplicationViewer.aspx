<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The application viewer of PlanApplicationViewerApplet (component "PlanningApplication"): the application and
     its reviews; a review # opens the review viewer. --%>
<html>
<head><title>Planning Application</title></head>
<body>
	<wx:NavigationBar ID="nbApplication" runat="server" Title="Planning Application">
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbApplication" runat="server" Title="Application">
		<wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="PlanningApplication.ApplicationNumber" ReadOnly="true" />
		<wx:EditBox ID="ebApplicationType" runat="server" Caption="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" ReadOnly="true" />
		<wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="PlanningApplication.PlanApplicationStatus.Code" ReadOnly="true" />
		<wx:EditBox ID="ebProcessState" runat="server" Caption="Process state" Bind="PlanningApplication.ProcessState.Description" ReadOnly="true" />
		<wx:EditBox ID="ebExpires" runat="server" Caption="Expires" Bind="PlanningApplication.ExpireDateTime" ReadOnly="true" />
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="PlanningApplication.Location" ReadOnly="true" />
		<wx:EditBox ID="ebComments" runat="server" Caption="Comments" Bind="PlanningApplication.Comments" Rows="3" ReadOnly="true" />
	</wx:GroupBox>
	<wx:Grid ID="gridReviews" runat="server" Caption="Reviews" Bind="PlanningApplication.Reviews" MultiSelect="false">
		<wx:GridColumn ID="gcReviewKey" runat="server" Caption="Review #" Bind="ReviewKey" Zoom="Welririx.CDR.Planning.PlanReviewViewerApplet" />
		<wx:GridColumn ID="gcReviewType" runat="server" Caption="Review Type" Bind="ReviewType.Code" />
		<wx:GridColumn ID="gcReviewTypeNo" runat="server" Caption="#" Bind="ReviewTypeNumber" />
		<wx:GridColumn ID="gcAssignedTo" runat="server" Caption="Assigned to" Bind="AssignedTo.EmployeeID" />
		<wx:GridColumn ID="gcDueDate" runat="server" Caption="Due" Bind="DueDate" />
		<wx:GridColumn ID="gcResult" runat="server" Caption="Result" Bind="ReviewResult.Code" />
	</wx:Grid>
</body>
</html>
