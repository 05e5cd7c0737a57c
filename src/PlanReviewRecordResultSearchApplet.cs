/*
 * Drives the search for planning reviews whose result code is null, empty or a single space, and
 * lists them in the gPlanReviews grid of PlanReviewRecordResultSearch.ascx. InitView seeds the
 * criteria for the current user's reviews, optionally narrowed to one planning application, and
 * PerformSearch adds a nested test on the result code. Review keys come either from the grid's
 * selected rows or from a GIS component list. They open the single-result or the group-result
 * child applet, and OnUpdateGrid repeats the search when that child reports a change. Two popup
 * pairs fill form controls: the group popup writes the group name and saves its key in state. The
 * planning-application popup keeps the source control in session until PopupClosed fills it.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Collections.Generic;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
    using Welririx.Core.Business;
    using System.Linq;


	public class PlanReviewRecordResultSearchApplet : SearchApplet
	{
        #region Properties

        /// <summary>
        /// Session key scoped to this applet instance, e.g. instance ID abc gives abc_SOURCE, so
        /// two open instances keep separate popup sources.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        #endregion Properties

        #region Messages
        /// <summary>
        /// Shown by OnRecordResult when GetMultipleReviewKeys returns null.
        /// </summary>
        private const string NOREVIEWMSG = "No reviews are selected in the grid.";
        #endregion Messages

        /// <summary>
        /// Default entry point: it loads the search control with reviews whose result code equals a
        /// single space. It adds an assigned-employee filter unless the user's employee ID is a
        /// single space.
        /// </summary>
        public override Result InitView()
        {
            DBOperativeCollection searchCriteria = new DBOperativeCollection();
            searchCriteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));
 
            if (CurrentUser.Employee.EmployeeID != " ")
                searchCriteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));

            return base.InitView(true, PagePath + "/PlanReviewRecordResultSearch.ascx", searchCriteria);
        }

        /// <summary>
        /// Same criteria as InitView() plus a match on the given planning application key, passed
        /// through the other base InitView overload with false and true as its leading flags.
        /// </summary>
        public Result InitView(int key)
        {
            DBOperativeCollection searchCriteria = new DBOperativeCollection();

            searchCriteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.PlanningApplication.PlanningApplicationKey", ComparisonOperator.Equal, key));
            searchCriteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));

            if (CurrentUser.Employee.EmployeeID != " ")
                searchCriteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
      
            return base.InitView(false, true, PagePath + "/PlanReviewRecordResultSearch.ascx", searchCriteria);
        }

		/// <summary>
		/// Builds one nested group of three result-code tests (null, empty string, single space),
		/// joined with Or, so any of these blank forms matches. The group is handed to
		/// PerformSearchAddingWhereOps with And as its outer concatenator.
		/// </summary>
		public override Result PerformSearch()
		{
			Result result = Result.Success;

            DBOperativeCollection whereCriteria = new DBOperativeCollection();
            DBOperativeCollection criteria = new DBOperativeCollection();
            
            criteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult.Code", ComparisonOperator.IsNull));
            criteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult.Code", ComparisonOperator.Equal, ""));
            criteria.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));

            whereCriteria.Add(new IDOpNestCollection(criteria, Concatinator.Or, Concatinator.And));
            
            result = PerformSearchAddingWhereOps(whereCriteria);
                  
			return result;
		}
        
        /// <summary>
        /// Opens the application-group popup for the Planning family, seeding it with the current
        /// ebGroupName text; OnGroupClosePopup receives the selection when the popup closes.
        /// </summary>
        public Result OnGroupNamePopup()
        {             
            Result result = Result.Success;
            
            string controlName = "ebGroupName";        
            string description = GetControlValueContaining(controlName).ToString();

            result = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupClosePopup), true, CDRProductFamily.Planning, description);
            
            return result;
        }

        /// <summary>
        /// Acts only when the first argument is a GridState with at least one selected row. It
        /// reads each selected row's key and name cells by their Bind path.
        /// </summary>
        public Result OnGroupClosePopup ( params object[] val )
        {
            Result result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState )
            {
                GridState grid = val[0] as GridState;
                if (grid != null && grid.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow gridRow in grid.SelectedRows )
                    {
                        foreach (GridState.GridCell cell in gridRow.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    int key = int.Parse(cell.Value.ToString());

                                    // Only keys greater than 1 are passed to SaveStateValue: a key
                                    // of 5 is saved under ApGroupKey, while 1 or 0 is not.
                                    // int.Parse above throws on a non-numeric cell.
                                    if (key > 1)
                                        SaveStateValue("ApGroupKey", key);
                                }
                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0 )
                                {                                    
                                    // The group name goes into whichever control raised the popup,
                                    // identified by VContext.SourceID.
                                    SetControlValue(VContext.SourceID, cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Records results for reviews chosen from a component list; each component is cast to
        /// IReview, and that cast throws for any other type. Two or more keys open the group applet
        /// with the whole array, and exactly one opens the single-result applet. An empty list does
        /// nothing. No callback is passed, so OnUpdateGrid does not run afterwards.
        /// </summary>
        public Result OnRecordResultFromGIS(ComponentList cl)
        {
            Result result = Result.Success;

            if (cl.Count > 0)
            {
                IEnumerable<int> keys = cl.Select(x => ((IReview)x).ReviewKey);

                int[] keysarray = keys.ToArray();
                if (keysarray.Length > 1)
                    result = CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultGroupApplet", null, keysarray);
                else
                    result = CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultApplet", null, keysarray[0]);
            }
            return result;
        }

        /// <summary>
        /// One selected review opens the single-result applet and several open the group applet,
        /// both with OnUpdateGrid as callback. When nothing is selected, the NOREVIEWMSG message
        /// box is shown instead.
        /// </summary>
        public Result OnRecordResult()
        {
            Result result = Result.Success;

            int[] reviewKeys = GetMultipleReviewKeys();

            if (reviewKeys != null)
            {
                if (reviewKeys.Length == 1)
                    CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultApplet", new EventDelegate(OnUpdateGrid), reviewKeys[0]);
                else
                    CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultGroupApplet", new EventDelegate(OnUpdateGrid), reviewKeys);
            }
            else
            {
                OpenMessageBox(NOREVIEWMSG);
            }

            return result;
        }

        /// <summary>
        /// Callback from the record-result applets: vals[0] must be a bool, since the unboxing cast
        /// throws otherwise. Only true repeats the search and then clears the grid's selection; an
        /// empty array or false leaves the grid unchanged.
        /// </summary>
        public Result OnUpdateGrid(params object[] vals)
        {
            Result result = Result.Success;

            if (vals.Length > 0 && (bool)vals[0] == true)
            {
                result = PerformSearch();

                if (result.IsSuccess)
                {
                    GridState grid = (GridState)GetControlValContaining("gPlanReviews");

                    if (grid != null)
                    {
                        result = grid.ClearSelections();
                    }
                }
            }

            return result;
        }
		/// <summary>
		/// Collects review keys from the selected rows in selection order. The grid's control name
		/// is read from VContext.ControlValues under SearchApplet.EditBoxGridName. It returns null
		/// when that name, the grid or any selection is missing, which OnRecordResult treats as
		/// nothing selected.
		/// </summary>
		private int[] GetMultipleReviewKeys()
		{
            int[] keys = null;
			int nCurrentIndex = 0;

			string gridIdName = VContext.ControlValues[SearchApplet.EditBoxGridName] as string;
			if (gridIdName != null)
			{			
				GridState grid = GetControlValue(gridIdName) as GridState;
				
				if (grid != null && grid.SelectedRows.Count > 0)
                {
                    // The array is sized to the selected row count, and nCurrentIndex tracks the
                    // next slot to fill.
                    keys = new int[grid.SelectedRows.Count];

					foreach (GridState.GridRow gridRow in grid.SelectedRows )
					{
						foreach ( GridState.GridCell cell in gridRow.Cells )
						{
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                {
                                    keys[nCurrentIndex] = int.Parse(cell.Value.ToString());
                                    nCurrentIndex++;
                                    // Stops at the first cell bound to Review.ReviewKey, so each
                                    // row adds at most one key and advances the index at most
                                    // once.
                                    break;
                                }
                            }
						}
					}
				}			
			}

			return keys;
		}

		/// <summary>
		/// Finds the grid by scanning control values for the first key ending in gPlanReviews, then
		/// reads the Review.ReviewKey cell of each selected row. The break leaves only the cell
		/// loop, so with several rows selected the last row's key is returned, and with none it
		/// returns 0. When the grid is missing or has no selected key, a message box asks for a
		/// row.
		/// </summary>
		private int GetReviewKey()
		{
            int key = 0;
            string gridIdName = "";

            foreach (System.Collections.DictionaryEntry de in VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gPlanReviews"))
                {
                    gridIdName = de.Key.ToString();
                    break;
                }
            }

            if (gridIdName != null)
            {
                GridState grid = GetControlValue(gridIdName) as GridState;

                if (grid != null && grid.SelectedKey != null)
                {

                    if (grid.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow gridRow in grid.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in gridRow.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                    {
                                        key = int.Parse(cell.Value.ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Select a row from the grid.");
                }
            }

            return key;
		}

        // This method will popup the Planning Applications popup
        public Result PlanApplicationsPopup()
        {
            Result result = Result.Success;

            // PopupClosed runs in a later call, so the source control ID is kept in session under
            // the instance-scoped key to tell it which control to fill.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet", new EventDelegate(PopupClosed), true);

            return result;
        }

        // This method will grab the selected key from the popup and fill in the source control
        public Result PopupClosed(params object[] info)
        {                        
            // Acts only when the popup returned a GridState and a source control was recorded. The
            // session entry is removed before use, so a later close without a fresh
            // PlanApplicationsPopup call fills nothing.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string controlName = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grid = info[0] as GridState;
                // The selected key is converted with Converter.CastToString before being set. With
                // no selected key nothing is set, and Success is returned.
                if (grid.SelectedKey != null)
                {
                    return SetControlValue(controlName, Converter.CastToString(grid.SelectedKey));                    
                }
            }

            return Result.Success;
        }
	}
}
