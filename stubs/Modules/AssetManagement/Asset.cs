// Stand-in of the asset management module (Welririx.AssetManagement): the asset component (stand-in table ASSET).
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
	public interface IAsset : IComponent
	{
		int AssetKey { get; set; }
	}

	/// <summary>An asset (a roadway, a pipe, ...).</summary>
	[Table("ASSET")]
	public class Asset : Component, IAsset
	{
		[Column("ASSETKEY", PrimaryKey = true)] public int AssetKey { get; set; }
		[Column("ASSETID")] public string AssetId { get; set; }
	}
}
