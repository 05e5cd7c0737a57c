using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Lets the user pick an application detail type for an application type (PlanApplicationDetailsPopup.aspx):
	/// the types of that application type and those of no type. Closes with the grid state, the chosen type's
	/// description and, as the third value, the chosen type key; Cancel closes with nothing.
	/// </summary>
	public class PlanApplicationDetailsPopupApplet : ChildVisualApplet
	{
		private const string m_DETAILTYPES = "ApplicationDetailTypes";
		private const string GridId = "ApplicationDetailTypeGrid";

		/// <summary>The application detail types (the Planning components have no collection of them).</summary>
		private class ApplicationDetailTypeList : ComponentCollection<IApplicationDetailType>
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanApplicationDetailsPopup.aspx";
			}
		}

		/// <summary>Opened by the record-result page with the application type key.</summary>
		public override Result InitView(object applicationTypeKey)
		{
			return InitView(applicationTypeKey, false);
		}

		/// <summary>
		/// Opened by the review viewer with the application type key and true; the list is the same either way.
		/// </summary>
		public Result InitView(object applicationTypeKey, bool fromViewer)
		{
			Result result = Result.Success;

			try
			{
				int typeKey = Convert.ToInt32(UnwrapArray(applicationTypeKey));
				ApplicationDetailTypeList all = new ApplicationDetailTypeList();
				ApplicationDetailTypeList offered = new ApplicationDetailTypeList();
				all.User = CurrentUser;
				result = all.Load();

				// A detail type with no application type (key 1 or less) is offered for every application type.
				foreach (IApplicationDetailType type in all)
				{
					int key = type.ApplicationType.ApplicationTypeKey;
					if (key <= 1 || key == typeKey)
						offered.Add(type);
				}
				CompList.Add(offered, m_DETAILTYPES);

				if (result.IsSuccess)
					result = OpenModalWindow(PageUrl, 500, 336, "Add Application Detail");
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
					IApplicationDetailType type = null;
					((ApplicationDetailTypeList)CompList.GetByID(m_DETAILTYPES)).FindByKey(grid.SelectedKey, ref type);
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
