/*
 * User control with one label and no behaviour of its own; OnInit runs the designer setup, which
 * only attaches the empty Page_Load, and then the base initialization.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;

namespace Welririx.CDR.Planning
{
	/// <summary>
	///		NoPlanReviewProblemGrid 的摘要说明。
	/// </summary>
	public abstract class NoPlanReviewProblemGrid : System.Web.UI.UserControl
	{
        /// <summary>
        /// Bound to the label in the markup; no code here reads or sets it.
        /// </summary>
        protected Welririx.UI.Web.Controls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
