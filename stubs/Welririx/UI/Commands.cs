// Stand-in for the Welririx application framework (not part of this module): the client commands
// an applet queues for its page, and the page state they leave behind (disabled buttons, hidden
// controls and tabs, messages, validation messages).
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    /// <summary>What the applet's commands have set on its pages; kept with the applet instance.</summary>
    public class UiState
    {
        readonly Dictionary<string, bool> disabled = new Dictionary<string, bool>();
        readonly Dictionary<string, bool> shown = new Dictionary<string, bool>();
        readonly Dictionary<string, string> validation = new Dictionary<string, string>();
        readonly List<string> messages = new List<string>();
        /// <summary>The user control loaded into a container, and the tab selected in a tab pane.</summary>
        readonly Dictionary<string, string> content = new Dictionary<string, string>();

        static string Norm(string id)
        {
            if (id == null) return "";
            if (id.EndsWith("_Outer")) id = id.Substring(0, id.Length - 6);
            return id;
        }

        /// <summary>True when id names the control by its own id or by its decorated ids.</summary>
        public static bool Names(Control c, string id)
        {
            if (c == null || string.IsNullOrEmpty(id)) return false;
            id = Norm(id);
            return id == c.ID || id == c.UniqueID || id == c.ClientID;
        }

        static bool Lookup(Dictionary<string, bool> d, Control c, bool fallback)
        {
            bool v;
            if (c.ID == null) return fallback;
            if (d.TryGetValue(c.UniqueID, out v) || d.TryGetValue(c.ClientID, out v) || d.TryGetValue(c.ID, out v)) return v;
            return fallback;
        }

        public void SetDisabled(string id, bool value) { disabled[Norm(id)] = value; }
        public void SetShown(string id, bool value) { shown[Norm(id)] = value; }
        public void SetValidation(string id, string message) { validation[Norm(id)] = message; }
        public void AddMessage(string message) { messages.Add(message); }
        public void SetContent(string id, string value) { content[Norm(id)] = value; }

        public string ContentFor(Control c)
        {
            string v;
            return c.ID != null && (content.TryGetValue(c.UniqueID, out v) || content.TryGetValue(c.ClientID, out v) || content.TryGetValue(c.ID, out v)) ? v : null;
        }

        public bool IsDisabled(Control c) { return Lookup(disabled, c, false); }
        public bool IsShown(Control c) { return Lookup(shown, c, true); }

        public string ValidationFor(Control c)
        {
            string m;
            if (c.ID == null) return null;
            if (validation.TryGetValue(c.UniqueID, out m) || validation.TryGetValue(c.ClientID, out m) || validation.TryGetValue(c.ID, out m)) return m;
            return null;
        }

        public List<string> TakeMessages()
        {
            List<string> copy = new List<string>(messages);
            messages.Clear();
            return copy;
        }

        /// <summary>Validation messages show once.</summary>
        public void EndRender() { validation.Clear(); }
    }

    public abstract class ClientCommand
    {
        public abstract void Apply(UiState ui);
    }

    public class CmdSetInternalButtonDisabled : ClientCommand
    {
        readonly string buttonId; readonly bool disabled;
        public CmdSetInternalButtonDisabled(string buttonId, bool disabled) { this.buttonId = buttonId; this.disabled = disabled; }
        public CmdSetInternalButtonDisabled(string navBarId, string buttonId, bool disabled) : this(buttonId, disabled) { }
        public override void Apply(UiState ui) { ui.SetDisabled(buttonId, disabled); }
    }

    public class CmdSetValidationMsg : ClientCommand
    {
        readonly string controlId, message;
        public CmdSetValidationMsg(string controlId, string message) { this.controlId = controlId; this.message = message; }
        public override void Apply(UiState ui) { ui.SetValidation(controlId, message); }
    }

    public class CmdShowMessageBox : ClientCommand
    {
        public enum MessageBoxType { ok, Warning, ERROR }
        readonly string message;
        public CmdShowMessageBox(string message) { this.message = message; }
        public override void Apply(UiState ui) { ui.AddMessage(message); }
    }

    public class CmdSetControlAttribute : ClientCommand
    {
        readonly string controlId, attribute; readonly bool value;
        public CmdSetControlAttribute(string controlId, string attribute, bool value) { this.controlId = controlId; this.attribute = attribute; this.value = value; }
        public override void Apply(UiState ui)
        {
            if (string.Equals(attribute, "Visible", StringComparison.OrdinalIgnoreCase)) ui.SetShown(controlId, value);
            else if (string.Equals(attribute, "Enabled", StringComparison.OrdinalIgnoreCase)) ui.SetDisabled(controlId, !value);
            else if (string.Equals(attribute, "Disabled", StringComparison.OrdinalIgnoreCase)) ui.SetDisabled(controlId, value);
        }
    }

    public class CmdShowTab : ClientCommand
    {
        readonly string tabPageId; readonly bool show;
        public CmdShowTab(string tabPaneId, string tabPageId, bool show) { this.tabPageId = tabPageId; this.show = show; }
        public override void Apply(UiState ui) { ui.SetShown(tabPageId, show); }
    }

    /// <summary>Shows or hides one command of an action button's menu.</summary>
    public class CmdSetActionButtonCommandsVisibility : ClientCommand
    {
        readonly string commandId; readonly bool visible;
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool byId, string commandId, bool visible) { this.commandId = commandId; this.visible = visible; }
        public override void Apply(UiState ui) { ui.SetShown(commandId, visible); }
    }

    public class CmdUpdateRecordSuccess : ClientCommand
    {
        public override void Apply(UiState ui) { ui.AddMessage("The record was saved."); }
    }

    /// <summary>Runs a client-side method of a control; the stand-in's controls have none.</summary>
    public class CmdInvokeMethod : ClientCommand
    {
        public CmdInvokeMethod(string controlId, string methodName) { }
        public override void Apply(UiState ui) { }
    }

    public class CmdSwapView : ClientCommand
    {
        public override void Apply(UiState ui) { }
    }
}
