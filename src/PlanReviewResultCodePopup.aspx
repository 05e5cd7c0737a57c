<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewResultCodePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Result Code Popup</title></head>
<body>
	<wx:NavigationBar ID="NBPlanReviewResultCodePopup" runat="server" Title="Review result codes">
		<wx:Button ID="btSearch" runat="server" Text="Search" Method="OnReviewResultSearch" />
		<wx:Button ID="btClear" runat="server" Text="Clear" Method="OnClearSearchCriteria" />
		<wx:Button ID="btSelect" runat="server" Text="Select" Method="OnReviewResultSelect" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnReviewResultClose" />
	</wx:NavigationBar>
	<wx:EditBox ID="ebResultCode" runat="server" Caption="Code" Bind="ReviewResult.Code" />
	<wx:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="ReviewResult.Description" />
	<wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective codes only" Checked="true" />
	<wx:Grid ID="gReviewResult" runat="server" Bind="ReviewResults" KeyColumn="gcResultCode" MultiSelect="false" CanDelete="true">
		<wx:GridColumn ID="gcResultCode" runat="server" Caption="Code" Bind="Code" />
		<wx:GridColumn ID="gcResultDesc" runat="server" Caption="Description" Bind="Description" />
		<wx:GridColumn ID="gcResultAction" runat="server" Caption="Action" Bind="ResultAction" />
		<wx:GridColumn ID="gcEffectiveDate" runat="server" Caption="Effective" Bind="EffectiveDate" />
		<wx:GridColumn ID="gcExpireDate" runat="server" Caption="Expires" Bind="ExpireDate" />
	</wx:Grid>
</body>
</html>
