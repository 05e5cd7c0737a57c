namespace Welririx.CDR.Planning 
{	
	using Welririx.Core;

	/// <summary>
	///	summary description for <see cref="PlanReviewViewerDetailsTab"/>.
	/// </summary>
	public class PlanReviewViewerDetailsTab : System.Web.UI.UserControl
	{

		/// <summary>
		/// Empty; this tab is loaded by Rule_swpDetails. Type-specific content is added there
		/// through page extensions.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

	}
}
