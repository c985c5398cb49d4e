// Stand-in for the Welririx application framework (not part of this module): the applet bases and
// their lifecycle. An applet instance lives in the ASP.NET session under its instance id, which
// the page URL carries as "aid".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
    public class Context
    {
        public Context(string instanceId) { InstanceId = instanceId; }
        public string InstanceId { get; private set; }
        public Welririx.Core.AccessControl.IAccessUser CurrentUser { get { return Welririx.Core.AccessControl.AccessUser.Current; } }
    }

    public class VisualContext : Context
    {
        public VisualContext(string instanceId, Controls.Page page, IDictionary controlValues, string appletId, string moniker, string sourceId, object data)
            : base(instanceId)
        {
            Page = page;
            ControlValues = controlValues ?? new Hashtable();
            AppletID = appletId;
            Moniker = moniker;
            SourceID = sourceId ?? "";
            Data = data;
        }

        public Controls.Page Page { get; internal set; }
        public IDictionary ControlValues { get; private set; }
        public string SourceID { get; internal set; }
        public object Data { get; internal set; }
        public string AppletID { get; private set; }
        public string Moniker { get; private set; }

        public HttpSessionState Session { get { return HttpContext.Current == null ? null : HttpContext.Current.Session; } }
    }

    public class VisualDelegate
    {
        internal VisualDelegate(VisualApplet applet) { Applet = applet; }
        internal VisualApplet Applet { get; private set; }
        public string AppletID { get { return Applet.AppletID; } }
        public string Moniker { get { return Applet.Moniker; } }
    }

    /// <summary>Keeps the open applets of a session and decides which page a request goes to next.</summary>
    public static class AppletManager
    {
        const string Key = "Welririx.Applets", TargetKey = "Welririx.Target";

        static Dictionary<string, VisualApplet> Open_ { get {
            HttpSessionState s = HttpContext.Current.Session;
            Dictionary<string, VisualApplet> d = s[Key] as Dictionary<string, VisualApplet>;
            if (d == null) s[Key] = d = new Dictionary<string, VisualApplet>();
            return d;
        } }

        public static VisualApplet Get(string instanceId)
        {
            VisualApplet a;
            return Open_.TryGetValue(instanceId, out a) ? a : null;
        }

        /// <summary>The applet whose page the request shows when it ends; null means the start page.</summary>
        internal static VisualApplet Target
        {
            get { return HttpContext.Current.Items[TargetKey] as VisualApplet; }
            set { HttpContext.Current.Items[TargetKey] = value; HttpContext.Current.Items[TargetKey + ".set"] = true; }
        }

        internal static bool TargetSet { get { return HttpContext.Current.Items[TargetKey + ".set"] != null; } }

        /// <summary>Creates an applet by class name, runs SetDefaultValues and the InitView that fits args.</summary>
        public static Result Create(string moniker, VisualApplet parent, EventDelegate callback, object[] args, out VisualApplet applet)
        {
            applet = null;
            Type t = ServerApplication.FindType(moniker);
            if (t == null || !typeof(VisualApplet).IsAssignableFrom(t))
                return new Result(-1, ResultSeverity.Error, "The applet " + moniker + " is not available.");
            applet = (VisualApplet)Activator.CreateInstance(t);
            applet.Setup(Guid.NewGuid().ToString("N").Substring(0, 12), parent, callback);
            Open_[applet.InstanceId] = applet;
            if (parent != null) parent.Children.Add(applet);
            applet.BeginRequest(parent == null ? null : parent.VContext.Page, null);
            Target = applet;
            Result r = applet.RunSetDefaultValues();
            if (r.IsSuccess) r += applet.DispatchInitView(args ?? new object[0]);
            if (r.HasFailed) applet.Ui.AddMessage(r.Description);
            applet.RunSaveStateSettings();
            if (parent != null && !applet.Closed && applet.TopUrl == null)
            {
                // A child that opened no page is done: its parent's page shows its messages.
                foreach (string m in applet.Ui.TakeMessages()) parent.Ui.AddMessage(m);
                parent.Children.Remove(applet);
                Remove(applet);
                Target = parent;
            }
            return r;
        }

        internal static void Add(VisualApplet applet) { Open_[applet.InstanceId] = applet; }

        internal static void Remove(VisualApplet applet)
        {
            Open_.Remove(applet.InstanceId);
            foreach (VisualApplet child in applet.Children.ToArray()) Remove(child);
        }

        /// <summary>Opens an entry applet from the start page and goes to its page; an applet that asks
        /// for none is shown on its main business-object page.</summary>
        public static void Open(string moniker, params object[] args)
        {
            VisualApplet applet;
            Result r = Create(moniker, null, null, args, out applet);
            BusObjPageCollection pages;
            if (r.IsSuccess && Target != null && Target.TopUrl == null && Target.GetMainBusObjPageCollection(out pages).IsSuccess && pages.Count > 0)
                Target.SetViewPage(pages[0].PageFile);
            HttpContext ctx = HttpContext.Current;
            if (Target == null || Target.TopUrl == null)
                ctx.Response.Redirect("~/Default.aspx?error=" + HttpUtility.UrlEncode(r.HasFailed ? r.Description : "The applet opened no page."), true);
            else
                ctx.Response.Redirect(Target.ViewUrl(), true);
        }
    }

    /// <summary>The start-page entry: Open.axd?applet=ClassName opens that applet.</summary>
    public class AppletOpener : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return true; } }
        public void ProcessRequest(HttpContext context) { AppletManager.Open(context.Request.QueryString["applet"]); }
    }

    /// <summary>Serves an applet whose page is a user control (.ascx) inside a plain host page.</summary>
    public class AppletHostFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated) { return new AppletHostPage(); }
        public void ReleaseHandler(IHttpHandler handler) { }
    }

    public class AppletHostPage : Controls.Page, IRequiresSessionState
    {
        string url;

        protected override string AppletUrl { get { return url; } }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            AppRelativeVirtualPath = "~/AppletHost.axd";
            VisualApplet applet = AppletManager.Get(Request.QueryString["aid"] ?? "");
            url = applet == null ? null : applet.TopUrl;
            System.Web.UI.HtmlControls.HtmlForm form = new System.Web.UI.HtmlControls.HtmlForm();
            form.ID = "form1";
            Controls.Add(form);
            if (url != null) form.Controls.Add(LoadControl("~" + url));
            if (applet != null) HeaderTitle = applet.Moniker.Substring(applet.Moniker.LastIndexOf('.') + 1);
        }
    }

    public class BusObjPageItem
    {
        public BusObjPageItem(string pageFile, string businessObjectMoniker, string compListId)
        {
            PageFile = pageFile; BusinessObjectMoniker = businessObjectMoniker; CompListId = compListId;
        }
        public string PageFile { get; private set; }
        public string BusinessObjectMoniker { get; private set; }
        public string CompListId { get; private set; }
    }

    public class BusObjPageCollection : List<BusObjPageItem>
    {
        public new Result Add(BusObjPageItem item) { base.Add(item); return Result.Success; }
    }

    public enum PageValidationMode { Visible, Invalidate }
}
