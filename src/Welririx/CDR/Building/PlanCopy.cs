/*
 * Keeps numbered plan copies of an application, the places they are stored and their links to
 * reviews. A copy moves between CheckedIn and CheckedOut: CheckInCopy clears its reviewer,
 * CheckOutToReviewer sends it to whoever Reviewer holds, and ReassignAndCheckOutToReviewer sets
 * the reviewer first; each saves with a single Update. A PlanCopyReview row ties a copy to a
 * review, and moving a review to another copy rewrites that row's PlanCopy reference.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// CheckedIn is 1 and CheckedOut is 2, so a CopyStatus left at its default 0 is neither.
    /// </summary>
    public enum CopyStatus { CheckedIn = 1, CheckedOut = 2 }

    public interface IPlanCopy : IComponent
    {
        int PlanCopyKey { get; set; }
        int CopyNumber { get; }
        CopyStatus CopyStatus { get; }
        DateTime CopyStatusDateTime { get; set; }
        DateTime CurrentLocationDateTime { get; set; }
        IPlanCopyLocation CurrentLocation { get; }
        string LogComments { get; set; }
        Employee Reviewer { get; set; }
        Result CheckInCopy();
        Result CheckOutToReviewer();
        Result ReassignAndCheckOutToReviewer(Employee reviewer);
    }

    /// <summary>A numbered copy of an application's plans: where it is and who has it.</summary>
    [Table("PLANCOPY", "PLANCOPYKEY")]
    public class PlanCopy : BusinessComponent, IPlanCopy
    {
        [Column("PLANCOPYKEY")] public int PlanCopyKey { get; set; }
        [Column("COPYNO")] public int CopyNumber { get; set; }
        [Column("COPYSTATUS")] public CopyStatus CopyStatus { get; set; }
        /// <summary>
        /// Neither time is changed by the check-in and check-out methods below; callers set them
        /// through IPlanCopy.
        /// </summary>
        [Column("COPYSTATUSDTTM")] public DateTime CopyStatusDateTime { get; set; }
        [Reference("LOCATION")] public IPlanCopyLocation CurrentLocation { get; set; }
        [Column("LOCATIONDTTM")] public DateTime CurrentLocationDateTime { get; set; }
        [Reference("REVIEWER")] public Employee Reviewer { get; set; }
        [Column("LOGCOMMENTS")] public string LogComments { get; set; }

        /// <summary>Back in at its location, with nobody.</summary>
        public Result CheckInCopy()
        {
            CopyStatus = CopyStatus.CheckedIn;
            // A new empty Employee replaces the reviewer rather than null, so Reviewer still holds
            // an object after check-in.
            Reviewer = new Employee();
            // CurrentLocation is not changed, so the copy is checked in at the location it already
            // records.
            return Update();
        }

        /// <summary>Out to its Reviewer.</summary>
        public Result CheckOutToReviewer()
        {
            CopyStatus = CopyStatus.CheckedOut;
            // Reviewer is not changed here; on a copy just checked in it is still the empty
            // Employee from CheckInCopy.
            return Update();
        }

        public Result ReassignAndCheckOutToReviewer(Employee reviewer)
        {
            // Setting the reviewer first lets the one Update inside CheckOutToReviewer save
            // reviewer and status together.
            Reviewer = reviewer;
            return CheckOutToReviewer();
        }
    }

    public interface IPlanCopyCollection : IComponentCollection { }

    public class PlanCopyCollection : BusinessCollection<PlanCopy>, IPlanCopyCollection
    {
        [Column("APBLDGKEY")] public int BuildingApplication { get; set; }
    }

    public interface IPlanCopyLocation : IComponent
    {
        string Code { get; set; }
    }

    /// <summary>A place where plan copies are kept.</summary>
    [Table("PLANCOPYLOCATION", "CODE")]
    public class PlanCopyLocation : BusinessComponent, IPlanCopyLocation
    {
        public PlanCopyLocation() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    public interface IPlanCopyReview : IComponent
    {
        IPlanCopy PlanCopy { get; set; }
        IReview Review { get; set; }
        Result AssignReview();
        Result ReassignReviewer();
        Result ReassignReviewPlanCopy(IPlanCopy input, IPlanCopy planCopy, IPlanCopyLocation location);
        Result Update();
        Result Clear();
    }

    /// <summary>The link of a plan copy to a review it serves.</summary>
    [Table("PLANCOPYREVIEW", "PLANCOPYREVIEWKEY")]
    public class PlanCopyReview : BusinessComponent, IPlanCopyReview
    {
        [Column("PLANCOPYREVIEWKEY")] public int PlanCopyReviewKey { get; set; }
        [Reference("PLANCOPYKEY")] public IPlanCopy PlanCopy { get; set; }
        [Reference("APBLDGREVIEWKEY")] public IReview Review { get; set; }

        /// <summary>Links the copy to the review.</summary>
        public Result AssignReview() { return Add(); }

        /// <summary>Points the review's link at the copy whose key PlanCopy now holds.</summary>
        public Result ReassignReviewer() { return Update(); }

        /// <summary>
        /// The link's PlanCopy becomes planCopy and the same row is updated, so the review now
        /// points at that copy; neither copy's status, reviewer or location changes here.
        /// </summary>
        public Result ReassignReviewPlanCopy(IPlanCopy input, IPlanCopy planCopy, IPlanCopyLocation location)
        {
            PlanCopy = planCopy;
            return Update();
        }
    }

    public interface IPlanCopyReviewCollection : IComponentCollection
    {
        int Review { get; set; }
        int PlanCopy { get; set; }
        object this[int index] { get; }
    }

    public class PlanCopyReviewCollection : BusinessCollection<PlanCopyReview>, IPlanCopyReviewCollection
    {
        /// <summary>
        /// Set Review or PlanCopy to a key before Load to list the links of one review or one copy.
        /// </summary>
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
        [Column("PLANCOPYKEY")] public int PlanCopy { get; set; }
    }
}
