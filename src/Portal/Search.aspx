<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Stand-in of the suite's portal: the page of a search applet; its search user control is loaded into uccSearch. --%>
<html>
<head><title>Search</title></head>
<body>
	<wx:NavigationBar ID="nbSearch" runat="server">
		<wx:Button ID="btSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="btSelect" runat="server" Text="Select" Method="OnSelect" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wx:UserControlContainer ID="uccSearch" runat="server" />
</body>
</html>
