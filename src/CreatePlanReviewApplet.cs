/*
 * Runs the create-review screen for a planning application. It opens the window with an optional
 * starting application number and keeps four components in the component list: the review, the
 * application, a re-review and a review problem. SavePlanReview can run in two passes. The first
 * pass fills a missing description from the review type, or opens a type chooser when several
 * types match, then checks rights through Validate and opens the re-review dialog when the result
 * asks for one. OnReReviewOkay sets the SaveReview mark, and the next SavePlanReview skips
 * validation and records the re-review after adding the review. Popup launchers store the ID of
 * the control to fill in the session, and the close handlers read that entry and remove it.
 */
using System;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.Planning;
namespace Welririx.CDR.Planning
{
    public class CreatePlanReviewApplet : ChildVisualApplet
	{
        /// <summary>
        /// Component-list ID of the review being created. Validate also uses it as one segment of
        /// the access-right paths.
        /// </summary>
        const string m_REVIEW = "Review";
        /// <summary>
        /// Component-list ID of the separate review that the re-review dialog fills;
        /// ScheduleReReview passes it to RecordReviewResult.
        /// </summary>
        const string m_PlanReReview = "ReReview";
        /// <summary>
        /// Component-list ID of the review-problem component that goes with the re-review to
        /// RecordReviewResult.
        /// </summary>
        const string m_PlanResolutionInfo = "ReviewProblem";
        /// <summary>
        /// Kept across postbacks through state (see SaveStateSettings and RetrieveStateSettings),
        /// so SavePlanReview can attach the negative-time message to its ID.
        /// </summary>
        EditBox ebActualTime = new EditBox();
		public CreatePlanReviewApplet()
        {
        }

        protected override string PageUrl
        {
            get { return base.PagePath + "/CreatePlanReview.aspx"; }
        }
        /// <summary>
        /// Session key, unique to this view instance, that holds the ID of the control a popup's
        /// choice should be written into.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Opens the page as this view's page, unlike InitView(object), which opens it in a sized
        /// window and seeds a starting number.
        /// </summary>
        public override Result InitView()
        {
            return SetViewPage(base.PagePath + "/CreatePlanReview.aspx");
        }
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();

            EditBox ebApplicationNumber = (EditBox)FindControl("ebApplicationNumber");
            string strInitialAPNo = (string)GetStateValue("InitialAPNo");
            // A starting number given through InitView locks the number box, so the review stays
            // tied to that application.
            if (ebApplicationNumber != null && strInitialAPNo != null && strInitialAPNo.Length > 0)
            {
                ebApplicationNumber.Enabled = false;
            }
            
            // Cleared once used, so a later load of the view without a starting number leaves the
            // box editable.
            ClearStateValue("InitialAPNo");

            // The edit box is kept in state so that SavePlanReview can attach the negative-time
            // message to its ID after a postback.
            // PlanReReview.aspx has no such box: the one kept from CreatePlanReview.aspx stays.
            ebActualTime = FindControl<EditBox>("ebReviewActualTime") ?? ebActualTime;
            SaveStateValue("ebActualTime", ebActualTime);

            return result;
        }

        public Result InitView(IPlanningApplication comp)
        {
            // Passes only the application number, which the overload below casts to string.
            return InitView(comp.ApplicationNumber);
        }
        public Result InitView(Object objKey)
        {
            Result result = Result.Success;
            // The cast throws InvalidCastException for a key that isn't a string; a null key
            // passes and skips the prefill below.
            string m_strPlanNum = (string)objKey;
            // Stored before the window opens so that InitialLoad can find it and lock the number
            // box.
            SaveStateValue("InitialAPNo", objKey);
            result = OpenWindow(base.PagePath + "/CreatePlanReview.aspx", 800, 636);
            if (m_strPlanNum != null)
            {
                // The review is dereferenced without a null check, so it must already be in the
                // component list. The number goes on both the review's own application and the
                // separate PlanningApplication component.
                IReview objPlanReview = CompList.GetByID(m_REVIEW) as IReview;
                objPlanReview.PlanningApplication.ApplicationNumber = m_strPlanNum;
                IPlanningApplication oPlan = CompList.GetByID("PlanningApplication") as IPlanningApplication;
                if (oPlan != null)
                    oPlan.ApplicationNumber = m_strPlanNum;
            }
            return result;
        }
        /// <summary>
        /// The review and application components are added by type name only when missing, so a
        /// repeated call keeps what the user entered.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                if (CompList.GetByID(m_REVIEW) == null)
                    CompList.Add("Welririx.CDR.Planning.Review", m_REVIEW);

                if (CompList.GetByID("PlanningApplication") == null)
                    CompList.Add("Welririx.CDR.Planning.PlanningApplication", "PlanningApplication");

                IReview objReview = ServerApplication.NewComponent<IReview>(CurrentUser);
                // A new re-review component is created on each call but added only when the list
                // has none.
                if (CompList.GetByID(m_PlanReReview) == null)
                    CompList.Add(objReview, m_PlanReReview);

                IReviewProblem objReviewProblem = ServerApplication.NewComponent<IReviewProblem>(CurrentUser);
                // The review problem is added on each call when creation succeeds, with no check
                // for an existing entry.
                if (objReviewProblem != null)
                    CompList.Add(objReviewProblem, m_PlanResolutionInfo);

            }

            return result;
        }

        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            // Binds CreatePlanReview.aspx to the review component ID under the PlanningApplication
            // type name.
            BusObjColl.Add(new BusObjPageItem("CreatePlanReview.aspx", "Welririx.CDR.Planning.PlanningApplication", m_REVIEW));
            return Result.Success;
        }
        /// <summary>
        /// Removes the starting number, the popup target, the re-review mark and the stored edit
        /// box, so a reopened view starts without them.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
			base.CleanUpStateSettings();
            ClearStateValue("InitialAPNo");
            if (VContext.Session[SessionPopupSource] != null)
                VContext.Session.Remove(SessionPopupSource);
            ClearStateValue("SaveReview");
            ClearStateValue("ebActualTime");
        }
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
            SaveStateValue("ebActualTime", ebActualTime);
        }
        /// <summary>
        /// Replaces the field with the stored box; if nothing was stored the cast yields null.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            ebActualTime = (EditBox)GetStateValue("ebActualTime");
            return result;
        }
        public Result SavePlanReview()
        {
            Result result = Result.Success;
            bool failed = false;
            string m_strSaveReview = "";
            // "true" here means OnReReviewOkay closed the re-review dialog and this is the second
            // pass.
            if (GetStateValue("SaveReview") != null)
                m_strSaveReview = (string)GetStateValue("SaveReview");
            // The mark holds for this pass only: a save after a failed second pass validates again.
            ClearStateValue("SaveReview");

            string strActualTime = Converter.CastToString(GetControlValueContaining("ebReviewActualTime"));
            // Any minus sign in the text counts as negative, e.g. "-2" or "1-2". The message is
            // attached to the edit box and nothing is saved.
            if ((strActualTime.Length > 0) && strActualTime.Contains("-"))
            {
                string strNegativeActualTime = "NegativeActualTime";
                Page.AddCommand(new CmdSetValidationMsg(ebActualTime.ID, LoadLocalString(strNegativeActualTime, strNegativeActualTime)));
            }
            else
            {
                IReview objPlanReview = CompList.GetByID(m_REVIEW) as IReview;
                IPlanningApplication oPlan = CompList.GetByID("PlanningApplication") as IPlanningApplication;

                // When either component is missing, the method returns Success and does nothing.
                if (objPlanReview != null && oPlan != null)
                {
                    // First pass only: the type lookup and Validate run here. The second pass goes
                    // straight on with the result it started with.
                    if (m_strSaveReview.CompareTo("true") != 0)
                    {
                        string strReviewType = "";
                        string strReviewDescription = "";

                        strReviewType = (string)GetControlValContaining("ebReviewType");
                        strReviewDescription = (string)GetControlValContaining("ebReviewDescription");

                        // The application for the number on screen is loaded, and its application
                        // type is copied to the review type, so the type search and Validate use
                        // that type.
                        objPlanReview.PlanningApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
                        objPlanReview.PlanningApplication.LoadByID();
                        objPlanReview.ReviewType.ApplicationType.ApplicationTypeKey = objPlanReview.PlanningApplication.ApplicationType.ApplicationTypeKey;
                        // The description is looked up only when its box is empty. The search uses
                        // a Like match on the typed code within the application's type.
                        if (strReviewDescription == "")
                        {
                            IReviewTypeCollection objPlanReviewTypeColl = NewComponent<IReviewTypeCollection>();
                            DBOperativeCollection dbOpColl = new DBOperativeCollection();
                            dbOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewType.ApplicationType", ComparisonOperator.Equal, objPlanReview.PlanningApplication.ApplicationType.ApplicationTypeKey));
                            dbOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewType.Code", ComparisonOperator.Like, strReviewType));
                            objPlanReviewTypeColl.Load(dbOpColl);

                            // More than one match (e.g. a partial code that fits two types) opens
                            // the chooser and ends this call; the user picks a type and saves
                            // again. Exactly one match fills the description. No match leaves it
                            // empty, and validation goes on.
                            if (objPlanReviewTypeColl.Count > 1)
                            {
                                result += PlanReviewTypePopup();
                                return result;
                            }
                            else if (objPlanReviewTypeColl.Count == 1)
                            {
                                IReviewType objPlanReviewType = NewComponent<IReviewType>();
                                objPlanReviewType.Code = strReviewType;
                                objPlanReviewType.ApplicationType.ApplicationTypeKey = objPlanReview.PlanningApplication.ApplicationType.ApplicationTypeKey;
                                objPlanReviewType.Load();
                                result += SetControlValueContaining("ebReviewDescription", objPlanReviewType.Description);
                            }
                        }
                        result += Validate(objPlanReview, oPlan, out failed);
                    }
                    // IsNoDataFound also stops the save. Validate can leave the result at Success
                    // while setting failed, so both are checked.
                    if (result.IsSuccess && !result.IsNoDataFound && failed == false)
                    {
                        // On the first pass, a ReReview result action opens the scheduling dialog
                        // and returns without saving. The save finishes on the pass that finds the
                        // SaveReview mark.
                        if (m_strSaveReview.CompareTo("true") != 0 && objPlanReview.ReviewResult.ResultAction == PlanningReviewResultAction.ReReview)
                        {
                            result += OpenModalWindow(PagePath + "/PlanReReview.aspx", 700, 636, "Schedule Re-Review");
                            return result;
                        }
                        else
                        {
                            // The current user's employee is recorded as scheduler on each save.
                            objPlanReview.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                            result += oPlan.AddReview(objPlanReview);

                            // The add's result code picks out an invalid review type, which gets a
                            // message on the type box instead of a general failure.
                            if (result.HasFailed && result.Code == ReviewType.InvalidReviewTypeCode)
                            {
                                result += DisplayMessage("InvalidReviewType", "ebReviewType");
                            }
                            else if (result.IsSuccess)
                            {
                                //save the ReReview fields
                                if (m_strSaveReview.CompareTo("true") == 0)
                                    result += ScheduleReReview(objPlanReview);
                                // The re-review is recorded only after the review was added, and
                                // only on the second pass.
                                if (result.IsSuccess)
                                {
                                    // A blank result code means no result was entered, so the
                                    // application's state is not advanced.
                                    if (objPlanReview.ReviewResult.Code.Trim() != "")
                                    {
                                        result += oPlan.ProcessNextState();
                                    }
                                    if (result.IsSuccess)
                                    {
                                        // Both exits pass the plan key, the review number text and
                                        // key, and the review viewer applet name. With a parent
                                        // view, the view closes back to it; without one, the home
                                        // page is shown and the status applet opens.
                                        int intPlanKey = objPlanReview.PlanningApplication.PlanningApplicationKey;
                                        string strReviewNbr = objPlanReview.ReviewKey.ToString();
                                        int intReviewKey = objPlanReview.ReviewKey;
                                        if (base.ParentDelegate != null)
                                            base.CloseView(intPlanKey, true, true, intPlanKey, "Successfully created Review #", strReviewNbr, "", "Welririx.CDR.Planning.PlanReviewViewerApplet", intReviewKey);
                                        else
                                        {
                                            ReturnToHomePage();
                                            base.CallChildApplet("Welririx.CDR.Planning.PlanningApplicationStatusApplet", null, new object[] { true, true, intPlanKey, "Successfully created Review #", strReviewNbr, "", "Welririx.CDR.Planning.PlanReviewViewerApplet", intReviewKey });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                 }
            }
            return result;
        }
        public Result Validate(IReview objPlanReview, IPlanningApplication oPlan, out bool failed)
        {
            // Gives failed true when page controls fail, access is denied or an entered result is
            // not allowed. Messages go to the type or result box, and result may still be Success.
            Result result = Result.Success;
            failed = false;

            if (objPlanReview != null && oPlan != null)
            {
                // The review type is validated only when its key is at least 1 and its code is
                // neither empty nor a single space. The outcome of that call is not added to
                // result.
                if (objPlanReview != null && oPlan != null && objPlanReview.ReviewType.ReviewTypeKey >= 1 && objPlanReview.ReviewType.Code.Length > 0 && objPlanReview.ReviewType.Code.CompareTo(" ") != 0)
                {
                    objPlanReview.ReviewType.ValidateReviewType();
                }
                // A blank result code clears both the result and who recorded it, so an untouched
                // result box saves no result.
                if (objPlanReview.ReviewResult.Code.Trim().Equals(NullDefault.StringDefault))
                {
                    objPlanReview.ReviewResult.Clear();
                    objPlanReview.ResultBy.Clear();
                }
                if (ValidatePageControls() && result.IsSuccess)
                {
                    //check the security
                    Result result1, result2;
                    // Two rights are both required: creating this review type for this application
                    // type, and creating reviews for the application's current status code.
                    string strApplicationType = objPlanReview.PlanningApplication.ApplicationType.ApplicationType;
                    string strReviewType = objPlanReview.ReviewType.Code;
                    string[] arryCreate = { "CDR", "Planning", "Application Types", strApplicationType, m_REVIEW, strReviewType, "Create Review",  "Create Review" };
                    string[] arryCreateByStatus = { "CDR", "Planning", "Status Codes", m_REVIEW, "Create Review", "Create", "Status",  objPlanReview.PlanningApplication.PlanApplicationStatus.Code };
                    CurrentUser.GetAccessId(arryCreate, out result1);
                    CurrentUser.GetAccessId(arryCreateByStatus, out result2);

                    // If either access path can't be resolved, InvalidReviewTypeAccess is shown.
                    // If both resolve but one is denied, InvalidUserAccessReviewType is shown.
                    if (result1.IsSuccess && result2.IsSuccess)
                    {
                        if (CurrentUser.HasAccess(arryCreate) && CurrentUser.HasAccess(arryCreateByStatus))
                        {
                            // A number changed on the screen since the last save drops the application loaded for the old one.
                            if (oPlan.ApplicationNumber != objPlanReview.PlanningApplication.ApplicationNumber)
                                oPlan.Clear();
                            // An empty or single-space number on the application component takes
                            // the review's number.
                            if (oPlan.ApplicationNumber.Length == 0 || oPlan.ApplicationNumber.CompareTo(" ") == 0)
                            {
                                oPlan.ApplicationNumber = objPlanReview.PlanningApplication.ApplicationNumber;
                            }
                            // Recording a result needs two more rights: one for the application
                            // and review type, and one that views results for the current status.
                            string[] arrayRecordResultsByType = { "CDR", "Planning", "Application Types", strApplicationType, m_REVIEW, strReviewType, "Record Review Results", "Record Review Results" };
                            string[] arrayRecordResultsByStatus = { "CDR", "Planning", "Status Codes", m_REVIEW, "Record Review Results", "View", "Status", objPlanReview.PlanningApplication.PlanApplicationStatus.Code };

                            // Only an entered result code needs these rights and the filter-code
                            // check.
                            if (objPlanReview.ReviewResult.Code.Trim() != "")
                            {
                                if (!CurrentUser.HasAccess(arrayRecordResultsByType) || !CurrentUser.HasAccess(arrayRecordResultsByStatus))
                                {
                                    result = result + DisplayMessage("InvalidResultsAccess", "ebReviewResult");
                                    failed = true;
                                }
                                else
                                {
                                    // The result code must be allowed for this review type key
                                    // under the planning review-result filter group.
                                    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.ReviewResult, objPlanReview.ReviewType.ReviewTypeKey, objPlanReview.ReviewResult.Code, CurrentUser))
                                    {
                                        result = result + DisplayMessage("InvalidResult", "ebReviewResult");
                                        failed = true;
                                    }
                                    // A result with no recorder, meaning an empty or single-space
                                    // ID, is credited to the current employee.
                                    if (objPlanReview.ResultBy.EmployeeID.CompareTo(" ") == 0 || objPlanReview.ResultBy.EmployeeID.Length <= 0)
                                    {
                                        objPlanReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                                    }
                                }
                            }
                        }
                        else
                        {
                            result += DisplayMessage("InvalidUserAccessReviewType", "ebReviewType");
                            failed = true;
                        }
                    }
                    else
                    {
                        result += DisplayMessage("InvalidReviewTypeAccess", "ebReviewType");
                        failed = true;
                    }
                }
                else
                    failed = true;

            }
            return result;
        }

        public Result ScheduleReReview(IReview objPlanReview)
        {
            Result result = Result.Success;
            IReview objPlanReReview = CompList.GetByID(m_PlanReReview) as IReview;
            IReviewProblem objPlanResolutionInfo = CompList.GetByID(m_PlanResolutionInfo) as IReviewProblem;

            // When any of the three components is missing, this returns Success and records
            // nothing.
            if (objPlanReview != null && objPlanReReview != null && objPlanResolutionInfo != null)
            {
                result += objPlanReview.RecordReviewResult(objPlanReReview, objPlanResolutionInfo);
            }

            return result;
        }
        /// <summary>
        /// Loads a localized message by ID. A control ID equal to NullDefault.StringDefault shows
        /// an error box; any other ID sets the message on that control. If loading fails, nothing
        /// is shown and the failure is returned.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result objResult = Result.Success;
            string sMsg = NullDefault.StringDefault;

            objResult += ServerApplication.Strings.LoadLocalString(ref sMsg, this, p_strMsgID);

            if (objResult.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                    objResult += OpenMessageBox(sMsg, CmdShowMessageBox.MessageBoxType.Error);
                else
                    objResult += SetValidationMessage(p_strControlID, sMsg);
            }

            return objResult;
        }
        public Result PlanApplicationsPopup()
        {
            Result result = Result.Success;
            object[] objParams = new object[1];
            objParams[0] = true;

            // The requesting control's source ID becomes the target that PopupClosed fills with
            // the chosen application.
            VContext.Session[SessionPopupSource] = VContext.SourceID;                       
            result = base.CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet",
                new EventDelegate(this.PopupClosed), objParams);

            return result;
        }
        public Result PlanReviewTypePopup()
        {
            Result result = Result.Success;

            string strReviewType = "";
            string strReviewDescription = "";

            strReviewType = (string)GetControlValContaining("ebReviewType");
            strReviewDescription = (string)GetControlValContaining("ebReviewDescription");

            // The review and its application are loaded for the number on screen, so the chooser
            // receives a review that carries the right application.
            IReview objReview = CompList.GetByID(m_REVIEW) as IReview;
            if (objReview != null)
            {
                objReview.PlanningApplication.ApplicationNumber = Converter.CastToString(GetControlValue("ebApplicationNumber"));
                result = objReview.LoadByID();
                result = objReview.PlanningApplication.LoadByID();

            }
            // The chosen type goes into the type box, also when Save opened the chooser.
            VContext.Session[SessionPopupSource] = GetDecoratedName("ebReviewType");
            result = base.CallChildApplet("Welririx.CDR.Planning.PlanReviewTypePopupApplet",
                new EventDelegate(this.ReviewTypePopupClosed), true, objReview, true, strReviewType, strReviewDescription);

            return result;
        }
        /// <summary>
        /// Writes the code to the source control and the description to the description box. A key
        /// is stored on the review only when it is greater than 1.
        /// </summary>
        public Result ReviewTypePopupClosed(params object[] info)
        {
            // Nothing happens without a GridState and a stored target. The target is removed
            // before the rows are read, so a later close cannot reuse it.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string sourceId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                GridState state = info[0] as GridState;
                if (state != null && state.SelectedRows.Count > 0)
                {
                    // Each selected row is written in turn, so with several rows the values of the
                    // last row remain.
                    foreach (GridState.GridRow row in state.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ReviewType.Code") == 0)
                                {
                                    base.SetControlValue(sourceId, cell.Value.ToString());
                                }
                                else if (cell.Column.Bind.CompareTo("ReviewType.Description") == 0)
                                {
                                    SetControlValueContaining("ebReviewDescription", cell.Value.ToString());
                                }
                                else if (cell.Column.Bind.CompareTo("ReviewType.ReviewTypeKey") == 0)
                                {
                                    // int.Parse throws on a value that isn't numeric.
                                    int intReviewType = int.Parse(cell.Value.ToString());
                                    if (intReviewType > 1)
                                    {
                                        IReview objReview = CompList.GetByID(m_REVIEW) as IReview;
                                        if (objReview != null)
                                            objReview.ReviewType.ReviewTypeKey = intReviewType;
                                    }
                                }
                            }
                        }                       
                    }
                }
            }
            return Result.Success;
        }
        public Result PopupClosed(params object[] info)
        {
            // A GridState reply writes its SelectedKey to the target. Any other reply writes the
            // text of its first argument.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sourceId = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState objGridState = (GridState)info[0];
                    // A null SelectedKey leaves the target already removed, so the fallback below
                    // finds nothing and no value is set.
                    if (objGridState.SelectedKey != null)
                    {
                        return SetControlValue(sourceId, Converter.CastToString(objGridState.SelectedKey));
                    }
                }
            }

            if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string sourceId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                SetControlValue(sourceId, info[0].ToString());
            }

            return Result.Success;
        }
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;
            // A separate result component carries the typed code to the chooser, so the review's
            // own result is not changed here.
            IReviewResult objReviewResult = ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewResult", null, CurrentUser) as IReviewResult;
            if (objReviewResult != null)
                objReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");

            IReview objPlanReview = CompList.GetByID(m_REVIEW) as IReview;
            if (objPlanReview != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The current review goes in as a one-item collection; the chosen code comes back
                // through PopupClosed into the requesting control.
                IReviewCollection objReviews = (IReviewCollection)NewComponent("Welririx.CDR.Planning.ReviewCollection");
                objReviews.Add(objPlanReview);
                result = base.CallChildApplet("Welririx.CDR.Planning.PlanReviewResultCodePopupApplet", new EventDelegate(this.PopupClosed), objReviewResult, objReviews);
            }
            return result;
        }
        public Result OnReReviewOkay()
        {
            Result result = Result.Success;
            bool m_blnContinue = true;

            if (ValidatePageControls())
            {
                IReview objPlanReReview = CompList.GetByID(m_PlanReReview) as IReview;
                if (objPlanReReview != null)
                {
                    // The re-review counts as assigned only when AssignedTo has an employee ID
                    // that is neither empty nor a single space.
                    if (objPlanReReview.AssignedTo != null && objPlanReReview.AssignedTo.EmployeeID.Length > 0 && objPlanReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        objPlanReReview.IsAssigned = true;
                    }
                    else
                        objPlanReReview.IsAssigned = false;

                    if (m_blnContinue)
                    {
                        // Closes the dialog with SavePlanReview named and sets the mark. That mark
                        // makes the next SavePlanReview skip validation and schedule the
                        // re-review.
                        result = CloseModalView("SavePlanReview");
                        SaveStateValue("SaveReview", "true");
                    }
                }                
            }

            return result;
        }
        public Result OnCancelClick()
        {
            // Closes the dialog with false and sets no mark, so the review isn't saved.
            return CloseModalView(false);
        }
	}
}
