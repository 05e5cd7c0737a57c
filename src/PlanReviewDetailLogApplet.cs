/*
 * Opens the log window for one review detail. InitView registers a ReviewDetail and its log
 * collection in CompList, loads both when a key is given, and then opens PlanReviewDetailLog.aspx.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanReviewDetailLogApplet.
	/// </summary>
	public class PlanReviewDetailLogApplet : ChildVisualApplet
	{
		private const string m_DETAIL = "Detail";
		private const string m_DETAILLOG = "DetailLog";

		protected override Result SetDefaultValues()
		{
			Result sysResult = Result.Success;

			try
			{
				sysResult = base.SetDefaultValues();
			}
			catch ( Exception e )
			{
				OpenErrorBox( e );
			}
		
			return sysResult;
		}


		/// <summary>
		/// With an empty key, both components are registered but not loaded, and the window still
		/// opens. A non-numeric key makes Int32.Parse throw, so the error box opens and the window
		/// does not. The log collection loads only if the detail loaded successfully.
		/// </summary>
		public Result InitView(object oKey)
		{
			Result sysResult = Result.Success;

			try
			{
				string sKey = oKey.ToString();

				IReviewDetail detailBus = ( IReviewDetail ) NewComponent("Welririx.CDR.Planning.ReviewDetail");
				IReviewDetailLogCollection detailLogBusColl = ( IReviewDetailLogCollection ) NewComponent("Welririx.CDR.Planning.ReviewDetailLogCollection");

				if ( detailBus != null && detailLogBusColl != null )
				{
					CompList.Add( detailBus, m_DETAIL );
					CompList.Add( detailLogBusColl, m_DETAILLOG );
				
					if ( sKey.Length > 0 )
					{
						detailBus.ReviewDetailKey = Int32.Parse( sKey );						
						detailLogBusColl.ReviewDetail = Int32.Parse( sKey );						
						sysResult = detailBus.LoadByKey();
						if ( sysResult.IsSuccess )
							sysResult = detailLogBusColl.Load();					
					}
					
					OpenWindow( PagePath + "/PlanReviewDetailLog.aspx", 673, 536 );
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox( e );
			}

			return sysResult;
		}

	}
}
