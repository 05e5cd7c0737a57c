// Stand-in of the CDR module (Welririx.CDR, the family Planning belongs to): family enums, the template setup component and the filter code check.
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	/// <summary>The product family (key of the template setup).</summary>
	public enum CDRProductFamily { Planning = 3 }

	/// <summary>The kind of a filter group (stored in PLANFILTERGROUP.GROUPTYPE).</summary>
	public enum CDRFilterCodeGroupType { ReviewResult = 1 }

	/// <summary>What a constraint does with its control (stored as the number).</summary>
	public enum CDRConstraintsEnum { Display = 1, DisplayReadOnly = 2, RemoveFromUser = 3 }

	/// <summary>The control a constraint applies to (stored as the number).</summary>
	public enum CDRConstraintControlEnum { Page = 1, Calcvaluation = 2, Declvaluation = 3, ReqArea = 4, Worktype = 5, NumOfSet = 6, NumOfPages = 7, Priority = 8, Occupancytype = 9, Comments = 10 }

	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		bool ShowAsset { get; set; }
	}

	/// <summary>The setup of a product family (stand-in table TEMPLATESETUP, keyed by the family).</summary>
	[Table("TEMPLATESETUP")]
	public class TemplateSetup : Component, ITemplateSetup
	{
		[Column("PRODUCTFAMILY", PrimaryKey = true)] public CDRProductFamily CDRProductFamily { get; set; }
		[Column("SHOWASSET")] public bool ShowAsset { get; set; }
	}

	/// <summary>Family helpers.</summary>
	public static class CDRUtils
	{
		/// <summary>False for a code that is no review result (PLANREVIEWRESULT); otherwise true when the review type has no
		/// filter group of the type, when one of them shows all codes, or when the code is in one of them
		/// (Planning tables PLANFILTERGROUP, PLANREVIEWTYPEFILTERGROUP, PLANFILTERGROUPCODE).</summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType, int reviewTypeKey, string code, object user)
		{
			if (Database.Query("SELECT 1 FROM PLANREVIEWRESULT WHERE RESULT = @p0", (code ?? "").Trim()).Rows.Count == 0)
				return false;
			DataTable groups = Database.Query(
				"SELECT G.FILTERGROUPKEY, G.SHOWALL FROM PLANFILTERGROUP G JOIN PLANREVIEWTYPEFILTERGROUP L ON L.FILTERGROUPKEY = G.FILTERGROUPKEY" +
				" WHERE G.GROUPTYPE = @p0 AND L.REVIEWTYPEKEY = @p1", groupType, reviewTypeKey);
			if (groups.Rows.Count == 0)
				return true;
			foreach (DataRow row in groups.Rows)
				if (Converter.CastToInt(row["SHOWALL"]) != 0)
					return true;
			DataTable found = Database.Query(
				"SELECT 1 FROM PLANFILTERGROUPCODE C JOIN PLANREVIEWTYPEFILTERGROUP L ON L.FILTERGROUPKEY = C.FILTERGROUPKEY" +
				" JOIN PLANFILTERGROUP G ON G.FILTERGROUPKEY = C.FILTERGROUPKEY" +
				" WHERE G.GROUPTYPE = @p0 AND L.REVIEWTYPEKEY = @p1 AND C.CODE = @p2", groupType, reviewTypeKey, (code ?? "").Trim());
			return found.Rows.Count > 0;
		}
	}
}
