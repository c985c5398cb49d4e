<%@ Control Language="C#" %>
<radG:EditBox ID="ebAddress" runat="server" LabelText="Address:" Bind="Review.BuildingApplication.Address.FullAddress" ReadOnly="true">
    <radG:Button ID="btnAddress" runat="server" DisplayType="PopUp" EventName="OnAddressInfoViewer" ToolTip="View the address" />
</radG:EditBox>
<radG:EditBox ID="ebParcel" runat="server" LabelText="Parcel:" Bind="Review.BuildingApplication.Parcel.ParcelNumber" ReadOnly="true">
    <radG:Button ID="btnParcel" runat="server" DisplayType="PopUp" EventName="OnParcelInfoViewer" ToolTip="View the parcel" />
</radG:EditBox>
<radG:EditBox ID="ebPropertyID" runat="server" LabelText="Property:" Bind="Review.BuildingApplication.Property.PropertyID" ReadOnly="true">
    <radG:Button ID="btnProperty" runat="server" DisplayType="PopUp" EventName="OnPropertyInfoViewer" ToolTip="View the property" />
</radG:EditBox>
<radG:EditBox ID="ebAsset" runat="server" LabelText="Asset:" Bind="Review.BuildingApplication.Asset.Description" ReadOnly="true">
    <radG:Button ID="btnAsset" runat="server" DisplayType="PopUp" EventName="OnAssetInfoViewer" ToolTip="View the asset" />
</radG:EditBox>
<radG:EditBox ID="ebApplLocation" runat="server" LabelText="Location:" Bind="Review.BuildingApplication.Location" ReadOnly="true" />
