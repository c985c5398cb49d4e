using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>
	/// The application-group lookup: lists the groups of a product family whose names start with
	/// the given text; Select returns the grid state to the opener.
	/// </summary>
	public class ApplicationGroupPopupApplet : SearchApplet
	{
		public Result InitView(bool performSearch, CDRProductFamily family, string groupName)
		{
			DBOperativeCollection whereOps = new DBOperativeCollection();
			whereOps.Add(new IDOperativeByCommonID("CDR.Building", "ApplicationGroup.ProductFamily", ComparisonOperator.Equals, (int)family));
			if (groupName != null && groupName.Trim().Length > 0)
				whereOps.Add(new IDOperativeByCommonID("CDR.Building", "ApplicationGroup.ApplicationGroupName", ComparisonOperator.StartsWithIgnoreCase, groupName.Trim()));
			return InitView(performSearch, PagePath + "/ApplicationGroupPopup.ascx", whereOps);
		}

		public Result OnSelect()
		{
			return CloseView(GetControlValContaining<GridState>("gApplicationGroups"));
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}

	/// <summary>A named group of applications of one product family.</summary>
	[Table("APPGROUP", "APPGROUPKEY")]
	public class ApplicationGroup : BusinessComponent
	{
		[Column("APPGROUPKEY")] public int ApplicationGroupKey { get; set; }
		[Column("APPGROUPNAME")] public string ApplicationGroupName { get; set; }
		[Column("PRODUCTFAMILY")] public int ProductFamily { get; set; }
	}

	public class ApplicationGroupCollection : BusinessCollection<ApplicationGroup> { }
}
