<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Record Review Results</title></head>
<body>
	<wx:NavigationBar ID="nbReviewResults" runat="server" Title="Record one result for the selected reviews">
		<wx:Button ID="nbSave" runat="server" Text="Save" Method="OnRecordResultSave" />
		<wx:Button ID="nbAddedProblems" runat="server" Text="Added problems" Method="Rule_swpCodeViolationsGrid" />
		<wx:Button ID="nbClose" runat="server" Text="Close" Method="OnCancelClick" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbResult" runat="server" Title="Result">
		<wx:EditBox ID="ebRevResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" />
		<wx:EditBox ID="ebResultBy" runat="server" Caption="Result by" Bind="Review.ResultBy.EmployeeID" />
	</wx:GroupBox>
	<wx:GroupBox ID="gbReviews" runat="server" Title="Selected reviews">
		<wx:Grid ID="gReviews" runat="server" Bind="Reviews" MultiSelect="false">
			<wx:GridColumn ID="gcReviewKey" runat="server" Caption="Review" Bind="ReviewKey" />
			<wx:GridColumn ID="gcApNumber" runat="server" Caption="Application" Bind="PlanningApplication.ApplicationNumber" />
			<wx:GridColumn ID="gcReviewType" runat="server" Caption="Type" Bind="ReviewType.Code" />
			<wx:GridColumn ID="gcTypeNo" runat="server" Caption="Type no." Bind="ReviewTypeNumber" />
			<wx:GridColumn ID="gcAssignedTo" runat="server" Caption="Assigned to" Bind="AssignedTo.EmployeeID" />
			<wx:GridColumn ID="gcDueDate" runat="server" Caption="Due" Bind="DueDate" />
		</wx:Grid>
		<wx:EditBox ID="ebPlanReview" runat="server" Caption="Find a review" Popup="OnPlanReviewPopup" />
	</wx:GroupBox>
	<wx:UserControlContainer ID="uccSwap" runat="server" />
</body>
</html>
