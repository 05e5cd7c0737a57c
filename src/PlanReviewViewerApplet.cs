/*
 * Drives a popup viewer for one planning review record, shown as a tabbed window. The InitView
 * overloads load the review into the shared "Review" component and then open the window.
 * InitialLoad fills the first tabs and applies access rights, which come from the application
 * type, the review type and the application's status. Rule_ handlers fill the other tabs on
 * demand. Next/Previous navigation reloads the review and applies access rights and milestone
 * constraints again. Several state values (HasAsset, CurrentRevType, IsZoomView,
 * IsCheckStatusGrid, InOriginalInitialLoad) and a per-instance session key link these calls, and
 * CleanUpStateSettings clears them.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Info viewer applet for a single review. Every method reaches the review through the
    /// component registered as "Review" in CompList by SetDefaultValues, so that component has to
    /// exist before most handlers run. Visibility and permissions are worked out on the server.
    /// Controls already in the page tree are changed directly; when they are not, client commands
    /// are queued through Page.AddCommand.
    /// </summary>
    public class PlanReviewViewerApplet : InfoViewerApplet
    {
        /// <summary>
        /// Whether the asset field may be shown. It is computed once and then cached in applet
        /// state. The value is true only when the Planning template setup has ShowAsset on and the
        /// current user holds the server licence named by m_Asset. The cache lasts until
        /// CleanUpStateSettings clears "HasAsset" or the setter overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A missing state value means this is the first read since the last clean-up. In
                // that case a fresh template setup is loaded rather than the one registered in
                // CompList.
                if (GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    // A new TemplateSetup component, keyed by product family, is created and
                    // loaded only for this check. It is separate from the instance that
                    // SetDefaultValues adds to CompList under m_TMPL.
                    ITemplateSetup templateSetup = NewComponent<ITemplateSetup>();
                    templateSetup.CDRProductFamily = CDRProductFamily.Planning;
                    templateSetup.LoadByKey();

                    bool HasAsset = templateSetup.ShowAsset
                                    && CurrentUser.HasPurchasedServerLicense(m_Asset);

                    // The result is cached so that later reads, such as the several checks in
                    // InfoNextPrevCheckConstraints, skip the template load and the licence lookup.
                    SaveStateValue("HasAsset", HasAsset);

                    return HasAsset;
                }

                // By this point the state value was written by this getter or by the setter, so it
                // holds a boxed bool and the unboxing cast succeeds.
                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Key of the review currently held in CompList, or 0 when no "Review" component is
        /// registered. Navigation and reload code pass this value to the plan copy child applet's
        /// ResetReview after the review has changed.
        /// </summary>
        public int ReviewKey
        {
            get
            {
                int nReviewKey = 0;
                IReview review = CompList.GetById<IReview>("Review");
                if (review != null)
                {
                    nReviewKey = review.ReviewKey;
                }
                return nReviewKey;
            }
        }

        #region Private and Protected variables

        /// <summary>
        /// m_TMPL is the CompList id of the TemplateSetup component. InitView only opens the window
        /// when a component is found under this id. NoSelectedReviewsLocalizedKey is the string key
        /// OnRecordResult looks up when no history row is selected.
        /// </summary>
        private const string m_REV = "Review";
        private const string m_TMPL = "TemplateSetup";
        private const string NoSelectedReviewsLocalizedKey = "NoSelectedReviews";

        private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;

		/// <summary>
		/// CompList id of the review component. Many methods use the literal "Review" instead of
		/// this constant, so both must stay the same string as the id registered in
		/// SetDefaultValues.
		/// </summary>
		private const string m_Review = "Review";

        /// <summary>
        /// The first two monikers create the detail components that DeleteGridRows and the
        /// popup-closed handlers load or add. The last two name the popup applets that
        /// OnAddApplicationDetail and OnAddReviewDetail open.
        /// </summary>
        private const string ApplicationDetailMoniker = "Welririx.CDR.Planning.ApplicationDetail";
        private const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";
        private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet";
        private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailsPopupApplet";

        /// <summary>
        /// Licence name passed to HasPurchasedServerLicense when HasAsset is computed.
        /// </summary>
        private const string m_Asset = "Asset Management";
        /// <summary>
        /// Fragment used by GetControlValContaining to find the history grid's GridState among the
        /// posted control values.
        /// </summary>
        private const string HistoryGridKey = "historyGrid";

        #endregion

        /// <summary>
        /// Session key unique to this applet instance, for example instance "abc" gives
        /// "abc_SOURCE". The popup openers store the triggering control's SourceID under it, and
        /// CleanUpStateSettings removes it from the session.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// The current "applicationType/reviewCode" pair, kept in applet state.
        /// SetAccessFromReviewType and the Next/Previous handlers write it, and BaseAccessPath
        /// reads it.
        /// </summary>
        protected string CurrentRevType
        {
            get
            {
                return (string)GetStateValue("CurrentRevType");
            }
            set
            {
                SaveStateValue("CurrentRevType", value);
            }
        }

        //Base access path
        public string BaseAccessPath
        {
            // Builds the view-review access prefix from CurrentRevType. For example
            // "Residential/Zoning" becomes "CDR/Planning/Application
            // Types/Residential/Review/Zoning/View Review/". It expects the slash-joined form that
            // this class writes and returns null before any review type has been recorded.
            get
            {
                if (CurrentRevType != null)
                {
                    string appType = CurrentRevType.Split('/')[0];
                    string revType = CurrentRevType.Split('/')[1];

                    return "CDR/Planning/Application Types/" + appType + "/Review/" + revType + "/View Review/";
                }

                return null;
            }
        }

        //Access type
        public string AccessType
        {
            // Fixed access type name exposed by this viewer.
            get
            {
                return "ReviewViewer";
            }
        }

        #region InfoViewerApplet Overrides

        /// <summary>
        /// Page opened by InitView, relative to the applet's PagePath.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/PlanReviewViewer.aspx";
            }
        }

        /// <summary>
        /// Allows editing only when the user holds both the application-type "Update" right for
        /// this review type and the status "Update" right for the application's current status. If
        /// either check fails, a localized "NoEditAccess" message box is shown instead of calling
        /// the base edit, and the message box's result is returned.
        /// </summary>
        public override Result InfoEditButtonClicked(string editID)
        {
            Result result = Result.Success;
            IReview review = (IReview)CompList.GetByID("Review");
            bool canEdit = true;
            // The two paths are built from the loaded review, so its application type, review type
            // and application status must be loaded before the edit button is used.
            string[] applTypeAccessPath = new string[] { "CDR", "Planning", "Application Types", review.PlanningApplication.ApplicationType.ApplicationType, "Review", review.ReviewType.Code, "View Review", "Update" };
            string[] statusAccessPath = new string[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "Update", "Status", review.PlanningApplication.PlanApplicationStatus.Code };

            //Check for the applicable access permissions
            canEdit = CurrentUser.HasAccess(applTypeAccessPath)
                    && CurrentUser.HasAccess(statusAccessPath);

            if (canEdit)
            {
                result = base.InfoEditButtonClicked(editID);
            }
            else
            {
                string errorMessage = "NoEditAccess";
                string localMessage = LoadLocalString(errorMessage);
                result = OpenMessageBox(localMessage);
            }

            return result;
        }

        /// <summary>
        /// Clears all viewer state written by this class, including the cached HasAsset flag and
        /// the popup source session entry. Any new state key added elsewhere in this class needs a
        /// matching clear here, or it will leak into the next review opened by this instance.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("ShowNextPrevButton");
            ClearStateValue("CurrentRevType");
            ClearStateValue("InOriginalInitialLoad");
            ClearStateValue("IsZoomView");
            ClearStateValue("IsCheckStatusGrid");
            VContext.Session.Remove(SessionPopupSource);
            ClearStateValue("HasAsset");
        }

        /// <summary>
        /// First-load sequence for the viewer page. It marks InOriginalInitialLoad, eagerly loads
        /// the site, problems and log tab contents, applies tab and button access from the review
        /// type, and then runs the base load. Afterwards it hides Next/Previous when the viewer was
        /// opened from the status grid.
        /// </summary>
        protected override Result InitialLoad()
        {

            Result result = Result.Success;

            #region "Original initial load" section

            // Makes InitialLoad(string), which the base load may call, skip its tab-swap access
            // step while this full load is in progress. It is cleared again before
            // base.InitialLoad below.
            SaveStateValue("InOriginalInitialLoad", true);

            // The page must be a PlanReviewViewer that contains the "tpApplInfo" tab pane; the
            // casts and FindControl here assume that layout.
            PlanReviewViewer objViewerPage = VContext.Page as PlanReviewViewer;

            //Performing for Tab controls

            TabPane objTabPane = (TabPane)objViewerPage.FindControl("tpApplInfo");

            // Only tab pages whose Moniker names this applet are claimed. They receive this
            // instance's id so that their events route back to it.
            foreach (Control objControl in objTabPane.Controls)
            {
                TabPage objTabPage = objControl as TabPage;

                //-- Set each TabPage's AppletMoniker and AppletId property, defer loading ContentPath and Control
                if (objTabPage != null && objTabPage.Moniker == "Welririx.CDR.Planning.PlanReviewViewerApplet")
                {
                    objTabPage.AppletId = VContext.InstanceId;

                    //Set user control's full path
                    switch (objTabPage.Method)
                    {
                        // The site tab is loaded before anything looks up ebAsset, because the
                        // edit box only exists in the page tree once the user control has been
                        // loaded.
                        case "Rule_swpSite":
                            result = objTabPage.LoadContent(PagePath + "/PlanReviewSiteTab.ascx");

                            // Hides the asset box on the server side when the template or licence
                            // does not allow assets. InitialLoadCheckConstraints may also hide it
                            // under a Page constraint.
                            if (!HasAsset)
                            {
                                EditBox assetEb = FindControl<EditBox>(GetDecoratedName("ebAsset"));

                                if (assetEb != null)
                                {
                                    assetEb.Visible = false;
                                }
                            }

                            // Applies milestone constraints to the site tab controls that were
                            // just loaded.
                            result += InitialLoadCheckConstraints("PlanReviewSiteTab"); break;

                        // Problems and log tabs are loaded eagerly as well, with no access or
                        // constraint step of their own.
                        case "Rule_swpProblems":
                            result = objTabPage.LoadContent(PagePath + "/PlanReviewProblemsTab.ascx"); break;

                        case "Rule_swpLog":
                            result = objTabPage.LoadContent(PagePath + "/PlanRevRecResultsTabLog.ascx"); break;
                    }
                }
            }

            //Perform access level checks
            result += SetAccessFromReviewType();

            // The flag is cleared before base.InitialLoad, so any InitialLoad(string) calls made
            // later do run the tab-swap access step.
            ClearStateValue("InOriginalInitialLoad");

            // The base load runs only after the tab contents and access commands have been set up.
            result += base.InitialLoad();

            // IsCheckStatusGrid is set by InitView(int) when the request came from a status grid.
            // In that case the Next/Previous buttons are hidden, and the flag is cleared so it
            // applies to one load only.
            if (result.IsSuccess && GetStateValue("IsCheckStatusGrid") != null)
            {
                if ((bool)GetStateValue("IsCheckStatusGrid") == true)
                {
                    var objBtNext = (Button)FindControl("btNext");
                    var objBtPrevious = (Button)FindControl("btPrevious");

                    if (objBtNext != null)
                        objBtNext.Visible = false;

                    if (objBtPrevious != null)
                        objBtPrevious.Visible = false;
                }

                ClearStateValue("IsCheckStatusGrid");
            }


            #endregion

            return result;

        }

        /// <summary>
        /// Per-tab load from the base class. The tab-swap access step runs only when the call does
        /// not come from inside InitialLoad(), which the "InOriginalInitialLoad" state value
        /// tracks.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;

            result += base.InitialLoad(id);

            if (GetStateValue("InOriginalInitialLoad") == null)
                result += SetAccessOnTabSwap();

            return result;
        }

        /// <summary>
        /// Opens the 900 by 636 viewer window, but only when the template setup component was
        /// registered by SetDefaultValues; otherwise it returns success without opening anything.
        /// IsZoomView is defaulted to false first because OnPlanRecordResults unboxes it without a
        /// null check.
        /// </summary>
        public override Result InitView()
        {
            Result result = Result.Success;

            if (GetStateValue("IsZoomView") == null)
            {
                SaveStateValue("IsZoomView", false);
            }

            ITemplateSetup templateSetup = (ITemplateSetup)CompList.GetByID(m_TMPL);
            if (templateSetup != null)
            {
                result = OpenWindow(PageUrl, 900, 636);
            }
            return result;
        }

        /// <summary>
        /// Entry point taking a boxed key. UnwrapArray reduces an array argument to its element,
        /// and Convert.ToInt32 accepts an int or a numeric string, so for example "57" dispatches
        /// to InitView(57).
        /// </summary>
        public override Result InitView(object key)
        {
            key = UnwrapArray(key);
            return InitView(Convert.ToInt32(key));
        }

        /// <summary>
        /// Handles a window.open jscall 
        /// </summary>
        /// <returns></returns>
		public Result InitView(int nAPPlanReviewKey)
		{
            // Opens the viewer on one review. It records the navigation context, loads the review
            // by primary key into the shared component, and then opens the window through the
            // parameter-less path. The status-grid flag is saved last so that InitialLoad can hide
            // the navigation buttons.
            Result result = Result.Success;

            // When the parent applet's id contains the plan tracking applet name, the
            // Next/Previous buttons are marked to be hidden.
            if (this.ParentDelegate != null && this.ParentDelegate.AppletID.Contains("Welririx.CDR.PlanTrackingApplet"))
            {
                SaveStateValue("ShowNextPrevButton", false);
            }

            // Handle the Id of the currently displayed permit
            InitInfoViewer(nAPPlanReviewKey, m_Review);

            //Load the Object with PK
            Welririx.Core.Business.IComponent objPlanReview = CompList.GetByID(m_Review);
            // The review component is loaded before the window opens, so the first page request
            // already sees the selected review.
            objPlanReview.PrimaryKey = nAPPlanReviewKey;
            objPlanReview.LoadByKey();

            //Handle the InitView function using the set state values
            result = InitView(new object[] { });

            // Marks the status-grid origin. InitialLoad reads this flag, hides Next/Previous and
            // then clears it.
            if (VContext.SourceID != null && VContext.SourceID.Contains("grevStatus"))
            {
                SaveStateValue("IsCheckStatusGrid", true);
            }

            return result;
        }

        /// <summary>
        /// Dispatcher for loosely typed arguments. No arguments, or more than two, just opens the
        /// window. One or two arguments are read as (key, optional zoom flag). For example ("42",
        /// true) sets IsZoomView to true and calls InitView(42). A null array is treated like an
        /// empty one.
        /// </summary>
        public Result InitView(params object[] val)
        {
            Result result = Result.Success;

            //Pass the relevent data here to handle result action
            if (val != null)
            {
                //If there is no parameter, just opens the main portal page.
                if (val.Length == 0 || val.Length > 2)
                {
                    if (GetStateValue("IsZoomView") == null)
                    {
                        SaveStateValue("IsZoomView", false);
                    }

                    ITemplateSetup templateSetup = (ITemplateSetup)CompList.GetByID(m_TMPL);

                    if (templateSetup != null)
                    {
                        result = OpenWindow(PageUrl, 900, 636);
                    }
                }
                else
                {
                    int key;

                    // The key must be a string of digits or a boxed int. Any other type fails the
                    // cast.
                    if (val[0].GetType() == typeof(string))
                    {
                        key = Int32.Parse((string)val[0]);
                    }
                    else
                    {
                        key = (int)val[0];
                    }

                    // A second argument must be a boxed bool. It sets IsZoomView either way, which
                    // later decides whether the record-results child applet is opened in zoom
                    // mode.
                    if (val.Length == 2)
                    {
                        if ((bool)val[1] == true)
                        {
                            SaveStateValue("IsZoomView", true);
                        }
                        else
                        {
                            SaveStateValue("IsZoomView", false);
                        }
                    }

                    result = InitView(key);
                }
            }
            else
            {
                result = InitView(new object[] { });
            }

            return result;
        }

        /// <summary>
        /// Registers the components every handler looks up by id. The review goes under "Review",
        /// and the Planning template setup is loaded by product family under m_TMPL. Both are
        /// registered only when the base defaults succeed.
        /// </summary>
        protected override Result SetDefaultValues()
        {

            Result r = base.SetDefaultValues();
            if (r.IsSuccess)
            {
                //Set the Default Values of the components to be used globally for this applet
                CompList.Add("Welririx.CDR.Planning.Review", "Review");
                // The template setup is created for the current user and loaded before
                // registration. InitView checks for its presence before opening the window.
                ITemplateSetup comp = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", base.Context.CurrentUser);
                if (comp != null)
                {
                    comp.PrimaryKey = CDRProductFamily.Planning;
                    comp.LoadByKey();
                    this.CompList.Add(comp, m_TMPL);
                }
            }

            return r;
        }

        /// <summary>
        /// This is used with the global page browsing.
        /// </summary>
        /// <param name="BusObjColl">the page set for global page browsing.</param>
        /// <returns></returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Two viewer pages take part in global page browsing. Both are tied to the planning
            // application business object and the "Review" component id.
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("PlanReviewViewerParcel.aspx", "Welririx.CDR.Planning.PlanningApplication", "Review"));
            BusObjColl.Add(new BusObjPageItem("PlanReviewViewer.aspx", "Welririx.CDR.Planning.PlanningApplication", "Review"));

            return Result.Success;
        }

        /// <summary>
        /// Handles the Next button clicked in the Info Viewer
        /// NOTE - Manipulate the value returned from the function before passing to the base applet to extract the information
        /// </summary>
        /// <param name="val">PK of the Object in the Viewer</param>
        /// <returns></returns>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
            // Moves the viewer to the next review. An int key first loads that review into the
            // shared component and sets CurrentRevType. The base navigation then runs, followed by
            // review-type access, milestone constraints, a plan copy reset and area access. Each
            // step runs only while the previous ones succeeded. InfoPreviousButtonClicked repeats
            // this sequence, so changes must be kept in step between the two.
            Result result = Result.Success;

            // A string value skips the preload and goes straight to the base navigation. Any other
            // value must be a boxed int, because of the cast below.
            if (result.IsSuccess && !(val is string))
            {
                IReview objReview = (IReview)CompList.GetByID(m_Review);
                if (objReview != null)
                {
                    objReview.ReviewKey = (int)val;
                    result = objReview.LoadByKey();
                    // CurrentRevType is refreshed from the newly loaded review before the base
                    // handler runs, so BaseAccessPath reflects the new review type during
                    // navigation.
                    this.CurrentRevType = objReview.ReviewType.ApplicationType.ApplicationType + "/" + objReview.ReviewType.Code;
                }
            }

            if (result.IsSuccess)
                result = base.InfoNextButtonClicked(val, windowClosed);

            //Set Access from review type
            if (result.IsSuccess)
            {
                // Tabs and the action menu are shown again for the new review's type and status,
                // because these can differ between records.
                result += SetAccessFromReviewType();
            }

            //Call the constraints check
            if (result.IsSuccess)
            {
                // The constraint check replaces the accumulated result, so only its outcome gates
                // the following steps.
                result = InfoNextPrevCheckConstraints();
            }

            if (result.IsSuccess)
            {
                // When the plan copy child applet is present, it is told about the new review
                // through ResetReview with the current ReviewKey.
                VisualDelegate planCopyApplet = FindChild("Welririx.CDR.AssignedPlanCopyApplet");

                if (planCopyApplet != null)
                {
                    result += CallChildApplet(planCopyApplet, "ResetReview", ReviewKey);
                }
            }

            //Set Access on Attachments
            if (result.IsSuccess)
                SetAccessOnAttachmentArea();

            //Set Access onApplication Detail
            if (result.IsSuccess)
                result = SetAccessOnApplicationDetailArea();

            //Set Access on Review Detail
            if (result.IsSuccess)
                result = SetAccessOnReviewDetailArea();

            // The attachment access step's result is not part of the returned result; only the
            // application and review detail steps can change it.
            return result;
		}

        /// <summary>
        /// Handles the Previous button clicked in the Info Viewer
        /// NOTE - Manipulate the value returned from the function before passing to the base applet to extract the information
        /// </summary>
        /// <param name="val">PK of the Object in the Viewer</param>
        /// <returns></returns>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
            // Mirror of InfoNextButtonClicked for the Previous button, with the same preload,
            // access, constraint and child-reset sequence in the same order.
            Result result = Result.Success;

            if (result.IsSuccess && !(val is string))
            {
                IReview objReview = (IReview)CompList.GetByID(m_Review);
                if (objReview != null)
                {
                    objReview.ReviewKey = (int)val;
                    result = objReview.LoadByKey();
                    this.CurrentRevType = objReview.ReviewType.ApplicationType.ApplicationType + "/" + objReview.ReviewType.Code;
                }
            }

            if (result.IsSuccess)
                result = base.InfoPreviousButtonClicked(val, windowClosed);

            //Set Access from review type
            if (result.IsSuccess)
            {
                // Access is set again because the previous record may have a different review type
                // or application status.
                result += SetAccessFromReviewType();
            }

            //Call the constraints check
            if (result.IsSuccess)
            {
                result = InfoNextPrevCheckConstraints();
            }

            if (result.IsSuccess)
            {
                VisualDelegate planCopyApplet = FindChild("Welririx.CDR.AssignedPlanCopyApplet");

                if (planCopyApplet != null)
                {
                    // Resets the plan copy child to the review that was just loaded.
                    result += CallChildApplet(planCopyApplet, "ResetReview", ReviewKey);
                }
            }

            //Set Access on Attachments
            if (result.IsSuccess)
                SetAccessOnAttachmentArea();

            //Set Access onApplication Detail
            if (result.IsSuccess)
                result = SetAccessOnApplicationDetailArea();

            //Set Access on Review Detail
            if (result.IsSuccess)
                result = SetAccessOnReviewDetailArea();

            return result;
		}

        /// <summary>
        /// Send update for the review
        /// </summary>
        /// <returns></returns>
		public Result UpdateRule()
        {
            // Saves the shared review component. On success, a CmdUpdateRecordSuccess command is
            // queued for the page. When no review is registered, nothing is updated and the result
            // stays successful.
            Result result = Result.Success;
			
			//Extract the objReview component
            IReview review = (IReview)CompList.GetByID("Review");

            //Review is a top level component
			if (review != null)
				result += review.Update();

            // The success command is added only after the update result has been checked.
            if (result.IsSuccess)
                Page.AddCommand(new CmdUpdateRecordSuccess());
			
			return result;
        }

        #endregion

        #region State Management

        /// <summary>
        /// Handles mofidications to the data backing the grids on the Tab controls
        /// </summary>
        /// <param name="gs"></param>
        /// <returns></returns>
        protected override Result DeleteGridRows(GridState gs)
        {
            // Deletes grid rows with a check on each key for the two detail grids and passes other
            // grids to the base class unchanged. For each deleted key, the detail is loaded and
            // its type's access item is resolved to a path. The key is deleted only if the user
            // holds both the "/Delete" right under that path and the status delete right;
            // otherwise a validation message or message box is shown.
            Result result = Result.Success;

            // IndexOf is used instead of equality because grid ids carry a decoration prefix, for
            // example "x_gridApplicationDetails".
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                // The keys are copied with ToArray because the loop clears and refills
                // gs.DeletedKeys while iterating.
                foreach (int nAppDetailKey in gs.DeletedKeys.ToArray())
                {
                    IApplicationDetail component = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    component.ApplicationDetailKey = nAppDetailKey;
                    result = component.LoadByKey();

                    // A key whose detail fails to load is passed over without a message, and
                    // result keeps that load failure.
                    if (result.IsSuccess)
                    {
                        // Access ids 0 and 1 are not resolved to a path. Both take the denied
                        // branch below and produce the validation message.
                        int nAccessID = component.ApplicationDetailType.AccessItem.AccessId;
                        if (nAccessID != 0 && nAccessID != 1)
                        {
                            string accessPath = null;
                            //get the access full path
                            Result accessResult = CurrentUser.GetAccPath(nAccessID, ref accessPath);
                            if (accessResult.IsSuccess)
                            {
                                //to get the path to the add method, because the access path has the action method item
                                int index = accessPath.LastIndexOf("/");
                                IReview objReview = (IReview)CompList.GetByID("Review");
                                // Drops the last path segment, which is the action item, so
                                // "/Delete" can be appended. For example
                                // "CDR/Planning/Details/Add" becomes "CDR/Planning/Details", and
                                // the right checked is "CDR/Planning/Details/Delete".
                                accessPath = accessPath.Remove(index, accessPath.Length - index);
                                // Both rights are needed. The status part uses the status of the
                                // review's planning application from CompList.
                                if (CurrentUser.HaveAccRight(accessPath + "/Delete", "CDR/Planning/Status Codes/Review/Review Detail/Delete/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code))
                                {
                                    // The base delete deletes the grid state's deleted keys, so
                                    // it is given this allowed key alone.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(nAppDetailKey);
                                    result += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    //display error message
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + component.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                //display error message
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            //display error message
                            SetValidationMessage(gs.ID, "User does not have access to delete " + component.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // The grid is refreshed once after all keys are processed, so denied rows reappear
                // and deleted ones disappear.
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridReviewDetails") != -1)
            {
                // Same per-key flow for review details. Here the status comes from the detail's
                // own Review link rather than from the shared review component.
                foreach (int nReviewDetailKey in gs.DeletedKeys.ToArray())
                {
                    IReviewDetail component = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    component.ReviewDetailKey = nReviewDetailKey;
                    result = component.LoadByKey();

                    if (result.IsSuccess)
                    {
                        int nAccessID = component.ReviewDetailType.AccessItem.AccessId;
                        if (nAccessID != 0 && nAccessID != 1)
                        {
                            string accessPath = null;
                            //get the access full path
                            Result accessResult = CurrentUser.GetAccPath(nAccessID, ref accessPath);
                            if (accessResult.IsSuccess)
                            {
                                //to get the path to the add method, because the access path has the action method item
                                int index = accessPath.LastIndexOf("/");
                                // Trims the action segment, as in the application detail branch.
                                accessPath = accessPath.Remove(index, accessPath.Length - index);

                                if (CurrentUser.HaveAccRight(accessPath + "/Delete", "CDR/Planning/Status Codes/Review/Review Detail/Delete/Status/" + component.Review.PlanningApplication.PlanApplicationStatus.Code))
                                {
                                    // The base delete works on whatever is in DeletedKeys, so the
                                    // list is narrowed to this one allowed key before the call.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(nReviewDetailKey);
                                    result += base.DeleteGridRows(gs);
                                }
                                else
                                {
                                    //display error message
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + component.ReviewDetailType.Description + " inspection details.");
                                }
                            }
                            else
                            {
                                //display error message
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            //display error message
                            SetValidationMessage(gs.ID, "User does not have access to delete " + component.ReviewDetailType.Description + " review details.");
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                // Grids other than the two detail grids are deleted by the base class without
                // extra checks.
                result = base.DeleteGridRows(gs);
            }
            
            return result;
        }

        /// <summary>
        /// Opens the Review Results applet
        /// </summary>
        /// <returns></returns>
        public Result OnPlanRecordResults()
        {
            // Opens the record-results child applet for the current review, with ReloadInfoViewer
            // as the callback. Keys of 1 or less are treated as no record and nothing opens. In
            // zoom view an extra true argument is passed. IsZoomView must already be set, which
            // the InitView paths ensure.
            Result result = Result.Success;

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                bool bIsZoomView = (bool)GetStateValue("IsZoomView");

                if (objReview.ReviewKey > 1)
                {
                    if (bIsZoomView)
                    {
                        CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultApplet", new EventDelegate(ReloadInfoViewer), objReview.ReviewKey, true);
                    }
                    else
                    {
                        CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultApplet", new EventDelegate(ReloadInfoViewer), objReview.ReviewKey);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Call backer to reload the info viewer (applet references objects directly)
        /// </summary>
        /// <returns></returns>
        public Result ReloadInfoViewer(params object[] val)
        {
            // Callback after results are recorded. It reloads the review's detail, attachment,
            // problem and log collections, then loads a fresh copy of the review and copies its
            // result, assignment and date fields onto the shared instance. This keeps the
            // component that the tabs are bound to in place rather than replacing it. Grids, the
            // problem grid applet and the plan copy child are then refreshed, and the callback
            // arguments are forwarded to OnRecordResultCallback.
            Result result = Result.Success;
            IReview objReviewInSession = (IReview)CompList.GetByID("Review");

            IReview objReviewLoaded = (IReview)this.NewComponent("Welririx.CDR.Planning.Review");

            if (objReviewInSession != null && objReviewLoaded != null)
            {
                // Keys of 1 or less are not reloaded, but the refresh and callback steps below
                // still run.
                if (objReviewInSession.ReviewKey > 1)
                {
                    // Each collection reload runs only if the previous ones succeeded.
                    result = objReviewInSession.PlanningApplication.ApplicationDetails.Load();
                    if (result.IsSuccess)
                        result += objReviewInSession.ReviewDetails.Load();
                    if (result.IsSuccess)
                        result += objReviewInSession.ReviewAttachments.Load();
                    if (result.IsSuccess)
                        result += objReviewInSession.ReviewProblems.Load();
                    if (result.IsSuccess)
                        result += objReviewInSession.Log.Load();

                    // A second component loads the stored review so that its fields can be copied
                    // without discarding the shared instance or its loaded collections.
                    objReviewLoaded.ReviewKey = objReviewInSession.ReviewKey;
                    Result loadResult = objReviewLoaded.LoadByKey();
                    // If this load fails, the fields are left as they were and the failure does
                    // not reach the returned result.
                    if (loadResult.IsSuccess)
                    {
                        objReviewInSession.ResultDateTime = objReviewLoaded.ResultDateTime;
                        objReviewInSession.ResultBy = objReviewLoaded.ResultBy;
                        objReviewInSession.StartDateTime = objReviewLoaded.StartDateTime;
                        objReviewInSession.CompletedDateTime = objReviewLoaded.CompletedDateTime;
                        objReviewInSession.ActualTime = objReviewLoaded.ActualTime;
                        objReviewInSession.ReviewResult = objReviewLoaded.ReviewResult;
                        objReviewInSession.Comments = objReviewLoaded.Comments;
                        objReviewInSession.AssignedTo = objReviewLoaded.AssignedTo;
                        objReviewInSession.Department = objReviewLoaded.Department;
                        objReviewInSession.IsAssigned = objReviewLoaded.IsAssigned;
                        objReviewInSession.IssuedDateTime = objReviewLoaded.IssuedDateTime;
                        objReviewInSession.DueDate = objReviewLoaded.DueDate;
                        objReviewInSession.LastModifiedDateTime = objReviewLoaded.LastModifiedDateTime;
                    }
                }
            }
            // Grid states and the problem grid are refreshed only when the collection reloads
            // succeeded.
            if (result.IsSuccess)
            {
                UpdateGridStates();
                RefreshReviewProblemsGrid();
            }
            if (result.IsSuccess)
            {
                VisualDelegate planCopyApplet = FindChild("Welririx.CDR.AssignedPlanCopyApplet");

                if (planCopyApplet != null)
                {
                    result += CallChildApplet(planCopyApplet, "ResetReview", ReviewKey);
                }
            }

            // Passes the arguments from the child applet on, so the history grid can be reloaded
            // when the child reports a recorded result.
            result += OnRecordResultCallback(val);
            return result;
        }

        /// <summary>
        /// Asks every child applet whose moniker is the review problem grid applet to run
        /// ReloadProblemsGrid. Each call gets a VisualContext built from this instance and page
        /// plus the child's id and moniker, and the results are combined.
        /// </summary>
        private Result RefreshReviewProblemsGrid()
        {
            Result result = Result.Success;

            foreach (VisualDelegate objApplet in ChildDelegates)
            {
                if (objApplet.Moniker.Equals("Welririx.CDR.Planning.PlanReviewProblemGridApplet"))
                {
                    result += VisualApplet.CallEventProc(
                                    new VisualContext(VContext.InstanceId, VContext.Page, null, objApplet.AppletID, objApplet.Moniker, null, null),
                                    "ReloadProblemsGrid",
                                    null,
                                    true);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens the Aplpication Viewer applet
        /// </summary>
        /// <returns></returns>
        public Result OnApplicationViewer()
        {
            // Opens the application viewer for the review's planning application when its key is
            // greater than 1. The call's result is not kept, so this handler returns success.
            Result result = Result.Success;

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                if (objReview.PlanningApplication.PlanningApplicationKey > 1)
                    CallChildApplet("Welririx.CDR.Planning.PlanApplicationViewerApplet", null, objReview.PlanningApplication.PlanningApplicationKey);
            }
            return result;
        }

        /// <summary>
        /// Opens the Parcel information viewer
        /// </summary>
        /// <returns></returns>
        public Result OnParcelInfoViewer()
        {
            // Opens the parcel viewer for the review's application parcel. The review is loaded
            // first if it is not loaded yet, and keys of 1 or less open nothing. The triggering
            // control's SourceID is stored under SessionPopupSource before the child opens.
            Result result = Result.Success;

            IReview review = CompList.GetByID(m_Review) as IReview;

            if (review == null)
            {
                return result;
            }

            if (!review.IsLoaded)
            {
                review.LoadByKey();
            }

            object parcelKey = review.PlanningApplication.Parcel.ParcelKey;

            // ParseKey accepts the parcel key as a string or a boxed int. For example "12" passes
            // the check, while "1" returns without opening anything.
            if (ParseKey(parcelKey) <= 1)
            {
                return result;
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, parcelKey);

            return result;
        }

        /// <summary>
        /// Opens the Property information viewer
        /// </summary>
        /// <returns></returns>
        public Result OnPropertyInfoViewer()
        {
            // Same flow as OnParcelInfoViewer, but for the application's property key and the
            // property viewer applet.
            Result result = Result.Success;

            IReview review = CompList.GetByID(m_Review) as IReview;

            if (review == null)
            {
                return result;
            }

            if (!review.IsLoaded)
            {
                review.LoadByKey();
            }

            object propertyKey = review.PlanningApplication.Property.PropertyKey;

            if (ParseKey(propertyKey) <= 1)
            {
                return result;
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, propertyKey);

            return result;
        }

        /// <summary>
        /// Opens the Address information viewer
        /// </summary>
        /// <returns></returns>
        public Result OnAddressInfoViewer()
        {
            // Same flow for the address, whose key is already an int. The address viewer gets an
            // extra true argument.
            Result result = Result.Success;

            IReview review = CompList.GetByID(m_Review) as IReview;

            if (review == null)
            {
                return result;
            }

            if (!review.IsLoaded)
            {
                review.LoadByKey();
            }

            int addressKey = review.PlanningApplication.Address.AddressKey;

            if (addressKey <= 1)
            {
                return result;
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.Property.AddressViewerApplet", null, addressKey, true);

            return result;
        }

        /// <summary>
        /// Turns a key object into an int. A string is parsed, for example "25" gives 25, and a
        /// boxed int is unboxed. Any other boxed type makes the cast throw InvalidCastException,
        /// and a null key throws on GetType.
        /// </summary>
        private static int ParseKey(object key)
        {
            int intKey;
            if (key.GetType() == typeof(string))
            {
                intKey = Int32.Parse((string)key);
            }
            else if (key.GetType() == typeof(int))
            {
                intKey = (int)key;
            }
            else
            {
                intKey = (int)key;
            }
            return intKey;
        }

        /// <summary>
        /// Handles the Review Details tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpReviewDetails(params object[] keys)
        {
            // Fills the review details tab from keys[0], which holds the tab id, and then applies
            // grid access. Access is only applied when the fill succeeded, because the grid or its
            // state exists only after the content loads.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewReviewDetails.ascx");
            if (result.IsSuccess)
                result = SetAccessOnReviewDetailArea();

            return result;
        }

        /// <summary>
        /// Handles the History tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swHistory(params object[] keys)
        {
            // Fills the history tab and then shows the "recordResultsLink" control only when the
            // user has both the application-type and the status "Record Results" rights under View
            // History. The link visibility is set whatever the fill result was.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewHistory.ascx");

            IReview review = CompList.GetById<IReview>("Review");
            string code = review.ReviewType.Code;
            string applicationType = review.PlanningApplication.ApplicationType.ApplicationType;
            string[] applTypeAccessPath = new string[] { "CDR", "Planning", "Application Types", applicationType, "Review", code, "View Review", "View History", "Record Results" };
            string[] statusAccessPath = new string[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View History", "Record Results", "Status", review.PlanningApplication.PlanApplicationStatus.Code };

            bool showRecordResults = CurrentUser.HasAccess(applTypeAccessPath)
                                     && CurrentUser.HasAccess(statusAccessPath);

            SetControlAttribute("recordResultsLink", "Visible", showRecordResults);

            return result;
        }

        /// <summary>
        /// Handles the Application Details tab on the info viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            // Fills the application details tab and then applies add, delete and view access to
            // its grid once the content exists.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewApplicationDetails.ascx");

            if (result.IsSuccess)
                result = SetAccessOnApplicationDetailArea();

            return result;
        }

        /// <summary>
        /// Handles the Review tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpReview(params object[] keys)
        {
            // Fills the review tab with its user control and applies no extra access.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewTab.ascx");

            return result;
        }

        /// <summary>
        /// Handles the Info tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpInfo(params object[] keys)
        {
            // Fills the info tab. The info-tab milestone constraints are applied only after the
            // fill succeeds, because those constraints act on controls that exist only once the
            // content is loaded.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewInfoTab.ascx");

            if (result.IsSuccess)
            {
                result = InitialLoadCheckConstraints("PlanReviewInfoTab");
            }

            return result;
        }

        /// <summary>
        /// Handles the Results tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpResults(params object[] keys)
        {
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewResultsTab.ascx");

            return result;
        }

        /// <summary>
        /// Handles the Plan Tracking tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpPlanTracking(params object[] keys)
        {
            // Fills the plan tracking tab.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewPlanTrackingTab.ascx");

            return result;
        }

        /// <summary>
        /// Handles the Attachments tab on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpAttachments(params object[] keys)
        {
            // Fills the attachments tab and then applies attachment access. That step's result is
            // not returned.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewAttachmentsTab.ascx");

            if (result.IsSuccess)
                SetAccessOnAttachmentArea();

            return result;
        }

        /// <summary>
        /// Handles the system defined rule on the Info Viewer
        /// </summary>
        /// <param name="keys">the tab id</param>
        /// <returns></returns>
        public Result Rule_swpPermission(params object[] keys)
        {
            // Fills the tab with the no-access user control.
            Result result = Result.Success;

            //Load the TabPage with the applet
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanReviewNoAccessTab.ascx");

            return result;
        }

        
        /// <summary>
        /// Scans the posted control values for a GridState. A key matches either exactly or when it
        /// contains "_" plus the grid id, so "a1_gridReviewDetails" matches "gridReviewDetails".
        /// The type check compares the full type name, and the first match in enumeration order is
        /// returned, or null when none matches.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            string s = "_" + sGridID;
            System.Collections.IDictionaryEnumerator enm = VContext.ControlValues.GetEnumerator();

            while (enm.MoveNext())
            {
                if (enm.Key.ToString() == sGridID || enm.Key.ToString().IndexOf(s) != -1)
                {
                    if (enm.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enm.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes the application details grid state when it is found and returns success either
        /// way.
        /// </summary>
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result r = Result.Success;
            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
                gs.Refresh(true);

            return r;
        }

        #endregion

        #region Grid functions

        /// <summary>
        /// Opens the Add Application Details popup applet
        /// </summary>
        /// <returns></returns>
        public Result OnAddApplicationDetail()
        {
            // Opens the application detail popup, passing the application type key and true, with
            // OnApplicationDetailPopupClosed as the callback. The source control is stored under
            // SessionPopupSource first.
            Result result = Result.Success;
            IPlanningApplication objPlanningApplication = ((IReview)CompList.GetByID("Review")).PlanningApplication;
            if (objPlanningApplication != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ApplicationDetailsPopupAppletMoniker, new EventDelegate(OnApplicationDetailPopupClosed), objPlanningApplication.ApplicationType.ApplicationTypeKey, true);
            }
            return result;
        }

        /// <summary>
        /// Opens the Add Review Details popup applet
        /// </summary>
        /// <returns></returns>
        public Result OnAddReviewDetail()
        {
            // Opens the review detail popup, passing the review component itself, with
            // OnReviewDetailPopupClosed as the callback. It does nothing when no review is
            // registered.
            Result result = Result.Success;
            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ReviewDetailsPopupAppletMoniker, new EventDelegate(OnReviewDetailPopupClosed), objReview, true);
            }
            return result;
        }

        /// <summary>
        /// Called when the Application Details popup is closed
        /// </summary>
        /// <param name="val">the key and value of the added item</param>
        /// <returns></returns>
        public Result OnApplicationDetailPopupClosed(params object[] val)
        {
            // Adds the application detail chosen in the popup. Index 2 of the arguments carries
            // the detail type key. When the application already has a detail of that type, nothing
            // is added. Otherwise a new detail is saved through AddApplicationDetail, appended to
            // the in-memory collection, and the grid is refreshed.
            Result r = Result.Success;
            int key;
            GridState gs = FindGridState("gridApplicationDetails");
            // A missing grid state, fewer than three arguments, or an empty third argument (a
            // closed popup with no choice) leaves the application unchanged.
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool bExists = false;
                key = int.Parse(val[2].ToString());

                IPlanningApplication objPlanningApplication =((IReview)CompList.GetByID("Review")).PlanningApplication;

                // Duplicate check by detail type key. For example, if key 7 is already in
                // ApplicationDetails, choosing 7 again adds nothing and returns success.
                foreach (IApplicationDetail detail in (IComponentCollection)objPlanningApplication.ApplicationDetails)
                {
                    if (detail.ApplicationDetailType.ApplicationDetailTypeKey == key)
                    {
                        bExists = true;
                        break;
                    }
                }

                IApplicationDetail objApplicationDetail;
                if (!bExists)
                {
                    objApplicationDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    objApplicationDetail.ApplicationDetailType.ApplicationDetailTypeKey = key;
                    objApplicationDetail.PlanningApplication.PlanningApplicationKey = objPlanningApplication.PlanningApplicationKey;
                    r = objApplicationDetail.AddApplicationDetail();
                    // The in-memory collection and the grid are updated only when the stored add
                    // succeeded, so a failed add leaves the grid as it was.
                    if (r.IsSuccess)
                    {
                        objPlanningApplication.ApplicationDetails.Add(objApplicationDetail);
                        gs.Refresh(true);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Called when the Review Details popup is closed
        /// </summary>
        /// <param name="val">the key and value of the added item</param>
        /// <returns></returns>
        public Result OnReviewDetailPopupClosed(params object[] val)
        {
            // Same add-if-absent flow for review details. The new detail is linked to the current
            // review's key and saved with AddReviewDetail.
            Result r = Result.Success;
            int key;
            GridState gs = FindGridState("gridReviewDetails");
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool bExists = false;
                key = int.Parse(val[2].ToString());

                IReview objReview = (IReview)CompList.GetByID("Review");

                foreach (IReviewDetail detail in (IComponentCollection)objReview.ReviewDetails)
                {
                    if (detail.ReviewDetailType.ReviewDetailTypeKey == key)
                    {
                        bExists = true;
                        break;
                    }
                }

                IReviewDetail objReviewDetail;
                if (!bExists)
                {
                    objReviewDetail = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    objReviewDetail.ReviewDetailType.ReviewDetailTypeKey = key;
                    objReviewDetail.Review.ReviewKey = objReview.ReviewKey;
                    r = objReviewDetail.AddReviewDetail();
                    if (r.IsSuccess)
                    {
                        objReview.ReviewDetails.Add(objReviewDetail);
                        gs.Refresh(true);
                    }
                }
            }
            return r;
        }
        #endregion

        #region Access Control

        private Result SetAccessOnAttachmentArea()
        {
            // Works out view, delete and add rights on attachments. Each right needs both the
            // application-type/review-type path and the status path. Nothing is set unless the
            // application type, review type and status codes are all non-blank after trimming.
            Result result = Result.Success;
            string strAppType = "";
            string strReviewType = "";
            string strRevStatus = "";

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                strAppType = objReview.PlanningApplication.ApplicationType.ApplicationType;
                strReviewType = objReview.ReviewType.Code;
                strRevStatus = objReview.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAppType.Trim())
                && !string.IsNullOrEmpty(strReviewType.Trim())
                && !string.IsNullOrEmpty(strRevStatus.Trim()))
            {

                // The single & evaluates both HasAccess calls even when the first one is false,
                // and the right is granted only when both return true.
                bool canView = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Attachments", "View Attachments" })
                               & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Attachments", "View", "Status", strRevStatus });

                bool canDelete = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Attachments", "Delete" })
                                 & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Attachments", "Delete", "Status", strRevStatus });

                bool canAdd = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Attachments", "Add" })
                              & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Attachments", "Add", "Status", strRevStatus });

                AttachmentsCtl attachments = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (attachments != null)
                {
                    // Rights become access ids on the control: 0 when allowed and -1 when denied.
                    attachments.ViewAccessId = canView ? 0 : -1;
                    attachments.DeleteAccessId = canDelete ? 0 : -1;
                    attachments.AddAccessId = canAdd ? 0 : -1;
                }
                else
                {
                    // When the control is not in the server page tree, the same rights go to the
                    // client as attribute commands, followed by a RefreshButtonAccess call on the
                    // control.
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", canView));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", canDelete));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", canAdd));
                    result += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }
            return result;
        }

        private Result SetAccessOnApplicationDetailArea()
        {
            // Works out application details grid rights in the same way as the attachment area.
            // When the grid control is present, they are set as access ids (0 allowed, -1 denied).
            Result result = Result.Success;
            string strAppType = "";
            string strReviewType = "";
            string strRevStatus = "";

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                strAppType = objReview.PlanningApplication.ApplicationType.ApplicationType;
                strReviewType = objReview.ReviewType.Code;
                strRevStatus = objReview.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAppType.Trim())
                && !string.IsNullOrEmpty(strReviewType.Trim())
                && !string.IsNullOrEmpty(strRevStatus.Trim()))
            {

                bool canView = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Application Details", "View Application Details" })
                               & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Application Details", "View", "Status", strRevStatus });

                bool canDelete = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Application Details", "Delete" })
                                 & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Application Details", "Delete", "Status", strRevStatus });

                bool canAdd = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Application Details", "Add" })
                              & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Application Details", "Add", "Status", strRevStatus });

                string gridName = "gridApplicationDetails";
                Grid grid = (Grid)FindControl(GetDecoratedName(gridName));
                if (grid != null)
                {
                    grid.ViewAccessID = canView ? 0 : -1;
                    grid.DeleteAccessID = canDelete ? 0 : -1;
                    grid.AddAccessID = canAdd ? 0 : -1;
                }
                else
                {
                    // Without the grid control, its posted GridState takes the add and delete
                    // flags, and view access shows or hides the grid's "_Outer" wrapper. When no
                    // state is found, nothing is changed.
                    GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
                    if (gs != null)
                    {
                        gs.CanDelete = canDelete;
                        gs.CanAdd = canAdd;
                        result += ShowControl(GetDecoratedName(gridName) + "_Outer", canView);
                    }
                }
            }
            return result;
        }

        private Result SetAccessOnReviewDetailArea()
        {
            // Same rights calculation as the application detail area, applied to the review
            // details grid or its GridState and "_Outer" wrapper.
            Result result = Result.Success;
            string strAppType = "";
            string strReviewType = "";
            string strRevStatus = "";

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                strAppType = objReview.PlanningApplication.ApplicationType.ApplicationType;
                strReviewType = objReview.ReviewType.Code;
                strRevStatus = objReview.PlanningApplication.PlanApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(strAppType.Trim())
                && !string.IsNullOrEmpty(strReviewType.Trim())
                && !string.IsNullOrEmpty(strRevStatus.Trim()))
            {

                bool canView = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Review Details", "View Review Details" })
                               & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Review Details", "View", "Status", strRevStatus });

                bool canDelete = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Review Details", "Delete" })
                                 & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Review Details", "Delete", "Status", strRevStatus });

                bool canAdd = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", strAppType, "Review", strReviewType, "View Review", "View Review Details", "Add" })
                              & CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View Review Details", "Add", "Status", strRevStatus });

                string gridName = "gridReviewDetails";
                Grid grid = (Grid)FindControl(GetDecoratedName(gridName));
                if (grid != null)
                {
                    grid.ViewAccessID = canView ? 0 : -1;
                    grid.DeleteAccessID = canDelete ? 0 : -1;
                    grid.AddAccessID = canAdd ? 0 : -1;
                }
                else
                {
                    GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
                    if (gs != null)
                    {
                        gs.CanDelete = canDelete;
                        gs.CanAdd = canAdd;
                        result += ShowControl(GetDecoratedName(gridName) + "_Outer", canView);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handle the access levels in the tabs and grids from the review type
        /// </summary>
        private Result SetAccessFromReviewType()
        {
            // Records the current "applicationType/reviewCode" in CurrentRevType and then applies
            // tab and action-button access for that pair. Nothing happens when no review is
            // registered.
            Result result = Result.Success;

            IReview objReview = (IReview)CompList.GetByID("Review");
            if (objReview != null)
            {
                string appType = objReview.PlanningApplication.ApplicationType.ApplicationType;
                string revType = objReview.ReviewType.Code;
                CurrentRevType = appType + "/" + revType;

                result += SetAccessOnTabPanes(appType, revType);

                result += SetAccessOnActionButtons(appType, revType);
            }

            return result;
        }

        /// <summary>
        /// Hande Tab current tab - set access on TabSwap event
        /// </summary>
        private Result SetAccessOnTabSwap()
        {
            Result result = Result.Success;
            return result;
        }

        private Result SetAccessGridItems(string apType, string revType)
        {
            Result result = Result.Success;
            return result;
        }

        private Result SetAccessGridItemsInOnLoad(string apType, string revType)
        {
            Result result = Result.Success;
            return result;
        }

        private Result SetAccessOnTabPanes(string apType, string revType)
        {
            // Shows or hides each tab of "tpApplInfo" by combining a right under the review-type
            // view path with a right under the status path for the application's current status.
            // The method tracks whether any tab stayed visible. When none did, a placeholder tab
            // is shown and selected, and the reports button is disabled.
            Result result = Result.Success;

            bool bState;
            string basePath = "CDR/Planning/Application Types/" + apType + "/Review/" + revType + "/View Review/";
            string basePathStatus = "CDR/Planning/Status Codes/Review/View Review/";
            bool bOneTabVisible = false;

            IReview objReview = (IReview)CompList.GetByID("Review");

            // The plan copy has it's own process stuff
            bState = CurrentUser.HaveAccRight(basePath + "View Plan Copy/View Plan Copy", basePathStatus + "View Plan Copy/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            // Every tab's visibility is sent as a client command, so tabs hidden for an earlier
            // record become visible again after navigation when the new rights allow it.
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgPlanTracking", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Review Details/View Review Details", basePathStatus + "View Review Details/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgReviewDetailsPage", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Application Details/View Application Details", basePathStatus + "View Application Details/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplDetailsPage", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Attachments/View Attachments", basePathStatus + "View Attachments/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage6", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Log/View Log", basePathStatus + "View Log/View Log/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage7", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Problems/View Problems", basePathStatus + "View Problems/View Problems/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage5", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Results/View Results", basePathStatus + "View Results/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage4", bState));
            if (bState == true)
                bOneTabVisible = true;

            // The site property tab needs its access rights. Once the application has a process
            // state key above 1, there must also be no Page constraint for that milestone whose
            // setting is RemoveFromUser.
            bState = CurrentUser.HaveAccRight(basePath + "View Site Property/View Site Property", basePathStatus + "View Site Property/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            if (bState && objReview.PlanningApplication.ProcessState.ProcessStateKey > 1)
            {
                IConstraint objConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint", null, CurrentUser);
                if (objConstraint != null)
                {
                    DBOperativeCollection objOpColl = new DBOperativeCollection();
                    objOpColl.Add(new IDOperativeByCommonID("CDR.Planning",
                        "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Page));
                    objOpColl.Add(new IDOperativeByCommonID("CDR.Planning",
                        "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, objReview.PlanningApplication.ProcessState.ProcessStateKey));

                    result = objConstraint.Load(objOpColl);
                    // When no constraint is found for the milestone, the access rights alone
                    // decide.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        if (objConstraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                        {
                            bState = false;
                        }
                    }
                }
            }
            // The site tab visibility is sent after the constraint check, so a removal constraint
            // hides the tab even when access rights allow it.
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage3", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Application Information/View Application Information", basePathStatus + "View Application Information/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage2", bState));
            if (bState == true)
                bOneTabVisible = true;

            bState = CurrentUser.HaveAccRight(basePath + "View Planning Review/View Planning Review", basePathStatus + "View Planning Review/View/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage1", bState));
            if (bState == true)
                bOneTabVisible = true;

            // The history tab uses the array form of the access check, and && means the status
            // check is skipped once the application-type check fails.
            bState = CurrentUser.HasAccess(new[] { "CDR", "Planning", "Application Types", apType, "Review", revType, "View Review", "View History", "View History" })
                     && CurrentUser.HasAccess(new[] { "CDR", "Planning", "Status Codes", "Review", "View Review", "View History", "View", "Status", objReview.PlanningApplication.PlanApplicationStatus.Code });
            result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabHistory", bState));

            if (bState == true)
                bOneTabVisible = true;

            // The placeholder tab is hidden when at least one real tab is visible, which undoes
            // its earlier display when the user moves to a record they can see.
            if (bOneTabVisible == true)
            {
                result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", false));
            }
            else
            {
                result += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", true));
                // Selects the placeholder tab so the viewer does not stay on a tab that was just
                // hidden.
                SetCurrentTab(GetDecoratedName("tpApplInfo"), "tabPageHidden");
                result += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
            }
            return result;
        }

        private Result SetAccessOnActionButtons(string apType, string revType)
        {
            // Shows the "Record Results" item of the action menu only when the user has both the
            // review-type and the status right for it.
            Result result = Result.Success;

            IReview objReview = (IReview)CompList.GetByID("Review");
            string basePath = "CDR/Planning/Application Types/" + apType + "/Review/" + revType + "/View Review/Action Menu/";
            bool bState = CurrentUser.HaveAccRight(basePath + "Record Results", "CDR/Planning/Status Codes/Review/View Review/Action Menu/Record Results/Status/" + objReview.PlanningApplication.PlanApplicationStatus.Code);
            result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcPlanRecordResults", bState));

            return result;
        }

        /// <summary>
        /// Applies milestone constraints to controls that are already in the server page tree, for
        /// the tab named by loadingPage. Each check loads the constraint matching a control type
        /// and the application's process state key. A RemoveFromUser setting hides the control,
        /// DisplayReadOnly disables it, and Display or no match leaves it unchanged. Unknown page
        /// names and process state keys of 1 or less change nothing.
        /// </summary>
        private Result InitialLoadCheckConstraints(string loadingPage)
        {
            Result result = Result.Success;

            IReview review = CompList.GetByID("Review") as IReview;

            // A process state key of 1 or less means no milestone applies, so no constraint is
            // checked and the controls keep their defaults.
            if (review != null && review.PlanningApplication.ProcessState.ProcessStateKey > 1)
            {
                IConstraint constraint = (IConstraint)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint", null, CurrentUser);
                if (constraint != null)
                {
                    DBOperativeCollection opColl = new DBOperativeCollection();

                    // The info tab checks nine control types in turn: the two valuations, area,
                    // work type, plan count, page count, priority, occupancy type and comments.
                    if (loadingPage == "PlanReviewInfoTab")
                    {
                        //For ebCalculatedValuation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Calcvaluation));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        // A successful load that finds no row skips this control and leaves it as
                        // rendered.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebCalculatedValuation = (EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
                                if (ebCalculatedValuation != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebCalculatedValuation.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebCalculatedValuation.Enabled = false; break;
                                    }
                                }
                            }
                        }

                        // The constraint component is reused, so it is cleared and given a new
                        // criteria collection before each further lookup. Otherwise one control's
                        // settings would carry into the next check.
                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebDeclaredValuation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Declvaluation));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebDeclaredValuation = (EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
                                if (ebDeclaredValuation != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebDeclaredValuation.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebDeclaredValuation.Enabled = false; break;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebPlanningArea
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.ReqArea));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebPlanningArea = (EditBox)FindControl(GetDecoratedName("ebPlanningArea"));
                                if (ebPlanningArea != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebPlanningArea.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebPlanningArea.Enabled = false; break;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebWorkType
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Worktype));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebWorkType = (EditBox)FindControl(GetDecoratedName("ebWorkType"));
                                if (ebWorkType != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebWorkType.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebWorkType.Enabled = false; break;
                                    }
                                }
                            }

                            // The work type description is hidden only under RemoveFromUser. It is
                            // never disabled, because read-only mode leaves the description
                            // visible.
                            EditBox ebWorkTypeDesc = (EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));
                            if (ebWorkTypeDesc != null)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                                {
                                    ebWorkTypeDesc.Visible = false;
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebNoOfPlans
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.NumOfSet));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebNoOfPlans = (EditBox)FindControl(GetDecoratedName("ebNoOfPlans"));
                                if (ebNoOfPlans != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebNoOfPlans.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebNoOfPlans.Enabled = false; break;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebNoOfPages
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.NumOfPages));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebNoOfPages = (EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
                                if (ebNoOfPages != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebNoOfPages.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebNoOfPages.Enabled = false; break;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebPriority
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Priority));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebPriority = (EditBox)FindControl(GetDecoratedName("ebPriority"));
                                if (ebPriority != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebPriority.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebPriority.Enabled = false; break;
                                    }
                                }

                                // As with work type, the priority description is hidden under
                                // RemoveFromUser but not disabled for DisplayReadOnly.
                                EditBox ebPriorityDesc = (EditBox)FindControl(GetDecoratedName("ebPriorityDesc"));
                                if (ebPriorityDesc != null)
                                {
                                    if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                                    {
                                        ebPriorityDesc.Visible = false;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebOccupancyType
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Occupancytype));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebOccupancyType = (EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
                                if (ebOccupancyType != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebOccupancyType.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebOccupancyType.Enabled = false; break;
                                    }
                                }

                                EditBox ebOccupancyTypeDesc = (EditBox)FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
                                if (ebOccupancyTypeDesc != null)
                                {
                                    if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                                    {
                                        ebOccupancyTypeDesc.Visible = false;
                                    }
                                }
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebComments
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Comments));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                // Comments use an HTMLComments control rather than an EditBox, so
                                // a different cast is needed.
                                HTMLComments ebComments = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                                if (ebComments != null)
                                {
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebComments.Visible = false; break;
                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebComments.Enabled = false; break;
                                    }
                                }
                            }
                        }
                    }

                    //For SiteTab
                    if (loadingPage == "PlanReviewSiteTab")
                    {
                        // The site tab uses the Page constraint, the same type that can hide the
                        // whole site property tab in SetAccessOnTabPanes.
                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebAddress, ebParcel, ebPropertyID, ebApplicationLocation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Page));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting != CDRConstraintsEnum.Display)
                            {
                                EditBox ebAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                                EditBox ebParcel = (EditBox)FindControl(GetDecoratedName("ebParcel"));
                                EditBox ebPropertyID = (EditBox)FindControl(GetDecoratedName("ebPropertyID"));
                                EditBox ebApplicationLocation = (EditBox)FindControl(GetDecoratedName("ebApplLocation"));

                                // The site constraint is applied only when all four location boxes
                                // are present. The asset box is optional because InitialLoad may
                                // already have hidden it.
                                if (ebAddress != null && ebParcel != null && ebPropertyID != null && ebApplicationLocation != null)
                                {
                                    EditBox ebAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));

                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RemoveFromUser:
                                            ebAddress.Visible = false;
                                            ebParcel.Visible = false;
                                            ebPropertyID.Visible = false;
                                            ebApplicationLocation.Visible = false;

                                            if (ebAsset != null)
                                            {
                                                ebAsset.Visible = false;
                                            }

                                            break;

                                        case CDRConstraintsEnum.DisplayReadOnly:
                                            ebAddress.Enabled = false;
                                            ebParcel.Enabled = false;
                                            ebPropertyID.Enabled = false;
                                            ebApplicationLocation.Enabled = false;

                                            if (ebAsset != null)
                                            {
                                                ebAsset.Enabled = false;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Client-side version of the constraint checks, run after Next/Previous because the
        /// controls may not be in the server tree then. For each constraint found for the
        /// milestone, Required is set to false and Visible to false under RemoveFromUser, or true
        /// for any other setting. Read-only is therefore not applied on this path. When the process
        /// state key is 1 or less, every field is made visible and not required.
        /// </summary>
        private Result InfoNextPrevCheckConstraints()
        {
            Result result = Result.Success;

            IReview review = CompList.GetByID("Review") as IReview;

            if (review != null)
            {
                if (review.PlanningApplication.ProcessState.ProcessStateKey > 1)
                {
                    IConstraint constraint = (IConstraint)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint", null, CurrentUser);
                    if (constraint != null)
                    {
                        DBOperativeCollection opColl = new DBOperativeCollection();

                        //For ebCalculatedValuation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Calcvaluation));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        // When no constraint row is found, no command is queued, and the control
                        // keeps the visibility it had for the previous record.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // Only RemoveFromUser hides the control; DisplayReadOnly and Display
                            // both make it visible.
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebDeclaredValuation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Declvaluation));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebPlanningArea
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.ReqArea));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebWorkType
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Worktype));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", false));
                                // Work type and its description are set together, so both
                                // disappear or reappear as a pair.
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebNoOfPlans
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.NumOfSet));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebNoOfPages
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.NumOfPages));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebPriority
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Priority));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebOccupancyType
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Occupancytype));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
                            }
                        }

                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebComments
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Comments));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
                            }
                        }

                        //For SiteTab
                        opColl = new DBOperativeCollection();
                        //Clean up the object
                        constraint.Clear();

                        //For ebAddress, ebParcel, ebPropertyID, ebApplicationLocation
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Page));
                        opColl.Add(new IDOperativeByCommonID("CDR.Planning",
                            "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, review.PlanningApplication.ProcessState.ProcessStateKey));

                        result = constraint.Load(opColl);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // The site fields follow the Page constraint together. The asset box
                            // is touched only when HasAsset allows it, and the application
                            // location box only gets a Visible command.
                            if (constraint.Setting == CDRConstraintsEnum.RemoveFromUser)
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", false));

                                // Asset commands are queued only when assets are allowed. This
                                // avoids making ebAsset visible when InitialLoad hid it for lack
                                // of a licence.
                                if (HasAsset)
                                {
                                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", false));
                                }

                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", false));
                            }
                            else
                            {
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));

                                if (HasAsset)
                                {
                                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
                                }

                                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
                            }
                        }
                    }
                }
                else
                {
                    //Enable & Display all controls
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
                    // Without a milestone, the same controls are reset in the same order as in the
                    // constrained branches, so a record with a milestone never leaves fields
                    // hidden for the next one.
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPlanningArea"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required",  false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
                    //For SiteTab
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));

                    // Even in the reset branch, the asset box is shown only when HasAsset is true.
                    if (HasAsset)
                    {
                        result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                        result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
                    }

                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
                }
            }

            return result;
        }
        #endregion

		# region To Go To Asset Viewer
		/// <summary>
		/// Opens an asset viewer for the review's planning application, loading the application
		/// first if needed. Asset keys of 1 or less open nothing. When either linear measure is
		/// above 0, the roadway viewer opens with both measures and true. For example, from 0 to
		/// 250 feet selects the roadway viewer. Otherwise the plain asset viewer opens.
		/// </summary>
		public Result OnAssetInfoViewer()
		{
            Result result = Result.Success;

			IReview objReview = (IReview)CompList.GetByID("Review");
			if (objReview != null)
			{
				if (!objReview.PlanningApplication.IsLoaded)
					objReview.PlanningApplication.LoadByKey();

				int nAssetKey = objReview.PlanningApplication.Asset.AssetKey;
                if (nAssetKey > 1)
                {
					// The plain asset viewer is used only when both measures are 0 or less.
					if ((objReview.PlanningApplication.LinearFromFeet <= 0) && 
						(objReview.PlanningApplication.LinearToFeet <= 0))
                        result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, objReview.PlanningApplication.Asset.AssetKey);
					else
                        result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, objReview.PlanningApplication.Asset.AssetKey, objReview.PlanningApplication.LinearFromFeet, objReview.PlanningApplication.LinearToFeet, true);
                }
            }

            return result;
		}
		#endregion

        #region "Record Result"

        /// <summary>
        /// Records results from the history grid. The grid is refreshed first so that the selection
        /// reflects the latest posted state. One selected row opens the single-result applet with
        /// that row's ReviewKey cell. Several rows open the group applet with all selected keys. No
        /// selection shows the localized NoSelectedReviews message. Both child applets call back
        /// into ReloadInfoViewer.
        /// </summary>
        public Result OnRecordResult()
        {
            Result result = Result.Success;
            GridState historyGrid = GetControlValContaining<GridState>(HistoryGridKey);
            // The grid state is assumed to exist here; unlike OnRecordResultCallback, there is no
            // null check.
            historyGrid.Refresh(true);

            if (historyGrid.SelectedKeys != null && historyGrid.SelectedKeys.Length > 0)
            {
                if (historyGrid.SelectedKeys.Length == 1)
                {
                    CallChildApplet(
                        "Welririx.CDR.Planning.PlanReviewRecordResultApplet",
                        new EventDelegate(ReloadInfoViewer),
                        historyGrid.SelectedRows[0].Cells["ReviewKey"].Value);
                }
                else
                {
                    CallChildApplet(
                        "Welririx.CDR.Planning.PlanReviewRecordResultGroupApplet",
                        new EventDelegate(ReloadInfoViewer),
                        historyGrid.SelectedKeys);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString(NoSelectedReviewsLocalizedKey));
            }

            return result;
        }

        /// <summary>
        /// Reloads the application's review list and refreshes the history grid when the first
        /// argument converts to true, which is how a child applet reports a recorded result. Any
        /// other first argument, or no arguments, leaves everything as it was.
        /// </summary>
        public Result OnRecordResultCallback(params object[] values)
        {
            Result result = Result.Success;

            if (values != null && values.Length > 0 && Convert.ToBoolean(values[0]))
            {
                IReview review = CompList.GetById<IReview>("Review");

                // The history grid is refreshed only after the review list reloads successfully,
                // so the grid reads the new list.
                result = review.PlanningApplication.Reviews.Load();
                if (result.IsSuccess)
                {
                    try
                    {
                        GridState historyGrid = GetControlValContaining<GridState>(HistoryGridKey);
                        if (historyGrid != null)
                        {
                            result = historyGrid.Refresh(true);
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while finding or refreshing the history grid state is
                        // turned into a critical Result with code -1 rather than being thrown to
                        // the caller.
                        result = new Result(-1, ResultSeverity.Critical, "Could not find history gridstate.", e);
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
