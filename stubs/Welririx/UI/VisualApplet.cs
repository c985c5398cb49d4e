// Stand-in for the Welririx application framework (not part of this module): the applet base with
// its lifecycle (SetDefaultValues, InitView, InitialLoad, Retrieve/Save/CleanUpStateSettings), its
// state and control values, its windows and the calls between applets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public class VisualApplet
    {
        readonly Hashtable state = new Hashtable();
        readonly Hashtable controlValues = new Hashtable();
        readonly HashSet<string> forced = new HashSet<string>();
        internal readonly List<string> views = new List<string>();
        readonly HashSet<string> loaded = new HashSet<string>();
        VisualApplet parent;
        EventDelegate callback;
        Controls.Page detachedPage;

        public VisualApplet()
        {
            CompList = new ComponentList();
            Ui = new UiState();
            Children = new List<VisualApplet>();
            PerformToWindow = true;
        }

        internal void Setup(string instanceId, VisualApplet parent, EventDelegate callback)
        {
            InstanceId = instanceId;
            this.parent = parent;
            this.callback = callback;
            openerSource = parent == null || parent.VContext == null ? null : parent.VContext.SourceID;
        }

        /// <summary>The control whose event opened this applet; the parent's callback runs with it as its source.</summary>
        string openerSource;

        internal string InstanceId { get; private set; }
        internal List<VisualApplet> Children { get; private set; }
        internal UiState Ui { get; set; }
        /// <summary>The container that shows this (contained) applet's user control on its parent's page.</summary>
        internal UserControlContainer Host { get; set; }
        internal bool Closed { get; private set; }

        public string Moniker { get { return GetType().FullName; } }
        public string AppletID { get { return Moniker + "_" + InstanceId; } }
        public ComponentList CompList { get; private set; }
        public VisualContext VContext { get; private set; }
        public Context Context { get { return VContext; } }
        public bool IsClean { get; set; }
        public bool PerformToWindow { get; set; }
        public PageValidationMode PageValidationMode { get; set; }
        public string CommonID { get { return "CDR.Building"; } }
        protected string PagePath { get { return ""; } }
        protected virtual string PageUrl { get { return null; } }

        /// <summary>The page of this applet that this request renders, or a command sink when there is none.</summary>
        public Controls.Page Page
        {
            get
            {
                if (InViewPage) return VContext.Page;
                if (detachedPage == null) detachedPage = new Controls.Page();
                detachedPage.Attach(this);
                return detachedPage;
            }
        }

        public bool InViewPage { get { return VContext != null && VContext.Page != null && (VContext.Page.AppletObject == this || Host != null && Host.Page == VContext.Page); } }

        public VisualDelegate ParentDelegate { get { return parent == null ? null : new VisualDelegate(parent); } }

        public IEnumerable<VisualDelegate> ChildDelegates { get { return Children.Select(c => new VisualDelegate(c)).ToList(); } }

        // ---- lifecycle, overridden by the applets ----
        protected virtual Result SetDefaultValues() { return Result.Success; }
        protected virtual Result InitialLoad() { return Result.Success; }
        /// <summary>Runs when the user control of a tab (or container) with that id is loaded.</summary>
        protected virtual Result InitialLoad(string id) { return Result.Success; }
        protected virtual void CleanUpStateSettings() { }
        protected virtual Result RetrieveStateSettings() { return Result.Success; }
        protected virtual void SaveStateSettings(bool final) { }
        protected virtual void SaveStateSettings() { }
        public virtual Result InitView() { return PageUrl == null ? Result.Success : SetViewPage(PageUrl); }
        public virtual Result InitView(object key) { return InitView(); }
        public virtual Result OnValidate() { return Result.Success; }
        public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) { BusObjColl = new BusObjPageCollection(); return Result.Success; }

        // ---- state values ----
        public object GetStateValue(string key) { return state[key]; }
        public void SaveStateValue(string key, object value) { state[key] = value; }
        public void ClearStateValue(string key) { state.Remove(key); }

        // ---- control values: posted values keyed by decorated id ----
        public object GetControlValue(string id)
        {
            if (id == null) return null;
            if (controlValues.ContainsKey(id)) return controlValues[id];
            string d = GetDecoratedName(id);
            if (d != null && controlValues.ContainsKey(d)) return controlValues[d];
            IValueControl c = FindControl(id) as IValueControl;
            return c == null ? null : c.Value;
        }

        public object GetControlValueContaining(string part)
        {
            if (part == null) return null;
            foreach (DictionaryEntry de in controlValues)
                if (((string)de.Key).Contains(part)) return de.Value;
            return null;
        }

        public T GetControlValueContaining<T>(string part)
        {
            object v = GetControlValueContaining(part);
            return v is T ? (T)v : default(T);
        }

        public object GetControlValContaining(string part) { return GetControlValueContaining(part); }
        public T GetControlValContaining<T>(string part) { return GetControlValueContaining<T>(part); }

        public Result SetControlValue(string id, string value)
        {
            string key = GetDecoratedName(id) ?? id;
            controlValues[key] = value;
            forced.Add(key);
            return Result.Success;
        }

        public Result SetControlValueContaining(string part, string value)
        {
            foreach (string key in controlValues.Keys.Cast<string>().ToList())
                if (key.Contains(part)) return SetControlValue(key, value);
            return SetControlValue(part, value);
        }

        // ---- controls of the page this request renders ----
        public Control FindControl(string id)
        {
            if (!InViewPage || string.IsNullOrEmpty(id)) return null;
            return Find(VContext.Page.AppletObject == this ? VContext.Page : (Control)Host, id);
        }

        public T FindControl<T>(string id) where T : Control { return FindControl(id) as T; }

        static Control Find(Control root, string id)
        {
            foreach (Control c in root.Controls)
            {
                if (UiState.Names(c, id)) return c;
                Control found = Find(c, id);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The decorated (unique) id of a control of this applet's pages; null when unknown.</summary>
        public string GetDecoratedName(string shortId)
        {
            Control c = FindControl(shortId);
            if (c != null) return c.UniqueID;
            foreach (string key in controlValues.Keys)
                if (key == shortId || key.EndsWith("$" + shortId)) return key;
            return null;
        }

        public Result ShowControl(string id, bool visible) { Ui.SetShown(id, visible); return Result.Success; }

        public Result SetControlAttribute(string id, string attribute, bool value)
        {
            new CmdSetControlAttribute(id, attribute, value).Apply(Ui);
            return Result.Success;
        }

        public Result SetValidationMessage(string controlId, string message) { Ui.SetValidation(controlId, message); return Result.Success; }

        /// <summary>Marks each empty required edit box, and each box bound to a date whose text is no date,
        /// of the shown page; false when there is one.</summary>
        public bool ValidatePageControls()
        {
            List<IValueControl> values = new List<IValueControl>();
            if (InViewPage) Controls.Page.Collect(VContext.Page, values, new List<IEventControl>());
            bool ok = true;
            object date;
            foreach (EditBox e in values.OfType<EditBox>())
                if (string.Equals(e.Read, "required", StringComparison.OrdinalIgnoreCase) && Converter.CastToString(e.Value).Trim().Length == 0)
                { SetValidationMessage(e.UniqueID, "A value is required."); ok = false; }
                else if (CompList.GetPathValue(e.Bind) is DateTime && !PathValue.TryConvert(e.Value, typeof(DateTime), out date))
                { SetValidationMessage(e.UniqueID, "Invalid value"); ok = false; }
            return ok;
        }

        // ---- windows and messages ----
        internal string TopUrl { get { return views.Count == 0 ? null : views[views.Count - 1]; } }

        internal string ViewUrl()
        {
            if (Host != null && views.Count == 1) return parent.ViewUrl();
            if (TopUrl.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase)) return "~/AppletHost.axd?aid=" + InstanceId;
            return "~" + TopUrl + (TopUrl.Contains("?") ? "&" : "?") + "aid=" + InstanceId;
        }

        internal static string Normalize(string url)
        {
            if (url.StartsWith("~")) url = url.Substring(1);
            return url.StartsWith("/") ? url : "/" + url;
        }

        void Show(string url, bool replace)
        {
            if (replace) views.Clear();
            url = Normalize(url);
            views.Add(url);
            loaded.Remove(url);
            AppletManager.Target = this;
        }

        public Result SetViewPage(string url) { Show(url, true); return Result.Success; }
        public Result OpenWindow(string url, int width, int height) { Show(url, false); return Result.Success; }
        public Result OpenModalWindow(string url, int width, int height, string title) { Show(url, false); return Result.Success; }

        /// <summary>Loads the user control at url into the container uccId of the page shown.</summary>
        public Result SwapView(string uccId, string url, out CmdSwapView cmd)
        {
            cmd = new CmdSwapView();
            UserControlContainer u = FindControl(uccId) as UserControlContainer;
            if (u != null) return u.LoadContent(url);
            Ui.SetContent(uccId, url);
            return Result.Success;
        }

        object[] afterClose;

        /// <summary>Closes the top page. On an extra page of this applet a leading method name is run
        /// when the page below shows again; on the applet's own last page the applet closes and its
        /// parent's callback receives args.</summary>
        public Result CloseModalView(params object[] args)
        {
            args = args ?? new object[0];
            if (views.Count > 1)
            {
                views.RemoveAt(views.Count - 1);
                AppletManager.Target = this;
                if (args.Length > 0 && args[0] is string) afterClose = args;
                return Result.Success;
            }
            return Close(args);
        }

        public Result CloseView(params object[] args) { return Close(args ?? new object[0]); }

        Result Close(object[] args)
        {
            Closed = true;
            CleanUpStateSettings();
            AppletManager.Remove(this);
            AppletManager.Target = parent;
            if (parent == null) return Result.Success;
            foreach (string m in Ui.TakeMessages()) parent.Ui.AddMessage(m);
            parent.Children.Remove(this);
            if (callback == null) return Result.Success;
            parent.BeginRequest(null, null);
            parent.VContext.SourceID = openerSource ?? "";
            Result r = parent.Call(() => callback(args));
            parent.SaveStateSettings(false);
            return r;
        }

        public void ReturnToHomePage()
        {
            VisualApplet top = this;
            while (top.parent != null) top = top.parent;
            AppletManager.Remove(top);
            AppletManager.Target = null;
        }

        public Result OpenMessageBox(string message) { Ui.AddMessage(message); return Result.Success; }
        public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type) { return OpenMessageBox(message); }
        public Result OpenErrorBox(Exception e) { Ui.AddMessage(e.Message); return Result.Success; }

        // ---- calls between applets ----
        public Result CallChildApplet(string appletMoniker, EventDelegate callback, params object[] args)
        {
            VisualApplet child;
            return AppletManager.Create(appletMoniker, this, callback, args, out child);
        }

        public Result CallChildApplet(VisualDelegate child, string methodName, params object[] args)
        {
            return child == null ? Result.Fail("No child applet") : child.Applet.Invoke(methodName, args ?? new object[0]);
        }

        public VisualDelegate FindChild(string moniker)
        {
            VisualApplet c = Children.FirstOrDefault(x => x.Moniker == moniker);
            return c == null ? null : new VisualDelegate(c);
        }

        /// <summary>Runs the method of the open applet that the context names by its AppletID.</summary>
        public static Result CallEventProc(VisualContext context, string methodName, object sender, params object[] args)
        {
            VisualApplet a = AppletManager.Get(context.AppletID.Substring(context.AppletID.LastIndexOf('_') + 1));
            return a == null ? Result.Fail("No applet " + context.AppletID) : a.Invoke(methodName, args);
        }

        public Result CallParentDelegate(string methodName, params object[] args)
        {
            return parent == null ? Result.Fail("No parent applet") : parent.Invoke(methodName, args ?? new object[0]);
        }

        public object GetDelegateProperty(VisualDelegate d, string propertyName)
        {
            if (d == null) return null;
            PropertyInfo p = d.Applet.GetType().GetProperty(propertyName);
            return p == null ? null : p.GetValue(d.Applet, null);
        }

        /// <summary>The lookup callback: writes the key picked in the popup into the control that opened it.</summary>
        public Result SystemPopupClosed(params object[] info)
        {
            GridState picked = info != null && info.Length > 0 ? info[0] as GridState : null;
            return picked == null || picked.SelectedKey == null ? Result.Success : SetControlValue(VContext.SourceID, Converter.CastToString(picked.SelectedKey));
        }

        public IAccessUser CurrentUser { get { return AccessUser.Current; } }

        public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
        public object NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker, null, user); }
        public T NewComponent<T>() where T : class { return ServerApplication.NewComponent<T>(CurrentUser); }

        /// <summary>The first element of an array, else the value itself.</summary>
        public object UnwrapArray(object value)
        {
            Array a = value as Array;
            return a != null && a.Length > 0 ? a.GetValue(0) : value;
        }

        // ---- messages by name ----
        public Result LoadLocalString(ref string text, string id) { return ServerApplication.Strings.LoadLocalString(ref text, this, id); }
        public Result LoadLocalString(ref string text, string id, string[] args) { return ServerApplication.Strings.LoadLocalString(ref text, this, id, args); }

        /// <summary>The text of id formatted with args, or id itself when there is none.</summary>
        public string LoadLocalString(string id, params string[] args)
        {
            string text = id;
            ServerApplication.Strings.LoadLocalString(ref text, this, id, args);
            return text;
        }

        // ---- the framework's side of the request ----
        internal void BeginRequest(Controls.Page page, string url)
        {
            VContext = new VisualContext(InstanceId, page, controlValues, AppletID, Moniker, null, null);
        }

        internal void RunSaveStateSettings() { SaveStateSettings(false); }

        internal Result RunSetDefaultValues() { return Call(SetDefaultValues); }

        internal Result DispatchInitView(object[] args) { return Invoke("InitView", args); }

        internal Result ContentLoaded(string id) { return Call(() => InitialLoad(id)); }

        /// <summary>First display of one of this applet's pages runs InitialLoad.</summary>
        internal void PageLoaded(Controls.Page page, string url)
        {
            if (url != null && loaded.Add(url))
            {
                Result r = Call(InitialLoad);
                if (r.HasFailed) Ui.AddMessage(r.Description);
                SaveStateSettings(false);
            }
            if (afterClose != null && TopUrl == url)
            {
                object[] a = afterClose;
                afterClose = null;
                ToWindow(page);
                Result r = Invoke((string)a[0], a.Skip(1).ToArray());
                if (r.HasFailed && !string.IsNullOrEmpty(r.Description)) Ui.AddMessage(r.Description);
                SaveStateSettings(false);
            }
            if (page.AppletObject == this) Navigate(page, url);
        }

        internal void ValuePosted(string key, IValueControl c)
        {
            controlValues[key] = c.Value;
            forced.Remove(key);
            if (!string.IsNullOrEmpty(c.Bind) && !(c is Grid)) CompList.SetPathValue(c.Bind, c.Value);
        }

        internal void RaiseEvent(Control source, string name, object argument)
        {
            // A lookup button belongs to its edit box, which is the event's source.
            VContext.SourceID = (source.Parent is EditBox ? source.Parent : source).UniqueID;
            VContext.Data = argument;
            Call(RetrieveStateSettings);
            if (name == "__zoom")
            {
                object[] zoom = (object[])argument;
                Result r = CallChildApplet((string)zoom[0], null, zoom[1]);
                if (r.HasFailed) Ui.AddMessage(r.Description);
            }
            else if (name.Length > 0)
            {
                Result r = Invoke(name, argument == null ? new object[0] : new object[] { argument });
                if (r.HasFailed && !string.IsNullOrEmpty(r.Description)) Ui.AddMessage(r.Description);
            }
            if (!Closed) SaveStateSettings(false);
        }

        /// <summary>Redirects when the request ends on another page than the one it came to.</summary>
        internal void Navigate(Controls.Page page, string url)
        {
            VisualApplet target = AppletManager.TargetSet ? AppletManager.Target : this;
            if (target == this && !Closed && TopUrl == url) return;
            HttpContext.Current.Response.Redirect(target == null || target.TopUrl == null ? "~/Default.aspx" : target.ViewUrl(), false);
            HttpContext.Current.ApplicationInstance.CompleteRequest();
            page.Visible = false;
        }

        /// <summary>The controls take the components' values when the page renders, so nothing is pushed now.</summary>
        protected Result ToWindow(object data) { return Result.Success; }

        /// <summary>Pushes the components' values to the bound controls before the page renders.</summary>
        internal void ToWindow(Controls.Page page)
        {
            List<IValueControl> values = new List<IValueControl>();
            Controls.Page.Collect(page, values, new List<IEventControl>());
            foreach (IValueControl c in values)
            {
                string key = ((Control)c).UniqueID;
                if (page.AppletFor((Control)c) != this) continue;
                if (forced.Contains(key)) c.Value = controlValues[key];
                else if (c is Grid) ((Grid)c).Fill(this);
                else if (!string.IsNullOrEmpty(c.Bind) && CompList.HasRoot(c.Bind) && !(CompList.Find(c.Bind.Split('.')[0]) is IEnumerable)) c.Value = CompList.GetPathValue(c.Bind);
                else if (controlValues.ContainsKey(key)) c.Value = controlValues[key];
                else continue;
                controlValues[key] = c.Value;
                // The framework's decorated names join with "_", and a grid's state is found under that name too.
                if (c is Grid) controlValues[((Control)c).ClientID] = c.Value;
            }
            forced.Clear();
        }

        internal Result Call(Func<Result> f)
        {
            try { return f() ?? Result.Success; }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                OpenErrorBox(e);
                return new Result(-1, ResultSeverity.Error, "", e);
            }
        }

        /// <summary>Calls the public method of that name whose parameters fit args best; a lone
        /// object[] parameter takes the whole argument list.</summary>
        internal Result Invoke(string name, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo best = null; object[] bestArgs = null; int bestScore = -1;
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(x => x.Name == name))
            {
                object[] call; int score = Fit(m.GetParameters(), args, out call);
                if (score > bestScore) { best = m; bestArgs = call; bestScore = score; }
            }
            if (best == null) return new Result(-1, ResultSeverity.Error, "The applet has no method " + name + ".");
            return Call(() => best.Invoke(this, bestArgs) as Result);
        }

        static int Fit(ParameterInfo[] ps, object[] args, out object[] call)
        {
            call = null;
            bool isParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            if (ps.Length == args.Length)
            {
                int score = 1000;
                for (int i = 0; i < ps.Length && score > 0; i++)
                {
                    Type t = ps[i].ParameterType;
                    if (args[i] == null) score = t.IsValueType ? 0 : score + 1;
                    else if (args[i].GetType() == t) score += 3;
                    else if (t.IsInstanceOfType(args[i])) score += t == typeof(object) ? 1 : 2;
                    else score = 0;
                }
                if (score > 0) { call = args; return score; }
            }
            if (isParams && args.Length >= ps.Length - 1)
            {
                Type el = ps[ps.Length - 1].ParameterType.GetElementType();
                int fixedCount = ps.Length - 1;
                if (args.Skip(fixedCount).All(a => a == null ? !el.IsValueType : el.IsInstanceOfType(a))
                    && args.Take(fixedCount).Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a)).All(ok => ok))
                {
                    Array rest = Array.CreateInstance(el, args.Length - fixedCount);
                    Array.Copy(args, fixedCount, rest, 0, rest.Length);
                    call = args.Take(fixedCount).Concat(new object[] { rest }).ToArray();
                    return 500;
                }
            }
            if (ps.Length == 1 && ps[0].ParameterType == typeof(object[])) { call = new object[] { args }; return 100; }
            if (ps.Length == 1 && args.Length == 0 && !ps[0].ParameterType.IsValueType) { call = new object[] { null }; return 10; }
            if (ps.Length == 0) { call = new object[0]; return 1; }
            return -1;
        }
    }

    public class ChildVisualApplet : VisualApplet
    {
        /// <summary>Deletes the components of the grid's rows whose keys are in DeletedKeys.</summary>
        protected virtual Result DeleteGridRows(GridState gs)
        {
            Result r = Result.Success;
            foreach (GridState.GridRow row in gs.Rows)
                if (gs.DeletedKeys.Contains(row.Key) && row.Item is BusinessComponent)
                {
                    Result d = ((BusinessComponent)row.Item).Delete();
                    if (d.IsSuccess && row.Owner != null) row.Owner.Items.Remove((IComponent)row.Item);
                    r += d;
                }
            return r;
        }
    }

    /// <summary>An applet whose user control a UserControlContainer (AppletMoniker) shows on its parent's
    /// page; it works on the record the parent shows.</summary>
    public class ContainedVisualApplet : ChildVisualApplet
    {
        string hostId;

        public virtual Result InitViewEx(object key, UserControlContainer ucc) { return Result.Success; }

        /// <summary>The key of the record the parent shows.</summary>
        public object PrimaryKey
        {
            get
            {
                VisualApplet p = ParentDelegate.Applet;
                IComponent c = p.CompList.GetByID(p.GetStateValue("InfoViewerComponentName") as string);
                return c == null ? null : c.PrimaryKey;
            }
        }

        /// <summary>Loads the main business-object component (else the first one) by PrimaryKey; runs before each show.</summary>
        protected virtual Result LoadPrimaryComponent()
        {
            BusObjPageCollection pages;
            GetMainBusObjPageCollection(out pages);
            IComponent c = (pages.Count > 0 ? CompList.Find(pages[0].CompListId) : CompList.FirstOrDefault()) as IComponent;
            if (c == null || PrimaryKey == null) return Result.Success;
            c.PrimaryKey = PrimaryKey;
            return c.LoadByKey();
        }

        /// <summary>Shows the applet of the container's AppletMoniker in it, made on its first show.</summary>
        internal static void Show(UserControlContainer ucc, VisualApplet parent)
        {
            ContainedVisualApplet a = parent.Children.OfType<ContainedVisualApplet>().FirstOrDefault(x => x.hostId == ucc.UniqueID);
            bool first = a == null;
            if (first)
            {
                a = Activator.CreateInstance(ServerApplication.FindType(ucc.AppletMoniker)) as ContainedVisualApplet;
                a.Setup(Guid.NewGuid().ToString("N").Substring(0, 12), parent, null);
                AppletManager.Add(a);
                parent.Children.Add(a);
                a.Ui = parent.Ui;
                a.hostId = ucc.UniqueID;
            }
            ucc.Hosted = a;
            a.Host = ucc;
            a.BeginRequest(parent.VContext.Page, null);
            if (first) a.RunSetDefaultValues();
            ucc.Fill(a.PageUrl);
        }

        void Report(Result r) { if (r.HasFailed && !string.IsNullOrEmpty(r.Description)) Ui.AddMessage(r.Description); }

        /// <summary>Before the parent's page renders (after its own handlers): InitViewEx and InitialLoad
        /// on the first show, then the record reloaded and the controls filled.</summary>
        internal void Render(Controls.Page page)
        {
            if (views.Count == 0)
            {
                views.Add(Normalize(PageUrl));
                Report(Call(() => InitViewEx(PrimaryKey, Host)));
            }
            PageLoaded(page, TopUrl);
            ToWindow(page);
            Report(Call(LoadPrimaryComponent));
            SaveStateSettings(false);
            ToWindow(page);
        }
    }

    /// <summary>Views one record of a list: Next/Previous step through the rows of the parent's grid
    /// it was opened from, and its tabs load their user controls.</summary>
    public class InfoViewerApplet : ChildVisualApplet
    {
        /// <summary>Names the viewed key and the component (its CompList id) that holds the record.</summary>
        public virtual Result InitInfoViewer(object key, string componentName)
        {
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", componentName);
            return Result.Success;
        }

        /// <summary>First show of the page: the Save button (btSave, which runs UpdateRule) waits for Edit,
        /// and each tab pane's selected tab is loaded as if it were chosen.</summary>
        protected override Result InitialLoad()
        {
            Ui.SetShown("btSave", false);
            Result r = Result.Success;
            List<IEventControl> events = new List<IEventControl>();
            if (InViewPage) Controls.Page.Collect(VContext.Page, new List<IValueControl>(), events);
            foreach (TabPane pane in events.OfType<TabPane>())
            {
                TabPage p = pane.Selected;
                if (p != null && p.Controls.Count == 0 && !string.IsNullOrEmpty(p.Method)) r += Invoke(p.Method, new object[] { p.ID });
            }
            return r;
        }

        /// <summary>Edit: shows the Save button.</summary>
        public virtual Result InfoEditButtonClicked(string editID) { Ui.SetShown("btSave", true); return Result.Success; }

        public Result OnInfoClose() { return CloseView(); }

        /// <summary>Nothing to do here: grids rebuild from their bound collections each time they show.</summary>
        public Result UpdateGridStates() { return Result.Success; }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return ShowRecord(val); }
        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return ShowRecord(val); }

        /// <summary>Makes val the viewed key and loads the component unless it already holds that record.</summary>
        Result ShowRecord(object val)
        {
            if (val is string) return Result.Success;
            SaveStateValue("InfoViewerInitVal", val);
            IComponent c = CompList.GetByID(GetStateValue("InfoViewerComponentName") as string);
            if (c == null || (c.IsLoaded && Equals(c.PrimaryKey, val))) return Result.Success;
            c.PrimaryKey = val;
            return c.LoadByKey();
        }

        /// <summary>The Next and Previous buttons: the record of the next or previous row, none past the ends.</summary>
        public Result OnInfoNext() { return Step(1); }
        public Result OnInfoPrevious() { return Step(-1); }

        Result Step(int by)
        {
            List<object> keys = ListKeys();
            int i = keys.IndexOf(GetStateValue("InfoViewerInitVal")) + by;
            if (i < 0 || i >= keys.Count) return Result.Success;
            return by > 0 ? InfoNextButtonClicked(keys[i], false) : InfoPreviousButtonClicked(keys[i], false);
        }

        /// <summary>The row keys (LastZoomColumn's cells when set) of the parent's grid named by
        /// InfoViewerGridName, else of its grid that has that column.</summary>
        List<object> ListKeys()
        {
            List<object> keys = new List<object>();
            VisualApplet p = ParentDelegate == null ? null : ParentDelegate.Applet;
            string col = GetStateValue("LastZoomColumn") as string;
            GridState gs = p == null ? null : p.GetControlValue(GetStateValue("InfoViewerGridName") as string) as GridState
                ?? p.VContext.ControlValues.Values.OfType<GridState>().FirstOrDefault(g => col == null || g.Columns.Any(c => c.Bind == col));
            if (gs != null)
                foreach (GridState.GridRow r in gs.Rows) keys.Add(col != null && r.Cells[col] != null ? r.Cells[col].Value : r.Key);
            return keys;
        }

        /// <summary>Loads the user control into the tab page (the pane id may be short or decorated).</summary>
        public Result FillTab(string tabPaneId, string tabPageId, string url)
        {
            TabPage page = FindControl(tabPageId) as TabPage;
            if (page != null) return page.LoadContent(url);
            Ui.SetContent(tabPageId, url);
            return Result.Success;
        }

        public Result SetCurrentTab(string tabPaneId, string tabPageId) { Ui.SetContent(tabPaneId, tabPageId); return Result.Success; }

        /// <summary>The standard save rule: the applet has saved its components; the page tells so.</summary>
        public Result DefaultSaveRule() { return Page.AddCommand(new CmdUpdateRecordSuccess()); }
    }
}
