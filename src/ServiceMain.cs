/*
 * Runs a Windows service that drives timed work against a SQL Server instance and the local
 * machine. OnStart calls start, which reads Config.ini, runs chkPzDB to fill _lisPz and possibly
 * dbList, and only then creates the timers that read them. Timer1 runs each database's plan rows
 * daily or on request. Timer2, mTimer2_pz and Timer4 run reminder rows through a stored procedure,
 * Timer3 reports disk and CPU figures, and Timer5 acts on request files in a folder. Scans run on
 * one thread per database and share the tracking collections, conTimer2, conTimer4 and diskName.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Timers;
using System.Data.SqlClient;
using AppAgent.SystemService;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Web.Administration;
using Application = System.Windows.Forms.Application;

namespace AppAgent
{
    public partial class ServiceMain : ServiceBase
    {
        #region Api
        /// <summary>
        /// Imported from kernel32 and called only by IniWriteValue, which always writes under the
        /// section System of Config.ini in the executable's folder.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// Copies the value, or def when the key is missing, into retVal, truncated to size minus
        /// one characters. IniReadValue passes a 255-character buffer, so a longer setting comes
        /// back cut to 254 characters.
        /// </summary>
        [DllImport("kernel32")]//返回取得字符串缓冲区的长度
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion Api
        public ServiceMain()
        {
            // InitializeComponent, in the designer part of this class, only sets ServiceName.
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            // All setup happens in start. When start returns early because the password or
            // database list is rejected, OnStart still completes, so the service reports running
            // while no timer is enabled, and nothing happens until it is restarted.
            start();
        }
        /// <summary>
        /// Order matters here. Settings are read first, then chkPzDB fills _lisPz and may fill
        /// dbList, and only after that are the timers created, because Timer2, mTimer2_pz and
        /// Timer4 read both as soon as they fire. A missing Config.ini makes every read return an
        /// empty string, which sends the password check below into its early return.
        /// </summary>
        private void start()
        {
            #region 读取配置
            // A blank DBServer falls back to (local), the default instance on this machine. NowRun
            // repeats the same fallback.
            dbServer = IniReadValue("DBServer");
            if (dbServer.Equals(""))
            {
                dbServer = "(local)";
            }
            // An empty value means every matching database on the server, but chkPzDB below may
            // replace an empty value with the list it discovers.
            dbList = IniReadValue("DBList");
            SaUser = IniReadValue("SaUser");
            if (SaUser.Equals(""))
            {
                SaUser = "sa";
            }
            saPass = IniReadValue("SaPass");
            // A password that is blank, only whitespace or equal to that fixed text stops start
            // before any timer is set up. The message goes to the log folder, and the service
            // keeps running idle.
            if (saPass.Trim() == "" || saPass == "数据库的密码")
            {
                ShowSystemMesg("系统", "未设置 数据库的密码");
                return;
            }
            // A database list that still contains that fixed text is refused the same way, with
            // the same idle outcome.
            if (dbList.IndexOf("数据库名字") != -1)
            {
                ShowSystemMesg("系统", "dbList 设置有误");
                return;
            }
            // CountTimer1 caps how many Timer1 database threads MainRun lets run at once in queue
            // mode. Blank means 5, and zero or a negative number means 99. Text that is not an
            // integer makes Convert.ToInt32 throw out of start.
            string countTimer1 = this.IniReadValue("CountTimer1");
            if (countTimer1.Equals(""))
            {
                countTimer1 = "5";
            }
            if (Convert.ToInt32(countTimer1) > 0)
            {
                _countT1 = Convert.ToInt32(countTimer1);
            }
            else
            {
                _countT1 = 99;
            }
            // This must run before the timers below. chkPzDB fills _lisPz, which decides whether
            // Timer2 or mTimer2_pz scans a database, and it may set dbList, which all the database
            // timers read.
            chkPzDB();
            // Interval is Timer1's period in milliseconds, and the default 300000 is five minutes.
            // Timer1 only decides on each tick whether the daily run or a forced run is due, so
            // the period sets how soon after the RunHour hour begins the daily run starts.
            _Interval = IniReadValue("Interval");
            if (_Interval.Equals(""))
            {
                _Interval = "300000";
            }
            if (Convert.ToInt32(_Interval) > 0)
            {
                // A new timer replaces the one created by the field initializer. When Interval is
                // zero or negative, the else branch disables that initializer timer, which has no
                // handler, so Timer1 never fires.
                mTimer = new System.Timers.Timer();
                mTimer.Interval = Convert.ToInt32(_Interval);
                mTimer.AutoReset = true;
                mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
                mTimer.Enabled = true;
                // The logged minutes use integer division: 300000 / 60000 gives 5, and 90000 would
                // show as 1.
                ShowSystemMesg1("系统", "mTimer1服务启动成功，扫描频率：" + Convert.ToString(Convert.ToInt32(_Interval) / 60000) + "分钟");
            }
            else
            {
                mTimer.Enabled = false;
            }
            // Interval2 defaults to 1800000 ms, thirty minutes. It sets the normal period of both
            // Timer2 and Timer4, although Timer2 may drop its own period to one minute while it
            // throttles.
            mTimer2 = new System.Timers.Timer();
            _Interval2 = IniReadValue("Interval2");
            if (_Interval2.Equals(""))
            {
                _Interval2 = "1800000";
            }
            if (Convert.ToInt32(_Interval2) > 0)
            {
                mTimer2.Interval = Convert.ToInt32(_Interval2);
                mTimer2.AutoReset = true;
                mTimer2.Elapsed += new ElapsedEventHandler(mTimer2_Elapsed);
                mTimer2.Enabled = true;
                ShowSystemMesg("系统", "mTimer2服务启动成功，扫描频率：" + Convert.ToString(Convert.ToInt32(_Interval2) / 60000) + "分钟");
            }
            else
            {
                mTimer2.Enabled = false;
            }
            // The quality-database timer has a fixed five-minute period, independent of Interval2,
            // and is enabled even when _lisPz is empty.
            mTimer2_pz = new System.Timers.Timer();
            mTimer2_pz.Interval = 300000;
            mTimer2_pz.AutoReset = true;
            mTimer2_pz.Elapsed += new ElapsedEventHandler(mTimer2_pz_Elapsed);
            mTimer2_pz.Enabled = true;
            ShowSystemMesg("系统", "mTimer2_pz服务启动成功，扫描频率：5分钟");
            // Timer3 reports the disk and CPU figures for ServerID every five minutes.
            serverID = IniReadValue("ServerID");
            // mTimer3 is always created and enabled. The serverID read above goes unchanged into
            // every report and is blank when ServerID is not set.
            mTimer3 = new System.Timers.Timer();
            mTimer3.Interval = 300000;
            mTimer3.AutoReset = true;
            mTimer3.Elapsed += new ElapsedEventHandler(mTimer3_Elapsed);
            mTimer3.Enabled = true;
            ShowSystemMesg("系统", "mTimer3服务启动成功，扫描频率：5分钟");
            // Timer4 reuses Interval2, so it is enabled or disabled together with Timer2 and has
            // the same base period.
            mTimer4 = new System.Timers.Timer();
            if (Convert.ToInt32(_Interval2) > 0)
            {
                mTimer4.Interval = Convert.ToInt32(_Interval2);
                mTimer4.AutoReset = true;
                mTimer4.Elapsed += new ElapsedEventHandler(mTimer4_Elapsed);
                mTimer4.Enabled = true;
                ShowSystemMesg("系统", "mTimer4服务启动成功，扫描频率：" + Convert.ToString(Convert.ToInt32(_Interval2) / 60000) + "分钟");
            }
            else
            {
                mTimer4.Enabled = false;
            }


            //易软推送服务监测
            string detectpath = this.IniReadValue("PoolDetect");
            // Pool monitoring needs PoolDetect to be non-empty, to not begin with that fixed
            // prefix text, and to name an existing directory. Otherwise mTimer5 keeps the
            // unstarted timer from its field initializer and mDetectPath stays null.
            if (!detectpath.Equals("") && !detectpath.StartsWith("如果") && System.IO.Directory.Exists(detectpath))
            {
                this.mDetectPath = new DirectoryInfo(detectpath);
                this.mTimer5 = new System.Timers.Timer();
                // Five seconds between polls of the request folder. The handler does not disable
                // the timer, so a slow tick can overlap the next one.
                this.mTimer5.Interval = 5000;
                this.mTimer5.AutoReset = true;
                this.mTimer5.Elapsed += new ElapsedEventHandler(this.mTimer5_Elapsed);
                this.mTimer5.Enabled = true;
                ShowSystemMesg("系统", "mTimer5易软程序池监测服务启动成功，扫描频率：5秒种");
            }
            #endregion
        }
        /// <summary>
        /// Disables all six timers and releases the two shared connections. Threads started by
        /// earlier ticks are neither waited for nor stopped, and the tracking collections keep
        /// their contents.
        /// </summary>
        protected override void OnStop()
        {
            mTimer.Enabled = false;
            mTimer2.Enabled = false;
            mTimer2_pz.Enabled = false;
            mTimer3.Enabled = false;
            mTimer4.Enabled = false;
            mTimer5.Enabled = false;
            // The shared Timer2 and Timer4 connections are closed and disposed. The per-database
            // pzCon connections are not touched.
            if (conTimer2 != null && conTimer2.State != ConnectionState.Closed)
            {
                conTimer2.Close();
            }
            if (conTimer2 != null)
            {
                conTimer2.Dispose();
            }
            if (conTimer4 != null && conTimer4.State != ConnectionState.Closed)
            {
                conTimer4.Close();
            }
            if (conTimer4 != null)
            {
                conTimer4.Dispose();
            }
            ShowSystemMesg("系统", "服务停止成功。");
        }
        /// <summary>
        /// Replaced in start when Interval is positive. The initializer instance only matters when
        /// Interval is not positive, because start and OnStop then just disable it.
        /// </summary>
        private System.Timers.Timer mTimer = new System.Timers.Timer();
        /// <summary>
        /// Holds the date of the last daily or forced Timer1 run, at midnight. It starts far in the
        /// past, so the first tick in the RunHour hour qualifies.
        /// </summary>
        private DateTime mLastRunDate = new DateTime(1900, 1, 1);
        private System.Timers.Timer mTimer2 = new System.Timers.Timer();
        private System.Timers.Timer mTimer2_pz = new System.Timers.Timer();
        private System.Timers.Timer mTimer3 = new System.Timers.Timer();
        private System.Timers.Timer mTimer4 = new System.Timers.Timer();
        private System.Timers.Timer mTimer5 = new System.Timers.Timer();
        /// <summary>
        /// Request folder for Timer5. It is set only when PoolDetect names an existing directory.
        /// </summary>
        private DirectoryInfo mDetectPath;
        /// <summary>
        /// Receives the Timer3 disk and CPU reports and every Timer5 reply, which is keyed by the
        /// request file name.
        /// </summary>
        private SystemService.SystemService mSystemService = new SystemService.SystemService();
        private string serverID = "";
        /// <summary>
        /// Holds drive letters concatenated by GetAllDiskInfo, e.g. "CD" for C:\ and D:\. Timer3
        /// and Timer5 each reset and refill it on their own timer threads and read it right after
        /// filling it.
        /// </summary>
        private string diskName = "";
        /// <summary>
        /// Holds the last accepted cleanup time per drive letter. Timer5 uses it to refuse a second
        /// cleardisk request for the same letter within ten minutes.
        /// </summary>
        private Dictionary<string, DateTime> LastClearTime = new Dictionary<string, DateTime>();
        #region Timer1
        /// <summary>
        /// Connection settings set by start. Every timer thread builds its connection strings from
        /// these, while NowRun rereads its own from Config.ini.
        /// </summary>
        private string dbServer = "";
        private string dbList = "";
        private string SaUser = "", saPass = "";
        /// <summary>
        /// Databases whose Timer2 scan has started and not yet finished, used to skip overlap
        /// between ticks. The scan threads remove their own database, so the set is synchronized.
        /// </summary>
        private SynchronizedCollection<string> _lisdb = new SynchronizedCollection<string>();
        /// <summary>
        /// Timer4's counterpart to _lisdb. mTimer4_Elapsed adds a database before starting its
        /// thread, and ThreadRun4 removes it in its finally block, so a database whose scan is
        /// still running is skipped on later ticks.
        /// </summary>
        private SynchronizedCollection<string> _lisdb4 = new SynchronizedCollection<string>();
        /// <summary>
        /// Quality databases found by chkPzDB at startup. The list is filled once and only read
        /// afterwards, so a database that gains the marker row later is picked up only after a
        /// restart.
        /// </summary>
        private List<string> _lisPz = new List<string>();
        /// <summary>
        /// Timer1's database list for the current daily run, rebuilt each time MainRun starts a
        /// run.
        /// </summary>
        private List<string> _dbName = new List<string>();
        /// <summary>
        /// Databases already given a Timer1 thread in queue mode. When its count reaches _dbName's
        /// count, queue mode ends.
        /// </summary>
        private List<string> _lisYSC = new List<string>();
        private string _Interval = "300000";
        private string _Interval2 = "300000";
        /// <summary>
        /// True while Timer1 is in queue mode, in which each five-second tick calls MainRun
        /// directly instead of checking RunHour.
        /// </summary>
        private bool _dlStart = false;
        /// <summary>
        /// _countT1 is the queue-mode thread limit from CountTimer1. _NowCount is the number of
        /// Timer1 threads still running: MainRun raises it and each ThreadRun lowers it as it ends.
        /// </summary>
        private int _countT1 = 5, _NowCount = 0;

        /// <summary>
        /// Timer1 tick. In queue mode it only feeds MainRun. Otherwise the daily run fires on the
        /// first tick whose hour equals RunHour on a date later than mLastRunDate, and when that
        /// does not fire, a forced run requested in Config.ini is checked. The timer is disabled
        /// around each call so further ticks are held back while it runs, and errors are logged to
        /// log1.
        /// </summary>
        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The period is logged on every tick, so log1 shows whether Timer1 is in queue
                // mode, at 5000, or in its normal period.
                ShowSystemMesg1("系统", "Timer1 频率：" + mTimer.Interval.ToString());
                if (_dlStart)
                {
                    mTimer.Enabled = false;
                    MainRun();
                    mTimer.Enabled = true;
                }
                else
                {
                    // RunHour is the hour of day, 0 to 23, for the daily run, and blank means 1.
                    // Example: with RunHour 1 and a five-minute Interval, the tick at about 01:03
                    // on a new day runs MainRun, which sets mLastRunDate to today, so the later
                    // ticks before 02:00 skip it.
                    string sqlTime = IniReadValue("RunHour");
                    if (sqlTime.Equals(""))
                    {
                        sqlTime = "1";
                    }
                    if (System.DateTime.Now.Hour == Convert.ToInt32(sqlTime))
                    {
                        // Parsing the short date string gives today at midnight, the same form
                        // MainRun stores, so the comparison is by calendar day.
                        if (System.DateTime.Parse(System.DateTime.Now.ToShortDateString()) > mLastRunDate)
                        {
                            mTimer.Enabled = false;
                            MainRun();
                            mTimer.Enabled = true;
                            return;
                        }
                    }
                    //是否强制执行某数据库计划
                    string NowRunDB = IniReadValue("NowRunDB");
                    // NowRunDB is a comma list of databases, and NowRunTT is the text each plan
                    // key must appear in. This check is reached only on ticks where the daily run
                    // did not start, since that path returns.
                    string NowRunTT = IniReadValue("NowRunTT");
                    if (!NowRunDB.Equals(""))
                    {
                        // The request is cleared before it runs, so it runs once even if NowRun
                        // fails part way. A new request must be written to repeat it.
                        IniWriteValue("NowRunDB", "");
                        mTimer.Enabled = false;
                        NowRun(NowRunDB, NowRunTT);
                        mTimer.Enabled = true;
                    }
                }
            }
            catch (Exception err)
            {
                ShowSystemMesg1("系统", "Timer1" + err.Message);
            }
        }
        private void MainRun()
        {
            try
            {
                DateTime DateNow = DateTime.Now;
                if (_dlStart)
                {
                    try
                    {
                        string _runing = "";
                        ThreadStart Listen = null;
                        foreach (string db in _dbName)
                        {
                            // Example: with 12 databases and a limit of 5, the first queued tick
                            // starts 5. Each later tick starts one thread for every ThreadRun that
                            // has finished and lowered _NowCount, until all 12 are in _lisYSC.
                            if (_lisYSC.Contains(db).Equals(false) && _NowCount < _countT1)
                            {
                                _lisYSC.Add(db);
                                // Interlocked is used because ThreadRun threads decrement the same
                                // counter concurrently in their finally blocks.
                                Interlocked.Increment(ref _NowCount);
                                _runing = _runing + db + " ";
                                Listen = new ThreadStart(
                                    () =>
                                    {
                                        ThreadRun(dbServer, db, SaUser, saPass, DateNow);
                                    }
                                    );
                                Thread trd = new Thread(Listen);
                                trd.Start();
                                // A one-second pause between starts, so starting five threads
                                // keeps this tick busy for about five seconds while the caller
                                // holds the timer disabled.
                                System.Threading.Thread.Sleep(1000);
                            }
                        }
                        ShowSystemMesg1("系统", "Timer1 队列执行中 共:" + _dbName.Count.ToString() + " 已执行:" + _lisYSC.Count.ToString() + " " + _runing);
                        // Queue mode ends once every database has been started, not finished, so
                        // the last threads may still be running when the period returns to
                        // Interval.
                        if (_lisYSC.Count == _dbName.Count)
                        {
                            _NowCount = 0;
                            _dlStart = false;
                            mTimer.Enabled = true;
                            mTimer.Interval = Convert.ToInt32(_Interval);
                            ShowSystemMesg1("系统", "Timer1 退出队列模式");
                        }
                    }
                    catch (Exception err)
                    {
                        ShowSystemMesg1("系统", "Timer1 队列异常 " + err.Message);
                    }
                    return;
                }
                ShowSystemMesg1("系统", "Timer1开始执行");
                // Recorded before the database list is read, so even when reading it fails the
                // daily run is not retried until the next day's RunHour.
                mLastRunDate = System.DateTime.Parse(DateNow.ToShortDateString());
                #region 读取追加数据库
                // Cleared for the new run. _lisYSC is only filled in queue mode.
                _dbName.Clear();
                _lisYSC.Clear();
                // An empty dbList means discovery from the server's database catalog. chkPzDB
                // replaces an empty dbList with every matching name at startup, so this branch is
                // taken only when that startup lookup found none or failed.
                if (dbList.Equals(""))
                {
                    SqlConnection conn = null;
                    DataSet ds = new DataSet();
                    try
                    {
                        conn = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";");
                        if (conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }
                        else if (conn.State == ConnectionState.Broken)
                        {
                            conn.Close();
                            conn.Open();
                        }
                        // Lists all databases except the four system ones. Only names that,
                        // upper-cased, start with the fixed prefix and do not contain _FILE are
                        // kept.
                        SqlDataAdapter adapter = new SqlDataAdapter("SELECT Name FROM SysDatabases where name not in ('master','tempdb','model','msdb')", conn);
                        adapter.Fill(ds, "SysDatabases");
                        adapter.Dispose();
                    }
                    catch (Exception err)
                    {
                        // Rethrown to the outer catch, which logs the message to log1 and ends
                        // this run with _dbName empty.
                        throw err;
                    }
                    finally
                    {
                        if (conn != null && conn.State != ConnectionState.Closed)
                        {
                            conn.Close();
                        }
                        if (conn != null)
                        {
                            conn.Dispose();
                        }
                    }
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (row[0].ToString().ToUpper().StartsWith("ESUAP3_") && row[0].ToString().ToUpper().IndexOf("_FILE") < 0)
                            {
                                _dbName.Add(row[0].ToString().Trim());
                            }
                        }
                    }
                }
                else
                {
                    // A comma list from Config.ini or chkPzDB. Entries are trimmed and blanks
                    // dropped, so "a, b,,c," yields a, b and c.
                    foreach (string tmpdb in dbList.Split(new char[1] { ',' }))
                    {
                        if (tmpdb.Trim().Equals("").Equals(false))
                        {
                            _dbName.Add(tmpdb.Trim());
                        }
                    }
                }
                #endregion
                // Example: with a limit of 5, 3 databases all start now. With 8 databases no
                // thread starts here, and queue mode takes over on the next tick five seconds
                // later.
                if (_countT1 >= _dbName.Count)
                {
                    ThreadStart Listen = null;
                    foreach (string db in _dbName)
                    {
                        Listen = new ThreadStart(
                            () =>
                            {
                                ThreadRun(dbServer, db, SaUser, saPass, DateNow);
                            }
                            );
                        Thread trd = new Thread(Listen);
                        trd.Start();
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    _NowCount = 0;
                    _dlStart = true;
                    mTimer.Enabled = true;
                    mTimer.Interval = 5000;
                    ShowSystemMesg1("系统", "Timer1 进入队列模式 共" + _dbName.Count.ToString() + "个客户 允许" + _countT1.ToString() + " 个同时执行");
                }
            }
            catch (Exception err)
            {
                ShowSystemMesg1("系统", err.Message);
            }
        }
        /// <summary>
        /// Runs one database's plans on its own thread. It opens a connection to that database and
        /// runs every qualifying plan row in order on it, writing a log row after each success.
        /// After 09:00 it then runs the date reminder rows. A failing plan row is logged and the
        /// connection reopened if needed, so later rows still run, and the finally block always
        /// lowers _NowCount and closes the connection.
        /// </summary>
        private void ThreadRun(string dbServer, string db, string SaUser, string saPass,DateTime DateNow)
        {
            SqlConnection conn = null;
            try
            {
                ShowSystemMesg1(db, "Timer1开始扫描计划...");
                conn = new SqlConnection("server=" + dbServer + ";database=" + db + ";uid=" + SaUser + ";pwd=" + saPass + ";");
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                else if (conn.State == ConnectionState.Broken)
                {
                    conn.Close();
                    conn.Open();
                }
                //---------------扫描当前为止所有计划
                DataSet dsRunPlan = ExecuteSql("IF EXISTS(SELECT top 1 1 FROM sys.objects WHERE name = 'esPublic_GetDayRunPlan' AND type = 'p') begin \r\n	exec esPublic_GetDayRunPlan end else begin \r\n	select fldGuid,fldSequence,fldRunText,fldType,fldKey,fldTitle from esPlatform_RunPlan (nolock) where fldActive=1 order by case when fldKey='清理异常数据' then 1 else 2 end,fldTitle,fldSystemGuid end ", conn, "esPlatform_RunPlan");
                // When the database defines esPublic_GetDayRunPlan, its result is the plan list.
                // Otherwise active esPlatform_RunPlan rows are read, with rows of one fixed fldKey
                // first. Either source must supply fldGuid, fldSequence, fldRunText, fldType,
                // fldKey and fldTitle, because the loop reads them by name.
                if (dsRunPlan.Tables.Count > 0)
                {
                    // For each fldKey, element 0 counts rows run so far and element 1 holds the
                    // total rows with that key, for progress such as 3/7. Skipped rows are not
                    // counted, so a key can finish below its total.
                    Dictionary<string, List<int>> dic = new Dictionary<string, List<int>>();
                    foreach (DataRow runRow in dsRunPlan.Tables[0].Rows)
                    {
                        try
                        {
                            string fldKey = runRow["fldKey"].ToString();
                            if (!dic.ContainsKey(fldKey)) {
                                int cs = dsRunPlan.Tables[0].Select("fldKey='"+fldKey+"'").Length;
                                List<int> list = new List<int>();
                                list.Add(0);
                                list.Add(cs);
                                dic.Add(fldKey,list);
                            }
                            //计划规则：1,0|1|2|3|4|5|6   1,1|2|3|4|5|6|7 1,2|3|4|5|6|7|1 1,3|4|5|6|7|1|2 1,4|5|6|7|1|2|3 1,5|6|7|1|2|3|4 1,6|7|1|2|3|4|5 0,1|.. 0,31
                            string _Sequence = runRow["fldSequence"].ToString().Trim();
                            // Sequence 2 is a daily plan. It is skipped when the thread's current
                            // day differs from DateNow's day, as when a long run crosses midnight.
                            // Only the day number is compared.
                            if (_Sequence.Equals("2"))
                            {
                                if (DateNow.Day != DateTime.Now.Day)
                                {
                                    ShowSystemMesg1(db, fldKey + " " + runRow["fldTitle"].ToString() + " 由于跨天取消执行！");
                                    continue;
                                }
                            }
                            // Any other value with '|' after its first character is split: the
                            // first field picks the period type and the second the day. Values
                            // without '|', and period types other than 0 or 1, run on every pass.
                            if (_Sequence.Equals("2") == false && _Sequence.IndexOf('|') > 0)//支持按周按月
                            {
                                int typeT = Convert.ToInt32(_Sequence.Split('|')[0].Trim());
                                int typeN = Convert.ToInt32(_Sequence.Split('|')[1].Trim());
                                if (typeT.Equals(1))//周
                                {
                                    // DayOfWeek numbers Sunday as 0 through Saturday as 6, so
                                    // "1|3" runs only on Wednesday passes.
                                    int wk = (int)DateNow.DayOfWeek;
                                    wk = wk > 7 ? 7 : wk;
                                    if (typeN.Equals(wk))
                                    {
                                        //--继续执行
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else if (typeT.Equals(0))//月
                                {
                                    // 31 means the last day of the month. On the 30th of a 30-day
                                    // month the next day falls in another month, so the plan runs,
                                    // while on the 29th it is skipped.
                                    if (typeN == 31)
                                    {
                                        //等于31代表月底最后一天执行即明天为下个月1号就执行
                                        DateTime kdate= DateNow.AddDays(1);
                                        if (kdate.Month != DateNow.Month)
                                        {
                                            //--继续执行
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Any other number is a day of the month, so "0|15" runs
                                        // on the 15th, and a day the month lacks never matches.
                                        if (typeN.Equals(DateNow.Day))
                                        {
                                            //--继续执行
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                            // Only rows that passed the schedule checks reach this point, so the
                            // progress count covers rows actually started.
                            dic[fldKey][0] = dic[fldKey][0] + 1;
                            ShowSystemMesg1(db, "Timer1开始 " + fldKey + " " + runRow["fldTitle"].ToString() + " ..." + dic[fldKey][0].ToString()+"/"+dic[fldKey][1].ToString()+"...");
                            DateTime _s = DateTime.Now;
                            //------------开始执行
                            if (runRow["fldType"].ToString().Equals("1"))
                            {
                                // fldType 1 calls the stored procedure named in fldRunText with
                                // @PlanGuid, the row's fldGuid parsed as a Guid, and @Date, the
                                // run's DateNow. Any other type runs fldRunText as SQL text
                                // without parameters. A fldGuid that is not a Guid throws and is
                                // handled as a failed row.
                                SqlCommand myCommand = new SqlCommand();
                                myCommand.Connection = conn;
                                myCommand.CommandType = CommandType.StoredProcedure;
                                myCommand.CommandText = runRow["fldRunText"].ToString();
                                // CommandTimeout is in seconds, so 1800000 allows about 20 days
                                // per command. The same limit is used for the text command and the
                                // log insert.
                                myCommand.CommandTimeout = 1800000;
                                SqlParameter param = new SqlParameter("@PlanGuid", new Guid(runRow["fldGuid"].ToString()));
                                myCommand.Parameters.Add(param);
                                SqlParameter paramDate = new SqlParameter("@Date", DateNow);
                                myCommand.Parameters.Add(paramDate);
                                myCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                SqlCommand myCommand = new SqlCommand();
                                myCommand.Connection = conn;
                                myCommand.CommandType = CommandType.Text;
                                myCommand.CommandText = runRow["fldRunText"].ToString();
                                myCommand.CommandTimeout = 1800000;
                                myCommand.ExecuteNonQuery();
                            }
                            TimeSpan _d = DateTime.Now - _s;
                            // Appended to the start line without a new row, so the log shows the
                            // start and the elapsed milliseconds on one line.
                            ShowSystemMesg1(db, "OK 耗时" + _d.TotalMilliseconds.ToString(), false);

                            //---------------------记录执行日志
                            SqlCommand myLogCommand = new SqlCommand();
                            // The insert names no columns, so esPublic_RemindSet_Log must have
                            // exactly these five columns in this order. It runs only after the
                            // plan succeeded, so a failed plan leaves no log row.
                            myLogCommand.Connection = conn;
                            myLogCommand.CommandType = CommandType.Text;
                            myLogCommand.CommandText = "insert into esPublic_RemindSet_Log values(NewID(),@PlanGuid,getdate(),1,'自动执行')";
                            myLogCommand.Parameters.AddWithValue("@PlanGuid", runRow["fldGuid"]);
                            myLogCommand.CommandTimeout = 1800000;
                            myLogCommand.ExecuteNonQuery();
                        }
                        catch (System.Exception err)
                        {
                            // Logs the failing row and reopens the connection if it closed or
                            // broke, so the remaining rows can still run. If reopening throws, the
                            // outer catch ends the whole database run.
                            ShowSystemMesg1(db, runRow["fldRunText"].ToString() + " 异常：" + err.Message);
                            if (conn.State == ConnectionState.Closed)
                            {
                                conn.Open();
                            }
                            else if (conn.State == ConnectionState.Broken)
                            {
                                conn.Close();
                                conn.Open();
                            }
                        }
                    }
                }
                //---------------扫描保存在数据库的日期提醒业务，必要时要写程序扫描计划
                if (DateTime.Now.Hour >= 9)//超过09点才自动执行
                {
                    // Example: with RunHour 1, a database whose plans finish by 08:59 skips the
                    // reminder pass that day, while a RunHour of 9 or later always reaches it.
                    try
                    {
                        // For each active reminder with a procedure, the query derives a window.
                        // fldStart is now plus fldNum days when fldType is 0, otherwise plus
                        // fldNum months. fldEnd is fldStart plus fldDay days, or a fixed
                        // far-future date when fldDay is 0. Example: fldType 0, fldNum 3 and
                        // fldDay 7 give a window from three to ten days ahead.
                        string sqlstr = @"select m.fldGuid,m.fldTitle,s.fldProc,m.fldFieldGuid,m.fldParmValue,m.fldIsOutside
                                                    ,(case m.fldType when 0 then DATEADD(DAY,m.fldNum,GETDATE()) else DATEADD(MONTH,m.fldNum,GETDATE()) end) as fldStart
                                                    ,(case m.fldDay when 0 then CAST('2050-12-31' as datetime) 
					                                    else DATEADD(DAY,m.fldDay,(case m.fldType when 0 then DATEADD(DAY,m.fldNum,GETDATE()) else DATEADD(MONTH,m.fldNum,GETDATE()) end)) end) as fldEnd
                                                    from esPublic_TimeRemind_Main m
                                                    inner join esPublic_TimeRemind_Set s on s.fldGuid=m.fldSetGuid
                                                    inner join esPlatform_NavGroup g on g.fldGuid=s.fldNavGuid
                                                    where m.fldActive=1 and s.fldProc<>'' ";
                        DataTable DS = ExecuteSql(sqlstr, conn, "Table2").Tables[0];
                        foreach (DataRow Row in DS.Rows)
                        {
                            ShowSystemMesg1(db, "正在执行：日期提醒业务 -> " + Row["fldTitle"].ToString());
                            // Each reminder calls esPublicTimeRemindExec with the window as
                            // yyyy-MM-dd HH:mm:ss strings and a literal 0 as the last argument.
                            // One try covers the whole loop, so the first failing reminder stops
                            // the rest for this database.
                            SqlCommand remindCommand = new SqlCommand("exec esPublicTimeRemindExec @Guid,@Proc,@FieldGuid,@Start,@End,@ParmValue, 0", conn);
                            remindCommand.Parameters.AddWithValue("@Guid", Row["fldGuid"].ToString());
                            remindCommand.Parameters.AddWithValue("@Proc", Row["fldProc"].ToString());
                            remindCommand.Parameters.AddWithValue("@FieldGuid", Row["fldFieldGuid"].ToString());
                            remindCommand.Parameters.AddWithValue("@Start", Convert.ToDateTime(Row["fldStart"]).ToString("yyyy-MM-dd HH:mm:ss"));
                            remindCommand.Parameters.AddWithValue("@End", Convert.ToDateTime(Row["fldEnd"]).ToString("yyyy-MM-dd HH:mm:ss"));
                            remindCommand.Parameters.AddWithValue("@ParmValue", Row["fldParmValue"].ToString());
                            remindCommand.ExecuteNonQuery();
                            ShowSystemMesg1(db, " -> OK", false);
                        }
                    }
                    catch (Exception err)
                    {
                        ShowSystemMesg1(db, "日期提醒出错" + err.Message);
                    }
                }
            }
            catch (Exception er)
            {
                ShowSystemMesg1(db, er.Message);
            }
            finally
            {
                // Lowered for every ThreadRun, including those started in direct mode. MainRun
                // resets _NowCount to 0 when queue mode begins and when it ends.
                Interlocked.Decrement(ref _NowCount);
                try
                {
                    if (conn != null && conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                    if (conn != null)
                    {
                        conn.Dispose();
                    }
                    ShowSystemMesg1(db, "Timer1扫描计划执行完成");
                }
                catch (System.Exception err)
                {
                    ShowSystemMesg1(db, "Timer1关闭连接报错：" + err.Message);
                }
            }
        }
        /// <summary>
        /// Runs a forced Timer1 pass on the timer thread, one database at a time. It covers only
        /// plan rows whose fldKey is one of two fixed keys and appears in NowRunTT. Unlike
        /// ThreadRun, it ignores fldSequence, writes no log row, sets no command timeout and does
        /// not reopen the connection after a failed row. It logs to the log folder rather than
        /// log1.
        /// </summary>
        private void NowRun(string NowRunDB, string NowRunTT)
        {
            ShowSystemMesg("系统", "Timer1开始强制执行");
            DateTime DateNow = System.DateTime.Now;
            // Setting mLastRunDate to today also cancels today's daily run when RunHour has not
            // come yet, because the daily check needs a date later than this one.
            mLastRunDate = System.DateTime.Parse(DateNow.ToShortDateString());
            #region 读取配置
            // Server, user and password are reread from Config.ini rather than taken from the
            // fields, so edits made since startup apply here. A blank password is not rejected as
            // it is in start.
            string serverip = IniReadValue("DBServer");
            if (serverip.Equals(""))
            {
                serverip = "(local)";
            }
            string serveruser = IniReadValue("SaUser");
            if (serveruser.Equals(""))
            {
                serveruser = "sa";
            }
            string serverpassword = IniReadValue("SaPass");
            #endregion

            #region 循环
            SqlConnection conn = null;
            // Entries are split on commas without trimming, so "a, b" names " b" with its leading
            // space. Only empty entries are skipped.
            foreach (string db in NowRunDB.Split(new char[1] { ',' }))
            {
                if (db.Equals("").Equals(false))
                {
                    try
                    {
                        ShowSystemMesg(db, "Timer1强制执行：" + db + "...");
                        conn = new SqlConnection("server=" + serverip + ";database=" + db + ";uid=" + serveruser + ";pwd=" + serverpassword + ";");
                        if (conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }
                        else if (conn.State == ConnectionState.Broken)
                        {
                            conn.Close();
                            conn.Open();
                        }
                        //---------------扫描当前为止所有计划
                        SqlDataAdapter sda = new SqlDataAdapter("select fldGuid,fldSequence,fldRunText,fldType,fldKey,fldTitle from esPlatform_RunPlan (nolock) where fldActive=1 and fldKey in ('自动计费','批量划账') order by (case when fldKey='自动计费' then 0 else 1 end)", conn);
                        DataSet ds = new DataSet();
                        sda.Fill(ds, "esPlatform_RunPlan");
                        sda.Dispose();
                        if (ds.Tables.Count > 0)
                        {
                            Dictionary<string, List<int>> dic = new Dictionary<string, List<int>>();
                            foreach (DataRow runRow in ds.Tables[0].Rows)
                            {
                                try
                                {
                                    // IndexOf is a substring test, so a NowRunTT listing both keys
                                    // runs both, and an empty NowRunTT runs nothing.
                                    if (NowRunTT.IndexOf(runRow["fldKey"].ToString()) < 0)
                                    {
                                        continue;
                                    }
                                    string fldKey = runRow["fldKey"].ToString();
                                    if (!dic.ContainsKey(fldKey))
                                    {
                                        int cs = ds.Tables[0].Select("fldKey='" + fldKey + "'").Length;
                                        List<int> list = new List<int>();
                                        list.Add(0);
                                        list.Add(cs);
                                        dic.Add(fldKey, list);
                                    }
                                    dic[fldKey][0] = dic[fldKey][0] + 1;
                                    ShowSystemMesg(db, "Timer1开始 " + fldKey + " " + runRow["fldTitle"].ToString() + " ..." + dic[fldKey][0].ToString() + "/" + dic[fldKey][1].ToString() + "...");
                                    DateTime _s = DateTime.Now;
                                    //------------开始执行
                                    if (runRow["fldType"].ToString().Equals("1"))
                                    {
                                        SqlCommand myCommand = new SqlCommand();
                                        myCommand.Connection = conn;
                                        myCommand.CommandType = CommandType.StoredProcedure;
                                        myCommand.CommandText = runRow["fldRunText"].ToString();
                                        // 0 means no command timeout, unlike the fixed limit
                                        // ThreadRun uses.
                                        myCommand.CommandTimeout = 0;
                                        SqlParameter param = new SqlParameter("@PlanGuid", new Guid(runRow["fldGuid"].ToString()));
                                        myCommand.Parameters.Add(param);
                                        SqlParameter paramDate = new SqlParameter("@Date", DateNow);
                                        myCommand.Parameters.Add(paramDate);
                                        myCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        SqlCommand myCommand = new SqlCommand();
                                        myCommand.Connection = conn;
                                        myCommand.CommandType = CommandType.Text;
                                        myCommand.CommandText = runRow["fldRunText"].ToString();
                                        myCommand.CommandTimeout = 0;
                                        myCommand.ExecuteNonQuery();
                                    }
                                    TimeSpan _d = DateTime.Now - _s;
                                    ShowSystemMesg(db, "OK 耗时" + _d.TotalMilliseconds.ToString(), false);
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg(db, err.Message);
                                }
                            }
                        }
                    }
                    catch (System.Exception er)
                    {
                        ShowSystemMesg(db, er.Message);
                    }
                    finally
                    {
                        try
                        {
                            if (conn != null && conn.State != ConnectionState.Closed)
                            {
                                conn.Close();
                            }
                            if (conn != null)
                            {
                                conn.Dispose();
                            }
                        }
                        catch (System.Exception err)
                        {
                            ShowSystemMesg(db, "Timer1关闭连接报错：" + err.Message);
                        }
                    }
                }
            }
            #endregion
            ShowSystemMesg("系统", "Timer1强制执行完成");
        }
        #endregion

        #region Timer2
        /// <summary>
        /// Databases already handled in Timer2's current throttled pass. It is cleared once the
        /// pass has covered every database.
        /// </summary>
        private List<string> _dbListT2 = new List<string>();
        /// <summary>
        /// Counts, per database, the Timer2 ticks on which the database was skipped because its
        /// previous scan was still listed in _lisdb.
        /// </summary>
        private Dictionary<string, int> _noDbli = new Dictionary<string, int>();
        /// <summary>
        /// Timer2 tick. It makes sure the shared conTimer2 to Master is open, builds the database
        /// list, releases long-stuck entries, then starts ThreadRun2 threads. Below 100 databases
        /// every free one starts each tick. From 100 on, the period drops to one minute and at most
        /// ten new scans start per tick until all are covered, and then Interval2 is restored.
        /// </summary>
        private void mTimer2_Elapsed(object sender, ElapsedEventArgs e)
        {
            ShowSystemMesg("", "Timer2开始…");
            try
            {
                List<string> _lisdb1 = new List<string>();
                #region 读取追加数据库
                // MultipleActiveResultSets lets the many ThreadRun2 threads keep results open on
                // this one connection at the same time. If opening fails, the whole tick is
                // skipped.
                if (conTimer2 == null || conTimer2.State == ConnectionState.Closed)
                {
                    ShowSystemMesg("", "conTimer2状态关闭，重新连接…");
                    try
                    {
                        conTimer2 = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                        if (conTimer2.State == ConnectionState.Closed)
                        {
                            conTimer2.Open();
                        }
                        else if (conTimer2.State == ConnectionState.Broken)
                        {
                            conTimer2.Close();
                            conTimer2.Open();
                        }
                    }
                    catch (System.Exception err)
                    {
                        ShowSystemMesg("", "conTimer2连接出错…" + err.Message);
                        return;
                    }
                }
                if (dbList.Equals(""))
                {
                    DataSet ds = new DataSet();
                    SqlDataAdapter adapter = new SqlDataAdapter("SELECT Name FROM SysDatabases where name not in ('master','tempdb','model','msdb')", conTimer2);
                    adapter.Fill(ds, "SysDatabases");
                    adapter.Dispose();
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (row[0].ToString().ToUpper().StartsWith("ESUAP3_") && row[0].ToString().ToUpper().IndexOf("_FILE") < 0)
                            {
                                _lisdb1.Add(row[0].ToString().Trim());
                            }
                        }
                    }
                }
                else
                {
                    foreach (string tmpdb in dbList.Split(new char[1] { ',' }))
                    {
                        if (tmpdb.Trim().Equals("").Equals(false))
                        {
                            _lisdb1.Add(tmpdb.Trim());
                        }
                    }
                }
                #endregion
                #region 跳过超过5次的数据库重新允许执行，防止卡住
                // A copy of the keys is iterated because the loop writes to the dictionary.
                // Example: a scan that never ends is counted on each skipped tick. When its count
                // reaches 6, it is removed from _lisdb here and started again on this same tick,
                // with its count reset to 0.
                foreach (string tmpdb in new List<string>(_noDbli.Keys))
                {
                    if (_noDbli[tmpdb] > 5)
                    {
                        _lisdb.Remove(tmpdb);
                        _noDbli[tmpdb] = 0;
                    }
                }
                #endregion
                // Normal mode. A database already in _lisdb is counted as skipped. Any other
                // database is marked in _lisdb and gets a thread unless it is a quality database,
                // whose mark is removed when the ThreadRun2 started by mTimer2_pz finishes.
                if (_lisdb1.Count < 100)
                {
                    ThreadStart Listen = null;
                    foreach (string db in _lisdb1)
                    {
                        if (db.Trim().Equals("").Equals(false))
                        {
                            if (_lisdb.Contains(db))
                            {
                                if (!_noDbli.ContainsKey(db))
                                {
                                    _noDbli.Add(db, 1);
                                }
                                else
                                {
                                    _noDbli[db] = _noDbli[db] + 1;
                                }
                            }
                            else
                            {
                                _lisdb.Add(db);
                                //此处排除品质数据库，在mTimer2_pz_Elapsed线程中执行
                                if (!_lisPz.Contains(db))
                                {
                                    Listen = new ThreadStart(
                                        () =>
                                        {
                                            ThreadRun2(dbServer, db, SaUser, saPass);
                                        }
                                        );
                                    Thread trd = new Thread(Listen);
                                    trd.Start();
                                    // A one-second gap between starts, so 40 databases keep this
                                    // tick busy for about 40 seconds.
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Throttled mode does not use _lisdb. _dbListT2 alone tracks progress, and the
                    // one-minute period holds until the pass completes.
                    mTimer2.Interval = 60000;
                    if (_dbListT2.Count == 0) {
                        ShowSystemMesg("系统", "Timer2 执行数量大于100，临时限制修改频率为1分钟，每分钟开启10个任务");
                    }
                    int i1 = 0;
                    ThreadStart Listen = null;
                    foreach (string db in _lisdb1)
                    {
                        if (!_dbListT2.Contains(db))
                        {
                            // Quality databases are marked as handled at once, without a thread,
                            // so they never count toward the ten per tick.
                            if (_lisPz.Contains(db))
                            {
                                _dbListT2.Add(db);
                                //此处排除品质数据库，在mTimer2_pz_Elapsed线程中执行
                            }
                            else
                            {
                                // i1 runs from 0 through 9, so up to 10 new threads start per
                                // tick. Example: 150 non-quality databases take 15 one-minute
                                // ticks.
                                if (i1 < 10)
                                {
                                    _dbListT2.Add(db);
                                    Listen = new ThreadStart(
                                        () =>
                                        {
                                            ThreadRun2(dbServer, db, SaUser, saPass);
                                        }
                                        );
                                    Thread trd = new Thread(Listen);
                                    trd.Start();
                                    System.Threading.Thread.Sleep(1000);
                                }
                                // i1 also counts databases past the tenth. Those are left unmarked
                                // and picked up on later ticks.
                                i1++;
                            }
                        }
                    }
                    ShowSystemMesg("系统", "Timer2 任务数：" + _dbListT2.Count.ToString() + "/" + _lisdb1.Count.ToString());
                    // Example: with 150 databases, 20 of them quality, the first tick marks the 20
                    // and starts 10. Thirteen ticks in all cover the 130 others, and then the
                    // period returns to Interval2.
                    if (_dbListT2.Count >= _lisdb1.Count)
                    {
                        _dbListT2.Clear();
                        mTimer2.Interval = Convert.ToInt32(_Interval2);
                        ShowSystemMesg("系统", "Timer2 限制解除，恢复频率" + Convert.ToString(Convert.ToInt32(_Interval2) / 60000) + "分钟");
                    }
                }
            }
            catch (System.Exception err)
            {
                ShowSystemMesg("系统", "Timer2 " + err.Message);
                // Only an error whose message contains that fixed text drops conTimer2, so the
                // next tick creates a fresh connection. Other errors keep it.
                if (err.Message.IndexOf("当前状态为打开") != -1)
                {
                    ShowSystemMesg("系统", "Timer2 关闭连接");
                    if (conTimer2 != null && conTimer2.State != ConnectionState.Closed)
                    {
                        conTimer2.Close();
                    }
                    if (conTimer2 != null)
                    {
                        conTimer2.Dispose();
                    }
                    conTimer2 = null;
                }
            }
            ShowSystemMesg("", "Timer2结束…");
        }
        /// <summary>
        /// Scans one database's RemindSet rows with fldEnable=1 and runs each through
        /// esPublic_GetSelRemindRun. Quality databases (those in _lisPz, filled by chkPzDB before
        /// any timer starts) use their own pzCon connection, and the others share conTimer2. Both
        /// connect to Master, so every object is named as db.dbo.
        /// </summary>
        private void ThreadRun2(string dbServer, string db, string SaUser, string saPass)
        {
            // A blank name returns at once, before anything is logged.
            if (db.Trim() == "")
            {
                return;
            }
            ShowSystemMesg(db, "Timer2开始扫描…");
            if (!_lisPz.Contains(db))
            {
                #region 检查数据库连接
                // The shared connection is recreated here, as in mTimer2_Elapsed, when it is
                // missing or closed. A failed open is logged, and the scan below proceeds with
                // conTimer2 as it is.
                if (conTimer2 == null || conTimer2.State == ConnectionState.Closed)
                {
                    try
                    {
                        conTimer2 = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                        if (conTimer2.State == ConnectionState.Closed)
                        {
                            conTimer2.Open();
                        }
                        else if (conTimer2.State == ConnectionState.Broken)
                        {
                            conTimer2.Close();
                            conTimer2.Open();
                        }
                    }
                    catch (System.Exception err)
                    {
                        ShowSystemMesg(db, "Timer2连接数据库异常…" + err.Message);
                    }
                }
                // A broken shared connection is closed and reopened before use.
                if (conTimer2.State == ConnectionState.Broken)
                {
                    conTimer2.Close();
                    conTimer2.Open();
                }
                #endregion
            }
            // conn1 starts as the shared connection and is switched to the database's own pzCon
            // entry for quality databases.
            SqlConnection conn1 = conTimer2;
            if (_lisPz.Contains(db))
            {
                // pzCon entries are created closed by mTimer2_pz, so the first scan opens them
                // here. A failed open is logged, and the scan below then ends as an error.
                conn1 = pzCon[db];
                try
                {
                    if (conn1.State == ConnectionState.Closed)
                    {
                        conn1.Open();
                    }
                    else if (conn1.State == ConnectionState.Broken)
                    {
                        conn1.Close();
                        conn1.Open();
                    }
                }
                catch (System.Exception err)
                {
                    ShowSystemMesg(db, "Timer2连接数据库异常…" + err.Message);
                }
            }
            DateTime time1 = System.DateTime.Now;
            try
            {
                // The database name is spliced into the three-part name because the connection is
                // on Master. A row qualifies when fldEnable is 1, its start time is at least one
                // minute in the past, and its end date is either the fixed sentinel or not yet
                // passed.
                SqlDataAdapter adapter = new SqlDataAdapter("select fldGuid,fldPrc,fldEnable from " + db + ".dbo.esPublic_RemindSet (nolock) where fldPrc <> '' and fldEnable=1 "
                    + " and DATEADD(MINUTE,1,fldStartDate)<=@now and (fldEndDate = '1900-1-1' or @now<=fldEndDate) ", conn1);
                // @now comes from this machine's clock, not the server's.
                adapter.SelectCommand.Parameters.AddWithValue("@now", System.DateTime.Now);
                adapter.SelectCommand.CommandTimeout = 0;
                DataSet dt = new DataSet();
                adapter.Fill(dt, "esPublic_RemindSet");
                adapter.Dispose();
                if (dt.Tables.Count < 1)
                {
                    ShowSystemMesg(db, "Timer2 Tables.Count = 0…");
                    return;
                }
                // Results are sorted into three comma-terminated strings: OK, outside the schedule
                // window (a result containing a fixed text), and anything else together with its
                // result text.
                string strChkGuids = "";
                string strChkGuids2 = "";
                string strChkGuids3 = "";
                int recCount = dt.Tables[0].Rows.Count;
                ShowSystemMesg(db, "Timer2 任务数：" + recCount.ToString());//不显示单个记录语句
                foreach (DataRow row in dt.Tables[0].Rows)
                {
                    string w = row["fldGuid"].ToString();
                    DateTime time = System.DateTime.Now;
                    try
                    {
                        // time1 is reset per row, so the elapsed time in an error line covers only
                        // that row.
                        time1 = System.DateTime.Now;
                        SqlCommand myCommand = new SqlCommand();
                        myCommand.Connection = conn1;
                        myCommand.CommandType = CommandType.StoredProcedure;
                        // Each row goes through the database's own esPublic_GetSelRemindRun with
                        // the row's Guid, this moment, the procedure name and fldEnable as
                        // @isenble.
                        myCommand.CommandText = db + ".dbo.esPublic_GetSelRemindRun";
                        myCommand.CommandTimeout = 0;
                        SqlParameter param = new SqlParameter("@PlanGuid", new Guid(w));
                        myCommand.Parameters.Add(param);
                        SqlParameter param1 = new SqlParameter("@Date", time);
                        myCommand.Parameters.Add(param1);
                        // A fldPrc containing a dot is passed as written. Otherwise it is
                        // qualified with this database, so sp_X in database D becomes D.dbo.sp_X.
                        SqlParameter param2 = new SqlParameter("@Proc", ((row["fldPrc"].ToString().Contains(".")) ? row["fldPrc"].ToString() : db + ".dbo." + row["fldPrc"].ToString()));
                        myCommand.Parameters.Add(param2);
                        SqlParameter param3 = new SqlParameter("@isenble", Convert.ToInt32(row["fldEnable"]));
                        myCommand.Parameters.Add(param3);
                        SqlDataAdapter adapter2 = new SqlDataAdapter(myCommand);
                        DataSet dt2 = new DataSet();
                        adapter2.Fill(dt2, "tempdt");
                        string result = "";
                        if (dt2.Tables.Count > 0 && dt2.Tables[0].Rows.Count > 0) {
                            // Only the first column of the first row counts. A procedure that
                            // returns no rows gives an empty result, which lands in the third
                            // group.
                            result = dt2.Tables[0].Rows[0][0].ToString();
                        }
                        adapter2.Dispose();
                        if (result == "OK") {
                            strChkGuids = strChkGuids + w + ",";
                        }
                        else if (result.IndexOf("不在计划执行时间范围内") != -1)
                        {
                            strChkGuids2 = strChkGuids2 + w + ",";
                        }
                        else
                        {
                            strChkGuids3 = strChkGuids3 + w + " " + result + ",";
                        }
                    }
                    catch (System.Exception err)
                    {
                        TimeSpan _t = System.DateTime.Now - time1;
                        ShowSystemMesg(db, "exec " + (row["fldPrc"].ToString().Contains(".") ? row["fldPrc"].ToString() : db + ".dbo." + row["fldPrc"].ToString()) + " '" + w + "','" + time.ToString("yyyy-MM-dd HH:mm:ss") + "' 耗时" + _t.TotalMilliseconds.ToString() + " 异常：" + err.Message);
                        // Only errors whose message contains both fixed words trigger a reconnect.
                        // A quality database gets a new pzCon entry, and any other replaces the
                        // shared conTimer2, which other running threads also use. Either way,
                        // conn1 points at the new connection for the remaining rows.
                        if (err.Message.IndexOf("连接") != -1 && err.Message.IndexOf("错误") != -1)
                        {
                            ShowSystemMesg(db, "Timer2尝试重新连接");
                            try
                            {
                                if (_lisPz.Contains(db))
                                {
                                    if (pzCon[db] != null && pzCon[db].State != ConnectionState.Closed)
                                    {
                                        pzCon[db].Close();
                                    }
                                    if (pzCon[db] != null)
                                    {
                                        pzCon[db].Dispose();
                                    }
                                    pzCon[db] = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                                    if (pzCon[db].State == ConnectionState.Closed)
                                    {
                                        pzCon[db].Open();
                                    }
                                    else if (pzCon[db].State == ConnectionState.Broken)
                                    {
                                        pzCon[db].Close();
                                        pzCon[db].Open();
                                    }
                                    conn1 = pzCon[db];
                                }
                                else
                                {
                                    if (conTimer2 != null && conTimer2.State != ConnectionState.Closed)
                                    {
                                        conTimer2.Close();
                                    }
                                    if (conTimer2 != null)
                                    {
                                        conTimer2.Dispose();
                                    }
                                    conTimer2 = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                                    if (conTimer2.State == ConnectionState.Closed)
                                    {
                                        conTimer2.Open();
                                    }
                                    else if (conTimer2.State == ConnectionState.Broken)
                                    {
                                        conTimer2.Close();
                                        conTimer2.Open();
                                    }
                                    conn1 = conTimer2;
                                }
                                ShowSystemMesg(db, "Timer2重新连接成功");
                            }
                            catch (System.Exception err1)
                            {
                                ShowSystemMesg(db, "Timer2尝试重新连接异常…" + err1.Message);
                                // Returning here skips the _lisdb removal at the end, so the
                                // database stays marked until mTimer2_Elapsed releases it after
                                // more than five skipped ticks.
                                return;
                            }
                        }
                    }
                }
                // Each count is the number of comma-separated parts minus one for the trailing
                // comma, so "a,b," gives 2 and an empty string gives 0.
                ShowSystemMesg(db, "成功" + Convert.ToString((strChkGuids.Split(new char[1] { ',' }).Length - 1)) + "：由于量大暂时隐藏，如果需要修改程序|不在范围内" + Convert.ToString(strChkGuids2.Split(new char[1] { ',' }).Length - 1) + "：隐藏|异常" + Convert.ToString(strChkGuids3.Split(new char[1] { ',' }).Length - 1) + "：隐藏");
            }
            catch (Exception err)
            {
                ShowSystemMesg(db, err.Message);
            }
            // Clears the mark set by mTimer2_Elapsed, so the next tick can scan this database
            // again. Scan errors are caught above, so this also runs after them.
            if (_lisdb.Contains(db))
            {
                _lisdb.Remove(db);
            }
            ShowSystemMesg(db, "Timer2结束扫描…");
        }
        #endregion
        #region 品质数据库
        /// <summary>
        /// One connection per quality database, created by mTimer2_pz and opened by ThreadRun2,
        /// whose threads read and replace entries while the timer adds more.
        /// </summary>
        private ConcurrentDictionary<string, SqlConnection> pzCon = new ConcurrentDictionary<string, SqlConnection>();
        /// <summary>
        /// Runs once from start. It connects to Master, lists databases with the fixed prefix, and
        /// marks as quality each one holding an enabled RemindSet row whose fldPrc is
        /// sp_esFacility_GenerateInfo. It also collects every matching name into a comma-terminated
        /// string, e.g. "A,B,", which becomes dbList when the setting was blank.
        /// </summary>
        private void chkPzDB()
        {
            ShowSystemMesg("系统", "检查使用了品质的数据库");
            string result = "";
            string result2 = "";
            #region 检查数据库连接
            SqlConnection conn = null;
            DataSet ds = new DataSet();
            try
            {
                conn = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";");
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                else if (conn.State == ConnectionState.Broken)
                {
                    conn.Close();
                    conn.Open();
                }
                SqlDataAdapter adapter = new SqlDataAdapter("SELECT Name FROM SysDatabases where name not in ('master','tempdb','model','msdb')", conn);
                adapter.Fill(ds, "SysDatabases");
                adapter.Dispose();
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        if (row[0].ToString().ToUpper().StartsWith("ESUAP3_") && row[0].ToString().ToUpper().IndexOf("_FILE") < 0)
                        {
                            string dbtmp = row[0].ToString().Trim();
                            result2 = result2 + dbtmp + ",";
                            string sqlselect = "select top 1 1 from " + dbtmp + ".dbo.esPublic_RemindSet where fldEnable=1 and fldPrc='sp_esFacility_GenerateInfo'";
                            // A database that can't be read is logged and passed over, so the
                            // rest are still checked.
                            try
                            {
                                SqlDataAdapter adapter1 = new SqlDataAdapter(sqlselect, conn);
                                DataSet ds1 = new DataSet();
                                adapter1.Fill(ds1, "SysDatabases1");
                                adapter1.Dispose();
                                if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                                {
                                    _lisPz.Add(dbtmp);
                                    result = result + dbtmp + ",";
                                }
                            }
                            catch (System.Exception err)
                            {
                                ShowSystemMesg(dbtmp, "检查品质数据库出错" + err.Message);
                            }
                        }
                    }
                }
                //没有设置默认检查所有客户库
                if (dbList == "")
                {
                    // From here on, Timer1, Timer2 and Timer4 use this fixed list instead of
                    // discovering databases on each tick, so a database added later is seen only
                    // after a restart.
                    dbList = result2;
                }
            }
            catch (System.Exception err)
            {
                // A failed connect or listing leaves _lisPz empty and dbList unchanged, and start
                // carries on creating the timers.
                ShowSystemMesg("系统", "检查品质数据库出错" + err.Message);
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
            #endregion

            ShowSystemMesg("系统", "检查结束 品质数据库：" + result);
        }
        /// <summary>
        /// Every five minutes, starts one ThreadRun2 per quality database, each on its own pzCon
        /// connection. It does not consult _lisdb, so a new scan starts on every tick even while
        /// the previous scan of that database is still running.
        /// </summary>
        private void mTimer2_pz_Elapsed(object sender, ElapsedEventArgs e)
        {
            ShowSystemMesg("", "mTimer2_pz开始…");
            try
            {
                ThreadStart Listen = null;
                foreach (string db in _lisPz)
                {
                    if (db.Trim().Equals("").Equals(false))
                    {
                        // The connection is created closed, once per database, and kept for later
                        // ticks. ThreadRun2 opens it and may replace it after a connection error.
                        if (!pzCon.ContainsKey(db))
                        {
                            pzCon.TryAdd(db, new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;"));
                        }
                        Listen = new ThreadStart(
                            () =>
                            {
                                ThreadRun2(dbServer, db, SaUser, saPass);
                            }
                            );
                        Thread trd = new Thread(Listen);
                        trd.Start();
                        // A one-second gap between thread starts, as in the other timers.
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            catch (System.Exception err)
            {
                ShowSystemMesg("系统", "mTimer2_pz " + err.Message);
            }
            ShowSystemMesg("", "mTimer2_pz结束…");
        }
        #endregion

        #region Timer3 磁盘和CPU
        /// <summary>
        /// Every five minutes, builds the per-drive free:total list and the CPU reading. It passes
        /// them, with serverID, diskName, the current time as text and a fixed "0", to
        /// GetClientServerInfo. Example: ready drives C:\ and D:\ give diskName "CD" and disksize
        /// "50:100\20:200\".
        /// </summary>
        private void mTimer3_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Reset first because GetAllDiskInfo appends to it. Timer5's checkdisk handling
                // resets and fills the same field.
                diskName = "";//本地服务器所有物理磁盘
                DateTime t1 = System.DateTime.Now;
                //本地磁盘信息
                string disksize = "";
                string cpusize = "0";

                //发送磁盘信息
                try
                {
                    // A drive that is not ready gives "0:0". Any other read error throws and ends
                    // the loop. The catch logs it, and disksize keeps only the drives read before
                    // it.
                    string[] str = Directory.GetLogicalDrives();
                    foreach (string s in str)
                    {
                        disksize = disksize + this.GetAllDiskInfo(s) + "\\";
                    }
                    TimeSpan _d = System.DateTime.Now - t1;
                    ShowSystemMesg("mTimer3", "耗时" + _d.TotalMilliseconds.ToString());
                }
                catch (System.Exception)
                {
                    TimeSpan _d = System.DateTime.Now - t1;
                    ShowSystemMesg("mTimer3", "未找到磁盘信息 耗时" + _d.TotalMilliseconds.ToString());
                }
                //发送CPU信息
                {
                    // getCPUInfo keeps sampling until the load rounds above zero, so on an idle
                    // machine this call can wait many 100 ms rounds before the report is sent.
                    string cpuValue = getCPUInfo();
                    mSystemService.GetClientServerInfo(serverID, diskName, disksize, cpuValue, System.DateTime.Now.ToString(), cpusize);
                    diskName = "";
                }
            }
            catch (System.Exception err)
            {
                ShowSystemMesg("mTimer3", err.Message);
            }
        }
        /// <summary>
        /// Returns free and total size in GiB with one decimal. Example: 53687091200 free and
        /// 107374182400 total bytes give "50:100". A drive not found or not ready gives "0:0". It
        /// also appends the letter, with ":\" removed, to diskName.
        /// </summary>
        public string GetAllDiskInfo(string HardDiskName)
        {
            double free = 0.0;
            double size = 0.0;
            // DriveInfo names have the form C:\, matching the strings from
            // Directory.GetLogicalDrives, so plain equality finds the drive.
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.Name == HardDiskName && drive.IsReady)
                {
                    //右边可用空间
                    free = drive.TotalFreeSpace / (1024.0 * 1024 * 1024);
                    //左边总空间
                    size = drive.TotalSize / (1024.0 * 1024 * 1024);
                    break;
                }
            }
            diskName += HardDiskName.Replace(":\\", "");
            // Math.Round uses banker's rounding at a midpoint, and ToString follows the current
            // culture, so a culture with a decimal comma produces text such as 50,5:100.
            free = Math.Round(free, 1);
            size = Math.Round(size, 1);
            return free.ToString() + ":" + size.ToString();
        }
        /// <summary>
        /// Returns total size only, in GiB with one decimal, or "0" when no ready drive has that
        /// name.
        /// </summary>
        public string GetAllDiskSize(string HardDiskName)
        {
            // Same lookup as GetAllDiskInfo but without a break, so the last ready drive with that
            // name wins. It leaves diskName alone.
            double size = 0.0;
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.Name == HardDiskName && drive.IsReady)
                {
                    //左边总空间
                    size = drive.TotalSize / (1024.0 * 1024 * 1024);
                }
            }
            size = Math.Round(size, 1);
            return size.ToString();
        }
        /// <summary>
        /// 获取cpu使用率
        /// </summary>
        /// <returns></returns>
        private string getCPUInfo()
        {
            // The first NextValue of a new counter returns 0, so the counter is sampled every 100
            // ms until a value rounds to at least 1. The result keeps at most the first four
            // characters, e.g. 12.3456 becomes "12.3 %" and 5 becomes "5 %".
            PerformanceCounter cpuCounter;
            // The _Total instance covers all processors together.
            cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            float cpuValue = 0;
            do
            {
                System.Threading.Thread.Sleep(100);
                cpuValue = cpuCounter.NextValue();
            } while (Convert.ToInt32(cpuValue) <= 0);
            return cpuValue.ToString().Substring(0, Math.Min(4, cpuValue.ToString().Length)) + " %";
        }
        #endregion
        /// <summary>
        /// Timer4 tick, fired on Interval2. Like Timer2, it uses a shared Master connection with
        /// MultipleActiveResultSets, here conTimer4, and the same database list. It has no
        /// throttling, no skip counter and no quality split: every listed database not still in
        /// _lisdb4 gets a ThreadRun4 thread, one second apart.
        /// </summary>
        private void mTimer4_Elapsed(object sender, ElapsedEventArgs e)
        {
            ShowSystemMesg("", "Timer4开始…");
            try
            {
                List<string> _lisdb1 = new List<string>();
                #region 读取追加数据库

                if (conTimer4 == null || conTimer4.State == ConnectionState.Closed)
                {
                    try
                    {
                        conTimer4 = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                        if (conTimer4.State == ConnectionState.Closed)
                        {
                            conTimer4.Open();
                        }
                        else if (conTimer4.State == ConnectionState.Broken)
                        {
                            conTimer4.Close();
                            conTimer4.Open();
                        }
                    }
                    catch (System.Exception err)
                    {
                        // Rethrown to the outer catch, which logs it and skips this tick.
                        throw err;
                    }
                }

                if (dbList.Equals(""))
                {
                    DataSet ds = new DataSet();
                    SqlDataAdapter adapter = new SqlDataAdapter("SELECT Name FROM SysDatabases where name not in ('master','tempdb','model','msdb')", conTimer4);
                    adapter.Fill(ds, "SysDatabases");
                    adapter.Dispose();
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (row[0].ToString().ToUpper().StartsWith("ESUAP3_") && row[0].ToString().ToUpper().IndexOf("_FILE") < 0)
                            {
                                _lisdb1.Add(row[0].ToString().Trim());
                            }
                        }
                    }
                }
                else
                {
                    foreach (string tmpdb in dbList.Split(new char[1] { ',' }))
                    {
                        if (tmpdb.Trim().Equals("").Equals(false))
                        {
                            _lisdb1.Add(tmpdb.Trim());
                        }
                    }
                }
                #endregion
                ThreadStart Listen = null;
                    foreach (string db in _lisdb1)
                    {
                        // A database whose previous Timer4 scan has not finished is still in
                        // _lisdb4 and is skipped. It is retried on the first tick after its
                        // ThreadRun4 ends.
                        if (!_lisdb4.Contains(db))
                        {
                            _lisdb4.Add(db);
                            Listen = new ThreadStart(
                                () =>
                                {
                                    ThreadRun4(dbServer, db, SaUser, saPass);
                                }
                                );
                            Thread trd = new Thread(Listen);
                            trd.Start();
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
            }
            catch (System.Exception err)
            {
                ShowSystemMesg("系统4", err.Message);
            }
            ShowSystemMesg("", "Timer4结束…");
        }
        /// <summary>
        /// Scans one database's RemindSet rows with fldEnable=2 through esPublic_GetSelRemindRun on
        /// the shared conTimer4. Unlike ThreadRun2, it has no one-minute start delay, no reconnect
        /// after a failed row, and it logs only OK results, each with its elapsed milliseconds. The
        /// finally block always removes the database from _lisdb4.
        /// </summary>
        private void ThreadRun4(string dbServer, string db, string SaUser, string saPass)
        {
            ShowSystemMesg(db, "Timer4开始扫描…");
            if (conTimer4 == null || conTimer4.State == ConnectionState.Closed)
            {
                try
                {
                    conTimer4 = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";MultipleActiveResultSets=true;");
                    if (conTimer4.State == ConnectionState.Closed)
                    {
                        conTimer4.Open();
                    }
                    else if (conTimer4.State == ConnectionState.Broken)
                    {
                        conTimer4.Close();
                        conTimer4.Open();
                    }
                }
                catch (System.Exception err)
                {
                    ShowSystemMesg(db, "Timer4连接数据库异常…" + err.Message);
                }
            }
            // If the open above failed, conn1 is closed. SqlDataAdapter.Fill opens a closed
            // connection itself and closes it again afterwards, so each Fill below then does its
            // own open and close.
            SqlConnection conn1 = conTimer4;
            DateTime time1 = System.DateTime.Now;
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter("select fldGuid,fldPrc,fldEnable from " + db + ".dbo.esPublic_RemindSet (nolock) where fldPrc <> '' and fldEnable=2 "
                    + " and fldStartDate<=@now and (fldEndDate = '1900-1-1' or @now<=fldEndDate) ", conn1);
                adapter.SelectCommand.Parameters.AddWithValue("@now", System.DateTime.Now);
                adapter.SelectCommand.CommandTimeout = 0;
                DataSet dt = new DataSet();
                adapter.Fill(dt, "esPublic_RemindSet");
                adapter.Dispose();
                // The task count is logged before the table check, as 0 when no table came back.
                ShowSystemMesg(db, "Timer4任务数：" + (dt.Tables.Count > 0 ? dt.Tables[0].Rows.Count : 0).ToString());//不显示单个记录语句
                if (dt.Tables.Count < 1)
                {
                    return;
                }
                foreach (DataRow row in dt.Tables[0].Rows)
                {
                    string w = row["fldGuid"].ToString();
                    DateTime time = System.DateTime.Now;
                    try
                    {
                        time1 = System.DateTime.Now;
                        SqlCommand myCommand = new SqlCommand();
                        myCommand.Connection = conn1;
                        myCommand.CommandType = CommandType.StoredProcedure;
                        myCommand.CommandText = db + ".dbo.esPublic_GetSelRemindRun";
                        myCommand.CommandTimeout = 0;
                        SqlParameter param = new SqlParameter("@PlanGuid", new Guid(w));
                        myCommand.Parameters.Add(param);
                        SqlParameter param1 = new SqlParameter("@Date", time);
                        myCommand.Parameters.Add(param1);
                        // Same qualification rule as ThreadRun2: a dotted fldPrc is used as
                        // written, and any other is prefixed with the database and dbo.
                        SqlParameter param2 = new SqlParameter("@Proc", ((row["fldPrc"].ToString().Contains(".")) ? row["fldPrc"].ToString() : db + ".dbo." + row["fldPrc"].ToString()));
                        myCommand.Parameters.Add(param2);
                        SqlParameter param3 = new SqlParameter("@isenble", Convert.ToInt32(row["fldEnable"]));
                        myCommand.Parameters.Add(param3);

                        SqlDataAdapter adapter2 = new SqlDataAdapter(myCommand);
                        DataSet dt2 = new DataSet();
                        adapter2.Fill(dt2, "tempdt");
                        string result = "";
                        if (dt2.Tables.Count > 0 && dt2.Tables[0].Rows.Count > 0)
                        {
                            result = dt2.Tables[0].Rows[0][0].ToString();
                        }
                        adapter2.Dispose();
                        TimeSpan _t = System.DateTime.Now - time1;
                        // Results other than OK, including an empty one, are not logged. Only the
                        // exceptions below are.
                        if (result == "OK")
                        {
                            ShowSystemMesg(db, "T4:" + row["fldGuid"].ToString()+" "+result + " 耗时" + _t.TotalMilliseconds.ToString());
                        }
                    }
                    catch (System.Exception err)
                    {
                        TimeSpan _t = System.DateTime.Now - time1;
                        ShowSystemMesg(db, "T4:exec " + db + ".dbo.esPublic_GetSelRemindRun '" + w + "','" + time.ToString("yyyy-MM-dd HH:mm:ss") + "','" + row["fldPrc"].ToString() + "' 耗时" + _t.TotalMilliseconds.ToString() + " 异常：" + err.Message);
                    }
                }
            }
            catch (Exception err)
            {
                ShowSystemMesg(db, err.Message);
            }
            finally
            {
                ShowSystemMesg(db, "Timer4结束扫描…");
                if (_lisdb4.Contains(db))
                {
                    _lisdb4.Remove(db);
                }
            }
        }
        /// <summary>
        /// Every five seconds, handles the .txt files in the PoolDetect folder one at a time, with
        /// a half-second pause after each. The file name without .txt is the request key. checkdisk
        /// keys report disks, cleardisk plus a letter cleans that drive, and any other key matching
        /// a subfolder of the same name starts or recycles the IIS application pool of that name.
        /// Files matching none of these stay in place and are seen again on every tick.
        /// </summary>
        private void mTimer5_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    foreach (FileInfo file in mDetectPath.GetFiles("*.txt"))
                    {
                        // Every ".txt" in the name is removed, so cleardiskD.txt gives the key
                        // cleardiskD.
                        string key = file.Name.Replace(".txt", "");
                        #region 清理磁盘
                        // Any key starting with checkdisk triggers the report. The request file is
                        // deleted before the work, so a failure is reported once and not retried.
                        if (key.StartsWith("checkdisk"))
                        {
                            try
                            {

                                file.Delete();

                                diskName = "";//本地服务器所有物理磁盘
                                //本地磁盘信息
                                string disksize = "";
                                string[] str = Directory.GetLogicalDrives();
                                foreach (string s in str)
                                {
                                    disksize = disksize + this.GetAllDiskInfo(s) + "\\";
                                }

                                // The reply joins diskName and disksize with @, e.g.
                                // CD@50:100\20:200\, under the request key. A failure sends the
                                // error text under the same key instead.
                                mSystemService.SubmitReloadIIS(key, diskName + "@" + disksize);
                                ShowSystemMesg("系统5", "提取磁盘信息成功：" + diskName + "@" + disksize);

                            }
                            catch (System.Exception err)
                            {
                                mSystemService.SubmitReloadIIS(key, "提取磁盘信息失败：" + err.Message);
                                ShowSystemMesg("系统5", "提取磁盘信息失败：" + err.Message);
                            }
                        }
                        #endregion
                        #region 清理某盘
                        else if (key.StartsWith("cleardisk"))
                        {
                            // Deleted before the ten-minute check, so a refused request is gone
                            // and must be made again.
                            file.Delete();
                            // The rest of the key is the drive letter, so cleardiskC gives C. Only
                            // C, D and E match any cleanup step below, and other letters just get
                            // the start and finish messages. The comparisons are case-sensitive,
                            // so a lower-case letter matches none.
                            string diskname = key.Replace("cleardisk", "");
                            // Example: a repeat for C 3.6 minutes after the last accepted one is
                            // refused with Convert.ToInt32(6.4) = 6 minutes left. The return ends
                            // the whole tick, so further files wait for the next tick.
                            if (LastClearTime.ContainsKey(diskname))
                            {
                                TimeSpan time = System.DateTime.Now.Subtract(LastClearTime[diskname]);
                                if (time.TotalMinutes < 10)
                                {
                                    string reply = "10分钟内不允许重复清理，还剩余：" + Convert.ToInt32(10 - time.TotalMinutes).ToString() + "分钟。";
                                    mSystemService.SubmitReloadIIS(key, reply);
                                    ShowSystemMesg("系统5", reply);
                                    return;
                                }
                                // The time is updated only for an accepted request, so refused
                                // repeats do not extend the wait.
                                LastClearTime[diskname] = System.DateTime.Now;
                            }
                            else {
                                LastClearTime.Add(diskname, System.DateTime.Now);
                            }
                            // The acknowledgement is sent before any cleanup starts. The steps
                            // then run on this timer thread, each in its own try, so a failed step
                            // does not stop the later ones.
                            mSystemService.SubmitReloadIIS(key, diskname+"盘开始清理，请30秒后尝试。");
                            ShowSystemMesg("系统5", diskname + "盘开始清理...");

                            #region 清理IIS日志
                            if (diskname.Equals("C"))
                            {
                                ShowSystemMesg("系统5", "清理IIS日志...");
                                try
                                {
                                    List<string> filelist = new List<string>();
                                    // The files that UsefulHelper.GetFiles collects under the IIS
                                    // log folder are handed to UsefulHelper.ClearDirectory.
                                    UsefulHelper.ClearDirectory(UsefulHelper.GetFiles("C:\\inetpub\\logs\\LogFiles\\", filelist));
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 清理C盘
                            if (diskname.Equals("C"))
                            {
                                ShowSystemMesg("系统5", "清理windows临时文件...");
                                try
                                {
                                    // Each command line is passed in turn to
                                    // UsefulHelper.fnExecProc. An exception from any of them skips
                                    // the remaining lines of this step.
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*.tmp");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*._mp");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*.log");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*.gid");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*.chk");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\*.old");
                                    UsefulHelper.fnExecProc("del /f /s /q %systemdrive%\\recycled\\*.*");
                                    UsefulHelper.fnExecProc("del /f /s /q %windir%\\*.bak");
                                    UsefulHelper.fnExecProc("del /f /s /q %windir%\\prefetch\\*.*");
                                    UsefulHelper.fnExecProc("del /f /s /q %windir%\\temp\\*.*");
                                    UsefulHelper.fnExecProc("rem rd /s /q %windir%\\temp & md %windir%\\temp");
                                    UsefulHelper.fnExecProc("del /f /q %userprofile%\\cookies\\*.*");
                                    UsefulHelper.fnExecProc("del /f /q %userprofile%\\recent\\*.*");
                                    UsefulHelper.fnExecProc("del /f /s /q \"%userprofile%\\Local Settings\\Temporary Internet Files\\*.*\"");
                                    UsefulHelper.fnExecProc("del /f /s /q \"%userprofile%\\Local Settings\\Temp\\*.*\"");
                                    UsefulHelper.fnExecProc("del /f /s /q \"%userprofile%\\recent\\*.*\"");
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 清理数据库日志
                            // SQL Server log folders are cleared for both C and D requests, in the
                            // Log subfolder of each path in UsefulHelper.SQLPath.
                            if (diskname.Equals("C") || diskname.Equals("D"))
                            {
                                ShowSystemMesg("系统5", "清理数据库日志...");
                                try
                                {
                                    List<string> Spath = UsefulHelper.SQLPath;
                                    foreach (string path in Spath) {
                                        List<string> filelist = new List<string>();
                                        UsefulHelper.ClearDirectory(UsefulHelper.GetFiles(path + "\\Log", filelist));
                                    }
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 清理Temp 数据库
                            if (diskname.Equals("C"))
                            {
                                ShowSystemMesg("系统5", "收缩临时数据库...");
                                try
                                {
                                    // Shrinks tempdb's first file whose name matches '%_Log' to a
                                    // 1 MB target. In LIKE the underscore matches any one
                                    // character, so any name ending in Log after at least one
                                    // character qualifies. The connection is never opened
                                    // explicitly, because Fill opens and closes it.
                                    string sqlstr = string.Format("declare @fid int\r\nselect top 1 @fid=fileid from sysfiles where name like '%_Log'\r\nDBCC SHRINKFILE (@fid, 1);");
                                    SqlConnection conn = new SqlConnection("server=" + dbServer + ";database=tempdb;uid=" + SaUser + ";pwd=" + saPass + ";");
                                    SqlCommand myCommand = new SqlCommand(sqlstr, conn);
                                    SqlDataAdapter runCommand = new SqlDataAdapter(myCommand);
                                    DataSet ds = new DataSet();
                                    runCommand.Fill(ds);
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 清理业务库
                            if (diskname.Equals("E"))
                            {
                                ShowSystemMesg("系统5", "收缩业务数据库...");
                                try
                                {
                                    // Makes two passes over every database on the server. The
                                    // first switches to each database, sets recovery to SIMPLE for
                                    // all but tempdb, and shrinks its first '%_Log' file to 1 MB.
                                    // The second runs DBCC SHRINKDATABASE on each.
                                    string sqlstr = string.Format(@"
declare @sql nvarchar(1000),@name nvarchar(200)
DECLARE tmp_Cursor CURSOR FOR 
	SELECT Name FROM Master..SysDatabases
OPEN tmp_Cursor
FETCH NEXT FROM tmp_Cursor into @name
WHILE @@FETCH_STATUS = 0
BEGIN
	
	set @sql = 'use ['+@name+'];'
	
	if @name <> 'tempdb'
		set @sql = @sql + 'ALTER DATABASE [' + @name + '] SET RECOVERY SIMPLE;'

	set @sql = @sql + '
		declare @fid int
		select top 1 @fid=fileid from sysfiles where name like ''%_Log''
		DBCC SHRINKFILE (@fid, 1);
	'
	exec(@sql)
	print @sql
	FETCH NEXT FROM tmp_Cursor into @name

END
CLOSE tmp_Cursor
DEALLOCATE tmp_Cursor

DECLARE tmp_Cursor CURSOR FOR 
	SELECT Name FROM Master..SysDatabases
OPEN tmp_Cursor
FETCH NEXT FROM tmp_Cursor into @name
WHILE @@FETCH_STATUS = 0
BEGIN
	
	set @sql = 'use ['+@name+']
	DBCC SHRINKDATABASE(N'''+@name+''' )
	'
	exec(@sql)
	print @sql
	FETCH NEXT FROM tmp_Cursor into @name
END
CLOSE tmp_Cursor
DEALLOCATE tmp_Cursor
");
                                    // The connection string names a database twice, and
                                    // SqlConnection takes the last value, tempdb. The script reads
                                    // Master..SysDatabases by full name and switches database with
                                    // use, so the starting database does not change what it
                                    // touches.
                                    SqlConnection conn = new SqlConnection("server=" + dbServer + ";database=Master;uid=" + SaUser + ";pwd=" + saPass + ";database=tempdb;");
                                    SqlCommand myCommand = new SqlCommand(sqlstr, conn);
                                    // 0 means no command timeout: shrinking every database takes
                                    // far longer than the default 30 seconds.
                                    myCommand.CommandTimeout = 0;
                                    SqlDataAdapter runCommand = new SqlDataAdapter(myCommand);
                                    DataSet ds = new DataSet();
                                    runCommand.Fill(ds);
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 删除7天前日志
                            if (diskname.Equals("C"))
                            {
                                ShowSystemMesg("系统5", "正在清理七天前易软服务日志...");
                                try
                                {
                                    List<string> filelist = new List<string>();
                                    // The same filelist object is passed to all three GetOldFiles
                                    // calls, and each result goes to ClearDirectory.
                                    UsefulHelper.ClearDirectory(UsefulHelper.GetOldFiles(@"C:\Program Files (x86)\易软推送服务\Remindlog", filelist));
                                    UsefulHelper.ClearDirectory(UsefulHelper.GetOldFiles(@"C:\Program Files (x86)\易软自动执行服务\log", filelist));
                                    UsefulHelper.ClearDirectory(UsefulHelper.GetOldFiles(@"C:\Program Files (x86)\易软自动执行服务\log1", filelist));
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            #region 清理TempFile
                            if (diskname.Equals("D"))
                            {
                                ShowSystemMesg("系统5", "清理服务端TempFile（60天以前的文件）...");
                                try
                                {
                                    List<string> filelist = new List<string>();
                                    // Looks two levels below the fixed root folder on D for
                                    // folders named TempFile and collects their old files. A
                                    // missing root makes GetDirectories throw, which the catch
                                    // logs.
                                    DirectoryInfo root = new DirectoryInfo(@"D:\esUap3");
                                    DirectoryInfo[] folders = root.GetDirectories();
                                    foreach (DirectoryInfo folder in folders)
                                    {
                                        DirectoryInfo[] subFolders = folder.GetDirectories();
                                        foreach (DirectoryInfo subFolder in subFolders)
                                        {
                                            if (subFolder.Name == "TempFile")
                                            {
                                                FileInfo[] tempFiles = subFolder.GetFiles();
                                                foreach (FileInfo tempFile in tempFiles)
                                                {
                                                    // Example: a file last accessed 61 days ago is
                                                    // listed, while one accessed 59 days ago is kept.
                                                    if (tempFile.LastAccessTime < System.DateTime.Now.AddDays(-60))
                                                    {
                                                        filelist.Add(tempFile.FullName);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (filelist.Count > 0)
                                    {
                                        UsefulHelper.ClearDirectory(filelist);
                                    }
                                }
                                catch (System.Exception err)
                                {
                                    ShowSystemMesg("系统5", "失败：" + err.Message);
                                }
                            }
                            #endregion
                            ShowSystemMesg("系统5", "磁盘清理完成："+diskname+"盘");
                        }
                        #endregion
                        #region 重启程序池
                        else if (Directory.Exists(mDetectPath.FullName + "\\" + key))
                        {
                            // The request file is deleted before fnRefreshIIS runs. The key is the
                            // application pool name, so MyPool.txt with a MyPool subfolder acts on
                            // the pool MyPool.
                            file.Delete();
                            fnRefreshIIS(key);
                        }
                        #endregion
                        // A half-second pause after each file, including files that matched no
                        // request.
                        System.Threading.Thread.Sleep(500);
                    }
                }
                catch (System.Exception err)
                {
                    ShowSystemMesg("系统5", "扫描异常：" + err.Message);
                }
            }
            catch (System.Exception err)
            {
                ShowSystemMesg("系统5", "程序池扫描失败：" + err.Message);
            }
        }
        /// <summary>
        /// Acts on the local IIS application pool named key according to its state: a stopped pool
        /// is started, a started one is recycled, and a pool in transition is left alone. The
        /// outcome text, or the exception message, is sent back under key and logged. A state
        /// outside these four leaves logstr empty, so an empty reply is sent and, because blank
        /// messages are skipped, nothing is logged.
        /// </summary>
        private void fnRefreshIIS(string key)
        {
            string logstr = "";
            try
            {
                ShowSystemMesg("系统5", "开始检测程序池【" + key+"】...");
                // The body of the using statement is the if/else below, and the ServerManager is
                // disposed when it ends.
                using (Microsoft.Web.Administration.ServerManager appHostConfig = Microsoft.Web.Administration.ServerManager.OpenRemote("localhost"))
                if (appHostConfig != null && appHostConfig.ApplicationPools != null && appHostConfig.Sites != null)
                {
                    if (appHostConfig.ApplicationPools[key] == null)
                    {
                        logstr = "程序池【" + key + "】异常：未找程序池名称！";
                    }
                    else
                    {
                        switch (appHostConfig.ApplicationPools[key].State)
                        {
                            case Microsoft.Web.Administration.ObjectState.Stopped:
                                {
                                    appHostConfig.ApplicationPools[key].Start();
                                    logstr = "程序池【" + key + "】：状态为“已停止”，启动成功！";
                                    break;
                                }
                            case Microsoft.Web.Administration.ObjectState.Starting:
                                {
                                    logstr = "程序池【" + key + "】：状态为“启动中”，不做处理！";
                                    break;
                                }
                            case Microsoft.Web.Administration.ObjectState.Started:
                                {
                                    appHostConfig.ApplicationPools[key].Recycle();
                                    logstr = "程序池【" + key + "】：状态为“已启动”，回收成功！";
                                    break;
                                }
                            case Microsoft.Web.Administration.ObjectState.Stopping:
                                {
                                    logstr = "程序池【" + key + "】：状态为“停止中”，不做处理！";
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    logstr = "程序池【" + key + "】异常：未找到本机IIS！";
                }
            }
            catch (System.Exception err)
            {
                logstr = "程序池【"+key+"】异常：" + err.Message;
            }
            mSystemService.SubmitReloadIIS(key, logstr);
            ShowSystemMesg("系统5", logstr);
        }
        #region 执行服务器端函数
        /// <summary>
        /// Fills one DataSet table with the result of sql on con. The connection's state is left as
        /// it was: an open connection stays open, and a closed one is opened by Fill and closed
        /// again.
        /// </summary>
        private DataSet ExecuteSql(string sql, SqlConnection con, string tableName)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter dap = new SqlDataAdapter(sql, con);
            dap.Fill(ds, tableName);
            dap.Dispose();
            return ds;
        }
        #endregion
        private void ShowSystemMesg(string db, string mesg)
        {
            ShowSystemMesg(db, mesg, true);
        }
        /// <summary>
        /// Appends to log\ServerLog plus the yyyyMMdd date and .txt beside the executable, so each
        /// day gets a new file. With newrow, each entry starts on a new line as [yyyy-MM-dd HH:mm]
        /// [db] message; without it, the text continues the current line, as the elapsed-time notes
        /// do. Blank messages are dropped, and any exception, such as the file being held by
        /// another thread's write, is discarded along with the message.
        /// </summary>
        private void ShowSystemMesg(string db, string mesg, bool newrow)
        {
            try
            {
                if (mesg.Trim().Equals(""))
                {
                    return;
                }
                if (!Directory.Exists(Application.StartupPath + @"\log"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\log");
                }
                if (newrow)
                {
                    File.AppendAllText(Application.StartupPath + @"\log\ServerLog" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt", Environment.NewLine + "[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] [" + db + "] " + mesg);
                }
                else
                {
                    File.AppendAllText(Application.StartupPath + @"\log\ServerLog" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt", mesg);
                }
            }
            catch { }
        }
        private void ShowSystemMesg1(string db, string mesg)
        {
            ShowSystemMesg1(db, mesg, true);
        }
        /// <summary>
        /// Same as ShowSystemMesg but writes to the log1 folder, which receives Timer1's messages
        /// from mTimer_Elapsed, MainRun and ThreadRun. NowRun logs to log instead.
        /// </summary>
        private void ShowSystemMesg1(string db, string mesg, bool newrow)
        {
            try
            {
                if (mesg.Trim().Equals(""))
                {
                    return;
                }
                if (!Directory.Exists(Application.StartupPath + @"\log1"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\log1");
                }
                if (newrow)
                {
                    File.AppendAllText(Application.StartupPath + @"\log1\ServerLog" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt", Environment.NewLine + "[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] [" + db + "] " + mesg);
                }
                else
                {
                    File.AppendAllText(Application.StartupPath + @"\log1\ServerLog" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt", mesg);
                }
            }
            catch { }
        }

        private void IniWriteValue(string Key, string Value)
        {
            // Writes key = value in section System of Config.ini. mTimer_Elapsed uses it to clear
            // NowRunDB after reading a forced-run request.
            WritePrivateProfileString("System", Key, Value, Application.StartupPath + @"\Config.ini");
        }

        private string IniReadValue(string Key)
        {
            // A missing Config.ini yields an empty string for every key, the same as an absent
            // key, so start falls back to its defaults and stops at the password check.
            if (System.IO.File.Exists(Application.StartupPath + @"\Config.ini") == false)
            {
                return "";
            }
            else
            {
                StringBuilder s = new StringBuilder(255);
                GetPrivateProfileString("System", Key, "", s, 255, Application.StartupPath + @"\Config.ini");
                return s.ToString();
            }
        }
    }
}
