<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReviewDetailsPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The review detail type popup of PlanReviewDetailsPopupApplet: the types are the list "ReviewDetailTypes"
     (row key: the type key). Select hands the chosen type to the caller; Cancel closes with nothing. --%>
<html>
<head><title>Add Review Detail</title></head>
<body>
	<wx:NavigationBar ID="PageNavBar" runat="server" Title="Review detail types">
		<wx:Button ID="button1" runat="server" Text="Select" Method="OnSelectDetailType" />
		<wx:Button ID="button2" runat="server" Text="Cancel" Method="OnCancel" />
		<wx:Button ID="button3" runat="server" Text="Close" Method="OnCancel" Visible="false" />
	</wx:NavigationBar>
	<wx:Grid ID="ReviewDetailTypeGrid" runat="server" Bind="ReviewDetailTypes" MultiSelect="false">
		<wx:GridColumn ID="gridColumn1" runat="server" Caption="Type #" Bind="ReviewDetailTypeKey" />
		<wx:GridColumn ID="intName" runat="server" Caption="Detail type" Bind="Description" />
		<wx:GridColumn ID="gridColumn2" runat="server" Caption="Class" Bind="ClassName" HideAlways="true" />
		<wx:GridColumn ID="gridColumn3" runat="server" Caption="Access #" Bind="AccessItem.AccessId" HideAlways="true" />
		<wx:GridColumn ID="gridColumn4" runat="server" Caption="Access" Bind="AccessItem.Path" HideAlways="true" />
		<wx:GridColumn ID="gridColumn5" runat="server" HideAlways="true" />
		<wx:GridColumn ID="gridColumn6" runat="server" HideAlways="true" />
	</wx:Grid>
</body>
</html>
