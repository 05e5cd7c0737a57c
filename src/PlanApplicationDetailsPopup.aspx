<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- The application detail type popup of PlanApplicationDetailsPopupApplet: the types offered are the list
     "ApplicationDetailTypes" (row key: the type key). Select hands the chosen type to the caller. --%>
<html>
<head><title>Add Application Detail</title></head>
<body>
	<wx:NavigationBar ID="PageNavBar" runat="server" Title="Application detail types">
		<wx:Button ID="btSelect" runat="server" Text="Select" Method="OnSelectDetailType" />
		<wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCancel" />
	</wx:NavigationBar>
	<wx:Grid ID="ApplicationDetailTypeGrid" runat="server" Bind="ApplicationDetailTypes" MultiSelect="false">
		<wx:GridColumn ID="gcTypeKey" runat="server" Caption="Type #" Bind="ApplicationDetailTypeKey" />
		<wx:GridColumn ID="gcTypeDescription" runat="server" Caption="Detail type" Bind="Description" />
	</wx:Grid>
</body>
</html>
