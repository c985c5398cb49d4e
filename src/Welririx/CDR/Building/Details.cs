using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Resources;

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

        /// <summary>Inserts the detail and reads its type, so a grid shows the new row's description.</summary>
        public override Result Add() { Result r = base.Add(); return r.IsSuccess ? ApplicationDetailType.LoadByKey() : r; }
    }

    /// <summary>A kind of application detail; its access item guards it.</summary>
    [Table("APPLICATIONDETAILTYPE", "APPLICATIONDETAILTYPEKEY")]
    public class ApplicationDetailType : BusinessComponent
    {
        [Column("APPLICATIONDETAILTYPEKEY")] public int ApplicationDetailTypeKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Reference("ACCESSID")] public AccessItem AccessItem { get; set; }
    }

    public class ApplicationDetailTypeCollection : BusinessCollection<ApplicationDetailType>
    {
        [Column("APTYPEKEY")] public int ApplicationType { get; set; }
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
        Result UpdateReviewDetail();
        Result RemoveAgencyChildren();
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
        [Column("COMMENTS")] public string Comments { get; set; }

        public Result AddReviewDetail() { return Add(); }

        /// <summary>Inserts the detail and reads its type, so a grid shows the new row's description.</summary>
        public override Result Add() { Result r = base.Add(); return r.IsSuccess ? ReviewDetailType.LoadByKey() : r; }

        /// <summary>Saves the detail and writes the change, by the signed-in user, to its log.</summary>
        public Result UpdateReviewDetail()
        {
            ReviewDetailLog log = new ReviewDetailLog { ReviewDetail = ReviewDetailKey, LogDateTime = ServerApplication.GetDateNow(), Comments = Comments };
            log.ChangedBy.EmployeeID = AccessUser.Current.Employee.EmployeeID;
            Result r = BeginTransaction();
            r += Update();
            r += log.Add();
            r += r.IsSuccess ? CommitTransaction() : RollBackTransaction();
            return r;
        }

        /// <summary>The agency's extension pages keep no components on the detail here, so none are held.</summary>
        public Result RemoveAgencyChildren() { return Result.Success; }
    }

    /// <summary>One change of a review detail: when, by whom, and the comments it left.</summary>
    [Table("REVIEWDETAILLOG", "REVIEWDETAILLOGKEY")]
    public class ReviewDetailLog : BusinessComponent
    {
        [Column("REVIEWDETAILLOGKEY")] public int ReviewDetailLogKey { get; set; }
        [Column("REVIEWDETAILKEY")] public int ReviewDetail { get; set; }
        [Column("LOGDTTM")] public DateTime LogDateTime { get; set; }
        [Reference("CHANGEDBY")] public Employee ChangedBy { get; set; }
        [Column("COMMENTS")] public string Comments { get; set; }
    }

    public interface IReviewDetailLogCollection : IComponent
    {
        int ReviewDetail { get; set; }
    }

    public class ReviewDetailLogCollection : BusinessCollection<ReviewDetailLog>, IReviewDetailLogCollection
    {
        [Column("REVIEWDETAILKEY")] public int ReviewDetail { get; set; }
    }

    public interface IReviewDetailType : IComponent
    {
        ReviewType ReviewType { get; }
    }

    /// <summary>A kind of review detail; its access item guards it.</summary>
    [Table("REVIEWDETAILTYPE", "APBLDGREVDTLTYPEKEY")]
    public class ReviewDetailType : BusinessComponent, IReviewDetailType
    {
        [Column("APBLDGREVDTLTYPEKEY")] public int ReviewDetailTypeKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Reference("ACCESSID")] public AccessItem AccessItem { get; set; }
        [Reference("REVIEWTYPEKEY")] public ReviewType ReviewType { get; set; }
        [Reference("ADDONFORMULAKEY")] public AddOnConditionFormula AddOnConditionFormula { get; set; }
        [Column("DISPLAYORDER")] public int DisplayOrder { get; set; }
        [Column("PAGEPATH")] public string PagePath { get; set; }
        /// <summary>The class of the detail's extension page.</summary>
        [Column("CLASSNAME")] public string ClassName { get; set; }
    }

    /// <summary>The condition under which a detail type is added on, shown by its handler's name.</summary>
    [Table("ADDONCONDITIONFORMULA", "ADDONFORMULAKEY")]
    public class AddOnConditionFormula : BusinessComponent
    {
        [Column("ADDONFORMULAKEY")] public int AddOnFormulaKey { get; set; }
        [Column("HANDLERDISPLAYNAME")] public string HandlerDisplayName { get; set; }
    }

    public class ReviewDetailCollection : BusinessCollection<ReviewDetail>
    {
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
    }
}
