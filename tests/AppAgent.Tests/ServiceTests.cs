/*
 * Tests of service start and stop. They check which of the five timers are enabled, the startup
 * log lines, and the database lists that OnStart fills.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using Xunit;

namespace AppAgent.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// The timer fields that every start and stop assertion walks through.
        /// </summary>
        static readonly string[] Timers = { "mTimer", "mTimer2", "mTimer2_pz", "mTimer3", "mTimer4" };

        [Fact]
        public void ShippedConfigStartsNoTimer()
        {
            string shipped = Path.Combine(System.Environment.GetEnvironmentVariable("APPAGENT_ROOT"), "src", "Config.ini");
            // Drops the shipped file's first line, because the constructor writes its own [System]
            // header.
            Agent agent = new Agent(File.ReadAllLines(shipped).Skip(1).ToArray());
            agent.Call("OnStart", new object[] { new string[0] });
            Assert.All(Timers, t => Assert.False(agent.Field<Timer>(t).Enabled));
            Assert.Contains("[系统] 未设置 数据库的密码", Agent.Log());
        }

        [Fact]
        public void FilledConfigStartsTimersAndFindsQualityDatabases()
        {
            // An empty script, a database with a sp_esFacility_GenerateInfo reminder row, and a
            // database whose name ends in _FILE.
            Agent.MakeDb("ESUAP3_Start", "");
            Agent.MakeDb("ESUAP3_StartPz", "insert into esPublic_RemindSet(fldGuid,fldPrc,fldEnable,fldStartDate,fldEndDate) values('0D4C1B36-7F52-4A8B-9E31-6E3B5E0C0A01','sp_esFacility_GenerateInfo',1,'2020-01-01 00:00:00','1900-01-01 00:00:00');");
            Agent.MakeDb("ESUAP3_Start_FILE", "");
            // An empty DBList makes the service discover databases itself. Interval=120000 ms is
            // the 2-minute rate expected for mTimer1, while Interval2 stays at 60 minutes.
            using (Agent agent = Agent.Started("DBList=", "Interval=120000"))
            {
                Assert.All(Timers, t => Assert.True(agent.Field<Timer>(t).Enabled));
                Assert.Contains("mTimer1服务启动成功，扫描频率：2分钟", Agent.Log("log1"));
                string log = Agent.Log();
                Assert.Contains("mTimer2服务启动成功，扫描频率：60分钟", log);
                Assert.Contains("mTimer2_pz服务启动成功，扫描频率：5分钟", log);
                Assert.Contains("mTimer3服务启动成功，扫描频率：5分钟", log);
                Assert.Contains("mTimer4服务启动成功，扫描频率：60分钟", log);
                // dbList is comma-separated. It must include the plain database and leave out the
                // _FILE one and master.
                List<string> dbs = agent.Field<string>("dbList").Split(',').ToList();
                Assert.Contains("ESUAP3_Start", dbs);
                Assert.DoesNotContain("ESUAP3_Start_FILE", dbs);
                Assert.DoesNotContain("master", dbs);
                // Only the database holding the sp_esFacility_GenerateInfo row goes into _lisPz.
                Assert.Contains("ESUAP3_StartPz", agent.Field<List<string>>("_lisPz"));
                Assert.DoesNotContain("ESUAP3_Start", agent.Field<List<string>>("_lisPz"));
            }
        }

        [Fact]
        public void StopTurnsTimersOff()
        {
            Agent agent = Agent.Started("DBList=ESUAP3_None");
            // Dispose is called directly rather than through using, so the fields can be read
            // after OnStop.
            agent.Dispose();
            Assert.All(Timers, t => Assert.False(agent.Field<Timer>(t).Enabled));
            Assert.Contains("[系统] 服务停止成功。", Agent.Log());
        }
    }
}
