// Stand-in of the property module (Welririx.Property): address, parcel and property components (stand-in tables ADDRESS, PARCEL, PROPERTY)
// and the address column applet of grids.
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		Result GetSearchParams(string prefix, string commonId, DBOperativeCollection outputColumns, DBOperativeCollection wheres, DBOperativeCollection joins, bool includeAll, bool searchMode);
		Result AddTablesToSchema(SchemaLoader schemaLoader, string prefix, string commonId, ref CDBSchema schema);
	}

	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
	}

	public interface IProperty : IComponent
	{
		int PropertyKey { get; set; }
	}

	/// <summary>An address.</summary>
	[Table("ADDRESS")]
	public class Address : Component, IAddress
	{
		[Column("ADDRKEY", PrimaryKey = true)] public int AddressKey { get; set; }
		[Column("STNO")] public string StreetNumber { get; set; }
		[Column("STNAME")] public string StreetName { get; set; }
		[Column("CITY")] public string City { get; set; }

		/// <summary>The address on one line.</summary>
		public string CompactAddress
		{
			get { return (StreetNumber + " " + StreetName).Trim() + (City.Trim().Length > 0 ? ", " + City.Trim() : ""); }
		}

		/// <summary>Adds the address output columns (ADDRKEY, STNO, STNAME, CITY) under the common ID of an address.</summary>
		public Result GetSearchParams(string prefix, string commonId, DBOperativeCollection outputColumns, DBOperativeCollection wheres, DBOperativeCollection joins, bool includeAll, bool searchMode)
		{
			Result result = Result.Success;
			foreach (string name in new[] { "AddressKey", "StreetNumber", "StreetName", "City" })
				outputColumns.Add(new IDOperativeByCommonID(prefix, commonId + "." + name));
			return result;
		}

		/// <summary>Adds the address table for the common ID of an address to the schema.</summary>
		public Result AddTablesToSchema(SchemaLoader schemaLoader, string prefix, string commonId, ref CDBSchema schema)
		{
			return schemaLoader.AddToSchemaByCommonID(prefix, commonId, ref schema);
		}
	}

	/// <summary>Fills a grid's address column (SourceMode "Compact", the only one used) from the row's address output columns.</summary>
	public class AddressColumnsApplet : IGridColumnSource
	{
		public object GetColumnValue(DataRow row)
		{
			Address address = new Address { StreetNumber = Convert.ToString(row["STNO"]), StreetName = Convert.ToString(row["STNAME"]), City = Convert.ToString(row["CITY"]) };
			return address.CompactAddress;
		}
	}

	/// <summary>A parcel.</summary>
	[Table("PARCEL")]
	public class Parcel : Component, IParcel
	{
		[Column("PARCELKEY", PrimaryKey = true)] public int ParcelKey { get; set; }
		[Column("PARCELNO")] public string ParcelNumber { get; set; }
	}

	/// <summary>A property: a named site.</summary>
	[Table("PROPERTY")]
	public class Property : Component, IProperty
	{
		[Column("PROPERTYKEY", PrimaryKey = true)] public int PropertyKey { get; set; }
		[Column("NAME")] public string Name { get; set; }
	}
}
