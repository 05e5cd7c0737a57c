<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.InfoViewerPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review detail viewer of PlanReviewViewerDetailApplet (component "ReviewDetail"). The applet fills tbDetail
     (PlanReviewViewerDetailsTab.ascx, holding UserControlUcc) and tbComment (PlanReviewViewerDetailCommentsTab.ascx,
     holding hcComments); OnSelectComments fills the comments tab when it is empty and shows the comments only with
     the View right. btnSave and btnSaveClose are disabled without the Update right. --%>
<html>
<head><title>Review Detail</title></head>
<body>
	<wx:NavigationBar ID="nbDetail" runat="server" Title="Review Detail">
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSave" />
		<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickSaveAndClose" />
		<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
		<wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNextButtonClicked" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbDetail" runat="server" Title="Detail">
		<wx:EditBox ID="ebDetailKey" runat="server" Caption="Detail #" Bind="ReviewDetail.ReviewDetailKey" ReadOnly="true" />
		<wx:EditBox ID="ebReviewNo" runat="server" Caption="Review #" Bind="ReviewDetail.Review.ReviewKey" ReadOnly="true" />
		<wx:EditBox ID="ebDetailType" runat="server" Caption="Detail type" Bind="ReviewDetail.ReviewDetailType.Description" ReadOnly="true" />
	</wx:GroupBox>
	<wx:TabPane ID="tpViewerDetail" runat="server">
		<wx:TabPage ID="tbDetail" runat="server" Caption="Details" Moniker="Welririx.CDR.Planning.PlanReviewViewerDetailApplet" Method="Rule_swpDetails" />
		<wx:TabPage ID="tbComment" runat="server" Caption="Comments" Moniker="Welririx.CDR.Planning.PlanReviewViewerDetailApplet" Method="OnSelectComments" />
	</wx:TabPane>
</body>
</html>
