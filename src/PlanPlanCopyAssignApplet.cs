/*
 * Runs a small modal dialog that assigns a plan review to one of its application's plan copies.
 * InitView adds the review to the component list and opens the dialog. The copy chooser stores the
 * requesting control under a session key and writes the chosen copy back to it when it closes.
 * OnSaveAssign finds the copy whose number matches the entered one and assigns the review through
 * a new copy-review component. It then closes with that copy's key; an unmatched number shows a
 * message and keeps the dialog open.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

namespace Welririx.CDR.Planning
{

	/// <summary>
	/// Summary description for PlanPlanCopyAssignApplet.
	/// </summary>
	public class PlanPlanCopyAssignApplet : ChildVisualApplet
	{
		//members
		const string PLANREVIEW = "PlanReview";
		const string PLANCOPYREVIEW = "Welririx.CDR.Planning.PlanCopyReview";

		const string m_InvalidCopyNumber = "Invalid Copy Number";
	
		public PlanPlanCopyAssignApplet()
		{
		}

		protected override string PageUrl
		{
			get { return PagePath + "/PlanPlanCopyAssign.aspx" ;}
		}
		
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE" ; }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			ClearStateValue (SessionPopupSource);
		}
		
		
		protected override Result SetDefaultValues ()
		{
			Result r = Result.Success;

			try
			{
				r = base.SetDefaultValues ();
			}
			catch (Exception ex)
			{
				OpenErrorBox (ex);
			}
			return r;
		}

		public override Result InitView(object planReview)
		{
			Result r = Result.Success;
			
			try
			{
				// A planReview that isn't an IReview throws; the error box shows it and Success is
				// returned.
				CompList.Add((IReview)planReview,PLANREVIEW);

				if (r.IsSuccess)
					r = OpenModalWindow(PageUrl,300,146,"Assign Copy #");
			}
			catch (Exception ex)
			{
				OpenErrorBox (ex);
			}
			return r;
		}

		
		public Result OnLogHistory(object key)
		{
			Result r = Result.Success;
			r = CallChildApplet("Welririx.CDR.Planning.PlanPlanCopyLogApplet", null,key);
			
			return r;
		}

		public Result OnAssignPopupClosed(params object[] info)
		{
			Result r = Result.Success;
		
			try
			{
				if (info.Length > 0)
				{
					// The session target must be set by OnPlanCopyNoPopupRule; if it is missing,
					// ToString throws and the error box shows it.
					SetControlValue(VContext.Session[SessionPopupSource].ToString(),info[0].ToString());
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox (ex);
			}
			
			return r;		
		}

		
		public Result OnPlanCopyNoPopupRule()
		{
			Result r = Result.Success;
			

			IReview objReview;
			
			objReview = (IReview)CompList.GetByID(PLANREVIEW);

			if (objReview != null)

			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				r = CallChildApplet("Welririx.CDR.Planning.PlanPlanCopyPopupApplet",
					new EventDelegate(this.OnAssignPopupClosed),objReview.PlanningApplication.PlanCopies,objReview);
			}

			return r;
		}
		public void OnClose()
		{
			// Empties the component list before closing, so the review isn't kept for a later
			// open.
			CompList.Clear();
			base.CloseView();
		}
		
		public Result OnSaveAssign()
		{
			Result result = Result.Success;
			
			if (ValidatePageControls())
			{
				IReview objReview = (IReview)CompList.GetByID(PLANREVIEW);

				if (objReview != null)
				{
					bool found = false;

					// int.Parse throws on empty or non-numeric input, and no handler here catches
					// it.
					int copyNumber = int.Parse (base.GetControlValue("ebCopyNo").ToString());

					foreach(IPlanCopy copy in objReview.PlanningApplication.PlanCopies)
					{
						if (copy.CopyNumber == copyNumber)
						{
							found = true;

							IPlanCopyReview objCopyReview = (IPlanCopyReview)NewComponent(PLANCOPYREVIEW); 

							objCopyReview.PlanCopy = copy;
							objCopyReview.Review = objReview;
						
							result = objCopyReview.AssignReview();

							// Closes even when AssignReview failed; that result is still returned.
							base.CloseModalView(copy.PlanCopyKey); 	
							break;
						}
					}

					if (!found)
					{
						OpenMessageBox(m_InvalidCopyNumber);
					}
				}
			}         
			return result;
		}
	}
}
