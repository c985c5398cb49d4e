using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Property
{
    /// <summary>A land parcel.</summary>
    [Table("PARCEL", "PARCELKEY")]
    public class Parcel : BusinessComponent
    {
        [Column("PARCELKEY")] public int ParcelKey { get; set; }
        [Column("PARCELNO")] public string ParcelNumber { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    /// <summary>A property: the site an application is for.</summary>
    [Table("PROPERTY", "PROPERTYKEY")]
    public class PropertyRecord : BusinessComponent
    {
        [Column("PROPERTYKEY")] public int PropertyKey { get; set; }
        [Column("PROPERTYID")] public string PropertyID { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }


    /// <summary>Shows the record of T with the key it is opened with, read-only, on T's viewer page.</summary>
    public abstract class RecordViewer<T> : ChildVisualApplet where T : BusinessComponent, new()
    {
        public override Result InitView(object key)
        {
            T record = new T();
            record.PrimaryKey = key;
            Result r = record.LoadByKey();
            if (r.HasFailed) return r;
            CompList.Add(record, "Record");
            return OpenWindow(PagePath + "/" + typeof(T).Name + "Viewer.aspx", 600, 336);
        }

        public Result OnClose() { return CloseView(); }
    }

    public class ParcelViewer : RecordViewer<Parcel> { }

    public class PropertyViewer : RecordViewer<PropertyRecord> { }

    public class AddressViewerApplet : RecordViewer<Address>
    {
        /// <summary>The flag the review viewer passes changes nothing here.</summary>
        public Result InitView(int key, bool flag) { return InitView((object)key); }
    }
}

namespace Welririx.AssetManagement
{
    /// <summary>An asset (a point, or a road with a linear range) an application may be for.</summary>
    [Table("ASSET", "ASSETKEY")]
    public class Asset : BusinessComponent
    {
        [Column("ASSETKEY")] public int AssetKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }
}
