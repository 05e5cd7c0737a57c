<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupBox ID="gbConditions" runat="server" Title="Conditions">
	No conditions are recorded for plan reviews.
</wx:GroupBox>
