// Stand-in web server for running the module under Mono (Debian's xsp4 does not start on Mono 6.8).
// Server: in-process entry point, one cached ASP.NET application host per web root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;

namespace WebHost
{
    public static class Server
    {
        static readonly Dictionary<string, Host> hosts = new Dictionary<string, Host>();

        /// <summary>
        /// Creates (once per path) the ASP.NET application rooted at webRootPath, whose bin/
        /// folder must hold WebHost.exe, and returns its host.
        /// </summary>
        public static Host Start(string webRootPath)
        {
            string root = Path.GetFullPath(webRootPath);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            lock (hosts)
            {
                Host host;
                if (!hosts.TryGetValue(root, out host))
                {
                    host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
                    hosts[root] = host;
                }
                return host;
            }
        }
    }
}
