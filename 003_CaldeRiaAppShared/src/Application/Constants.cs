/*
 * Holds application-level constants in nested static classes: config file names and their client
 * subfolder, file association and URL protocol identifiers, command-line switch texts, and
 * performance thresholds.
 */
namespace CaldeRia.App.Shared.Application
{
    // ReSharper disable InconsistentNaming
    public static class Constants
    {
        public const string ConfigFilename = "ConfigData.xml";

        public const string ConfigClientFilename = "ConfigClient.xml";

        public const string ConfigGlobalFilename = "ConfigGlobal.xml";

        public const string ConfigClientSubDirectory = "Client";

        /// <summary>
        /// Includes the leading dot that a file extension carries.
        /// </summary>
        public const string AssociationExtension = ".awesome";

        public const string AssociationName = "CaldeRiaFile";

        public static class CommandArgs
        {
            public const string Minimized = "/minimized";

            public const string AlwaysAllowUpgrade = "/upgrade";

            public const string CleanupPredefinedPools = "/cleanpredefinedpools";

            /// <summary>
            /// Unlike the plain switches above, Language and Proxy end in '=', so their value
            /// follows directly within the same argument.
            /// </summary>
            public const string Language = "/language=";

            public const string Proxy = "/proxy=";

            public const string ForceAmazing = "/amazing";
        }

        public static class Performance
        {
            /// <summary>
            /// The miner-count thresholds in this class rise from 100 to 200, 400, 10000 and then
            /// 50000; mixing them up changes which limit is reached first.
            /// </summary>
            public const int PerformanceModeWarningLimit = 200;

            public const int PerformanceModeThresholdLicense = 100;

            public const int PerformanceModeThresholdMiners = 400;

            public const int HighPerformanceModeThreshold = 10000;
            public const int HighStatisticsPerformanceModeThreshold = 50000;
            public const int PerformanceMaxDays = 800;
        }

        public static class UrlProtocol
        {
            public const string Prefix = "calderia://";
        }
    }
}
