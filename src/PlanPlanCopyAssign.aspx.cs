using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;


namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanPlanCopyAssign.
	/// </summary>
	public class PlanPlanCopyAssign : Welririx.UI.Web.Controls.Page
	{
		//Controls
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanPlanCopyAssign;
		/// <summary>
		/// Grid of plan copies on the assign-copy page. The logic is in PlanPlanCopyAssignApplet.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
			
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
