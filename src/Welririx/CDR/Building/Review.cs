/*
 * Models a building-application review and how it is stored, through attribute-mapped fields and
 * child collections. It also records a result, assigns the review and counts its open problems.
 * Recording runs through a chain of overloads. The five-argument form copies a source review's
 * result and problems onto this one, then calls the two-argument form. That form wraps the plain
 * save, the resolving of open problems and the scheduling of a follow-up review in one
 * transaction. Blank codes and employee IDs, including the single-space placeholder, are tested
 * with IsBlank throughout, and ReviewCollection loads the reviews of one application by its key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Read-only view of a review's key, type and application; IReview re-declares these three with
    /// setters.
    /// </summary>
    public interface IReviewBase : IComponent
    {
        int ReviewKey { get; }
        ReviewType ReviewType { get; }
        BuildingApplication BuildingApplication { get; }
    }

    public interface IReview : IReviewBase
    {
        new int ReviewKey { get; set; }
        new ReviewType ReviewType { get; set; }
        new BuildingApplication BuildingApplication { get; set; }
        ReviewResult ReviewResult { get; set; }
        Employee AssignedTo { get; set; }
        Employee ResultBy { get; set; }
        Employee ScheduledBy { get; set; }
        Department Department { get; set; }
        bool IsAssigned { get; set; }
        DateTime DueDate { get; set; }
        DateTime IssuedDateTime { get; set; }
        DateTime ResultDateTime { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime CompletedDateTime { get; set; }
        DateTime LastModifiedDateTime { get; set; }
        decimal ActualTime { get; set; }
        string Comments { get; set; }
        ReviewProblemCollection ReviewProblems { get; }
        ReviewDetailCollection ReviewDetails { get; }
        ReviewAttachmentCollection ReviewAttachments { get; }
        LogCollection Log { get; }
        bool ProcessCollectionsRecursively { get; set; }
        Result Clear();
        Result Update();
        Result RecordReviewResult();
        Result RecordReviewResult(IReview reReview, IReviewProblem resolution);
        /// <summary>
        /// The two flags choose whether problem and reschedule are passed on; a false flag passes
        /// null instead, which skips that step.
        /// </summary>
        Result RecordReviewResult(IReview source, IReviewProblem problem, IReview reschedule, bool resolveProblems, bool scheduleReReview);
        int GetOpenProblemCount();
        Result AssignReview(Employee employee);
        Result AssignDepartment(Department department);
    }

    /// <summary>A review of a building application, of one review type.</summary>
    [Table("BLDGREVIEW", "APBLDGREVIEWKEY")]
    public class Review : BusinessComponent, IReview
    {
        /// <summary>
        /// Each Column or Reference attribute names the stored column; the Children collections are
        /// linked through this review's APBLDGREVIEWKEY.
        /// </summary>
        [Column("APBLDGREVIEWKEY")] public int ReviewKey { get; set; }
        [Reference("APBLDGKEY")] public BuildingApplication BuildingApplication { get; set; }
        [Reference("REVIEWTYPEKEY")] public ReviewType ReviewType { get; set; }
        [Column("TYPENO")] public int ReviewTypeNumber { get; set; }
        [Reference("RESULT")] public ReviewResult ReviewResult { get; set; }
        [Reference("ASSIGNEDTO")] public Employee AssignedTo { get; set; }
        [Reference("RESULTBY")] public Employee ResultBy { get; set; }
        [Reference("SCHEDULEDBY")] public Employee ScheduledBy { get; set; }
        [Reference("DEPARTMENTKEY")] public Department Department { get; set; }
        [Column("ISASSIGNED")] public bool IsAssigned { get; set; }
        [Column("SUSPDT")] public DateTime DueDate { get; set; }
        [Column("ISSDTTM")] public DateTime IssuedDateTime { get; set; }
        [Column("RESULTDTTM")] public DateTime ResultDateTime { get; set; }
        [Column("STARTDTTM")] public DateTime StartDateTime { get; set; }
        [Column("COMPLDTTM")] public DateTime CompletedDateTime { get; set; }
        [Column("LASTMODDTTM")] public DateTime LastModifiedDateTime { get; set; }
        [Column("ACTUALTIME")] public decimal ActualTime { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Column("COMMENTS")] public string Comments { get; set; }
        [Children("APBLDGREVIEWKEY")] public ReviewProblemCollection ReviewProblems { get; set; }
        [Children("APBLDGREVIEWKEY")] public ReviewDetailCollection ReviewDetails { get; set; }
        [Children("APBLDGREVIEWKEY")] public ReviewAttachmentCollection ReviewAttachments { get; set; }
        [Children("APBLDGREVIEWKEY")] public LogCollection Log { get; set; }

        /// <summary>The group of the review's application.</summary>
        public ApplicationGroup ApplicationGroup { get { return BuildingApplication.ApplicationGroup; } }

        /// <summary>The review's links to plan copies as stored now.</summary>
        public PlanCopyReviewCollection PlanCopyReviews { get { PlanCopyReviewCollection c = new PlanCopyReviewCollection { Review = ReviewKey }; c.Load(); return c; } }

        /// <summary>
        /// Null, empty and whitespace-only strings count as blank, so the single-space placeholder
        /// that Employee and the code classes start with is blank too.
        /// </summary>
        static bool IsBlank(string s) { return s == null || s.Trim().Length == 0; }

        /// <summary>Saves the result fields set on this review; the result date defaults to now.</summary>
        public Result RecordReviewResult()
        {
            // Only an unset result date (DateTime.MinValue) is filled in; the last-modified stamp
            // is refreshed on every call.
            if (ResultDateTime == DateTime.MinValue) ResultDateTime = ServerApplication.GetDateNow();
            LastModifiedDateTime = ServerApplication.GetDateNow();
            return Update();
        }

        /// <summary>Records the result, resolves the open problems with the resolution's code when it
        /// has one, and schedules the re-review when it has a due date.</summary>
        public Result RecordReviewResult(IReview reReview, IReviewProblem resolution)
        {
            // The save, the problem resolution and the re-review all run inside this transaction,
            // which is committed only if every step succeeded.
            Result r = BeginTransaction();
            r += RecordReviewResult();
            // Each later step runs only while r is still a success, so the first failure skips the
            // remaining steps and leads to rollback.
            if (r.IsSuccess && resolution != null && !IsBlank(resolution.Resolution.Code)) r += ResolveOpenProblems(resolution);
            if (r.IsSuccess && reReview != null && reReview.DueDate != DateTime.MinValue) r += ScheduleReReview(reReview);
            r += r.IsSuccess ? CommitTransaction() : RollBackTransaction();
            return r;
        }

        /// <summary>Takes the result of the source review (and the problems added to it), then records it.</summary>
        public Result RecordReviewResult(IReview source, IReviewProblem problem, IReview reschedule, bool resolveProblems, bool scheduleReReview)
        {
            // When source is null nothing is copied, and the call acts as the two-argument
            // overload with the flags applied.
            Result r = Result.Success;
            if (source != null)
            {
                ReviewResult = source.ReviewResult;
                // An employee already set as ResultBy is kept; the source's employee is used only
                // when this one's ID is blank.
                if (IsBlank(ResultBy.EmployeeID)) ResultBy = source.ResultBy;
                ResultDateTime = source.ResultDateTime;
                StartDateTime = source.StartDateTime;
                CompletedDateTime = source.CompletedDateTime;
                ActualTime = source.ActualTime;
                // Each source problem becomes a new row on this review with its code, recorded
                // fields and comments; the resolution fields are not copied.
                foreach (ReviewProblem added in source.ReviewProblems)
                {
                    ReviewProblem copy = new ReviewProblem();
                    copy.Review = this;
                    copy.CodeViolation.Code = added.CodeViolation.Code;
                    copy.RecordedDate = added.RecordedDate;
                    copy.RecordedBy.EmployeeID = added.RecordedBy.EmployeeID;
                    copy.RecordedVersion = added.RecordedVersion;
                    copy.Comments = added.Comments;
                    r += copy.Add();
                }
            }
            // A failed copy returns here, before the result is recorded.
            if (r.HasFailed) return r;
            return RecordReviewResult(scheduleReReview ? reschedule : null, resolveProblems ? problem : null);
        }

        /// <summary>
        /// Reloads the problems from storage, then gives each open one the resolution's code, date,
        /// resolver, version and comments; problems already resolved are left alone. Every update's
        /// result is added to r, and the loop carries on after a failure.
        /// </summary>
        Result ResolveOpenProblems(IReviewProblem resolution)
        {
            Result r = ReviewProblems.Load();
            foreach (ReviewProblem p in ReviewProblems)
            {
                if (!p.IsOpen) continue;
                p.Resolution.Code = resolution.Resolution.Code;
                // A resolution without a date gets the server's current date.
                p.ResolutionDate = resolution.ResolutionDate == DateTime.MinValue ? ServerApplication.GetDateNow() : resolution.ResolutionDate;
                // Without a resolver, the employee who recorded this review's result is used.
                p.ResolvedBy.EmployeeID = IsBlank(resolution.ResolvedBy.EmployeeID) ? ResultBy.EmployeeID : resolution.ResolvedBy.EmployeeID;
                p.ResolutionVersion = resolution.ResolutionVersion;
                // Comments are appended, not replaced: existing "Needs guard" plus "Fixed" gives
                // "Needs guard<br><br>Fixed", while blank existing comments give just "Fixed".
                if (!IsBlank(resolution.Comments)) p.Comments = IsBlank(p.Comments) ? resolution.Comments : p.Comments + "<br><br>" + resolution.Comments;
                r += p.Update();
            }
            return r;
        }

        /// <summary>Adds the follow-up review described by reReview to this review's application.</summary>
        Result ScheduleReReview(IReview reReview)
        {
            // Type and description come from this review; assignee, department, dates and comments
            // come from reReview, and the scheduler is this review's result employee.
            Review next = new Review();
            next.ReviewType = ReviewType;
            next.Description = Description;
            next.AssignedTo = reReview.AssignedTo;
            next.Department = reReview.Department;
            // A department key of 0 or 1 with a code is treated as unkeyed, so the department is
            // loaded by ID before the review is added.
            if (next.Department.DepartmentKey <= 1 && !IsBlank(next.Department.Code)) next.Department.LoadByID();
            next.IssuedDateTime = reReview.IssuedDateTime == DateTime.MinValue ? ServerApplication.GetDateNow() : reReview.IssuedDateTime;
            next.DueDate = reReview.DueDate;
            next.Comments = reReview.Comments;
            next.ScheduledBy.EmployeeID = ResultBy.EmployeeID;
            return BuildingApplication.AddReview(next);
        }

        /// <summary>
        /// Reloads the problems first so the count reflects storage, then counts those with a blank
        /// resolution code.
        /// </summary>
        public int GetOpenProblemCount()
        {
            ReviewProblems.Load();
            return ReviewProblems.OpenCount;
        }

        /// <summary>Assigns the review to the employee and saves it.</summary>
        public Result AssignReview(Employee employee)
        {
            // A null employee or a blank ID stores the single-space placeholder, which IsBlank
            // treats as nobody, so IsAssigned becomes false; for example, AssignReview(null)
            // unassigns the review.
            AssignedTo.EmployeeID = employee == null || IsBlank(employee.EmployeeID) ? " " : employee.EmployeeID;
            IsAssigned = !IsBlank(AssignedTo.EmployeeID);
            return Update();
        }

        /// <summary>Assigns the review to the department (found by its code when it has no key) and saves it.</summary>
        public Result AssignDepartment(Department department)
        {
            if (department.DepartmentKey <= 1 && !IsBlank(department.Code))
            {
                Result found = department.LoadByID();
                // If the lookup fails, its failure is returned; if it succeeds but finds nothing,
                // an error is built, so code "PLN" gives "Invalid department PLN".
                if (!department.IsLoaded) return found.HasFailed ? found : new Result(-1, ResultSeverity.Error, "Invalid department " + department.Code);
            }
            // A new Department holding only key, code and description is stored, so the review
            // does not keep the caller's object.
            Department = new Department { DepartmentKey = department.DepartmentKey, Code = department.Code, Description = department.Description };
            return Update();
        }
    }

    public interface IReviewCollection : IComponentCollection
    {
        int Count { get; }
        /// <summary>
        /// The application's key, not the object; it filters which reviews the collection loads.
        /// </summary>
        int BuildingApplication { get; set; }
    }

    public class ReviewCollection : BusinessCollection<Review>, IReviewCollection
    {
        /// <summary>Filters the reviews on their application's key.</summary>
        [Column("APBLDGKEY")] public int BuildingApplication { get; set; }
    }
}
