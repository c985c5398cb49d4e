// Stand-in for the Welririx application framework (not part of this module): the to-do list. An
// IToDoList applet is shown on its main business-object page, which derives from ToDoListPage: the
// page adds the to-do grid that the applet fills, the applet's actions on the selected row and a
// Refresh button.
using System;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public interface IToDoList
    {
        Result SetToDoListGridId(string gridId);
        Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
        Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters);
        Result PopulateToDoListActionCommands(MenuCommandCollection commands);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerMethodAttribute : Attribute
    {
        public bool CauseValidation { get; set; }
        public bool EnableTransactionFilter { get; set; }
        public bool Encrypt { get; set; }
    }

    public class ToDoListPage : Controls.Page
    {
        readonly Grid grid = new Grid { ID = "gToDoList" };
        readonly Button refresh = new Button { ID = "btToDoRefresh", Text = "Refresh" };
        IToDoList todo;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            todo = AppletObject as IToDoList;
            if (todo == null) return;
            Form.Controls.Add(grid);
            bool shown = AppletObject.VContext.ControlValues[grid.UniqueID] is GridState;
            todo.SetToDoListGridId(grid.UniqueID);
            todo.InitializeToDoListGrid(grid, AppletObject.CurrentUser, null);
            // Once shown, the grid keeps the rows last loaded into its state.
            if (shown) grid.AddData(null);
            MenuCommandCollection commands = new MenuCommandCollection();
            todo.PopulateToDoListActionCommands(commands);
            foreach (MenuCommand c in commands)
                Form.Controls.Add(new ToDoAction { ID = "cmd" + c.EventName, Text = c.Text, EventName = c.EventName, GridId = grid.UniqueID });
            Form.Controls.Add(refresh);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (todo != null && IsPostBack && Request.Form[refresh.UniqueID] != null)
                todo.UpdateToDoListGrid(grid.UniqueID, (GridState)grid.Value, AppletObject.CurrentUser, null);
        }

        /// <summary>An action on the to-do grid: its event gets the grid's id.</summary>
        class ToDoAction : MenuCommand
        {
            internal string GridId;

            public override string PostedEvent(NameValueCollection form, out object argument)
            {
                string name = base.PostedEvent(form, out argument);
                argument = GridId;
                return name;
            }
        }
    }
}
