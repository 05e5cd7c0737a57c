/*
 * Runs a popup search that lists review types and narrows them by application type, process state,
 * effective and expiry dates and, when asked, by the current user's access rights. The InitView
 * overloads record the choices for one popup instance: the application type key and status code go
 * into the session under instance-prefixed keys, and the other flags go into view state.
 * PerformSearch reads those values to build the query filters, and LoadGridData then prunes the
 * returned rows. CleanUpStateSettings removes every stored value, so a later popup starts without
 * them.
 */
using System;
using System.Data;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Each filter here comes from state that an InitView overload sets, and any value that was not
    /// set falls back to a default that adds no filter.
    /// </summary>
    public class PlanReviewTypePopupApplet : SearchApplet
    {
        /// <summary>
        /// Serves both as the CompList key the review is stored under and as a segment of the
        /// access paths checked in RemoveTypesWithoutAccess.
        /// </summary>
        const string m_Review = "Review";
        public PlanReviewTypePopupApplet()
        {
            DefaultTitle = "Review Type Popup";
        }

        /// <summary>
        /// The session keys carry the instance id, so two popups open in one session keep separate
        /// application type keys and status codes.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get { return VContext.InstanceId + "_APPLTYPEKEY"; }
        }

        protected string SessionPlanApplStatusCode
        {
            get { return VContext.InstanceId + "_APPLSTATUSCODE"; }
        }

        /// <summary>
        /// Reads as false when nothing has been saved, so results are left unpruned unless an
        /// InitView overload sets it.
        /// </summary>
        protected Boolean RestrictResults
        {
            get { return GetStateValue("RestrictResults") != null && (Boolean)GetStateValue("RestrictResults"); }
            set { SaveStateValue("RestrictResults", value); }
        }

        protected override Result InitialLoad()
        {
            // No application type (none given to InitView counts as 1) shows the application type
            // column, because in that case the search does not filter by type.
            int planApplTypeKey = VContext.Session[SessionApplTypeKey] != null ? (int)VContext.Session[SessionApplTypeKey] : 1;
            if (planApplTypeKey == 1)
            {
                // FindControl can return null when the column is absent from the markup, so the
                // column is unhidden only if it is found.
                GridColumn myCol = (GridColumn)FindControl("gcApplicationType");
                if (myCol != null)
                {
                    myCol.HideAlways = false;
                }
            }
            return base.InitialLoad();
        }

        public override Result InitView()
        {
            return InitView(true, PagePath + "/PlanReviewTypePopup.ascx");
        }
        public Result InitView(Boolean modal)
        {
            return InitView(modal, true, PagePath + "/PlanReviewTypePopup.ascx");
        }
        public Result InitView(Boolean modal, DBOperativeCollection wheres)
        {
            return InitView(modal, true, PagePath + "/PlanReviewTypePopup.ascx", wheres);
        }
        /// <summary>
        /// Stores the key after the base view is set up, and PerformSearch, InitialLoad and
        /// LoadGridData read it back from the session.
        /// </summary>
        public Result InitView(Boolean modal, int nPlanApplTypeKey)
        {
            Result initResult = InitView(modal);
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            return initResult;
        }
        /// <summary>
        /// The process state key goes to view state rather than the session, and
        /// CleanUpStateSettings clears it along with the other state values.
        /// </summary>
        public Result InitView(Boolean modal, int nPlanApplTypeKey, int nProcessStateKey)
        {
            Result initResult = InitView(modal);
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            SaveStateValue("ProcessStateKey", nProcessStateKey);
            return initResult;
        }
        public Result InitView(Boolean modal, int nPlanApplTypeKey, Boolean restrictResults)
        {
            Result initResult = InitView(modal);
            RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            return initResult;
        }

        protected Boolean MustHaveApplicationType
        {
            get { if (GetStateValue("MustHaveApplicationType") == null) { return false; } return (Boolean)GetStateValue("MustHaveApplicationType"); }
            set { SaveStateValue("MustHaveApplicationType", value); }
        }
        /// <summary>
        /// The flag is saved before delegating, so it takes effect together with the key and
        /// restriction set by the overload it calls.
        /// </summary>
        public Result InitView(Boolean modal, int nPlanApplTypeKey, Boolean restrictResults, Boolean mustHaveApplType)
        {
            MustHaveApplicationType = mustHaveApplType;
            return InitView(modal, nPlanApplTypeKey, restrictResults);
        }
        public Result InitView(Boolean modal, int nPlanApplTypeKey, string sPlanAppStatusCode, Boolean restrictResults)
        {
            Result initResult = InitView(modal);
            RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            VContext.Session[SessionPlanApplStatusCode] = sPlanAppStatusCode;
            return initResult;
        }
        /// <summary>
        /// Builds Like filters from whichever of the code and description are non-empty. For
        /// example, RevCode "AB" with an empty description gives one filter and uses the wheres
        /// overload, while both empty falls back to the plain overload. The application type key
        /// comes from the review's planning application, and the review is stored in CompList so
        /// RemoveTypesWithoutAccess can read its status code.
        /// </summary>
        public Result InitView(Boolean modal, IReview oReview, bool restrictResults,
            String RevCode, String RevDescription)
        {
            Result initResult = Result.Success;
            DBOperativeCollection wheres = new DBOperativeCollection();

            if (RevCode.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Planning",
                    "ReviewType.Code", ComparisonOperator.Like, RevCode));
            }

            if (RevDescription.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Planning",
                    "ReviewType.Description", ComparisonOperator.Like, RevDescription));
            }

            if (wheres.Count > 0)
            {
                initResult = InitView(modal, wheres);
            }
            else
            {
                initResult = InitView(modal);
            }

            RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = oReview.PlanningApplication.ApplicationType.ApplicationTypeKey;
            CompList.Add(oReview, m_Review);
            return initResult;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, Boolean substitute)
        {
            Result result = Result.Success;
            // A key of 1 or less (or none given to InitView) means no application type filter. The
            // process state defaults to 1, which likewise adds no filter.
            int planApplTypeKey = VContext.Session[SessionApplTypeKey] != null ? (int)VContext.Session[SessionApplTypeKey] : 1;
            int processStateKey = 1;
            if (GetStateValue("ProcessStateKey") != null)
            {
                processStateKey = (int)GetStateValue("ProcessStateKey");
            }

            // An empty first filter is dropped; otherwise the first filter is retargeted at
            // ReviewType.Code, so the first search value is matched against the review type code.
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
            {
                wheres.RemoveAt(0);
            }
            else if (wheres.Count > 0)
            {
                IDOperativeByCommonID temp = wheres[0] as IDOperativeByCommonID;
                temp.QualifiedCommonID = "ReviewType.Code";
            }

            if (wheres != null)
            {
                // Keys of 1 or less add no filter; for example, a key of 3 limits rows to review
                // types whose application type key is 3, and process state keys work the same way.
                if (planApplTypeKey > 1)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning",
                        "ReviewType.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equal, planApplTypeKey));
                }
                if (processStateKey > 1)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning",
                        "ReviewType.AddOnProcessState.ProcessStateKey", ComparisonOperator.Equal, processStateKey));
                }

                // The date filters apply when the effective-only checkbox name cannot be resolved
                // or when the box is checked.
                string strControlID = GetDecoratedName("ckEffectiveOnly");
                if (strControlID == null || (Boolean)GetControlValue(strControlID))
                {
                    string strQIDPrefix = "CDR.Planning";
                    string strReviewType = "ReviewType";
                    // The first nest keeps rows whose effective date is empty or on or before
                    // today, and the second keeps rows whose expiry is empty or after today. With
                    // today as the 10th, a type expiring on the 10th is left out, while one
                    // effective on the 10th is kept.
                    DBOperativeCollection whereReviewType1 = new DBOperativeCollection();
                    whereReviewType1.Add(new IDOperativeByCommonID(strQIDPrefix,
                        strReviewType + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
                    whereReviewType1.Add(new IDOperativeByCommonID(strQIDPrefix,
                        strReviewType + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(whereReviewType1, Concatinator.Or, Concatinator.And));

                    DBOperativeCollection whereReviewType2 = new DBOperativeCollection();
                    whereReviewType2.Add(new IDOperativeByCommonID(strQIDPrefix,
                        strReviewType + ".ExpireDate", ComparisonOperator.IsNull, "null"));
                    whereReviewType2.Add(new IDOperativeByCommonID(strQIDPrefix,
                        strReviewType + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(whereReviewType2, Concatinator.Or, Concatinator.And));
                }

                result = base.PerformSearch(wheres, substitute);
            }
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            // The session is checked for null before its keys are removed, and the view state
            // values are cleared afterwards in either case.
            if (VContext.Session != null)
            {
                if (VContext.Session[SessionApplTypeKey] != null)
                {
                    VContext.Session.Remove(SessionApplTypeKey);
                }
                if (VContext.Session[SessionPlanApplStatusCode] != null)
                {
                    VContext.Session.Remove(SessionPlanApplStatusCode);
                }
            }
            base.CleanUpStateSettings();
            ClearStateValue("RestrictResults");
            ClearStateValue("MustHaveApplicationType");
            ClearStateValue("ProcessStateKey");
        }

        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result result = Result.Success;
            // Rows are pruned by access first; then, when an application type is required but the
            // key is 1 or less, every row is cleared so the grid shows nothing.
            if (RestrictResults)
            { result += RemoveTypesWithoutAccess(ref table); }
            if (MustHaveApplicationType)
            {
                int nPlanApplTypeKey = (int)VContext.Session[SessionApplTypeKey];
                if (nPlanApplTypeKey <= 1)
                {
                    table.Rows.Clear();
                }
            }
            result += base.LoadGridData(table, gridState);
            return result;
        }

        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result myResult = Result.Success;
            // Rows to drop are gathered first and removed after the loop, because removing from
            // table.Rows while enumerating it would throw.
            ArrayList rowsToRemove = new ArrayList();
            IApplicationType applicationType = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType");
            // Nothing is removed unless the application type component, the session key and the
            // review stored under m_Review are all present.
            if (applicationType != null && VContext.Session[SessionApplTypeKey] != null)
            {
                IReview review = (IReview)CompList.GetByID(m_Review);
                if (review != null)
                {
                    applicationType.ApplicationTypeKey = (int)VContext.Session[SessionApplTypeKey];
                    applicationType.LoadByKey();
                    string appType = applicationType.ApplicationType;
                    foreach (DataRow oRow in table.Rows)
                    {
                        string reviewType = ((string)oRow["REVIEWTYPE"]);
                        string[] sequence = { "CDR", "Planning", "Application Types", appType, m_Review, reviewType, "Create Review", "Create Review" };
                        string[] sequenceStatus = { "CDR", "Planning", "Status Codes", m_Review, "Create Review", "Status", review.PlanningApplication.PlanApplicationStatus.Code }; 
                        // A row is removed only when the user lacks both the create right for that
                        // review type under this application type and the create-status right for
                        // the review's current application status.
                        if (!CurrentUser.HasAccess(sequence) && !CurrentUser.HasAccess(sequenceStatus))
                        {
                            rowsToRemove.Add(oRow);
                        }
                    }

                    foreach (DataRow oRow in rowsToRemove)
                    {
                        table.Rows.Remove(oRow);
                    }
                }
            }
            return myResult;
        }
    }
}
