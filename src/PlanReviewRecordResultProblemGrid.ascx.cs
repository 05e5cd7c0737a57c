/*
 * Code-behind for a user control that only declares the gReviewProblems grid and attaches an empty
 * Page_Load handler during OnInit.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR.Planning
{
	public class PlanReviewRecordResultProblemGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gReviewProblems;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
