/*
 * Tests of Timer1, the run-plan scan reached through mTimer_Elapsed and ThreadRun. Each database
 * gets plans in esPlatform_RunPlan and a work table that the plan procedures fill. After a tick,
 * the tests wait for log1's completion lines and compare work rows and esPublic_RemindSet_Log. The
 * cases covered are daily runs, queue mode, forced runs, a wrong password and the schedule rules.
 */
using System;
using System.Data;
using System.Linq;
using System.Timers;
using Xunit;

namespace AppAgent.Tests
{
    public class Timer1Tests
    {
        /// <summary>A work table, a plan procedure and a date-reminder procedure that write to it.</summary>
        const string Work = @"create table work(id integer primary key autoincrement, what text, plan text, d text);
insert into sys_procedures values('sp_plan','@PlanGuid,@Date','insert into work(what,plan,d) values(''proc'',@PlanGuid,@Date)');
insert into sys_procedures values('esPublicTimeRemindExec','@Guid,@Proc,@FieldGuid,@Start,@End,@ParmValue,@Flag','insert into work(what,plan,d) values(''remind'',@Proc,@Start)');
";

        static string Plan(string guid, string sequence, string runText, int type, string key = "k", int active = 1)
        {
            return string.Format("insert into esPlatform_RunPlan(fldGuid,fldSequence,fldRunText,fldType,fldKey,fldTitle,fldActive) values('{0}','{1}','{2}',{3},'{4}','{0}',{5});\n",
                guid, sequence, runText.Replace("'", "''"), type, key, active);
        }

        /// <summary>
        /// Returns the first column of each row as text.
        /// </summary>
        static string[] Column(string db, string sql)
        {
            return Agent.Query(db, sql).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        /// <summary>
        /// The first character of each GUID identifies the plan in work.plan and in log assertions.
        /// </summary>
        const string A = "A0000000-0000-0000-0000-000000000001", B = "B0000000-0000-0000-0000-000000000002",
            C = "C0000000-0000-0000-0000-000000000003", D = "D0000000-0000-0000-0000-000000000004";

        [Fact]
        public void DailyRunRunsDuePlansAndLogsThem()
        {
            // A weekly rule for tomorrow's weekday. For example, Saturday (6) gives (6 + 1) % 7 =
            // 0, Sunday.
            string notToday = "1|" + ((int)DateTime.Now.DayOfWeek + 1) % 7;
            // A runs every day. B runs its text. C is due only tomorrow. D is inactive. The remind
            // rows attach a time reminder to sp_remind through NavGroup N1.
            string plans = Work + Plan(A, "2", "sp_plan", 1) + Plan(B, "", "insert into work(what) values('text')", 0)
                + Plan(C, notToday, "sp_plan", 1) + Plan(D, "2", "sp_plan", 1, "k", 0)
                + @"insert into esPlatform_NavGroup(fldGuid) values('N1');
insert into esPublic_TimeRemind_Set(fldGuid,fldProc,fldNavGuid) values('S1','sp_remind','N1');
insert into esPublic_TimeRemind_Main(fldGuid,fldTitle,fldFieldGuid,fldParmValue,fldIsOutside,fldType,fldNum,fldDay,fldSetGuid,fldActive) values('M1','到期','F1','',0,0,3,7,'S1',1);
";
            Agent.MakeDb("ESUAP3_Day1", plans);
            // ESUAP3_Day2 also defines esPublic_GetDayRunPlan, which returns only active type-1
            // plans.
            Agent.MakeDb("ESUAP3_Day2", plans + "insert into sys_procedures values('esPublic_GetDayRunPlan','','select fldGuid,fldSequence,fldRunText,fldType,fldKey,fldTitle from esPlatform_RunPlan where fldActive=1 and fldType=1');");
            // Sets RunHour to the current hour so the daily run is due on this tick.
            using (Agent agent = Agent.Started("DBList=ESUAP3_Day1,ESUAP3_Day2", "RunHour=" + DateTime.Now.Hour))
            {
                agent.Tick("mTimer_Elapsed");
                // Waits for two completion lines, one per database.
                string log = Agent.WaitLog("Timer1扫描计划执行完成", 2, "log1");
                Assert.Contains("[ESUAP3_Day1] Timer1开始 k " + A + " ...1/3...", log);
                // The reminder row is expected only from 9:00 on.
                string remind = DateTime.Now.Hour >= 9 ? "remind" : null;
                // Rows by id: A's procedure, then B's text, then the reminder.
                Assert.Equal(new[] { "proc", "text", remind }.Where(w => w != null), Column("ESUAP3_Day1", "select what from work order by id"));
                Assert.Equal(new[] { A }, Column("ESUAP3_Day1", "select plan from work where what='proc'"));
                // Only A and B are logged as run. C (not today) and D (inactive) are not.
                Assert.Equal(new[] { A + " 1 自动执行", B + " 1 自动执行" }, Column("ESUAP3_Day1", "select fldPlanGuid||' '||fldState||' '||fldNote from esPublic_RemindSet_Log order by fldPlanGuid"));
                // esPublic_GetDayRunPlan gives only the procedure plans of ESUAP3_Day2.
                Assert.Equal(new[] { "proc", remind }.Where(w => w != null), Column("ESUAP3_Day2", "select what from work order by id"));
                Assert.Single(Column("ESUAP3_Day2", "select * from esPublic_RemindSet_Log"));
            }
        }

        [Fact]
        public void QueueModeStartsAtMostCountTimer1AtOnce()
        {
            foreach (string db in new[] { "ESUAP3_Q1", "ESUAP3_Q2", "ESUAP3_Q3" })
            {
                // Each plan takes seconds, so the first two are still running when the third's turn comes.
                Agent.MakeDb(db, Work + Plan(A, "", "insert into work(what) values('" + db + "'); with recursive c(x) as (select 1 union all select x+1 from c where x<20000000) select count(*) from c", 0));
            }
            // Three databases with CountTimer1=2 start queue mode.
            using (Agent agent = Agent.Started("DBList=ESUAP3_Q1,ESUAP3_Q2,ESUAP3_Q3", "CountTimer1=2", "RunHour=" + DateTime.Now.Hour))
            {
                agent.Tick("mTimer_Elapsed");
                Assert.Contains("Timer1 进入队列模式 共3个客户 允许2 个同时执行", Agent.Log("log1"));
                // While queued, mTimer ticks every 5000 ms. After leaving queue mode it goes back
                // to the configured 3600000.
                Assert.Equal(5000, agent.Field<Timer>("mTimer").Interval);
                string log = Agent.WaitLog("Timer1 退出队列模式", 1, "log1");
                Assert.Contains("Timer1 队列执行中 共:3 已执行:2 ESUAP3_Q1 ESUAP3_Q2", log);
                // Waits until all three databases have finished before checking the interval and
                // the rows.
                Agent.WaitLog("Timer1扫描计划执行完成", 3, "log1");
                Assert.Equal(3600000, agent.Field<Timer>("mTimer").Interval);
                foreach (string db in new[] { "ESUAP3_Q1", "ESUAP3_Q2", "ESUAP3_Q3" })
                {
                    // Each database's plan ran exactly once despite the repeated queue ticks.
                    Assert.Equal(new[] { db }, Column(db, "select what from work"));
                }
            }
        }

        [Fact]
        public void ForcedRunRunsNamedKeysOnceAndClearsNowRunDB()
        {
            // A and B use weekday 9, which no DayOfWeek value (0–6) matches, so only a forced run
            // reaches them. C's key is not named in NowRunTT.
            Agent.MakeDb("ESUAP3_Now", Work + Plan(A, "1|9", "insert into work(what) values('pay')", 0, "批量划账")
                + Plan(B, "1|9", "insert into work(what) values('fee')", 0, "自动计费") + Plan(C, "", "insert into work(what) values('other')", 0, "其他"));
            // RunHour is the next hour (23 wraps to 0), so the daily run is not due. NowRunDB and
            // NowRunTT name the database and keys to force.
            using (Agent agent = Agent.Started("DBList=ESUAP3_None", "RunHour=" + (DateTime.Now.Hour + 1) % 24, "NowRunDB=ESUAP3_Now", "NowRunTT=自动计费,批量划账"))
            {
                agent.Tick("mTimer_Elapsed");
                // The second tick must not repeat the forced run.
                agent.Tick("mTimer_Elapsed");
                // fee runs before pay even though plan A is inserted first.
                Assert.Equal(new[] { "fee", "pay" }, Column("ESUAP3_Now", "select what from work order by id"));
                // After the run, NowRunDB is emptied in Config.ini and NowRunTT is kept.
                Assert.Equal("", agent.Call("IniReadValue", "NowRunDB"));
                Assert.Equal("自动计费,批量划账", agent.Call("IniReadValue", "NowRunTT"));
                Assert.Contains("Timer1强制执行完成", Agent.Log());
            }
        }

        [Fact]
        public void WrongSaPassRunsNoPlan()
        {
            Agent.MakeDb("ESUAP3_Bad", Work + Plan(A, "", "insert into work(what) values('bad')", 0));
            // SaPass=wrong replaces the shared password because the later key wins. Query still
            // uses the right one to read the result.
            using (Agent agent = Agent.Started("DBList=ESUAP3_Bad", "SaPass=wrong", "RunHour=" + DateTime.Now.Hour))
            {
                Assert.Contains("检查品质数据库出错", Agent.Log());
                agent.Tick("mTimer_Elapsed");
                string log = Agent.WaitLog("Timer1扫描计划执行完成", 1, "log1");
                // Each database logs the login failure and the scan still completes.
                Assert.Contains("[ESUAP3_Bad] Login failed for user 'sa'", log);
                Assert.Empty(Column("ESUAP3_Bad", "select what from work"));
            }
        }

        /// <summary>
        /// The schedule rules, run on a month's last day D (not today's day of the month) and on
        /// the day before it.
        /// </summary>
        [Fact]
        public void ScheduleRulesPickTheDuePlans()
        {
            DateTime now = DateTime.Now;
            // d is the last day of a month, November 30 or December 31 of last year, so its day
            // never equals today's. For example, a 30th gives December 31 and a 15th gives
            // November 30. The time is noon.
            DateTime d = new DateTime(now.Year - 1, now.Day == 30 ? 12 : 11, now.Day == 30 ? 31 : 30, 12, 0, 0);
            int wk = (int)d.DayOfWeek;
            // Plan 1 is weekly on d's weekday and plan 2 on the next weekday. Plan 3 is monthly on
            // d's day and plan 4 on the 31st. Plan 5 uses sequence "2", plan 6 an unreadable rule
            // "x|1", and plan 7 an empty sequence.
            Agent.MakeDb("ESUAP3_Rule", Work + Plan("10000000-0000-0000-0000-000000000001", "1|" + wk, "sp_plan", 1)
                + Plan("20000000-0000-0000-0000-000000000002", "1|" + (wk + 1) % 7, "sp_plan", 1)
                + Plan("30000000-0000-0000-0000-000000000003", "0|" + d.Day, "sp_plan", 1)
                + Plan("40000000-0000-0000-0000-000000000004", "0|31", "sp_plan", 1)
                + Plan("50000000-0000-0000-0000-000000000005", "2", "sp_plan", 1)
                + Plan("60000000-0000-0000-0000-000000000006", "x|1", "sp_plan", 1)
                + Plan("70000000-0000-0000-0000-000000000007", "", "sp_plan", 1));
            using (Agent agent = Agent.Started("DBList=ESUAP3_None"))
            {
                string[] server = { Agent.Sql[0].Substring(9), "ESUAP3_Rule", "sa", Agent.Sql[2].Substring(7) };
                // Runs the scan directly for date d, bypassing the timer and RunHour.
                agent.Call("ThreadRun", server[0], server[1], server[2], server[3], d);
                agent.Call("ThreadRun", server[0], server[1], server[2], server[3], d.AddDays(-1));
                // On d, plans 1, 3, 4 and 7 run. Plan 4's 31st runs on November 30, the month's
                // last day. sp_plan stores @Date in work.d, so the date prefix selects the run.
                Assert.Equal(new[] { "1", "3", "4", "7" }, Column("ESUAP3_Rule", "select substr(plan,1,1) from work where d like '" + d.ToString("yyyy-MM-dd") + "%' order by plan"));
                // On the day before d only the empty-sequence plan runs.
                Assert.Equal(new[] { "7" }, Column("ESUAP3_Rule", "select substr(plan,1,1) from work where d like '" + d.AddDays(-1).ToString("yyyy-MM-dd") + "%'"));
                string log = Agent.Log("log1");
                // Plan 5 is logged as cancelled on both past dates.
                Assert.Equal(2, Agent.Count(log, "50000000-0000-0000-0000-000000000005 由于跨天取消执行！"));
                // Across the two runs the log holds exactly two exception lines for sp_plan.
                Assert.Equal(2, Agent.Count(log, "sp_plan 异常："));
            }
        }
    }
}
