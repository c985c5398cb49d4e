/*
 * Gathers string constants in one place: the full class names of the review viewer's components
 * and applets, access-path node names, and the grid IDs of the application and review detail tabs.
 */
namespace Welririx
{
    /// <summary>Class names (monikers) of the components and applets that the review viewer opens.</summary>
    public static class COM
    {
        /// <summary>
        /// Each value is a full namespace-qualified class name, and some differ from their constant
        /// names; for example, the record-result applet class is BldgReviewRecordResultApplet.
        /// </summary>
        public const string WELRIRIX_CDR_BUILDING_REVIEW = "Welririx.CDR.Building.Review";
        public const string WELRIRIX_CDR_ASSIGNEDPLANCOPYAPPLET = "Welririx.CDR.AssignedPlanCopyApplet";
        public const string WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTAPPLET = "Welririx.CDR.Building.BldgReviewRecordResultApplet";
        public const string WELRIRIX_CDR_BUILDING_REVIEWRECORDRESULTGROUPAPPLET = "Welririx.CDR.Building.BldgReviewRecordResultGroupApplet";
        public const string WELRIRIX_CDR_BUILDING_APPLICATIONVIEWERAPPLET = "Welririx.CDR.Building.BldgApplicationViewerApplet";
        public const string WELRIRIX_CDR_BUILDING_BLDGAPPLICATIONDETAILSPOPUPAPPLET = "Welririx.CDR.Building.BldgApplicationDetailsPopupApplet";
        public const string WELRIRIX_CDR_BUILDING_BLDGREVIEWDETAILSPOPUPAPPLET = "Welririx.CDR.Building.BldgReviewDetailsPopupApplet";
        public const string WELRIRIX_CDR_BUILDING_BLDGAPPLICATIONDETAILAPPLET = "Welririx.CDR.Building.BldgApplicationDetailApplet";
        /// <summary>
        /// ParcelViewer, PropertyViewer and AddressViewerApplet name the RecordViewer subclasses in
        /// the Property namespace.
        /// </summary>
        public const string WELRIRIX_PROPERTY_PARCELVIEWER = "Welririx.Property.ParcelViewer";
        public const string WELRIRIX_PROPERTY_PROPERTYVIEWER = "Welririx.Property.PropertyViewer";
        public const string WELRIRIX_PROPERTY_ADDRESSVIEWERAPPLET = "Welririx.Property.AddressViewerApplet";
    }

    /// <summary>Node names of the access paths.</summary>
    public static class Registry
    {
        public static class Names
        {
            /// <summary>
            /// The m_ prefix belongs only to the constant names; the values are the plain node
            /// names.
            /// </summary>
            public const string m_Update = "Update";
            public const string m_Status = "Status";
        }
    }
}

namespace Welririx.CDR.Building
{
    /// <summary>The grid of the application details tab.</summary>
    public static class GridApplicationDetails { public const string GridID = "gridApplicationDetails"; }

    /// <summary>The grid of the review details tab.</summary>
    public static class GridReviewDetails { public const string GridID = "gridReviewDetails"; }
}
