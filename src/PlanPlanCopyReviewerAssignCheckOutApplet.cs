/*
 * Lets a user pick a plan copy for a review and then either move the review's link to that copy or
 * check the copy out to the review's assignee. InitView puts a blank copy, a location, the review
 * and a candidate list into CompList. It saves the mode under bAssignAndCheckOut and opens one of
 * two pages. OnSavePlanCopy reads the grid selection and, by that flag, either updates or creates
 * the link, or checks the old copy back in, reassigns the link and checks the new copy out. A
 * separate copy-number popup reports its pick through OnAssignPopupClosed, using the source
 * control ID kept in session.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public class PlanPlanCopyReviewerAssignCheckOutApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// The PLANCOPY entry is a blank copy that only carries the date, location and comments
		/// entered on the page into the copies that are actually saved.
		/// </summary>
		private const string PLANCOPY = "PlanCopy";
		private const string PLANCOPYLOCATION = "PlanCopyLocation";
		private const string WINDOW_TITLE  = "Reviewer Assign and Check Out Plan Copy";

		private const string PLANCOPYMONIKER = "Welririx.CDR.Planning.PlanCopy";
		private const string PLANCOPYLOCATIONMONIKER = "Welririx.CDR.Planning.PlanCopyLocation";
        private const string REVIEW = "Review";
        private const string CHECKOUT = "CheckOut";

        private const string PLANCOPYREVIEW = "Welririx.CDR.Planning.PlanCopyReview";

        //Message texts
        private const string m_InvalidCopyNumber = "Invalid Copy Number";
        private const string PLANCOPIES = "PlanCopies";



		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PlanPlanCopyReviewerAssignCheckOut.aspx";
			}
		}

        /// <summary>
        /// Per-instance session key, for example instance A7 gives A7_SOURCE. It records which
        /// control opened the copy popup, so that the returned key is written back to that control.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }


        /// <summary>
        /// Both per-instance values are removed so that a later instance doesn't start with a stale
        /// source or mode.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue(SessionPopupSource);
            ClearStateValue("bAssignAndCheckOut");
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

			// The blank copy is stamped with the current time; OnSavePlanCopy copies this time
			// onto the copy it checks in and the copy it checks out.
			IPlanCopy thePlanCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);

			if (thePlanCopy != null )
			{
				thePlanCopy.CurrentLocationDateTime = DateTime.Now;
			}

			return theResult;
		}


	
        public Result InitView(Object review, bool bAssignAndCheckOut)
		{
			Result theResult = Result.Success;

			try
			{
                // Saved first, because OnSavePlanCopy reads the flag back on a later postback to
                // choose its branch.
                SaveStateValue("bAssignAndCheckOut", bAssignAndCheckOut);

                IPlanCopy planCopy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);

				if (planCopy != null )
				{
					CompList.Add ( planCopy, PLANCOPY );
                }

                IPlanCopyLocation thePlanCopyLocation = (IPlanCopyLocation)NewComponent(PLANCOPYLOCATIONMONIKER);

                if (thePlanCopyLocation != null)
                {
                    CompList.Add(thePlanCopyLocation, PLANCOPYLOCATION);
                }

                CompList.Add((IReview)review, REVIEW);

                IPlanCopyCollection planCopies = (IPlanCopyCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanCopyCollection", null, CurrentUser);
                IPlanCopyReviewCollection currPlanCopyReviews = (IPlanCopyReviewCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection", null, CurrentUser);

                if (planCopies != null && currPlanCopyReviews != null)
                {
                    // The copy named by the review's first loaded link is left out of the list;
                    // the key stays 1 when no link loads.
                    int currPlanCopyKey = 1;

                    currPlanCopyReviews.Review = ((IReview)review).ReviewKey;

                    theResult = currPlanCopyReviews.Load();

                    if (theResult.IsSuccess && !theResult.IsNoDataFound)
                    {
                        currPlanCopyKey = currPlanCopyReviews[0].PlanCopy.PlanCopyKey;
                    }

                    // Example: copies 3, 5 and 7 with 5 linked, 3 checked in and 7 checked out.
                    // Check-out mode lists only 3, and reassign mode lists 3 and 7.
                    foreach (IPlanCopy existingCopy in ((IReview)review).PlanningApplication.PlanCopies)
                    {
                        if (existingCopy.PlanCopyKey != currPlanCopyKey)
                        {
                            if (!bAssignAndCheckOut)
                            {
                                planCopies.Add(existingCopy);
                            }
                            else if (existingCopy.CopyStatus == CopyStatus.CheckedIn)
                            {
                                planCopies.Add(existingCopy);
                            }

                        }
                    }

                    CompList.Add(planCopies, PLANCOPIES);
                }

                // Check-out mode opens this applet's own page; the other mode opens the reassign
                // page in a shorter window.
                if ( bAssignAndCheckOut )
				{
					theResult = OpenModalWindow(PagePath + "/PlanPlanCopyReviewerAssignCheckOut.aspx", 800, 536, WINDOW_TITLE);	
				}
				else
				{
					theResult = OpenModalWindow(PagePath + "/PlanPlanCopyReassign.aspx", 800, 386, "Change Assigned Plan Copy");	
				}

			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}

			return theResult;
		}


        /// <summary>
        /// Opens the log applet for the given copy key with no close delegate, so nothing comes
        /// back to this applet.
        /// </summary>
        public Result OnLogHistory(Object key)
        {
            Result theResult = Result.Success;

            theResult = CallChildApplet("Welririx.CDR.Planning.PlanPlanCopyLogApplet", null, key);

            return theResult;
        }

        /// <summary>
        /// info[0] is the key sent by the popup's OnGridSelected. It is written into the control
        /// whose ID OnPlanCopyNoPopupRule stored; an empty array leaves that control unchanged.
        /// </summary>
        public Result OnAssignPopupClosed(params Object[] info)
        {
            Result theResult = Result.Success;

            try
            {
                if (info.Length > 0)
                {
                    SetControlValue(VContext.Session[SessionPopupSource].ToString(), info[0].ToString());
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return theResult;

        }

        public Result OnPlanCopyNoPopupRule()
        {
            Result theResult = Result.Success;

            IReview review = (IReview)CompList.GetByID(REVIEW);

            if (review != null)
            {
                // The requesting control is recorded before the popup opens, because the popup's
                // result only arrives later in OnAssignPopupClosed.
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // Passes all of the application's copies plus the review; the popup does its own
                // filtering against review links.
                theResult = CallChildApplet("Welririx.CDR.Planning.PlanPlanCopyPopupApplet", new EventDelegate(OnAssignPopupClosed), review.PlanningApplication.PlanCopies, review);
            }

            return theResult;
        }
	
	
		public Result OnSavePlanCopy()
		{
            Result theResult = Result.Success;

            GridState theGridState = (GridState)GetControlValueContaining("gPlanCopy");

            bool bCheckOut = false;
            // A missing flag is treated as reassign mode.
            if (GetStateValue("bAssignAndCheckOut") != null)
            {
                bCheckOut = (bool)GetStateValue("bAssignAndCheckOut");
            }
            // With no selected row, a message is shown and nothing is saved; if page validation
            // fails, nothing happens either.
            if (theGridState == null || theGridState.SelectedRows.Count == 0)
			{
				OpenMessageBox("Select a row from the grid.");
			}
			else if (ValidatePageControls())
			{ 
				try
				{
				    IReview theReview = (IReview)CompList.GetByID(REVIEW);
                    IPlanCopy currPlanCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
                    IPlanCopy thePlanCopy = null;

                    IPlanCopyReview thePlanCopyReview = (IPlanCopyReview)NewComponent(PLANCOPYREVIEW);
                    if (theReview != null && currPlanCopy != null && thePlanCopyReview != null)
				    {
                        // The first cell of the first selected row holds the copy key; non-numeric
                        // text throws, and the catch below shows the error.
                        int selectedPlanCopyKey = int.Parse(theGridState.SelectedRows[0].Cells[0].Value.ToString());

                        // A fresh server component is loaded by the key so that the selected
                        // copy's current status and reviewer are the ones checked.
                        thePlanCopy = (IPlanCopy)ServerApplication.NewComponent(PLANCOPYMONIKER, null, CurrentUser);
                            if (thePlanCopy != null)
                            {
                                thePlanCopy.PlanCopyKey = selectedPlanCopyKey;
                                theResult = thePlanCopy.LoadByKey(); 
                            }

                        // Moves the review's assignee onto the chosen copy only when it is checked
                        // in with no reviewer and the assignee ID is neither empty nor a single space.
                        if (bCheckOut && thePlanCopy.CopyStatus == CopyStatus.CheckedIn && (thePlanCopy.Reviewer.EmployeeID.Length == 0 || thePlanCopy.Reviewer.EmployeeID == " ") && theReview.AssignedTo.EmployeeID.Length > 0 && theReview.AssignedTo.EmployeeID != " ")
                        {
                            thePlanCopy.Reviewer = theReview.AssignedTo;
                        }

                        // Reassign-only mode: the review's single link is pointed at the selected
                        // copy, or a link is created if none exists, and the method returns here.
                        if (!bCheckOut)
                        {
                            bool found = false;

                            // The selected key must match one of the application's copies; with no
                            // match, or with a failed link load, found stays false and the message
                            // is shown.
                            foreach (IPlanCopy planCopy in theReview.PlanningApplication.PlanCopies)
                            {
                                if (planCopy.PlanCopyKey == selectedPlanCopyKey)
                                {
                                    IPlanCopyReviewCollection planCopyReviews = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection");

                                    if (planCopyReviews != null)
                                    {
                                        planCopyReviews.Review = theReview.ReviewKey;

                                        theResult = planCopyReviews.Load();

                                        // If a link exists, its copy key is replaced and updated;
                                        // if the load succeeded with no data, AssignReview creates
                                        // a link. The window closes with the copy key only on
                                        // success.
                                        if (theResult.IsSuccess && !theResult.IsNoDataFound)
                                        {
                                            found = true;
                                                planCopyReviews[0].PlanCopy.PlanCopyKey = selectedPlanCopyKey;

                                            theResult = planCopyReviews[0].Update();

                                            if (theResult.IsSuccess)
                                                CloseModalView(planCopy.PlanCopyKey);
                                            break;
                                        }
                                        else if (theResult.IsSuccess)
                                        {
                                            found = true;

                                            thePlanCopyReview.PlanCopy = planCopy;
                                            thePlanCopyReview.Review = theReview;

                                            theResult = thePlanCopyReview.AssignReview();

                                            if (theResult.IsSuccess)
                                                CloseModalView(planCopy.PlanCopyKey);
                                            break;
                                        }
                                    }

                                }
                            }
                            if (!found)
                            {
                                OpenMessageBox(m_InvalidCopyNumber);
                            }

                                // Returning here keeps this mode away from the check-in and
                                // check-out steps below.
                                return theResult;
                        }

                        IPlanCopyReviewCollection planCopyCollection = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection");

                        if (planCopyCollection != null)
                        {
                            planCopyCollection.Review = theReview.ReviewKey;

                            // Check-out mode: the review's existing link decides whether an old
                            // copy is checked in and the link is reassigned, or a new link is
                            // created.
                            if (bCheckOut)
                            {

                                theResult = planCopyCollection.Load();

                                // Cleared so that the new link component can be reused in the
                                // no-link branch below.
                                thePlanCopyReview.Clear();

                                if (theResult.IsSuccess && !theResult.IsNoDataFound)
                                {
                                    thePlanCopyReview = planCopyCollection[0];

                                    //moved into one if statement because this stuff needs to be done even if the assigned reviewer is already checked out
                                    if (thePlanCopyReview.PlanCopy.CopyStatus == CopyStatus.CheckedOut)
                                    {
                                        // A copy still checked out on the old link is checked in
                                        // first, using the date, location and comments entered on
                                        // this page.
                                        thePlanCopyReview.PlanCopy.CurrentLocationDateTime = currPlanCopy.CurrentLocationDateTime;
                                        // The location box is bound to the location component: put its code on the blank copy.
                                        currPlanCopy.CurrentLocation.Code = ((IPlanCopyLocation)CompList.GetByID(PLANCOPYLOCATION)).Code;
                                        thePlanCopyReview.PlanCopy.CurrentLocation.Code = currPlanCopy.CurrentLocation.Code;
                                        // Page comments are appended to the copy's existing log
                                        // text, not written over it.
                                        thePlanCopyReview.PlanCopy.LogComments += currPlanCopy.LogComments;

                                        theResult = thePlanCopyReview.PlanCopy.CheckInCopy();   
                                    }

                                    if (theResult.IsSuccess)
                                    {
                                        // The links are loaded again after the check-in; the first
                                        // link's copy key is set to the selection before
                                        // ReassignReviewer runs.
                                        IPlanCopyReviewCollection planCopyReviewCollection = (IPlanCopyReviewCollection)NewComponent("Welririx.CDR.Planning.PlanCopyReviewCollection");

                                        if (planCopyReviewCollection != null)
                                        {
                                            planCopyReviewCollection.Review = theReview.ReviewKey;

                                            theResult = planCopyReviewCollection.Load();

                                            if (theResult.IsSuccess && !theResult.IsNoDataFound)
                                            {
                                                planCopyReviewCollection[0].PlanCopy.PlanCopyKey = selectedPlanCopyKey;

                                                theResult = planCopyReviewCollection[0].ReassignReviewer();

                                            }

                                        }
                                    }
                                }
                                else //no record inside of the planCopyReview table for current 'Review'
                                {
                                    // With no link for the review, a new one is created for the
                                    // selected copy.
                                    thePlanCopyReview.Review = theReview;
                                    thePlanCopyReview.PlanCopy = thePlanCopy;
                                    theResult = thePlanCopyReview.AssignReview();
                                }
                            }
                            else
                            {
                                planCopyCollection.PlanCopy = currPlanCopy.PlanCopyKey;

                                theResult = planCopyCollection.Load();
                                if (theResult.IsSuccess && !theResult.IsNoDataFound)
                                {
                                    thePlanCopyReview = planCopyCollection[0];
                                }
                            }
                        }


                        if (thePlanCopy == null)
                        {
                            OpenMessageBox(m_InvalidCopyNumber);
                        }
                        else
                        {
                            IPlanCopyLocation thePlanCopyLocation = (IPlanCopyLocation)CompList.GetByID(PLANCOPYLOCATION);

                            if (thePlanCopyLocation != null)
                            {
                                //The first case should only happen if we're doing the 'assignAndCheckOut' (or bCheckOut) kind of change reviewer functionality
                                if (bCheckOut && theResult.IsSuccess)
                                {
                                    // The selected copy is reloaded before it is stamped; its
                                    // status date is set equal to its location date, and both come
                                    // from the page's blank copy.
                                    theResult = thePlanCopy.Load();
                                    if (theResult.IsSuccess)
                                    {
                                        thePlanCopy.CurrentLocationDateTime = currPlanCopy.CurrentLocationDateTime;
                                        thePlanCopy.CopyStatusDateTime = thePlanCopy.CurrentLocationDateTime;
                                        thePlanCopy.CurrentLocation.Code = thePlanCopyLocation.Code;
                                        thePlanCopy.LogComments += currPlanCopy.LogComments;
                                        // Checks the copy out to the review's assignee, the same
                                        // employee set as Reviewer above when the copy had no
                                        // reviewer.
                                        theResult = thePlanCopy.ReassignAndCheckOutToReviewer(theReview.AssignedTo);
                                    }
                                }
                                else if (theResult.IsSuccess)
                                {
                                    theResult = thePlanCopyReview.ReassignReviewPlanCopy(currPlanCopy, thePlanCopy, thePlanCopyLocation);
                                }
                                if (theResult.IsSuccess)
                                {
                                    // Closes with the selected copy's key only on success; on
                                    // failure the window stays open.
                                    CloseModalView(thePlanCopy.PlanCopyKey);
                                }
                            }
                            
                            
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
		/// Closes without returning a value, so the caller receives no key.
		/// </summary>
		public Result OnClosePlanCopy()
		{
			Result theResult = Result.Success;

			theResult = CloseModalView(); 		

			return theResult;
		}
	}
}
