using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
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
        Result Clear();
        Result Update();
    }

    /// <summary>A review of a building application, of one review type.</summary>
    [Table("BLDGREVIEW", "APBLDGREVIEWKEY")]
    public class Review : BusinessComponent, IReview
    {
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
    }

    public interface IReviewCollection : IComponent
    {
        int Count { get; }
    }

    public class ReviewCollection : BusinessCollection<Review>, IReviewCollection
    {
        /// <summary>Filters the reviews on their application's key.</summary>
        [Column("APBLDGKEY")] public int BuildingApplication { get; set; }
    }
}
