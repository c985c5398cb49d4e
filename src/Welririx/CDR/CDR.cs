using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR.Building;

namespace Welririx.CDR
{
    /// <summary>The product family; the building module names its one family four ways.</summary>
    public enum CDRProductFamily
    {
        Building = 1,
        BLDG = Building,
        BuildingApplication = Building,
        CDRProductFamilyBuilding = Building
    }

    /// <summary>What a filter group restricts; each kind of group is kept apart.</summary>
    public enum CDRFilterCodeGroupType
    {
        ReviewResult = 1,
        Result = 2,
        ReviewType = 3,
        BUILDING_REVIEW = 4
    }

    /// <summary>The application fields that a constraint can govern.</summary>
    public enum CDRConstraintControlEnum
    {
        SiteAddress = 1, BuildingValCalculated, BuildingValDeclared, BuildingArea, BuildingType, ApplicationName,
        NumberOfPlans, NumberOfPages, Priority, OccupancyType, Comments
    }

    /// <summary>How a constrained field shows.</summary>
    public enum CDRConstraintsEnum { NoDefinition = 0, Hidden = 1, ReadOnly = 2 }

    public static class CDRUtils
    {
        /// <summary>True when the result code exists, is in effect today, and is allowed for the review
        /// type by the filter groups of that kind linked to it (no such group, or one that shows all
        /// codes, allows every code).</summary>
        public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType, int reviewTypeKey, string code, IAccessUser user)
        {
            ReviewResult result = new ReviewResult();
            result.Code = code;
            if (!result.LoadByKey().IsSuccess || !result.IsLoaded) return false;
            DateTime today = ServerApplication.GetDateToday();
            if ((result.EffectiveDate != null && result.EffectiveDate > today) || (result.ExpireDate != null && result.ExpireDate <= today)) return false;

            FilterGroupCollection groups = new FilterGroupCollection();
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR.Building", "FilterGroup.GroupType", ComparisonOperator.Equals, groupType));
            where.Add(new IDOperativeByCommonID("CDR.Building", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Equals, reviewTypeKey));
            groups.Load(where);
            if (groups.Count == 0 || groups.Cast<FilterGroup>().Any(g => g.ShowAllCode)) return true;

            ReviewResultGroupLinkCollection links = new ReviewResultGroupLinkCollection();
            DBOperativeCollection linkWhere = new DBOperativeCollection();
            linkWhere.Add(new IDOperativeByCommonID("CDR.Building", "ReviewResultGroupLink.ReviewResult.Code", ComparisonOperator.Equals, code));
            links.Load(linkWhere);
            return links.Cast<ReviewResultGroupLink>().Any(l => groups.Cast<FilterGroup>().Any(g => g.FilterGroupKey == l.FilterGroup.FilterGroupKey));
        }
    }

    public interface ITemplateSetup : IComponent
    {
        CDRProductFamily CDRProductFamily { set; }
        bool ShowAsset { get; }
    }

    /// <summary>The settings of one product family.</summary>
    [Table("TEMPLATESETUP", "PRODUCTFAMILY")]
    public class TemplateSetup : BusinessComponent, ITemplateSetup
    {
        [Column("PRODUCTFAMILY")] public int ProductFamily { get; set; }
        [Column("SHOWASSET")] public bool ShowAsset { get; set; }

        public CDRProductFamily CDRProductFamily { set { ProductFamily = (int)value; } }
    }
}
