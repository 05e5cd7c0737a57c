/*
 * Builds a to-do list grid of plan reviews assigned to one employee, where the review's result
 * field is a single space and the planning application's expiry date is after today or not set.
 * The host calls InitializeToDoListGrid to define the columns and fill a grid, UpdateToDoListGrid
 * to refill a grid state, and SetToDoListGridId to record which grid later reloads should target.
 * Every fill goes through ReturnDataTable, which builds and runs the query. The "Record Results"
 * command opens a child applet for the selected review. When that applet closes, ReloadReview
 * reruns the query for the reviewer in the ebReviewer control, or for the current user if that
 * control is empty.
 */
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections.Specialized;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Serves as both a visual applet and an IToDoList provider, so the to-do list host drives it
    /// through the IToDoList methods below.
    /// </summary>
    public class PlanReviewCheckToDoListApplet : VisualApplet, Welririx.UI.Web.Controls.IToDoList
    {
        /// <summary>
        /// Used only as the state key that holds the display grid id; CleanUpStateSettings clears
        /// it.
        /// </summary>
        private const string m_REV_GRID_ID = "gPlanReview";
        /// <summary>
        /// Name for the Review component in CompList and for the page item registered in
        /// GetMainBusObjPageCollection.
        /// </summary>
        private const string m_REV = "Review";
       
        /// <summary>
        /// Stays null until SetToDoListGridId runs; LoadNotResolvedReview reads it to choose the
        /// grid to reload.
        /// </summary>
        private string m_DispGridId
        {
            get
            {
                return this.GetStateValue(PlanReviewCheckToDoListApplet.m_REV_GRID_ID) as string;
            }
            set
            {
                this.SaveStateValue(PlanReviewCheckToDoListApplet.m_REV_GRID_ID, value);
            }
        }

        /// <summary>
        /// Clears CompList and adds a new Review assigned to the current user's employee, with each
        /// step running only if the previous one succeeded. If NewComponent returns null, nothing
        /// is added and the result is still the Clear result. On an exception, the error box opens
        /// and the last assigned Result is returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result sysResult = Result.Success;
            try
            {
                sysResult = base.SetDefaultValues();
                if (sysResult.IsSuccess)
                {
                    sysResult = this.CompList.Clear();
                    if (sysResult.IsSuccess)
                    {
                        IReview component = (IReview)ServerApplication.NewComponent("Welririx.CDR.Planning.Review", null, this.CurrentUser);
                        if (component != null)
                        {
                            component.AssignedTo.EmployeeID = this.CurrentUser.Employee.EmployeeID;
                            this.CompList.Add(component, PlanReviewCheckToDoListApplet.m_REV);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return sysResult;
        }

        /// <summary>
        /// Removes every state key this applet writes (display grid id, ReviewerID, GridID) plus
        /// CurrentPage, so a later use of the applet starts without the old grid or reviewer.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(PlanReviewCheckToDoListApplet.m_REV_GRID_ID);
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("ReviewerID");
            this.ClearStateValue("GridID");
        }

        /// <summary>
        /// Registers a single page, PlanReviewCheckToDoList.aspx, under the Review name.
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection	BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("PlanReviewCheckToDoList.aspx", "Welririx.CDR.Planning", PlanReviewCheckToDoListApplet.m_REV));
            return Result.Success;
        }

        public Result InitView(object key)
        {
            return Result.Success;
        }

        /// <summary>
        /// Uses the employee of the user passed in, not ebReviewer. If gstate is null, the query
        /// still runs but its rows are not stored anywhere.
        /// </summary>
        public Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters)
        {
            DataTablePager table;
            this.ReturnDataTable(user.Employee.EmployeeID, out table);

            if (gstate != null)
            {
                gstate.AddData(table, false);
            }

            return Result.Success;
        }

        /// <summary>
        /// Records the grid id so that ReloadReview, through LoadNotResolvedReview, can reload this
        /// grid after a child applet closes.
        /// </summary>
        public Result SetToDoListGridId(string gridId)
        {
            this.m_DispGridId = gridId;

            return Result.Success;
        }

        /// <summary>
        /// Saves GridID and ReviewerID in state before loading data; LoadDataTableToGridState falls
        /// back to GridID when no display grid id was set. The sort column SUSPDT is the Due Date
        /// column defined below.
        /// </summary>
        public Result InitializeToDoListGrid(Welririx.UI.Web.Controls.Grid grid, IAccessUser user, StringDictionary parameters)
        {
            grid.Columns.Clear();
            grid.UseBindForId = true;
            grid.MultiSelect = false;
            grid.SortColumn = "SUSPDT";
            this.SaveStateValue("GridID", grid.ID);
            
            string employeeID = user.Employee.EmployeeID;
            this.SaveStateValue("ReviewerID", employeeID);
           
            DataTablePager table;
            this.ReturnDataTable(user.Employee.EmployeeID, out table);

            // The review key column is a whole number (0 decimal places) and zooms to the review
            // viewer using its own value.
            GridColumn gridColumn = new GridColumn("APPLANREVIEWKEY", "Review #", "Review.ReviewKey");
            gridColumn.DataType = Welririx.UI.Web.Controls.DataType.Number;
            gridColumn.ZoomColumn = "APPLANREVIEWKEY";
            gridColumn.DecimalPlaces = (short)0;
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            gridColumn.Zoom = "Welririx.CDR.Planning.PlanReviewViewerApplet";
            grid.Columns.Add(gridColumn);

            // The address column is rendered in compact mode by AddressColumnsApplet; its data
            // columns come from address.GetSearchParams in ReturnDataTable.
            gridColumn = new GridColumn("ADDRKEY", "Address", "Review.PlanningApplication.Address");
            gridColumn.SourceMoniker = "Welririx.Property.AddressColumnsApplet";
            gridColumn.SourceMode = "Compact";
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            gridColumn = new GridColumn("REVIEWTYPE", "Review Type", "Review.ReviewType.Code");
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            gridColumn = new GridColumn("TYPENO", "#", "Review.ReviewTypeNumber");
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            // A/P # zooms to the application viewer through APPLANKEY, the hidden column added
            // last.
            gridColumn = new GridColumn("APNO", "A/P #", "Review.PlanningApplication.ApplicationNumber");
            gridColumn.ZoomColumn = "APPLANKEY";
            gridColumn.Zoom = "Welririx.CDR.Planning.PlanApplicationViewerApplet";
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            gridColumn.Width = System.Web.UI.WebControls.Unit.Pixel(100);
            grid.Columns.Add(gridColumn);

            gridColumn = new GridColumn("APTYPE", "Application Type", "Review.PlanningApplication.ApplicationType.ApplicationType");
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            gridColumn = new GridColumn("ISSDTTM", "Issued", "Review.IssuedDateTime");
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            gridColumn = new GridColumn("SUSPDT", "Due Date", "Review.DueDate");
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            // This column is always hidden; it supplies the key for the A/P # zoom.
            gridColumn = new GridColumn("APPLANKEY", "", "Review.PlanningApplication.PlanningApplicationKey");
            gridColumn.HideAlways = true;
            gridColumn.Moniker = "Welririx.CDR.Planning.Review";
            grid.Columns.Add(gridColumn);

            // The review key is the key column, so grdState.SelectedKey in OnRecordResult is a
            // review key.
            grid.KeyColumn = "APPLANREVIEWKEY";

            grid.AddData(table);

            return Result.Success;
        }

        /// <summary>
        /// Adds only one command; its second argument names the OnRecordResult method below.
        /// </summary>
        public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
        {
            MenuCommand menuCommand = new MenuCommand("Record Results", "OnRecordResult");
            commands.Add(menuCommand);

            return Result.Success;
        }

        /// <summary>
        /// With no row selected, SelectedKey is null, lKey stays 0, no child applet opens, and
        /// Success is still returned.
        /// </summary>
        public Result OnRecordResult(string sGridId)
        {
            Result sysResult = Result.Success;

            GridState grdState = this.GetControlValue(sGridId) as GridState;
            
            int lKey = 0;
            
            object objKey = grdState.SelectedKey;
           
            if (objKey != null)
                lKey = (int)objKey;

            if (lKey > 1)
            {
                // The child applet gets the review key. When it closes, ReloadReview requeries
                // the list, so a review that now has a result no longer shows.
                this.CallChildApplet("Welririx.CDR.Planning.PlanReviewRecordResultApplet", new EventDelegate(this.ReloadReview), new object[1]
                {
               lKey
           });
            }

            return sysResult;
        }

        public Result OnValidate()
        {
            return Result.Success;
        }

        /// <summary>
        /// Takes the reviewer id from the ebReviewer control as a string; when the control is
        /// empty, a null id is passed and LoadNotResolvedReview falls back to the current user.
        /// </summary>
        public Result ReloadReview()
        {
            Result sysResult = Result.Success;

            try
            {
                object objReviewer = this.GetControlValue("ebReviewer");
                string m_ReviewerID = null;

                if (objReviewer != null)
                    m_ReviewerID = objReviewer.ToString();

                sysResult = this.LoadNotResolvedReview(m_ReviewerID);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return sysResult;
        }

        /// <summary>
        /// Overload with the params signature used as the EventDelegate target in OnRecordResult;
        /// it ignores the arguments.
        /// </summary>
        public Result ReloadReview(params object[] obj)
        {
            return this.ReloadReview();
        }

        /// <summary>
        /// Opens the employee picker popup; SystemPopupClosed handles its close.
        /// </summary>
        public Result ReviewerPopupSearch()
        {
            return this.CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(this.SystemPopupClosed), true, true, "Welririx.Resources.Employee", "Employee.EmployeeID");
        }

        /// <summary>
        /// InViewPage decides the target: when the page is in view, the live Grid control is
        /// filled; otherwise the stored GridState is filled.
        /// </summary>
        private Result LoadNotResolvedReview(string sEmployeeID)
        {
            Result sysResult = Result.Success;

            try
            {
                DataTablePager table = null;
                bool bgridView = this.InViewPage;

                if (sEmployeeID == null) {
                    sEmployeeID = this.CurrentUser.Employee.EmployeeID; 
                }

                sysResult = this.ReturnDataTable(sEmployeeID, out table);

                if (sysResult.IsSuccess)
                {
                   
                    if (bgridView)
                    {
                        sysResult = this.LoadDataTableToGrid(table, this.m_DispGridId);
                    }
                    else
                    {
                        sysResult = this.LoadDataTableToGridState(table, this.m_DispGridId);
                    }
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return sysResult;
        }

        /// <summary>
        /// Looks up the grid control by id; if the table or the grid is null, an error result 32004
        /// is returned instead of loading.
        /// </summary>
        private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
        {
            Result sysResult = Result.Success;

            try
            {
                Welririx.UI.Web.Controls.Grid grid = (Welririx.UI.Web.Controls.Grid)this.FindControl(sGridName);

                if (table != null && grid != null)
                {
                    sysResult = grid.AddData(table);
                }
                else
                {
                    sysResult = new Result(32004L, ResultSeverity.Error, "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return sysResult;
        }

        /// <summary>
        /// Example: if SetToDoListGridId was never called, sGridName is null and the GridID saved
        /// by InitializeToDoListGrid is used.
        /// </summary>
        private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
        {
            Result sysResult = Result.Success;

            try
            {
                if (sGridName == null)
                    sGridName = (string)this.GetStateValue("GridID");

                GridState grid = this.GetControlValue(sGridName) as GridState;

                if (table != null && grid != null)
                {
                    sysResult = grid.AddData(table);
                }
                else
                {
                    sysResult = new Result(32004L, ResultSeverity.Error, "Invalid data table or grid found while loading search results.");
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return sysResult;
        }

        /// <summary>
        /// Load the Datatable and filtered by employeeID
        /// </summary>
        private Result ReturnDataTable(string sEmployeeID, out DataTablePager dt)
        {
            // Builds the output columns, the filter and a schema, then selects everything as one
            // table. On any failure or exception, dt stays null.
            Result sysResult = Result.Success;
            dt = null;
           
            try
            {
                DBOperativeCollection searchColOperativeColl = new DBOperativeCollection();
                // Setup the Output Column 
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewKey"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewType.Code"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewTypeNumber"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.DueDate"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.IssuedDateTime"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.PlanningApplication.ApplicationNumber"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.PlanningApplication.ApplicationType.ApplicationType"));
                searchColOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.PlanningApplication.PlanningApplicationKey"));

                IAddress address = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, this.CurrentUser);
                // The address component appends its own output columns to the same collection that
                // the grid's Address column reads.
                sysResult = address.GetSearchParams("CDR.Planning", "Review.PlanningApplication.Address", searchColOperativeColl, null, null, false, false);
                
                // Top-level filter, combined with AND: AssignedTo equals the given employee and
                // ReviewResult equals a single space.
                DBOperativeCollection assignedtoDBColl = new DBOperativeCollection();
                assignedtoDBColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.AssignedTo", ComparisonOperator.Equal, sEmployeeID));
                assignedtoDBColl.Add(new IDOperativeByCommonID("CDR.Planning", "Review.ReviewResult", ComparisonOperator.Equal, " "));

                // These two conditions are joined by Or and nested into the outer filter with And.
                // Example: an application expiring yesterday is excluded, while one with no expiry
                // date is included.
                DBOperativeCollection orIDOpColl = new DBOperativeCollection();
                orIDOpColl.Add<IReview>(x => x.PlanningApplication.ExpireDateTime > ServerApplication.GetDateToday());
                orIDOpColl.Add<IReview>(x => x.PlanningApplication.ExpireDateTime == default(DateTime?));
                assignedtoDBColl.Add(new IDOpNestCollection(orIDOpColl, Concatinator.Or, Concatinator.And));

                // STEP 3 -- INITIALIZE & DEFINE DATA SOURCE COLUMNS 
                DataSource dataSource = new DataSource();
                
                if (dataSource != null) {
                    
                    // The schema is built from PlanningApplication, then ApplicationType, the
                    // address tables and ReviewType; the first failing step returns its result
                    // with dt null.
                    SchemaLoader schemaLoader = ServerApplication.GetSchemaLoader(this.CurrentUser.GetProvider());
                    CDBSchema schema = null;
                
                    sysResult = schemaLoader.GenerateSchemaByCommonID("CDR.Planning", "Review.PlanningApplication", ref schema);
                    
                    if (!sysResult.IsSuccess)
                        return sysResult;

                    sysResult = schemaLoader.AddToSchemaByCommonID("CDR.Planning", "Review.PlanningApplication.ApplicationType", ref schema);
                    
                    if (!sysResult.IsSuccess)
                        return sysResult;

                    sysResult = address.AddTablesToSchema(schemaLoader, "CDR.Planning", "Review.PlanningApplication.Address", ref schema);

                    if (!sysResult.IsSuccess)
                        return sysResult;

                    sysResult = schemaLoader.AddToSchemaByCommonID("CDR.Planning", "Review.ReviewType", ref schema);

                    if (!sysResult.IsSuccess)
                        return sysResult;

                    sysResult = dataSource.Init(schema, this.CurrentUser.GetProvider());
                
                    if (sysResult.IsSuccess)
                    {
                        DataSetPager dataSetPager = null;

                        // Only the first table of the pager is kept, because Select_AsSingleTable
                        // returns the joined columns as a single table.
                        sysResult = dataSource.Select_AsSingleTable(searchColOperativeColl, assignedtoDBColl, null, ref dataSetPager);
                        if (sysResult.IsSuccess)
                            dt = dataSetPager.Tables[0];
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions open the error box and leave dt null; the returned Result is the last
                // one assigned before the throw.
                this.OpenErrorBox(ex);
            }

            return sysResult;
        }
    }
}
