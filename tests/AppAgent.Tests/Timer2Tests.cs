/*
 * Tests of the reminder scans over esPublic_RemindSet: mTimer2 (fldEnable=1), mTimer2_pz for
 * quality databases, and mTimer4 (fldEnable=2). Each call to esPublic_GetSelRemindRun lands in the
 * calls table, and the reply comes from outcome. Assertions cover which rows are called and how
 * procedures are qualified, the log tallies, and the connections kept in conTimer2 and pzCon. They
 * also cover the busy set _lisdb, the skip counts in _noDbli, and how many databases one tick
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace AppAgent.Tests
{
    public class Timer2Tests
    {
        /// <summary>
        /// Reminder rows around now: due and not due for Timer2 (fldEnable=1) and Timer4
        /// (fldEnable=2); esPublic_GetSelRemindRun records each call and answers from outcome.
        /// </summary>
        static void MakeDb(string db, string extra = "")
        {
            // Gives now plus m minutes as text. A negative m is in the past.
            Func<double, string> at = m => DateTime.Now.AddMinutes(m).ToString("yyyy-MM-dd HH:mm:ss");
            string sql = @"create table calls(plan text, proc text, enable integer);
create table outcome(plan text, result text);
insert into sys_procedures values('esPublic_GetSelRemindRun','@PlanGuid,@Date,@Proc,@isenble','insert into calls values(@PlanGuid,@Proc,@isenble); select result from outcome where plan=@PlanGuid');
insert into outcome values('10000000-0000-0000-0000-000000000001','OK'),('20000000-0000-0000-0000-000000000002','计划不在计划执行时间范围内'),
('30000000-0000-0000-0000-000000000003','fail'),('90000000-0000-0000-0000-000000000009','OK');
";
            // Each row is id, procedure, enable, start and end, with 1900-01-01 as an open end.
            // For Timer2, rows 1–3 are due. Row 4 started only 30 s ago, row 5 ended yesterday and
            // row 6 has no procedure. For Timer4, rows 7 and 9 are due and row 8 starts in an
            // hour.
            object[][] rows = {
                new object[] { 1, "sp_a", 1, at(-2), "1900-01-01 00:00:00" },
                new object[] { 2, "other.dbo.sp_b", 1, at(-2), at(1440) },
                new object[] { 3, "sp_c", 1, at(-2), "1900-01-01 00:00:00" },
                new object[] { 4, "sp_d", 1, at(-0.5), "1900-01-01 00:00:00" },
                new object[] { 5, "sp_e", 1, at(-2880), at(-1440) },
                new object[] { 6, "", 1, at(-2), "1900-01-01 00:00:00" },
                new object[] { 7, "sp_g", 2, at(-0.5), "1900-01-01 00:00:00" },
                new object[] { 8, "sp_h", 2, at(60), "1900-01-01 00:00:00" },
                new object[] { 9, "sp_i", 2, at(-2), "1900-01-01 00:00:00" } };
            foreach (object[] r in rows)
            {
                // r is passed as the format arguments. Id 1 becomes
                // 10000000-0000-0000-0000-000000000001.
                sql += string.Format("insert into esPublic_RemindSet(fldGuid,fldPrc,fldEnable,fldStartDate,fldEndDate) values('{0}0000000-0000-0000-0000-00000000000{0}','{1}',{2},'{3}','{4}');\n", r);
            }
            Agent.MakeDb(db, sql + extra);
        }

        static List<string> Calls(string db)
        {
            // Returns each call's plan digit, procedure and enable, sorted by plan.
            return Agent.Query(db, "select substr(plan,1,1), proc, enable from calls order by plan").Rows.Cast<DataRow>()
                .Select(r => r[0] + " " + r[1] + " " + r[2]).ToList();
        }

        [Fact]
        public void Timer2RunsDueRowsAndCountsResults()
        {
            MakeDb("ESUAP3_T2");
            using (Agent agent = Agent.Started("DBList=ESUAP3_T2"))
            {
                agent.Tick("mTimer2_Elapsed");
                string log = Agent.WaitLog("[ESUAP3_T2] Timer2结束扫描…");
                // Bare names get the database and dbo prefix, while other.dbo.sp_b is passed
                // unchanged.
                Assert.Equal(new[] { "1 ESUAP3_T2.dbo.sp_a 1", "2 other.dbo.sp_b 1", "3 ESUAP3_T2.dbo.sp_c 1" }, Calls("ESUAP3_T2"));
                Assert.Contains("[ESUAP3_T2] Timer2 任务数：3", log);
                // The tally comes from outcome: OK counts as a success, the range message as out
                // of range, and fail as an error.
                Assert.Contains("[ESUAP3_T2] 成功1：由于量大暂时隐藏，如果需要修改程序|不在范围内1：隐藏|异常1：隐藏", log);
                // The Timer2 connection stays open after the scan.
                Assert.Equal(ConnectionState.Open, agent.Field<SqlConnection>("conTimer2").State);
            }
        }

        /// <summary>
        /// A reminder row for sp_esFacility_GenerateInfo, which marks a database as a quality
        /// database. Its GUID has no outcome row.
        /// </summary>
        const string Quality = "insert into esPublic_RemindSet(fldGuid,fldPrc,fldEnable,fldStartDate,fldEndDate) values('00000000-0000-0000-0000-00000000000A','sp_esFacility_GenerateInfo',1,'2020-01-01 00:00:00','1900-01-01 00:00:00');";

        [Fact]
        public void QualityTimerScansQualityDatabasesOnTheirOwnConnection()
        {
            MakeDb("ESUAP3_Pz", Quality);
            using (Agent agent = Agent.Started("DBList=ESUAP3_Pz"))
            {
                agent.Tick("mTimer2_Elapsed");
                // Timer2 leaves a quality database to mTimer2_pz.
                Assert.Empty(Calls("ESUAP3_Pz"));
                agent.Tick("mTimer2_pz_Elapsed");
                string log = Agent.WaitLog("[ESUAP3_Pz] Timer2结束扫描…");
                Assert.Equal(new[] { "0 ESUAP3_Pz.dbo.sp_esFacility_GenerateInfo 1", "1 ESUAP3_Pz.dbo.sp_a 1", "2 other.dbo.sp_b 1", "3 ESUAP3_Pz.dbo.sp_c 1" }, Calls("ESUAP3_Pz"));
                // The quality row's missing outcome raises the error count from 1 to 2.
                Assert.Contains("[ESUAP3_Pz] 成功1：由于量大暂时隐藏，如果需要修改程序|不在范围内1：隐藏|异常2：隐藏", log);
                // The scan used, and left open, this database's own pzCon entry.
                Assert.Equal(ConnectionState.Open, agent.Field<IDictionary<string, SqlConnection>>("pzCon")["ESUAP3_Pz"].State);
            }
        }

        /// <summary>
        /// A quality database whose connection fails to open as its scan starts: the scan logs it
        /// and ends, and the database is no longer marked busy.
        /// </summary>
        [Fact]
        public void QualityScanWhoseConnectionFailsEndsAsAnError()
        {
            MakeDb("ESUAP3_PzDown", Quality);
            using (Agent agent = Agent.Started("DBList=ESUAP3_PzDown"))
            {
                string server = Agent.Sql[0].Substring(9);
                agent.Field<IDictionary<string, SqlConnection>>("pzCon")["ESUAP3_PzDown"] = new SqlConnection("server=" + server + ";database=Master;uid=sa;pwd=wrong;");
                agent.Field<ICollection<string>>("_lisdb").Add("ESUAP3_PzDown");
                agent.Call("ThreadRun2", server, "ESUAP3_PzDown", "sa", Agent.Sql[2].Substring(7));
                Assert.Contains("[ESUAP3_PzDown] Timer2连接数据库异常…Login failed for user 'sa'", Agent.Log());
                Assert.Contains("[ESUAP3_PzDown] Timer2结束扫描…", Agent.Log());
                // The failed scan must still take the database out of _lisdb.
                Assert.Empty(agent.Field<ICollection<string>>("_lisdb"));
                Assert.Empty(Calls("ESUAP3_PzDown"));
            }
        }

        /// <summary>
        /// mTimer2_pz writes pzCon on its first tick while Timer2's threads scan: ThreadRun2 tells
        /// a quality database by _lisPz and leaves pzCon alone (here unusable) for the others.
        /// </summary>
        [Fact]
        public void Timer2ScanOfOtherDatabasesDoesNotReadPzCon()
        {
            MakeDb("ESUAP3_NoPz");
            using (Agent agent = Agent.Started("DBList=ESUAP3_NoPz"))
            {
                // With pzCon null, any read of it by ThreadRun2 for this non-quality database
                // would throw.
                typeof(ServiceMain).GetField("pzCon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(agent.Service, null);
                agent.Call("ThreadRun2", Agent.Sql[0].Substring(9), "ESUAP3_NoPz", "sa", Agent.Sql[2].Substring(7));
                // All three due rows are still called.
                Assert.Equal(3, Calls("ESUAP3_NoPz").Count);
            }
        }

        [Fact]
        public void Timer4RunsDueEnable2RowsAndLogsOnlyOK()
        {
            MakeDb("ESUAP3_T4");
            using (Agent agent = Agent.Started("DBList=ESUAP3_T4"))
            {
                agent.Tick("mTimer4_Elapsed");
                string log = Agent.WaitLog("[ESUAP3_T4] Timer4结束扫描…");
                // Row 7 is due though it started half a minute ago, while row 8 starts later.
                Assert.Equal(new[] { "7 ESUAP3_T4.dbo.sp_g 2", "9 ESUAP3_T4.dbo.sp_i 2" }, Calls("ESUAP3_T4"));
                Assert.Contains("[ESUAP3_T4] Timer4任务数：2", log);
                Assert.Contains("[ESUAP3_T4] T4:90000000-0000-0000-0000-000000000009 OK 耗时", log);
                // Row 7 has no outcome row, so it gets no T4 line.
                Assert.DoesNotContain("T4:70000000", log);
            }
        }

        [Fact]
        public void Timer2ReleasesADatabaseSkippedMoreThanFiveTimes()
        {
            using (Agent agent = Agent.Started("DBList=ESUAP3_Stuck"))
            {
                // A busy mark that no scan will clear, since this database has no scan running.
                agent.Field<ICollection<string>>("_lisdb").Add("ESUAP3_Stuck");
                // Each of the six ticks skips the database and increments _noDbli, up to 6.
                for (int i = 0; i < 6; i++)
                {
                    agent.Tick("mTimer2_Elapsed");
                }
                Assert.Equal(6, agent.Field<Dictionary<string, int>>("_noDbli")["ESUAP3_Stuck"]);
                Assert.DoesNotContain("[ESUAP3_Stuck] Timer2开始扫描…", Agent.Log());
                // The seventh tick finds the count above five, scans anyway and resets the count
                // to 0.
                agent.Tick("mTimer2_Elapsed");
                Agent.WaitLog("[ESUAP3_Stuck] Timer2结束扫描…");
                Assert.Equal(0, agent.Field<Dictionary<string, int>>("_noDbli")["ESUAP3_Stuck"]);
            }
        }

        [Fact]
        public void Timer2StartsTenDatabasesATickFrom100On()
        {
            Agent.MakeDb("ESUAP3_Many0", "");
            for (int i = 1; i < 100; i++)
            {
                // Copies the empty database file to make 100 databases, ESUAP3_Many0 to
                // ESUAP3_Many99.
                File.Copy(Path.Combine(Agent.Run, "data", "ESUAP3_Many0.db"), Path.Combine(Agent.Run, "data", "ESUAP3_Many" + i + ".db"));
            }
            using (Agent agent = Agent.Started("DBList="))
            {
                agent.Tick("mTimer2_Elapsed");
                // Gives the started scans time to write their start lines.
                Thread.Sleep(1000);
                Assert.Equal(10, Agent.Count(Agent.Log(), "Timer2开始扫描…"));
                // With this many databases, mTimer2 changes from the configured hour to one
                // minute.
                Assert.Equal(60000, agent.Field<System.Timers.Timer>("mTimer2").Interval);
            }
        }
    }
}
