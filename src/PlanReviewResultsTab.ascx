<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The recorded result (recorded on the record-result page: Actions, Record Results). --%>
<wx:GroupBox ID="gbResults" runat="server" Title="Result">
	<wx:EditBox ID="ebResult" runat="server" Caption="Result" Bind="Review.ReviewResult.Code" ReadOnly="true" />
	<wx:EditBox ID="ebResultDesc" runat="server" Bind="Review.ReviewResult.Description" ReadOnly="true" />
	<wx:EditBox ID="ebResultBy" runat="server" Caption="Result by" Bind="Review.ResultBy.EmployeeID" ReadOnly="true" />
	<wx:EditBox ID="ebResultDate" runat="server" Caption="Result date" Bind="Review.ResultDateTime" ReadOnly="true" />
	<wx:EditBox ID="ebResultStarted" runat="server" Caption="Started" Bind="Review.StartDateTime" ReadOnly="true" />
	<wx:EditBox ID="ebResultCompleted" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" ReadOnly="true" />
	<wx:EditBox ID="ebActualTime" runat="server" Caption="Actual time (hours)" Bind="Review.ActualTime" ReadOnly="true" />
</wx:GroupBox>
