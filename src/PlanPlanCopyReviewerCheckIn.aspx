<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanPlanCopyReviewerCheckIn" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Reviewer Check In Plan Copy</title></head>
<body>
	<wx:NavigationBar ID="nbPlanCopyEdit" runat="server" Title="Reviewer Check In Plan Copy">
		<wx:Button ID="button1" runat="server" Text="Save" Method="OnSavePlanCopy" />
		<wx:Button ID="button2" runat="server" Text="Close" Method="OnClosePlanCopy" />
		<%-- The check-in applet has no third handler. --%>
		<wx:Button ID="button3" runat="server" Text="Log" Visible="false" />
	</wx:NavigationBar>
	<wx:GroupBox ID="PageGroupBox" runat="server" Title="Plan copy">
		<wx:GridColumn ID="gcPlanCopyId" runat="server" Caption="Copy" Bind="PlanCopy.PlanCopyKey" />
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="PlanCopy.CurrentLocation.Code" Required="true" />
		<wx:EditBox ID="ebStatusDate" runat="server" Caption="Status date" Bind="PlanCopy.CurrentLocationDateTime" />
		<wx:GroupBox ID="GroupBox1" runat="server" Title="Copy status">
			<wx:DropDownItem ID="ddiCheckedIn" runat="server" Value="CheckedIn" Text="Checked in" />
			<wx:DropDownItem ID="ddiReviewer" runat="server" Value="Reviewer" Text="With the reviewer" />
			<wx:DropDownItem ID="ddiApplicant" runat="server" Value="Applicant" Text="With the applicant" />
			<wx:DropDownItem ID="ddiOutsource" runat="server" Value="Outsource" Text="Outsourced" />
		</wx:GroupBox>
	</wx:GroupBox>
	<wx:GroupBox ID="gbComments" runat="server" Title="Comments">
		<wx:HTMLComments ID="htmlComments" runat="server" Bind="PlanCopy.LogComments" />
	</wx:GroupBox>
</body>
</html>
