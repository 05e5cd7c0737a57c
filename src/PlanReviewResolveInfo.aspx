<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewResolveInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Resolution Information</title></head>
<body>
	<wx:NavigationBar ID="NBPlanResolveInfo" runat="server" Title="Resolve the open problems" />
	<wx:TextTemplate ID="ttResolveInfo" runat="server" Text="Enter the resolution to give the open problems." />
	<wx:EditBox ID="EBResolution" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" />
	<wx:EditBox ID="EBResolveDateTime" runat="server" Caption="Resolved on" Bind="ReviewProblem.ResolutionDate" />
	<wx:NavigationBar ID="NBPlanReviewResolveInfo" runat="server">
		<wx:Button ID="btnOK" runat="server" Text="OK" Method="OnResolveOkay" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
</body>
</html>
