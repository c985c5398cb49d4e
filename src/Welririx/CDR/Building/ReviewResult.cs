/*
 * Defines review result codes, problem resolution codes, and the filter groups that restrict which
 * result codes apply to which review types. ReviewResult carries the action a result sets off, an
 * optional resolution reference and an optional effective window. FilterGroup links to review
 * types through FilterGroupReviewType, and ReviewResultGroupLink puts result codes into groups.
 * CDRUtils.ValidateFilterCode combines these to decide whether a code is allowed.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    /// <summary>What recording a result sets off. Each screen names the two actions its own way: create
    /// asks for ReReview, the single recording for RequestReinspection and ConfirmResult, the group
    /// recording for ReschedulePending and Resolve.</summary>
    public enum BuildingReviewResultAction
    {
        /// <summary>
        /// Several names share one value: ReReview, RequestReinspection and ReschedulePending are
        /// all 1, and ConfirmResult and Resolve are both 4. Comparing against any alias therefore
        /// matches the same stored value, and a switch cannot list two aliases as separate cases.
        /// </summary>
        None = 0,
        ReReview = 1,
        RequestReinspection = ReReview,
        ReschedulePending = ReReview,
        ConfirmResult = 4,
        Resolve = ConfirmResult
    }

    public interface IReviewResult : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        BuildingReviewResultAction ResultAction { get; }
        ProblemResolution AutoResolveProblem { get; }
        Result Clear();
    }

    /// <summary>A result code a review can be given; keyed by its code.</summary>
    [Table("BLDGREVIEWRESULT", "CODE")]
    public class ReviewResult : BusinessComponent, IReviewResult
    {
        public ReviewResult() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Column("RESULTACTION")] public BuildingReviewResultAction ResultAction { get; set; }
        [Reference("AUTORESOLVECODE")] public ProblemResolution AutoResolveProblem { get; set; }
        /// <summary>
        /// A null effective or expire date sets no limit; ValidateFilterCode rejects a code whose
        /// effective date is after today or whose expire date is today or earlier.
        /// </summary>
        [Column("EFFDT")] public DateTime? EffectiveDate { get; set; }
        [Column("EXPDT")] public DateTime? ExpireDate { get; set; }
    }

    /// <summary>A code that closes a problem; blank (" ") means still open.</summary>
    [Table("PROBLEMRESOLUTION", "CODE")]
    public class ProblemResolution : BusinessComponent
    {
        /// <summary>
        /// The single-space default is what IsOpen on ReviewProblem treats as unresolved.
        /// </summary>
        public ProblemResolution() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    public interface IReviewResultCollection : IComponentCollection { }

    public class ReviewResultCollection : BusinessCollection<ReviewResult>, IReviewResultCollection { }

    public interface IFilterGroup : IComponent
    {
        int FilterGroupKey { get; }
        string Name { get; }
        bool ShowAllCode { get; }
    }

    /// <summary>A named group of codes, linked to the review types whose codes it restricts.</summary>
    [Table("FILTERGROUP", "FILTERGROUPKEY")]
    public class FilterGroup : BusinessComponent, IFilterGroup
    {
        [Column("FILTERGROUPKEY")] public int FilterGroupKey { get; set; }
        [Column("NAME")] public string Name { get; set; }
        /// <summary>
        /// ValidateFilterCode loads only groups of the requested kind, so groups of different kinds
        /// are kept apart by this value.
        /// </summary>
        [Column("GROUPTYPE")] public CDRFilterCodeGroupType GroupType { get; set; }
        /// <summary>
        /// In ValidateFilterCode, one matching group with this set allows every code for the review
        /// type.
        /// </summary>
        [Column("SHOWALLCODE")] public bool ShowAllCode { get; set; }
        [Children("FILTERGROUPKEY")] public FilterGroupReviewTypeCollection ReviewTypeLinks { get; set; }
    }

    /// <summary>
    /// Links one filter group to one review type; FilterGroup.ReviewTypeLinks holds these rows by
    /// group key.
    /// </summary>
    [Table("FILTERGROUPREVTYPE", "FILTERGROUPREVTYPEKEY")]
    public class FilterGroupReviewType : BusinessComponent
    {
        [Column("FILTERGROUPREVTYPEKEY")] public int FilterGroupReviewTypeKey { get; set; }
        [Reference("FILTERGROUPKEY")] public FilterGroup FilterGroup { get; set; }
        [Reference("REVIEWTYPEKEY")] public ReviewType ReviewType { get; set; }
    }

    public class FilterGroupReviewTypeCollection : BusinessCollection<FilterGroupReviewType>
    {
        /// <summary>
        /// The group key that the collection's rows are filtered on.
        /// </summary>
        [Column("FILTERGROUPKEY")] public int FilterGroup { get; set; }
    }

    public interface IFilterGroupCollection : IComponentCollection { }

    public class FilterGroupCollection : BusinessCollection<FilterGroup>, IFilterGroupCollection { }

    public interface IReviewResultGroupLink : IComponent
    {
        ReviewResult ReviewResult { get; }
    }

    public interface IReviewResultGroupLinkCollection : IComponentCollection { }

    /// <summary>Puts a result code in a filter group.</summary>
    [Table("RESULTGROUPLINK", "RESULTGROUPLINKKEY")]
    public class ReviewResultGroupLink : BusinessComponent, IReviewResultGroupLink
    {
        [Column("RESULTGROUPLINKKEY")] public int ReviewResultGroupLinkKey { get; set; }
        [Reference("FILTERGROUPKEY")] public FilterGroup FilterGroup { get; set; }
        [Reference("RESULTCODE")] public ReviewResult ReviewResult { get; set; }
    }

    public class ReviewResultGroupLinkCollection : BusinessCollection<ReviewResultGroupLink>, IReviewResultGroupLinkCollection { }
}
