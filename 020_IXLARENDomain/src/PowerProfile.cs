/*
 * Holds one power profile's settings as plain fields: monitor, hard disk, standby and hibernate
 * timeouts for plugged-in and battery use, low and critical battery alarms, and lid and button
 * actions. The constructor gives every field a default, and each property reads or writes its
 * field with no checks. FixupHibernateValues is the only method that changes values by itself: it
 * moves a hibernate timeout one step up the minutes table when it would come at or before standby.
 * Static names give the settings category, and FileLocationForSettings builds the settings file
 * name from it.
 */
#define DEBUG
#define TRACE
using System;
using System.Collections;
using IXLAREN.Annotations;

namespace IXLAREN.Domain {
    #region Power Profiles
    public class PowerProfile {
        #region members
        private int id;
        private string name;
        private int ownerID;
        private bool shareAll;
        private int readWrite;
        private int turnOffMonitorPluggedIn;
        private int turnOffMonitorBattery;
        private int turnOffHDPluggedIn;
        private int turnOffHDBattery;
        private int standByPluggedIn;
        private int standByBattery;
        private int hibernatePluggedIn;
        private int hibernateBattery;
        private bool lowBatteryAlarmEnabled;
        private int lowBatteryAlarmPercent;
        private bool lowBatterySoundAlarmNotification;
        private bool lowBatteryDisplayMessageNotification;
        private bool lowBatteryAlarmActionEnabled;
        private string lowBatteryAlarmAction;
        private bool lowBatteryAlarmActionForced;
        private bool criticalBatteryAlarmEnabled;
        private int criticalBatteryAlarmPercent;
        private bool criticalBatterySoundAlarmNotification;
        private bool criticalBatteryDisplayMessageNotification;
        private bool criticalBatteryAlarmActionEnabled;
        private string criticalBatteryAlarmAction;
        private bool criticalBatteryAlarmActionForced;
        private bool promptForPassword;
        private bool enableHibernation;
        private string closingLaptopLid;
        private string pressingPowerButton;
        private string pressingSleepButton;
        #endregion

        public PowerProfile() {
            // The id starts at -1, not 0, and the name stays null until it is set.
            id = -1;
            name = null;
            ownerID = 0;
            shareAll = false;
            readWrite = 0;
            // All eight timeout fields default to zero. FixupHibernateValues leaves a standby and
            // hibernate pair alone while either side is zero, so a new profile passes through it
            // unchanged.
            turnOffMonitorPluggedIn = 0;
            turnOffMonitorBattery = 0;
            turnOffHDPluggedIn = 0;
            turnOffHDBattery = 0;
            standByPluggedIn = 0;
            standByBattery = 0;
            hibernatePluggedIn = 0;
            hibernateBattery = 0;
            // Low battery defaults: alarm on at 10 percent with a displayed message and no sound.
            // Its Standby action is stored but disabled and not forced.
            lowBatteryAlarmEnabled = true;
            lowBatteryAlarmPercent = 10;
            lowBatterySoundAlarmNotification = false;
            lowBatteryDisplayMessageNotification = true;
            lowBatteryAlarmActionEnabled = false;
            lowBatteryAlarmAction = "Standby";
            lowBatteryAlarmActionForced = false;
            // Critical battery defaults: alarm on at 3 percent with a displayed message and no
            // sound. Its Standby action is enabled and forced.
            criticalBatteryAlarmEnabled = true;
            criticalBatteryAlarmPercent = 3;
            criticalBatterySoundAlarmNotification = false;
            criticalBatteryDisplayMessageNotification = true;
            criticalBatteryAlarmActionEnabled = true;
            criticalBatteryAlarmAction = "Standby";
            criticalBatteryAlarmActionForced = true;
            promptForPassword = true;
            enableHibernation = true;
            // Lid and button actions are free strings, not enum values, so any text set here is
            // kept as given.
            closingLaptopLid = "Standby";
            pressingPowerButton = "Shutdown";
            pressingSleepButton = "Standby";
        }

        #region properties
        public int ID {
            get { return id; }
            set { id = value; }
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public int OwnerID {
            get { return ownerID; }
            set { ownerID = value; }
        }

        public bool ShareAll {
            get { return shareAll; }
            set { shareAll = value; }
        }

        public int ReadWrite {
            get { return readWrite; }
            set { readWrite = value; }
        }

        /// <summary>
        /// The eight timeout properties carry MinutesToSeconds. Their stored values are the ones
        /// FixupHibernateValues looks up in the minutes table.
        /// </summary>
        [MinutesToSeconds]
        public int TurnOffMonitorPluggedIn {
            get { return turnOffMonitorPluggedIn; }
            set { turnOffMonitorPluggedIn = value; }
        }

        [MinutesToSeconds]
        public int TurnOffMonitorBattery {
            get { return turnOffMonitorBattery; }
            set { turnOffMonitorBattery = value; }
        }

        [MinutesToSeconds]
        public int TurnOffHDPluggedIn {
            get { return turnOffHDPluggedIn; }
            set { turnOffHDPluggedIn = value; }
        }

        [MinutesToSeconds]
        public int TurnOffHDBattery {
            get { return turnOffHDBattery; }
            set { turnOffHDBattery = value; }
        }

        [MinutesToSeconds]
        public int StandByPluggedIn {
            get { return standByPluggedIn; }
            set { standByPluggedIn = value; }
        }

        [MinutesToSeconds]
        public int StandByBattery {
            get { return standByBattery; }
            set { standByBattery = value; }
        }

        [MinutesToSeconds]
        public int HibernatePluggedIn {
            get { return hibernatePluggedIn; }
            set { hibernatePluggedIn = value; }
        }

        [MinutesToSeconds]
        public int HibernateBattery {
            get { return hibernateBattery; }
            set { hibernateBattery = value; }
        }

        public bool LowBatteryAlarmEnabled {
            get { return lowBatteryAlarmEnabled; }
            set { lowBatteryAlarmEnabled = value; }
        }

        public int LowBatteryAlarmPercent {
            get { return lowBatteryAlarmPercent; }
            set { lowBatteryAlarmPercent = value; }
        }

        public bool LowBatterySoundAlarmNotification {
            get { return lowBatterySoundAlarmNotification; }
            set { lowBatterySoundAlarmNotification = value; }
        }

        public bool LowBatteryDisplayMessageNotification {
            get { return lowBatteryDisplayMessageNotification; }
            set { lowBatteryDisplayMessageNotification = value; }
        }

        public bool LowBatteryAlarmActionEnabled {
            get { return lowBatteryAlarmActionEnabled; }
            set { lowBatteryAlarmActionEnabled = value; }
        }

        public string LowBatteryAlarmAction {
            get { return lowBatteryAlarmAction; }
            set { lowBatteryAlarmAction = value; }
        }

        public bool LowBatteryAlarmActionForced {
            get { return lowBatteryAlarmActionForced; }
            set { lowBatteryAlarmActionForced = value; }
        }

        public bool CriticalBatteryAlarmEnabled {
            get { return criticalBatteryAlarmEnabled; }
            set { criticalBatteryAlarmEnabled = value; }
        }

        public int CriticalBatteryAlarmPercent {
            get { return criticalBatteryAlarmPercent; }
            set { criticalBatteryAlarmPercent = value; }
        }

        public bool CriticalBatterySoundAlarmNotification {
            get { return criticalBatterySoundAlarmNotification; }
            set { criticalBatterySoundAlarmNotification = value; }
        }

        public bool CriticalBatteryDisplayMessageNotification {
            get { return criticalBatteryDisplayMessageNotification; }
            set { criticalBatteryDisplayMessageNotification = value; }
        }

        public bool CriticalBatteryAlarmActionEnabled {
            get { return criticalBatteryAlarmActionEnabled; }
            set { criticalBatteryAlarmActionEnabled = value; }
        }

        public string CriticalBatteryAlarmAction {
            get { return criticalBatteryAlarmAction; }
            set { criticalBatteryAlarmAction = value; }
        }

        public bool CriticalBatteryAlarmActionForced {
            get { return criticalBatteryAlarmActionForced; }
            set { criticalBatteryAlarmActionForced = value; }
        }

        public bool PromptForPassword {
            get { return promptForPassword; }
            set { promptForPassword = value; }
        }

        public bool EnableHibernation {
            get { return enableHibernation; }
            set { enableHibernation = value; }
        }

        public string ClosingLaptopLid {
            get { return closingLaptopLid; }
            set { closingLaptopLid = value; }
        }

        public string PressingPowerButton {
            get { return pressingPowerButton; }
            set { pressingPowerButton = value; }
        }

        public string PressingSleepButton {
            get { return pressingSleepButton; }
            set { pressingSleepButton = value; }
        }
        #endregion

        public string FileLocationForSettings() {
            // Every instance gives the same result, "KeyboardMouseandOtherHardware.xml", because
            // the category name is a constant.
            return PNPCategoryName + ".xml";
        }

        public static string PNPCategoryName {
            get { return "KeyboardMouseandOtherHardware"; }
        }

        public static string PNPSettingName {
            get { return "PowerOptions"; }
        }

        /// <summary>
        /// Must stay sorted ascending for Array.BinarySearch. Index 0 holds 0, and the last entry,
        /// 360 at index 16, has no next step.
        /// </summary>
        private static int[] minutes = new int[] { 0, 1, 2, 3, 5, 10, 15, 20, 25, 30, 45, 60, 120, 180, 240, 300, 360 };

        // Eliminate configurations that don't make sense where hibernation
        // occurs before standby, which would defeat the purpose.
        public void FixupHibernateValues()
        {
            // A zero on either side skips the battery pair entirely.
            if (hibernateBattery != 0 && standByBattery != 0)
            {
                // BinarySearch gives the index of an exact match, or a negative number when the
                // value is not in the table.
                int standByIndex = Array.BinarySearch(minutes, standByBattery);
                // standByIndex > 0 rejects a standby value that is not in the table, since its
                // index is negative. The length check leaves standby at 360 (index 16) untouched,
                // because no larger step follows it.
                if (standByIndex > 0 && standByIndex + 1 < minutes.Length)
                {
                    int hibernateIndex = Array.BinarySearch(minutes, hibernateBattery);
                    // A hibernate value that is not in the table also gives a negative index and
                    // is replaced. Example: standby 20 (index 7) and hibernate 15 (index 6) set
                    // hibernate to minutes[8] = 25. Equal values, 30 and 30, set it to 45.
                    if (hibernateIndex <= standByIndex)
                    {
                        // Hibernate is moved only one step past standby, not to any larger value.
                        hibernateBattery = minutes[standByIndex + 1];
                    }
                }
            }
            // Applies the same rule to the plugged-in pair, independently of the battery result.
            if (hibernatePluggedIn != 0 && standByPluggedIn != 0)
            {
                int standByIndex = Array.BinarySearch(minutes, standByPluggedIn);
                if (standByIndex > 0 && standByIndex + 1 < minutes.Length)
                {
                    int hibernateIndex = Array.BinarySearch(minutes, hibernatePluggedIn);
                    if (hibernateIndex <= standByIndex)
                    {
                        hibernatePluggedIn = minutes[standByIndex + 1];
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Lets a settings holder expose its settings as a non-generic ICollection.
    /// </summary>
    public interface IProfileSettingsContainer {
        ICollection GetSettingsCollection();
    }
}
