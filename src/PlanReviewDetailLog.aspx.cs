using System;
using System.ComponentModel;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Window page for the review detail log opened by PlanReviewDetailLogApplet. Its controls are
	/// bound to the markup by field name, so a rename must also be made in the .aspx file.
	/// </summary>
	public class PlanReviewDetailLog : Welririx.UI.Web.Controls.Page  
    {
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        /// <summary>
        /// The grid holding the log entries loaded by the applet.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gDetailsLog;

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
