using System;
using System.Web;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Summary description for PlanReviewDeleteConfirm.
    /// </summary>
    public class PlanReviewDeleteConfirm : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Confirmation page for deleting a plan review. The designer wires these controls to the
        /// markup by field name, so a rename must also be made in the .aspx file.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.TextButton tbPlanDeleteConfirm;
    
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
            // The base OnInit runs after InitializeComponent, so the Load handler is attached
            // before the base class raises any events.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "PlanReviewDeleteConfirm";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
