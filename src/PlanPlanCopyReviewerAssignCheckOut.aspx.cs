/*
 * Code-behind for the page that the reviewer applet opens in assign-and-check-out mode. It
 * declares that page's controls: the navigation bar, three buttons, status drop-down items, the
 * plan copy grid and its ID column, location and status-date boxes, and comments. It holds no
 * logic of its own; the applet reads the grid by the name gPlanCopy and handles the saving.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
namespace Welririx.CDR.Planning
{
	public class PlanPlanCopyReviewerAssignCheckOut : Page
	{
		protected NavigationBar nbPlanCopyEdit;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected DropDownItem ddiCheckedIn;
		protected DropDownItem ddiReviewer;
		protected DropDownItem ddiApplicant;
		protected DropDownItem ddiOutsource;
		protected GridColumn gcPlanCopyId;
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
		protected Welririx.UI.Web.Controls.EditBox ebStatusDate;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected HTMLComments htmlComments;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the empty Page_Load handler before the base initialization
		/// runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
