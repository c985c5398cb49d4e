// Stand-in for the Welririx application framework (not part of this module): the page base. It
// renders the header and messages, reads back every posted value, writes bound values to the
// applet's components, calls the pressed control's EventName on the applet, and then shows the
// page that the applet asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        VisualApplet applet;

        public string HeaderTitle { get; set; }

        /// <summary>Class name of the applet that serves this page when it is opened directly.</summary>
        public string Applet { get; set; }

        internal VisualApplet AppletObject { get { return applet; } }

        internal void Attach(VisualApplet owner) { applet = owner; }

        /// <summary>The applet a control belongs to: the one its container hosts, else the page's.</summary>
        internal VisualApplet AppletFor(Control c)
        {
            for (; c != null; c = c.Parent)
                if (c is UserControlContainer && ((UserControlContainer)c).Hosted != null) return ((UserControlContainer)c).Hosted;
            return applet;
        }

        /// <summary>The commands queued by the applet; they stay in force until changed.</summary>
        public Result AddCommand(ClientCommand command)
        {
            if (applet != null) command.Apply(applet.Ui);
            return Result.Success;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            string aid = Request.QueryString["aid"];
            applet = aid == null ? null : AppletManager.Get(aid);
            if (applet == null && !string.IsNullOrEmpty(Applet))
            {
                AppletManager.Open(Applet);
                return;
            }
            if (applet == null) return;
            applet.BeginRequest(this, AppletUrl);
            UserControlContainer.Restore(this, applet.Ui);
        }

        /// <summary>The page url of the applet that this request shows.</summary>
        protected virtual string AppletUrl
        {
            get { return Request.AppRelativeCurrentExecutionFilePath.TrimStart('~'); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<IValueControl> values = new List<IValueControl>();
            List<IEventControl> events = new List<IEventControl>();
            Collect(this, values, events);
            if (!IsPostBack)
            {
                if (applet != null) applet.PageLoaded(this, AppletUrl);
                return;
            }
            foreach (IValueControl c in values)
            {
                if (!c.LoadPosted(Request.Form)) continue;
                if (applet != null) AppletFor((Control)c).ValuePosted(((Control)c).UniqueID, c);
            }
            if (applet == null) return;
            foreach (IEventControl c in events)
            {
                object argument;
                string name = c.PostedEvent(Request.Form, out argument);
                if (name == null) continue;
                AppletFor((Control)c).RaiseEvent((Control)c, name, argument);
                break;
            }
            applet.Navigate(this, AppletUrl);
        }

        internal static void Collect(Control root, List<IValueControl> values, List<IEventControl> events)
        {
            foreach (Control c in root.Controls)
            {
                if (c is IValueControl) values.Add((IValueControl)c);
                if (c is IEventControl) events.Add((IEventControl)c);
                Collect(c, values, events);
            }
        }

        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            if (applet == null) return;
            foreach (ContainedVisualApplet c in applet.Children.OfType<ContainedVisualApplet>().ToArray())
                if (c.Host != null && c.Host.Page == this) c.Render(this);
            applet.ToWindow(this);
        }

        internal bool IsShown(Control c)
        {
            return applet == null || applet.Ui.IsShown(c);
        }

        internal bool IsButtonDisabled(Control c)
        {
            return applet != null && applet.Ui.IsDisabled(c);
        }

        internal string ValidationMessageFor(Control c)
        {
            return applet == null ? null : applet.Ui.ValidationFor(c);
        }

        protected override void Render(HtmlTextWriter w)
        {
            string title = HttpUtility.HtmlEncode(HeaderTitle ?? "");
            w.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\" /><title>" + title + "</title></head>\n<body>\n");
            w.Write("<p><a href=\"" + ResolveUrl("~/Default.aspx") + "\">Home</a></p>\n");
            if (title.Length > 0) w.Write("<h1>" + title + "</h1>\n");
            if (applet != null)
                foreach (string m in applet.Ui.TakeMessages())
                    w.Write("<div class=\"message\">" + HttpUtility.HtmlEncode(m) + "</div>\n");
            base.Render(w);
            w.Write("\n</body></html>");
            if (applet != null) applet.Ui.EndRender();
        }
    }

    public class InfoViewerPage : Page { }
}
