// Stand-in web server for running the module under Mono (Debian's xsp4 does not start on Mono 6.8).
// WorkerRequest: hands one HTTP request to ASP.NET and captures the response it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Microsoft.Win32.SafeHandles;

namespace WebHost
{
    public sealed class WorkerRequest : SimpleWorkerRequest
    {
        readonly string appVirtualDir, appPhysicalDir, method, rawUrl, query;
        readonly string filePath, pathInfo;
        readonly Dictionary<string, string> headers;
        readonly byte[] body;
        readonly MemoryStream output = new MemoryStream();

        public readonly Response Response = new Response();
        public readonly ManualResetEvent Ended = new ManualResetEvent(false);

        // Must be created inside the application domain: Mono's SimpleWorkerRequest only maps
        // paths when built with this (page, query, output) constructor.
        public WorkerRequest(string method, string pathAndQuery, Dictionary<string, string> headers, byte[] body)
            : base(PagePart(pathAndQuery), QueryPart(pathAndQuery), TextWriter.Null)
        {
            appVirtualDir = HttpRuntime.AppDomainAppVirtualPath;
            appPhysicalDir = HttpRuntime.AppDomainAppPath;
            this.method = method.ToUpperInvariant();
            this.rawUrl = pathAndQuery.StartsWith("/") ? pathAndQuery : "/" + pathAndQuery;
            this.query = QueryPart(pathAndQuery);
            this.headers = headers;
            this.body = body ?? new byte[0];
            SplitPath(Uri.UnescapeDataString(PathPart(rawUrl)), out filePath, out pathInfo);
        }

        static string PathPart(string url)
        {
            int q = url.IndexOf('?');
            return q < 0 ? url : url.Substring(0, q);
        }

        static string QueryPart(string url)
        {
            int q = url.IndexOf('?');
            return q < 0 ? "" : url.Substring(q + 1);
        }

        static string PagePart(string url)
        {
            return Uri.UnescapeDataString(PathPart(url)).TrimStart('/');
        }

        // "/dir/Page.aspx/extra" -> file path "/dir/Page.aspx", path info "/extra" (when Page.aspx is a file).
        void SplitPath(string path, out string file, out string info)
        {
            int i = 0;
            while ((i = path.IndexOf('/', i + 1)) > 0)
            {
                string prefix = path.Substring(0, i);
                if (File.Exists(Physical(prefix)))
                {
                    file = prefix;
                    info = path.Substring(i);
                    return;
                }
            }
            file = path;
            info = "";
        }

        string Physical(string virtualPath)
        {
            string app = appVirtualDir.TrimEnd('/');
            string rel = virtualPath;
            if (rel == app || rel.StartsWith(app + "/", StringComparison.OrdinalIgnoreCase))
                rel = rel.Substring(app.Length);
            rel = rel.TrimStart('/');
            return Path.Combine(appPhysicalDir, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        string Header(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }

        // Request line and paths
        public override string GetHttpVerbName() { return method; }
        /// <summary>
        /// SimpleWorkerRequest reports HTTP/1.0 for every request; this one always reports
        /// HTTP/1.1.
        /// </summary>
        public override string GetHttpVersion() { return "HTTP/1.1"; }
        public override string GetProtocol() { return "HTTP"; }
        public override string GetRawUrl() { return rawUrl; }
        public override string GetUriPath() { return filePath + pathInfo; }
        public override string GetFilePath() { return filePath; }
        public override string GetPathInfo() { return pathInfo; }
        public override string GetFilePathTranslated() { return Physical(filePath); }
        public override string GetQueryString() { return query; }
        public override string MapPath(string virtualPath) { return Physical(virtualPath ?? appVirtualDir); }
        public override byte[] GetQueryStringRawBytes() { return System.Text.Encoding.ASCII.GetBytes(query); }

        // Connection
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetRemoteName() { return "localhost"; }
        public override int GetRemotePort() { return 0; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override string GetServerName() { return "127.0.0.1"; }
        public override int GetLocalPort()
        {
            string host = Header("Host") ?? "";
            int colon = host.LastIndexOf(':');
            int port;
            return colon >= 0 && int.TryParse(host.Substring(colon + 1), out port) ? port : 80;
        }

        // Request headers
        public override string GetKnownRequestHeader(int index)
        {
            return Header(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return Header(name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (var kv in headers)
                if (GetKnownRequestHeaderIndex(kv.Key) < 0)
                    list.Add(new[] { kv.Key, kv.Value });
            return list.ToArray();
        }

        // Request body: all of it is preloaded
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetPreloadedEntityBody(byte[] buffer, int offset)
        {
            Buffer.BlockCopy(body, 0, buffer, offset, body.Length);
            return body.Length;
        }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override int ReadEntityBody(byte[] buffer, int offset, int size) { return 0; }

        // Response
        public override void SendStatus(int statusCode, string statusDescription)
        {
            Response.Status = statusCode;
            Response.StatusText = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            AddHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            AddHeader(name, value);
        }

        void AddHeader(string name, string value)
        {
            Response.Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// SimpleWorkerRequest writes each byte as a char to its TextWriter (TextWriter.Null here);
        /// this one keeps the raw bytes in memory until EndOfRequest.
        /// </summary>
        public override void SendResponseFromMemory(byte[] data, int length)
        {
            if (length > 0)
                output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                CopyFrom(fs, offset, length);
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var fs = new FileStream(new SafeFileHandle(handle, false), FileAccess.Read))
                CopyFrom(fs, offset, length);
        }

        void CopyFrom(Stream s, long offset, long length)
        {
            s.Seek(offset, SeekOrigin.Begin);
            if (length < 0)
                length = s.Length - offset;
            var buffer = new byte[64 * 1024];
            int n;
            while (length > 0 && (n = s.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
            {
                output.Write(buffer, 0, n);
                length -= n;
            }
        }

        public override void FlushResponse(bool finalFlush)
        {
            // Everything is kept in memory until EndOfRequest.
        }

        /// <summary>
        /// SimpleWorkerRequest does nothing at the end of a request; here the buffered body becomes
        /// Response.Body and Ended is set, which Host.Process waits on before it returns Response.
        /// </summary>
        public override void EndOfRequest()
        {
            Response.Body = output.ToArray();
            Ended.Set();
        }
    }
}
