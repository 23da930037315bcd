-- Tables of the IXLAREN domain (SQLite): those the NHibernate mappings name (Mappings/IXLAREN.Domain.hbm.xml,
-- columns named after the properties) and those the template list's native SQL reads.
CREATE TABLE IF NOT EXISTS ixlarenTemplate (ID INTEGER PRIMARY KEY AUTOINCREMENT, OwnerID INT, ShareAll BOOL, ReadWrite INT, Name VARCHAR(255), Type VARCHAR(50));
CREATE TABLE IF NOT EXISTS ixlarenObjectAcl (ID INT NOT NULL, ObjectType INT NOT NULL, AdminID INT NOT NULL);
CREATE TABLE IF NOT EXISTS adminGroupAcl (adminGroupId INT NOT NULL, adminId INT NOT NULL);
CREATE TABLE IF NOT EXISTS ixlarenPowerProfile (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name VARCHAR(255), OwnerID INT, ShareAll BOOL, ReadWrite INT,
  TurnOffMonitorPluggedIn INT, TurnOffMonitorBattery INT, TurnOffHDPluggedIn INT, TurnOffHDBattery INT,
  StandByPluggedIn INT, StandByBattery INT, HibernatePluggedIn INT, HibernateBattery INT,
  LowBatteryAlarmEnabled BOOL, LowBatteryAlarmPercent INT, LowBatterySoundAlarmNotification BOOL, LowBatteryDisplayMessageNotification BOOL,
  LowBatteryAlarmActionEnabled BOOL, LowBatteryAlarmAction VARCHAR(50), LowBatteryAlarmActionForced BOOL,
  CriticalBatteryAlarmEnabled BOOL, CriticalBatteryAlarmPercent INT, CriticalBatterySoundAlarmNotification BOOL, CriticalBatteryDisplayMessageNotification BOOL,
  CriticalBatteryAlarmActionEnabled BOOL, CriticalBatteryAlarmAction VARCHAR(50), CriticalBatteryAlarmActionForced BOOL,
  PromptForPassword BOOL, EnableHibernation BOOL, ClosingLaptopLid VARCHAR(50), PressingPowerButton VARCHAR(50), PressingSleepButton VARCHAR(50));
CREATE TABLE IF NOT EXISTS ixlarenDesktopProfile (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name VARCHAR(255), OwnerID INT, ShareAll BOOL, ReadWrite INT,
  AssociatedGroup VARCHAR(255), TemplateID INT, SourceMachineAgentGuid VARCHAR(50), FinishedCreatingProfile BOOL, CreatedChangedDate DATETIME);
CREATE TABLE IF NOT EXISTS ixlarenMappedDrivesProfile (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name VARCHAR(255), AssociatedGroup VARCHAR(255));
CREATE TABLE IF NOT EXISTS ixlarenMappedDriveProfileMapping (ID INTEGER PRIMARY KEY AUTOINCREMENT, ProfileId INT NOT NULL, MappedDrivePath VARCHAR(1024), MappedDrive VARCHAR(2));
CREATE TABLE IF NOT EXISTS ixlarenPrintersProfile (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name VARCHAR(255), AssociatedGroup VARCHAR(255));
CREATE TABLE IF NOT EXISTS ixlarenPrinterItem (ID INTEGER PRIMARY KEY AUTOINCREMENT, ProfileId INT NOT NULL, PrinterNetworkLocation VARCHAR(1024), DefaultPrinter BOOL);
CREATE TABLE IF NOT EXISTS ixlarenResultsLogEntries (ID INTEGER PRIMARY KEY AUTOINCREMENT, ReportTime DATETIME, AdminId INT, AgentGuid VARCHAR(50), Result INT, ScriptName VARCHAR(255), logData TEXT);
