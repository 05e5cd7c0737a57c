<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The problems recorded on the review (resolution code blank while open). --%>
<wx:Grid ID="gridProblems" runat="server" Bind="Review.ReviewProblems" MultiSelect="false">
	<wx:GridColumn ID="gcCodeViolation" runat="server" Caption="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcCodeDescription" runat="server" Caption="Description" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcRecorded" runat="server" Caption="Recorded" Bind="RecordedDate" />
	<wx:GridColumn ID="gcRecordedBy" runat="server" Caption="By" Bind="RecordedBy.EmployeeID" />
	<wx:GridColumn ID="gcResolution" runat="server" Caption="Resolution" Bind="Resolution.Code" />
	<wx:GridColumn ID="gcResolved" runat="server" Caption="Resolved" Bind="ResolutionDate" />
	<wx:GridColumn ID="gcComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
