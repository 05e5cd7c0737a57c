<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gReviewProblems" runat="server" Bind="Review.ReviewProblems" MultiSelect="false">
	<wx:GridColumn ID="gcCodeViolation" runat="server" Caption="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcCodeViolationDesc" runat="server" Caption="Problem" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcRecordedDate" runat="server" Caption="Recorded" Bind="RecordedDate" />
	<wx:GridColumn ID="gcRecordedBy" runat="server" Caption="By" Bind="RecordedBy.EmployeeID" />
	<wx:GridColumn ID="gcResolution" runat="server" Caption="Resolution" Bind="Resolution.Code" />
	<wx:GridColumn ID="gcResolutionDate" runat="server" Caption="Resolved" Bind="ResolutionDate" />
	<wx:GridColumn ID="gcProblemComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
