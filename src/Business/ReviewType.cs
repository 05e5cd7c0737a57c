using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>A review type (PLANREVIEWTYPE). Each type belongs to one application type; its code is unique within it.</summary>
	public interface IReviewType : IComponent
	{
		int ReviewTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		Result ValidateReviewType();
	}

	public interface IReviewTypeCollection : IComponentCollection, IEnumerable<IReviewType>
	{
		Result Add(IReviewType item);
		Result Load(DBOperativeCollection wheres);
		Result FindByKey(object key, ref IReviewType item);
	}

	[Table("PLANREVIEWTYPE")]
	public class ReviewType : Component, IReviewType
	{
		/// <summary>Result code of a review type that is unknown, expired, or not valid for the application's type.</summary>
		public const long InvalidReviewTypeCode = 3485004;

		[Column("REVIEWTYPEKEY", PrimaryKey = true)]
		public int ReviewTypeKey { get; set; }

		[Column("REVIEWTYPE", NaturalKey = true)]
		public string Code { get; set; }

		[Column("APTYPEKEY", NaturalKey = true)]
		public IApplicationType ApplicationType { get; set; }

		[Column("REVTYPEDESC")]
		public string Description { get; set; }

		/// <summary>The process state at which this type of review is added.</summary>
		[Column("ADDONPROCSTATEKEY")]
		public IProcessState AddOnProcessState { get; set; }

		[Column("REVTYPEEFFDT")]
		public DateTime? EffectiveDate { get; set; }

		[Column("REVTYPEEXPDT")]
		public DateTime? ExpireDate { get; set; }

		/// <summary>
		/// Resolves the type from its code within ApplicationType (or from its key when no code is
		/// given) and loads it. Fails with InvalidReviewTypeCode, leaving the key 1, when no such
		/// type exists for that application type or it is not in effect today.
		/// </summary>
		public Result ValidateReviewType()
		{
			Result result = Result.Success;
			int applicationTypeKey = ApplicationType.ApplicationTypeKey;
			if (!PlanningUtil.IsBlank(Code))
			{
				ReviewType match = new ReviewType();
				match.Code = Code.Trim();
				match.ApplicationType.ApplicationTypeKey = applicationTypeKey;
				result = match.LoadByID();
				ReviewTypeKey = result.IsSuccess && !result.IsNoDataFound ? match.ReviewTypeKey : 1;
			}
			if (ReviewTypeKey > 1)
				result = LoadByKey();

			DateTime today = ServerApplication.GetDateToday();
			if (ReviewTypeKey <= 1 || result.HasFailed || result.IsNoDataFound || ApplicationType.ApplicationTypeKey != applicationTypeKey
				|| (EffectiveDate.HasValue && EffectiveDate.Value > today) || (ExpireDate.HasValue && ExpireDate.Value <= today))
			{
				ReviewTypeKey = 1;
				return new Result(InvalidReviewTypeCode, ResultSeverity.Error, "The review type is not valid for the application's type.");
			}
			return result;
		}
	}

	public class ReviewTypeCollection : ComponentCollection<IReviewType>, IReviewTypeCollection
	{
	}
}
