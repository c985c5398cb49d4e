// Stand-in for the Welririx application framework (not part of this module): the page controls.
// Each renders plain HTML, reads back its posted value and takes its value from the component
// path in Bind when the page's applet holds that component.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using IComponent = Welririx.Core.Business.IComponent;

namespace Welririx.UI.Web.Controls
{
    public enum DataType { String, Int32, Int64, Decimal, Double, Date, DateTime, Time, Boolean }

    /// <summary>A control whose value travels in the form and may be bound to a component path.</summary>
    public interface IValueControl
    {
        string Bind { get; }
        object Value { get; set; }
        /// <summary>Reads the posted value; true when the form carried one.</summary>
        bool LoadPosted(NameValueCollection form);
    }

    /// <summary>A control that raises an applet event when it is the one the user pressed.</summary>
    public interface IEventControl
    {
        /// <summary>The event name and its argument when this control was pressed, else null.</summary>
        string PostedEvent(NameValueCollection form, out object argument);
    }

    [ParseChildren(false), PersistChildren(true)]
    public abstract class WelririxControl : WebControl
    {
        protected WelririxControl() : base(HtmlTextWriterTag.Span) { }

        public string Bind { get; set; }
        public string LabelText { get; set; }
        public string Text { get; set; }
        /// <summary>Kept for the applet's later requests, as ShowControl is.</summary>
        public bool IsVisible { get { return Visible; } set { Visible = value; if (WPage != null && WPage.AppletObject != null) WPage.AppletObject.Ui.SetShown(UniqueID, value); } }

        internal Page WPage { get { return Page as Page; } }

        protected static string Enc(object o) { return HttpUtility.HtmlEncode(Converter.CastToString(o)); }

        protected void RenderLabel(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(LabelText))
                w.Write("<label for=\"" + ClientID + "\">" + Enc(LabelText) + "</label> ");
        }

        protected void RenderValidation(HtmlTextWriter w)
        {
            string msg = WPage == null ? null : WPage.ValidationMessageFor(this);
            if (!string.IsNullOrEmpty(msg))
                w.Write(" <span class=\"validation\" id=\"" + ClientID + "_msg\">" + Enc(msg) + "</span>");
        }

        protected string DisabledAttr { get { return IsEnabled ? "" : " disabled=\"disabled\""; } }

        protected override void Render(HtmlTextWriter w)
        {
            if (WPage != null && !WPage.IsShown(this)) return;
            w.Write("<span id=\"" + ClientID + "_Outer\" class=\"" + GetType().Name + "\">");
            RenderBody(w);
            w.Write("</span>");
        }

        protected virtual void RenderBody(HtmlTextWriter w)
        {
            RenderLabel(w);
            if (Text != null) w.Write(Enc(Text));
            RenderChildren(w);
        }
    }

    public class EditBox : WelririxControl, IValueControl
    {
        public event EventHandler TextChanged;
        public string Read { get; set; }
        public bool ReadOnly { get; set; }
        public string DisplayType { get; set; }
        public string Format { get; set; }
        public int Rows { get; set; }
        public object Value { get { return Text ?? ""; } set { Text = value is DateTime ? FormatDate((DateTime)value) : Converter.CastToString(value); } }

        internal static string FormatDate(DateTime d)
        {
            if (d == DateTime.MinValue) return "";
            return d.TimeOfDay == TimeSpan.Zero ? d.ToString("MM/dd/yyyy") : d.ToString("MM/dd/yyyy HH:mm");
        }

        public bool LoadPosted(NameValueCollection form)
        {
            string posted = form[UniqueID];
            if (posted == null) return false;
            bool changed = posted != (Text ?? "");
            Text = posted;
            if (changed && TextChanged != null) TextChanged(this, EventArgs.Empty);
            return true;
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            RenderLabel(w);
            string attrs = " id=\"" + ClientID + "\" name=\"" + UniqueID + "\"" + (ReadOnly ? " readonly=\"readonly\"" : "") + DisabledAttr;
            if (Rows > 1)
                w.Write("<textarea" + attrs + " rows=\"" + Rows + "\">" + Enc(Text) + "</textarea>");
            else
                w.Write("<input type=\"text\"" + attrs + " value=\"" + Enc(Text) + "\" />");
            if (string.Equals(Read, "required", StringComparison.OrdinalIgnoreCase)) w.Write("*");
            RenderChildren(w);
            RenderValidation(w);
        }
    }

    public class HTMLComments : EditBox
    {
        public HTMLComments() { Rows = 4; }
    }

    public class CheckBox : WelririxControl, IValueControl
    {
        public bool Checked { get; set; }
        public object Value { get { return Checked; } set { Checked = value is bool ? (bool)value : Converter.CastToString(value) == "Y"; } }

        public bool LoadPosted(NameValueCollection form)
        {
            Checked = form[UniqueID] != null;
            return true;
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            w.Write("<input type=\"checkbox\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"on\"" + (Checked ? " checked=\"checked\"" : "") + DisabledAttr + " />");
            w.Write(" <label for=\"" + ClientID + "\">" + Enc(LabelText ?? Text) + "</label>");
        }
    }

    /// <summary>A From/To pair of edit boxes; its value is "from|to".</summary>
    public class SearchRange : WelririxControl, IValueControl
    {
        public string From { get; set; }
        public string To { get; set; }
        public object Value
        {
            get { return (From ?? "") + "|" + (To ?? ""); }
            set { string[] p = (Converter.CastToString(value) + "|").Split('|'); From = p[0]; To = p[1]; }
        }

        public bool LoadPosted(NameValueCollection form)
        {
            if (form[UniqueID + "$from"] == null) return false;
            From = form[UniqueID + "$from"];
            To = form[UniqueID + "$to"];
            return true;
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            RenderLabel(w);
            w.Write("<input type=\"text\" id=\"" + ClientID + "\" name=\"" + UniqueID + "$from\" value=\"" + Enc(From) + "\" /> - ");
            w.Write("<input type=\"text\" id=\"" + ClientID + "_to\" name=\"" + UniqueID + "$to\" value=\"" + Enc(To) + "\" />");
            RenderValidation(w);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class Button : WelririxControl, IEventControl
    {
        PopupScreen popup = new PopupScreen();
        public string EventName { get; set; }
        public string DisplayType { get; set; }
        public string ValidationGroup { get; set; }
        public bool DefaultButton { get; set; }
        public bool HasAccessKey { get; set; }
        public string AccessKeyValue { get; set; }
        /// <summary>A grid on the page whose picked row's key the button hands to its event.</summary>
        public string GridID { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PopupScreen PopupScreen { get { return popup; } }

        public virtual string PostedEvent(NameValueCollection form, out object argument)
        {
            Grid grid = string.IsNullOrEmpty(GridID) ? null : NamingContainer.FindControl(GridID) as Grid;
            argument = grid == null ? null : ((GridState)grid.Value).SelectedKey;
            return form[UniqueID] != null ? (EventName ?? "") : null;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (WPage != null && !WPage.IsShown(this)) return;
            bool disabled = !IsEnabled || (WPage != null && WPage.IsButtonDisabled(this));
            w.Write("<input type=\"submit\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Enc(string.IsNullOrEmpty(Text) ? "..." : Text) + "\""
                + (string.IsNullOrEmpty(ToolTip) ? "" : " title=\"" + Enc(ToolTip) + "\"") + (disabled ? " disabled=\"disabled\"" : "") + " />");
        }
    }

    public class PopupScreen
    {
        public string DialogResizable { get; set; }
        public string DialogScrollbars { get; set; }
        public string DialogWidth { get; set; }
        public string DialogHeight { get; set; }
        public string DialogTitle { get; set; }
        public string CenterOnParent { get; set; }
        public string PanelID { get; set; }
    }

    public class DropDownItem : Button { }

    public class MenuCommand : Button
    {
        public MenuCommand() { }
        public MenuCommand(string text, string eventName) { Text = text; EventName = eventName; }
    }

    public class MenuCommandCollection : CollectionBase
    {
        public int Add(MenuCommand command) { return List.Add(command); }
        public MenuCommand this[int index] { get { return (MenuCommand)List[index]; } }
    }

    public class Label : WelririxControl
    {
        protected override void RenderBody(HtmlTextWriter w)
        {
            w.Write("<span id=\"" + ClientID + "\">" + Enc(Text) + "</span>");
            RenderChildren(w);
        }
    }

    public class TextTemplate : WelririxControl { }

    public class GroupBox : WelririxControl
    {
        public string HeaderText { get; set; }
        public bool HasAccessKey { get; set; }
        public string StyleRow1 { get; set; }

        protected override void RenderBody(HtmlTextWriter w)
        {
            w.Write("<fieldset id=\"" + ClientID + "\">");
            if (!string.IsNullOrEmpty(HeaderText)) w.Write("<legend>" + Enc(HeaderText) + "</legend>");
            RenderChildren(w);
            w.Write("</fieldset>");
        }
    }

    public class GroupArea : GroupBox { }

    public class NavigationBar : WelririxControl
    {
        public string Orientation { get; set; }
        public int CellPadding { get; set; }
        public int CellSpacing { get; set; }
    }

    public class NavigationGroup : WelririxControl { }

    /// <summary>Stand-in for the map drawing control, a host that is not rebuilt here: it draws no map but lists
    /// the components of the collection its Bind names, each with a checkbox, and its button raises its
    /// EventName with a ComponentList of the checked ones.</summary>
    public class MapDrawer : WelririxControl, IEventControl
    {
        public string EventName { get; set; }

        System.Collections.Generic.IEnumerable<IComponent> Shown
        {
            get
            {
                VisualApplet applet = WPage == null ? null : WPage.AppletFor(this);
                IEnumerable items = applet == null ? null : applet.CompList.Find(Bind ?? "") as IEnumerable;
                return items == null ? new IComponent[0] : items.OfType<IComponent>();
            }
        }

        public string PostedEvent(NameValueCollection form, out object argument)
        {
            argument = null;
            if (form[UniqueID] == null) return null;
            string[] picked = form.GetValues(UniqueID + "$sel") ?? new string[0];
            ComponentList list = new ComponentList();
            foreach (IComponent c in Shown)
                if (picked.Contains(Converter.CastToString(c.PrimaryKey))) list.Add(c, Converter.CastToString(c.PrimaryKey));
            argument = list;
            return EventName ?? "";
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            RenderLabel(w);
            foreach (IComponent c in Shown)
                w.Write("<label><input type=\"checkbox\" name=\"" + UniqueID + "$sel\" value=\"" + Enc(c.PrimaryKey) + "\" /> " + Enc(c.PrimaryKey) + "</label> ");
            w.Write("<input type=\"submit\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + Enc(Text ?? "...") + "\" />");
        }
    }

    /// <summary>Stand-in for the attachment list: it lists nothing, and keeps the access ids it is given.</summary>
    public class AttachmentsCtl : WelririxControl
    {
        public int ViewAccessId { get; set; }
        public int DeleteAccessId { get; set; }
        public int AddAccessId { get; set; }
    }

    public class AssetControl : WelririxControl { }
}
