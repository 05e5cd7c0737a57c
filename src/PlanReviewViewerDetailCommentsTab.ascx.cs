namespace Welririx.CDR.Planning 
{	
	using Welririx.Core;

	/// <summary>
	///	summary description for <see cref="PlanReviewViewerDetailCommentsTab"/>.
	/// </summary>
	public class PlanReviewViewerDetailCommentsTab : System.Web.UI.UserControl
	{
		

		/// <summary>
		/// Empty; this control is loaded into the tab by Rule_swpComments in the applet, which sets
		/// its visibility there.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

	

	}
}
