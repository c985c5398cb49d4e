using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Building
{
    public interface IReviewTypeBase : IComponent
    {
        int ReviewTypeKey { get; }
    }

    public interface IReviewType : IReviewTypeBase
    {
        new int ReviewTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; }
        BuildingApplicationType ApplicationType { get; }
    }

    /// <summary>A kind of review, defined per application type.</summary>
    [Table("BLDGREVIEWTYPE", "REVIEWTYPEKEY")]
    public class ReviewType : BusinessComponent, IReviewType
    {
        [Column("REVIEWTYPEKEY")] public int ReviewTypeKey { get; set; }
        [Column("REVIEWTYPE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Reference("APTYPEKEY")] public BuildingApplicationType ApplicationType { get; set; }
        [Reference("ADDONPROCESSSTATEKEY")] public ProcessState AddOnProcessState { get; set; }

        /// <summary>Reloads the type by its code within its application type, so its key is the stored one
        /// (a key left by a lookup may be another type's); none (key 0) when there is no such type.</summary>
        public Result ValidateReviewType()
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.ApplicationType", ComparisonOperator.Eq, ApplicationType.ApplicationTypeKey));
            where.Add(new IDOperativeByCommonID("CDR.Building", "ReviewType.Code", ComparisonOperator.Equals, Code));
            Result r = Load(where);
            if (!IsLoaded) ReviewTypeKey = 0;
            return r;
        }
    }

    public interface IReviewTypeCollection : IComponentCollection
    {
        int Count { get; }
    }

    public class ReviewTypeCollection : BusinessCollection<ReviewType>, IReviewTypeCollection { }
}
