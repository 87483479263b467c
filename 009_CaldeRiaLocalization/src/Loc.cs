using System;
using System.Globalization;

namespace CaldeRia.Localization
{
    /// <summary>
    /// Looks a key up in the string resources; a key without an entry is returned as it was
    /// given, so callers may pass a text that is already localized.
    /// </summary>
    public static class Loc
    {
        public static bool IsEnglish
        {
            get
            {
                return (LStrings.Culture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName == "en";
            }
        }

        public static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return LStrings.ResourceManager.GetString(key, LStrings.Culture) ?? key;
        }

        public static string GetStringColonSpace(string key)
        {
            return GetString(key) + ": ";
        }

        public static string GetStringColonNewLine(string key)
        {
            return GetString(key) + ":" + Environment.NewLine;
        }

        public static string GetStringDots(string key)
        {
            return GetString(key) + "...";
        }

        public static string GetStringParam(string key, params object[] args)
        {
            return string.Format(GetString(key), args);
        }

        public static string All()
        {
            return GetString("All");
        }

        public static string Auto()
        {
            return GetString("Auto");
        }

        public static string AutoFan()
        {
            return GetString("AutoFan");
        }

        public static string AutoGpu()
        {
            return GetString("AutoGpu");
        }

        public static string Bios2()
        {
            return GetString("Bios2");
        }

        public static string ClaymoreDualIntensity()
        {
            return GetString("ClaymoreDualIntensity");
        }

        public static string ClaymoreDualSerialization()
        {
            return GetString("ClaymoreDualSerialization");
        }

        public static string ClaymoreFanMax()
        {
            return GetString("ClaymoreFanMax");
        }

        public static string ClaymoreFanMin()
        {
            return GetString("ClaymoreFanMin");
        }

        public static string ClaymoreIntensity()
        {
            return GetString("ClaymoreIntensity");
        }

        public static string ClaymoreLowIntensityMode()
        {
            return GetString("ClaymoreLowIntensityMode");
        }

        public static string ClaymoreMemVoltage()
        {
            return GetString("ClaymoreMemVoltage");
        }

        public static string ClaymoreMiningMode()
        {
            return GetString("ClaymoreMiningMode");
        }

        public static string ClaymoreReduceDualIntensity()
        {
            return GetString("ClaymoreReduceDualIntensity");
        }

        public static string ClaymoreReduceIntensity()
        {
            return GetString("ClaymoreReduceIntensity");
        }

        public static string ClaymoreRestartMode()
        {
            return GetString("ClaymoreRestartMode");
        }

        public static string ClaymoreStopGpuTemp()
        {
            return GetString("ClaymoreStopGpuTemp");
        }

        public static string ClaymoreTargetGpuTemp()
        {
            return GetString("ClaymoreTargetGpuTemp");
        }

        public static string ClaymoreWatchdog()
        {
            return GetString("ClaymoreWatchdog");
        }

        public static string Dual()
        {
            return GetString("Dual");
        }

        public static string Eth()
        {
            return GetString("Eth");
        }

        public static string Gpu()
        {
            return GetString("Gpu");
        }

        public static string GpuDyninterval()
        {
            return GetString("GpuDyninterval");
        }

        public static string GpuEngine()
        {
            return GetString("GpuEngine");
        }

        public static string GpuFan()
        {
            return GetString("GpuFan");
        }

        public static string GpuMemoryClock()
        {
            return GetString("GpuMemoryClock");
        }

        public static string GpuPlatform()
        {
            return GetString("GpuPlatform");
        }

        public static string GpuPowertune()
        {
            return GetString("GpuPowertune");
        }

        public static string GpuThreads()
        {
            return GetString("GpuThreads");
        }

        public static string GpuVoltage()
        {
            return GetString("GpuVoltage");
        }

        public static string LookupGap()
        {
            return GetString("LookupGap");
        }

        public static string None()
        {
            return GetString("None");
        }

        public static string Parallelmining()
        {
            return GetString("Parallelmining");
        }

        public static string RawIntensity()
        {
            return GetString("RawIntensity");
        }

        public static string SequentialMiding()
        {
            return GetString("SequentialMiding");
        }

        public static string Shaders()
        {
            return GetString("Shaders");
        }

        public static string TempCutoff()
        {
            return GetString("TempCutoff");
        }

        public static string TempOverheat()
        {
            return GetString("TempOverheat");
        }

        public static string TempTarget()
        {
            return GetString("TempTarget");
        }

        public static string ThreadConcurrency()
        {
            return GetString("ThreadConcurrency");
        }

        public static string Vectors()
        {
            return GetString("Vectors");
        }

        public static string Worksize()
        {
            return GetString("Worksize");
        }

        public static string XIntensity()
        {
            return GetString("XIntensity");
        }
    }

    /// <summary>
    /// Resource keys, each named as its entry. LK, DK and LocDefaults give the texts.
    /// </summary>
    public static class LocKey
    {
        public const string Asic = "Asic";
        public const string CoinPropertyTypeDifficulty = "CoinPropertyTypeDifficulty";
        public const string CoinPropertyTypeExchangeRate = "CoinPropertyTypeExchangeRate";
        public const string CoinPropertyTypeExchangeRateSummary = "CoinPropertyTypeExchangeRateSummary";
        public const string CoinPropertyTypeNetworkHashrate = "CoinPropertyTypeNetworkHashrate";
        public const string CompareOperationTypeContains = "CompareOperationTypeContains";
        public const string CompareOperationTypeEndsWith = "CompareOperationTypeEndsWith";
        public const string CompareOperationTypeEquals = "CompareOperationTypeEquals";
        public const string CompareOperationTypeGreaterThan = "CompareOperationTypeGreaterThan";
        public const string CompareOperationTypeGreaterThanOrEquals = "CompareOperationTypeGreaterThanOrEquals";
        public const string CompareOperationTypeLessThan = "CompareOperationTypeLessThan";
        public const string CompareOperationTypeLessThanOrEquals = "CompareOperationTypeLessThanOrEquals";
        public const string CompareOperationTypeNotContains = "CompareOperationTypeNotContains";
        public const string CompareOperationTypeNotEquals = "CompareOperationTypeNotEquals";
        public const string CompareOperationTypeStartsWith = "CompareOperationTypeStartsWith";
        public const string FilterPropertyTypeAsicAdditional = "FilterPropertyTypeAsicAdditional";
        public const string FilterPropertyTypeAsicDescription = "FilterPropertyTypeAsicDescription";
        public const string FilterPropertyTypeAsicDetails = "FilterPropertyTypeAsicDetails";
        public const string FilterPropertyTypeAsicDeviceIdealHashrate = "FilterPropertyTypeAsicDeviceIdealHashrate";
        public const string FilterPropertyTypeAsicFreq = "FilterPropertyTypeAsicFreq";
        public const string FilterPropertyTypeAsicVoltage = "FilterPropertyTypeAsicVoltage";
        public const string FilterPropertyTypeAvgHashrate = "FilterPropertyTypeAvgHashrate";
        public const string FilterPropertyTypeChipFailures = "FilterPropertyTypeChipFailures";
        public const string FilterPropertyTypeChipTemperature = "FilterPropertyTypeChipTemperature";
        public const string FilterPropertyTypeChipsCriticalTemp = "FilterPropertyTypeChipsCriticalTemp";
        public const string FilterPropertyTypeCoolingMode = "FilterPropertyTypeCoolingMode";
        public const string FilterPropertyTypeDescription = "FilterPropertyTypeDescription";
        public const string FilterPropertyTypeDescriptionSummary = "FilterPropertyTypeDescriptionSummary";
        public const string FilterPropertyTypeDeviceCount = "FilterPropertyTypeDeviceCount";
        public const string FilterPropertyTypeDeviceHashrate = "FilterPropertyTypeDeviceHashrate";
        public const string FilterPropertyTypeFirmwareVersion = "FilterPropertyTypeFirmwareVersion";
        public const string FilterPropertyTypeFullWorkerName = "FilterPropertyTypeFullWorkerName";
        public const string FilterPropertyTypeGroupName = "FilterPropertyTypeGroupName";
        public const string FilterPropertyTypeHashrate = "FilterPropertyTypeHashrate";
        public const string FilterPropertyTypeLastSuccessfulApi = "FilterPropertyTypeLastSuccessfulApi";
        public const string FilterPropertyTypeLastSuccessfulApiSummary = "FilterPropertyTypeLastSuccessfulApiSummary";
        public const string FilterPropertyTypeMinerType = "FilterPropertyTypeMinerType";
        public const string FilterPropertyTypeProfitCompareIdeal = "FilterPropertyTypeProfitCompareIdeal";
        public const string FilterPropertyTypeProfitProfile = "FilterPropertyTypeProfitProfile";
        public const string FilterPropertyTypeRevenueCompareIdeal = "FilterPropertyTypeRevenueCompareIdeal";
        public const string FilterPropertyTypeTemperature = "FilterPropertyTypeTemperature";
        public const string FilterPropertyTypeUptime = "FilterPropertyTypeUptime";
        public const string FilterPropertyTypeVariable = "FilterPropertyTypeVariable";
        public const string PleaseConfirmScriptBelow = "PleaseConfirmScriptBelow";
    }

    public static class LK
    {
        public static string Address
        {
            get
            {
                return Loc.GetString("Address");
            }
        }

        public static string ChipStatus
        {
            get
            {
                return Loc.GetString("ChipStatus");
            }
        }

        public static string ChipTemp
        {
            get
            {
                return Loc.GetString("ChipTemp");
            }
        }

        public static string ChipsMaxSafeTemp
        {
            get
            {
                return Loc.GetString("ChipsMaxSafeTemp");
            }
        }

        public static string CoolingMode
        {
            get
            {
                return Loc.GetString("CoolingMode");
            }
        }

        public static string Cost
        {
            get
            {
                return Loc.GetString("Cost");
            }
        }

        public static string Errors
        {
            get
            {
                return Loc.GetString("Errors");
            }
        }

        public static string Frequency
        {
            get
            {
                return Loc.GetString("Frequency");
            }
        }

        public static string Hashrate
        {
            get
            {
                return Loc.GetString("Hashrate");
            }
        }

        public static string Last
        {
            get
            {
                return Loc.GetString("Last");
            }
        }

        public static string MinNoAcceptedWorkCheckParam
        {
            get
            {
                return Loc.GetString("MinNoAcceptedWorkCheckParam");
            }
        }

        public static string MinerSettings
        {
            get
            {
                return Loc.GetString("MinerSettings");
            }
        }

        public static string MinerSleepMode
        {
            get
            {
                return Loc.GetString("MinerSleepMode");
            }
        }

        public static string MinerSleepModeDescDets
        {
            get
            {
                return Loc.GetString("MinerSleepModeDescDets");
            }
        }

        public static string MiningProfile
        {
            get
            {
                return Loc.GetString("MiningProfile");
            }
        }

        public static string Pool
        {
            get
            {
                return Loc.GetString("Pool");
            }
        }

        public static string Profit
        {
            get
            {
                return Loc.GetString("Profit");
            }
        }

        public static string TimeBasedNoProgressAction
        {
            get
            {
                return Loc.GetString("TimeBasedNoProgressAction");
            }
        }

        public static string TimeBasedNoProgressActionDetailed
        {
            get
            {
                return Loc.GetString("TimeBasedNoProgressActionDetailed");
            }
        }

        public static string XDaysParam
        {
            get
            {
                return Loc.GetString("XDaysParam");
            }
        }
    }

    public static class DK
    {
        public static string Chip
        {
            get
            {
                return Loc.GetString("Chip");
            }
        }

        public static string Hash
        {
            get
            {
                return Loc.GetString("Hash");
            }
        }

        public static string Voltage
        {
            get
            {
                return Loc.GetString("Voltage");
            }
        }
    }

    public static class StringValue
    {
        public const string AntivirusDetected = "AntivirusDetected";
        public const string AsicHardware = "AsicHardware";
        public const string AvgLower = "AvgLower";
        public const string Disabled = "Disabled";
        public const string InterfaceNotUpToDate = "InterfaceNotUpToDate";
        public const string InterfaceOffline = "InterfaceOffline";
        public const string MinerStateInactive = "MinerStateInactive";
        public const string Mining = "Mining";
        public const string NotMining = "NotMining";
        public const string PowerWithParameter = "PowerWithParameter";
        public const string Secondary = "Secondary";
        public const string SecondsSinceStart = "SecondsSinceStart";
        public const string SecondsSinceStartWithDays = "SecondsSinceStartWithDays";
        public const string StaticConfig = "StaticConfig";
    }

    public static class LocDefaults
    {
        public static string CommonProfilePredefinedDescriptionAMD
        {
            get
            {
                return Loc.GetString("CommonProfilePredefinedDescriptionAMD");
            }
        }

        public static string CommonProfilePredefinedDescriptionIntelCpu
        {
            get
            {
                return Loc.GetString("CommonProfilePredefinedDescriptionIntelCpu");
            }
        }

        public static string CommonProfilePredefinedDescriptionNVIDIA
        {
            get
            {
                return Loc.GetString("CommonProfilePredefinedDescriptionNVIDIA");
            }
        }

        public static string CommonProfilePredefinedDescriptionNotExists
        {
            get
            {
                return Loc.GetString("CommonProfilePredefinedDescriptionNotExists");
            }
        }
    }
}
