// A plain stand-in for IIS's management API (Microsoft.Web.Administration), for this project's
// runs and tests: the application pools and their states live in a text file on this machine,
// one "name=State" line a pool (State: Started, Starting, Stopped, Stopping), with ",N" after the
// state counting recycles. The file's path is the appSetting IISPoolsFile of the program's config.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Microsoft.Web.Administration
{
    public enum ObjectState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4
    }

    public class ServerManager : IDisposable
    {
        public static ServerManager OpenRemote(string serverName)
        {
            return new ServerManager();
        }

        public ApplicationPoolCollection ApplicationPools { get; } = new ApplicationPoolCollection();

        public SiteCollection Sites { get; } = new SiteCollection();

        /// <summary>Nothing to release: the pools file is opened and closed on each call.</summary>
        public void Dispose()
        {
        }

        internal static string PoolsFile
        {
            get { return ConfigurationManager.AppSettings["IISPoolsFile"] ?? "iis-pools.txt"; }
        }

        /// <summary>The pools file as name → [state, recycles]; missing file: no pools.</summary>
        internal static Dictionary<string, string[]> Read()
        {
            Dictionary<string, string[]> pools = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(PoolsFile))
            {
                foreach (string line in File.ReadAllLines(PoolsFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        string[] value = line.Substring(eq + 1).Split(',');
                        pools[line.Substring(0, eq).Trim()] = new string[] { value[0].Trim(), value.Length > 1 ? value[1].Trim() : "0" };
                    }
                }
            }
            return pools;
        }

        internal static void Write(Dictionary<string, string[]> pools)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string[]> pool in pools)
            {
                lines.Add(pool.Key + "=" + pool.Value[0] + "," + pool.Value[1]);
            }
            File.WriteAllLines(PoolsFile, lines);
        }
    }

    public class ApplicationPoolCollection
    {
        /// <summary>The pool of that name, or null when IIS has none.</summary>
        public ApplicationPool this[string name]
        {
            get { return ServerManager.Read().ContainsKey(name) ? new ApplicationPool(name) : null; }
        }
    }

    public class SiteCollection
    {
    }

    public class ApplicationPool
    {
        private readonly string name;

        internal ApplicationPool(string name)
        {
            this.name = name;
        }

        public ObjectState State
        {
            get
            {
                ObjectState state;
                return Enum.TryParse(ServerManager.Read()[name][0], true, out state) ? state : ObjectState.Unknown;
            }
        }

        public ObjectState Start()
        {
            Dictionary<string, string[]> pools = ServerManager.Read();
            pools[name][0] = ObjectState.Started.ToString();
            ServerManager.Write(pools);
            return ObjectState.Started;
        }

        public ObjectState Recycle()
        {
            Dictionary<string, string[]> pools = ServerManager.Read();
            pools[name][1] = (Convert.ToInt32(pools[name][1]) + 1).ToString();
            ServerManager.Write(pools);
            return State;
        }
    }
}
