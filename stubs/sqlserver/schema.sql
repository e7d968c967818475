-- Tables of one customer database, in SQLite's SQL, with only the columns the service names.
-- Text columns compare case-insensitively (COLLATE NOCASE) as SQL Server's default collation does.
-- Dates are text 'YYYY-MM-DD HH:MM:SS'; guids are text, upper case when the stand-in makes them.
CREATE TABLE IF NOT EXISTS esPlatform_RunPlan (
  fldGuid TEXT COLLATE NOCASE PRIMARY KEY,
  fldSequence TEXT,
  fldRunText TEXT,
  fldType INTEGER,
  fldKey TEXT COLLATE NOCASE,
  fldTitle TEXT COLLATE NOCASE,
  fldActive INTEGER,
  fldSystemGuid TEXT COLLATE NOCASE
);
CREATE TABLE IF NOT EXISTS esPublic_RemindSet (
  fldGuid TEXT COLLATE NOCASE PRIMARY KEY,
  fldPrc TEXT COLLATE NOCASE,
  fldEnable INTEGER,
  fldStartDate TEXT,
  fldEndDate TEXT
);
-- The service inserts values(NewID(),@PlanGuid,getdate(),1,'自动执行') without column names.
CREATE TABLE IF NOT EXISTS esPublic_RemindSet_Log (
  fldGuid TEXT COLLATE NOCASE,
  fldPlanGuid TEXT COLLATE NOCASE,
  fldDate TEXT,
  fldState INTEGER,
  fldNote TEXT
);
CREATE TABLE IF NOT EXISTS esPublic_TimeRemind_Main (
  fldGuid TEXT COLLATE NOCASE PRIMARY KEY,
  fldTitle TEXT,
  fldFieldGuid TEXT COLLATE NOCASE,
  fldParmValue TEXT,
  fldIsOutside INTEGER,
  fldType INTEGER,
  fldNum INTEGER,
  fldDay INTEGER,
  fldSetGuid TEXT COLLATE NOCASE,
  fldActive INTEGER
);
CREATE TABLE IF NOT EXISTS esPublic_TimeRemind_Set (
  fldGuid TEXT COLLATE NOCASE PRIMARY KEY,
  fldProc TEXT COLLATE NOCASE,
  fldNavGuid TEXT COLLATE NOCASE
);
CREATE TABLE IF NOT EXISTS esPlatform_NavGroup (
  fldGuid TEXT COLLATE NOCASE PRIMARY KEY
);
-- Stored procedures of this database: params '@A,@B' in call order, body SQLite SQL using @A, @B.
CREATE TABLE IF NOT EXISTS sys_procedures (
  name TEXT PRIMARY KEY COLLATE NOCASE,
  params TEXT,
  body TEXT
);
