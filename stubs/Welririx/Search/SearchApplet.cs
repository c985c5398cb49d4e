// Stand-in for the Welririx application framework (not part of this module): the search applet.
// Its page holds criteria controls bound to component paths and a result grid; a search loads the
// collection of the grid's component with one clause per filled-in criterion, plus the applet's
// own clauses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Search
{
    public class SearchApplet : ChildVisualApplet
    {
        DBOperativeCollection fixedOps;
        bool searchOnLoad;

        public string EditBoxGridName { get { return "EditBoxGridName"; } }

        public Result InitView(bool performSearch, string ascxUrl) { return InitView(performSearch, ascxUrl, null); }

        public Result InitView(bool performSearch, string ascxUrl, DBOperativeCollection whereOps)
        {
            searchOnLoad = performSearch;
            fixedOps = whereOps;
            return SetViewPage(ascxUrl);
        }

        public Result InitView(bool performSearch, bool keepCriteria, string ascxUrl, DBOperativeCollection whereOps)
        {
            return InitView(performSearch, ascxUrl, whereOps);
        }

        protected override Result InitialLoad()
        {
            Result r = base.InitialLoad();
            Grid grid = Controls().OfType<Grid>().FirstOrDefault();
            if (grid != null) VContext.ControlValues[EditBoxGridName] = grid.UniqueID;
            if (searchOnLoad) { searchOnLoad = false; r += PerformSearch(); }
            fixedOps = null;
            return r;
        }

        public virtual Result PerformSearch() { return PerformSearchAddingWhereOps(null); }

        /// <summary>Searches on the criteria and extraOps, and on InitView's clauses in the search on load only.</summary>
        public Result PerformSearchAddingWhereOps(DBOperativeCollection extraOps)
        {
            Grid grid = Controls().OfType<Grid>().FirstOrDefault();
            string bind = grid == null ? null : grid.Columns.Select(c => c.Bind).FirstOrDefault(b => !string.IsNullOrEmpty(b));
            if (bind == null) return Result.Fail("The search has no result grid.");
            string root = bind.Split('.')[0];
            Type element = ComponentType(root);
            Type collectionType = element == null ? null : CollectionType(element);
            if (collectionType == null) return Result.Fail("Nothing can be searched for " + root + ".");

            DBOperativeCollection where = new DBOperativeCollection();
            foreach (IValueControl c in Controls().OfType<IValueControl>())
            {
                if (c is Grid || string.IsNullOrEmpty(c.Bind) || !c.Bind.StartsWith(root + ".")) continue;
                string message = AddCriterion(where, element, c);
                if (message != null) return SetValidationMessage(((Control)c).UniqueID, message);
            }
            if (fixedOps != null) foreach (DBOperative op in fixedOps) where.Add(op);
            if (extraOps != null) foreach (DBOperative op in extraOps) where.Add(op);

            IComponent found = (IComponent)Activator.CreateInstance(collectionType);
            Result r = found.Load(where);
            if (r.HasFailed) return r;
            CompList.Add(found, root);
            return Result.Success;
        }

        /// <summary>The built-in "New Search": empties the criteria and the results.</summary>
        public Result ClearFields()
        {
            foreach (IValueControl c in Controls().OfType<IValueControl>())
                if (!(c is Grid)) SetControlValue(((Control)c).UniqueID, "");
            Grid grid = Controls().OfType<Grid>().FirstOrDefault();
            string bind = grid == null ? null : grid.Columns.Select(c => c.Bind).FirstOrDefault(b => !string.IsNullOrEmpty(b));
            if (bind != null) CompList.Remove(bind.Split('.')[0]);
            return Result.Success;
        }

        /// <summary>Opens a lookup built from a user control; its grid state goes to callback.</summary>
        public Result OpenCustomSearchWindow(EventDelegate callback, bool performSearch, bool multiSelect, string ascxUrl)
        {
            return CallChildApplet(typeof(CustomSearchApplet).FullName, callback, performSearch, ascxUrl);
        }

        /// <summary>The search page last shown; a search run from a callback uses its criteria and grid.</summary>
        Control shown;

        IEnumerable<Control> Controls()
        {
            if (InViewPage) shown = VContext.Page;
            if (shown == null) yield break;
            Stack<Control> todo = new Stack<Control>();
            todo.Push(shown);
            while (todo.Count > 0)
            {
                Control c = todo.Pop();
                yield return c;
                foreach (Control child in c.Controls) todo.Push(child);
            }
        }

        string AddCriterion(DBOperativeCollection where, Type element, IValueControl c)
        {
            Type type = PathType(element, c.Bind.Substring(c.Bind.IndexOf('.') + 1));
            if (type == null) return null;
            if (c is CheckBox)
            {
                if (((CheckBox)c).Checked) where.Add(new IDOperativeByCommonID("CDR.Building", c.Bind, ComparisonOperator.Equals, true));
                return null;
            }
            SearchRange range = c as SearchRange;
            if (range != null)
            {
                object from, to;
                if (!Parse(range.From, type, false, out from) || !Parse(range.To, type, true, out to)) return "Invalid value";
                if (from != null) where.Add(new IDOperativeByCommonID("CDR.Building", c.Bind, ComparisonOperator.GreaterThanOrEqual, from));
                if (to != null) where.Add(new IDOperativeByCommonID("CDR.Building", c.Bind, ComparisonOperator.LessThanOrEqual, to));
                return null;
            }
            string text = Converter.CastToString(c.Value).Trim();
            if (text.Length == 0) return null;
            if (type == typeof(string))
            {
                where.Add(new IDOperativeByCommonID("CDR.Building", c.Bind, ComparisonOperator.StartsWithIgnoreCase, text));
                return null;
            }
            object value;
            if (!Parse(text, type, false, out value)) return "Invalid value";
            where.Add(new IDOperativeByCommonID("CDR.Building", c.Bind, ComparisonOperator.Equals, value));
            return null;
        }

        static bool Parse(string text, Type type, bool endOfDay, out object value)
        {
            value = null;
            text = (text ?? "").Trim();
            if (text.Length == 0) return true;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(DateTime))
            {
                DateTime d;
                if (!DateTime.TryParse(text, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out d)) return false;
                value = endOfDay && d.TimeOfDay == TimeSpan.Zero ? d.AddDays(1).AddSeconds(-1) : d;
                return true;
            }
            return PathValue.TryConvert(text, t, out value) && value != null;
        }

        static IEnumerable<Type> Types()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types) yield return t;
            }
        }

        static Type ComponentType(string name)
        {
            return Types().Where(t => t.Name == name && typeof(BusinessComponent).IsAssignableFrom(t))
                .OrderBy(t => t.Namespace == "Welririx.CDR.Building" ? 0 : 1).FirstOrDefault();
        }

        static Type CollectionType(Type element)
        {
            Type wanted = typeof(BusinessCollection<>).MakeGenericType(element);
            return Types().FirstOrDefault(t => !t.IsAbstract && wanted.IsAssignableFrom(t));
        }

        /// <summary>The type of the property a path ends on; a reference gives its key's type.</summary>
        static Type PathType(Type type, string path)
        {
            foreach (string part in path.Split('.'))
            {
                PropertyInfo p = type == null ? null : type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null) return null;
                type = p.PropertyType;
            }
            if (typeof(BusinessComponent).IsAssignableFrom(type))
            {
                BusinessComponent c = (BusinessComponent)Activator.CreateInstance(type);
                return c.PrimaryKey == null ? typeof(string) : c.PrimaryKey.GetType();
            }
            return type;
        }
    }

    /// <summary>A lookup made of a user control with a result grid: Select returns the grid state.</summary>
    public class CustomSearchApplet : SearchApplet
    {
        public Result OnSelect()
        {
            GridState gs = null;
            foreach (System.Collections.DictionaryEntry de in VContext.ControlValues)
                if (de.Value is GridState) gs = (GridState)de.Value;
            return CloseView(gs);
        }

        public Result OnCancel() { return CloseView(); }
    }
}
