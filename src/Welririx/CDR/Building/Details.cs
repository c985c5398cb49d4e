using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    public interface IApplicationDetail : IComponent
    {
        int ApplicationDetailKey { get; set; }
        ApplicationDetailType ApplicationDetailType { get; }
        BuildingApplication BuildingApplication { get; }
        Result AddApplicationDetail();
        Result Add();
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    /// <summary>A kind of extra information recorded on an application.</summary>
    [Table("APPLICATIONDETAIL", "APPLICATIONDETAILKEY")]
    public class ApplicationDetail : BusinessComponent, IApplicationDetail
    {
        [Column("APPLICATIONDETAILKEY")] public int ApplicationDetailKey { get; set; }
        [Reference("APBLDGKEY")] public BuildingApplication BuildingApplication { get; set; }
        [Reference("APPLICATIONDETAILTYPEKEY")] public ApplicationDetailType ApplicationDetailType { get; set; }

        public Result AddApplicationDetail() { return Add(); }
    }

    /// <summary>A kind of application detail; its access item guards it.</summary>
    [Table("APPLICATIONDETAILTYPE", "APPLICATIONDETAILTYPEKEY")]
    public class ApplicationDetailType : BusinessComponent
    {
        [Column("APPLICATIONDETAILTYPEKEY")] public int ApplicationDetailTypeKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Reference("ACCESSID")] public AccessItem AccessItem { get; set; }
    }

    public class ApplicationDetailCollection : BusinessCollection<ApplicationDetail>
    {
        [Column("APBLDGKEY")] public int BuildingApplication { get; set; }
    }

    public interface IReviewDetail : IComponent
    {
        int ReviewDetailKey { get; set; }
        ReviewDetailType ReviewDetailType { get; }
        Review Review { get; }
        Result AddReviewDetail();
        Result Add();
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
    }

    /// <summary>A kind of extra information recorded on a review.</summary>
    [Table("REVIEWDETAIL", "REVIEWDETAILKEY")]
    public class ReviewDetail : BusinessComponent, IReviewDetail
    {
        [Column("REVIEWDETAILKEY")] public int ReviewDetailKey { get; set; }
        [Reference("APBLDGREVIEWKEY")] public Review Review { get; set; }
        [Reference("APBLDGREVDTLTYPEKEY")] public ReviewDetailType ReviewDetailType { get; set; }

        public Result AddReviewDetail() { return Add(); }
    }

    /// <summary>A kind of review detail; its access item guards it.</summary>
    [Table("REVIEWDETAILTYPE", "APBLDGREVDTLTYPEKEY")]
    public class ReviewDetailType : BusinessComponent
    {
        [Column("APBLDGREVDTLTYPEKEY")] public int ReviewDetailTypeKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Reference("ACCESSID")] public AccessItem AccessItem { get; set; }
    }

    public class ReviewDetailCollection : BusinessCollection<ReviewDetail>
    {
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
    }
}
