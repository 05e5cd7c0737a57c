<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Search form of PlanApplicationsPopupApplet: the key of a row is its application number. --%>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Title="Search criteria">
	<wx:EditBox ID="ebApNo" runat="server" Caption="Application #" Bind="PlanningApplication.ApplicationNumber" />
	<wx:EditBox ID="ebApType" runat="server" Caption="Application type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
</wx:GroupBox>
<wx:Grid ID="gPlanApplications" runat="server" KeyColumn="gcApplicationNumber" MultiSelect="false">
	<wx:GridColumn ID="gcApplicationNumber" runat="server" Caption="Application #" Bind="PlanningApplication.ApplicationNumber" />
	<wx:GridColumn ID="gcApplicationType" runat="server" Caption="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
	<wx:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="PlanningApplication.PlanApplicationStatus.Code" />
	<wx:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="PlanningApplication.Location" />
</wx:Grid>
