<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewRecordResultProblemGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gReviewProblems" runat="server" Caption="Open problems of the selected reviews" Bind="ReviewProblems"
	KeyColumn="ReviewProblemKey" CanAdd="true" AddMethod="OnProblemAdd">
	<wx:GridColumn ID="ReviewProblemKey" runat="server" Caption="Problem" Bind="ReviewProblemKey" />
	<wx:GridColumn ID="gcReviewKey" runat="server" Caption="Review" Bind="ReviewKey" />
	<wx:GridColumn ID="gcCode" runat="server" Caption="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcRecordedDate" runat="server" Caption="Recorded" Bind="RecordedDate" />
	<wx:GridColumn ID="gcComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
<wx:Button ID="btResolveProblems" runat="server" Text="Resolve Problems" Method="OnClickResolveProblems" />
