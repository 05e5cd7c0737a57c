using System;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Search popup for picking a planning application. It closes with the grid state of the search,
	/// whose selected key is the application number of the chosen row.
	/// </summary>
	public class PlanApplicationsPopupApplet : SearchApplet
	{
		public PlanApplicationsPopupApplet()
		{
			DefaultTitle = "Planning Application Popup";
		}

		public override Result InitView()
		{
			return InitView(true);
		}

		/// <summary>
		/// Opens the search form and lists every application at once.
		/// </summary>
		public Result InitView(Boolean modal)
		{
			Result result = Result.Success;

			try
			{
				result = InitView(modal, true, PagePath + "/PlanApplicationsPopup.ascx");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}
	}
}
