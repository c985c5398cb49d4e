using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.AssetManagement;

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
        Result ProcessNextState();
        BuildingApplication Application { get; }
    }

    /// <summary>A building permit application; its reviews hang off it.</summary>
    [Table("BLDGAPP", "APBLDGKEY", IdColumn = "APNO")]
    public class BuildingApplication : BusinessComponent, IBuildingApplication
    {
        public BuildingApplication() { ApplicationNumber = " "; }

        [Column("APBLDGKEY")] public int BuildingApplicationKey { get; set; }
        [Column("APNO")] public string ApplicationNumber { get; set; }
        [Column("APNAME")] public string ApplicationName { get; set; }
        [Column("PRIORITY")] public string Priority { get; set; }
        [Reference("APTYPEKEY")] public BuildingApplicationType ApplicationType { get; set; }
        [Reference("STATUS")] public BuildingApplicationStatus BuildingApplicationStatus { get; set; }
        [Column("EXPDTTM")] public DateTime? ExpireDateTime { get; set; }
        [Reference("ADDRKEY")] public Welririx.Property.Address Address { get; set; }
        [Reference("APPGROUPKEY")] public ApplicationGroup ApplicationGroup { get; set; }
        [Children("APBLDGKEY")] public ReviewCollection Reviews { get; set; }
        [Children("APBLDGKEY")] public ApplicationDetailCollection ApplicationDetails { get; set; }
        [Reference("PROCESSSTATEKEY")] public ProcessState ProcessState { get; set; }
        [Reference("WORKTYPE")] public BuildingCode WorkType { get; set; }
        [Reference("OCCUPANCYTYPE")] public BuildingCode OccupancyType { get; set; }
        [Reference("PRIORITY")] public BuildingCode PriorityCode { get; set; }
        [Column("BLDGAREA")] public decimal BuildingArea { get; set; }
        [Column("NOPLANS")] public int NumberOfPlans { get; set; }
        [Column("NOPAGES")] public int NumberOfPages { get; set; }
        [Column("DECLVALUATION")] public decimal DeclaredValuation { get; set; }
        [Column("CALCVALUATION")] public decimal CalculatedValuation { get; set; }
        [Column("COMMENTS")] public string Comments { get; set; }
        [Column("LOCATION")] public string Location { get; set; }
        [Reference("PARCELKEY")] public Parcel Parcel { get; set; }
        [Reference("PROPERTYKEY")] public PropertyRecord Property { get; set; }
        [Reference("ASSETKEY")] public Asset Asset { get; set; }
        [Column("LINEARFROMFEET")] public decimal LinearFromFeet { get; set; }
        [Column("LINEARTOFEET")] public decimal LinearToFeet { get; set; }

        /// <summary>The generic application this one is (they share the key).</summary>
        public BuildingApplication Application { get { return this; } }
        public int ApplicationKey { get { return BuildingApplicationKey; } }

        /// <summary>The application's plan copies as stored now.</summary>
        public PlanCopyCollection PlanCopies { get { PlanCopyCollection c = new PlanCopyCollection { BuildingApplication = BuildingApplicationKey }; c.Load(); return c; } }

        /// <summary>The code AddReview fails with when the review type is not one of this application's type.</summary>
        public const long InvalidReviewType = 2943004L;

        /// <summary>Adds the review to this application (found by its number when not loaded, or by the number
        /// the review's application holds when that is another): its type,
        /// found by its code when it has no key, must belong to the application's type; its department
        /// is found by its code; it is numbered within its type and issued now unless an issue date is set.</summary>
        public Result AddReview(IReview review)
        {
            string number = review.BuildingApplication.ApplicationNumber;
            if (!string.IsNullOrWhiteSpace(number) && number != ApplicationNumber) { ApplicationNumber = number; IsLoaded = false; }
            if (!IsLoaded) LoadByID();
            if (!IsLoaded) return new Result(-1, ResultSeverity.Error, "There is no application " + ApplicationNumber + ".");
            ReviewType type = review.ReviewType;
            if (type.ReviewTypeKey <= 1 && !string.IsNullOrWhiteSpace(type.Code))
            {
                type.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
                type.Load();
            }
            if (review.Department.DepartmentKey <= 1 && !string.IsNullOrWhiteSpace(review.Department.Code)) review.Department.LoadByID();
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

        /// <summary>Deletes a review of this application, with its problems, details and log.</summary>
        public Result DeleteReview(IReview review)
        {
            if (review == null || review.ReviewKey <= 1) return new Result(-1, ResultSeverity.Error, "No review to delete.");
            if (review.BuildingApplication.BuildingApplicationKey != BuildingApplicationKey)
                return new Result(-1, ResultSeverity.Error, "Review # " + review.ReviewKey + " does not belong to application " + ApplicationNumber + ".");
            review.ProcessCollectionsRecursively = true;
            return ((Review)review).Delete();
        }

        /// <summary>Moves the application on to its status's next status once every review of it has a result.</summary>
        public Result ProcessNextState()
        {
            Result r = Reviews.Load();
            if (r.HasFailed || Reviews.Cast<Review>().Any(x => string.IsNullOrWhiteSpace(x.ReviewResult.Code))) return r;
            BuildingApplicationStatus.LoadByKey();
            if (string.IsNullOrWhiteSpace(BuildingApplicationStatus.NextStatus)) return Result.Success;
            BuildingApplicationStatus.Code = BuildingApplicationStatus.NextStatus;
            return Update();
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

    /// <summary>A code of an application's work type, occupancy type or priority, with its description.</summary>
    [Table("BLDGCODE", "CODE")]
    public class BuildingCode : BusinessComponent
    {
        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    /// <summary>The workflow status of an application.</summary>
    [Table("BLDGAPPSTATUS", "CODE")]
    public class BuildingApplicationStatus : BusinessComponent
    {
        public BuildingApplicationStatus() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
        [Column("NEXTSTATUS")] public string NextStatus { get; set; }
    }
}
