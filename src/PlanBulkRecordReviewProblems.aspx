<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanBulkRecordReviewProblems" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Review Problem</title></head>
<body>
<form id="Form1" runat="server">
	<wx:NavigationBar ID="NavigationBar1" runat="server" Title="Review problem">
		<wx:Button ID="btSearch" runat="server" Text="Search" Method="OnCodeViolationSearch" />
		<wx:Button ID="btSave" runat="server" Text="Save" Method="OnSaveProblem" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseProblem" />
	</wx:NavigationBar>
	<wx:GroupArea ID="gbCodeViolationSearch" runat="server">
		<wx:EditBox ID="ebCodeViol" runat="server" Caption="Code" Bind="ReviewProblem.CodeViolation.Code" />
		<wx:EditBox ID="ebDescription" runat="server" Caption="Description" />
		<wx:EditBox ID="ebCVGroup" runat="server" Caption="Code group" Visible="false" />
		<wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective codes only" Visible="false" />
	</wx:GroupArea>
	<wx:GroupArea ID="gbCodeViolationSearchGrid" runat="server">
		<wx:Grid ID="gdSearch" runat="server" Caption="Code violations" KeyColumn="gcCodeViol" MultiSelect="false">
			<wx:GridColumn ID="gcCodeViol" runat="server" Caption="Code" Bind="CODEVIOL" />
			<wx:GridColumn ID="gcCVGrp" runat="server" Caption="Group" HideAlways="true" />
			<wx:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="CODEVIOLDESC" />
			<wx:GridColumn ID="gcCodeViolText" runat="server" Caption="Code text" Bind="CODETEXT" />
			<wx:GridColumn ID="gcEffDate" runat="server" Caption="Effective" HideAlways="true" />
			<wx:GridColumn ID="gcExpDate" runat="server" Caption="Expires" HideAlways="true" />
		</wx:Grid>
	</wx:GroupArea>
	<wx:GroupArea ID="gbViolatedCode" runat="server">
		<wx:EditBox ID="ebViolatedDateTime" runat="server" Caption="Recorded" Bind="ReviewProblem.RecordedDate" />
		<wx:EditBox ID="ebViolatedLocation" runat="server" Caption="Plan version" Bind="ReviewProblem.RecordedVersion" />
		<wx:EditBox ID="ebViolatedStatus" runat="server" Caption="Resolution" Bind="ReviewProblem.Resolution.Code" />
		<wx:EditBox ID="ebViolatedStatusDateTime" runat="server" Caption="Resolved" Bind="ReviewProblem.ResolutionDate" />
	</wx:GroupArea>
	<wx:GroupBox ID="gbHtmlComments" runat="server" Title="Comments">
		<wx:HTMLComments ID="htmlCodeViolationComments" runat="server" Bind="ReviewProblem.Comments" />
	</wx:GroupBox>
</form>
</body>
</html>
