<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupBox ID="gbResult" runat="server" Title="Result">
	<wx:EditBox ID="ebReviewResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" />
	<wx:EditBox ID="ebResultBy" runat="server" Caption="Result by" Bind="Review.ResultBy.EmployeeID" />
	<wx:EditBox ID="ebResultDate" runat="server" Caption="Result date" Bind="Review.ResultDateTime" />
	<wx:EditBox ID="ebStartDate" runat="server" Caption="Started" Bind="Review.StartDateTime" />
	<wx:EditBox ID="ebCompletedDate" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" />
	<wx:EditBox ID="ebActualTime" runat="server" Caption="Actual time (hours)" Bind="Review.ActualTime" />
</wx:GroupBox>
<wx:GroupBox ID="gbAssignment" runat="server" Title="Assignment">
	<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Review.AssignedTo.EmployeeID" ReadOnly="true" />
	<wx:EditBox ID="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" ReadOnly="true" />
	<wx:EditBox ID="ebDueDate" runat="server" Caption="Due" Bind="Review.DueDate" ReadOnly="true" />
</wx:GroupBox>
