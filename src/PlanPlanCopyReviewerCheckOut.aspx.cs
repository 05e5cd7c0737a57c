using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Code-behind for the reviewer check out page; controls are declared here for binding and
	/// applet access.
	/// </summary>
	public class PlanPlanCopyReviewerCheckOut : Page
	{
		protected NavigationBar nbPlanCopyEdit;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected EditBox ebLocation;
		protected EditBox ebStatusDate;
		protected DropDownItem ddiCheckedIn;
		protected DropDownItem ddiReviewer;
		protected DropDownItem ddiApplicant;
		protected DropDownItem ddiOutsource;
		protected GridColumn gcPlanCopyId;
		protected GroupBox gbComments;
		protected HTMLComments htmlComments;
		protected GroupBox GroupBox1;
		protected GroupBox PageGroupBox;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs first so that Page_Load is subscribed before base.OnInit drives
		/// the lifecycle.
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
