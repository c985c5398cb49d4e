// Stand-in for the Welririx application framework (not part of this module): the module's
// messages by name, read from App_Data/LocalStrings.txt ("Name=Text" lines, {0}... for arguments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace Welririx.Core
{
    public class LocalStrings
    {
        Dictionary<string, string> strings;

        Dictionary<string, string> Strings
        {
            get
            {
                if (strings != null) return strings;
                Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string root = HttpRuntime.AppDomainAppPath ?? Directory.GetCurrentDirectory();
                string file = Path.Combine(Path.Combine(root, "App_Data"), "LocalStrings.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && !line.StartsWith("#")) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                return strings = d;
            }
        }

        /// <summary>Loads the text of id, formatted with args; NoDataFound when there is none.</summary>
        public Result LoadLocalString(ref string text, object owner, string id, params string[] args)
        {
            string s;
            if (id == null || !Strings.TryGetValue(id, out s)) return Result.NoDataFound;
            text = args == null || args.Length == 0 ? s : string.Format(s, args);
            return Result.Success;
        }
    }
}
