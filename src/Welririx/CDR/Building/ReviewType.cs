using System;
using Welririx.Core;
using Welririx.Core.Business;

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

        /// <summary>Reloads the chosen type by its key, so its code and application type are the stored ones.</summary>
        public Result ValidateReviewType() { return LoadByKey(); }
    }

    public interface IReviewTypeCollection : IComponentCollection
    {
        int Count { get; }
    }

    public class ReviewTypeCollection : BusinessCollection<ReviewType>, IReviewTypeCollection { }
}
