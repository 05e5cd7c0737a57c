<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review's application. The applet applies the milestone constraints to these boxes; the link opens the
     application viewer. The application has no descriptions of its work type, priority and occupancy codes. --%>
<wx:GroupBox ID="gbApplication" runat="server" Title="Application">
	<wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Review.PlanningApplication.ApplicationNumber" ReadOnly="true" />
	<wx:TextButton ID="tbApplication" runat="server" Text="View application" Method="OnApplicationViewer" />
	<wx:EditBox ID="ebApplicationType" runat="server" Caption="Type" Bind="Review.PlanningApplication.ApplicationType.ApplicationType" ReadOnly="true" />
	<wx:EditBox ID="ebApplicationStatus" runat="server" Caption="Status" Bind="Review.PlanningApplication.PlanApplicationStatus.Code" ReadOnly="true" />
	<wx:EditBox ID="ebCalculatedValuation" runat="server" Caption="Calculated valuation" Bind="Review.PlanningApplication.CalculatedValuation" ReadOnly="true" />
	<wx:EditBox ID="ebDeclaredValuation" runat="server" Caption="Declared valuation" Bind="Review.PlanningApplication.DeclaredValuation" ReadOnly="true" />
	<wx:EditBox ID="ebPlanningArea" runat="server" Caption="Area" Bind="Review.PlanningApplication.PlanningArea" ReadOnly="true" />
	<wx:EditBox ID="ebWorkType" runat="server" Caption="Work type" Bind="Review.PlanningApplication.WorkType" ReadOnly="true" />
	<wx:EditBox ID="ebWorkTypeDesc" runat="server" ReadOnly="true" />
	<wx:EditBox ID="ebNoOfPlans" runat="server" Caption="Plan sets" Bind="Review.PlanningApplication.NumberOfPlans" ReadOnly="true" />
	<wx:EditBox ID="ebNoOfPages" runat="server" Caption="Pages" Bind="Review.PlanningApplication.NumberOfPages" ReadOnly="true" />
	<wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Review.PlanningApplication.Priority" ReadOnly="true" />
	<wx:EditBox ID="ebPriorityDesc" runat="server" ReadOnly="true" />
	<wx:EditBox ID="ebOccupancyType" runat="server" Caption="Occupancy type" Bind="Review.PlanningApplication.OccupancyType" ReadOnly="true" />
	<wx:EditBox ID="ebOccupancyTypeDesc" runat="server" ReadOnly="true" />
	<wx:HTMLComments ID="ebComments" runat="server" Caption="Comments" Bind="Review.PlanningApplication.Comments" ReadOnly="true" />
</wx:GroupBox>
