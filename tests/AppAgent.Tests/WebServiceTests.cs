/*
 * Tests that drive the agent by dropping request files into a pool folder and reading its replies
 * from the recorded web-service calls. Request writes a file named after the key and polls
 * Agent.Calls until a new SubmitReloadIIS line for that key appears. Started creates the pool
 * folder before launching the agent with PoolDetect pointing at it. Old plants back-dated files
 * for the cleaning test, and Exec runs mount and umount and fails the test on a nonzero exit code.
 * The last test skips the pool and ticks a timer directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace AppAgent.Tests
{
    /// <summary>Timer5's requests and Timer3's report, answered through the web-service stand-in.</summary>
    public class WebServiceTests
    {
        /// <summary>
        /// Each request file in this folder is named key plus ".txt", and the key comes back as the
        /// second field of the reply.
        /// </summary>
        static readonly string Pool = Path.Combine(Agent.Run, "pool");

        /// <summary>Starts the service with PoolDetect set, drops the request file and waits for its reply.</summary>
        static string Request(string key, int seconds = 60)
        {
            // The tab after the key keeps a key from matching a longer key that starts with it.
            string mark = "SubmitReloadIIS\t" + key + "\t";
            // Counting before the file is written lets a repeated key, such as the second
            // esUap3Pool request, wait for a fresh reply instead of finding the earlier one.
            int before = Agent.Count(Agent.Calls(), mark);
            File.WriteAllText(Path.Combine(Pool, key + ".txt"), "");
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The loop stops on a new call or at the deadline. On timeout the older reply is
            // returned, and if there is none Last throws.
            while (Agent.Count(Agent.Calls(), mark) == before && DateTime.Now < end)
            {
                Thread.Sleep(200);
            }
            // After a new call arrives, the last matching line is the newest reply.
            return Agent.Calls().Split('\n').Last(l => l.StartsWith("SubmitReloadIIS\t" + key + "\t"));
        }

        static Agent Started()
        {
            Directory.CreateDirectory(Pool);
            return Agent.Started("DBList=ESUAP3_None", "PoolDetect=" + Pool);
        }

        /// <summary>A file in folder, written days ago (and accessed then).</summary>
        static string Old(string folder, string name, int days)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, "x");
            // With days set to 0 both times are simply now.
            File.SetLastWriteTime(file, DateTime.Now.AddDays(-days));
            File.SetLastAccessTime(file, DateTime.Now.AddDays(-days));
            return file;
        }

        static void Exec(string file, string args)
        {
            Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        /// <summary>
        /// Among the drives one that is not ready (a mount hidden under a later one): it answers 0:0.
        /// </summary>
        [Fact]
        public void CheckdiskAnswersTheDrivesFigures()
        {
            // The rom folder sits inside cd. Both bind mounts point at the same folder.
            string cd = Path.Combine(Agent.Run, "cd"), rom = Path.Combine(cd, "rom"), over = Path.Combine(Agent.Run, "over");
            Directory.CreateDirectory(rom);
            Directory.CreateDirectory(over);
            // The order matters: rom is mounted first, and the mount over cd then hides it, so rom
            // is not ready.
            Exec("mount", "--bind \"" + over + "\" \"" + rom + "\"");
            Exec("mount", "--bind \"" + over + "\" \"" + cd + "\"");
            try
            {
                using (Agent agent = Started())
                {
                    string reply = Request("checkdisk42");
                    // Everything after '@' is a run of colon-separated number pairs, each ending
                    // in a backslash and each number with at most one decimal, for example
                    // "12.5:100\".
                    Assert.Matches(new Regex(@"^SubmitReloadIIS\tcheckdisk42\t.+@(\d+(\.\d)?:\d+(\.\d)?\\)+$"), reply);
                    // The drive names come straight before '@' in the order rom, then cd.
                    Assert.Contains(rom + cd + "@", reply);
                    Assert.Contains("\\0:0\\", reply);
                    // The agent deletes the request file once it has answered.
                    Assert.False(File.Exists(Path.Combine(Pool, "checkdisk42.txt")));
                }
            }
            finally
            {
                // Unmount in reverse order. cd comes first, which brings rom back into view so it
                // can be unmounted.
                Exec("umount", "\"" + cd + "\"");
                Exec("umount", "\"" + rom + "\"");
            }
        }

        [Fact]
        public void CleardiskCleansByLetterOnceInTenMinutes()
        {
            string sql = Path.Combine(Agent.Run, "mssql");
            // These two registry values point the agent at the sql folder, whose Log subfolder is
            // then cleaned.
            using (RegistryKey names = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
            {
                names.SetValue("MSSQLSERVER", "MSSQL15.MSSQLSERVER");
            }
            using (RegistryKey setup = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\MSSQL15.MSSQLSERVER\Setup"))
            {
                setup.SetValue("SQLPath", sql);
            }
            string windir = Path.Combine(Agent.Run, "windows");
            // WINDIR is redirected so that the temp and prefetch folders under it are test copies.
            Environment.SetEnvironmentVariable("WINDIR", windir);
            string[] gone = {
                Old("C:/inetpub/logs/LogFiles/W3SVC1", "u_ex1.log", 0),
                Old(Path.Combine(sql, "Log"), "ERRORLOG.1", 0),
                Old(Path.Combine(windir, "temp"), "a.dat", 0),
                Old(Path.Combine(windir, "prefetch", "x"), "b.pf", 0),
                Old("C:/Program Files (x86)/易软推送服务/Remindlog", "ServerLog0.txt", 8),
                Old("C:/Program Files (x86)/易软自动执行服务/log", "ServerLog1.txt", 8) };
            string[] kept = {
                Old("C:/Program Files (x86)/易软自动执行服务/log1", "ServerLog2.txt", 6),
                Old(windir, "keep.txt", 0),
                Old("D:/esUap3/site1/TempFile", "new.tmp", 59) };
            using (Agent agent = Started())
            {
                Assert.EndsWith("\tC盘开始清理，请30秒后尝试。", Request("cleardiskC"));
                Agent.WaitLog("磁盘清理完成：C盘");
                Assert.All(gone, f => Assert.False(File.Exists(f), f));
                Assert.All(kept, f => Assert.True(File.Exists(f), f));
                Assert.DoesNotContain("失败", Agent.Log());

                // This TempFile entry is 61 days old and is removed by the D request, while the
                // 59-day one in kept stays.
                string tempFile = Old("D:/esUap3/site1/TempFile", "old.tmp", 61);
                string errorLog = Old(Path.Combine(sql, "Log"), "ERRORLOG.2", 0);
                Request("cleardiskD");
                Agent.WaitLog("磁盘清理完成：D盘");
                Assert.False(File.Exists(tempFile));
                Assert.False(File.Exists(errorLog));
                Assert.True(File.Exists(kept[2]));

                // E has no planted files; the check is only that no failure is logged.
                Request("cleardiskE");
                Agent.WaitLog("磁盘清理完成：E盘");
                Assert.DoesNotContain("失败", Agent.Log());

                // A second C request within ten minutes is refused, so this new file survives.
                string again = Old("C:/inetpub/logs/LogFiles/W3SVC1", "u_ex2.log", 0);
                string reply = Request("cleardiskC");
                Assert.EndsWith("\t10分钟内不允许重复清理，还剩余：10分钟。", reply);
                Assert.Contains("[系统5] 10分钟内不允许重复清理，还剩余：10分钟。", Agent.WaitLog("[系统5] 10分钟内"));
                Assert.True(File.Exists(again));
            }
        }

        [Fact]
        public void PoolRequestStartsOrRecyclesThePool()
        {
            // The pool list is in the working directory. A stopped pool is started and its counter
            // reads 0; the next request recycles it and raises the counter to 1.
            File.WriteAllText("iis-pools.txt", "esUap3Pool=Stopped\nOther=Started\n");
            Directory.CreateDirectory(Path.Combine(Pool, "esUap3Pool"));
            Directory.CreateDirectory(Path.Combine(Pool, "NoSuchPool"));
            using (Agent agent = Started())
            {
                Assert.EndsWith("\t程序池【esUap3Pool】：状态为“已停止”，启动成功！", Request("esUap3Pool"));
                Assert.Contains("esUap3Pool=Started,0", File.ReadAllText("iis-pools.txt"));
                Assert.EndsWith("\t程序池【esUap3Pool】：状态为“已启动”，回收成功！", Request("esUap3Pool"));
                Assert.Contains("esUap3Pool=Started,1", File.ReadAllText("iis-pools.txt"));
                // A key that is not in the pool list gets an error reply instead.
                Assert.EndsWith("\t程序池【NoSuchPool】异常：未找程序池名称！", Request("NoSuchPool"));
            }
        }

        [Fact]
        public void Timer3ReportsDisksAndCpuForServerID()
        {
            // There is no PoolDetect here, and ServerID becomes the second field of the call.
            using (Agent agent = Agent.Started("DBList=ESUAP3_None", "ServerID=srv-7"))
            {
                agent.Tick("mTimer3_Elapsed");
                string line = Agent.Calls().Split('\n').Last(l => l.StartsWith("GetClientServerInfo\tsrv-7\t"));
                // The disk figures use the same pair format as checkdisk, followed by a value
                // ending in " %", another field and a final 0.
                Assert.Matches(new Regex(@"^GetClientServerInfo\tsrv-7\t.+\t(\d+(\.\d)?:\d+(\.\d)?\\)+\t[\d.]+ %\t.+\t0$"), line);
            }
        }
    }
}
