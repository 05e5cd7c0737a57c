<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The follow-up review of CreatePlanReviewApplet, PlanReviewRecordResultApplet and PlanReviewRecordResultGroupApplet:
     each keeps it as "ReReview" and has OnReReviewOkay and OnCancelClick. --%>
<html>
<head><title>Schedule Re-Review</title></head>
<body>
	<wx:NavigationBar ID="nbReReview" runat="server" Title="Schedule Re-Review">
		<wx:Button ID="btOkay" runat="server" Text="OK" Method="OnReReviewOkay" />
		<wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbReReview" runat="server" Title="Follow-up review">
		<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="ReReview.AssignedTo.EmployeeID" /><br />
		<wx:EditBox ID="ebIssueDate" runat="server" Caption="Issue date" Bind="ReReview.IssuedDateTime" /><br />
		<wx:EditBox ID="ebDueDate" runat="server" Caption="Due date" Bind="ReReview.DueDate" Required="true" />
	</wx:GroupBox>
</body>
</html>
