/*
 * Code-behind for the review search control that PlanReviewRecordResultSearchApplet loads from
 * PlanReviewRecordResultSearch.ascx. It declares the gPlanReviews grid, the reviewer and
 * group-name edit boxes, the buttons, the navigation bar and two grid column fields that the
 * markup binds to. Apart from attaching an empty Page_Load during OnInit, it does no work itself;
 * the applet reads these controls by name.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Welririx.CDR;
using Welririx.Resources;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public abstract class PlanReviewRecordResultSearch : System.Web.UI.UserControl
	{
        protected Welririx.UI.Web.Controls.Grid gPlanReviews;
        protected Welririx.UI.Web.Controls.EditBox ebReviewer;
        protected Button button2;
        protected Button button3;
        protected Button button4;
        protected Button button5;
        protected GroupBox gbSearchCriteria;
        protected NavigationBar NavigationBar1;
        protected GridColumn gcReviewDueDate;
        protected GridColumn gcReviewTypeNo;
        /// <summary>
        /// OnGroupNamePopup in the applet reads this box's value through the name ebGroupName, so
        /// renaming it breaks that lookup.
        /// </summary>
        protected EditBox ebGroupName;
        protected Button button1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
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
