// Stand-in for the Welririx application framework (not part of this module): the calendar.
// Calendar.axd?applet=X opens it with the ICalendarPopulator applet X as its child; Calendar.axd?aid=..
// is its plain page: a month of summary items, or a week or a day of detail items, for the employees
// typed in (unassigned and completed as options). A selected detail item can be opened (OnZoom) or
// moved to another employee and day (OnRescheduleItem).
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Calendar;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public class CalendarApplet : VisualApplet
    {
        static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");
        VisualApplet populator;
        internal SummaryCalendarItemCollection Month;
        internal DetailCalendarItemCollection Details;

        public Result InitView(string populatorMoniker)
        {
            Result r = AppletManager.Create(populatorMoniker, this, null, null, out populator);
            if (!(populator is ICalendarPopulator)) return r.HasFailed ? r : Result.Fail(populatorMoniker + " does not populate a calendar.");
            SetControlValue("ebEmployees", CurrentUser.Employee.EmployeeID);
            SetControlValue("ebDate", ServerApplication.GetDateToday().ToString("MM/dd/yyyy", Us));
            return SetViewPage("/Calendar.axd");
        }

        public Result ShowMonth() { ClearStateValue("View"); return Result.Success; }
        public Result ShowWeek() { SaveStateValue("View", 7); return Result.Success; }
        public Result ShowDay() { SaveStateValue("View", 1); return Result.Success; }

        /// <summary>A child of the populator closed: the calendar shows again, read anew.</summary>
        public Result RefreshForChild() { AppletManager.Target = this; return Result.Success; }

        public Result ZoomItem()
        {
            object key = SelectedKey();
            return key == null ? Result.Success : CallChildApplet(new VisualDelegate(populator), "OnZoom", key.ToString());
        }

        public Result RescheduleItem()
        {
            object key = SelectedKey();
            DateTime day;
            if (key == null) return Result.Success;
            if (!DateTime.TryParse(Text("ebNewDate"), Us, DateTimeStyles.None, out day)) return SetValidationMessage("ebNewDate", "Invalid date");
            return CallChildApplet(new VisualDelegate(populator), "OnRescheduleItem", key.ToString(), Text("ebNewEmployee").Trim(), day,
                new DetailCalendarItemCollection(day.Date, day.Date.AddDays(1).AddSeconds(-1)));
        }

        object SelectedKey()
        {
            GridState gs = GetControlValue("gItems") as GridState;
            return gs == null ? null : gs.SelectedKey;
        }

        string Text(string id) { return Converter.CastToString(GetControlValue(id)); }

        /// <summary>Asks the populator for the month's summary items, or the week's or day's detail items.</summary>
        Result Populate()
        {
            Month = null;
            Details = null;
            DateTime day;
            if (!DateTime.TryParse(Text("ebDate"), Us, DateTimeStyles.None, out day)) return SetValidationMessage("ebDate", "Invalid date");
            string[] ids = Text("ebEmployees").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool completed = GetControlValue("cbShowCompleted") as bool? ?? false, unassigned = GetControlValue("cbShowUnassigned") as bool? ?? false;
            ICalendarPopulator p = (ICalendarPopulator)populator;
            int? days = GetStateValue("View") as int?;
            if (days == null)
            {
                DateTime first = new DateTime(day.Year, day.Month, 1);
                Month = new SummaryCalendarItemCollection(first, first.AddMonths(1).AddSeconds(-1));
                return p.GetSummaryCalendarItems(Month, ids, completed, unassigned);
            }
            DateTime begin = days == 7 ? day.Date.AddDays(-(int)day.DayOfWeek) : day.Date;
            Details = new DetailCalendarItemCollection(begin, begin.AddDays(days.Value).AddSeconds(-1));
            return p.GetDetailCalendarItems(Details, ids, completed, unassigned);
        }

        internal static string MonthHtml(SummaryCalendarItemCollection m)
        {
            DateTime first = m.BeginRange.Date;
            StringBuilder sb = new StringBuilder("<h2>" + first.ToString("MMMM yyyy", Us) + "</h2><table id=\"month\" border=\"1\"><tr>");
            for (int d = 0; d < 7; d++) sb.Append("<th>").Append(Us.DateTimeFormat.AbbreviatedDayNames[d]).Append("</th>");
            sb.Append("</tr><tr>");
            for (int d = 0; d < (int)first.DayOfWeek; d++) sb.Append("<td></td>");
            for (DateTime day = first; day <= m.EndRange; day = day.AddDays(1))
            {
                if (day.DayOfWeek == DayOfWeek.Sunday && day != first) sb.Append("</tr><tr>");
                sb.Append("<td id=\"d").Append(day.Day).Append("\">").Append(day.Day);
                foreach (SummaryCalendarItem i in m)
                    if (i.Day.Date == day) sb.Append("<br />").Append(HttpUtility.HtmlEncode(i.Text));
                sb.Append("</td>");
            }
            return sb.Append("</tr></table>").ToString();
        }
    }

    public class CalendarHostFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return context.Request.QueryString["applet"] == null ? (IHttpHandler)new CalendarPage() : new CalendarOpener();
        }

        public void ReleaseHandler(IHttpHandler handler) { }
    }

    class CalendarOpener : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }
        public void ProcessRequest(HttpContext context) { AppletManager.Open(typeof(CalendarApplet).FullName, context.Request.QueryString["applet"]); }
    }

    public class CalendarPage : Controls.Page, IRequiresSessionState
    {
        readonly LiteralControl month = new LiteralControl();
        readonly Grid items = new Grid { ID = "gItems", KeyColumn = "KEY", SortColumn = "START" };
        readonly GroupBox move = new GroupBox { ID = "gbMove", HeaderText = "Move the selected item" };
        readonly Button open = new Button { ID = "btOpen", Text = "Open", EventName = "ZoomItem" };

        protected override string AppletUrl { get { return "/Calendar.axd"; } }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            AppRelativeVirtualPath = "~/Calendar.axd";
            HeaderTitle = "Calendar";
            HtmlForm form = new HtmlForm { ID = "form1" };
            Controls.Add(form);
            form.Controls.Add(new EditBox { ID = "ebEmployees", LabelText = "Employees:" });
            form.Controls.Add(new Controls.CheckBox { ID = "cbShowUnassigned", Text = "Unassigned" });
            form.Controls.Add(new Controls.CheckBox { ID = "cbShowCompleted", Text = "Completed" });
            form.Controls.Add(new EditBox { ID = "ebDate", LabelText = "Date:" });
            foreach (string v in new[] { "Month", "Week", "Day" }) form.Controls.Add(new Button { ID = "bt" + v, Text = v, EventName = "Show" + v });
            form.Controls.Add(month);
            foreach (string c in new[] { "KEY:#", "START:Date", "EMPLOYEE:Employee", "TYPE:Type", "DESCRIPTION:Description" })
                items.Columns.Add(new GridColumn(c.Split(':')[0], c.Split(':')[1], null));
            form.Controls.Add(items);
            form.Controls.Add(open);
            move.Controls.Add(new EditBox { ID = "ebNewEmployee", LabelText = "Employee:" });
            move.Controls.Add(new EditBox { ID = "ebNewDate", LabelText = "Date:" });
            move.Controls.Add(new Button { ID = "btReschedule", Text = "Reschedule", EventName = "RescheduleItem" });
            form.Controls.Add(move);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            CalendarApplet host = AppletObject as CalendarApplet;
            if (host == null || !Visible) return;
            host.Invoke("Populate", null);
            DetailCalendarItemCollection d = host.Details;
            month.Text = host.Month == null ? "" : CalendarApplet.MonthHtml(host.Month);
            items.Visible = open.Visible = d != null;
            move.Visible = d != null && d.Exists(d.CanReschedule);
            if (d == null) return;
            DataTable t = new DataTable();
            foreach (string c in new[] { "KEY", "START", "EMPLOYEE", "TYPE", "DESCRIPTION" }) t.Columns.Add(c, c == "START" ? typeof(DateTime) : typeof(string));
            foreach (DetailCalendarItem i in d) t.Rows.Add(i.Key, i.Start, i.EmployeeId, i.ItemType, i.Description);
            items.AddData(t);
        }
    }
}
