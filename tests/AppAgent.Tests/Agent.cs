/*
 * Test fixture that drives one ServiceMain directly. The constructor clears the log folders and
 * writes Config.ini beside the program. Started merges the shared SQL keys with a test's own keys
 * and then calls OnStart. Call, Tick and Field reach private members by reflection. Log and
 * WaitLog read today's log file, and MakeDb and Query build and read databases. Dispose calls
 * OnStop. The assembly attribute runs tests one at a time, because every test shares the same
 * Config.ini and log folders.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppAgent.Tests
{
    /// <summary>
    /// A ServiceMain as Program hands it to the host, with its own Config.ini and empty logs
    /// beside the program; the stand-ins are those that test.sh starts.
    /// </summary>
    public sealed class Agent : IDisposable
    {
        /// <summary>
        /// The program's startup folder, where Config.ini, log and log1 live.
        /// </summary>
        public static readonly string Dir = System.Windows.Forms.Application.StartupPath;
        /// <summary>
        /// The run folder: it holds the scripts MakeDb writes, the data folder and
        /// systemservice.txt.
        /// </summary>
        public static readonly string Run = Environment.GetEnvironmentVariable("APPAGENT_RUN");
        /// <summary>
        /// Query and the tests read Sql[0] and Sql[2] by position, using Substring(9) to strip
        /// "DBServer=" and Substring(7) to strip "SaPass=". So this order must stay. Both intervals
        /// are one hour, 3600000 ms.
        /// </summary>
        public static readonly string[] Sql = {
            "DBServer=127.0.0.1," + Environment.GetEnvironmentVariable("APPAGENT_SQL_PORT"),
            "SaUser=sa", "SaPass=" + Environment.GetEnvironmentVariable("APPAGENT_SA_PASS"),
            "Interval=3600000", "Interval2=3600000" };
        /// <summary>
        /// Field initializers run before the constructor body, so this instance exists before the
        /// logs are cleared and Config.ini is written.
        /// </summary>
        public readonly ServiceMain Service = new ServiceMain();

        public Agent(params string[] config)
        {
            // Removes both log folders, subfolders included, so Log and WaitLog see only lines
            // from the current test.
            foreach (string log in new[] { "log", "log1" })
            {
                if (Directory.Exists(Path.Combine(Dir, log))) Directory.Delete(Path.Combine(Dir, log), true);
            }
            // Writes a [System] header followed by one key=value per line.
            File.WriteAllText(Path.Combine(Dir, "Config.ini"), "[System]\n" + string.Join("\n", config) + "\n");
        }

        /// <summary>Config.ini from the Sql keys and those given (a later key wins), then OnStart.</summary>
        public static Agent Started(params string[] config)
        {
            // Shared keys come first and the test's keys after them, so a later duplicate can
            // override.
            string[] all = new string[Sql.Length + config.Length];
            Sql.CopyTo(all, 0);
            config.CopyTo(all, Sql.Length);
            // An entry is dropped when a later entry has the same key, which is the text before
            // the first '='. For example, "Interval=3600000" from Sql followed by
            // "Interval=120000" from the test keeps only 120000. all[j] is never null when it is
            // read, because only index i is cleared.
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i] != null && all[j].Split('=')[0] == all[i].Split('=')[0]) all[i] = null;
            // Drops the cleared entries and keeps the rest in their order.
            Agent agent = new Agent(Array.FindAll(all, k => k != null));
            // The empty args array is wrapped so reflection passes it as OnStart's single string[]
            // parameter.
            agent.Call("OnStart", new object[] { new string[0] });
            return agent;
        }

        public object Call(string method, params object[] args)
        {
            // Finds public or non-public instance methods. An exception thrown inside arrives
            // wrapped in TargetInvocationException.
            return typeof(ServiceMain).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Service, args);
        }

        /// <summary>Calls a timer's Elapsed handler as the timer does.</summary>
        public void Tick(string handler)
        {
            // The two nulls become the sender and event-args parameters of an Elapsed handler.
            Call(handler, null, null);
        }

        public T Field<T>(string name)
        {
            // Reads a non-public instance field and casts it. A wrong T throws
            // InvalidCastException.
            return (T)typeof(ServiceMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Service);
        }

        /// <summary>log\ServerLog&lt;date&gt;.txt, or log1's with folder "log1".</summary>
        public static string Log(string folder = "log")
        {
            // Today's file, named ServerLog plus yyyyMMdd.
            string file = Path.Combine(Dir, folder, "ServerLog" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            // Returns an empty string when nothing has been logged yet.
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        /// <summary>Waits until the log holds text count times; returns the log.</summary>
        public static string WaitLog(string text, int count = 1, string folder = "log", int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            string log = Log(folder);
            // Polls every 200 ms until text appears count times or seconds run out. On timeout it
            // still returns the last log, so the caller's assert reports the failure.
            while (Count(log, text) < count && DateTime.Now < end)
            {
                Thread.Sleep(200);
                log = Log(folder);
            }
            return log;
        }

        public static int Count(string text, string part)
        {
            // Counts non-overlapping occurrences from the length removed. For example, "abab" with
            // "ab" gives (4 - 0) / 2 = 2. An empty part divides by zero.
            return (text.Length - text.Replace(part, "").Length) / part.Length;
        }

        /// <summary>Makes database name in the SQL Server stand-in from schema.sql and the given SQLite script.</summary>
        public static void MakeDb(string name, string sql)
        {
            string script = Path.Combine(Run, name + ".sql");
            File.WriteAllText(script, sql);
            string root = Environment.GetEnvironmentVariable("APPAGENT_ROOT");
            // Calls makedb.py with the data folder, the database name and the script path.
            // Arguments are quoted except the name.
            Process p = Process.Start(new ProcessStartInfo("python3", "\"" + root + "/stubs/sqlserver/makedb.py\" \"" + Run + "/data\" " + name + " \"" + script + "\"") { UseShellExecute = false });
            p.WaitForExit();
            // A nonzero exit fails the test at once.
            Assert.Equal(0, p.ExitCode);
        }

        public static DataTable Query(string db, string sql)
        {
            DataTable table = new DataTable();
            // Uses the server and sa password from Sql, whatever SaPass a test put in Config.ini.
            using (SqlConnection conn = new SqlConnection("server=" + Sql[0].Substring(9) + ";database=" + db + ";uid=sa;pwd=" + Sql[2].Substring(7) + ";"))
            {
                // Fill opens and closes the connection itself.
                new SqlDataAdapter(sql, conn).Fill(table);
            }
            return table;
        }

        /// <summary>The calls that the web-service stand-in recorded, one line each.</summary>
        public static string Calls()
        {
            string file = Path.Combine(Run, "systemservice.txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        public void Dispose()
        {
            // Stops the service, so a using block leaves every timer stopped.
            Call("OnStop");
        }
    }
}
