<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review's log; loaded by the review viewer and by the record-result page (both hold the review as "Review"). --%>
<wx:Grid ID="gridLog" runat="server" Bind="Review.Log" MultiSelect="false">
	<wx:GridColumn ID="gcLogDate" runat="server" Caption="Date" Bind="LogDateTime" />
	<wx:GridColumn ID="gcLogBy" runat="server" Caption="By" Bind="LoggedBy" />
	<wx:GridColumn ID="gcLogText" runat="server" Caption="Entry" Bind="Text" />
</wx:Grid>
