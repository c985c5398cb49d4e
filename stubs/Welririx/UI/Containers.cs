// Stand-in for the Welririx application framework (not part of this module): tab panes and the
// container that hosts a user control of an applet.
using System;
using System.Linq;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Hosts a user control, loaded from its url.</summary>
    public class UserControlContainer : WelririxControl
    {
        public string AppletId { get; set; }
        public string AppletMoniker { get; set; }
        public string Src { get; set; }

        public Result LoadContent(string url)
        {
            Controls.Clear();
            Src = url;
            Controls.Add(Page.LoadControl("~" + (url.StartsWith("/") ? url : "/" + url)));
            return Result.Success;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Src) && Controls.Count == 0) LoadContent(Src);
        }
    }

    /// <summary>A tab; its content is a user control that the applet loads into it.</summary>
    public class TabPage : UserControlContainer
    {
        public string Moniker { get; set; }
        public string Method { get; set; }
    }

    /// <summary>Shows its tab pages' titles as buttons and the selected page below them.</summary>
    public class TabPane : WelririxControl, IEventControl
    {
        public string SelectedTab { get; set; }

        public string PostedEvent(System.Collections.Specialized.NameValueCollection form, out object argument)
        {
            argument = null;
            foreach (TabPage p in Controls.OfType<TabPage>())
                if (form[UniqueID + "$" + p.ID] != null)
                {
                    SelectedTab = p.ID;
                    argument = p.ID;
                    return p.Method ?? "";
                }
            return null;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (WPage != null && !WPage.IsShown(this)) return;
            TabPage[] pages = Controls.OfType<TabPage>().Where(p => WPage == null || WPage.IsShown(p)).ToArray();
            if (SelectedTab == null && pages.Length > 0) SelectedTab = pages[0].ID;
            w.Write("<div id=\"" + ClientID + "\" class=\"tabs\">");
            foreach (TabPage p in pages)
                w.Write("<input type=\"submit\" name=\"" + UniqueID + "$" + p.ID + "\" value=\"" + Enc(p.Text ?? p.ID) + "\"" + (p.ID == SelectedTab ? " class=\"selected\"" : "") + " />");
            foreach (TabPage p in pages)
                if (p.ID == SelectedTab) p.RenderControl(w);
            w.Write("</div>");
        }
    }
}
