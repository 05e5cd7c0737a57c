using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Record result page of one review. It declares the controls the markup binds to by field name,
	/// so a field name must match its control's ID or the field stays null. The logic is in
	/// PlanReviewRecordResultApplet.
	/// </summary>
	public class PlanReviewRecordResult : InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanReviewRecordResult;
		protected Welririx.UI.Web.Controls.TabPane tpResultInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
