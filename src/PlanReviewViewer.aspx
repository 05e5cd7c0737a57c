<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review viewer of PlanReviewViewerApplet (component "Review"). Read-only until Edit; Save calls UpdateRule.
     The applet loads the Site, Problems and Log tabs at once (LoadContent by Method) and fills the others when they
     are chosen; it shows and hides the tab pages by the user's rights (tabPageHidden when none is left). --%>
<html>
<head><title>Plan Review</title></head>
<body>
	<wx:NavigationBar ID="nbPlanReviewViewer" runat="server" Title="Plan Review">
		<wx:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEditButtonClicked" />
		<wx:Button ID="btSave" runat="server" Text="Save" Method="UpdateRule" />
		<wx:Button ID="btAction" runat="server" Text="Actions">
			<wx:MenuCommand ID="mcPlanRecordResults" runat="server" Caption="Record Results" Method="OnPlanRecordResults" />
		</wx:Button>
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:GroupBox ID="GroupBox1" runat="server" Title="Review">
		<wx:EditBox ID="ebReviewNo" runat="server" Caption="Review #" Bind="Review.ReviewKey" ReadOnly="true" />
		<wx:EditBox ID="ebReviewType" runat="server" Caption="Review Type" Bind="Review.ReviewType.Code" ReadOnly="true" />
		<wx:EditBox ID="ebReviewTypeNo" runat="server" Caption="#" Bind="Review.ReviewTypeNumber" ReadOnly="true" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
		<wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNextButtonClicked" />
	</wx:NavigationBar>
	<asp:Label ID="Label1" runat="server" Text="Applicants" />
	<asp:TextBox ID="TextBox1" runat="server" Visible="false" />
	<wx:Grid ID="gApplicants" runat="server" MultiSelect="false">
		<wx:GridColumn ID="gcPrimaryApplicant" runat="server" Caption="Primary" />
		<wx:GridColumn ID="gcApplicantCoName" runat="server" Caption="Name" />
		<wx:GridColumn ID="gcApplicantCapacity" runat="server" Caption="Capacity" />
		<wx:GridColumn ID="gcApplicantCapacityType" runat="server" Caption="Capacity Type" />
		<wx:GridColumn ID="gcApplicantEffective" runat="server" Caption="Effective" />
		<wx:GridColumn ID="gcApplicantExpire" runat="server" Caption="Expires" />
		<wx:GridColumn ID="gcApplicantComments" runat="server" Caption="Comments" />
	</wx:Grid>
	<wx:Label ID="PlanCopyMsg" runat="server" />
	<wx:TabPane ID="tpApplInfo" runat="server">
		<wx:TabPage ID="tabPage1" runat="server" Caption="Review" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpReview" />
		<wx:TabPage ID="tabPage2" runat="server" Caption="Application" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpInfo" />
		<wx:TabPage ID="tabPage3" runat="server" Caption="Site" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpSite" />
		<wx:TabPage ID="tabPage4" runat="server" Caption="Results" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpResults" />
		<wx:TabPage ID="tabPage5" runat="server" Caption="Problems" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpProblems" />
		<wx:TabPage ID="tabPage6" runat="server" Caption="Attachments" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpAttachments" />
		<wx:TabPage ID="tabPage7" runat="server" Caption="Log" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpLog" />
		<wx:TabPage ID="tpgPlanTracking" runat="server" Caption="Plan Copies" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpPlanTracking" />
		<wx:TabPage ID="tpgReviewDetailsPage" runat="server" Caption="Review Details" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpReviewDetails" />
		<wx:TabPage ID="tpgApplDetailsPage" runat="server" Caption="Application Details" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpApplicationDetails" />
		<wx:TabPage ID="tabHistory" runat="server" Caption="History" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swHistory" />
		<wx:TabPage ID="tabPageHidden" runat="server" Caption="No Access" Moniker="Welririx.CDR.Planning.PlanReviewViewerApplet" Method="Rule_swpPermission" Visible="false" />
	</wx:TabPane>
</body>
</html>
