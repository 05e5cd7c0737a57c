/*
 * Records one review result for a whole group of plan reviews, then keeps the group's list of open
 * review problems in step with it. InitView loads each requested review, registers the review
 * collection, a shared "Review" that holds the entered result, and three holder components in
 * CompList, then opens the group page. On every load, InitialLoad rebuilds the open-problem list,
 * picks the problem grid to show, and enables the save button from the user's rights.
 * OnRecordResultSave either applies the shared result to each permitted review or sends the user
 * to the reschedule or resolve form, and OnReReviewOkay or OnResolveOkay then finishes the
 * recording. The applet's state values ("CurrentPage", NEXTVAL, UPDATED, "bViolations") and one
 * session entry carry data between these postbacks and popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq.Expressions;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.CDR;

namespace Welririx.CDR.Planning
{
    // This is the main applet which is used to do plan review
    public class PlanReviewRecordResultGroupApplet : ChildVisualApplet
    {
        #region Constants

        /// <summary>
        /// These monikers name the components built with NewComponent. REVIEWS and REVIEW are the
        /// CompList ids that InitView registers and every handler reads back. REVIEW is also used
        /// as a segment of the access paths passed to CurrentUser.HasAccess.
        /// </summary>
        private const string REVIEWCOLLECTIONMONIKER = "Welririx.CDR.Planning.ReviewCollection";
        private const string REVIEWS = "Reviews";
        private const string REVIEWMONIKER = "Welririx.CDR.Planning.Review";
        private const string REVIEW = "Review";
        private const string LOADFAILEDMSG = "Could not load Review: ";
        private const string BADREVIEWCODE = "Review code could not be loaded.";
        /// <summary>
        /// State key of the counter behind NextGridVal. SetDefaultValues seeds it with 2 and
        /// CleanUpStateSettings clears it.
        /// </summary>
        private const string NEXTVAL = "NextVal";
        private const string NOVIOLATION = "Could not find the code violation in the collection.";
        private const string COPYFAILED = "Failed to copy the review.";

        // Review
        private const string m_PlanReReview = "ReReview";
        private const string m_PlanResolutionInfo = "ReviewProblem";
        /// <summary>
        /// CompList id of the collection that LoadProblemCollection empties and refills with the
        /// unresolved problems of every review in the group.
        /// </summary>
        private const string M_ReviewProblemInfo = "ReviewProblems";

        /// <summary>
        /// State key of the "something was saved" flag. SetDefaultValues sets it to false, and
        /// every successful recording sets it to true. OnCancelClick and CloseGroupView hand it
        /// back to the caller.
        /// </summary>
        private const string UPDATED = "Updated";

        /// <summary>
        /// Codes for the error Results that DisplayMessage appends when a message cannot be shown
        /// (1) or its resource string cannot be read (2).
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long FAILEDOperation = 1L;
            public static long UNABLEToReadResource = 2L;
        }
        #endregion

        #region Initialize and Cleanup

        /// <summary>
        /// Session key scoped by the applet instance id. The popup openers store the id of the
        /// control that raised the popup under it, and PopupClosed reads it back and removes it.
        /// CleanUpStateSettings also removes it, because it lives in the session rather than in
        /// applet state.
        /// </summary>
        protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public PlanReviewRecordResultGroupApplet()
            : base()
        {}



        /// <summary>
        /// Get next grid value
        /// </summary>
        private int NextGridVal
        {
            // Works like a post-increment: it returns the stored value and stores that value plus
            // one. With the seed of 2 from SetDefaultValues, the first call returns 2 and leaves
            // 3, and the next call returns 3 and leaves 4.
            get
            {
                int nVal = (int)GetStateValue(NEXTVAL);
                SaveStateValue(NEXTVAL, ++nVal);
                return --nVal;
            }
        }

        /// <summary>
        /// Flag saying whether unresolved problems exist. LoadProblemCollection writes it, and
        /// InitialLoad reads it to choose which grid goes into uccSwap.
        /// </summary>
        private bool DisplayViolations
        {
            get { return (bool)GetStateValue("bViolations"); }
            set { SaveStateValue("bViolations", value); }
        }

        /// <summary>
        /// Retrive state values from the user session. This function
        /// is called automatically when the applet is loaded on post back.
        /// </summary>
        /// <returns>
        /// Result with the status of the action.
        /// </returns>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();



            return result;
        }

        /// <summary>
        /// Removes any state settings saved about this applet. Should be 
        /// overriden to remove any added settings.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clears each key this applet writes with SaveStateValue, so a new instance starts
            // from SetDefaultValues.
            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(NEXTVAL);
            ClearStateValue(UPDATED);
            VContext.Session.Remove(SessionPopupSource);
        }
        #endregion


        /// <summary>
        ///  Disables/Enables save button to restrict continous clicks
        /// </summary>
        /// <param name="Disable"></param>
        /// <returns></returns>
        private Result DisableSaveButton(bool Disable)
        {
            Result r = Result.Success;
            string strResultCode = (string)GetControlValueContaining("ebRevResult");

            // Sends a client command that sets the nbSave button inside nbReviewResults to the
            // given disabled state. The returned Result is only the outcome of queuing that
            // command, and callers ignore it.
            r += Page.AddCommand(new CmdSetInternalButtonDisabled("nbReviewResults", "nbSave", Disable));
            return r;
        }


        protected override Result SetDefaultValues()
        {
            // The applet's own keys are seeded before the base defaults run. NEXTVAL starts at 2,
            // so the first number NextGridVal hands out is 2.
            SaveStateValue(UPDATED, false);// Updated flag will be updated when review result save is successful.
            SaveStateValue(NEXTVAL, 2);
            return base.SetDefaultValues();
        }

        public Result InitView(object[] ReviewKeys)
        {
            // Each loosely typed key is converted with Converter.CastToInt and passed to the int[]
            // overload, which does the real work.
            IList<int> keys = new List<int>();
            foreach (object obj in ReviewKeys)
            {
                keys.Add(Converter.CastToInt(obj));
            }
            return InitView(keys.ToArray());
        }

        public Result InitView(int[] ReviewKeys)
        {
            // result keeps the outcome of the most recent LoadByKey. Because of that, a failed
            // load leaves a non-success result that stops registration and keeps the window from
            // opening. With an empty key array the loop never runs, result stays Success, and the
            // page opens on an empty collection.
            Result result = Result.Success;

            try
            {
                // Create Review Record Result Compliance Info
                IReview comp_PlanReReview = (IReview)ServerApplication.NewComponent(REVIEWMONIKER, null, CurrentUser);
                // The holder components are registered under their ids only when creation
                // succeeds. The ReReview holder later receives the reschedule details that
                // OnReReviewOkay reads.
                if (comp_PlanReReview != null)
                {
                    CompList.Add(comp_PlanReReview, m_PlanReReview);
                }

                IReviewProblem comp_ReviewProblem = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewProblem", null, CurrentUser);
                if (comp_ReviewProblem != null)
                {
                    // Holder for the resolve details that OnResolveOkay reads back under
                    // m_PlanResolutionInfo.
                    CompList.Add(comp_ReviewProblem, m_PlanResolutionInfo);
                }

                IReviewProblemCollection comp_ReviewProblems = (IReviewProblemCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewProblemCollection", null, CurrentUser);
                if (comp_ReviewProblems != null)
                {
                    // Holder for the unresolved problems of all reviews. It is filled on each load
                    // by LoadProblemCollection and shown by the problem grid.
                    CompList.Add(comp_ReviewProblems, M_ReviewProblemInfo);
                }

                    IReviewCollection reviewCollection = (IReviewCollection)NewComponent(REVIEWCOLLECTIONMONIKER);
                    // sharedReview is never loaded itself; it takes its type and application from the
                    // first review and later holds the result the user enters for the whole group.
                    IReview sharedReview = (IReview)NewComponent(REVIEWMONIKER);
                    if (reviewCollection != null && sharedReview != null)
                    {
                        // Each key gets its own freshly created review, which is loaded by key and
                        // added to the collection in key order. A review that cannot be created is
                        // skipped without a message.
                        for (int index = 0; index < ReviewKeys.Length; index++)
                        {
                            IReview review = (IReview)NewComponent(REVIEWMONIKER);
                            if (review != null)
                            {
                                review.ReviewKey = ReviewKeys[index];
                                result = review.LoadByKey();
                                // The first review that fails or has no data stops the loop and
                                // shows its key, for example "Could not load Review: 42". Reviews
                                // loaded before it stay in the collection.
                                if (!result.IsSuccess || result.IsNoDataFound)
                                {
                                    OpenMessageBox(LOADFAILEDMSG + ReviewKeys[index].ToString());
                                    break;
                                }

                                // Only the first review's type and planning application are
                                // copied, so any access check on sharedReview reflects that review
                                // alone.
                                if (index == 0)
                                {
                                    sharedReview.ReviewType = review.ReviewType;
                                    sharedReview.PlanningApplication = review.PlanningApplication;
                                }
                                else
                                {
                                    int newType = review.ReviewType.ReviewTypeKey;
                                    int existingType = sharedReview.ReviewType.ReviewTypeKey;
                                }
                                reviewCollection.Add(review);
                            }
                        }

                        if (result.IsSuccess)
                        {
                            if (result.IsSuccess)
                            {
                                // Registration happens only after the loop, so the handlers never
                                // see a group built from a failed load. The "CurrentPage" value is
                                // what makes InitialLoad on the new page swap in a problem grid.
                                CompList.Add(sharedReview, REVIEW);
                                CompList.Add(reviewCollection, REVIEWS);
                                SaveStateValue("CurrentPage", "PlanReviewRecordResultGroup.aspx");
                                result = OpenWindow(PagePath + "/PlanReviewRecordResultGroup.aspx", 800, 514);
                            }
                            else
                            {
                                OpenMessageBox(BADREVIEWCODE);
                            }
                        }
                    }
            }
            catch (Exception exc)
            {
                // Any exception is shown in an error box and is not rethrown. The method then
                // returns whatever result held at that point.
                OpenErrorBox(exc);
            }

            return result;
        }

        private Result SetAccessFromReviewType()
        {

            // Enables the save button when the user may record results on at least one review in
            // the group. The flag starts true and is ANDed with each review's "lacks a right"
            // test, so a single fully permitted review clears it. For example, with two reviews
            // where the first lacks the status right (true) and the second has both rights
            // (false), the AND gives false and the button stays enabled. An empty collection
            // leaves the flag true and the button disabled.
            Result result = Result.Success;
            IReviewCollection reviewCollection = (IReviewCollection)CompList.GetByID(REVIEWS);
            
            if (reviewCollection != null)
            {
                bool disableSaveButton = true;
                foreach (IReview review in reviewCollection)
                {
                    
                    
                    #region Access by Review Form and AppType

                    // Two rights are required, and the same pair is checked again in the save
                    // handlers: the form right for the review's application type and review type
                    // code, and the right for the application's current status code.
                    string appType = review.ReviewType.ApplicationType.ApplicationType;
                    string reviewType = review.ReviewType.Code;
                    disableSaveButton = disableSaveButton && 
                        (!CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, REVIEW, reviewType, "Record Review Results", "Record Review Results") || 
                        !CurrentUser.HasAccess("CDR", "Planning", "Status Codes", REVIEW, "Record Review Results", "View", "Status", review.PlanningApplication.PlanApplicationStatus.Code));

                    #endregion
                }
                DisableSaveButton(disableSaveButton);
            }
            return result;
        }
        #region PageEvents
        /// <summary>
        /// This method is called (through reflection) when the applet
        /// is loaded, before anything else happens.
        /// </summary>
        /// <returns>Indicates success or failure.</returns>
        protected override Result InitialLoad()
        {
            // Runs on every load of any page of this applet, including the reschedule and resolve
            // forms.
            Result result = Result.Success;

            string strCurrentPage = "";
            strCurrentPage = (string)GetStateValue("CurrentPage");

            // The problem list must be rebuilt before the branch below, because DisplayViolations
            // is set by LoadProblemCollection and the grid choice depends on it.
            result += LoadProblemCollection();

            if (strCurrentPage.Length > 0)
            {
                if (strCurrentPage.CompareTo("PlanReviewRecordResultGroup.aspx") == 0)
                {
                    // Only the group page turns page validation off and swaps a grid into uccSwap.
                    // The reschedule and resolve pages skip this block.
                    PageValidationMode = PageValidationMode.None;

                    if (DisplayViolations)
                    {
                        CmdSwapView cmdProblemSwap;
                        // When unresolved problems exist, the uccSwap container shows the problem
                        // grid, and otherwise it shows the "no problem" control.
                        SwapView("uccSwap", PagePath + "/PlanReviewRecordResultProblemGrid.ascx", out cmdProblemSwap);
                    }
                    else
                    {
                        CmdSwapView cmdNoProblemSwap;
                        SwapView("uccSwap", PagePath + "/NoPlanReviewProblemGrid.ascx", out cmdNoProblemSwap);
                    }

                }
            }
            // This runs outside the page check, so the save button's state is recalculated on
            // every load.
            result += SetAccessFromReviewType();
            return result;
        }

        public Result Rule_swpCodeViolationsGrid(params object[] keys)
        {
            // Replaces whatever uccSwap shows with the code violation grid and always reports
            // success.
            Result result = Result.Success;
            CmdSwapView cmdSwap;
            SwapView("uccSwap", PagePath + "/PlanRevCodeViolationGrid.ascx", out cmdSwap);
            return result;
        }

        public Result OnResultCodePopup()
        {
            // Prepares the result code popup. It seeds a ReviewResult with the code currently
            // typed in ebRevResult and passes it, together with the group's reviews, to the popup.
            Result result = Result.Success;

            IReviewCollection collection = (IReviewCollection)CompList.GetByID(REVIEWS);

            IReviewResult resultCode = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewResult", null, CurrentUser);
            if (resultCode != null)
            {
                resultCode.Code = (string)GetControlValueContaining("ebRevResult");
            }

            // Remembers which control raised the popup, so that PopupClosed can write the chosen
            // key back into that control.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanReviewResultCodePopupApplet",
                    new EventDelegate(PopupClosed), resultCode, collection);
           
            return result;
        }

        /// <summary>
        /// Save flow: the ReReview and Resolve results open a second form and return early,
        /// so the result is recorded later by OnReReviewOkay or OnResolveOkay. Any other result is
        /// recorded here for each review the user has rights to.
        /// </summary>
        public Result OnRecordResultSave()
        {
            Result result = Result.Success;

            #region Access rights

            HashSet<string> noAccess = new HashSet<string>();
            bool bHasNoAccess = false;
            bool bHasOpenProblems = false;

            #endregion

            // When page validation fails, nothing is recorded and Success is returned with the
            // view left open.
            if (ValidatePageControls())
            {
                IReviewCollection collection = (IReviewCollection)CompList.GetByID(REVIEWS);
                IReview compToUpdate = (IReview)CompList.GetByID(REVIEW);

                if (compToUpdate != null && collection != null)
                {
                    // When the shared review has no "result by" employee, each review in the group
                    // is stamped with the current user's employee id.
                    foreach (IReview rv in collection)
                    {
                        if (string.IsNullOrWhiteSpace(compToUpdate.ResultBy.EmployeeID))
                            rv.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                    }

                    // A result code that is empty or a single space counts as "no result". In that
                    // case the method falls through and returns Success without recording or
                    // closing.
                    if (compToUpdate.ReviewResult.Code.Length > 0 && compToUpdate.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        // A ReReview result opens the reschedule form (500 by 636) and sets
                        // "CurrentPage" to it. It returns before any review is touched, and
                        // OnReReviewOkay does the recording.
                        if (compToUpdate.ReviewResult.ResultAction == PlanningReviewResultAction.ReReview)
                        {
                            result = OpenModalWindow(PagePath + "/PlanReReview.aspx", 500, 636, "Reschedule Review");
                            SaveStateValue("CurrentPage", "PlanReReview.aspx");
                            return result;

                        }
                        else if (compToUpdate.ReviewResult.ResultAction == PlanningReviewResultAction.Resolve)
                        {
                            // bHasOpenProblems means that at least one review still has open problems.
                            foreach (IReview review in collection)
                            {
                                // Scanning stops at the first review with at least one open
                                // problem.
                                if (review.GetOpenProblemCount() > 0)
                                {
                                    bHasOpenProblems = true;
                                    break;
                                }
                            }
                            if (bHasOpenProblems)
                            {
                                // The resolve form (500 by 336) is needed only when open problems
                                // exist and the result code carries no auto-resolve problem code.
                                // Otherwise the Resolve result is recorded directly below, like
                                // any other code.
                                if (compToUpdate.ReviewResult.AutoResolveProblem.Code.Length == 0 || 
                                    compToUpdate.ReviewResult.AutoResolveProblem.Code.CompareTo(" ") == 0)
                                {

                                    result = OpenModalWindow(PagePath + "/PlanReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    SaveStateValue("CurrentPage", "PlanReviewResolveInfo.aspx");
                                    return result;
                                }

                            }
                        }
                       
                        // compare rights with Application Type and Reiview Type in the collection
                        string strResults = "";
                        // Each review falls into one of three cases. If the result code is not
                        // allowed for its review type, it is listed in strResults. If the code is
                        // allowed but the user lacks a right, its key goes into noAccess and it is
                        // skipped. Otherwise the result is recorded on it. The first failed
                        // recording stops the loop and leaves the remaining reviews untouched.
                        foreach (IReview rv in collection)
                        {
                            rv.ProcessCollectionsRecursively = true;
                            if (CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, Welririx.CDR.CDRFilterCodeGroupType.ReviewResult,
                                rv.ReviewType.ReviewTypeKey, compToUpdate.ReviewResult.Code, CurrentUser))
                            {
                                string strAppType = rv.ReviewType.ApplicationType.ApplicationType;
                                string strRvType = rv.ReviewType.Code;


                                bool hasFormAccessByAppTypeAndType = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAppType, REVIEW, strRvType, "Record Review Results", "Record Review Results");
                                bool hasActionBasedAccessOnStatusCode = CurrentUser.HasAccess("CDR", "Planning", "Status Codes", REVIEW, "Record Review Results", "View", "Status", rv.PlanningApplication.PlanApplicationStatus.Code);
                                if (!hasFormAccessByAppTypeAndType || !hasActionBasedAccessOnStatusCode)
                                {

                                    noAccess.Add(rv.ReviewKey.ToString());
                                    bHasNoAccess = true;

                                    continue;
                                }
                                // The shared review supplies the result. Compared with the two OK
                                // handlers, this call passes no resolve details and no reschedule
                                // review, and it passes false for both flags.
                                result = rv.RecordReviewResult(compToUpdate, null, null, false, false);
                                if (!result.IsSuccess)
                                    break;
                            }
                            else
                                strResults += "Review# " + rv.ReviewKey + "\n";
                        }

                        if (bHasNoAccess)
                        {
                            // noAccess is a set, so a key appears once. Its contents are copied to
                            // an array for string.Join, and keys 12 and 15 become "12, 15" in the
                            // localized message.
                            string[] reviewKeys = new string[noAccess.Count];
                            noAccess.CopyTo(reviewKeys);
                            OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", reviewKeys)));
                        }

                        // Each rejected review adds one line such as "Review# 12\n" under a header
                        // that names the result code.
                        if (strResults != "")
                            OpenMessageBox("Following Reveiw(s) do not allow result code (" + compToUpdate.ReviewResult.Code + ") \n\n" + strResults);


                        // If every review was skipped for rights or filter reasons, result is
                        // still Success, so the flag is set and the group view still closes.
                        if (result.IsSuccess)
                        {
                            SaveStateValue(UPDATED, true);
                            if (result.IsSuccess)
                            {
                                // CloseGroupView hands the UPDATED flag, now true, back to the
                                // view that opened this one.
                                result = CloseGroupView();
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// From Grid: Double click problem from problems grid
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Result OnProblemChange(object key)
        {
            // The (int) unboxing cast throws when key is not a boxed int, and the catch below
            // turns that into an error box.
            Result result = Result.Success;
            try
            {
                IReview component = (IReview)CompList.GetByID(REVIEW);
                if (component != null)
                {
                    IReviewProblem viol = null;
                    IReviewProblem newCopy = null;

                    // The lookup searches the shared review's ReviewProblems by key and stops at
                    // the first match.
                    foreach (IReviewProblem problem in component.ReviewProblems)
                    {
                        if (problem.ReviewProblemKey == (int)key)
                        {
                            viol = problem;
                            break;
                        }
                    }

                    if (viol != null)
                    {
                        // The child applet edits a copy, so the original problem changes only when
                        // UpdateCode copies the edited fields back.
                        newCopy = CreateProblemCopy(viol);
                        result = CallChildApplet("Welririx.CDR.Planning.PlanReviewProblemGroupApplet",
                                new EventDelegate(UpdateCode), component, newCopy);
                    }
                    else
                    {
                        OpenMessageBox(NOVIOLATION);
                    }
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Open child applet for adding a review problem.
        /// </summary>
        /// <returns></returns>
        public Result OnProblemAdd()
        {
            Result result = Result.Success;
            try
            {
                // Each add consumes one value from NextGridVal and passes it to the child applet.
                // LoadCode is the callback that refreshes the problem grid.
                IReview component = (IReview)CompList.GetByID(REVIEW);
                if (component != null)
                {
                    result = CallChildApplet("Welririx.CDR.Planning.PlanReviewProblemGroupApplet",
                            new EventDelegate(LoadCode), component, NextGridVal);
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        public Result OnCloseReviews()
        {
            Result result = Result.Success;
            
            // Unlike OnCancelClick, this always reports true to the caller, whatever UPDATED
            // holds.
            result = CloseModalView(true);
            return result;
        }

        /// <summary>
        /// Rechedule Review
        /// </summary>
        /// <returns></returns>
        public Result OnReReviewOkay()
        {
            Result result = Result.Success;
            // The reschedule review counts as assigned only when its AssignedTo exists and its
            // employee id is neither empty nor a single space.
            bool continueProcess = true;

            #region Access rights

            HashSet<string> noAccess = new HashSet<string>();
            bool bHasNoAccess = false;

            #endregion

            if (ValidatePageControls())
            {

                IReview compReReview = (IReview)CompList.GetByID(m_PlanReReview);
                if (compReReview != null)
                {
                    if (compReReview.AssignedTo != null && compReReview.AssignedTo.EmployeeID.Length > 0 && compReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                        compReReview.IsAssigned = true;
                    else
                        compReReview.IsAssigned = false;

                    if (continueProcess)
                    {
                        IReview compToUpdate = (IReview)CompList.GetByID(REVIEW);
                        IReviewCollection collection = (IReviewCollection)CompList.GetByID(REVIEWS);
                        if (compToUpdate != null && compReReview != null && collection != null)
                        { 
                            string strResults = "";
                            // This uses the same three-way test per review as OnRecordResultSave:
                            // disallowed codes are listed, reviews the user lacks rights for are
                            // collected, and the rest are recorded until the first failure.
                            foreach (IReview rv in collection)
                            {
                                rv.ProcessCollectionsRecursively = true;
                                if (CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, Welririx.CDR.CDRFilterCodeGroupType.ReviewResult,
                                    rv.ReviewType.ReviewTypeKey, compToUpdate.ReviewResult.Code, CurrentUser))
                                {
                                    string strAppType = rv.ReviewType.ApplicationType.ApplicationType;
                                    string strRvType = rv.ReviewType.Code;
                                    bool hasFormAccessByAppTypeAndType = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAppType, REVIEW, strRvType, "Record Review Results", "Record Review Results");
                                    bool hasActionBasedAccessOnStatusCode = CurrentUser.HasAccess("CDR", "Planning", "Status Codes", REVIEW, "Record Review Results", "View", "Status",rv.PlanningApplication.PlanApplicationStatus.Code);
                                    if (!hasFormAccessByAppTypeAndType || !hasActionBasedAccessOnStatusCode)
                                    {

                                        noAccess.Add(rv.ReviewKey.ToString());
                                        bHasNoAccess = true;

                                        continue;
                                    }
                                    // Passes the reschedule review filled on the ReReview form,
                                    // with no resolve details and true as the last flag.
                                    result = rv.RecordReviewResult(compToUpdate, null, compReReview, false, true);
                                    if (!result.IsSuccess)
                                        break;
                                }
                                else
                                    strResults += "Review# " + rv.ReviewKey + "\n";
                            }

                            {
                                if (bHasNoAccess)
                                {
                                    string[] reviewKeys = new string[noAccess.Count];
                                    noAccess.CopyTo(reviewKeys);
                                    OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", reviewKeys)));
                                }
                                if (strResults != "")
                                    OpenMessageBox("Following Reveiw(s) do not allow result code (" + compToUpdate.ReviewResult.Code + ") \n\n" + strResults);
                                if (result.IsSuccess)
                                {
                                    SaveStateValue(UPDATED, true);
                                    // Closes the modal form and names "SaveReview", which matches
                                    // the method below that disables the save button.
                                    result = CloseModalView("SaveReview", false, false);
                                }
                            }
                        }
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Resolve Information
        /// </summary>
        /// <returns></returns>
        public Result OnResolveOkay()
        {
            Result result = Result.Success;

            #region Access rights

            HashSet<string> noAccess = new HashSet<string>();
            bool bHasNoAccess = false;

            #endregion

            if (ValidatePageControls())
            {
                IReviewCollection collection = (IReviewCollection)CompList.GetByID(REVIEWS);
                IReview compToUpdate = (IReview)CompList.GetByID(REVIEW);
                // The resolve details entered on the resolve form are read from the holder that
                // InitView registered. Without that holder nothing happens and Success is
                // returned.
                IReviewProblem compResolution = (IReviewProblem)CompList.GetByID(m_PlanResolutionInfo);
                if (compToUpdate != null && collection != null && compResolution != null)
                {
                    string strResults = "";
                    // This loop follows the same per-review rules as OnRecordResultSave. The only
                    // difference is the arguments passed to RecordReviewResult.
                    foreach (IReview rv in collection)
                    {
                        rv.ProcessCollectionsRecursively = true;
                        if (CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, Welririx.CDR.CDRFilterCodeGroupType.ReviewResult,
                                rv.ReviewType.ReviewTypeKey, compToUpdate.ReviewResult.Code, CurrentUser))
                        {
                            string strAppType = rv.ReviewType.ApplicationType.ApplicationType;
                            string strRvType = rv.ReviewType.Code;

                            bool hasFormAccessByAppTypeAndType = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAppType, REVIEW, strRvType, "Record Review Results", "Record Review Results");
                            bool hasActionBasedAccessOnStatusCode = CurrentUser.HasAccess("CDR", "Planning", "Status Codes", REVIEW, "Record Review Results", "View", "Status", rv.PlanningApplication.PlanApplicationStatus.Code);
                            if (!hasFormAccessByAppTypeAndType || !hasActionBasedAccessOnStatusCode)
                            {

                                noAccess.Add(rv.ReviewKey.ToString());
                                bHasNoAccess = true;

                                continue;
                            }

                            // Passes the resolve details, with no reschedule review and true as
                            // the fourth flag.
                            result = rv.RecordReviewResult(compToUpdate, compResolution, null, true, false);
                            if (!result.IsSuccess)
                                break;
                        }
                        else
                            strResults += "Review# " + rv.ReviewKey + "\n";
                    }
                    {
                        if (bHasNoAccess)
                        {
                            string[] reviewKeys = new string[noAccess.Count];
                            noAccess.CopyTo(reviewKeys);
                            OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", reviewKeys)));
                        }
                        if (strResults != "")
                            OpenMessageBox("Following Reveiw(s) do not allow result code (" + compToUpdate.ReviewResult.Code + ") \n\n" + strResults);
                        if (result.IsSuccess)
                        {
                            SaveStateValue(UPDATED, true);
                            result = CloseModalView("SaveReview", false, false);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Called after the review result has been saved.
        /// </summary>
        /// <param name="bUseDefault"></param>
        /// <returns></returns>
        public Result SaveReview(bool bUseDefault, bool bCloseStatus)
        {
            // The parameters are not read here. The only effect is disabling the save button, and
            // the method always returns Success.
            Result result = Result.Success;
            // we are on the second screen now, so disable save button
            DisableSaveButton(true);
            return result;
        }
        /// <summary>
        /// Opens the plan review popup.
        /// </summary>
        /// <returns></returns>
        public Result OnPlanReviewPopup()
        {
            Result result = Result.Success;
            // The popup receives a single key, the value true. The opener's control id is kept in
            // the session, as in OnResultCodePopup.
            object[] keys = new object[1] { true };
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Planning.PlanReviewPopupApplet",
                    new EventDelegate(PopupClosed), keys);
            return result;
        }

        public Result PopupClosed(params object[] info)
        {
            // if info is null do nothing
            if (info != null && info.Length > 0 && info[0] is GridState
                && VContext.Session[SessionPopupSource] != null)
            {
                PerformToWindow = false;
                string SourceId = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed before the value is written, so a repeated callback
                // finds no id and does nothing. When the popup selected no key, nothing is written
                // but the entry is still gone.
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    // The selected key is converted to a string and placed in the control that
                    // opened the popup.
                    return SetControlValue(SourceId, Converter.CastToString(gs.SelectedKey));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Cancel from current window
        /// </summary>
        /// <returns></returns>
        public Result OnCancelClick()
        {
            // Closing this way still tells the caller whether an earlier action saved something,
            // because UPDATED may already be true.
            bool bUpdated = (bool)GetStateValue(UPDATED);                     
            return CloseModalView(bUpdated);
        }

        public Result CloseGroupView()
        {
            bool bSuccess = true;
            // The close arguments carry one value, the UPDATED flag, and the view is always closed
            // as successful.
            object[] args = new object[1];
            if (args != null)
            {
                args[0] = (bool)GetStateValue(UPDATED);
            }
            return CloseView(bSuccess, args);
        }

        #endregion

        #region UI

        private Result LoadProblemCollection()
        {
            Result result = Result.Success;
            // The flag is reset first, so it stays false when a holder is missing or the clear
            // fails.
            DisplayViolations = false;

            IReviewCollection collection = (IReviewCollection)CompList.GetByID(REVIEWS);
            IReviewProblemCollection problemCollection = (IReviewProblemCollection)CompList.GetByID(M_ReviewProblemInfo);

            if (collection != null && problemCollection != null)
            {
                // Clearing first means each load rebuilds the list instead of appending
                // duplicates.
                result += problemCollection.Clear();

                if (result.IsSuccess)
                {

                    // Every problem of every review in the group is visited, and each visit calls
                    // rv.LoadByKey first. The reload outcomes accumulate into result, and a failed
                    // reload causes that problem to be skipped.
                    foreach (IReview rv in collection)
                    {
                        foreach (IReviewProblem rvp in rv.ReviewProblems)
                        {
                            result += rv.LoadByKey();
                            if (result.IsSuccess)
                            {
                                if (rvp != null)
                                {
                                    // A problem counts as unresolved when it has no Resolution or
                                    // its resolution code is a single space. For example, problems
                                    // coded "X" and " " yield only the second one.
                                    if (rvp.Resolution == null || rvp.Resolution.Code.CompareTo(" ") == 0)
                                    {
                                        result += problemCollection.Add(rvp);

                                        // A failed Add ends only the inner loop, and the outer
                                        // loop goes on to the next review with result already
                                        // failed.
                                        if (result.HasFailed)
                                            break;
                                    }

                                }
                            }
                        }
                    }
                }
                // The flag becomes true only when the whole rebuild succeeded and at least one
                // problem was added.
                if (result.IsSuccess && problemCollection.Count > 0)
                {
                    DisplayViolations = true;
                }
            }
            return result;
        }

        /// <summary>
        /// On Resolve Problems button click.
        /// </summary>
        /// <returns></returns>
        public Result OnClickResolveProblems()
        {
            Result result = Result.Success;

            // At least one row of the problem grid must be selected. Otherwise a
            // "GridEntryMustBeSelected" validation message is attached to that grid.
            GridState gridState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;
            if (gridState != null && gridState.SelectedRows.Count > 0)
            {
                // The resolve child applet returns its values through
                // UpdateReviewProblemsResolutionStatus.
                result = CallChildApplet("Welririx.CDR.Planning.PlanResolveReviewProblemApplet", new EventDelegate(UpdateReviewProblemsResolutionStatus));
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected",
                    GetDecoratedName("gReviewProblems"));
            }
            return result;
        }

        /// <summary>
        /// Gets date, ResolvedByEmpID, version and comments information from child applet and stores it.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result UpdateReviewProblemsResolutionStatus(params object[] obj)
        {
            Result result = Result.Success;
            // The child's values are read positionally: [0] resolution date, [1] resolution code,
            // [2] resolved-by employee id, [3] resolution version, [4] comments.
            if (obj != null && obj.Length > 0)
            {
                GridState gridState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;
                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    GridState.GridRowCollection selectedRows = gridState.SelectedRows;
                    IReviewProblemCollection problemCollection =
                        (IReviewProblemCollection)NewComponent("Welririx.CDR.Planning.ReviewProblemCollection", CurrentUser);
                    if (problemCollection != null)
                    {
                        // Each selected row is handled by loading a fresh problem by the key in
                        // its ReviewProblemKey cell, applying the child's values, and queuing the
                        // problem for one bulk update.
                        foreach (GridState.GridRow row in selectedRows)
                        {
                            GridState.GridCell cell = row.Cells.GetByInternalColumnID("ReviewProblemKey");
                            // The loop stops at the first row whose cell is not bound to
                            // ReviewProblemKey or once an earlier load has failed. A failure
                            // leaves result unsuccessful, so the bulk update below is skipped.
                            if (result.IsSuccess && cell.Column.Bind.Equals("ReviewProblemKey"))
                            {
                                IReviewProblem problem = (IReviewProblem)NewComponent("Welririx.CDR.Planning.ReviewProblem", CurrentUser);
                                if (problem != null)
                                {
                                    problem.ReviewProblemKey = Converter.CastToInt(cell.Value);
                                    result += problem.LoadByKey();
                                    if (result.IsSuccess)
                                    {
                                        DateTime resolutionDate = (DateTime)obj[0];
                                        string resolutionCode = Converter.CastToString(obj[1]);
                                        string resolvedByEmpID = Converter.CastToString(obj[2]);
                                        string resolvedVersion = Converter.CastToString(obj[3]);
                                        string commentsText = Converter.CastToString(obj[4]);

                                        // Each value is applied only when it differs from its
                                        // NullDefault, so fields the child left empty keep the
                                        // stored value.
                                        if (!resolutionDate.Equals(NullDefault.DateTimeDefault))
                                            problem.ResolutionDate = resolutionDate;

                                        if (!resolutionCode.Equals(NullDefault.StringDefault))
                                            problem.Resolution.Code = resolutionCode;

                                        if (!resolvedByEmpID.Equals(NullDefault.StringDefault))
                                            problem.ResolvedBy.EmployeeID = resolvedByEmpID;

                                        if (!resolvedVersion.Equals(NullDefault.StringDefault))
                                            problem.ResolutionVersion = resolvedVersion;

                                        // Concatenates and adds a separator in between to append Comments
                                        // to attach with ReviewProblem at all the selected rows.
                                        if (!problem.Comments.Equals(NullDefault.StringDefault))
                                        {
                                            if (!commentsText.Equals(NullDefault.StringDefault))
                                                problem.Comments =
                                                    problem.Comments.Replace("<br><br>", "<br>") + "<br><br>" + commentsText;
                                        }
                                        else
                                        {
                                            problem.Comments = commentsText;
                                        }

                                        problemCollection.Add(problem);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (result.IsSuccess)
                        {
                            // All selected problems are saved in one bulk call, and the grids are
                            // refreshed only if that call succeeds.
                            result += problemCollection.ManageBulkUpdateReviewProblems();
                            if (result.IsSuccess)
                            {
                                result += RefreshGrids(gridState);
                            }
                        }
                    }
                }
            }
            return result;
        }

        private Result RefreshGrids(GridState grdProblemState)
        {
            Result result = Result.Success;
            // The problem collection behind the grid is rebuilt first, so the refresh shows the
            // new resolution states. The grid is not refreshed when the rebuild fails.
            result += LoadProblemCollection();

            if (result.IsSuccess)
            {
                result += grdProblemState.Refresh(true);
            }
            return result;
        }


        /// <summary>
        /// Called to display a message in the form of a message box
        /// or validation message. If control is specified, then
        /// displays a validation message, else displays a message box 
        /// with the specified resource string.
        /// </summary>
        /// <param name="p_strMsgID">Resource String ID.</param>
        /// <param name="p_strControlID">Control to display validation against
        /// - optional</param>
        /// <returns>Returns success or failure.</returns>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;
            string strMessage = NullDefault.StringDefault;
            // The message text comes from this applet's resource strings by id.
            result += ServerApplication.Strings.LoadLocalString(ref strMessage,
                this, p_strMsgID);
            if (result.IsSuccess)
            {
                // An empty control id shows the message as an info box, and any other id attaches
                // it as a validation message to that control.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(strMessage,
                        CmdShowMessageBox.MessageBoxType.Info);
                }
                else
                {
                    result += Page.AddCommand(new CmdSetValidationMsg(
                        p_strControlID, strMessage));
                }
                if (!result.IsSuccess)
                {
                    // Code 1 is added when showing the message failed, and code 2 below is added
                    // when the resource could not be read. Both are added on top of the underlying
                    // failure.
                    result += new Result(this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "DisplayMessage() failed.");
                }
            }
            else
            {
                result += new Result(this,
                    ResultCodesApplet.UNABLEToReadResource,
                    ResultSeverity.Error,
                    "Unable to read resource file in DisplayMessage().");
            }
            return result;
        }


        /// <summary>
        /// Method to update the code in the collection after update child applet is closed.
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Result UpdateCode(params object[] keys)
        {
            // This is the callback for the problem editor opened by OnProblemChange. keys[0] is
            // the edited copy, whose fields are written back into the problem in the shared review
            // that has the same key.
            Result result = Result.Success;
            if (keys.Length > 0)
            {
                IReviewProblem cdViol = (IReviewProblem)keys[0];
                IReview component = (IReview)CompList.GetByID(REVIEW);
                // The copy-back loop stops at the first match. When no key matches, nothing is
                // copied but the grid is still refreshed. The fields copied here should stay in
                // step with those copied in CreateProblemCopy.
                foreach (IReviewProblem cdv in component.ReviewProblems)
                {
                    if (cdv.ReviewProblemKey == cdViol.ReviewProblemKey)
                    {
                        cdv.CodeViolation.Code = cdViol.CodeViolation.Code;
                        cdv.CodeViolation.Description = cdViol.CodeViolation.Description;
                        cdv.RecordedDate = cdViol.RecordedDate;
                        cdv.RecordedBy.EmployeeID = cdViol.RecordedBy.EmployeeID;
                        cdv.RecordedVersion = cdViol.RecordedVersion;
                        cdv.Resolution.Code = cdViol.Resolution.Code;
                        cdv.Comments = cdViol.Comments;
                        cdv.CodeViolation.CodeText = cdViol.CodeViolation.CodeText;
                        cdv.ResolutionDate = cdViol.ResolutionDate;
                        cdv.ResolvedBy.EmployeeID = cdViol.ResolvedBy.EmployeeID;
                        cdv.ResolutionVersion = cdViol.ResolutionVersion;
                        break;
                    }
                }
                // The code violation grid is refreshed so that it shows the edited values.
                GridState gridVio = (GridState)GetControlValueContaining("gRevCodeViols");
                if (gridVio != null)
                    gridVio.Refresh(true);
            }
            return result;
        }

        public Result LoadCode(params object[] keys)
        {
            Result result = Result.Success;
            if (keys.Length > 0)
            {
                // The add child reports through its first argument whether it saved, and only a
                // true value refreshes the problem grid.
                bool bSave = (bool)keys[0];
                if (bSave)
                {
                    GridState gridVio = (GridState)GetControlValueContaining("gReviewProblems");
                    if (gridVio != null)
                    {
                        IReview component = (IReview)CompList.GetByID(REVIEW);
                        gridVio.Refresh(true);
                    }
                }
            }
            return result;
        }
        #endregion

        #region Helper Methods

        
        private IReviewProblem CreateProblemCopy(IReviewProblem problem)
        {
            // Builds a detached copy of a problem for the editor. It copies the key and the same
            // fields that UpdateCode later writes back.
            IReviewProblem duplicate = null;

            try
            {
                duplicate = (IReviewProblem)NewComponent("Welririx.CDR.Planning.ReviewProblem");
                if (problem != null && duplicate != null)
                {
                    duplicate.ReviewProblemKey = problem.ReviewProblemKey;
                    duplicate.CodeViolation.Code = problem.CodeViolation.Code;
                    duplicate.CodeViolation.Description = problem.CodeViolation.Description;
                    duplicate.CodeViolation.CodeText = problem.CodeViolation.CodeText;
                    duplicate.RecordedDate = problem.RecordedDate;
                    duplicate.RecordedBy.EmployeeID = problem.RecordedBy.EmployeeID;
                    duplicate.RecordedVersion = problem.RecordedVersion;
                    duplicate.Resolution.Code = problem.Resolution.Code;
                    duplicate.ResolutionDate = problem.ResolutionDate;
                    duplicate.ResolvedBy.EmployeeID = problem.ResolvedBy.EmployeeID;
                    duplicate.ResolutionVersion = problem.ResolutionVersion;
                    duplicate.Comments = problem.Comments;
                }
                else
                {
                    // Returns null when the source problem is null or the new component could not
                    // be created.
                    duplicate = null;
                }
            }
            catch (Exception exc)
            {
                // An exception during the copy is shown in an error box and also yields null.
                OpenErrorBox(exc);
                duplicate = null;
            }

            return duplicate;
        }
        #endregion
    }
}
