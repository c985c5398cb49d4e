/*
 * Describes a property-module street address and how it takes part in searches. GetSearchParams
 * adds its columns to a query, and AddTablesToSchema hands the path to the schema loader.
 * AddressColumnsApplet builds one display string from a grid row's address columns.
 */
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
    public interface IAddress
    {
        Result GetSearchParams(string group, string path, DBOperativeCollection selectColumns, DBOperativeCollection where, DBOperativeCollection orderBy, bool b1, bool b2);
        Result AddTablesToSchema(SchemaLoader loader, string group, string path, ref CDBSchema schema);
    }

    /// <summary>A street address of the property module.</summary>
    [Table("ADDRESS", "ADDRKEY")]
    public class Address : BusinessComponent, IAddress
    {
        [Column("ADDRKEY")] public int AddressKey { get; set; }
        [Column("HOUSENUMBER")] public string HouseNumber { get; set; }
        [Column("STREETNAME")] public string StreetName { get; set; }
        [Column("CITY")] public string City { get; set; }
        /// <summary>
        /// Trim drops the gap when a part is missing, so a blank house number with "Elm St" gives
        /// "Elm St".
        /// </summary>
        public string FullAddress { get { return (HouseNumber + " " + StreetName).Trim(); } }

        /// <summary>Adds the address reached by path (its key and parts) to the select columns.</summary>
        public Result GetSearchParams(string group, string path, DBOperativeCollection selectColumns, DBOperativeCollection where, DBOperativeCollection orderBy, bool b1, bool b2)
        {
            // For path "Site.Address" this adds "Site.Address", "Site.Address.HouseNumber",
            // "Site.Address.StreetName" and "Site.Address.City"; only the select columns are
            // touched.
            foreach (string part in new[] { "", ".HouseNumber", ".StreetName", ".City" })
                selectColumns.Add(new IDOperativeByCommonID(group, path + part));
            return Result.Success;
        }

        public Result AddTablesToSchema(SchemaLoader loader, string group, string path, ref CDBSchema schema)
        {
            return loader.AddToSchemaByCommonID(group, path, ref schema);
        }
    }

    /// <summary>Shows the address columns of a row in one cell ("12 Elm St, Springfield").</summary>
    public class AddressColumnsApplet : IGridColumnSource
    {
        public object CellValue(GridColumn column, DataRow row)
        {
            // Rows without a STREETNAME column give null; an empty city turns "12 Elm St, " into
            // "12 Elm St", because trailing spaces and commas are trimmed.
            return row.Table.Columns.Contains("STREETNAME") ? (row["HOUSENUMBER"] + " " + row["STREETNAME"] + ", " + row["CITY"]).Trim(' ', ',') : null;
        }
    }
}
