<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewRecordResult" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Record Review Results</title></head>
<body>
	<wx:NavigationBar ID="nbPlanReviewRecordResult" runat="server" Title="Record Review Results">
		<wx:Button ID="btnAssignReview" runat="server" Text="Save" Method="OnRecordResultSave" />
		<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCancelClick" />
		<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
		<wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNextButtonClicked" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbReview" runat="server" Title="Review">
		Review # <wx:Label ID="lbReviewNo" runat="server" Bind="Review.ReviewKey" />
		Review Type <wx:Label ID="lbReviewType" runat="server" Bind="Review.ReviewType.Code" />
		# <wx:Label ID="lbReviewTypeNo" runat="server" Bind="Review.ReviewTypeNumber" />
		Application <wx:Label ID="lbApplicationNo" runat="server" Bind="Review.PlanningApplication.ApplicationNumber" />
		<wx:TextButton ID="tbApplication" runat="server" Text="View application" Method="OnApplicationViewer" />
	</wx:GroupBox>
	<wx:TabPane ID="tpResultInfo" runat="server">
		<wx:TabPage ID="tpgResults" runat="server" Caption="Results" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpResults" />
		<wx:TabPage ID="tpgProblems" runat="server" Caption="Problems" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpProblems" />
		<wx:TabPage ID="tpgConditions" runat="server" Caption="Conditions" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpConditions" />
		<wx:TabPage ID="tpgLog" runat="server" Caption="Log" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpLog" />
		<wx:TabPage ID="tpgReviewDetailsPage" runat="server" Caption="Review Details" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpReviewDetails" />
		<wx:TabPage ID="tpgApplDetailsPage" runat="server" Caption="Application Details" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpApplicationDetails" />
		<wx:TabPage ID="tpgComments" runat="server" Caption="Comments" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpComments" />
		<wx:TabPage ID="tpgPlanTracking" runat="server" Caption="Plan Tracking" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpPlanTracking" />
		<wx:TabPage ID="tpgAttachments" runat="server" Caption="Attachments" Moniker="Welririx.CDR.Planning.PlanReviewRecordResultApplet" Method="Rule_swpAttachments" />
	</wx:TabPane>
</body>
</html>
