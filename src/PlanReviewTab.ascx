<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review itself; these are the fields UpdateRule saves. --%>
<wx:GroupBox ID="gbReview" runat="server" Title="Review">
	<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Review.AssignedTo.EmployeeID" />
	<wx:CheckBox ID="ckAssigned" runat="server" Caption="Assigned" Bind="Review.IsAssigned" />
	<wx:EditBox ID="ebDepartment" runat="server" Caption="Department" Bind="Review.Department" />
	<wx:EditBox ID="ebIssued" runat="server" Caption="Issued" Bind="Review.IssuedDateTime" />
	<wx:EditBox ID="ebDueDate" runat="server" Caption="Due" Bind="Review.DueDate" />
	<wx:EditBox ID="ebStarted" runat="server" Caption="Started" Bind="Review.StartDateTime" />
	<wx:EditBox ID="ebCompleted" runat="server" Caption="Completed" Bind="Review.CompletedDateTime" />
	<wx:EditBox ID="ebReviewComments" runat="server" Caption="Comments" Bind="Review.Comments" Rows="3" />
	<wx:EditBox ID="ebLastModified" runat="server" Caption="Last changed" Bind="Review.LastModifiedDateTime" ReadOnly="true" />
</wx:GroupBox>
