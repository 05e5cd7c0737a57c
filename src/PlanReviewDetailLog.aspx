<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewDetailLog" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The log of one review detail (PlanReviewDetailLogApplet: components "Detail" and "DetailLog"). --%>
<html>
<head><title>Review Detail Log</title></head>
<body>
	<wx:NavigationBar ID="nbDetail" runat="server" Title="Review Detail Log">
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:EditBox ID="ebDescription" runat="server" Caption="Detail type" Bind="Detail.ReviewDetailType.Description" ReadOnly="true" />
	<wx:GroupBox ID="GroupBox1" runat="server" Title="Log">
		<wx:Grid ID="gDetailsLog" runat="server" Bind="DetailLog" MultiSelect="false">
			<wx:GridColumn ID="gridColumn1" runat="server" Caption="Date" Bind="LogDateTime" />
			<wx:GridColumn ID="gridColumn2" runat="server" Caption="By" Bind="LoggedBy" />
			<wx:GridColumn ID="gridColumn3" runat="server" Caption="Comments" Bind="Comments" />
		</wx:Grid>
	</wx:GroupBox>
</body>
</html>
