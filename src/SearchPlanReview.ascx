<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.SearchPlanReviews" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar ID="nbSearchPlanReview" runat="server" Title="Search plan reviews">
	<wx:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Title="Criteria">
	<wx:EditBox ID="ebApNumber" runat="server" Caption="Application" Bind="Review.PlanningApplication.ApplicationNumber" />
	<wx:EditBox ID="ebApplType" runat="server" Caption="Application type" Bind="Review.PlanningApplication.ApplicationType.ApplicationType" />
	<wx:EditBox ID="ebApplName" runat="server" Caption="Application name" Visible="false" />
	<wx:EditBox ID="ebGroupName" runat="server" Caption="Application group" Visible="false" />
	<wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Review.PlanningApplication.Priority" />
	<wx:EditBox ID="ebReviewType" runat="server" Caption="Review type" Bind="Review.ReviewType.Code" />
	<wx:EditBox ID="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" />
	<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Review.AssignedTo.EmployeeID" />
	<wx:EditBox ID="ebCompBy" runat="server" Caption="Result by" Bind="Review.ResultBy.EmployeeID" />
	<wx:EditBox ID="ebResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" />
	<wx:SearchRange ID="srReviewNo" runat="server" Caption="Review number" Bind="Review.ReviewKey" />
	<wx:SearchRange ID="srIssuedDate" runat="server" Caption="Issued" Bind="Review.IssuedDateTime" />
	<wx:SearchRange ID="srStartedDate" runat="server" Caption="Started" Bind="Review.StartDateTime" />
	<wx:SearchRange ID="srCompletedDate" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" />
	<wx:SearchRange ID="srDueDate" runat="server" Caption="Due" Bind="Review.DueDate" />
	<wx:CheckBox ID="cbUnassignedOnly" runat="server" Caption="Unassigned only" Bind="Review.IsAssigned" Value="0" />
	<wx:CheckBox ID="cbNoResultRecorded" runat="server" Caption="No result recorded" Bind="Review.ReviewResult.Code" Value=" " />
	<wx:Label ID="lblAddress" runat="server" Text="Address" Visible="false" />
	<wx:UserControlContainer ID="uccAddress" runat="server" Visible="false" />
	<wx:MapDrawer ID="MapDrawer1" runat="server" />
</wx:GroupBox>
<wx:Grid ID="gPlanReviews" runat="server" KeyColumn="gcReviewApplKey">
	<wx:GridColumn ID="gcReviewApplKey" runat="server" Caption="Review" Bind="Review.ReviewKey" />
	<wx:GridColumn ID="gridColumn1" runat="server" Caption="Application" Bind="Review.PlanningApplication.ApplicationNumber" />
	<wx:GridColumn ID="gridColumn2" runat="server" Caption="Type" Bind="Review.ReviewType.Code" />
	<wx:GridColumn ID="gridColumn3" runat="server" Caption="Type no." Bind="Review.ReviewTypeNumber" />
	<wx:GridColumn ID="gridColumn4" runat="server" Caption="Assigned to" Bind="Review.AssignedTo.EmployeeID" />
	<wx:GridColumn ID="gridColumn5" runat="server" Caption="Issued" Bind="Review.IssuedDateTime" />
	<wx:GridColumn ID="gridColumn6" runat="server" Caption="Due" Bind="Review.DueDate" />
	<wx:GridColumn ID="gridColumn10" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" />
</wx:Grid>
