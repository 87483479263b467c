namespace CaldeRia.Localization
{
    public partial class LStrings
    {
        public static string AllTempSensors
        {
            get
            {
                return ResourceManager.GetString("AllTempSensors", bh);
            }
        }

        public static string Always
        {
            get
            {
                return ResourceManager.GetString("Always", bh);
            }
        }

        public static string AsicDead
        {
            get
            {
                return ResourceManager.GetString("AsicDead", bh);
            }
        }

        public static string AsicLedFlashOff
        {
            get
            {
                return ResourceManager.GetString("AsicLedFlashOff", bh);
            }
        }

        public static string AsicLedFlashOn
        {
            get
            {
                return ResourceManager.GetString("AsicLedFlashOn", bh);
            }
        }

        public static string AsicProfile
        {
            get
            {
                return ResourceManager.GetString("AsicProfile", bh);
            }
        }

        public static string AsicResume
        {
            get
            {
                return ResourceManager.GetString("AsicResume", bh);
            }
        }

        public static string AsicResumeRule
        {
            get
            {
                return ResourceManager.GetString("AsicResumeRule", bh);
            }
        }

        public static string CaldeRia
        {
            get
            {
                return ResourceManager.GetString("CaldeRia", bh);
            }
        }

        public static string ChangeProfitProfile
        {
            get
            {
                return ResourceManager.GetString("ChangeProfitProfile", bh);
            }
        }

        public static string ChangeToExternal
        {
            get
            {
                return ResourceManager.GetString("ChangeToExternal", bh);
            }
        }

        public static string ChangeToManaged
        {
            get
            {
                return ResourceManager.GetString("ChangeToManaged", bh);
            }
        }

        public static string ChipTemp
        {
            get
            {
                return ResourceManager.GetString("ChipTemp", bh);
            }
        }

        public static string ChipsMaxSafeTemp
        {
            get
            {
                return ResourceManager.GetString("ChipsMaxSafeTemp", bh);
            }
        }

        public static string CoolingMode
        {
            get
            {
                return ResourceManager.GetString("CoolingMode", bh);
            }
        }

        public static string DeadDeviceDetectionRule
        {
            get
            {
                return ResourceManager.GetString("DeadDeviceDetectionRule", bh);
            }
        }

        public static string DetailResume
        {
            get
            {
                return ResourceManager.GetString("DetailResume", bh);
            }
        }

        public static string DeviceNotHot
        {
            get
            {
                return ResourceManager.GetString("DeviceNotHot", bh);
            }
        }

        public static string DeviceTemperatureDetectionRule
        {
            get
            {
                return ResourceManager.GetString("DeviceTemperatureDetectionRule", bh);
            }
        }

        public static string FwVersion
        {
            get
            {
                return ResourceManager.GetString("FwVersion", bh);
            }
        }

        public static string MinerIsOffline
        {
            get
            {
                return ResourceManager.GetString("MinerIsOffline", bh);
            }
        }

        public static string MinerWasRestarted
        {
            get
            {
                return ResourceManager.GetString("MinerWasRestarted", bh);
            }
        }

        public static string MiningSoftwareVersion
        {
            get
            {
                return ResourceManager.GetString("MiningSoftwareVersion", bh);
            }
        }

        public static string NotHashingDetectionRule
        {
            get
            {
                return ResourceManager.GetString("NotHashingDetectionRule", bh);
            }
        }

        public static string OfflineDetectionRule
        {
            get
            {
                return ResourceManager.GetString("OfflineDetectionRule", bh);
            }
        }

        public static string OverheatProtectionRule
        {
            get
            {
                return ResourceManager.GetString("OverheatProtectionRule", bh);
            }
        }

        public static string Resume
        {
            get
            {
                return ResourceManager.GetString("Resume", bh);
            }
        }

        public static string Sec1Days
        {
            get
            {
                return ResourceManager.GetString("Sec1Days", bh);
            }
        }

        public static string Variable
        {
            get
            {
                return ResourceManager.GetString("Variable", bh);
            }
        }

        public static string Variables
        {
            get
            {
                return ResourceManager.GetString("Variables", bh);
            }
        }

        public static string Windows
        {
            get
            {
                return ResourceManager.GetString("Windows", bh);
            }
        }

        public static string Worker
        {
            get
            {
                return ResourceManager.GetString("Worker", bh);
            }
        }
    }
}
