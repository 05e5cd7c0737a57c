/*
 * Declares, as protected fields, the controls of a plan review search form: edit boxes, date and
 * number search ranges, check boxes, a result grid with its columns, a navigation bar, a map
 * drawer and an address container. The class is abstract, so the page's markup supplies the
 * concrete type, and the only wiring done here is attaching an empty Load handler during
 * initialization.
 */
namespace Welririx.CDR.Planning 
{
	using System;
	using Welririx.Core.AccessControl;
	using Welririx.Core;
	using Welririx.Core.DAL;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;


	/// <summary>
	///	summary description for <see cref="SearchPlanReviews"/>.
	/// </summary>
	public abstract class SearchPlanReviews : System.Web.UI.UserControl
	{
		
		/// <summary>
		/// ASP.NET assigns each of these fields from the markup control whose ID matches its name,
		/// so renaming one without changing the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.Grid gPlanReviews;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewApplKey;
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchPlanReview;
		protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.SearchRange srIssuedDate;
		protected Welririx.UI.Web.Controls.EditBox ebDepartment;
		protected Welririx.UI.Web.Controls.EditBox ebReviewType;
		protected Welririx.UI.Web.Controls.EditBox ebApplName;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebCompBy;
		protected Welririx.UI.Web.Controls.SearchRange srStartedDate;
		protected Welririx.UI.Web.Controls.SearchRange srCompletedDate;
		protected Welririx.UI.Web.Controls.SearchRange srDueDate;
		protected Welririx.UI.Web.Controls.EditBox ebResult;
		protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.SearchRange srReviewNo;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.EditBox ebGroupName;
		protected Welririx.UI.Web.Controls.CheckBox cbNoResultRecorded;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

		#region Web Form Designer generated code

		/// <summary>
		///	OnInit - Web form designer generated
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load to Load before the base Init processing runs;
			// dropping that call means Page_Load is never invoked.
			base.OnInit(e);
		}
		
		// <summary>
		//		Required method for Designer support - do not modify
		//		the contents of this method with the code editor.
		// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Runs on every load, postbacks included, but does nothing, so the controls keep whatever
		/// state the markup and view state give them.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
