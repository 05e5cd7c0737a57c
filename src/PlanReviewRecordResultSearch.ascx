<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewRecordResultSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The search form of PlanReviewRecordResultSearchApplet: reviews awaiting a result, loaded into Portal/Search.aspx. --%>
<wx:NavigationBar ID="NavigationBar1" runat="server" Title="Record Results">
	<wx:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
	<wx:Button ID="button2" runat="server" Text="Record Results" Method="OnRecordResult" />
</wx:NavigationBar>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Title="Search Criteria">
	<wx:EditBox ID="ebReviewer" runat="server" Caption="Reviewer" Bind="Review.AssignedTo.EmployeeID" />
	<wx:EditBox ID="ebApplNo" runat="server" Caption="A/P Number" Bind="Review.PlanningApplication.ApplicationNumber" Popup="PlanApplicationsPopup" />
	<wx:EditBox ID="ebGroupName" runat="server" Caption="Group Name" Bind="Review.PlanningApplication.ApplicationType.ApplicationType" Popup="OnGroupNamePopup" />
</wx:GroupBox>
<wx:Grid ID="gPlanReviews" runat="server" Caption="Reviews Awaiting a Result" MultiSelect="true" KeyColumn="gcReviewKey">
	<wx:GridColumn ID="gcReviewKey" runat="server" Caption="Review #" Bind="Review.ReviewKey" />
	<wx:GridColumn ID="gcApplNo" runat="server" Caption="A/P Number" Bind="Review.PlanningApplication.ApplicationNumber" />
	<wx:GridColumn ID="gcReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" />
	<wx:GridColumn ID="gcReviewTypeNo" runat="server" Caption="#" Bind="Review.ReviewTypeNumber" />
	<wx:GridColumn ID="gcReviewDueDate" runat="server" Caption="Due Date" Bind="Review.DueDate" />
	<wx:GridColumn ID="gcReviewer" runat="server" Caption="Reviewer" Bind="Review.AssignedTo.EmployeeID" />
</wx:Grid>
