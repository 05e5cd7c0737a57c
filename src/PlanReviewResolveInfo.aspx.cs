/*
 * Code-behind for the resolution information page, declaring edit boxes for the resolution and its
 * date and time. Its only logic sets the header title to Resolution Information, first in
 * InitializeComponent during OnInit and again in Page_Load.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public class PlanReviewResolveInfo : Welririx.UI.Web.Controls.Page
	{
        protected NavigationBar NBPlanResolveInfo;
        protected TextTemplate ttResolveInfo;
        protected EditBox EBResolution;
        protected EditBox EBResolveDateTime;
        protected NavigationBar NBPlanReviewResolveInfo;

        private void Page_Load(object sender, System.EventArgs e)
        {
            base.HeaderTitle = "Resolution Information";
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.HeaderTitle = "Resolution Information";            
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}   
}
