// Stand-in for the Welririx application framework (not part of this module): tab panes and the
// container that hosts a user control of an applet.
using System;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Hosts a user control, loaded from its url.</summary>
    public class UserControlContainer : WelririxControl
    {
        public string AppletId { get; set; }
        public string AppletMoniker { get; set; }
        public string Src { get; set; }
        internal ContainedVisualApplet Hosted { get; set; }

        /// <summary>Loads the user control; the applet keeps it for later requests and runs its InitialLoad(ID).</summary>
        public Result LoadContent(string url)
        {
            Fill(url);
            VisualApplet applet = WPage == null ? null : WPage.AppletObject;
            if (applet == null) return Result.Success;
            applet.Ui.SetContent(UniqueID, url);
            return applet.ContentLoaded(ID);
        }

        internal void Fill(string url)
        {
            Controls.Clear();
            Src = url;
            Control c = Page.LoadControl("~" + (url.StartsWith("/") ? url : "/" + url));
            c.ID = ID + "_c";
            Controls.Add(c);
        }

        /// <summary>Reloads into each container under root the user control the applet loaded there before.</summary>
        internal static void Restore(Control root, UiState ui)
        {
            foreach (Control c in root.Controls.Cast<Control>().ToArray())
            {
                UserControlContainer u = c as UserControlContainer;
                string url = u == null || u.Controls.Count > 0 ? null : ui.ContentFor(u);
                if (url != null) u.Fill(url);
                Restore(c, ui);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Src) && Controls.Count == 0) LoadContent(Src);
            else if (!string.IsNullOrEmpty(AppletMoniker) && WPage != null && WPage.AppletObject != null) ContainedVisualApplet.Show(this, WPage.AppletObject);
        }
    }

    /// <summary>A tab; its content is a user control that the applet loads into it.</summary>
    public class TabPage : UserControlContainer
    {
        public string Moniker { get; set; }
        public string Method { get; set; }

        protected override void RenderBody(HtmlTextWriter w) { RenderChildren(w); }
    }

    /// <summary>Shows its tab pages' titles as buttons and the selected page below them.</summary>
    public class TabPane : WelririxControl, IEventControl
    {
        public string SelectedTab { get; set; }

        protected override void AddParsedSubObject(object obj) { if (obj is TabPage) base.AddParsedSubObject(obj); }

        /// <summary>Selecting a tab whose content is not loaded yet raises its Method with the tab's id.</summary>
        public string PostedEvent(System.Collections.Specialized.NameValueCollection form, out object argument)
        {
            argument = null;
            foreach (TabPage p in Controls.OfType<TabPage>())
                if (form[UniqueID + "$" + p.ID] != null)
                {
                    SelectedTab = p.ID;
                    if (WPage != null && WPage.AppletObject != null) WPage.AppletObject.Ui.SetContent(UniqueID, p.ID);
                    argument = p.ID;
                    return p.Controls.Count > 0 ? "" : p.Method ?? "";
                }
            return null;
        }

        TabPage[] Shown { get { return Controls.OfType<TabPage>().Where(p => WPage == null || WPage.IsShown(p)).ToArray(); } }

        /// <summary>The shown tab last chosen, else the first shown tab.</summary>
        internal TabPage Selected
        {
            get
            {
                TabPage[] pages = Shown;
                if (WPage != null && WPage.AppletObject != null) SelectedTab = WPage.AppletObject.Ui.ContentFor(this) ?? SelectedTab;
                if (!pages.Any(p => p.ID == SelectedTab) && pages.Length > 0) SelectedTab = pages[0].ID;
                return pages.FirstOrDefault(p => p.ID == SelectedTab);
            }
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (WPage != null && !WPage.IsShown(this)) return;
            TabPage[] pages = Shown;
            TabPage selected = Selected;
            w.Write("<div id=\"" + ClientID + "\" class=\"tabs\">");
            foreach (TabPage p in pages)
                w.Write("<input type=\"submit\" name=\"" + UniqueID + "$" + p.ID + "\" value=\"" + Enc(p.Text ?? p.ID) + "\"" + (p.ID == SelectedTab ? " class=\"selected\"" : "") + " />");
            if (selected != null) selected.RenderControl(w);
            w.Write("</div>");
        }
    }
}

namespace Welririx.UI.Web
{
    public static class ServerControlUtils
    {
        /// <summary>Loads each extension page into the container.</summary>
        public static Result AddPageExtensionCollection(AgencyPageExtensionColl coll, string pageName, Control container)
        {
            foreach (string url in coll) container.Controls.Add(container.Page.LoadControl(url));
            return Result.Success;
        }
    }
}
