// Stand-in for the Welririx application framework (not part of this module): what the calendar asks
// of a populator, and the items it gets back for a range of whole days [BeginRange, EndRange], where
// EndRange is the last moment of the last day.
using System;
using System.Collections.Generic;

namespace Welririx.Core.Calendar
{
    public interface ICalendarPopulator
    {
        Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned);
        Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned);
        Result OnZoom(string sKey);
        Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items);
    }

    public interface ISummaryCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(SummaryCalendarItem item);
    }

    public interface IDetailCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(DetailCalendarItem item);
        void SetCanReschedule(bool canReschedule, string itemType);
    }

    /// <summary>The text shown on one day of a month.</summary>
    public class SummaryCalendarItem
    {
        public SummaryCalendarItem(DateTime day, string text) { Day = day; Text = text; }
        public DateTime Day { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>One appointment of an employee.</summary>
    public class DetailCalendarItem
    {
        public DetailCalendarItem(string key, DateTime start, DateTime end, string itemType, string employeeId, string description, object tag)
        {
            Key = key; Start = start; End = end; ItemType = itemType; EmployeeId = employeeId; Description = description;
        }
        public string Key { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public string ItemType { get; private set; }
        public string EmployeeId { get; private set; }
        public string Description { get; private set; }
        public bool CanReschedule { get; set; }
    }

    public class CalendarItemCollection<T> : List<T>
    {
        public CalendarItemCollection(DateTime begin, DateTime end) { BeginRange = begin; EndRange = end; }
        public DateTime BeginRange { get; private set; }
        public DateTime EndRange { get; private set; }
    }

    public class SummaryCalendarItemCollection : CalendarItemCollection<SummaryCalendarItem>, ISummaryCalendarItemCollection
    {
        public SummaryCalendarItemCollection(DateTime begin, DateTime end) : base(begin, end) { }
    }

    public class DetailCalendarItemCollection : CalendarItemCollection<DetailCalendarItem>, IDetailCalendarItemCollection
    {
        readonly HashSet<string> movable = new HashSet<string>();

        public DetailCalendarItemCollection(DateTime begin, DateTime end) : base(begin, end) { }

        public void SetCanReschedule(bool canReschedule, string itemType)
        {
            if (canReschedule) movable.Add(itemType); else movable.Remove(itemType);
        }

        public bool CanReschedule(DetailCalendarItem item) { return item.CanReschedule || movable.Contains(item.ItemType); }
    }
}
