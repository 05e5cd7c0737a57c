/*
 * Shows a modal list of plan copies that a review could be linked to, and returns the picked
 * copy's key to the caller. The three-argument InitView stores the candidate copies and the review
 * in CompList before opening the window. InitialLoad then runs LoadPlanCopies, which reads those
 * two objects back, registers a new collection, and fills it through the two FilterPlanCopies
 * overloads. OnGridSelected closes the window with the selected grid key. OnCloseRule closes it
 * with no value.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public class PlanPlanCopyPopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
/// <summary>
/// Title of the popup window
/// </summary>
		private const string POPUPTITLE = "Plan Copy Popup";
		/// <summary>
		/// Key under which the filtered result is registered in CompList; LoadPlanCopies adds the
		/// empty collection here first and fills it afterwards.
		/// </summary>
		private const string PLANCOPYCOLLECTION = "PlanCopyCollection";

        /// <summary>
        /// These keys are shared by the three-argument InitView, which stores the inputs, and
        /// LoadPlanCopies, which reads them back, so both must use the same strings.
        /// </summary>
        private const string PLANCOPIES = "PlanCopies";
        private const string REVIEW = "Review";

        protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanPlanCopyPopup.aspx";
			}
		}


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        public override Welririx.Core.Result InitView()
        {
            Result theResult = Result.Success;

            try
            {
                theResult = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        /// <summary>
        /// Like the parameterless overload, this ignores the key and stores no copies or review, so
        /// LoadPlanCopies has nothing to filter.
        /// </summary>
        public override Welririx.Core.Result InitView(Object key)
        {
            Result theResult = Result.Success;

            try
            {
                theResult = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        public Result InitView(IPlanCopyCollection planCopies, IReview review)
        {
            Result theResult = Result.Success;

            try
            {
                // The inputs must be in CompList before the window opens, because InitialLoad
                // reads them back by these keys.
                CompList.Add(planCopies, PLANCOPIES);
                CompList.Add(review, REVIEW);

                theResult = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;	
        }

        protected override Result InitialLoad()
        {
            Result theResult = Result.Success;

            // The base load runs first and the copy list second; both results are folded into one
            // with +=.
            theResult += base.InitialLoad();

            theResult += LoadPlanCopies();

            return theResult;
        }

        public Result OnCloseRule()
        {
            Result theResult = Result.Success;

            CloseModalView();

            return theResult;	
        }

        public Result OnGridSelected()
        {
            // Defaults to a single key of 1, which is returned unchanged when the grid state can't
            // be read; otherwise the selected row's key replaces it. A caller such as
            // OnAssignPopupClosed receives this array and uses element 0.
            Object[] keys = new Object[] { 1 };

            GridState gridState = (GridState)GetControlValue("PlanCopyGrid");

            if (gridState != null)
            {
                keys[0] = gridState.SelectedKey;
            }

            return CloseModalView(keys);
        }

        /// <summary>
        /// Linear scan by PlanCopyKey that stops at the first match; an empty link collection gives
        /// false.
        /// </summary>
        private bool DoesPlanCopyExist(IPlanCopyReviewCollection planCopyReviews, IPlanCopy planCopy)
        {
            bool result = false;

            foreach (IPlanCopyReview planCopyReview in planCopyReviews)
            {
                if (planCopyReview.PlanCopy.PlanCopyKey == planCopy.PlanCopyKey)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a copy only when it is checked in and no link in planCopyReviews points to it.
        /// Example: copies 3 and 5 are checked in, 7 is checked out, and a link points to 5, so
        /// only 3 is added. Always returns Success.
        /// </summary>
        private Result FilterPlanCopies(IPlanCopyReviewCollection planCopyReviews, IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection)
        {
            Result theResult = Result.Success;

            foreach (IPlanCopy planCopy in planCopies)
            {
                if (planCopy.CopyStatus == CopyStatus.CheckedIn && ! DoesPlanCopyExist(planCopyReviews,planCopy))
                {
                    planCopyCollection.Add(planCopy);
                }
            }

            return theResult;
        }



        /// <summary>
        /// Loads every review of the application, gathers all of their copy links into one
        /// collection, and filters against it once; bCheckedOut ends up true only if some review
        /// had at least one link.
        /// </summary>
        private Result FilterPlanCopies(IPlanningApplication app, IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection)
        {
            Result theResult = Result.Success;
            Result tempResult = Result.Success;
            bool bCheckedOut = false;

            // theCopyReviews is reused for each review's load, and theAllCopyReviews accumulates
            // the links across all reviews.
            IReviewCollection theReviews = (IReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewCollection", null, CurrentUser);
            IPlanCopyReviewCollection theCopyReviews = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection", null, CurrentUser);
            IPlanCopyReviewCollection theAllCopyReviews = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection", null, CurrentUser);

            if (theReviews != null && theCopyReviews != null && theAllCopyReviews != null)
            {
                theReviews.PlanningApplication = app.PlanningApplicationKey;

                theResult = theReviews.Load();

                if (theResult.IsSuccess)
                {
                    foreach (IReview review in theReviews)
                    {
                        tempResult = Result.Success;

                        // Cleared and re-keyed before each Load so that the previous review's
                        // links don't carry over into the next one.
                        theCopyReviews.Clear();
                        theCopyReviews.Review = review.ReviewKey;

                        tempResult = theCopyReviews.Load();

                        // A no-data result leaves the flag untouched, so reviews without links add
                        // nothing.
                        if (tempResult.IsSuccess && !tempResult.IsNoDataFound)
                        {
                            // The links of every review are gathered, so the copies are filtered
                            // once against all of them.
                            foreach (IPlanCopyReview copyReview in theCopyReviews)
                                theAllCopyReviews.Add(copyReview);

                            bCheckedOut = true;
                        }

                    }
                    if (bCheckedOut)
                        theResult += FilterPlanCopies(theAllCopyReviews, planCopies, planCopyCollection);
                }
            }

            // Fallback path, taken when no review has a link, a component was not created, or the
            // reviews failed to load: every copy is added regardless of its status, so copies 3, 5
            // and 7 all appear.
            if (!bCheckedOut)
            {
                foreach (IPlanCopy planCopy in planCopies)
                {
                    theResult += planCopyCollection.Add(planCopy);
                }
            }
            return theResult;
        }

        private Result LoadPlanCopies()
        {
            Result theResult = Result.Success;

            IPlanCopyCollection thePlanCopyCollection = (IPlanCopyCollection)NewComponent("Welririx.CDR.Planning.PlanCopyCollection");

            CompList.Add(thePlanCopyCollection, PLANCOPYCOLLECTION);

            // The review supplies the planning application that the second FilterPlanCopies
            // overload searches for reviews.
            IReview theReview = (IReview)CompList.GetByID(REVIEW);

            IPlanCopyCollection thePlanCopies = (IPlanCopyCollection)CompList.GetByID(PLANCOPIES);
            
                // Filters only when both inputs and the new collection exist; otherwise the
                // collection stays empty and Success is returned.
                if (thePlanCopies != null && theReview != null && thePlanCopyCollection != null)
                {
                theResult = FilterPlanCopies(theReview.PlanningApplication, thePlanCopies, thePlanCopyCollection);
                }

            return theResult;
        }
	}
}
