// Stand-in web server for running the module under Mono (Debian's xsp4 does not start on Mono 6.8).
// Usage: mono src/bin/WebHost.exe <webroot> [port]   (serves http://127.0.0.1:<port>/, default 8080)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace WebHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono WebHost.exe <webroot> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            Host host = Server.Start(args[0]);

            var listener = new HttpListener();
            string prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("WebHost serving " + Path.GetFullPath(args[0]) + " at " + prefix);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(host, context));
            }
        }

        static void Handle(Host host, HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            HttpListenerResponse resp = context.Response;
            try
            {
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string name in req.Headers.AllKeys)
                    headers[name] = req.Headers[name];
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    if (req.HasEntityBody)
                        req.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }

                Response r = host.Process(req.HttpMethod, req.RawUrl, headers, body);

                resp.StatusCode = r.Status;
                if (!string.IsNullOrEmpty(r.StatusText))
                    resp.StatusDescription = r.StatusText;
                foreach (var h in r.Headers)
                {
                    string name = h.Key.ToLowerInvariant();
                    if (name == "content-type")
                        resp.ContentType = h.Value;
                    else if (name == "content-length" || name == "transfer-encoding" || name == "connection" || name == "keep-alive")
                        continue; // HttpListener writes these itself
                    else
                        resp.AppendHeader(h.Key, h.Value); // AddHeader would replace an earlier Set-Cookie
                }
                resp.ContentLength64 = r.Body.Length;
                if (req.HttpMethod != "HEAD")
                    resp.OutputStream.Write(r.Body, 0, r.Body.Length);
                Console.WriteLine(r.Status + " " + req.HttpMethod + " " + req.RawUrl);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(req.HttpMethod + " " + req.RawUrl + ": " + e);
                try { resp.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { resp.Close(); } catch (Exception) { }
            }
        }
    }
}
