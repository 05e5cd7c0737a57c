<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="gRevCodeViols" runat="server" Caption="Problems added for the selected reviews" Bind="Review.ReviewProblems"
	KeyColumn="ReviewProblemKey" CanAdd="true" AddMethod="OnProblemAdd" RowMethod="OnProblemChange">
	<wx:GridColumn ID="ReviewProblemKey" runat="server" Caption="Problem" Bind="ReviewProblemKey" />
	<wx:GridColumn ID="gcCode" runat="server" Caption="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcRecordedDate" runat="server" Caption="Recorded" Bind="RecordedDate" />
	<wx:GridColumn ID="gcRecordedBy" runat="server" Caption="Recorded by" Bind="RecordedBy.EmployeeID" />
	<wx:GridColumn ID="gcResolution" runat="server" Caption="Resolution" Bind="Resolution.Code" />
	<wx:GridColumn ID="gcComments" runat="server" Caption="Comments" Bind="Comments" />
</wx:Grid>
