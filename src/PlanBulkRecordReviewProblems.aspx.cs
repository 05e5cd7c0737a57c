/*
 * Page code for a code-violation search screen with search fields, a results grid and a group of
 * details for the violated code. The grid has columns for code, group, description, violation
 * text, and effective and expiry dates. The details group has date, status, status date and
 * location boxes, plus an HTML comments box. Page_Load is empty, so no behaviour is added here.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanBulkRecordReviewProblems.
	/// </summary>
	public class PlanBulkRecordReviewProblems : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected NavigationBar NavigationBar1;
        protected GroupArea gbCodeViolationSearch;
        /// <summary>
        /// When checked, this box presumably limits the search to effective codes; the page's own
        /// code doesn't use it.
        /// </summary>
        protected CheckBox ckEffectiveOnly;
        protected EditBox ebCodeViol;
        protected EditBox ebCVGroup;
        protected EditBox ebDescription;
        protected GroupArea gbCodeViolationSearchGrid;
        protected Grid gdSearch;
        protected GridColumn gcCodeViol;
        protected GridColumn gcCVGrp;
        protected GridColumn gcDescription;
        protected GridColumn gcCodeViolText;
        protected GridColumn gcEffDate;
        protected GridColumn gcExpDate;
        protected GroupArea gbViolatedCode;
        protected EditBox ebViolatedDateTime;
        protected EditBox ebViolatedStatus;
        protected EditBox ebViolatedStatusDateTime;
        protected EditBox ebViolatedLocation;
        protected GroupBox gbHtmlComments;
        protected HTMLComments htmlCodeViolationComments;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

	}
}
