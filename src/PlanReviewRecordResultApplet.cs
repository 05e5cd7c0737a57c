/*
 * Drives the popup that records a review's result: it keeps a main review, a second review used
 * for re-review and a review problem in CompList, loads the review by key, opens the results page
 * and lazily loads its tabs. Tab, grid, attachment and save-button access are all derived from the
 * application type, the review type and the application status, and a changed type triggers a
 * fresh check. Saving validates the result code, then, by the result's action, opens the re-review
 * or resolve modal, auto-resolves a problem, or records directly. The modals' okay handlers set
 * the Updated state and close their modal views passing the name SaveReview, and SaveReview
 * records the result with the re-review and problem components. SetDefaultValues must register the
 * components before InitView loads them, and InitView must store CurrentPage before InitialLoad
 * will load any tabs.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// PlanReviewRecordResultApplet is the VisualApplet for the pop up PlanReReview.aspx and PlanReviewResolveInfo.aspx pages.
    /// </summary>
    public class PlanReviewRecordResultApplet : InfoViewerApplet
    {
        #region Constants / Variables
        /// <summary>
        /// Ids under which SetDefaultValues registers its three components in CompList. Every later
        /// lookup uses these same ids, so they must stay paired. m_Review is also passed as the
        /// literal "Review" segment in the HasAccess calls of the access methods further down.
        /// </summary>
        private const string m_Review = "Review";
        private const string m_PlanReReview = "ReReview";
        private const string m_PlanResolutionInfo = "ReviewProblem";

        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;

        //..for detail grids..
        private const string ApplicationDetailMoniker = "Welririx.CDR.Planning.ApplicationDetail";
        /// <summary>
        /// Monikers for NewComponent when detail rows are added or deleted, and for CallChildApplet
        /// when the detail picker popups are opened.
        /// </summary>
        private const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";
        private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet";
        private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailsPopupApplet";
        /// <summary>
        /// State key holding whether anything was saved in this session. SetDefaultValues sets it
        /// to false so that OnClose and OnCancelClick can always cast it to bool, and the save and
        /// okay handlers set it to true.
        /// </summary>
        private const string UPDATED = "Updated";
        #endregion

        #region Public Methods

        ///<summary>
        /// Constructor of the <see cref="PlanReviewRecordResultApplet"/> class.
        /// </summary>
        public PlanReviewRecordResultApplet()
            : base()
         {

        }

        /// <summary>
        /// Gets the dynamic state value retrieved from VisualContext state.
        /// </summary>
        private string InitialValue
        {
            // Returns a session key name, not a stored value. Prefixing it with the instance id
            // keeps several open instances of this applet from sharing session entries.
            // CleanUpStateSettings removes the entry.
            get
            {
                return VContext.InstanceId + "_InfoViewerInitVal";
            }
        }

        /// <summary>
        /// Gets the component name retrieved from the VisualContext.
        /// </summary>
        public string ComponentName
        {
            // Also a key name built from the instance id rather than a component name itself; it
            // is removed from the session on cleanup.
            get
            {
                return VContext.InstanceId + "_InfoViewerComponentName";
            }
        }

        /// <summary>
        /// Gets the grid name retrieved from the VisualContext.
        /// </summary>
        private string GridName
        {
            // Session key name scoped to this instance; InitInfoViewer saves the decorated grid
            // name under the unprefixed state key instead.
            get
            {
                return VContext.InstanceId + "_InfoViewerGridName";
            }
        }

        /// <summary>
        /// Gets the column name retrieved from the VisualContext.
        /// </summary>
        private string ZoomColumn
        {
            // Session key name scoped to this instance and removed on cleanup.
            get
            {
                return VContext.InstanceId + "_LastZoomColumn";
            }
        }

        /// <summary>
        /// Get the Review Key
        /// </summary>
        public int ReviewKey
        {
            get
            {
                // Yields 0 when no component is registered under m_Review, otherwise the key of
                // the review currently loaded. The paging handlers pass this value to the plan
                // copy child's ResetReview.
                int currKey = 0;
                if (CompList.GetById<IReview>(m_Review) != null)
                {
                    IReview review = CompList.GetById<IReview>(m_Review);
                    if (review != null)
                    {
                        currKey = review.ReviewKey;
                    }
                }
                return currKey;
            }
        }
        #endregion Public Methods

        #region Virtual Property Overrides
        /// <summary>
        /// Gets the URL of the InfoViewerApplet page.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                // Both the base applet and InitView refer to the same results page.
                return PagePath + "/PlanReviewRecordResult.aspx";
            }
        }

        /// <summary>
        /// Gets the PopupDelegate source state value retrieved
        /// from VisualContext state.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // Session key under which the id of the control that opened a popup is kept.
                // PopupClosed reads it to know where the chosen value goes and removes it, so each
                // popup writes back at most once.
                return VContext.InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// Gets/Sets the review type that is currently retrieved from the state. 
        /// The value is a concatination of the application type and review type for
        /// an assigned review.  
        /// Used to caculate the appropriate access base on context.
        /// </summary>
        protected string CurrentReviewType
        {
            get
            {
                // The value has the form "appType/revType", built in SetAccessFromReviewType; for
                // example application type "RES" and review type "BLD" give "RES/BLD". It is null
                // until that method first runs.
                return (string)GetStateValue("CurrentReviewType");
            }
            set
            {
                SaveStateValue("CurrentReviewType", value);
            }
        }

        /// <summary>
        /// Gets the access base path for this applet.
        /// </summary>
        public string BaseAccessPath
        {
            get
            {
                // Splits the stored "appType/revType" at '/'; "RES/BLD" gives
                // "CDR/Planning/Application Types/RES/Review/BLD/Record Review Results/". Before
                // any review type has been stored, the result is null.
                if (CurrentReviewType != null)
                {
                    string appTypeCode = CurrentReviewType.Split(new char[] { '/' })[0];
                    string revTypeCode = CurrentReviewType.Split(new char[] { '/' })[1];

                    return "CDR/Planning/Application Types/" + appTypeCode + "/Review/" + revTypeCode + "/Record Review Results/";
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Access Type for this assigned review workList.
        /// </summary>
        public string AccessType
        {
            get
            {
                // Fixed access type name for this applet, independent of the loaded review.
                return "RecordResult";
            }
        }

        /// <summary>
        /// Retrieve state settings.
        /// </summary>
        /// <returns>Returns the results object </returns>
        protected override Result RetrieveStateSettings()
        {
            // No settings of its own are read; the base result is returned unchanged.
            Result res = Result.Success;

            // Get common settings.
            res = base.RetrieveStateSettings();

            return res;
        }

        /// <summary>
        /// Save settings to the state.
        /// </summary>
        /// <param name="final">Flag to indicate if session is being closed; ie no
        /// further messages will be processed.</param>
        protected override void SaveStateSettings(bool final)
        {
            // Save common settings.
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Cleans up the state settings for the exiting session.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then the applet's own unprefixed state keys are cleared,
            // including CurrentReviewType so the next session recomputes tab access.
            base.CleanUpStateSettings();

            ClearStateValue("CurrentPage");
            ClearStateValue("CurrentReviewType");
            ClearStateValue("InfoViewerGridName");
            ClearStateValue("InfoViewerInitVal");
            ClearStateValue("InfoViewerComponentName");
            ClearStateValue("LastZoomColumn");
            ClearStateValue(SessionPopupSource);
            ClearStateValue("IsZoomView");
            ClearStateValue(UPDATED);
            ClearStateValue("CurrentAction");

            // if zoom view was called from InfoViewerDefaultApplet
            VContext.Session.Remove(SessionPopupSource);
            VContext.Session.Remove(GridName);
            VContext.Session.Remove(ZoomColumn);
            VContext.Session.Remove(ComponentName);
            VContext.Session.Remove(InitialValue);
        }
        #endregion Virtual Property Overrides

        /// <summary>
        /// Sets the default values for applet.
        /// </summary>
        /// <returns>Returns the results object </returns>
        protected override Result SetDefaultValues()
        {
            // Validation is switched off while defaults are set. CompList is emptied and refilled
            // with three fresh components: a Review under m_Review, a second Review under
            // m_PlanReReview and a ReviewProblem under m_PlanResolutionInfo. SaveReview needs all
            // three; if NewComponent returns null the id stays unregistered and the handlers that
            // test for null do nothing.
            Result res = Result.Success;
            PageValidationMode = PageValidationMode.None;
            try
            {
                // Set base defaults.
                res = base.SetDefaultValues();

                // clear collections before loading
                if (CompList != null)
                {
                    // Clearing first keeps a repeated default setup from registering the same ids
                    // twice.
                    CompList.Clear();
                }
                IReview currReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Planning.Review", null, CurrentUser);
                if (currReview != null)
                {
                    CompList.Add(currReview, m_Review);
                }
                IReview currPlanReReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Planning.Review", null, CurrentUser);
                if (currPlanReReview != null)
                {
                    CompList.Add(currPlanReReview, m_PlanReReview);
                }
                IReviewProblem resolution = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewProblem", null, CurrentUser);
                if (resolution != null)
                {
                    CompList.Add(resolution, m_PlanResolutionInfo);
                }
                // Updated starts as false here, which is what the close handlers cast and pass on.
                SaveStateValue(UPDATED, false);
            }
            catch (Exception exc)
            {
                // Any exception is shown in an error box; res still holds the base result.
                OpenErrorBox(exc);
            }
            return res;
        }

        #region Replacement Methods

        /// <summary>
        /// Gets the business object page collection for the main applet.
        /// </summary>
        /// <param name="coll">The collection of BusObjPageItems that is returned.</param>
        /// <returns>Returns the results object </returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection coll)
        {
            // One page item binds the results page to the planning application business object
            // under component id m_Review.
            coll = new BusObjPageCollection();
            coll.Add(new BusObjPageItem("PlanReviewRecordResult.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Review ));
            return Result.Success;
        }

        /// <summary>
        /// Disable the Save button
        /// </summary>
        /// <param name="Disable">whether to disable</param>
        /// <returns>Result</returns>
        private Result DisableSaveButton(bool Disable)
        {
            // Disables or enables both btnAssignReview and btnSaveClose on the
            // nbPlanReviewRecordResult bar; each command's result is added into res.
            Result res = Result.Success;
            res += Page.AddCommand(new CmdSetInternalButtonDisabled("nbPlanReviewRecordResult", "btnAssignReview", Disable));
            res += Page.AddCommand(new CmdSetInternalButtonDisabled("nbPlanReviewRecordResult", "btnSaveClose", Disable));
            return res;
        }

        /// <summary>
        /// Walks through the control collection to find Navigation Bar control
        /// since it is present only on the Record Code Violation page
        /// otherwise would cause an error in the call stack
        /// </summary>
        /// <param name="cont"></param>
        /// <returns></returns>
        private NavigationBar findNavBar(Control cont)
        {
            if (cont is NavigationBar)
                return cont as NavigationBar;

            if (cont.HasControls())
            {
                for (int i = 0; i < cont.Controls.Count; i++)
                {
                    NavigationBar foundBar = findNavBar(cont.Controls[i]);
                    if (foundBar != null)
                        return foundBar;
                }
            }
            return null;
        }

        /// <summary>
        /// Initialises the InfoViewer.
        /// </summary>
        /// <param name="objKey">The review key.</param>
        /// <returns>Returns the results object </returns>
        public override Result InitView(object objKey)
        {
            // objKey must be a boxed int; any other type throws on the cast and lands in the
            // catch, which shows an error box. The review is loaded with its collections, the
            // planning application is loaded only for keys above 1, then the page opens and
            // CurrentPage is stored.
            Result res = Result.Success;
            try
            {
                // load popup window for callbacks
                int reviewKey = (int)objKey;
                // IsZoomView is defaulted only when absent, so a flag already saved by
                // InitView(object[]) survives.
                if (GetStateValue("IsZoomView") == null)
                {
                    SaveStateValue("IsZoomView", false);
                }
                // Records the grid name, review key, component id and zoom column before the
                // review is loaded.
                InitInfoViewer(reviewKey, m_Review);
                IReview currReview = (IReview)CompList.GetByID(m_Review);
                currReview.ReviewKey = reviewKey;
                // Set before LoadByKey so that it applies to this load.
                currReview.ProcessCollectionsRecursively = true;

                res = currReview.LoadByKey();

                if (res.IsSuccess)
                {
                    // An application key of 0 or 1 skips loading the application;
                    // OnApplicationViewer uses the same threshold.
                    if (currReview.PlanningApplication.PlanningApplicationKey > 1)
                        currReview.PlanningApplication.LoadByKey();

                    // Open the window
                    res = OpenWindow(PagePath + "/PlanReviewRecordResult.aspx", 800, 636);

                    // Save the currently displayed page for future reference
                    SaveStateValue("CurrentPage", "PlanReviewRecordResult.aspx");

                }
                else
                {
                    // A failed load is turned into an exception so the catch shows it; res still
                    // holds the failing result and is returned.
                    throw new Exception(res.Description);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Initializes the view from child procedure call.
        /// </summary>
        /// <param name="oParam">Object containing a Review Key, and if the view if for zoom view.
        /// <example>InitView(new object[]{reviewKey}, new object[]{reviewKey, isZoom})</example></param>
        /// <returns>Returns the results object </returns>
        public Result InitView(object[] oParam)
        {
            // oParam[0] is the review key; an optional second element is the zoom flag, saved
            // before delegating. reviewKey is an int, which cannot convert to object[], so the
            // call binds to InitView(object) and does not recurse.
            Result result = Result.Success;
            if (oParam != null)
            {
                int reviewKey = (int)oParam[0];
                if (oParam.Length == 2)
                {
                    SaveStateValue("IsZoomView", (bool)oParam[1]);
                }
                result = InitView(reviewKey);
            }
            else
            {
                // A null array returns an error result and no window is opened.
                result = new Result(3485002, ResultSeverity.Error, "No Review Key Provided");
            }
            return result;
        }

        /// <summary>
        /// Handles the previous key event.
        /// </summary>
        /// <param name="val">The key for next data in the list of records.</param>
        /// <param name="windowClosed">if if set to <c>true</c> [window closed].</param>
        /// <returns>Returns the results object </returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            // A non-string val is taken as the new review key: the review is reloaded and the save
            // button re-evaluated with cameFromNextPrevious true. The base then pages, and only
            // while the result stays successful are the plan copy child reset and the attachment,
            // application detail and review detail access set, in that order.
            Result dRes = Result.Success;

            // A string val skips the reload and the access re-evaluation; only the base handler
            // and the later steps act on it.
            if (!(val is string))
            {
                // reload the applet with new facilitykey values
                IReview currReview = (IReview)CompList.GetByID(m_Review);
                if (currReview != null)
                {
                    currReview.ReviewKey = (int)val;
                    currReview.LoadByKey();
                }

                dRes += SetAccessFromReviewType(true);
            }

            dRes += base.InfoPreviousButtonClicked(val, windowClosed);

            if (dRes.IsSuccess)
            {
                VisualDelegate child = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (child != null)
                {
                    // The child receives the key of the review just loaded above, read back
                    // through ReviewKey.
                    dRes += CallChildApplet(child, "ResetReview", ReviewKey);
                }
            }

            if (dRes.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (dRes.IsSuccess)
            {
                // Assignment, not +=, so from here dRes carries only the latest access step's
                // result.
                dRes = SetAccessOnApplicationDetailArea();
            }

            if (dRes.IsSuccess)
            {
                dRes = SetAccessOnReviewDetailArea();
            }

            return dRes;
        }

        /// <summary>
        /// Handles the last button event.
        /// </summary>
        /// <param name="val">The key for next data in the list of records.</param>
        /// <param name="windowClosed">if if set to <c>true</c> [window closed].</param>
        /// <returns>Returns the results object </returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            // Mirrors InfoPreviousButtonClicked step for step, only calling the base next handler
            // instead.
            Result dRes = Result.Success;

            if (!(val is string))
            {
                // reload the applet with new facilitykey values
                IReview currReview = (IReview)CompList.GetByID(m_Review);
                if (currReview != null)
                {
                    currReview.ReviewKey = (int)val;
                    currReview.LoadByKey();
                }

                dRes += SetAccessFromReviewType(true);
                }

            dRes += base.InfoNextButtonClicked(val, windowClosed);

            if (dRes.IsSuccess)
            {
                VisualDelegate child = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (child != null)
                {
                    dRes += CallChildApplet(child, "ResetReview", ReviewKey);
                }
            }

            if (dRes.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (dRes.IsSuccess)
            {
                dRes = SetAccessOnApplicationDetailArea();
            }

            if (dRes.IsSuccess)
            {
                dRes = SetAccessOnReviewDetailArea();
            }

            return dRes;
        }

        /// <summary>
        /// Handles the first load event.
        /// </summary>
        /// <returns>Returns the results object </returns>
        protected override Result InitialLoad(string id)
        {
            // Handle the initial load events if we dont find any state info.
            Result res = Result.Success;

            // Load all of the tabs first
            res += base.InitialLoad(id);

            // Only the base load runs for an explicit id.
            return res;
        }

        /// <summary>
        /// Handles the first load event.
        /// </summary>
        /// <returns>Returns the results object </returns>
        protected override Result InitialLoad()
        {
            // Handle the initial load events if we dont find any state info.
            Result res = Result.Success;
            // Tabs are loaded only when CurrentPage is the results page stored by InitView; for
            // the re-review and resolve pages nothing is loaded here and Success is returned.
            string currPage = "";

            currPage = (string)GetStateValue("CurrentPage");

            if (currPage.Length > 0 && currPage.CompareTo("PlanReviewRecordResult.aspx") == 0)
            {
                PlanReviewRecordResult currResultsPage = VContext.Page as PlanReviewRecordResult;
                TabPane tpResults = (TabPane)currResultsPage.FindControl("tpResultInfo");

                // Set the nav bars to load the content once the page is completed.
                foreach (Control c in tpResults.Controls)
                {
                    // Tab pages get the applet id and one of four user controls chosen by their
                    // Method name; a matching tab with any other Method gets the id but no content
                    // here.
                    TabPage currTP = c as TabPage;
                    // Only tabs bound to this applet get its instance id and lazily loaded user
                    // controls. Other tabs, and children that are no tab pages, are left alone.
                    if (currTP != null && currTP.Moniker == "Welririx.CDR.Planning.PlanReviewRecordResultApplet")
                    {
                        currTP.AppletId = VContext.InstanceId;
                        switch (currTP.Method)
                        {
                            case "Rule_swpResults":
                                res = currTP.LoadContent(PagePath + "/PlanRevRecResultsTabResults.ascx");
                                break;
                            case "Rule_swpProblems":
                                res = currTP.LoadContent(PagePath + "/PlanRevRecResultsTabProblems.ascx");
                                break;
                            case "Rule_swpConditions":
                                res = currTP.LoadContent(PagePath + "/PlanRevRecResultsTabConditions.ascx");
                                break;
                            case "Rule_swpLog":
                                res = currTP.LoadContent(PagePath + "/PlanRevRecResultsTabLog.ascx");
                                break;
                        }
                    }
                }

                // Set the what is initially loaded
                res = base.InitialLoad();

                // Set access based on review type
                res += SetAccessFromReviewType(false);
            }

            return res;
        }

        /// <summary>
        /// Initialise New InfoViewer popup applet parameter Values that can be passed to applet.
        /// </summary>
        /// <param name="key">Unique key to open applet with.</param>
        /// <param name="componentName">Name of instance to connect to.</param>
        /// <returns>Returns the results object </returns>
        public override Result InitInfoViewer(object key, string componentName)
        {
            // save grid value
            SaveStateValue("InfoViewerGridName", GetDecoratedName("gPlanReviews"));

            // facilitykey
            SaveStateValue("InfoViewerInitVal", key);

            // componentname
            SaveStateValue("InfoViewerComponentName", componentName);

            // zoom_Default caption
            SaveStateValue("LastZoomColumn", "Review.ReviewKey");

            // All four values go under unprefixed state keys that CleanUpStateSettings clears; the
            // zoom column is always Review.ReviewKey and the method always reports success.
            return Result.Success;
        }

        #endregion

        #region Values Sent to Tabs

        /// <summary>
        /// Loads the Review Details tab.
        /// </summary>
        /// <param name="keys">List of keys for Review Details.</param>
        /// <returns>Returns the results object </returns>
        public Result Rule_swpReviewDetails(params object[] keys)
        {
            // keys[0] is the tab page id and must be a string. The review detail grid exists only
            // after FillTab has loaded the control, so its access is applied afterwards and only
            // on success.
            Result res = Result.Success;

            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewReviewDetails.ascx");

            if (res.IsSuccess)
            {
                res = SetAccessOnReviewDetailArea();
            }

            return res;
        }

        /// <summary>
        /// Loads the Application Details page.
        /// </summary>
        /// <param name="keys">List of keys for Application Details.</param>
        /// <returns>Returns the results object </returns>
        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            // Same pattern as the review details tab: fill first, then set grid access once the
            // grid exists.
            Result res = Result.Success;

            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewApplicationDetails.ascx");

            if (res.IsSuccess)
            {
                res = SetAccessOnApplicationDetailArea();
            }

            return res;
        }

        /// <summary>
        /// Loads the comments tab.
        /// </summary>
        /// <param name="keys">List of keys for comments.</param>
        /// <returns>Returns the results object </returns>
        public Result Rule_swpComments(params object[] keys)
        {
            Result res = Result.Success;

            // Comments need no access step after filling.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanRevRecResultsTabComments.ascx");

            return res;
        }

        /// <summary>
        /// Loads the Plan Tracking Tab.
        /// </summary>
        /// <param name="keys">List of keys for the PlanTrackingTab.</param>
        /// <returns>Returns the results object </returns>
        public Result Rule_swpPlanTracking(params object[] keys)
        {
            Result res = Result.Success;

            // Plan tracking visibility is already decided in SetAccessOnTabPanes, so only the fill
            // is done here.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewPlanTrackingTab.ascx");

            return res;
        }

        /// <summary>
        /// Loads the Attachments.
        /// </summary>
        /// <returns>Returns the results object </returns>
        private Result ReloadAttachments()
        {
            Result res = Result.Success;

            res = FillTab("tpResultInfo", "tpgAttachments", PagePath + "/PlanReviewAttachmentsTab.ascx");

            return res;
        }

        /// <summary>
        /// Loads the Attachments.
        /// </summary>
        /// <param name="keys">List of keys for attachments.</param>
        /// <returns>Returns the results object </returns>
        public Result Rule_swpAttachments(params object[] keys)
        {
            Result res = Result.Success;

            // Attachment access is applied only after a successful fill, when the attachments
            // control can be found.
            res = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewAttachmentsTab.ascx");
            if (res.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }
            return res;
        }
        #endregion Tabs

        #region Record Review Results

        /// <summary>
        /// Handles the Result code popup.
        /// </summary>
        /// <returns>Returns the results object </returns>
        public Result OnResultCodePopup()
        {
            // A new review result component is prefilled with the code typed into ebReviewResult.
            // The source control id goes into the session, and the result-code popup is opened
            // with that result and a one-item review collection; PopupClosed handles the return.
            // With no review registered, nothing opens and Success is returned.
            Result result = Result.Success;

            IReviewResult currReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewResult", null, CurrentUser);

            if (currReviewResult != null)
            {
                currReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");
            }

            IReview currReview = (IReview)CompList.GetByID(m_Review);

            if (currReview != null)
            {
                // Must be stored before the popup opens, because PopupClosed reads and removes
                // this entry.
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                IReviewCollection currReviews = (IReviewCollection)NewComponent("Welririx.CDR.Planning.ReviewCollection");
                currReviews.Add(currReview);
                result = CallChildApplet("Welririx.CDR.Planning.PlanReviewResultCodePopupApplet", new EventDelegate(PopupClosed),
                    currReviewResult, currReviews);
            }

            return result;
        }

        /// <summary>
        /// Handles the popup closing event.
        /// </summary>
        /// <param name="info">The information to return to the nominated control.</param>
        /// <returns>Returns the results object </returns>
        public Result PopupClosed(params object[] info)
        {
            // Accepts two return shapes. A GridState first value writes its selected key into the
            // saved source control and returns that call's result. Any other first value is
            // written as text. Either way the session entry is removed; with no info or no saved
            // source nothing changes.
            if ((info != null) && (info.Length > 0) && (info[0] is GridState))
            {
                // the source of the popup is saved
                if (VContext.Session[SessionPopupSource] != null)
                {
                    // don't attempt to perform to window
                    PerformToWindow = false;

                    string source = (string)VContext.Session[SessionPopupSource];

                    VContext.Session.Remove(SessionPopupSource);

                    GridState gGridState = (GridState)info[0];

                    // A null selected key leaves the control unchanged, though the session entry
                    // has already been removed.
                    if (gGridState.SelectedKey != null)
                     {
                        // for popup as filter having key and value component
                        return SetControlValue(source, Converter.CastToString(gGridState.SelectedKey));
                    }
                }
            }
            else if ((info != null) && (info.Length > 0) && (VContext.Session[SessionPopupSource] != null))
            {
                // the source of the popup is saved
                string source = (string)VContext.Session[SessionPopupSource];

                VContext.Session.Remove(SessionPopupSource);

                // Here the first value is written with ToString, and its result is not returned.
                SetControlValue(source, info[0].ToString());
            }

            return Result.Success;
        }

        /// <summary>
        /// Handles the cancel button event.
        /// </summary>
        public void OnRecordResultCancel()
        {
            // Drops all components before closing, and no updated flag is passed.
            CompList.Clear();
            CloseView();
        }

        /// <summary>
        /// Handles the OnClick event of the btnClose control.
        /// </summary>
        public Result OnCancelClick()
        {
            // Tells the caller whether a save happened. The cast relies on Updated having been set
            // by SetDefaultValues.
            bool bUpdated = (bool)GetStateValue(UPDATED);
            return CloseModalView(bUpdated );
        }

        /// <summary>
        /// Handles the re review okay message
        /// </summary>
        /// <returns></returns>
        public Result OnReReviewOkay()
        {
            // Runs only if page validation passes. The re-review is marked assigned only when
            // AssignedTo has an EmployeeID that is neither empty nor a single space; "" or " "
            // gives false. It then sets Updated and closes the modal passing SaveReview. Failed
            // validation returns Success and leaves the modal open.
            Result res = Result.Success;
            bool bSuccess = true;

            if (ValidatePageControls())
            {
                IReview currReReview = (IReview)CompList.GetByID(m_PlanReReview);
                if (currReReview != null)
                {
                    if (currReReview.AssignedTo != null &&
                        currReReview.AssignedTo.EmployeeID.Length > 0 &&
                        currReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                        currReReview.IsAssigned = true;
                    else
                        currReReview.IsAssigned = false;
                    if (bSuccess)
                    {
                        SaveStateValue(UPDATED, true);
                        res = CloseModalView("SaveReview", false, false);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Handles the resolve info okay message
        /// </summary>
        /// <returns></returns>
        public Result OnResolveOkay()
        {
            // After validation, Updated is set and the modal closed with the same SaveReview name
            // as the re-review okay handler.
            Result res = Result.Success;

            if (ValidatePageControls())
            {
                SaveStateValue(UPDATED, true);
                res = CloseModalView("SaveReview", false, false);
            }

            return res;
        }

        /// <summary>
        /// Handles the save button from the record review results applet.
        /// </summary>
        /// <param name="bUseDefault">Determines if review is using Default Review Task.</param>
        /// <param name="bCloseProblem">Closing problem may need to reload grid.</param>
        /// <returns></returns>
        public Result SaveReview(bool bUseDefault, bool bCloseProblem)
        {
            // Records the result using the re-review and problem components; all three components
            // must exist, otherwise nothing happens and Success is returned. On success, a stored
            // CurrentAction of "Save&Close" sets Updated and closes the view, while any other
            // value or none reloads the problem grids.
            Result res = Result.Success;

            // get review component
            IReview currReview = (IReview)CompList.GetByID(m_Review);
            IReview currReReview = (IReview)CompList.GetByID(m_PlanReReview);
            IReviewProblem currResolution = (IReviewProblem)CompList.GetByID(m_PlanResolutionInfo);

            if (currReview != null && currReReview != null && currResolution != null)
            {
                try
                {
                    res = currReview.RecordReviewResult(currReReview, currResolution);

                    if (res.IsSuccess)
                    {
                        // CurrentAction is the value OnRecordResultSave stored before opening the
                        // modal that led here.
                        if (GetStateValue("CurrentAction") != null)
                        {
                            string currAction = Converter.CastToString(GetStateValue("CurrentAction"));
                            if (currAction.Equals("Save&Close"))
                            {
                                SaveStateValue(UPDATED, true);
                                res += OnClose();
                            }
                            else
                            {
                                ReloadProblemsGrid();
                            }
                        }
                        else
                        {
                            ReloadProblemsGrid();
                        }
                    }
                }
                catch (Exception e)
                {
                    // On an exception the review's transaction is rolled back and res becomes the
                    // rollback result, then the error is shown.
                    res = currReview.RollBackTransaction();
                    OpenErrorBox(e);
                }
            }

            return res;
        }

        /// <summary>
        /// Handles the Save & Close button event from the Record Code Violation page.
        /// </summary>
        /// <returns></returns>
        /// <remarks>Button is hidden from the corresponding Record Code Violation tab panes,
        /// so the only source of event is the Record Code Violation page, but no harm in checking
        /// where it came for sanity's sake
        /// </remarks>
        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result res = Result.Success;

            // The "Save&Close" argument makes the save close the view on success instead of
            // showing a message.
            res += OnRecordResultSave("Save&Close");

            return res;
        }

        /// <summary>
        /// Handles the record result save button click event.
        /// </summary>
        /// <param name="objValues">values to help decide which button clicked</param>
        public Result OnRecordResultSave(params object[] objValues)
        {
            // The result code is checked against the review type's filter codes; if it is invalid,
            // a validation message is set and the save is blocked. After page validation, the
            // result definition is loaded and its ResultAction picks one of three paths: a
            // re-review modal, resolving a problem, or a direct record.
            Result res = Result.Success;
            string strSaveSuccess = "RecordResultSuccess";

            IReview currReview = (IReview)CompList.GetByID(m_Review);
            if (currReview != null)
            {
                bool bResultCodeValid = true;

                // An empty or blank code skips the filter check, but the non-empty test below
                // still blocks the save.
                if (currReview.ReviewResult.Code.Trim() != "")
                {
                    bool check = CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.ReviewResult, currReview.ReviewType.ReviewTypeKey,
                        currReview.ReviewResult.Code, CurrentUser);
                    if (check == false)
                    {
                        string controlCaption = "Invalid Review Result";
                        res += SetValidationMessage(GetDecoratedName("ebReviewResult"),controlCaption);
                        bResultCodeValid = false;
                    }
                 }

                if (ValidatePageControls())
                {
                    // Example: a code of "" fails the Length test and " " fails the single-space
                    // test, so neither records anything and res stays as set above.
                    if (bResultCodeValid && currReview.ReviewResult.Code.Length > 0 && currReview.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        string currAction = NullDefault.StringDefault;
                        // Without arguments, currAction keeps its default, so the success paths
                        // show a message instead of closing. The CurrentAction state also keeps
                        // whatever an earlier save stored, and SaveReview reads that state later.
                        if (objValues != null && objValues.Length > 0)
                        {
                            currAction = Converter.CastToString(objValues[0]);

                            if (currAction.Equals("Save&Close"))
                            {
                                SaveStateValue("CurrentAction", "Save&Close");
                            }
                            else
                            {
                                SaveStateValue("CurrentAction", "Save");
                            }
                        }
                        // Open problems are counted before anything is recorded; the count decides
                        // whether the resolve dialog is needed.
                        bool bOpenProblemExists = false;

                        if (currReview.GetOpenProblemCount() > 0)
                            bOpenProblemExists = true;

                        // A blank or whitespace ResultBy is filled with the current user's
                        // employee id.
                        if (string.IsNullOrWhiteSpace(currReview.ResultBy.EmployeeID))
                            currReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;

                        // ResultAction and AutoResolveProblem are read only after this load; a
                        // failed load skips every branch and returns its result.
                        res = currReview.ReviewResult.LoadByKey();

                        //Pop up the schedule re-review dialog for results that require 
                        //a schedule re review
                        if (res.IsSuccess && currReview.ReviewResult.ResultAction == PlanningReviewResultAction.ReReview)
                        {
                            // A re-review result records nothing yet. It opens the scheduling
                            // modal and returns; recording happens in SaveReview after
                            // OnReReviewOkay. The stored CurrentPage stops InitialLoad from
                            // loading the results tabs for this modal.
                            res = OpenModalWindow(PagePath + "/PlanReReview.aspx", 500, 636, "Schedule Re-Review");
                            SaveStateValue("CurrentPage", "PlanReReview.aspx");
                            return res;
                        }
                        else if (res.IsSuccess && currReview.ReviewResult.ResultAction == PlanningReviewResultAction.Resolve)
                        {
                            // Resolve with no auto-resolve code and at least one open problem
                            // opens the resolve modal. With no open problems it falls through and
                            // records a problem whose resolution code is that empty code.
                            if (string.IsNullOrEmpty(currReview.ReviewResult.AutoResolveProblem.Code.Trim()))
                            {
                                if (bOpenProblemExists)
                                {
                                    res = OpenModalWindow(PagePath + "/PlanReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    SaveStateValue("CurrentPage", "PlanReviewResolveInfo.aspx");
                                    return res;
                                }
                            }
                            //Create Review problem object that will be used to inform the user of
                            //any error,warning or conditions
                            IReviewProblem resolution = NewComponent<IReviewProblem>();
                            if (resolution != null)
                            {
                                resolution.Resolution.Code = currReview.ReviewResult.AutoResolveProblem.Code;
                                resolution.ResolutionDate = System.DateTime.Now;
                                res = currReview.RecordReviewResult(null, resolution);
                                if (res.IsSuccess)
                                {
                                    // After a successful record the page is flagged clean and
                                    // Updated is set, so closing reports the change.
                                    IsClean = true;
                                    SaveStateValue(UPDATED, true);
                                    if (currAction.Equals("Save&Close"))
                                    {
                                        res = OnClose();
                                    }
                                    else
                                    {
                                        OpenMessageBox(LoadLocalString(strSaveSuccess));
                                        res = ReloadProblemsGrid();
                                    }
                                }
                            }
                            else
                            {
                                res = OpenMessageBox("Cannot create ReviewProblem Component");
                            }
                        }
                        else if (res.IsSuccess)
                        {
                            // Any other result action records the review alone, with no re-review
                            // or problem.
                            res = currReview.RecordReviewResult();
                            if (res.IsSuccess)
                            {
                                bool isZoom = false;

                                if (GetStateValue("IsZoomView") != null)
                                {
                                    isZoom = (bool)GetStateValue("IsZoomView");
                                }

                                IsClean = true;
                                SaveStateValue(UPDATED, true);

                                if (currAction.Equals("Save&Close"))
                                {
                                    res += OnClose();
                                }
                                else
                                {
                                    OpenMessageBox(LoadLocalString(strSaveSuccess));
                                    ReloadProblemsGrid();
                                }
                            }
                        }

                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Calls ReloadProblemsGrid on every child delegate with the problem grid applet moniker,
        /// through a VisualContext built from this instance and the child's applet id. Results are
        /// added together; with no such child, Success is returned.
        /// </summary>
        public Result ReloadProblemsGrid()
        {
            Result res = Result.Success;

            foreach (VisualDelegate child in ChildDelegates)
            {
                if (child.Moniker.Equals("Welririx.CDR.Planning.PlanReviewProblemGridApplet"))
                {
                    res += CallEventProc(new VisualContext(VContext.InstanceId, VContext.Page, null, child.AppletID, child.Moniker, null, null), "ReloadProblemsGrid", null, true);
                }
            }

            return res;
        }


        /// <summary>
        /// Handles the close button event.
        /// </summary>
        public Result OnClose()
        {
            // The Updated flag tells the view that called this one whether to treat the data as
            // changed.
            bool bModified = (bool)GetStateValue(UPDATED);
            return CloseView(true, bModified );
        }

        /// <summary>
        /// Opens the application viewer applet.
        /// </summary>
        public Result OnApplicationViewer()
        {
            // The viewer opens as a child only for application keys above 1, the same threshold
            // InitView uses before loading the application.
            Result result = Result.Success;

            IReview currReview = (IReview)CompList.GetByID(m_Review);
            if (currReview != null)
            {
                // open inside the  panel
                if (currReview.PlanningApplication.PlanningApplicationKey > 1)
                    CallChildApplet("Welririx.CDR.Planning.PlanApplicationViewerApplet", null, currReview.PlanningApplication.PlanningApplicationKey);
            }

            return result;
        }

        /// <summary>
        /// Searches for a matching grid state for a grid.
        /// </summary>
        /// <param name="sGridID">The grid id to search for</param>
        /// <returns>A populated GridState or null</returns>
        private GridState FindGridState(string sGridID)
        {
            // Matches a control value key equal to the id or containing "_" plus the id;
            // "x_gridApplicationDetails" matches "gridApplicationDetails". Because IndexOf matches
            // anywhere in the key, the type check then keeps only GridState values. The first
            // match in enumeration order wins, and null is returned when none matches.
            string sNamingContainerGridID = "_" + sGridID;

            IDictionaryEnumerator oEnumerator = VContext.ControlValues.GetEnumerator();
            while (oEnumerator.MoveNext())
            {
                // Find a grid state key that is the Grid ID or ends with _<Grid_ID> ie the naming container
                if ((oEnumerator.Key.ToString() == sGridID) ||
                    (oEnumerator.Key.ToString().IndexOf(sNamingContainerGridID) != -1))
                {
                    // If the entry is a GridState return it, as this will have the control coordinates
                    if (oEnumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)oEnumerator.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Update the details grid.
        /// </summary>
        /// <param name="val">Parameter is not used.</param>
        /// <returns>Result</returns>
        public Result UpdateDetailsGrid(params object[] val)
        {
            // Refreshes only the application details grid, if its state is present; val is ignored
            // and the result is always Success.
            Result res = Result.Success;

            GridState ogsDetailsGrid = FindGridState("gridApplicationDetails");
            if (ogsDetailsGrid != null)
            {
                ogsDetailsGrid.Refresh(true);
            }

            return res;
        }

        public Result OnAddApplicationDetail()
        {
            // The popup gets the application type key, and its close is handled by
            // OnApplicationDetailPopupClosed; the source id is saved to the session first.
            Result result = Result.Success;
            IPlanningApplication application = ((IReview)CompList.GetByID(m_Review)).PlanningApplication;
            if (application != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ApplicationDetailsPopupAppletMoniker, new EventDelegate(OnApplicationDetailPopupClosed), new object[] { application.ApplicationType.ApplicationTypeKey });
            }

            return result;
        }

        public Result OnAddReviewDetail()
        {
            // The whole review object goes to the picker, and the close is handled by
            // OnReviewDetailPopupClosed.
            Result result = Result.Success;
            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ReviewDetailsPopupAppletMoniker, new EventDelegate(OnReviewDetailPopupClosed), new object[] { review });
            }

            return result;
        }

        /// <summary>
        /// val[2] carries the picked detail type key as text and must parse as an int. It requires
        /// the grid state, at least three values and a non-empty third one. A type the application
        /// already has is not added again: with key 7 already present, Success is returned with no
        /// change.
        /// </summary>
        public Result OnApplicationDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            int key;

            GridState ogsDetailsGrid = FindGridState("gridApplicationDetails");
            if ((ogsDetailsGrid != null) && (val.Length > 2) && (val[2].ToString().Length > 0))
            {
                bool bdetailExists = false;
                key = int.Parse(val[2].ToString());
                //go through and check if applicationDetail exists
                IPlanningApplication application =  ((IReview)CompList.GetByID(m_Review)).PlanningApplication;
                foreach (IApplicationDetail detail in application.ApplicationDetails)
                {
                    if (detail.ApplicationDetailType.ApplicationDetailTypeKey == key)
                    {
                        bdetailExists = true;
                        break;
                    }
                }

                if (!bdetailExists)
                {
                    // The new detail links to the application by key; only after
                    // AddApplicationDetail succeeds is it added to the in-memory list and the grid
                    // refreshed to show it.
                    IApplicationDetail newDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    newDetail.ApplicationDetailType.ApplicationDetailTypeKey = key;
                    newDetail.PlanningApplication.PlanningApplicationKey = application.PlanningApplicationKey;
                    result = newDetail.AddApplicationDetail();
                    if (result.IsSuccess)
                    {
                        application.ApplicationDetails.Add(newDetail);
                        ogsDetailsGrid.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same flow as the application detail close, but for review details: parse val[2], skip a
        /// type the review already has, otherwise add it and refresh the grid.
        /// </summary>
        public Result OnReviewDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            int key;

            GridState ogsReviewDetailsGrid = FindGridState("gridReviewDetails");
            if ((ogsReviewDetailsGrid != null) && (val.Length > 2) && (val[2].ToString().Length > 0))
            {
                bool bdetailExists = false;
                key = int.Parse(val[2].ToString());
                //go through and check if reviewDetail exists
                IReview review = (IReview)CompList.GetByID(m_Review);
                foreach (IReviewDetail detail in review.ReviewDetails)
                {
                    if (detail.ReviewDetailType.ReviewDetailTypeKey == key)
                     {
                        bdetailExists = true;
                        break;
                    }
                }

                if (!bdetailExists)
                {
                    // The new detail is linked to the review by key, and it is kept in memory only
                    // after AddReviewDetail succeeds.
                    IReviewDetail newDetail = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    newDetail.ReviewDetailType.ReviewDetailTypeKey = key;
                    newDetail.Review.ReviewKey = review.ReviewKey;
                    result = newDetail.AddReviewDetail();
                    if (result.IsSuccess)
                    {
                        review.ReviewDetails.Add(newDetail);
                        ogsReviewDetailsGrid.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The codes stay empty when no review is registered, and then nothing is changed. Each
        /// right needs both the type-based path and the status-based path; the non-short-circuit
        /// &amp; evaluates both checks.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result result = Result.Success;

            string strAPTypeCode = "";
            string strRevTypeCode = "";
            string strAPStatusCode = "";

            IReview review = (IReview)CompList.GetByID(m_Review);

            if (review != null)
            {
                strAPTypeCode = review.PlanningApplication.ApplicationType.ApplicationType;
                strRevTypeCode = review.ReviewType.Code;
                strAPStatusCode = review.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAPTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strRevTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strAPStatusCode.Trim()))
            {
                // Example: type "RES" and review type "BLD" check the RES/Review/BLD/Record Review
                // Results/View Attachments path together with the status path for the current
                // application status.
                bool bViewAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Attachments", "View Attachments") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Attachments", "View", "Status", strAPStatusCode);
                bool bAttachDeleteAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Attachments", "Delete") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Attachments", "Delete", "Status", strAPStatusCode);
                bool bAttachAddAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Attachments", "Add") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Attachments", "Add", "Status", strAPStatusCode);

                AttachmentsCtl attCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (attCtl != null)
                {
                    // When the control exists server-side, each access id becomes 0 when granted
                    // and -1 when denied.
                    attCtl.ViewAccessId = bViewAccess ? 0 : -1;
                    attCtl.DeleteAccessId = bAttachDeleteAccess ? 0 : -1;
                    attCtl.AddAccessId = bAttachAddAccess ? 0 : -1;
                }
                else
                {
                    // Otherwise the same rights are sent as client commands, followed by a button
                    // refresh so the control applies them.
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", bViewAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", bAttachDeleteAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", bAttachAddAccess));
                    result += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }

            return result;
        }

        /// <summary>
        /// Same two-part checks as for attachments, but under "View Application Details".
        /// </summary>
        private Result SetAccessOnApplicationDetailArea()
        {
            Result result = Result.Success;

            string strAPTypeCode = "";
            string strRevTypeCode = "";
            string strAPStatusCode = "";

            IReview review = (IReview)CompList.GetByID(m_Review);

            if (review != null)
            {
                strAPTypeCode = review.PlanningApplication.ApplicationType.ApplicationType;
                strRevTypeCode = review.ReviewType.Code;
                strAPStatusCode = review.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAPTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strRevTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strAPStatusCode.Trim()))
            {
                bool bViewAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Application Details", "View Application Details") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Application Details", "View", "Status", strAPStatusCode);
                bool bDetailDeleteAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Application Details", "Delete") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Application Details", "Delete", "Status", strAPStatusCode);
                bool bDetailAddAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Application Details", "Add") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Application Details", "Add", "Status", strAPStatusCode);

                string gridName = "gridApplicationDetails";

                Grid grdAppDtls = (Grid)FindControl(GetDecoratedName(gridName));
                if (grdAppDtls != null)
                {
                    // A server-side grid gets its access ids set to 0 when granted and -1 when
                    // denied.
                    grdAppDtls.ViewAccessID = bViewAccess ? 0 : -1;
                    grdAppDtls.DeleteAccessID = bDetailDeleteAccess ? 0 : -1;
                    grdAppDtls.AddAccessID = bDetailAddAccess ? 0 : -1;
                }
                else
                {
                    // Without a server-side grid, the client grid state's CanDelete and CanAdd are
                    // updated and the outer container is shown or hidden by view access. If no
                    // grid state exists, nothing changes.
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
                    if (gridState != null)
                    {
                        gridState.CanDelete = bDetailDeleteAccess;
                        gridState.CanAdd = bDetailAddAccess;

                        result += ShowControl(GetDecoratedName(gridName) + "_Outer", bViewAccess);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the application detail area under "View Review Details" for the review details
        /// grid.
        /// </summary>
        private Result SetAccessOnReviewDetailArea()
        {
            Result result = Result.Success;

            string strAPTypeCode = "";
            string strRevTypeCode = "";
            string strAPStatusCode = "";

            IReview review = (IReview)CompList.GetByID(m_Review);

            if (review != null)
            {
                strAPTypeCode = review.PlanningApplication.ApplicationType.ApplicationType;
                strRevTypeCode = review.ReviewType.Code;
                strAPStatusCode = review.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAPTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strRevTypeCode.Trim()) &&
                !string.IsNullOrEmpty(strAPStatusCode.Trim()))
            {
                bool bViewAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Review Details", "View Review Details") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Review Details", "View", "Status", strAPStatusCode);
                bool bDetailDeleteAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Review Details", "Delete") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Review Details", "Delete", "Status", strAPStatusCode);
                bool bDetailAddAccess = CurrentUser.HasAccess("CDR", "Planning", "Application Types", strAPTypeCode, m_Review, strRevTypeCode, "Record Review Results", "View Review Details", "Add") &
                    CurrentUser.HasAccess("CDR", "Planning", "Status Codes", m_Review, "Record Review Results", "View Review Details", "Add", "Status", strAPStatusCode);

                string gridName = "gridReviewDetails";

                Grid grdReviewDtls = (Grid)FindControl(GetDecoratedName(gridName));
                if (grdReviewDtls != null)
                {
                    grdReviewDtls.ViewAccessID = bViewAccess ? 0 : -1;
                    grdReviewDtls.DeleteAccessID = bDetailDeleteAccess ? 0 : -1;
                    grdReviewDtls.AddAccessID = bDetailAddAccess ? 0 : -1;
                }
                else
                {
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
                    if (gridState != null)
                    {
                        gridState.CanDelete = bDetailDeleteAccess;
                        gridState.CanAdd = bDetailAddAccess;

                        result += ShowControl(GetDecoratedName(gridName) + "_Outer", bViewAccess);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the tabpane and grid access based on the review type
        /// </summary>
        /// <param name="cameFromNextPrevious">Whether the call came from the next/previous buttons.</param>
        private Result SetAccessFromReviewType(bool cameFromNextPrevious)
        {
            // Builds "appType/revType". If it differs from the stored value, or none is stored, it
            // is stored and both tab visibility and the save button are recomputed. On the same
            // type, only paging recomputes the save button, and an initial load does nothing.
            // Example: stored "RES/BLD" and the next review also "RES/BLD" recomputes the save
            // button only; "RES/ELE" recomputes both.
            Result result = Result.Success;
            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {
                string appType = review.PlanningApplication.ApplicationType.ApplicationType;
                string revType = review.ReviewType.Code;

              // check if this review is different from the review visited previously, or
              // this is the first one
                if (CurrentReviewType == null || CurrentReviewType != appType + "/" + revType)
                {
                    CurrentReviewType = appType + "/" + revType;
                    result += SetAccessOnTabPanes(appType, revType);
                    // The save button is disabled unless HaveAccRight grants both this type path
                    // and the status path for the application's current status.
                    string reviewResultsAccPath = "CDR/Planning/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results";
                    string reviewResultsRQDAccPath = "CDR/Planning/Status Codes/Review/Record Review Results/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code;
                    bool disableSaveButton = !CurrentUser.HaveAccRight(reviewResultsAccPath, reviewResultsRQDAccPath);
                    DisableSaveButton(disableSaveButton);
                }
                else if (cameFromNextPrevious)
                {
                    string reviewResultsAccPath = "CDR/Planning/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results";
                    string reviewResultsRQDAccPath = "CDR/Planning/Status Codes/Review/Record Review Results/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code;
                    bool disableSaveButton = !CurrentUser.HaveAccRight(reviewResultsAccPath, reviewResultsRQDAccPath);
                    DisableSaveButton(disableSaveButton);
                }
            }
            return result;
        }

        private Result SetAccessOnTabSwap()
        {
            Result result = Result.Success;
            return result;
        }

        private Result SetAccessGridItems(String apType, String revType)
        {
            Result result = Result.Success;
            return result;
        }

        private Result SetAccessGridItemsInOnLoad(String apType, String revType)
        {
            Result result = Result.Success;
            return result;
        }
        /// <summary>
        /// Each of seven tabs is shown only when both its type path and its status path grant the
        /// right. The review is dereferenced without a check; its only caller has already confirmed
        /// it exists. Each CmdShowTab result is added into result.
        /// </summary>
        private Result SetAccessOnTabPanes(String apType, String revType)
        {
            Result result = Result.Success;
            bool bState;

            String accPath = "CDR/Planning/Application Types/" + apType + "/Review/" + revType + "/Record Review Results/";
            String rqdAccPath = "CDR/Planning/Status Codes/Review/Record Review Results/";

            IReview review = (IReview)CompList.GetByID(m_Review);

            bState = CurrentUser.HaveAccRight(accPath + "View Plan Copy/View Plan Copy",
                                                rqdAccPath + "View Plan Copy/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgPlanTracking", bState));

            bState = CurrentUser.HaveAccRight(accPath + "View Review Details/View Review Details",
                                                rqdAccPath + "View Review Details/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgReviewDetailsPage", bState));

            bState = CurrentUser.HaveAccRight(accPath + "View Application Details/View Application Details",
                                                rqdAccPath + "View Application Details/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplDetailsPage", bState));


            bState = CurrentUser.HaveAccRight(accPath + "View Attachments/View Attachments",
                                                rqdAccPath + "View Attachments/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", bState));

            bState = CurrentUser.HaveAccRight(accPath + "View Conditions/View Conditions",
                                                rqdAccPath + "View Conditions/View Conditions/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", bState));

            bState = CurrentUser.HaveAccRight(accPath + "View Log/View Log",
                                               rqdAccPath + "View Log/View Log/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", bState));


            bState = CurrentUser.HaveAccRight(accPath + "View Problems/View Problems",
                                                rqdAccPath + "View Problems/View Problems/View/Status/" + review.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgProblems", bState));

            return result;
        }

        #endregion Record Review Results

        #region Grid Button Events

        /// <summary>
        /// Event handler for when the the grid requests to have grid rows deleted.
        /// Assigned to the Grids on this page ie: Results, Reviews and Problems
        /// </summary>
        /// <param name="gs">The state of the grid whose rows are deleted</param>
        protected override Result DeleteGridRows(GridState gs)
        {
            // Each requested key of the two detail grids is handled on its own. The detail is
            // loaded, its type's access id is checked, and deletion needs the type-based delete
            // path plus the status path. Other grids go straight to the base delete, and res
            // reflects the last key processed.
            Result res = Result.Success;
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                // The loop walks a ToArray snapshot because the body clears and refills
                // DeletedKeys for each key.
                foreach (int key in gs.DeletedKeys.ToArray())
                {
                    IApplicationDetail deleteObject = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    deleteObject.ApplicationDetailKey = key;
                    res = deleteObject.LoadByKey();
                    if (res.IsSuccess)
                    {
                        int accessId = deleteObject.ApplicationDetailType.AccessItem.AccessId;
                        // Detail types whose access id is 0 or 1 are refused with the same message
                        // as a denied check, without looking up a path.
                        if ((accessId != 0) && (accessId != 1))
                        {
                            string strPath = "";
                            Result checkAccPath = CurrentUser.GetAccPath(accessId, ref strPath);
                            if (checkAccPath.IsSuccess)
                            {
                                // Replaces the last path segment with Delete: "X/Y/View" becomes
                                // "X/Y" and is checked as "X/Y/Delete".
                                int pos = strPath.LastIndexOf("/");
                                strPath = strPath.Remove(pos, strPath.Length - pos);
                                if (CurrentUser.HaveAccRight(strPath + "/Delete", "CDR/Planning/Status Codes/Application Detail/Delete/Status/" + deleteObject.PlanningApplication.PlanApplicationStatus.Code))
                                {
                                    // The base delete deletes the grid state's deleted keys, so
                                    // it is given this permitted key alone.
                                    gs.DeletedKeys.Clear();
                                    // The base delete removes whatever keys the grid state holds,
                                    // so only this permitted key is handed to it.
                                    gs.DeletedKeys.Add(key);
                                    res += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + deleteObject.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + deleteObject.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // The grid is refreshed once after all keys, so refused rows reappear.
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridReviewDetails") != -1)
            {
                // Mirrors the application detail branch, using review detail types and the review
                // detail status path.
                foreach (int key in gs.DeletedKeys.ToArray())
                {

                    IReviewDetail deleteObject = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    deleteObject.ReviewDetailKey = key;
                    res = deleteObject.LoadByKey();
                    if (res.IsSuccess)
                    {
                        int accessId = deleteObject.ReviewDetailType.AccessItem.AccessId;
                        if ((accessId != 0) && (accessId != 1))
                        {
                            string strPath = "";
                            Result checkAccPath = CurrentUser.GetAccPath(accessId, ref strPath);
                            if (checkAccPath.IsSuccess)
                            {
                                int pos = strPath.LastIndexOf("/");
                                strPath = strPath.Remove(pos, strPath.Length - pos);
                                if (CurrentUser.HaveAccRight(strPath + "/Delete", "CDR/Planning/Status Codes/Review/Review Detail/Delete/Status/" + deleteObject.Review.PlanningApplication.PlanApplicationStatus.Code))
                                {
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(key);
                                    res += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + deleteObject.ReviewDetailType.Description + " revection details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + deleteObject.ReviewDetailType.Description + " revection details.");
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                // Other grids use the base delete with their keys unchanged.
                res = base.DeleteGridRows(gs);
            }
            return res;
        }

        #endregion Grid Button Events

    }
}
