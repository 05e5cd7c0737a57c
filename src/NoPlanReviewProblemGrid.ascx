<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.NoPlanReviewProblemGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Label ID="Label1" runat="server" Text="The selected reviews have no open problems." />
