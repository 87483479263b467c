namespace CaldeRia.Localization
{
    /// <summary>
    /// The strings of LStrings under a shorter name, with the few that only this name offers.
    /// </summary>
    public class LocStr : LStrings
    {
        public static string ASICBooster
        {
            get
            {
                return ResourceManager.GetString("ASICBooster", Culture);
            }
        }

        public static string AcceptedCS
        {
            get
            {
                return ResourceManager.GetString("AcceptedCS", Culture);
            }
        }

        public static string ActiveCS
        {
            get
            {
                return ResourceManager.GetString("ActiveCS", Culture);
            }
        }

        public static string AvgCS
        {
            get
            {
                return ResourceManager.GetString("AvgCS", Culture);
            }
        }

        public static string FanCS
        {
            get
            {
                return ResourceManager.GetString("FanCS", Culture);
            }
        }

        public static string HWErrorsCS
        {
            get
            {
                return ResourceManager.GetString("HWErrorsCS", Culture);
            }
        }

        public static string HighCS
        {
            get
            {
                return ResourceManager.GetString("HighCS", Culture);
            }
        }

        public static string Hr24Average
        {
            get
            {
                return ResourceManager.GetString("Hr24Average", Culture);
            }
        }

        public static string IdealCS
        {
            get
            {
                return ResourceManager.GetString("IdealCS", Culture);
            }
        }

        public static string NameCS
        {
            get
            {
                return ResourceManager.GetString("NameCS", Culture);
            }
        }

        public static string ParamCore
        {
            get
            {
                return ResourceManager.GetString("ParamCore", Culture);
            }
        }

        public static string ParamFrequency
        {
            get
            {
                return ResourceManager.GetString("ParamFrequency", Culture);
            }
        }

        public static string ParamHotspot
        {
            get
            {
                return ResourceManager.GetString("ParamHotspot", Culture);
            }
        }

        public static string ParamIntensity
        {
            get
            {
                return ResourceManager.GetString("ParamIntensity", Culture);
            }
        }

        public static string ParamIntensityWorkSize
        {
            get
            {
                return ResourceManager.GetString("ParamIntensityWorkSize", Culture);
            }
        }

        public static string ParamMemory
        {
            get
            {
                return ResourceManager.GetString("ParamMemory", Culture);
            }
        }

        public static string ParamRpm
        {
            get
            {
                return ResourceManager.GetString("ParamRpm", Culture);
            }
        }

        public static string ParamVoltage
        {
            get
            {
                return ResourceManager.GetString("ParamVoltage", Culture);
            }
        }

        public static string ParamWorkSize
        {
            get
            {
                return ResourceManager.GetString("ParamWorkSize", Culture);
            }
        }

        public static string PciBusIdCS
        {
            get
            {
                return ResourceManager.GetString("PciBusIdCS", Culture);
            }
        }

        public static string PerDayCS
        {
            get
            {
                return ResourceManager.GetString("PerDayCS", Culture);
            }
        }

        public static string PerMonthCS
        {
            get
            {
                return ResourceManager.GetString("PerMonthCS", Culture);
            }
        }

        public static string RejectedCS
        {
            get
            {
                return ResourceManager.GetString("RejectedCS", Culture);
            }
        }

        public static string TotalCS
        {
            get
            {
                return ResourceManager.GetString("TotalCS", Culture);
            }
        }

        public static string TotalPerDayCS
        {
            get
            {
                return ResourceManager.GetString("TotalPerDayCS", Culture);
            }
        }

        public static string Voltage
        {
            get
            {
                return ResourceManager.GetString("Voltage", Culture);
            }
        }
    }
}
