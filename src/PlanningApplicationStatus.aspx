<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head><title>Planning Application Status</title></head>
<body>
	<wx:NavigationBar ID="nbStatus" runat="server" Title="Planning Application Status">
		<wx:Button ID="btViewReview" runat="server" Text="View Review" Method="OnViewClick" />
		<wx:Button ID="btClose" runat="server" Text="Close" Method="OnCloseClick" />
	</wx:NavigationBar>
	<p><wx:Label ID="lblMessage" runat="server" /></p>
	<p><wx:Label ID="lblDetail" runat="server" /></p>
</body>
</html>
