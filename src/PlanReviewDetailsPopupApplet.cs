using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Lets the user pick a review detail type for a review (PlanReviewDetailsPopup.aspx). Closes with the grid state,
	/// the chosen type's description and, as the third value, the chosen type key; Cancel closes with nothing.
	/// </summary>
	public class PlanReviewDetailsPopupApplet : ChildVisualApplet
	{
		private const string m_DETAILTYPES = "ReviewDetailTypes";
		private const string GridId = "ReviewDetailTypeGrid";

		/// <summary>The review detail types (the Planning components have no collection of them).</summary>
		private class ReviewDetailTypeList : ComponentCollection<IReviewDetailType>
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanReviewDetailsPopup.aspx";
			}
		}

		/// <summary>Opened by the record-result page with the review.</summary>
		public override Result InitView(object review)
		{
			return InitView(review, false);
		}

		/// <summary>
		/// Opened by the review viewer with the review and true. Either way every detail type is offered; the caller
		/// leaves out a type the review already has.
		/// </summary>
		public Result InitView(object review, bool fromViewer)
		{
			Result result = Result.Success;

			try
			{
				ReviewDetailTypeList types = new ReviewDetailTypeList();
				types.User = CurrentUser;
				result = types.Load();

				CompList.Add(types, m_DETAILTYPES);

				if (result.IsSuccess)
					result = OpenModalWindow(PageUrl, 500, 336, "Add a detail to review #" + ((IReview)review).ReviewKey);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>Closes with the chosen detail type; without a chosen row it asks for one.</summary>
		public Result OnSelectDetailType()
		{
			Result result = Result.Success;

			try
			{
				GridState grid = GetControlValueContaining<GridState>(GridId);
				if (grid == null || grid.SelectedKey == null)
				{
					result = OpenMessageBox("Choose a detail type.");
				}
				else
				{
					IReviewDetailType type = null;
					((ReviewDetailTypeList)CompList.GetByID(m_DETAILTYPES)).FindByKey(grid.SelectedKey, ref type);
					result = CloseModalView(grid, type != null ? type.Description : "", grid.SelectedKey);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>Closes without a choice.</summary>
		public Result OnCancel()
		{
			return CloseModalView();
		}
	}
}
