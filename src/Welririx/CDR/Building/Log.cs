using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    /// <summary>An entry of a review's time and event log.</summary>
    [Table("BLDGREVLOG", "LOGKEY")]
    public class Log : BusinessComponent
    {
        [Column("LOGKEY")] public int LogKey { get; set; }
    }

    public class LogCollection : BusinessCollection<Log>
    {
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
    }

    /// <summary>A file attached to a review.</summary>
    [Table("BLDGREVATTACH", "ATTACHMENTKEY")]
    public class ReviewAttachment : BusinessComponent
    {
        [Column("ATTACHMENTKEY")] public int AttachmentKey { get; set; }
    }

    public class ReviewAttachmentCollection : BusinessCollection<ReviewAttachment>
    {
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
    }
}
