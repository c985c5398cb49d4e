// Test helper: a browser session against the module, through the web host's in-process request
// path. Each test run serves a fresh copy of src/ (and so a fresh database) from a temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using WebHost;

// The tests share one database, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Building.Tests
{
    public class WebSession
    {
        /// <summary>
        /// The one web host shared by every session, started on first use by Start and kept for the
        /// rest of the run.
        /// </summary>
        static Host host;
        static string root;
        /// <summary>
        /// Only the name=value part of the latest Set-Cookie header; it is sent with every request
        /// this session makes.
        /// </summary>
        string cookie;

        /// <summary>
        /// Calls Start first, so the temp folder is created and filled before its path is returned.
        /// </summary>
        public static string Root { get { Start(); return root; } }

        static Host Start()
        {
            // The lock lets only one caller create the host; later calls return the same host and
            // the same folder.
            lock (typeof(WebSession))
            {
                if (host != null) return host;
                // The source folder is found five levels above the test binaries' folder.
                string src = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src"));
                // The "N" format gives a GUID as 32 hex digits with no dashes, so each run gets
                // its own empty folder.
                root = Path.Combine(Path.GetTempPath(), "building-web-" + Guid.NewGuid().ToString("N"));
                // The copy is finished before the host starts, so the host serves the copy and not
                // src itself.
                Copy(src, root);
                host = Server.Start(root);
                return host;
            }
        }

        /// <summary>
        /// Copies recursively but skips .db files and obj folders, so the served copy starts
        /// without the source's database files.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                if (!f.EndsWith(".db")) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                if (Path.GetFileName(d) != "obj") Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>Runs SQL on the served copy's database; the first value of the result as text.</summary>
        public static string Sql(string sql)
        {
            // Reading Root starts the host before the database is opened. ExecuteScalar returns
            // the first column of the first row, and Convert.ToString turns null or DBNull into an
            // empty string.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(Root, "App_Data", "building.db")))
            using (var cmd = new SqliteCommand(sql, c)) { c.Open(); return Convert.ToString(cmd.ExecuteScalar()); }
        }

        public string Html { get; private set; }
        public string Url { get; private set; }

        /// <summary>Requests a page and follows redirects.</summary>
        public WebSession Get(string url) { return Send("GET", url, null); }

        WebSession Send(string method, string url, byte[] body)
        {
            // Each pass sends one request, so at most 10 requests are made before the loop gives
            // up.
            for (int hops = 0; hops < 10; hops++)
            {
                var headers = new Dictionary<string, string>();
                if (cookie != null) headers["Cookie"] = cookie;
                // The form content type is set only when there is a body, that is, for a POST.
                if (body != null) headers["Content-Type"] = "application/x-www-form-urlencoded";
                Response r = Start().Process(method, url, headers, body);
                // When a response sets several cookies, the last one wins; attributes after the
                // first ';' are dropped.
                foreach (string c in r.HeaderValues("Set-Cookie")) cookie = c.Split(';')[0];
                if (r.Status == 302)
                {
                    // Location is resolved against the current path on a placeholder host, for
                    // example "/a/b.aspx" with "c.aspx" gives "/a/c.aspx", and only path and query
                    // are kept.
                    url = new Uri(new Uri("http://127.0.0.1" + url), r.Header("Location")).PathAndQuery;
                    // Like a browser, the request after a redirect is a GET with no body, even
                    // after a POST.
                    method = "GET"; body = null;
                    continue;
                }
                // Any status other than 200 or 302 fails the test with the response text.
                if (r.Status != 200) throw new Exception("HTTP " + r.Status + " for " + url + "\n" + r.Text);
                Url = url;
                Html = r.Text;
                return this;
            }
            throw new Exception("Too many redirects");
        }

        /// <summary>Posts the page's form as a browser would: its fields with the given values, and the
        /// pressed control (a button's name, or "name=value" for a grid button).</summary>
        public WebSession Post(string pressed, params string[] nameValues)
        {
            // Starts from the fields the current page would submit, then overrides them.
            var form = Fields();
            // Arguments are name, value pairs; a trailing name without a value is ignored.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                string name = FieldName(nameValues[i]);
                // A given value replaces every existing value of that field, and a null value
                // leaves the field out. A value "a\nb" is sent as two values.
                form.RemoveAll(p => p.Key == name);
                if (nameValues[i + 1] != null)
                    foreach (string v in nameValues[i + 1].Split('\n')) form.Add(new KeyValuePair<string, string>(name, v));
            }
            if (pressed != null)
            {
                int eq = pressed.IndexOf('=');
                // A plain button is sent with the value "x". "grid=Select$1" is sent under the
                // full name of "grid" with the value "Select$1".
                form.Add(eq < 0 ? new KeyValuePair<string, string>(FieldName(pressed), "x")
                                : new KeyValuePair<string, string>(FieldName(pressed.Substring(0, eq)), pressed.Substring(eq + 1)));
            }
            string body = string.Join("&", form.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            // Takes the action of the first form on the page and decodes entities such as &amp;.
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            // A relative action is joined to the folder of the current Url, for example
            // "/p/list.aspx" with "./edit.aspx" gives "/p/edit.aspx".
            if (!action.StartsWith("/")) action = Url.Substring(0, Url.LastIndexOf('/') + 1) + action.TrimStart('.', '/');
            return Send("POST", action, Encoding.UTF8.GetBytes(body));
        }

        /// <summary>The full name of a field whose name is, or ends with "$", the given id.</summary>
        public string FieldName(string id)
        {
            // Returns the first match in page order, so "ctl00$Main$Name" matches the id "Name".
            // If nothing matches, the id itself is returned.
            foreach (Match m in Regex.Matches(Html, "name=\"([^\"]+)\""))
            {
                string n = WebUtility.HtmlDecode(m.Groups[1].Value);
                if (n == id || n.EndsWith("$" + id)) return n;
            }
            return id;
        }

        List<KeyValuePair<string, string>> Fields()
        {
            var list = new List<KeyValuePair<string, string>>();
            // Inputs without a type count as text. Named submit and disabled inputs are skipped,
            // checkboxes and radios count only when checked, and a missing value is sent as "".
            foreach (Match m in Regex.Matches(Html, "<input([^>]*)/?>"))
            {
                string a = m.Groups[1].Value;
                string type = Attr(a, "type") ?? "text", name = Attr(a, "name");
                if (name == null || type == "submit" || a.Contains("disabled=")) continue;
                if ((type == "checkbox" || type == "radio") && !a.Contains("checked=")) continue;
                list.Add(new KeyValuePair<string, string>(name, Attr(a, "value") ?? ""));
            }
            // Named textareas send their decoded inner text.
            foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                if (Attr(m.Groups[1].Value, "name") != null)
                    list.Add(new KeyValuePair<string, string>(Attr(m.Groups[1].Value, "name"), WebUtility.HtmlDecode(m.Groups[2].Value)));
            return list;
        }

        static string Attr(string attrs, string name)
        {
            // The word boundary keeps the name from matching at the end of a longer word, such as
            // "value" inside "defaultvalue".
            Match m = Regex.Match(attrs, "\\b" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>The value of the text field with that id.</summary>
        public string Value(string id)
        {
            // Returns the value attribute of the first input with the resolved name, or null if
            // there is no such input or it has no value attribute.
            string name = FieldName(id);
            foreach (Match m in Regex.Matches(Html, "<input([^>]*)/?>"))
                if (Attr(m.Groups[1].Value, "name") == name) return Attr(m.Groups[1].Value, "value");
            return null;
        }

        /// <summary>The text of the grid's rows, one string per row with its cells joined by "|".</summary>
        public List<string> Rows(string gridId)
        {
            // The table's id only has to end with gridId. Only rows that start with "<tr><td>" are
            // read, which skips header rows. Tags inside cells are stripped, so
            // "<td><a>Ann</a></td><td>3</td>" gives "Ann|3".
            Match t = Regex.Match(Html, "<table id=\"[^\"]*" + gridId + "\"(.*?)</table>", RegexOptions.Singleline);
            return Regex.Matches(t.Groups[1].Value, "<tr><td>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => string.Join("|", Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>()
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")))))
                .ToList();
        }
    }
}
