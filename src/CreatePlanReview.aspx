<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Create Plan Review</title></head>
<body>
	<wx:NavigationBar ID="nbCreateReview" runat="server" Title="Create Plan Review">
		<wx:Button ID="btSave" runat="server" Text="Save" Method="SavePlanReview" />
		<wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbReview" runat="server" Title="Review">
		<wx:EditBox ID="ebApplicationNumber" runat="server" Caption="Application #" Bind="Review.PlanningApplication.ApplicationNumber" Required="true" Popup="PlanApplicationsPopup" /><br />
		<wx:EditBox ID="ebReviewType" runat="server" Caption="Review type" Bind="Review.ReviewType.Code" Required="true" Popup="PlanReviewTypePopup" /><br />
		<wx:EditBox ID="ebReviewDescription" runat="server" Caption="Description" Bind="Review.ReviewType.Description" /><br />
		<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Review.AssignedTo.EmployeeID" /><br />
		<wx:EditBox ID="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" /><br />
		<wx:EditBox ID="ebDueDate" runat="server" Caption="Due date" Bind="Review.DueDate" />
	</wx:GroupBox>
	<wx:GroupBox ID="gbResult" runat="server" Title="Result">
		<wx:EditBox ID="ebReviewResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" /><br />
		<wx:EditBox ID="ebResultBy" runat="server" Caption="Result by" Bind="Review.ResultBy.EmployeeID" /><br />
		<wx:EditBox ID="ebReviewActualTime" runat="server" Caption="Actual time" Bind="Review.ActualTime" />
	</wx:GroupBox>
	<wx:GroupBox ID="gbComments" runat="server" Title="Comments">
		<wx:HTMLComments ID="htmlComments" runat="server" Bind="Review.Comments" />
	</wx:GroupBox>
</body>
</html>
