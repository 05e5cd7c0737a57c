using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Shown after a review was created with no parent applet: the message and the review number,
	/// and a button that opens the viewer applet it was given with the viewer's key.
	/// </summary>
	public class PlanningApplicationStatusApplet : ChildVisualApplet
	{
		const string m_MESSAGE = "Message";
		const string m_DETAIL = "Detail";
		const string m_VIEWER = "ViewerMoniker";
		const string m_VIEWERKEY = "ViewerKey";
		const string m_SHOWVIEWER = "ShowViewer";

		public PlanningApplicationStatusApplet()
		{
			DefaultTitle = "Planning Application Status";
		}

		protected override string PageUrl
		{
			get { return PagePath + "/PlanningApplicationStatus.aspx"; }
		}

		/// <summary>
		/// The arguments CreatePlanReviewApplet passes: modal window, show the viewer button, the
		/// application's key, the message, the number shown after it, a second line (may be blank),
		/// the viewer's moniker and the key it is opened with.
		/// </summary>
		public Result InitView(bool bModal, bool bShowViewer, int nPlanKey, string strMessage, string strNumber, string strDetail, string strViewerMoniker, int nViewerKey)
		{
			Result result = Result.Success;

			try
			{
				SaveStateValue(m_MESSAGE, strMessage + strNumber);
				SaveStateValue(m_DETAIL, strDetail);
				SaveStateValue(m_VIEWER, strViewerMoniker);
				SaveStateValue(m_VIEWERKEY, nViewerKey);
				SaveStateValue(m_SHOWVIEWER, bShowViewer && strViewerMoniker != null && strViewerMoniker.Length > 0);

				if (bModal)
					result = OpenModalWindow(PageUrl, 500, 236, DefaultTitle);
				else
					result = OpenWindow(PageUrl, 500, 236);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			// Hidden once; the page keeps the button's visibility across post backs.
			Control btViewReview = FindControl("btViewReview");
			if (btViewReview != null)
				btViewReview.Visible = (bool)GetStateValue(m_SHOWVIEWER);

			return result;
		}

		/// <summary>
		/// Puts the kept texts on the labels each time the page is shown.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();

			Label lblMessage = FindControl<Label>("lblMessage");
			if (lblMessage != null)
				lblMessage.Text = (string)GetStateValue(m_MESSAGE);
			Label lblDetail = FindControl<Label>("lblDetail");
			if (lblDetail != null)
				lblDetail.Text = (string)GetStateValue(m_DETAIL);

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_MESSAGE);
			ClearStateValue(m_DETAIL);
			ClearStateValue(m_VIEWER);
			ClearStateValue(m_VIEWERKEY);
			ClearStateValue(m_SHOWVIEWER);
		}

		/// <summary>
		/// Opens the viewer with its key; closing the viewer comes back here.
		/// </summary>
		public Result OnViewClick()
		{
			Result result = Result.Success;

			try
			{
				result = CallChildApplet((string)GetStateValue(m_VIEWER), null, GetStateValue(m_VIEWERKEY));
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}

		public Result OnCloseClick()
		{
			return CloseView();
		}
	}
}
