/*
 * Models problems recorded against a review, along with the code-violation and collection types
 * around them and bulk saving of a problem collection. A problem counts as open while its
 * resolution code is blank, and Review's ResolveOpenProblems and GetOpenProblemCount rely on
 * IsOpen and OpenCount. The interface's add, update and delete methods forward to the base
 * component's own Add, Update and Delete.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    public interface IReviewProblem : IComponent
    {
        int ReviewProblemKey { get; set; }
        IReview Review { get; set; }
        CodeViolation CodeViolation { get; }
        DateTime RecordedDate { get; set; }
        Employee RecordedBy { get; }
        string RecordedVersion { get; set; }
        ProblemResolution Resolution { get; }
        DateTime ResolutionDate { get; set; }
        Employee ResolvedBy { get; }
        string ResolutionVersion { get; set; }
        string Comments { get; set; }
        Result AddReviewProblem();
        Result UpdateReviewProblem();
        Result DeleteReviewProblem();
    }

    /// <summary>A problem (code violation) found by a review; open while its resolution code is blank.</summary>
    [Table("BLDGREVPROBLEM", "REVIEWPROBLEMKEY")]
    public class ReviewProblem : BusinessComponent, IReviewProblem
    {
        /// <summary>
        /// Comments start empty rather than null.
        /// </summary>
        public ReviewProblem() { Comments = ""; }

        [Column("REVIEWPROBLEMKEY")] public int ReviewProblemKey { get; set; }
        [Reference("APBLDGREVIEWKEY")] public IReview Review { get; set; }
        [Reference("CODEVIOLATION")] public CodeViolation CodeViolation { get; set; }
        [Column("RECORDEDDATE")] public DateTime RecordedDate { get; set; }
        [Reference("RECORDEDBY")] public Employee RecordedBy { get; set; }
        [Column("RECORDEDVERSION")] public string RecordedVersion { get; set; }
        [Reference("RESOLUTIONCODE")] public ProblemResolution Resolution { get; set; }
        [Column("RESOLUTIONDATE")] public DateTime ResolutionDate { get; set; }
        [Reference("RESOLVEDBY")] public Employee ResolvedBy { get; set; }
        [Column("RESOLUTIONVERSION")] public string ResolutionVersion { get; set; }
        [Column("COMMENTS")] public string Comments { get; set; }

        public Result AddReviewProblem() { return Add(); }
        public Result UpdateReviewProblem() { return Update(); }
        public Result DeleteReviewProblem() { return Delete(); }

        /// <summary>
        /// A null resolution, a null code or a whitespace code such as the default " " all count as
        /// open.
        /// </summary>
        public bool IsOpen { get { return Resolution == null || Resolution.Code == null || Resolution.Code.Trim().Length == 0; } }
    }

    /// <summary>A code that a problem can be recorded against.</summary>
    [Table("CODEVIOLATION", "CODE")]
    public class CodeViolation : BusinessComponent
    {
        /// <summary>
        /// Starts with the single-space placeholder, which blank checks treat as no code.
        /// </summary>
        public CodeViolation() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Column("CODETEXT")] public string CodeText { get; set; }
    }

    public class CodeViolationCollection : BusinessCollection<CodeViolation> { }

    public interface IReviewProblemCollectionBase : IComponent
    {
        /// <summary>
        /// Write-only key of the review whose problems the collection filters on.
        /// </summary>
        int Review { set; }
    }

    public interface IReviewProblemCollection : IReviewProblemCollectionBase, IComponentCollection
    {
        Result ManageBulkUpdateReviewProblems();
    }

    /// <summary>The order of the values the bulk resolve dialog returns.</summary>
    public enum UpdateBulkResolutionValuesParams { ResolutionDateParam, ResolutionCodeParam, ResolutionByParam, ResolutionVersionParam, ResolutionCommentParam }

    public class ReviewProblemCollection : BusinessCollection<ReviewProblem>, IReviewProblemCollection
    {
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }

        /// <summary>
        /// Counts only items already in memory and does no loading itself, so callers such as
        /// GetOpenProblemCount load first.
        /// </summary>
        public int OpenCount { get { return this.Cast<ReviewProblem>().Count(p => p.IsOpen); } }

        /// <summary>Saves every problem of the collection, stopping at the first failure.</summary>
        public Result ManageBulkUpdateReviewProblems()
        {
            Result r = Result.Success;
            // Once r fails, the loop keeps iterating but calls no further Update, so later
            // problems stay unsaved.
            foreach (ReviewProblem p in this) if (r.IsSuccess) r += p.Update();
            return r;
        }
    }
}
