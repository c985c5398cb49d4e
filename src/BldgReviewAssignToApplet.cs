/*
 * Assigns a batch of reviews to an employee, a department or both from one modal window. InitView
 * takes the list of review keys and keeps it in a field. That field is saved to and restored from
 * applet state between requests. SetDefaultValues places a blank Review in CompList as the object
 * the page edits, and OnAssignToSave copies that review's assignee and department onto each
 * selected review in turn.
 */
using System;
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
	public class BldgReviewAssignToApplet : Welririx.UI.Web.ChildVisualApplet
	{

		#region Local Declarations

		private const string m_BldgReview			= "Review";
		private const string m_SelectedReviews      = "SelectedReviews";

		/// <summary>
		/// Holds boxed int review keys; InitView must set it before OnAssignToSave iterates it.
		/// </summary>
		private ArrayList m_ReviewArrayList;
		#endregion

		public BldgReviewAssignToApplet()
			: base()
		{ }


		#region Internal Properties

		/// <summary>
		///  This Property gets the URL of the ASPX page to be displayed within this Applet
		/// </summary>
		protected override string PageUrl
		{
			get { return(PagePath + "/BldgReviewAssignTo.aspx"); }
		}

		#endregion		

		#region Applet State

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();

			// Restores the key list that SaveStateSettings stored, so it survives postbacks.
			m_ReviewArrayList =(ArrayList)this.GetStateValue(m_SelectedReviews);

			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);

			SaveStateValue(m_SelectedReviews, m_ReviewArrayList);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			ClearStateValue(m_SelectedReviews);
		}
		#endregion


		#region Applet Initialisation

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();

				if (CompList != null)
				{
					// Cleared first so the id holds only the fresh blank review.
					CompList.Clear();
				}

				// The page edits this blank review; its AssignedTo and Department are the values
				// applied to every selected review.
				IReview review = (IReview)ServerApplication.NewComponent("Welririx.CDR.Building.Review", null, this.CurrentUser);
				if(review != null)
				{
					CompList.Add(review, m_BldgReview);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			// Binds the page to the CompList entry under m_BldgReview.
			BusObjColl.Add( new BusObjPageItem( "BldgReviewAssignTo.aspx", "Welririx.CDR.Building.BuildingApplication", m_BldgReview ) );
			return Result.Success;
		}
		#endregion


		#region Assign Reviews Support

		public override Result InitView(object objKeys)
		{
			Result result = Result.Success;

			// With null keys no window opens and Success is returned.
			if (objKeys != null)
			{
				try
				{
					// A value that is not an ArrayList throws here and is shown in the error box.
					m_ReviewArrayList = (ArrayList) objKeys;

					if (result.IsSuccess)
					{
						result = OpenModalWindow(PageUrl, 575, 465, "Assign Reviews");
					}
					else
					{
						throw new Exception (result.Description);
					}
				}
				catch (Exception ex)
				{
					OpenErrorBox(ex);
				}
			}

			return result;
		}

		public void OnAssignToCancel()
		{
			CompList.Clear();
			CloseView();
		}

		public Result OnAssignToSave()
		{
			Result result = Result.Success;
			IReview reviewUI = (IReview) CompList.GetByID(m_BldgReview);
			// One component is reused, with each key overwriting ReviewKey before reloading.
			IReview review = (IReview) NewComponent("Welririx.CDR.Building.Review");
			bool IsAssigned = false;

			if (ValidatePageControls() && reviewUI != null && review != null)
			{
				
				foreach (object key in m_ReviewArrayList)
				{
					// After the first failure, the remaining key are skipped, but the reviews
					// already assigned stay assigned.
					if (result.IsSuccess && review != null)
					{
						review.ReviewKey = (int)key;
						result += review.LoadByKey();

						if (result.IsSuccess)
						{
							// The department is assigned only after the employee assignment
							// succeeds. For example, with both boxes checked and three keys, six
							// assign calls run when all succeed.
							if (  (bool) GetControlValue("cbAssignToEmp") )
							{
								result = review.AssignReview(reviewUI.AssignedTo) ;
								IsAssigned = true;
							}
							if ( result.IsSuccess && (bool) GetControlValue("cbAssignToDepartment") )
							{
								result = review.AssignDepartment(reviewUI.Department);
								IsAssigned = true;
							}
						}
					}
				}
				if (result.IsSuccess)
				{
					// When neither box is checked, nothing is assigned, no message is shown and
					// the window stays open.
					if (IsAssigned)
					{
						OpenMessageBox("Reviews assigned successfully");
						CompList.Clear();
						CloseView();
					}
				}
			}
			return result;
		}
		#endregion
	}
}
