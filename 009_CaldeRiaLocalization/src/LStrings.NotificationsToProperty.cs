#pragma warning disable 1591

namespace CaldeRia.Localization
{
    public partial class LStrings
    {
        /// <summary>
        /// The properties run in ascending key order, but the order has no effect at run time. A
        /// new entry behaves the same wherever it is placed.
        /// </summary>
        public static string Notifications
        {
            // Only a getter is declared, so callers cannot assign text through these properties.
            // Changing what a property returns means changing the resource entry its key names.
            get
            {
                // The string literal selects the entry, not the property name. Renaming the
                // property leaves the lookup as it was, but a typo in the literal makes the getter
                // look up a different key, and the compiler does not catch it.
                return ResourceManager.GetString("Notifications", bh);
            }
        }
        
        /// <summary>
        /// Notify and Notifications are separate keys. A shared prefix gives them no shared text,
        /// and editing one entry leaves the other untouched.
        /// </summary>
        public static string Notify
        {
            get
            {
                // Nothing is cached, so each read repeats the GetString call with the value bh
                // holds at that moment. Two reads return different text if bh or the resources
                // change between them.
                return ResourceManager.GetString("Notify", bh);
            }
        }
        
        public static string NotifyForEachIndividualMiner
        {
            get
            {
                // NotifyForEachIndividualMiner and NotifyOnceUntilAcknowledged are unrelated
                // lookups here. Any choice between the two options is made by the code that reads
                // them, not by this class.
                return ResourceManager.GetString("NotifyForEachIndividualMiner", bh);
            }
        }
        
        public static string NotifyOnceUntilAcknowledged
        {
            get
            {
                return ResourceManager.GetString("NotifyOnceUntilAcknowledged", bh);
            }
        }
        
        public static string NotSupported
        {
            get
            {
                // NotSupported only returns text. It throws nothing and sets no flag, so a caller
                // reporting an unsupported case must display or raise it itself.
                return ResourceManager.GetString("NotSupported", bh);
            }
        }
        
        public static string NotTestable
        {
            get
            {
                // The getter does no trimming or formatting, so whatever the entry holds,
                // including leading or trailing whitespace, reaches the caller as stored.
                return ResourceManager.GetString("NotTestable", bh);
            }
        }
        
        public static string NumberOfCoins
        {
            get
            {
                // NumberOfCoins returns a caption string, not a count; nothing here computes,
                // parses or formats a number.
                return ResourceManager.GetString("NumberOfCoins", bh);
            }
        }
        
        public static string NumberOfGpus
        {
            get
            {
                return ResourceManager.GetString("NumberOfGpus", bh);
            }
        }
        
        public static string NumberOfMiners
        {
            get
            {
                // NumberOfCoins, NumberOfGpus and NumberOfMiners use three keys, so a screen
                // showing all three captions makes three independent lookups.
                return ResourceManager.GetString("NumberOfMiners", bh);
            }
        }
        
        public static string NumberStartingWith
        {
            get
            {
                // Because the property is static, reading it needs no LStrings instance, and call
                // sites read LStrings.NumberStartingWith directly.
                return ResourceManager.GetString("NumberStartingWith", bh);
            }
        }
        
        public static string NvidiaCudaVersion
        {
            get
            {
                // This caption carries no version value, and nothing here queries drivers or
                // hardware.
                return ResourceManager.GetString("NvidiaCudaVersion", bh);
            }
        }
        
        public static string NvidiaGpu
        {
            get
            {
                return ResourceManager.GetString("NvidiaGpu", bh);
            }
        }
        
        public static string NvidiaGpuDriver
        {
            get
            {
                return ResourceManager.GetString("NvidiaGpuDriver", bh);
            }
        }
        
        public static string NvidiaPowerUsage
        {
            get
            {
                // No power figures are read here. The property returns only the caption, and any
                // number or unit shown next to it is supplied by the caller.
                return ResourceManager.GetString("NvidiaPowerUsage", bh);
            }
        }
        
        public static string OfflineDetection
        {
            get
            {
                return ResourceManager.GetString("OfflineDetection", bh);
            }
        }
        
        public static string OfLower
        {
            get
            {
                // The casing of the returned text comes from the entry itself. The getter applies
                // no ToLower or other case mapping, so a lowercase form appears only if the
                // translation is stored that way.
                return ResourceManager.GetString("OfLower", bh);
            }
        }
        
        public static string Ok
        {
            get
            {
                return ResourceManager.GetString("Ok", bh);
            }
        }
        
        public static string OldPassword
        {
            get
            {
                return ResourceManager.GetString("OldPassword", bh);
            }
        }
        
        public static string OneDay
        {
            get
            {
                // OneDay, OneHour and OneMinute return captions, not TimeSpan values, so any
                // interval they describe is chosen by the code that reads them.
                return ResourceManager.GetString("OneDay", bh);
            }
        }
        
        public static string OneHour
        {
            get
            {
                return ResourceManager.GetString("OneHour", bh);
            }
        }
        
        public static string OneIpAddressPerLine
        {
            get
            {
                // The text describes an input format, but no splitting or parsing of addresses
                // happens in this getter.
                return ResourceManager.GetString("OneIpAddressPerLine", bh);
            }
        }
        
        public static string OneMiner
        {
            get
            {
                return ResourceManager.GetString("OneMiner", bh);
            }
        }
        
        public static string OneMinute
        {
            get
            {
                return ResourceManager.GetString("OneMinute", bh);
            }
        }
        
        public static string OneSelectedGroup
        {
            get
            {
                // Singular and plural wordings such as OneSelectedGroup and ParamSelectedGroups
                // are separate keys. This class does no pluralization, so choosing the right form
                // for a given count is left to callers.
                return ResourceManager.GetString("OneSelectedGroup", bh);
            }
        }
        
        public static string OneSelectedMiner
        {
            get
            {
                return ResourceManager.GetString("OneSelectedMiner", bh);
            }
        }
        
        public static string OnFailover
        {
            get
            {
                return ResourceManager.GetString("OnFailover", bh);
            }
        }
        
        public static string OnlineDocumentation
        {
            get
            {
                return ResourceManager.GetString("OnlineDocumentation", bh);
            }
        }
        
        public static string OnlineService
        {
            get
            {
                return ResourceManager.GetString("OnlineService", bh);
            }
        }
        
        public static string OnlineServices
        {
            get
            {
                // OnlineService and OnlineServices differ by one letter. Using one where the other
                // was meant still compiles and returns the other entry's text without any error.
                return ResourceManager.GetString("OnlineServices", bh);
            }
        }
        
        public static string OnlyApplyToSelectedMiners
        {
            get
            {
                return ResourceManager.GetString("OnlyApplyToSelectedMiners", bh);
            }
        }
        
        public static string OnlyKeepLast1Day
        {
            get
            {
                // The 1 and the 30 exist only in the key names and in the entry text. The getter
                // receives no number and enforces no retention period.
                return ResourceManager.GetString("OnlyKeepLast1Day", bh);
            }
        }
        
        public static string OnlyKeepLast30Days
        {
            get
            {
                return ResourceManager.GetString("OnlyKeepLast30Days", bh);
            }
        }
        
        public static string OnlyMatchWithEnabledMiners
        {
            get
            {
                return ResourceManager.GetString("OnlyMatchWithEnabledMiners", bh);
            }
        }
        
        public static string OnNotificationAcknowledged
        {
            get
            {
                return ResourceManager.GetString("OnNotificationAcknowledged", bh);
            }
        }
        
        public static string OnRestore
        {
            get
            {
                return ResourceManager.GetString("OnRestore", bh);
            }
        }
        
        public static string Open
        {
            get
            {
                return ResourceManager.GetString("Open", bh);
            }
        }
        
        public static string OpenAsicWebInterface
        {
            get
            {
                // The getter opens nothing; it only yields the caption used for that action.
                return ResourceManager.GetString("OpenAsicWebInterface", bh);
            }
        }
        
        public static string OpenAsicWebViaDoubleClick
        {
            get
            {
                return ResourceManager.GetString("OpenAsicWebViaDoubleClick", bh);
            }
        }
        
        public static string OpenFolder
        {
            get
            {
                return ResourceManager.GetString("OpenFolder", bh);
            }
        }
        
        public static string OpenHeatMap
        {
            get
            {
                return ResourceManager.GetString("OpenHeatMap", bh);
            }
        }
        
        public static string OpenInWebBrowser
        {
            get
            {
                return ResourceManager.GetString("OpenInWebBrowser", bh);
            }
        }
        
        public static string OpenKernelLog
        {
            get
            {
                return ResourceManager.GetString("OpenKernelLog", bh);
            }
        }
        
        public static string OpenRemoteDesktop
        {
            get
            {
                return ResourceManager.GetString("OpenRemoteDesktop", bh);
            }
        }
        
        public static string Optional
        {
            get
            {
                return ResourceManager.GetString("Optional", bh);
            }
        }
        
        public static string Options
        {
            get
            {
                return ResourceManager.GetString("Options", bh);
            }
        }
        
        public static string OptionsInfo
        {
            get
            {
                // Longer help texts such as OptionsInfo go through the same call as one-word
                // labels. Nothing here limits or truncates their length.
                return ResourceManager.GetString("OptionsInfo", bh);
            }
        }
        
        public static string OrganizationId
        {
            get
            {
                // The returned value is the display text for an identifier field, not an
                // identifier itself.
                return ResourceManager.GetString("OrganizationId", bh);
            }
        }
        
        public static string OrganizeMiners
        {
            get
            {
                return ResourceManager.GetString("OrganizeMiners", bh);
            }
        }
        
        public static string OrLower
        {
            get
            {
                // Like OfLower, this lowercase variant is a separate entry. Its casing depends
                // only on how the translation is stored.
                return ResourceManager.GetString("OrLower", bh);
            }
        }
        
        public static string Other
        {
            get
            {
                return ResourceManager.GetString("Other", bh);
            }
        }
        
        public static string OutsideTemperature
        {
            get
            {
                // No unit is attached here. ParamTemperatureWithUnit is a separate key, and the
                // two entries can be worded independently.
                return ResourceManager.GetString("OutsideTemperature", bh);
            }
        }
        
        public static string Override
        {
            get
            {
                // Override and the many Override entries after it are independent keys. If a
                // longer key such as OverridePoolSettings is absent, nothing here falls back to
                // the plain Override text.
                return ResourceManager.GetString("Override", bh);
            }
        }
        
        public static string OverrideAlgorithmTooltip
        {
            get
            {
                return ResourceManager.GetString("OverrideAlgorithmTooltip", bh);
            }
        }
        
        public static string OverrideCoinAlgorithms
        {
            get
            {
                return ResourceManager.GetString("OverrideCoinAlgorithms", bh);
            }
        }
        
        public static string OverrideConfigurationFile
        {
            get
            {
                return ResourceManager.GetString("OverrideConfigurationFile", bh);
            }
        }
        
        public static string OverrideDefaultEmailSettings
        {
            get
            {
                return ResourceManager.GetString("OverrideDefaultEmailSettings", bh);
            }
        }
        
        public static string OverrideDefaultSettings
        {
            get
            {
                return ResourceManager.GetString("OverrideDefaultSettings", bh);
            }
        }
        
        public static string OverrideDefaultWebhookSettings
        {
            get
            {
                return ResourceManager.GetString("OverrideDefaultWebhookSettings", bh);
            }
        }
        
        public static string OverrideDeviceProfilesForDualMining
        {
            get
            {
                return ResourceManager.GetString("OverrideDeviceProfilesForDualMining", bh);
            }
        }
        
        public static string OverrideExistingItemsWithSameName
        {
            get
            {
                return ResourceManager.GetString("OverrideExistingItemsWithSameName", bh);
            }
        }
        
        public static string OverrideExponentalFactor
        {
            get
            {
                // The key literal must stay character-for-character identical to the entry name in
                // the resources. Changing its spelling here alone points the getter at an entry
                // that may not exist.
                return ResourceManager.GetString("OverrideExponentalFactor", bh);
            }
        }
        
        public static string OverrideGlobalElectricityPricePerKwh
        {
            get
            {
                return ResourceManager.GetString("OverrideGlobalElectricityPricePerKwh", bh);
            }
        }
        
        public static string OverrideGlobalProfitSwitchingPools
        {
            get
            {
                return ResourceManager.GetString("OverrideGlobalProfitSwitchingPools", bh);
            }
        }
        
        public static string OverrideGlobalProfitSwitchingPoolSettings
        {
            get
            {
                // OverrideGlobalProfitSwitchingPools and OverrideGlobalProfitSwitchingPoolSettings
                // share a long prefix but are distinct keys. Picking the wrong one compiles and
                // silently shows the other caption.
                return ResourceManager.GetString("OverrideGlobalProfitSwitchingPoolSettings", bh);
            }
        }
        
        public static string OverrideGlobalSettingsForExchangeFilters
        {
            get
            {
                return ResourceManager.GetString("OverrideGlobalSettingsForExchangeFilters", bh);
            }
        }
        
        public static string OverrideMinersToRunActionsOn
        {
            get
            {
                return ResourceManager.GetString("OverrideMinersToRunActionsOn", bh);
            }
        }
        
        public static string OverrideMiningSoftwareFilename
        {
            get
            {
                return ResourceManager.GetString("OverrideMiningSoftwareFilename", bh);
            }
        }
        
        public static string OverridePoolSettings
        {
            get
            {
                return ResourceManager.GetString("OverridePoolSettings", bh);
            }
        }
        
        public static string Overview
        {
            get
            {
                return ResourceManager.GetString("Overview", bh);
            }
        }
        
        public static string ParamActive
        {
            get
            {
                // Entries whose keys begin with Param are returned exactly as stored, and this
                // class calls no string.Format on them. If a caller formats one, the arguments it
                // passes must cover every placeholder in the entry, or string.Format throws a
                // FormatException.
                return ResourceManager.GetString("ParamActive", bh);
            }
        }
        
        public static string ParamAgoLower
        {
            get
            {
                return ResourceManager.GetString("ParamAgoLower", bh);
            }
        }
        
        public static string ParamAvg
        {
            get
            {
                return ResourceManager.GetString("ParamAvg", bh);
            }
        }
        
        public static string ParamCoins
        {
            get
            {
                return ResourceManager.GetString("ParamCoins", bh);
            }
        }
        
        public static string ParamCurrentVersion
        {
            get
            {
                // No version numbers are obtained here. ParamCurrentVersion, ParamLatestVersion,
                // ParamOldVersion and ParamServerVersion return text only, and any version value
                // comes from their callers.
                return ResourceManager.GetString("ParamCurrentVersion", bh);
            }
        }
        
        public static string ParamDays
        {
            get
            {
                return ResourceManager.GetString("ParamDays", bh);
            }
        }
        
        public static string ParamDaysShort
        {
            get
            {
                return ResourceManager.GetString("ParamDaysShort", bh);
            }
        }
        
        public static string ParamErrorDateIntervalTooLong
        {
            get
            {
                // Error texts are only returned. This getter checks no date interval and raises
                // nothing.
                return ResourceManager.GetString("ParamErrorDateIntervalTooLong", bh);
            }
        }
        
        public static string ParamErrorHistoryChartMinerLimit
        {
            get
            {
                // No limit value is stored here, so any figure the message shows has to be
                // supplied by the caller.
                return ResourceManager.GetString("ParamErrorHistoryChartMinerLimit", bh);
            }
        }
        
        public static string ParamErrorLicenseOveruseDetails
        {
            get
            {
                return ResourceManager.GetString("ParamErrorLicenseOveruseDetails", bh);
            }
        }
        
        public static string ParamErrorPasswordLength
        {
            get
            {
                // The required password length is not encoded in this property. Both the check and
                // the number it reports belong to the caller.
                return ResourceManager.GetString("ParamErrorPasswordLength", bh);
            }
        }
        
        public static string ParamErrorRequiresApiKey
        {
            get
            {
                return ResourceManager.GetString("ParamErrorRequiresApiKey", bh);
            }
        }
        
        public static string Parameters
        {
            get
            {
                return ResourceManager.GetString("Parameters", bh);
            }
        }
        
        public static string ParametersToMiningSoftware
        {
            get
            {
                return ResourceManager.GetString("ParametersToMiningSoftware", bh);
            }
        }
        
        public static string ParamHourAverage
        {
            get
            {
                return ResourceManager.GetString("ParamHourAverage", bh);
            }
        }
        
        public static string ParamHourMinSec
        {
            get
            {
                // ParamHourMinSec and ParamMinSec are separate entries, and choosing which one
                // fits a given duration is up to the caller.
                return ResourceManager.GetString("ParamHourMinSec", bh);
            }
        }
        
        public static string ParamHours
        {
            get
            {
                return ResourceManager.GetString("ParamHours", bh);
            }
        }
        
        public static string ParamHoursShort
        {
            get
            {
                // Long and short forms, such as ParamHours and ParamHoursShort or ParamDays and
                // ParamDaysShort, are different entries. A translator can word them unrelatedly,
                // and nothing here keeps them consistent.
                return ResourceManager.GetString("ParamHoursShort", bh);
            }
        }
        
        public static string ParamIgnoreForHours
        {
            get
            {
                return ResourceManager.GetString("ParamIgnoreForHours", bh);
            }
        }
        
        public static string ParamIncludedIn
        {
            get
            {
                return ResourceManager.GetString("ParamIncludedIn", bh);
            }
        }
        
        public static string ParamLastDays
        {
            get
            {
                return ResourceManager.GetString("ParamLastDays", bh);
            }
        }
        
        public static string ParamLatestVersion
        {
            get
            {
                return ResourceManager.GetString("ParamLatestVersion", bh);
            }
        }
        
        public static string ParamLeft
        {
            get
            {
                return ResourceManager.GetString("ParamLeft", bh);
            }
        }
        
        public static string ParamLine
        {
            get
            {
                return ResourceManager.GetString("ParamLine", bh);
            }
        }
        
        public static string ParamLoad
        {
            get
            {
                return ResourceManager.GetString("ParamLoad", bh);
            }
        }
        
        public static string ParamLoadIntensity
        {
            get
            {
                return ResourceManager.GetString("ParamLoadIntensity", bh);
            }
        }
        
        public static string ParamMiners
        {
            get
            {
                return ResourceManager.GetString("ParamMiners", bh);
            }
        }
        
        public static string ParamMinSec
        {
            get
            {
                return ResourceManager.GetString("ParamMinSec", bh);
            }
        }
        
        public static string ParamMinutes
        {
            get
            {
                return ResourceManager.GetString("ParamMinutes", bh);
            }
        }
        
        public static string ParamMinutesShort
        {
            get
            {
                return ResourceManager.GetString("ParamMinutesShort", bh);
            }
        }
        
        public static string ParamName
        {
            get
            {
                // ParamName is a localization key unrelated to ArgumentException.ParamName. It
                // returns only this entry's text.
                return ResourceManager.GetString("ParamName", bh);
            }
        }
        
        public static string ParamOldVersion
        {
            get
            {
                return ResourceManager.GetString("ParamOldVersion", bh);
            }
        }
        
        public static string ParamOnlineDocumentationFor
        {
            get
            {
                return ResourceManager.GetString("ParamOnlineDocumentationFor", bh);
            }
        }
        
        public static string ParamOpenCalculatorOn
        {
            get
            {
                return ResourceManager.GetString("ParamOpenCalculatorOn", bh);
            }
        }
        
        public static string ParamPage
        {
            get
            {
                return ResourceManager.GetString("ParamPage", bh);
            }
        }
        
        public static string ParamPerDay
        {
            get
            {
                return ResourceManager.GetString("ParamPerDay", bh);
            }
        }
        
        public static string ParamPower
        {
            get
            {
                return ResourceManager.GetString("ParamPower", bh);
            }
        }
        
        public static string ParamProperties
        {
            get
            {
                return ResourceManager.GetString("ParamProperties", bh);
            }
        }
        
        public static string ParamQuestionBenchmarkSave1
        {
            get
            {
                // ParamQuestionBenchmarkSave1 and ParamQuestionBenchmarkSave2 are separate
                // entries. If a caller shows both, it must join them itself, because nothing here
                // concatenates entries.
                return ResourceManager.GetString("ParamQuestionBenchmarkSave1", bh);
            }
        }
        
        public static string ParamQuestionBenchmarkSave2
        {
            get
            {
                return ResourceManager.GetString("ParamQuestionBenchmarkSave2", bh);
            }
        }
        
        public static string ParamSecondary
        {
            get
            {
                return ResourceManager.GetString("ParamSecondary", bh);
            }
        }
        
        public static string ParamSeconds
        {
            get
            {
                return ResourceManager.GetString("ParamSeconds", bh);
            }
        }
        
        public static string ParamSelectAllSoftwareFor
        {
            get
            {
                return ResourceManager.GetString("ParamSelectAllSoftwareFor", bh);
            }
        }
        
        public static string ParamSelected
        {
            get
            {
                return ResourceManager.GetString("ParamSelected", bh);
            }
        }
        
        public static string ParamSelectedGroups
        {
            get
            {
                return ResourceManager.GetString("ParamSelectedGroups", bh);
            }
        }
        
        public static string ParamSelectedMiners
        {
            get
            {
                return ResourceManager.GetString("ParamSelectedMiners", bh);
            }
        }
        
        public static string ParamServerVersion
        {
            get
            {
                return ResourceManager.GetString("ParamServerVersion", bh);
            }
        }
        
        public static string ParamShortDaysTime
        {
            get
            {
                return ResourceManager.GetString("ParamShortDaysTime", bh);
            }
        }
        
        public static string ParamShortTime
        {
            get
            {
                return ResourceManager.GetString("ParamShortTime", bh);
            }
        }
        
        public static string ParamTagsAvailable
        {
            get
            {
                return ResourceManager.GetString("ParamTagsAvailable", bh);
            }
        }
        
        public static string ParamTemperatureWithUnit
        {
            get
            {
                // Any unit symbol comes from the entry text. No unit conversion or number
                // formatting happens in the getter.
                return ResourceManager.GetString("ParamTemperatureWithUnit", bh);
            }
        }
        
        public static string ParentGroup
        {
            get
            {
                return ResourceManager.GetString("ParentGroup", bh);
            }
        }
        
        public static string Password
        {
            get
            {
                // Only the caption text is returned, and this property stores or reads no
                // credential.
                return ResourceManager.GetString("Password", bh);
            }
        }
        
        public static string PasswordProtectOptionsDialog
        {
            get
            {
                return ResourceManager.GetString("PasswordProtectOptionsDialog", bh);
            }
        }
        
        public static string PasswordValidationFailed
        {
            get
            {
                // Returning this text validates nothing; the failure is decided by the caller that
                // displays it.
                return ResourceManager.GetString("PasswordValidationFailed", bh);
            }
        }
        
        public static string PasteHashratePowerAndSoftware
        {
            get
            {
                return ResourceManager.GetString("PasteHashratePowerAndSoftware", bh);
            }
        }
        
        public static string Path
        {
            get
            {
                // Inside LStrings this property shadows System.IO.Path. In any declaration of the
                // class, a bare Path binds to this string, so a call such as Path.Combine there
                // needs the fully qualified System.IO.Path to compile.
                return ResourceManager.GetString("Path", bh);
            }
        }
        
        public static string PauseAfterApplyingClockingSettings
        {
            get
            {
                return ResourceManager.GetString("PauseAfterApplyingClockingSettings", bh);
            }
        }
        
        public static string PauseAllRules
        {
            get
            {
                return ResourceManager.GetString("PauseAllRules", bh);
            }
        }
        
        public static string Paused
        {
            get
            {
                return ResourceManager.GetString("Paused", bh);
            }
        }
        
        public static string PauseMiningAndSleep
        {
            get
            {
                return ResourceManager.GetString("PauseMiningAndSleep", bh);
            }
        }
        
        public static string PauseWhenProfitSwitcherStartsMining
        {
            get
            {
                return ResourceManager.GetString("PauseWhenProfitSwitcherStartsMining", bh);
            }
        }
        
        public static string Pcb
        {
            get
            {
                return ResourceManager.GetString("Pcb", bh);
            }
        }
        
        public static string PciBusId
        {
            get
            {
                return ResourceManager.GetString("PciBusId", bh);
            }
        }
        
        public static string Percent
        {
            get
            {
                // No percent sign is appended and no value is formatted. The result is the entry
                // text alone.
                return ResourceManager.GetString("Percent", bh);
            }
        }
        
        public static string PerDay
        {
            get
            {
                return ResourceManager.GetString("PerDay", bh);
            }
        }
        
        public static string PerDevice
        {
            get
            {
                return ResourceManager.GetString("PerDevice", bh);
            }
        }
        
        public static string Performance
        {
            get
            {
                return ResourceManager.GetString("Performance", bh);
            }
        }
        
        public static string PerformanceChart
        {
            get
            {
                return ResourceManager.GetString("PerformanceChart", bh);
            }
        }
        
        public static string PerformanceMode
        {
            get
            {
                return ResourceManager.GetString("PerformanceMode", bh);
            }
        }
        
        public static string PerformanceModeTooltip
        {
            get
            {
                return ResourceManager.GetString("PerformanceModeTooltip", bh);
            }
        }
        
        public static string PerGpu
        {
            get
            {
                return ResourceManager.GetString("PerGpu", bh);
            }
        }
        
        public static string PerMiner
        {
            get
            {
                return ResourceManager.GetString("PerMiner", bh);
            }
        }
        
        public static string Permissions
        {
            get
            {
                return ResourceManager.GetString("Permissions", bh);
            }
        }
        
        public static string PerMonth
        {
            get
            {
                return ResourceManager.GetString("PerMonth", bh);
            }
        }
        
        public static string PerMonthLower
        {
            get
            {
                // PerMonthLower is a distinct key from PerMonth. Reading it never derives a
                // lowercase form from the PerMonth entry.
                return ResourceManager.GetString("PerMonthLower", bh);
            }
        }
        
        public static string PersonalizationString
        {
            get
            {
                return ResourceManager.GetString("PersonalizationString", bh);
            }
        }
        
        public static string Ping
        {
            get
            {
                // Ping is a text key only and sends no network request. PingUp, PingDown,
                // PingSuccess and PingTimeout are independent captions, and the status they
                // describe is chosen by the caller.
                return ResourceManager.GetString("Ping", bh);
            }
        }
        
        public static string PingDisconnectedExternalMinersAndIndicateResponse
        {
            get
            {
                return ResourceManager.GetString("PingDisconnectedExternalMinersAndIndicateResponse", bh);
            }
        }
        
        public static string PingDown
        {
            get
            {
                return ResourceManager.GetString("PingDown", bh);
            }
        }
        
        public static string PingSuccess
        {
            get
            {
                return ResourceManager.GetString("PingSuccess", bh);
            }
        }
        
        public static string PingTimeout
        {
            get
            {
                return ResourceManager.GetString("PingTimeout", bh);
            }
        }
        
        public static string PingUp
        {
            get
            {
                return ResourceManager.GetString("PingUp", bh);
            }
        }
        
        public static string PlaySoundFile
        {
            get
            {
                return ResourceManager.GetString("PlaySoundFile", bh);
            }
        }
        
        public static string PleaseWait
        {
            get
            {
                // Each read performs a lookup, so code that reads a property inside a loop repeats
                // the GetString call every time. Keeping the result in a local variable avoids the
                // repeats, as long as bh is not expected to change during the loop.
                return ResourceManager.GetString("PleaseWait", bh);
            }
        }
        
        public static string Pool
        {
            get
            {
                return ResourceManager.GetString("Pool", bh);
            }
        }
        
        public static string PoolAccess
        {
            get
            {
                return ResourceManager.GetString("PoolAccess", bh);
            }
        }
        
        public static string PoolAndProfit
        {
            get
            {
                return ResourceManager.GetString("PoolAndProfit", bh);
            }
        }
        
        public static string PoolApiUrl
        {
            get
            {
                // The getter returns a field caption; it holds no URL and validates none.
                return ResourceManager.GetString("PoolApiUrl", bh);
            }
        }
        
        public static string PoolBalance
        {
            get
            {
                return ResourceManager.GetString("PoolBalance", bh);
            }
        }
        
        public static string PoolBalanceApiKeyOptional
        {
            get
            {
                return ResourceManager.GetString("PoolBalanceApiKeyOptional", bh);
            }
        }
        
        public static string PoolBalanceMonitoring
        {
            get
            {
                return ResourceManager.GetString("PoolBalanceMonitoring", bh);
            }
        }
        
        public static string PoolConfiguration
        {
            get
            {
                return ResourceManager.GetString("PoolConfiguration", bh);
            }
        }
        
        public static string PoolConnection
        {
            get
            {
                return ResourceManager.GetString("PoolConnection", bh);
            }
        }
        
        public static string PoolConnectionUrl
        {
            get
            {
                return ResourceManager.GetString("PoolConnectionUrl", bh);
            }
        }
        
        public static string PoolDescription
        {
            get
            {
                return ResourceManager.GetString("PoolDescription", bh);
            }
        }
        
        public static string PoolGroup
        {
            get
            {
                return ResourceManager.GetString("PoolGroup", bh);
            }
        }
        
        public static string PoolGroups
        {
            get
            {
                return ResourceManager.GetString("PoolGroups", bh);
            }
        }
        
        public static string PoolHashrate
        {
            get
            {
                return ResourceManager.GetString("PoolHashrate", bh);
            }
        }
        
        public static string PoolInfoBitcoinAddress
        {
            get
            {
                return ResourceManager.GetString("PoolInfoBitcoinAddress", bh);
            }
        }
        
        public static string PoolInfoGeneric
        {
            get
            {
                return ResourceManager.GetString("PoolInfoGeneric", bh);
            }
        }
        
        public static string PoolInfoWorkerInWalletField
        {
            get
            {
                return ResourceManager.GetString("PoolInfoWorkerInWalletField", bh);
            }
        }
        
        public static string PoolName
        {
            get
            {
                return ResourceManager.GetString("PoolName", bh);
            }
        }
        
        public static string Pools
        {
            get
            {
                return ResourceManager.GetString("Pools", bh);
            }
        }
        
        public static string PoolSelection
        {
            get
            {
                return ResourceManager.GetString("PoolSelection", bh);
            }
        }
        
        public static string PoolSettings
        {
            get
            {
                return ResourceManager.GetString("PoolSettings", bh);
            }
        }
        
        public static string PoolsUsingCoin
        {
            get
            {
                return ResourceManager.GetString("PoolsUsingCoin", bh);
            }
        }
        
        public static string PoolTriggerAnyPoolUrlContainsTheSpecifiedString
        {
            get
            {
                // The four PoolTrigger entries describe match modes only in their text. No URL
                // comparison or substring search is done here, so the matching rule each caption
                // names must be implemented by whoever uses it.
                return ResourceManager.GetString("PoolTriggerAnyPoolUrlContainsTheSpecifiedString", bh);
            }
        }
        
        public static string PoolTriggerCompareUrlOfAllPoolsWith
        {
            get
            {
                return ResourceManager.GetString("PoolTriggerCompareUrlOfAllPoolsWith", bh);
            }
        }
        
        public static string PoolTriggerCurrentPoolUrlContainsTheSpecifiedString
        {
            get
            {
                return ResourceManager.GetString("PoolTriggerCurrentPoolUrlContainsTheSpecifiedString", bh);
            }
        }
        
        public static string PoolTriggerNoPoolUrlContainsTheSpecifiedString
        {
            get
            {
                return ResourceManager.GetString("PoolTriggerNoPoolUrlContainsTheSpecifiedString", bh);
            }
        }
        
        public static string PoolUrl
        {
            get
            {
                return ResourceManager.GetString("PoolUrl", bh);
            }
        }
        
        public static string PoolUserAndWorkerName
        {
            get
            {
                return ResourceManager.GetString("PoolUserAndWorkerName", bh);
            }
        }
        
        public static string Port
        {
            get
            {
                return ResourceManager.GetString("Port", bh);
            }
        }
        
        public static string PortRange
        {
            get
            {
                // PortRange returns text only. It parses no range and checks no bounds, for
                // example that a start port is not above an end port.
                return ResourceManager.GetString("PortRange", bh);
            }
        }
        
        public static string PostBody
        {
            get
            {
                return ResourceManager.GetString("PostBody", bh);
            }
        }
        
        public static string Power
        {
            get
            {
                return ResourceManager.GetString("Power", bh);
            }
        }
        
        public static string PowerAndCost
        {
            get
            {
                return ResourceManager.GetString("PowerAndCost", bh);
            }
        }
        
        public static string PowerAndOperatingCosts
        {
            get
            {
                return ResourceManager.GetString("PowerAndOperatingCosts", bh);
            }
        }
        
        public static string PowerCost
        {
            get
            {
                return ResourceManager.GetString("PowerCost", bh);
            }
        }
        
        public static string PowerDown
        {
            get
            {
                return ResourceManager.GetString("PowerDown", bh);
            }
        }
        
        public static string PowerEfficiency
        {
            get
            {
                return ResourceManager.GetString("PowerEfficiency", bh);
            }
        }
        
        public static string PowerLimit
        {
            get
            {
                return ResourceManager.GetString("PowerLimit", bh);
            }
        }
        
        public static string PowerMode
        {
            get
            {
                return ResourceManager.GetString("PowerMode", bh);
            }
        }
        
        public static string PowerModeActualLinear
        {
            get
            {
                // PowerModeLinear, PowerModeStatic and their two Actual variants are four separate
                // keys. No switch maps a power mode value to one of them; that mapping is the
                // caller's job.
                return ResourceManager.GetString("PowerModeActualLinear", bh);
            }
        }
        
        public static string PowerModeActualStatic
        {
            get
            {
                return ResourceManager.GetString("PowerModeActualStatic", bh);
            }
        }
        
        public static string PowerModeLinear
        {
            get
            {
                return ResourceManager.GetString("PowerModeLinear", bh);
            }
        }
        
        public static string PowerModeStatic
        {
            get
            {
                return ResourceManager.GetString("PowerModeStatic", bh);
            }
        }
        
        public static string PowerTuning
        {
            get
            {
                return ResourceManager.GetString("PowerTuning", bh);
            }
        }
        
        public static string PowerUp
        {
            get
            {
                return ResourceManager.GetString("PowerUp", bh);
            }
        }
        
        public static string PowerUsage
        {
            get
            {
                return ResourceManager.GetString("PowerUsage", bh);
            }
        }
        
        public static string PowerUsageMode
        {
            get
            {
                return ResourceManager.GetString("PowerUsageMode", bh);
            }
        }
        
        public static string PowerUsageWithUnit
        {
            get
            {
                return ResourceManager.GetString("PowerUsageWithUnit", bh);
            }
        }
        
        public static string PowerWithUnit
        {
            get
            {
                // PowerWithUnit and PowerUsageWithUnit are distinct entries. Any unit each shows
                // comes from its own stored text, not from a shared constant.
                return ResourceManager.GetString("PowerWithUnit", bh);
            }
        }
        
        public static string PredefinedList
        {
            get
            {
                return ResourceManager.GetString("PredefinedList", bh);
            }
        }
        
        public static string PredefinedManagedSoftwareProperties
        {
            get
            {
                return ResourceManager.GetString("PredefinedManagedSoftwareProperties", bh);
            }
        }
        
        public static string PredefinedMiningSoftware
        {
            get
            {
                return ResourceManager.GetString("PredefinedMiningSoftware", bh);
            }
        }
        
        public static string PredefinedOnlineServices
        {
            get
            {
                return ResourceManager.GetString("PredefinedOnlineServices", bh);
            }
        }
        
        public static string PredefinedRules
        {
            get
            {
                return ResourceManager.GetString("PredefinedRules", bh);
            }
        }
        
        public static string Preferences
        {
            get
            {
                return ResourceManager.GetString("Preferences", bh);
            }
        }
        
        public static string PreferredGpuDriverSettings
        {
            get
            {
                return ResourceManager.GetString("PreferredGpuDriverSettings", bh);
            }
        }
        
        public static string Prefix
        {
            get
            {
                return ResourceManager.GetString("Prefix", bh);
            }
        }
        
        public static string PrefixMinerDescriptionWithRemoteProxy
        {
            get
            {
                return ResourceManager.GetString("PrefixMinerDescriptionWithRemoteProxy", bh);
            }
        }
        
        public static string Previous
        {
            get
            {
                return ResourceManager.GetString("Previous", bh);
            }
        }
        
        public static string PrimaryAlgorithm
        {
            get
            {
                return ResourceManager.GetString("PrimaryAlgorithm", bh);
            }
        }
        
        public static string PrimaryScale
        {
            get
            {
                return ResourceManager.GetString("PrimaryScale", bh);
            }
        }
        
        public static string PrimarySite
        {
            get
            {
                return ResourceManager.GetString("PrimarySite", bh);
            }
        }
        
        public static string Prioritize
        {
            get
            {
                return ResourceManager.GetString("Prioritize", bh);
            }
        }
        
        public static string Priority
        {
            get
            {
                return ResourceManager.GetString("Priority", bh);
            }
        }
        
        public static string PriorityAndQuota
        {
            get
            {
                return ResourceManager.GetString("PriorityAndQuota", bh);
            }
        }
        
        public static string Privileged
        {
            get
            {
                return ResourceManager.GetString("Privileged", bh);
            }
        }
        
        public static string PrivilegeModeControlAndView
        {
            get
            {
                // This text names a privilege level but grants, checks or records nothing.
                return ResourceManager.GetString("PrivilegeModeControlAndView", bh);
            }
        }
        
        public static string PrivilegeModeViewOnly
        {
            get
            {
                return ResourceManager.GetString("PrivilegeModeViewOnly", bh);
            }
        }
        
        public static string Privileges
        {
            get
            {
                return ResourceManager.GetString("Privileges", bh);
            }
        }
        
        public static string ProcessAffinity
        {
            get
            {
                // This is a caption only; no process affinity or priority is read or applied by
                // the getter.
                return ResourceManager.GetString("ProcessAffinity", bh);
            }
        }
        
        public static string ProcessFailure
        {
            get
            {
                return ResourceManager.GetString("ProcessFailure", bh);
            }
        }
        
        public static string ProcessFailureTriggerFailedToStartMiningProcess
        {
            get
            {
                // ProcessFailureTriggerFailedToStartMiningProcess,
                // ProcessFailureTriggerMiningProcessNotRunning and
                // ProcessFailureTriggerTooManyFailedAttempts are three independent captions.
                // Deciding which failure occurred happens outside these properties.
                return ResourceManager.GetString("ProcessFailureTriggerFailedToStartMiningProcess", bh);
            }
        }
        
        public static string ProcessFailureTriggerMiningProcessNotRunning
        {
            get
            {
                return ResourceManager.GetString("ProcessFailureTriggerMiningProcessNotRunning", bh);
            }
        }
        
        public static string ProcessFailureTriggerTooManyFailedAttempts
        {
            get
            {
                return ResourceManager.GetString("ProcessFailureTriggerTooManyFailedAttempts", bh);
            }
        }
        
        public static string ProcessInformation
        {
            get
            {
                return ResourceManager.GetString("ProcessInformation", bh);
            }
        }
        
        public static string ProcessPriority
        {
            get
            {
                return ResourceManager.GetString("ProcessPriority", bh);
            }
        }
        
        public static string ProcessSettings
        {
            get
            {
                return ResourceManager.GetString("ProcessSettings", bh);
            }
        }
        
        public static string ProductSubscription
        {
            get
            {
                return ResourceManager.GetString("ProductSubscription", bh);
            }
        }
        
        public static string Profile
        {
            get
            {
                return ResourceManager.GetString("Profile", bh);
            }
        }
        
        public static string ProfileHashrate
        {
            get
            {
                return ResourceManager.GetString("ProfileHashrate", bh);
            }
        }
        
        public static string ProfilePower
        {
            get
            {
                return ResourceManager.GetString("ProfilePower", bh);
            }
        }
        
        public static string ProfileSpecificPoolSettings
        {
            get
            {
                return ResourceManager.GetString("ProfileSpecificPoolSettings", bh);
            }
        }
        
        public static string Profit
        {
            get
            {
                return ResourceManager.GetString("Profit", bh);
            }
        }
        
        public static string Profitability
        {
            get
            {
                return ResourceManager.GetString("Profitability", bh);
            }
        }
        
        public static string ProfitCalculationDetails
        {
            get
            {
                return ResourceManager.GetString("ProfitCalculationDetails", bh);
            }
        }
        
        public static string ProfitCompareToProfile
        {
            get
            {
                return ResourceManager.GetString("ProfitCompareToProfile", bh);
            }
        }
        
        public static string ProfitDisplay
        {
            get
            {
                return ResourceManager.GetString("ProfitDisplay", bh);
            }
        }
        
        public static string ProfitFactor
        {
            get
            {
                return ResourceManager.GetString("ProfitFactor", bh);
            }
        }
        
        public static string ProfitPerDay
        {
            get
            {
                return ResourceManager.GetString("ProfitPerDay", bh);
            }
        }
        
        public static string ProfitPerMonth
        {
            get
            {
                return ResourceManager.GetString("ProfitPerMonth", bh);
            }
        }
        
        public static string ProfitProfile
        {
            get
            {
                return ResourceManager.GetString("ProfitProfile", bh);
            }
        }
        
        public static string ProfitProfileAndProfitSwitching
        {
            get
            {
                return ResourceManager.GetString("ProfitProfileAndProfitSwitching", bh);
            }
        }
        
        public static string ProfitProfileForDisplay
        {
            get
            {
                return ResourceManager.GetString("ProfitProfileForDisplay", bh);
            }
        }
        
        public static string ProfitProfileForMiner
        {
            get
            {
                return ResourceManager.GetString("ProfitProfileForMiner", bh);
            }
        }
        
        public static string ProfitProfileGroup
        {
            get
            {
                return ResourceManager.GetString("ProfitProfileGroup", bh);
            }
        }
        
        public static string ProfitProfileGroups
        {
            get
            {
                return ResourceManager.GetString("ProfitProfileGroups", bh);
            }
        }
        
        public static string ProfitProfiles
        {
            get
            {
                return ResourceManager.GetString("ProfitProfiles", bh);
            }
        }
        
        public static string ProfitSwitching
        {
            get
            {
                return ResourceManager.GetString("ProfitSwitching", bh);
            }
        }
        
        public static string ProfitSwitchThreshold
        {
            get
            {
                // No threshold value is stored here; the number this caption labels comes from the
                // caller.
                return ResourceManager.GetString("ProfitSwitchThreshold", bh);
            }
        }
        
        public static string Progress
        {
            get
            {
                return ResourceManager.GetString("Progress", bh);
            }
        }
        
        public static string ProgressColumn
        {
            get
            {
                return ResourceManager.GetString("ProgressColumn", bh);
            }
        }
        
        public static string Properties
        {
            get
            {
                // Like Path, the bare name Properties inside LStrings binds to this string member
                // first, before any type or namespace of the same name.
                return ResourceManager.GetString("Properties", bh);
            }
        }
        
        public static string PropertiesForFoundMinersAndScanRange
        {
            get
            {
                return ResourceManager.GetString("PropertiesForFoundMinersAndScanRange", bh);
            }
        }
        
        public static string Property
        {
            get
            {
                // When GetString finds no entry for a key, the returned value depends on the
                // ResourceManager implementation. None of these getters substitutes a default text
                // or the key itself.
                return ResourceManager.GetString("Property", bh);
            }
        }
    }
}
#pragma warning restore 1591
