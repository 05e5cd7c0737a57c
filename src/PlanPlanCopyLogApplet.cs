using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Shows the log of one plan copy (its check-ins and check-outs), newest entry first. Opened by the plan copy
	/// dialogs with the copy's key.
	/// </summary>
	public class PlanPlanCopyLogApplet : ChildVisualApplet
	{
		private const string PLANCOPY = "PlanCopy";
		private const string PLANCOPYLOG = "PlanCopyLog";
		private const string WINDOW_TITLE = "Plan Copy Log";

		protected override string PageUrl
		{
			get { return PagePath + "/PlanPlanCopyLog.aspx"; }
		}

		/// <summary>
		/// Loads the copy of the key and its log entries, keeps the entries newest first under "PlanCopyLog" and opens
		/// the log window. An unknown key shows a message and opens nothing.
		/// </summary>
		public override Result InitView(object key)
		{
			Result result = Result.Success;

			try
			{
				IPlanCopy planCopy = (IPlanCopy)NewComponent("Welririx.CDR.Planning.PlanCopy");
				IPlanCopyLogCollection planCopyLog = (IPlanCopyLogCollection)NewComponent("Welririx.CDR.Planning.PlanCopyLogCollection");

				if (planCopy != null && planCopyLog != null)
				{
					planCopy.PlanCopyKey = Int32.Parse(key.ToString());
					result = planCopy.LoadByKey();

					if (result.IsSuccess && result.IsNoDataFound)
					{
						OpenMessageBox("The plan copy was not found.");
					}
					else if (result.IsSuccess)
					{
						planCopyLog.PlanCopy = planCopy.PlanCopyKey;
						result = planCopyLog.Load();

						if (result.IsSuccess)
						{
							// Newest first; entries of the same time in the reverse order they were written.
							List<IPlanCopyLog> entries = new List<IPlanCopyLog>(planCopyLog);
							entries.Sort(delegate(IPlanCopyLog a, IPlanCopyLog b)
							{
								int order = b.LogDateTime.CompareTo(a.LogDateTime);
								return order != 0 ? order : b.CopyLogKey.CompareTo(a.CopyLogKey);
							});

							CompList.Add(planCopy, PLANCOPY);
							CompList.Add(entries, PLANCOPYLOG);

							result = OpenModalWindow(PageUrl, 650, 400, WINDOW_TITLE);
						}
					}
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
