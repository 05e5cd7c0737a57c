/*
 * Code-behind for the review result code popup page, declaring filter edit boxes, an
 * effective-only check box and the gReviewResult grid. Its only logic sets the header title to
 * PlanningApplicationReviewApplet, during OnInit and again in Page_Load.
 */
using System;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
	public class PlanReviewResultCodePopup : Welririx.UI.Web.Controls.Page
	{
        protected EditBox ebResultCode;
        protected EditBox ebCodeDesc;
        protected CheckBox ckEffectiveOnly;
        protected Grid gReviewResult;
        protected NavigationBar NBPlanReviewResultCodePopup;

        private void Page_Load(object sender, System.EventArgs e)
        {
            base.HeaderTitle = "PlanningApplicationReviewApplet";
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.HeaderTitle = "PlanningApplicationReviewApplet";          
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
