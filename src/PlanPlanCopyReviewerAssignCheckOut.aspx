<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanPlanCopyReviewerAssignCheckOut" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Reviewer Assign and Check Out Plan Copy</title></head>
<body>
	<wx:NavigationBar ID="nbPlanCopyEdit" runat="server" Title="Reviewer Assign and Check Out Plan Copy">
		<wx:Button ID="button1" runat="server" Text="Save" Method="OnSavePlanCopy" />
		<wx:Button ID="button2" runat="server" Text="Close" Method="OnClosePlanCopy" />
		<%-- A copy's log needs its key: it is opened from the copy's row (Open). --%>
		<wx:Button ID="button3" runat="server" Text="Log" Visible="false" />
	</wx:NavigationBar>
	<wx:GroupBox ID="Groupbox2" runat="server" Title="Checked-in copies of the application">
		<%-- The first cell of a row is the copy key (the applet reads it on save); Open shows the copy's log. --%>
		<wx:Grid ID="gPlanCopy" runat="server" Bind="PlanCopies" RowMethod="OnLogHistory" MultiSelect="false">
			<wx:GridColumn ID="gcPlanCopyId" runat="server" Caption="Copy key" Bind="PlanCopyKey" />
			<wx:GridColumn ID="gcCopyNo" runat="server" Caption="Copy #" Bind="CopyNumber" />
			<wx:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="CopyStatus" />
			<wx:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="CurrentLocation.Code" />
			<wx:GridColumn ID="gcReviewer" runat="server" Caption="Reviewer" Bind="Reviewer.EmployeeID" />
		</wx:Grid>
	</wx:GroupBox>
	<wx:GroupBox ID="Groupbox3" runat="server" Title="Check out to the review's reviewer">
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="PlanCopyLocation.Code" Required="true" />
		<wx:EditBox ID="ebStatusDate" runat="server" Caption="Status date" Bind="PlanCopy.CurrentLocationDateTime" />
		<div>Copy statuses:
			<wx:DropDownItem ID="ddiCheckedIn" runat="server" Value="CheckedIn" Text="Checked in" />
			<wx:DropDownItem ID="ddiReviewer" runat="server" Value="Reviewer" Text="With the reviewer" />
			<wx:DropDownItem ID="ddiApplicant" runat="server" Value="Applicant" Text="With the applicant" />
			<wx:DropDownItem ID="ddiOutsource" runat="server" Value="Outsource" Text="Outsourced" />
		</div>
	</wx:GroupBox>
	<wx:GroupBox ID="gbComments" runat="server" Title="Comments">
		<wx:HTMLComments ID="htmlComments" runat="server" Bind="PlanCopy.LogComments" />
	</wx:GroupBox>
</body>
</html>
