namespace Welririx.CDR.Planning 
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.DAL;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR;

	/// <summary>
	/// Zero Footprint applet for the prototype.
	/// </summary>
	public class PlanReviewViewerDetailApplet : InfoViewerApplet
	{
		private const string m_REVIEWDETAIL_ID = "ReviewDetail";
		private const string NavBarSaveButton = "btnSave";
		private const string NavigationBarID = "nbDetail";
		private const string NavBarSaveNCloseButton="btnSaveClose";

		private const string ReviewViewerDetailAppletMoniker  = @"Welririx.CDR.Planning.PlanReviewViewerDetailApplet";
		private const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";

		/// <summary>
		/// Creates an instance of PlanReviewViewerDetailApplet
		/// </summary>
		public PlanReviewViewerDetailApplet()
		{
		}

		/// <summary>
		/// Returns the session key for the Initialview source
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				// The key is unique per applet instance, so several open viewers do not share one
				// session slot. The result is never null because of the string concatenation.
				return this.VContext.InstanceId + "_SOURCE";
			}
		}

		#region Base class methods of the Applet

		/// <summary>
		/// Override this method if you want to Retain or set any State Information.
		/// </summary> 
		protected override Result RetrieveStateSettings()
		{
			Result myRes = base.RetrieveStateSettings();

			return myRes;
		}

		/// <summary>
		/// Performs custom settings of data saved in session state. 
		/// Override this method to save states for data.
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}
			
		/// <summary>
		/// Override this method if you need to clean up the session variables.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes the source id stored during Previous navigation so it does not outlive the
			// applet.
			if(SessionPopupSource != null)
			{
				this.VContext.Session.Remove(SessionPopupSource);
			}
		}

		#endregion

		#region User Defined Methods
		/// <summary>
		/// Depth-first search that returns the first NavigationBar found, including cont itself.
		/// Returns null if the tree has none.
		/// </summary>
		private NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if (cont is NavigationBar)
				return cont as NavigationBar;
			else
			{
				if (cont.HasControls())
				{
					for(int i=0;i<cont.Controls.Count;i++)
					{
						NavigationBar n = findNavBar(cont.Controls[i]);
						if (n != null)
							return n;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Method to initialize the applet with the specified view
		/// </summary>
		/// <param name="reviewDetailKey">Key of the review detail to show</param>
		/// <returns>Success if no problems</returns>
		public override Result InitView(object reviewDetailKey)
		{
			Result myRes = Result.Success;
			// Registers the key with the info viewer before loading, so Previous and Next have a
			// starting point.
			InitInfoViewer(reviewDetailKey, m_REVIEWDETAIL_ID);
			try
			{
				// A non-numeric key makes Int32.Parse throw. The catch below shows it in an error
				// box, and the method still returns Success.
				IReviewDetail pReviewDetail = (IReviewDetail)this.NewComponent(ReviewDetailMoniker);

				if(pReviewDetail != null)
				{
					// load it
					pReviewDetail.ReviewDetailKey = Int32.Parse(reviewDetailKey.ToString());
					
					myRes = pReviewDetail.LoadByKey();

					// The detail is added to CompList and the 685x536 window opened only after a
					// successful load. Every other method reads the detail from CompList.
					if (myRes.IsSuccess)
					{
						CompList.Add(pReviewDetail, m_REVIEWDETAIL_ID);
						
						// open the aspx 
						OpenWindow(PagePath + @"/PlanReviewViewerDetail.aspx",685,536);
						
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return myRes;
		}

		/// <summary>
		/// Override this method to do the inital loading of ui elements based on 
		/// components on the applet.
		/// </summary>
		/// <returns>The Result of the operation.</returns>
		protected override Result InitialLoad()
		{
			Result myRes = Result.Success;

			try
			{
				IReviewDetail pReviewDetail = (IReviewDetail)this.CompList.GetByID(m_REVIEWDETAIL_ID);
				// Both save buttons start disabled when the user lacks Update access for this
				// detail's type and the application's current status.
				myRes = myRes + this.DisableSaveButton(!this.HasAccess("Update", pReviewDetail));
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			// perform the base closing operation
			myRes = myRes + base.InitialLoad();

			return myRes;
		}

		/// <summary>
		/// Disable buttons
		/// </summary>
		/// <returns></returns>
		private Result DisableSaveButton(bool Disable)
		{
			Result	myRes	= Result.Success;
                        // Save and Save&Close are always toggled together, so neither can save
                        // when the other is blocked.
                        myRes += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveButton, Disable));
			myRes += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));
			return myRes;
		}

		/// <summary>
		/// Performs processing when previous button is clicked. 
		/// Override this method if you need to act when the previous button is clicked.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result myRes = Result.Success;

			IReviewDetail pReviewDetail = (IReviewDetail)this.CompList.GetByID(m_REVIEWDETAIL_ID);

			if (pReviewDetail != null)
			{
			
				// A non-empty val means the user is moving to another detail. Agency children of
				// the current detail are dropped before the base class moves on.
				if(val != null && val.ToString().Length > 0)
				{
					// this is navigation
					myRes = myRes + pReviewDetail.RemoveAgencyChildren();
				}

				// The source id sits in session while the base navigation runs and is removed at
				// the end of this method.
				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
				myRes = myRes + base.InfoPreviousButtonClicked(val, windowClosed);
				// After a successful move, the details tab, extension pages, comments visibility
				// and save buttons are rebuilt for the newly loaded detail.
				if (val != null && val.ToString().Length > 0 && myRes.IsSuccess)
				{
					this.Rule_swpDetails();
					this.OnSelectComments();
					myRes = myRes + this.DisableSaveButton(!this.HasAccess("Update", pReviewDetail));
				}



			}

			if(SessionPopupSource != null)
			{
				this.VContext.Session.Remove(SessionPopupSource);
			}
			return myRes;
		}

		/// <summary>
		/// Performs processing when next button is clicked. 
		/// Override this method if you need to act when the next button is clicked.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result myRes = Result.Success;

			IReviewDetail pReviewDetail = (IReviewDetail)this.CompList.GetByID(m_REVIEWDETAIL_ID);

			if (pReviewDetail != null)
			{
				// Same rule as Previous: only a non-empty val counts as navigation.
				if(val != null && val.ToString().Length > 0)
				{
					// this is navigation
					myRes = myRes + pReviewDetail.RemoveAgencyChildren();
				}

				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
				myRes = myRes + base.InfoNextButtonClicked(val, windowClosed);
				if (val != null && val.ToString().Length > 0 && myRes.IsSuccess)
				{
					this.Rule_swpDetails();
					this.OnSelectComments();
					myRes = myRes + this.DisableSaveButton(!this.HasAccess("Update", pReviewDetail));
				}
				


			}

			if(SessionPopupSource != null)
			{
				this.VContext.Session.Remove(SessionPopupSource);
			}
			return myRes;
		}

		/// <summary>
		/// Access needs two checks to pass. The first is a path derived from the detail type's
		/// access item. The second is a fixed path ending in the application status code, for
		/// example CDR/Planning/Status Codes/Review/Review Detail/View/Status/&lt;code&gt;.
		/// </summary>
		public bool HasAccess(string UpdateView, IReviewDetail dtl)
		{
			bool hasAccess = false;

			// Need to get the access id from the detail itself
			// need to work down to the server data to do it
			// review detail -> review detail type -> access item -> access id
			IList<string> accessPath; 
			IList<string> curPaAccess = new List<string>(); 

			curPaAccess.Add("CDR");
			curPaAccess.Add("Planning");
			curPaAccess.Add("Status Codes");
			curPaAccess.Add("Review");
			curPaAccess.Add("Review Detail");
			curPaAccess.Add(UpdateView);
			curPaAccess.Add("Status");
			// Throws if the detail, its review, the planning application or its status is null.
			curPaAccess.Add(dtl.Review.PlanningApplication.PlanApplicationStatus.Code);

			Result myRes = this.CurrentUser.GetAccessPath(dtl.ReviewDetailType.AccessItem.AccessId , out accessPath);
			if(myRes.IsSuccess)
			{
				// The last element of the type's access path is replaced by UpdateView. For
				// example, a path ending in "X" becomes one ending in "View" when UpdateView is
				// "View".
				int count = accessPath.Count - 1;
				accessPath.RemoveAt(count);
				accessPath.Add(UpdateView);
			
				if(this.CurrentUser.HasAccess(accessPath) && this.CurrentUser.HasAccess(curPaAccess))
				{
					hasAccess = true;
				}
			}
			else
			{
				// When the lookup fails, the user is told and access is denied.
				OpenMessageBox("There was a problem getting the access id from the review detail type. " + myRes.Description);
			}
			return hasAccess;
		}

		/// <summary>
		/// Add the details tab to the tab control on this page.
		/// </summary>
		/// <returns></returns>
		public Result Rule_swpDetails()
		{
			Result myRes = Result.Success;

			// lets see if there's stuff on the details tab yet
			string tabName = @"tbDetail";
			// The details tab is always filled first. Extension pages are added only if that
			// succeeds.
			myRes = myRes + FillTab(GetDecoratedName("tpViewerDetail"), tabName, PagePath + @"/PlanReviewViewerDetailsTab.ascx");

			if (myRes.IsSuccess)
			{
				IReviewDetail pReviewDetail = (IReviewDetail)CompList.GetByID(m_REVIEWDETAIL_ID);

				// Get code for user controls - comes from Review Detail Type class name
				if (pReviewDetail.ReviewDetailType.ClassName.Length > 0)
				{
					//grab code
					AgencyPageExtensionColl pageExt;
				
					ArrayList strArray = new ArrayList();
					strArray.Add(pReviewDetail.ReviewDetailType.ClassName);
				
					// Extension pages are loaded only for users with View access for the current
					// status.
					if (this.HasAccess(@"View", pReviewDetail))
					{
						myRes = ServerApplication.GetPageExtensionCollection(strArray,out pageExt);
						if (pageExt != null)
						{
							System.Web.UI.Control cont = FindControl("UserControlUcc");
							if (cont!=null)
							{
								UserControlContainer uCont = cont as UserControlContainer;
								// The container is given the applet id and moniker so the added
								// extension pages can reach this applet instance.
								uCont.AppletId = this.VContext.InstanceId;
								uCont.AppletMoniker = PlanReviewViewerDetailApplet.ReviewViewerDetailAppletMoniker;
								myRes += ServerControlUtils.AddPageExtensionCollection(pageExt,@"PlanReviewViewerDetail.aspx",cont);
							}
						}
					}
				}
			}


			return myRes;
		}

		/// <summary>
		/// Add the comments tab to the tab control on this page.
		/// </summary>
		/// <returns></returns>
		public Result Rule_swpComments()
		{
			Result myRes = Result.Success;

			string tabName = @"tbComment";
			myRes = myRes + FillTab(GetDecoratedName("tpViewerDetail"), tabName, PagePath + @"/PlanReviewViewerDetailCommentsTab.ascx");

			return myRes;
		}

		/// <summary>
		/// This is the method to show comments
		/// </summary>
		public Result OnSelectComments()
		{
			Result myRes = Result.Success;
			IReviewDetail pReviewDetail = (IReviewDetail)CompList.GetByID(m_REVIEWDETAIL_ID);
			System.Web.UI.Control c = this.FindControl("hcComments");

			Welririx.UI.Web.Controls.HTMLComments hc = c as Welririx.UI.Web.Controls.HTMLComments;

			if (hc != null)
			{
				// Comments are shown only to users with View access. This is rechecked on every
				// navigation because the status can differ per detail.
				hc.Visible = HasAccess(@"View",pReviewDetail);
			}
			else
			{
				// add the control back in
				string strID = GetDecoratedName("hcComments");

				// The control is not in the tree yet, so its visibility is set by its decorated
				// id.
				if (strID != null)
				{
					myRes = myRes + this.SetControlAttribute(strID, @"visible", HasAccess(@"View",pReviewDetail));
				}
				else
				{
					// With no id, the comments tab is filled and the method runs again to apply
					// visibility. It recurses without limit if the tab never supplies the control.
					this.Rule_swpComments();
					this.OnSelectComments();
				}
			}

			return myRes;
		}

		/// <summary>
		/// Save is being called from the Save and close event
		/// </summary>
		public Result OnClickSaveAndClose()
		{
			Result myRes = Result.Success;
			myRes = myRes + this.OnSave("Save&Close");

			return myRes;
		}

		/// <summary>
		/// This method saves the record.
		/// </summary>
		public Result OnSave(params object[] objValues)
		{
			Result myRes = Result.Success;
			// If validation fails, nothing is saved and Success is returned without a message.
			if (this.ValidatePageControls())
			{
				IReviewDetail pReviewDetail = (IReviewDetail)CompList.GetByID(m_REVIEWDETAIL_ID);

				if (pReviewDetail != null)
				{
					// Determine if we need to close after the save
					string sSave	= NullDefault.StringDefault;
					// Only the first argument is read, and only the exact string "Save&Close"
					// closes the window.
					if(objValues != null && objValues.Length > 0)
					{
						sSave	= Converter.CastToString(objValues[0]);
					}

					myRes = pReviewDetail.UpdateReviewDetail();
					if(myRes.IsSuccess)
					{
                        // The default save rule runs only after the detail itself updated
                        // successfully.
                        myRes = this.DefaultSaveRule();
					}

					// Close after the save?
					if(myRes.IsSuccess && sSave.Equals("Save&Close"))
					{
						myRes = myRes + CloseModalView();
					}
				}

				if (!myRes.IsSuccess)
				{
					OpenMessageBox("Save Failed");
				}
			}

			return myRes;
		}


		#endregion
	}
}
