// Stand-in web server for running the module under Mono (Debian's xsp4 does not start on Mono 6.8).
// Response: what one request produced, copied back from the ASP.NET application domain.
using System;
using System.Collections.Generic;
using System.Text;

namespace WebHost
{
    [Serializable]
    public sealed class Response
    {
        public int Status = 200;
        public string StatusText = "OK";
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];

        /// <summary>The body decoded as UTF-8.</summary>
        public string Text
        {
            get { return Encoding.UTF8.GetString(Body ?? new byte[0]); }
        }

        /// <summary>The first value of the named header (case-insensitive), or null.</summary>
        public string Header(string name)
        {
            foreach (var h in Headers)
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase))
                    return h.Value;
            return null;
        }

        /// <summary>All values of the named header, e.g. every Set-Cookie.</summary>
        public List<string> HeaderValues(string name)
        {
            var values = new List<string>();
            foreach (var h in Headers)
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase))
                    values.Add(h.Value);
            return values;
        }
    }
}
