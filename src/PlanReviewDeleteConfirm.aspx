<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewDeleteConfirm" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Delete Plan Review</title></head>
<body>
	<wx:NavigationBar ID="NavigationBar1" runat="server" Title="Delete Plan Review" />
	<wx:GroupBox ID="GroupBox1" runat="server" Title="Confirm">
		Delete this plan review?
		<wx:TextButton ID="tbPlanDeleteConfirm" runat="server" Text="Delete" />
	</wx:GroupBox>
</body>
</html>
