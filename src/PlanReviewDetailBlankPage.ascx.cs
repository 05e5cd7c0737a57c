using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	///		Summary description for PlanReviewDetailBlankPage.
	/// </summary>
	public class PlanReviewDetailBlankPage : System.Web.UI.UserControl
	{
		/// <summary>
		/// This user control is a blank placeholder for the review detail area and has no load
		/// logic.
		/// </summary>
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
			// The handler is attached before the base OnInit runs, which keeps the designer's
			// wiring order.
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
