using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Code-behind for the change assigned plan copy page; the controls are bound in the markup and
	/// driven by the assign applet.
	/// </summary>
	public class PlanPlanCopyReassign : Page
	{
		protected NavigationBar nbPlanPlanCopyReassign;
		protected Grid gPlanCopy;
		protected GroupBox GroupBox1;
		protected GroupBox GroupBox2;
		protected EditBox ebLocation;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is attached before
		/// the page lifecycle raises Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
