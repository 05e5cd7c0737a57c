<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<%-- Site of the review's application. The applet hides ebAsset without the asset licence and applies the milestone
     constraints to the boxes; the buttons and the asset box's popup (hidden with the box) open the other modules'
     viewers. --%>
<wx:GroupBox ID="gbSite" runat="server" Title="Site">
	<wx:EditBox ID="ebAddress" runat="server" Caption="Address" Bind="Review.PlanningApplication.Address.CompactAddress" ReadOnly="true" />
	<wx:TextButton ID="tbAddress" runat="server" Text="View address" Method="OnAddressInfoViewer" />
	<wx:EditBox ID="ebParcel" runat="server" Caption="Parcel" Bind="Review.PlanningApplication.Parcel.ParcelNumber" ReadOnly="true" />
	<wx:TextButton ID="tbParcel" runat="server" Text="View parcel" Method="OnParcelInfoViewer" />
	<wx:EditBox ID="ebPropertyID" runat="server" Caption="Property" Bind="Review.PlanningApplication.Property.Name" ReadOnly="true" />
	<wx:TextButton ID="tbProperty" runat="server" Text="View property" Method="OnPropertyInfoViewer" />
	<wx:EditBox ID="ebAsset" runat="server" Caption="Asset" Bind="Review.PlanningApplication.Asset.AssetId" ReadOnly="true" Popup="OnAssetInfoViewer" />
	<wx:EditBox ID="ebApplLocation" runat="server" Caption="Location" Bind="Review.PlanningApplication.Location" ReadOnly="true" />
</wx:GroupBox>
