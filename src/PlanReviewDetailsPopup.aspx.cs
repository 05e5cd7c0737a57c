using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanReviewDetailsPopup.
	/// </summary>
	public class PlanReviewDetailsPopup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Popup page listing review detail types in ReviewDetailTypeGrid. Its fields are bound to
		/// the markup controls by name, so renaming any of them means changing the .aspx file too.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
	    protected Welririx.UI.Web.Controls.Grid ReviewDetailTypeGrid;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before the base OnInit, so Page_Load is hooked up
			// before the load event is raised.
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
