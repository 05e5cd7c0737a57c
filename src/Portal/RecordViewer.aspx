<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%@ Register TagPrefix="wxp" Namespace="Welririx.UI.Web" Assembly="Welririx" %>
<%-- Stand-in of the suite's portal: the page of the other modules' viewers (parcel, property, address, asset, roadway). --%>
<html>
<head><title>Record</title></head>
<body>
	<wx:NavigationBar ID="nbRecord" runat="server">
		<wx:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
	</wx:NavigationBar>
	<wxp:RecordView ID="rvRecord" runat="server" />
</body>
</html>
