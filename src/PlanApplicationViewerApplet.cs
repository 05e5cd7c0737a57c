using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Shows a planning application and its reviews (PlanApplicationViewer.aspx). Opened with the application key
	/// from the review viewer's application link and the to-do list's A/P # column; a review of the list opens the
	/// review viewer.
	/// </summary>
	public class PlanApplicationViewerApplet : ChildVisualApplet
	{
		private const string m_APPLICATION = "PlanningApplication";

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanApplicationViewer.aspx";
			}
		}

		/// <summary>
		/// Loads the application of the key (an int, or its text) and opens the window; the page lists its
		/// reviews. An unknown key shows a message and opens nothing.
		/// </summary>
		public override Result InitView(object key)
		{
			Result result = Result.Success;

			try
			{
				IPlanningApplication application = (IPlanningApplication)NewComponent("Welririx.CDR.Planning.PlanningApplication");
				application.PlanningApplicationKey = Convert.ToInt32(UnwrapArray(key));
				result = application.LoadByKey();

				if (result.IsSuccess && !application.IsLoaded)
				{
					result = OpenMessageBox("There is no planning application " + application.PlanningApplicationKey + ".");
				}
				else if (result.IsSuccess)
				{
					CompList.Add(application, m_APPLICATION);
					DefaultTitle = "Planning Application " + application.ApplicationNumber;
					result = OpenWindow(PageUrl, 800, 536);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}
	}
}
