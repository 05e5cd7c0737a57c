/*
 * Code-behind for a plan review viewer page built on InfoViewerPage. It declares the controls the
 * markup supplies, such as edit boxes for the review type and review number, navigation bars,
 * previous and next buttons and a record-results menu command, and wires an empty Page_Load
 * handler during initialization.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class PlanReviewViewer : InfoViewerPage
	{
        /// <summary>
        /// These fields are filled by the ASP.NET page framework from markup controls with matching
        /// IDs, and no code in this class reads them.
        /// </summary>
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox TextBox1;    

        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
        protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
        protected Welririx.UI.Web.Controls.NavigationBar nbPlanReviewViewer;
        protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebReviewTypeNo;
        protected Welririx.UI.Web.Controls.EditBox ebReviewType;
        protected Welririx.UI.Web.Controls.EditBox ebReviewNo;

        protected Welririx.UI.Web.Controls.Button btPrevious;
        protected Welririx.UI.Web.Controls.Button btNext;
        protected Welririx.UI.Web.Controls.MenuCommand mcPlanRecordResults;
        protected Welririx.UI.Web.Controls.TabPage tabPage7;
        protected Welririx.UI.Web.Controls.Label PlanCopyMsg;
      
        /// <summary>
        /// This handler is empty and is attached in InitializeComponent, so the page adds no
        /// load-time logic of its own.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
        /// page's load stage begins.
        /// </summary>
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
