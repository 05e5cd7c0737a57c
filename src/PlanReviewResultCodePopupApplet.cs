using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Popup applet for searching, selecting and deleting review result codes. The codes listed are
    /// narrowed by the filter groups held in the "FilterGroupCollection" component.
    /// </summary>
    public class PlanReviewResultCodePopupApplet : ChildVisualApplet
    {

        private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
        private const string filterGroup = "FilterGroupCollection";

        public PlanReviewResultCodePopupApplet()
        {
        }
        protected override string PageUrl
        {
            get {return base.PagePath + "/PlanReviewResultCodePopup.aspx"; }
        }

        protected string SessionPopupSource
        {
            get {return base.VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Set the default values for this Applet.
        /// </summary>
        /// <returns>Success on default or a Result Object on any error.</returns>
        protected override Result SetDefaultValues()
        {
            Result r = base.SetDefaultValues();
            if (r.IsSuccess)
            {
                base.CompList.Add("Welririx.CDR.Planning.ReviewResult", "ReviewResult");
                base.CompList.Add("Welririx.CDR.Planning.ReviewResultCollection", "ReviewResults");
                // The filter group collection starts out empty, so a popup opened through the
                // one-argument InitView lists codes without filter-group narrowing.
                base.CompList.Add("Welririx.CDR.Planning.FilterGroupCollection", filterGroup);
            }
            return r;
        }

        /// <summary>
        /// Initial loading for components required prior to modal popup being displayed
        /// </summary>
        /// <returns>Result indicating success or failure in loading the components</returns>
        protected override Result InitialLoad()
        {
            Result r = Result.Success;
            r += base.InitialLoad();

            //Load the initial set of review results that have filter codes
            IReviewResult revResult = (IReviewResult)CompList.GetByID("ReviewResult");
            r += LoadFilterCode(revResult);
            return r;
        }

        protected override Result DeleteGridRows(GridState gs)
        {
            //Check the plan review component to see if anything exists
            //Delete if not
            Result r = Result.Success;
            r = OnReviewResultDelete();
            // Deletion needs both a successful lookup and no matching reviews. A lookup error, as
            // well as a found review, takes the else branch.
            if (r.IsSuccess && r.IsNoDataFound)
            {                
                r = base.DeleteGridRows(gs);

                //Reload the review result collection
                IReviewResultCollection c = (IReviewResultCollection)base.CompList.GetByID("ReviewResults");
                if (c != null)
                {
                    // The collection is reloaded after the base delete so that it matches what is
                    // left in the data store.
                    r += c.Load();
                }
            }
            else
            {
                //Should not be able to delete if the result code is being used
                gs.Refresh(true);
                base.OpenMessageBox(CODEINUSE);
            }
            return r;
        }

        /// <summary>
        /// Initializes the popup window from unrelated component
        /// </summary>
        /// <param name="oReviewRes">IReviewResult component to be used for popup initialization</param>
        /// <returns>Success on no error or result object for any error</returns>
        public Result InitView(IReviewResult oReviewRes)
        {
            Result r = Result.Success;
            this.IsClean = true;

            if (r.IsSuccess)
            {
                //Assign values
                IReviewResult currReviewRes = (IReviewResult)CompList.GetByID("ReviewResult");
                currReviewRes.Code = oReviewRes.Code;
                currReviewRes.Description = oReviewRes.Description;

                r = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
            }
            return r;
        }

        /// <summary>
        /// Initializes the popup window with unrelated components
        /// </summary>
        /// <param name="oReviewRes">IReviewResult component to be used for popup initialization</param>
        /// <param name="objReviews">List of IReview components to be used for popup initialization</param>
        /// <returns>Success on no error or result object for any error</returns>
        public Result InitView(IReviewResult oReviewRes, IReviewCollection objReviews )
        {
            Result r = Result.Success;
            this.IsClean = true;

            int reviewTypeKey = 0;

            if (r.IsSuccess)
            {
                //Assign values
                IReviewResult currReviewRes = (IReviewResult)CompList.GetByID("ReviewResult");
                currReviewRes.Code = oReviewRes.Code;
                currReviewRes.Description = oReviewRes.Description;

                bool noData = false;
                bool showAll = false;


                IFilterGroupCollection consolFltGrpColl = (IFilterGroupCollection)CompList.GetByID(filterGroup);
                IReviewTypeCollection revTypeColl = (IReviewTypeCollection)NewComponent("Welririx.CDR.Planning.ReviewTypeCollection", CurrentUser.UserInfo);
                if (consolFltGrpColl != null && revTypeColl != null)
                {
                    //Get the unique revieww types from the selected reviews
                    foreach (IReview review in objReviews)
                    {
                        reviewTypeKey = Converter.CastToInt(review.ReviewType.ReviewTypeKey);
                        // Keys of 1 or less are skipped, so reviews without a usable review type
                        // add nothing to the set of types.
                        if (reviewTypeKey > 1)
                        {
                            IReviewType revType = null;
                            revTypeColl.FindByKey(reviewTypeKey, ref revType);
                            if (revType == null)
                            {
                                revTypeColl.Add(review.ReviewType);
                            }

                            // As soon as the selected reviews span two or more distinct review
                            // types, the set is emptied and the loop stops. An empty set leaves no
                            // filter groups, so the popup falls back to listing all codes.
                            if (revTypeColl.Count > 1)
                            {
                                revTypeColl.Clear();
                                break;
                            }                            
                        }                        
                    }

                    //Fill up the collection with filter groups
                    consolFltGrpColl.Clear();
                    foreach (IReviewType revType in revTypeColl)
                    {
                        //Get the filtergroups that have matching review type of the reviews
                        DBOperativeCollection filterGroupDBOpColl = new DBOperativeCollection();
                        IFilterGroupCollection filterGroupColl = (IFilterGroupCollection) NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

                        if(consolFltGrpColl != null && filterGroupColl != null)
                        {
                            filterGroupDBOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.ReviewResult));
                            filterGroupDBOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Equal, revType.ReviewTypeKey));

                            r += filterGroupColl.Load(filterGroupDBOpColl);

                            // A review type with no review-result filter groups stops the
                            // gathering. The consolidated collection is then cleared below, and
                            // the full unfiltered list is shown.
                            if (filterGroupColl.Count == 0)
                            {
                                noData = true;
                                break;
                            }

                            foreach (IFilterGroup filterGroup in filterGroupColl)
                            {
                                //If any filtergroup has all-code statement, no filter codes will be applied
                                if (filterGroup.ShowAllCode)
                                {
                                    showAll = true;
                                    break;
                                }

                                //get unique filter groups
                                IFilterGroup uniqueFilterGrp = null;
                                // A group linked to more than one of the collected review types
                                // would otherwise be added twice, so its key is checked before
                                // adding.
                                consolFltGrpColl.FindByKey(filterGroup.FilterGroupKey, ref uniqueFilterGrp);
                                if (uniqueFilterGrp == null)
                                {
                                    r += consolFltGrpColl.Add(filterGroup);
                                }
                            }

                            if (showAll) break;
                        }                        
                    }

                    //Reset filter group collection if there is no filter codes,
                    //or if a filter group has "Show all codes"
                    if (showAll || noData)
                    {
                        r += consolFltGrpColl.Clear();
                    }
                }

                r += OpenModalWindow(PageUrl, 800, 536, "Result Code Popup"); 
                
            }
            return r;
        }

        /// <summary>
        /// Method runs when a user deletes a review result code in the popup window
        /// </summary>
        /// <returns>Success result if no error is encountered. Result object if any error occurs</returns>
        public Result OnReviewResultDelete()
        {
            Result r = Result.Success;
            GridState gridState = (GridState)GetControlValueContaining("gReviewResult");
            if (gridState == null || gridState.DeletedKeys.Count == 0)
            {
                // Code 100 with Error severity fails the IsSuccess check in DeleteGridRows, so the
                // "in use" message is shown and the rows are not deleted.
                return (new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list"));
            }
            
            // Every deleted key is checked for usage; the first one in use (or failing) stops the
            // check, and the caller then deletes none of them.
            foreach (object deletedKey in gridState.DeletedKeys)
            {
                string reviewResultCode = (string)deletedKey;
                r = Result.Success;
                // For an empty or single-space code no lookup runs, and r stays Result.Success without
                // the no-data flag. The caller treats that as "in use" and blocks the delete.
                if (reviewResultCode != null && reviewResultCode.Length > 0 && reviewResultCode.CompareTo(" ") != 0)
                {                
                    //Check for usage of the review result
                    //If the result is used by any review, the result can't be deleted
                    IReviewCollection reviews = (IReviewCollection)NewComponent("Welririx.CDR.Planning.ReviewCollection");
                    if (reviews != null)
                    {
                        DBOperativeCollection joins = new DBOperativeCollection();
                        DBOperativeCollection dbRevResult = new DBOperativeCollection();
                        if (joins != null && dbRevResult != null)
                        {
                            joins.Add(new IDOperative("CDR.Planning", "PLANREVIEW"));
                            // Single quotes are doubled because the code is placed inside a quoted
                            // free-form SQL literal.
                            dbRevResult.Add(new IDOpFreeForm(" PLANREVIEW.RESULT = '" + reviewResultCode.Replace("'", "''") + "'"));

                            // The returned Result carries IsNoDataFound when no PLANREVIEW row uses
                            // the code. DeleteGridRows deletes only in that case.
                            r = reviews.Load(joins, dbRevResult);
                        }                
                    }
                }
                if (!(r.IsSuccess && r.IsNoDataFound))
                    break;
            }            
            return r;
        }

        /// <summary>
        /// Method runs when the user clicks the button to clear search criteria
        /// in the result code popup
        /// </summary>
        /// <returns>Success result if no error is encountered. Result object if any error occurs</returns>
        public Result OnClearSearchCriteria()
        {
            Result r = Result.Success;

            IDictionaryEnumerator iter = VContext.ControlValues.GetEnumerator();
            ArrayList arr = new ArrayList();

            while (iter.MoveNext())
            {
                // Control keys carry an instance prefix, so the search text boxes are matched by
                // suffix rather than by exact name.
                if (iter.Key.ToString().EndsWith("ebResultCode") ||
                    iter.Key.ToString().EndsWith("ebCodeDesc"))
                {
                    arr.Add(iter.Key.ToString());
                }
            }

            foreach(object objKey in arr)
            {
                if (((string)objKey).Length > 0)
                {
                    r = SetControlValue((string)objKey, "");
                }
                // The loop stops at the first failed reset, leaving any later fields as they were.
                if (!r.IsSuccess)
                {
                    break;
                }
            }


            return r;
        }
        /// <summary>
        /// Method runs when user initiates search inf the result code popup window
        /// </summary>
        /// <returns>Success result if no error is encountered. Result object if any error occurs</returns>
        public Result OnReviewResultSearch()
        {
            Result r = Result.Success;
            IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
            if (objRevResult != null)
            {
                r = LoadFilterCode(objRevResult);
            }            
            return r;
        }

        /// <summary>
        /// Method runs when user selects a row in the result code popup
        /// </summary>
        /// <returns>Success result if no error is encountered. Result object if any error occurs</returns>
        public Result OnReviewResultSelect()
        {
            Result r = Result.Success;
            string sGrid = GetDecoratedName("gReviewResult");
            if (sGrid != null)
            {
                GridState grid = GetControlValue(sGrid) as GridState;
                if (grid != null && grid.SelectedRows.Count > 0)
                {
                    CloseModalView(grid);
                }
            }
            return r;
        }

        /// <summary>
        /// Method runs when user closes the result code popup
        /// </summary>
        public void OnReviewResultClose()
        {
            CloseModalView();
        }

        /// <summary>
        /// Loads the collection containing IReviewResult components
        /// </summary>
        /// <param name="objRevResult">IReviewResult comopnent containing values to search by</param>
        /// <returns>Success Result if successful, Result object if any error encounterd</returns>
        private Result LoadFilterCode(IReviewResult objRevResult)
        {
            Result r = Result.Success;
            IReviewResultCollection objRevResultColl = (IReviewResultCollection)CompList.GetByID("ReviewResults");
            IFilterGroupCollection fltGrpColl = (IFilterGroupCollection)CompList.GetByID(filterGroup);

            DBOperativeCollection dboColl = new DBOperativeCollection();
            // Without either collection nothing is loaded, and the grid keeps its current
            // contents.
            if (r.IsSuccess && fltGrpColl != null && objRevResultColl != null)
            {
                if (r.IsSuccess)
                {
                    // The results are cleared before either branch runs, so a failed load leaves
                    // an empty list rather than stale rows.
                    objRevResultColl.Clear();                    
                    GridState gsCollection = (GridState) GetControlValueContaining("gReviewResult");

                    //Load the current page of results that has filter codes
                    if (fltGrpColl.Count > 0)
                    {
                        string linkKey = "ReviewResultGroupLink";
                        string revResKey = "ReviewResult";

                        if (objRevResultColl != null)
                        {
                            DBOperativeCollection dboFltField = new DBOperativeCollection();

                            //load the review result collection off the link collection with filter group fields included
                            IReviewResultGroupLinkCollection revResultGrpLinkColl = (IReviewResultGroupLinkCollection)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLinkCollection", CurrentUser);                            
                            dboFltField = new DBOperativeCollection();

                            //get the filter group collection query
                            foreach (IFilterGroup fltGrp in fltGrpColl)
                            {
                                dboFltField.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + ".FilterGroup.Name", ComparisonOperator.Equal, fltGrp.Name));
                            }
                            // The group-name conditions are ORed inside a single nested clause, so
                            // any one group matches while the search and date conditions still
                            // apply to every row.
                            dboColl.Add(new IDOpNestCollection(dboFltField, Concatinator.Or, Concatinator.None));

                            //get the review results collection query
                            if (objRevResult != null && objRevResult.Code.Length > 0 && !objRevResult.Code.Equals(" "))
                            {
                                dboColl.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".Code", ComparisonOperator.Like, objRevResult.Code));
                            }

                            if (objRevResult.Description != null && objRevResult.Description.Length > 0 && !objRevResult.Description.Equals(" "))
                            {
                                dboColl.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".Description", ComparisonOperator.Like, objRevResult.Description));
                            }   

                            //Date effective checkbox filter
                            string sEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
                            // A missing checkbox counts as checked, so only effective codes are
                            // shown by default.
                            if (sEffectiveOnly == null || (bool)GetControlValue(sEffectiveOnly))
                            {
                                DBOperativeCollection dboEffective = new DBOperativeCollection();
                                dboEffective.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
                                dboEffective.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
                                dboColl.Add(new IDOpNestCollection(dboEffective, Concatinator.Or, Concatinator.None));

                                DBOperativeCollection dboExpire = new DBOperativeCollection();
                                dboExpire.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".ExpireDate", ComparisonOperator.IsNull, "null"));
                                dboExpire.Add(new IDOperativeByCommonID("CDR.Planning", linkKey + "." + revResKey + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                                dboColl.Add(new IDOpNestCollection(dboExpire, Concatinator.Or, Concatinator.None));
                            }


                            //Load the review result group links that match the filter groups and search criteria
                            r = revResultGrpLinkColl.Load(dboColl);


                            IReviewResult revResult = null;
                            foreach (IReviewResultGroupLink revResultLink in revResultGrpLinkColl)
                            {
                                // Each link yields only a code, so the full review result is
                                // loaded by key to fill in its other fields.
                                revResult = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser);
                                revResult.Code = revResultLink.ReviewResult.Code;
                                Result loadResult = revResult.LoadByKey();
                                r += loadResult;

                                if (loadResult.IsSuccess && !loadResult.IsNoDataFound)
                                {
                                    //Check for duplicates, in case the same review result code might be added more than once
                                    IReviewResult theRev = null;
                                    objRevResultColl.FindByKey(revResult.Code, ref theRev);
                                    if (theRev == null)
                                    {
                                        // Add replaces r rather than adding to it, so an earlier
                                        // LoadByKey error can be dropped once a later code is
                                        // added.
                                        r = objRevResultColl.Add(revResult);
                                    }
                                }
                            }
                        }                        
                    }
                    else
                    {
                        DBOperativeCollection dboTable = new DBOperativeCollection();
                        // With no filter groups, the review result table is queried directly with
                        // the same search and date conditions.
                        dboTable.Add(new IDOperative("CDR.Planning", "PLANREVIEWRESULT"));

                        if (objRevResult != null && objRevResult.Code.Length > 0 && !objRevResult.Code.Equals(" "))
                        {
                            dboColl.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.Code", ComparisonOperator.Like, objRevResult.Code));
                        }

                        if (objRevResult.Description != null && objRevResult.Description.Length > 0 && !objRevResult.Description.Equals(" "))
                        {
                            dboColl.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.Description", ComparisonOperator.Like, objRevResult.Description));
                        }   

                        //Date effective checkbox filter
                        string sEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
                        if (sEffectiveOnly == null || (bool)GetControlValue(sEffectiveOnly))
                        {
                            DBOperativeCollection dboEffective = new DBOperativeCollection();
                            dboEffective.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.EffectiveDate", ComparisonOperator.IsNull, "null"));
                            // This branch compares against GetDateNow, while the filtered branch
                            // uses GetDateToday.
                            dboEffective.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow()));
                            dboColl.Add(new IDOpNestCollection(dboEffective, Concatinator.Or, Concatinator.None));

                            DBOperativeCollection dboExpire = new DBOperativeCollection();
                            dboExpire.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.ExpireDate", ComparisonOperator.IsNull, "null"));
                            dboExpire.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
                            dboColl.Add(new IDOpNestCollection(dboExpire, Concatinator.Or, Concatinator.None));
                        }


                        DBOperativeCollection joins = new DBOperativeCollection();
                        joins.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.Code"));

                        r = objRevResultColl.Load(dboTable, dboColl, joins);
                    }                    

                    //Reload the review result code grid
                    if (gsCollection != null)
                    {
                        gsCollection.Refresh(true);
                    }
                }
            }
            return r;
        }        
    }
}
