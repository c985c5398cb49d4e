using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Child applet that collects one set of resolution fields and returns them for a bulk update
	/// of the selected problems.
	/// </summary>
	public class BldgResolveReviewProblemApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string m_UPDATEStatusPage = "/BldgResolveReviewProblems.aspx";
		private const int m_PageWidth	= 800;
		private const int m_PageHeight	= 600;

		
		private const string m_RevProblem = "ReviewProblem";
		
		protected string SessionPopupSource
		{
			get { return this.VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// CleanUpStateSettings
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Removes the popup-source entry from session even when the dialog closes without
			// saving.
			base.CleanUpStateSettings ();

			// For cleanup, provide a way to remove this... finally
			this.VContext.Session.Remove(this.SessionPopupSource);
		}

		/// <summary>
		/// InitialLoad
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad ();
			return result;
		}

		
		/// <summary>
		/// InitView
		/// </summary>
		/// <returns>Result</returns>
		public override Result InitView()
		{
			Result result = Result.Success;

			try 
			{
				result = base.OpenWindow(this.PagePath + m_UPDATEStatusPage, m_PageWidth, m_PageHeight);
			} 
			catch (System.Exception e) 
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result += base.SetDefaultValues();
			if (result.IsSuccess == true)
			{
				// Get the Review Problem object
				IReviewProblem rProblem = (IReviewProblem) Core.ServerApplication.NewComponent(
					"Welririx.CDR.Building.ReviewProblem", null, base.CurrentUser);

				if(rProblem != null)
					CompList.Add(rProblem,m_RevProblem);
			}
			return result;
		}
		
		/// <summary>
		/// OnClickSave
		/// </summary>
		/// <returns>Result</returns>
		public Result OnClickSave()
		{
			Result result = Result.Success;
			//It checks for required, speical and primary keys.
			if (this.ValidatePageControls() == true)
			{
				// Need to return the Problem grid item info (resolutionDate, etc)  
				// Get the Review Problem object
				IReviewProblem rProblem = (IReviewProblem) CompList.GetByID(m_RevProblem);

				if(rProblem != null)
				{
					DateTime dtResolutionDate = rProblem.ResolutionDate;
					string sResolution = rProblem.Resolution.Code;
					string sResolvedBy = rProblem.ResolvedBy.EmployeeID;
					string sResolutionVersion= rProblem.ResolutionVersion;
					string sAdditionalComments= rProblem.Comments;

					// The order of these values must match the indexes read in
					// UpdateReviewProblemsResolutionStatus.
					object[] oCloseParm = {dtResolutionDate, sResolution, sResolvedBy, sResolutionVersion, sAdditionalComments};
					result += base.CloseView(oCloseParm);
				}
			}
			return result;
		}
	}
}
