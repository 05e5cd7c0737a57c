<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in of the suite's portal: the page of the other modules' pickers (employees, application groups). --%>
<html>
<head><title>Choose</title></head>
<body>
	<wx:NavigationBar ID="nbPicker" runat="server">
		<wx:Button ID="btSelect" runat="server" Text="Select" Method="OnSelect" />
		<wx:Button ID="btCancel" runat="server" Text="Cancel" Method="OnCancel" />
	</wx:NavigationBar>
	<wx:EditBox ID="ebFilter" runat="server" Caption="Find" />
	<wx:Button ID="btFilter" runat="server" Text="Find" Method="OnFilter" />
	<wx:Grid ID="gPick" runat="server" />
</body>
</html>
