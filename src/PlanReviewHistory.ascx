<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Every review of the application (row key: the review key). Record Results opens the result page of one chosen
     review, or the group page for several; the applet shows the link only with the Record Results right. --%>
<wx:Grid ID="historyGrid" runat="server" Bind="Review.PlanningApplication.Reviews">
	<wx:GridColumn ID="ReviewKey" runat="server" Caption="Review #" Bind="ReviewKey" />
	<wx:GridColumn ID="gcHistoryType" runat="server" Caption="Review Type" Bind="ReviewType.Code" />
	<wx:GridColumn ID="gcHistoryTypeNo" runat="server" Caption="#" Bind="ReviewTypeNumber" />
	<wx:GridColumn ID="gcHistoryAssignedTo" runat="server" Caption="Assigned to" Bind="AssignedTo.EmployeeID" />
	<wx:GridColumn ID="gcHistoryDue" runat="server" Caption="Due" Bind="DueDate" />
	<wx:GridColumn ID="gcHistoryResult" runat="server" Caption="Result" Bind="ReviewResult.Code" />
	<wx:GridColumn ID="gcHistoryResultDate" runat="server" Caption="Result date" Bind="ResultDateTime" />
</wx:Grid>
<wx:TextButton ID="recordResultsLink" runat="server" Text="Record Results" Method="OnRecordResult" />
