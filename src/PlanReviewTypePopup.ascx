<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Search form of PlanReviewTypePopupApplet. The code box is the first criterion (the applet retargets it to
     ReviewType.Code). The caller writes the cell bound to ReviewType.Code into the box that opened the picker and
     the one bound to ReviewType.Description into its description box. --%>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Title="Search criteria">
	<wx:EditBox ID="ebReviewType" runat="server" Caption="Review type" Bind="ReviewType.Code" />
	<wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="ReviewType.Description" />
	<wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective types only" Checked="true" />
</wx:GroupBox>
<wx:Grid ID="gReviewTypes" runat="server" KeyColumn="gcReviewTypeKey" MultiSelect="false">
	<wx:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="ReviewType.Description" />
	<wx:GridColumn ID="gcReviewType" runat="server" Caption="Review type" Bind="ReviewType.Code" />
	<wx:GridColumn ID="gcReviewTypeKey" runat="server" Caption="Key" Bind="ReviewType.ReviewTypeKey" HideAlways="true" />
	<wx:GridColumn ID="gcApplicationType" runat="server" Caption="Application type" Bind="ReviewType.ApplicationType.ApplicationType" HideAlways="true" />
</wx:Grid>
