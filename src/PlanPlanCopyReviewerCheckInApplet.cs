/*
 * Checks a plan copy back in for a review. InitView loads the copy by its key and, only when the
 * copy is found, stores it and the review in CompList and opens the page. InitialLoad stamps the
 * copy's location and status times with the current time. OnSavePlanCopy sets the status time
 * equal to the location time, calls CheckInCopy, and on success closes the window, passing the
 * copy key to the caller.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public class PlanPlanCopyReviewerCheckInApplet : Welririx.UI.Web.ChildVisualApplet
	{
        private const string WINDOW_TITLE = "Reviewer Check In Plan Copy";
        private const string PLANCOPY = "PlanCopy";

        private const string PLANCOPYMONIKER = "Welririx.CDR.Planning.PlanCopy";
        private const string REVIEW = "Review";
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanPlanCopyReviewerCheckIn.aspx";
			}
		}

        /// <summary>
        /// Per-instance session key, removed in CleanUpStateSettings when the instance is cleaned
        /// up.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue(SessionPopupSource);
        }

        protected override Result SetDefaultValues()
		{
			Result theResult = Result.Success;

			try
			{
				theResult = base.SetDefaultValues();
		}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return theResult;
		}

        protected override Result InitialLoad()
		{
			Result theResult = Result.Success;

			theResult = base.InitialLoad();

            IPlanCopy thePlanCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);

			if (thePlanCopy != null )
			{
				thePlanCopy.CurrentLocationDateTime = DateTime.Now;
                thePlanCopy.CopyStatusDateTime = DateTime.Now;
            }

			return theResult;
		}

        public Result InitView(Object review, int planCopyKey)
		{
			Result theResult = Result.Success;

			try
			{
                IPlanCopy planCopy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);

				if (planCopy != null )
				{
                    planCopy.PlanCopyKey = planCopyKey;

                    // When the load fails or finds no data, nothing is stored, no window opens,
                    // and that Result is returned.
                    theResult = planCopy.Load();

                    if (theResult.IsSuccess && !theResult.IsNoDataFound)
                    {
                        CompList.Add(planCopy, PLANCOPY);

                        CompList.Add((IReview)review, REVIEW);

                        theResult = OpenModalWindow(PageUrl, 650, 361, WINDOW_TITLE);
                    }
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return theResult;
		}
	
	
		public Result OnSavePlanCopy()
		{
			Result theResult = Result.Success;

			// Nothing is saved when page validation fails; the Success value is returned
			// unchanged.
			if (ValidatePageControls())
			{ 
				try
				{
                    IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
                    IReview theReview = (IReview)CompList.GetByID(REVIEW);

                    if (theReview != null && planCopy != null)
                    {
                        // The status time is copied from the location time so that both record the
                        // same moment for the check-in.
                        planCopy.CopyStatusDateTime = planCopy.CurrentLocationDateTime;

                        theResult = planCopy.CheckInCopy();

                        if (theResult.IsSuccess)
                        {
                            // The copy key goes to the caller's close handler; a failed check-in
                            // leaves the window open.
                            CloseModalView(planCopy.PlanCopyKey);   
                        }
                    }
				}
				catch ( Exception e )
				{
					OpenErrorBox(e);
				}
			}


            return theResult;
        }
	
		
		/// <summary>
		/// Closes without a value, so the caller receives no key.
		/// </summary>
		public Result OnClosePlanCopy()
		{
			Result theResult = Result.Success;

			theResult = CloseModalView(); 		

			return theResult;
		}
	}
}
