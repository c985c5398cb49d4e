using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    public interface IBuildingApplication : IComponent
    {
        int BuildingApplicationKey { get; set; }
        string ApplicationNumber { get; set; }
        BuildingApplicationType ApplicationType { get; }
        BuildingApplicationStatus BuildingApplicationStatus { get; }
        DateTime? ExpireDateTime { get; }
        ReviewCollection Reviews { get; }
        ApplicationDetailCollection ApplicationDetails { get; }
        Result LoadByID();
        Result AddReview(IReview review);
        Result DeleteReview(IReview review);
    }

    /// <summary>A building permit application; its reviews hang off it.</summary>
    [Table("BLDGAPP", "APBLDGKEY", IdColumn = "APNO")]
    public class BuildingApplication : BusinessComponent, IBuildingApplication
    {
        [Column("APBLDGKEY")] public int BuildingApplicationKey { get; set; }
        [Column("APNO")] public string ApplicationNumber { get; set; }
        [Column("APNAME")] public string ApplicationName { get; set; }
        [Column("PRIORITY")] public string Priority { get; set; }
        [Reference("APTYPEKEY")] public BuildingApplicationType ApplicationType { get; set; }
        [Reference("STATUS")] public BuildingApplicationStatus BuildingApplicationStatus { get; set; }
        [Column("EXPDTTM")] public DateTime? ExpireDateTime { get; set; }
        [Children("APBLDGKEY")] public ReviewCollection Reviews { get; set; }
        [Children("APBLDGKEY")] public ApplicationDetailCollection ApplicationDetails { get; set; }

        /// <summary>The code AddReview fails with when the review type is not one of this application's type.</summary>
        public const long InvalidReviewType = 2943004L;

        /// <summary>Adds the review to this application: its type must belong to the application's
        /// type; it is numbered within its type and issued now unless an issue date is set.</summary>
        public Result AddReview(IReview review)
        {
            ReviewType type = review.ReviewType;
            if (type.ReviewTypeKey > 1 && !type.IsLoaded) type.LoadByKey();
            if (type.ReviewTypeKey <= 1 || type.ApplicationType.ApplicationTypeKey != ApplicationType.ApplicationTypeKey)
                return new Result(InvalidReviewType, ResultSeverity.Error, "The review type is not valid for application " + ApplicationNumber + ".");
            Review added = (Review)review;
            added.BuildingApplication = this;
            Reviews.Load();
            added.ReviewTypeNumber = 1;
            foreach (Review other in Reviews)
                if (other.ReviewType.ReviewTypeKey == type.ReviewTypeKey) added.ReviewTypeNumber = Math.Max(added.ReviewTypeNumber, other.ReviewTypeNumber + 1);
            if (added.IssuedDateTime == DateTime.MinValue) added.IssuedDateTime = ServerApplication.GetDateNow();
            added.IsAssigned = added.AssignedTo.EmployeeID != null && added.AssignedTo.EmployeeID.Trim().Length > 0;
            added.LastModifiedDateTime = ServerApplication.GetDateNow();
            return added.Add();
        }

        /// <summary>Deletes a review of this application.</summary>
        public Result DeleteReview(IReview review)
        {
            if (review == null || review.ReviewKey <= 1) return new Result(-1, ResultSeverity.Error, "No review to delete.");
            if (review.BuildingApplication.BuildingApplicationKey != BuildingApplicationKey)
                return new Result(-1, ResultSeverity.Error, "Review # " + review.ReviewKey + " does not belong to application " + ApplicationNumber + ".");
            return ((Review)review).Delete();
        }
    }

    public class BuildingApplicationCollection : BusinessCollection<BuildingApplication> { }

    /// <summary>The application types, by key.</summary>
    public static class ApplicationType
    {
        public enum ApplicationTypes { General = 1 }
    }

    /// <summary>The type of an application (its code is the ApplicationType property).</summary>
    [Table("APPLICATIONTYPE", "APTYPEKEY")]
    public class BuildingApplicationType : BusinessComponent
    {
        [Column("APTYPEKEY")] public int ApplicationTypeKey { get; set; }
        [Column("APTYPE")] public string ApplicationType { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    /// <summary>The workflow status of an application.</summary>
    [Table("BLDGAPPSTATUS", "CODE")]
    public class BuildingApplicationStatus : BusinessComponent
    {
        public BuildingApplicationStatus() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }
}
