/*
 * Maps a review's log entries, their types and a review's attachments to their tables, with a
 * collection for each that is narrowed by a review key. A Log records who started and stopped a
 * piece of work and when; TotalTime turns the two times into hours rounded to two places, so 09:00
 * to 10:20 gives 1.33, and gives 0 while either time is still DateTime.MinValue. AddLog and
 * UpdateLog only forward to the base Add and Update.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    public interface ILog : IComponent
    {
        int LogKey { get; set; }
        IReview Review { get; set; }
        BuildingApplication BuildingApplication { get; set; }
        LogType LogType { get; }
        DateTime StartDateTime { get; set; }
        DateTime StopDateTime { get; set; }
        Employee StartedBy { get; }
        Employee StoppedBy { get; }
        string Comments { get; set; }
        Result Clear();
        Result Delete();
        Result AddLog();
        Result UpdateLog();
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
    }

    /// <summary>An entry of a review's time and event log.</summary>
    [Table("BLDGREVLOG", "LOGKEY")]
    public class Log : BusinessComponent, ILog
    {
        [Column("LOGKEY")] public int LogKey { get; set; }
        [Reference("APBLDGREVIEWKEY")] public IReview Review { get; set; }
        [Reference("APBLDGKEY")] public BuildingApplication BuildingApplication { get; set; }
        [Reference("LOGTYPE")] public LogType LogType { get; set; }
        [Column("STARTDTTM")] public DateTime StartDateTime { get; set; }
        [Column("STOPDTTM")] public DateTime StopDateTime { get; set; }
        [Reference("STARTEDBY")] public Employee StartedBy { get; set; }
        [Reference("STOPPEDBY")] public Employee StoppedBy { get; set; }
        [Column("COMMENTS")] public string Comments { get; set; }

        /// <summary>Hours from start to stop (0 until both are set).</summary>
        public decimal TotalTime { get { return StartDateTime == DateTime.MinValue || StopDateTime == DateTime.MinValue ? 0 : Math.Round((decimal)(StopDateTime - StartDateTime).TotalHours, 2); } }

        /// <summary>
        /// These wrappers give callers of ILog the base insert and save unchanged.
        /// </summary>
        public Result AddLog() { return Add(); }
        public Result UpdateLog() { return Update(); }
    }

    /// <summary>A kind of log entry.</summary>
    [Table("LOGTYPE", "CODE")]
    public class LogType : BusinessComponent
    {
        /// <summary>
        /// Code starts as a single space, not null, so an unloaded LogType already carries a
        /// non-null key.
        /// </summary>
        public LogType() { Code = " "; }

        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    public class LogCollection : BusinessCollection<Log>
    {
        /// <summary>
        /// Set this to a review's key before Load to fetch that review's entries.
        /// </summary>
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
        /// <summary>
        /// Likewise narrows the attachments to one review.
        /// </summary>
        [Column("APBLDGREVIEWKEY")] public int Review { get; set; }
    }
}
