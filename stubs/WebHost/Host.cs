// Stand-in web server for running the module under Mono (Debian's xsp4 does not start on Mono 6.8).
// Host: lives in the ASP.NET application domain and runs requests through HttpRuntime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public sealed class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null; // live as long as the application domain
        }

        /// <summary>
        /// Runs one request. pathAndQuery is e.g. "/Default.aspx?id=3"; headers may be null;
        /// body may be null. Content-Length and Host are filled in when missing.
        /// </summary>
        public Response Process(string method, string pathAndQuery, Dictionary<string, string> headers, byte[] body)
        {
            var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (headers != null)
                foreach (var kv in headers)
                    h[kv.Key] = kv.Value;
            if (!h.ContainsKey("Host"))
                h["Host"] = "127.0.0.1";
            if (body != null && body.Length > 0 && !h.ContainsKey("Content-Length"))
                h["Content-Length"] = body.Length.ToString();

            var wr = new WorkerRequest(method ?? "GET", DefaultDocument(pathAndQuery ?? "/"), h, body);
            HttpRuntime.ProcessRequest(wr);
            if (!wr.Ended.WaitOne(TimeSpan.FromMinutes(5)))
                throw new TimeoutException("ASP.NET did not end the request " + pathAndQuery);
            return wr.Response;
        }

        // Like xsp and IIS: "/dir/" serves "/dir/Default.aspx" when that file exists.
        static string DefaultDocument(string pathAndQuery)
        {
            int q = pathAndQuery.IndexOf('?');
            string path = q < 0 ? pathAndQuery : pathAndQuery.Substring(0, q);
            if (!path.EndsWith("/"))
                return pathAndQuery;
            string dir = Path.Combine(HttpRuntime.AppDomainAppPath, Uri.UnescapeDataString(path).Trim('/'));
            foreach (string name in new[] { "Default.aspx", "default.aspx", "index.aspx", "index.html" })
                if (File.Exists(Path.Combine(dir, name)))
                    return path + name + (q < 0 ? "" : pathAndQuery.Substring(q));
            return pathAndQuery;
        }
    }
}
