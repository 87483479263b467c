/*
 * String constants naming commands and events, grouped into nested classes by kind. Every value is
 * spelled exactly like its identifier. Many strings recur across groups, such as TestService in
 * three of them, so the text alone does not tell which group a value came from. Being public
 * const, the values are compiled into every referencing assembly, so changing one means rebuilding
 * those assemblies as well.
 */
namespace CaldeRia.Infrastructure.Constants
{
    public static class IntelliComMinerConstants
    {
        #region Constants

        /// <summary>
        /// Miner command names. NetworkScanStart and NetworkScanStop use a different word order
        /// from StartNetworkScan and StopNetworkScan in DistributedClientCommands, so the two
        /// spellings are distinct strings and cannot be swapped.
        /// </summary>
        public static class MinerCommands
        {
            /// <summary>
            /// ConnectService and TestExternalMiner also appear, with identical text, in
            /// DistributedClientCommands.
            /// </summary>
            public const string ConnectService = "ConnectService";
            public const string TestService = "TestService";
            public const string TestExternalMiner = "TestExternalMiner";
            public const string NetworkScanStart = "NetworkScanStart";
            public const string NetworkScanStop = "NetworkScanStop";
            public const string UpdateSettings = "UpdateSettings";
            public const string AddMinerCommand = "AddMinerCommand";
            public const string BatchMinerCommand = "BatchMinerCommand";
        }

        /// <summary>
        /// Miner callback event names. SystemMessage, ReportBatchResult, ReportNetworkScanResult
        /// and GeneralMessage have the same text as members of DistributedServiceEvents.
        /// </summary>
        public static class MinerCallbackEvents
        {
            public const string UpdatedStatus = "UpdatedStatus";
            public const string ControlStateChanged = "ControlStateChanged";
            public const string SystemMessage = "SystemMessage";
            public const string AutoDiscovery = "AutoDiscovery";
            public const string ReportBatchResult = "ReportBatchResult";
            public const string ReportNetworkScanResult = "ReportNetworkScanResult";
            public const string GeneralMessage = "GeneralMessage";
            public const string AsicStatus = "AsicStatus";
            public const string CloudMinersUpdated = "CloudMinersUpdated";
        }

        /// <summary>
        /// The largest group, with one string per client command. Eight of its values, such as
        /// GetFiles and GetServiceLog, also appear character for character in ServiceCommands.
        /// </summary>
        public static class DistributedClientCommands
        {
            public const string ConnectService = "ConnectService";
            /// <summary>
            /// Disconnect and UpdateConfig also exist in DistributedServiceEvents, so the same text
            /// is a command in this group and an event in that one.
            /// </summary>
            public const string Disconnect = "Disconnect";
            public const string UpgradeService = "UpgradeService";
            public const string UpdateConfig = "UpdateConfig";
            public const string UpdateItem = "UpdateItem";
            public const string UpdateCoin = "UpdateCoin";
            public const string UpdateMiner = "UpdateMiner";
            public const string UpdatePoolCoin = "UpdatePoolCoin";
            public const string UpdateMinerSortOrder = "UpdateMinerSortOrder";
            public const string CheckSoftwareUpdate = "CheckSoftwareUpdate";
            public const string UpdateSoftwareDefinition = "UpdateSoftwareDefinition";
            public const string GetConfig = "GetConfig";
            public const string GetLog = "GetLog";
            public const string NotifyClient = "NotifyClient";
            public const string GetAudit = "GetAudit";
            public const string GetAuditByMiner = "GetAuditByMiner";
            public const string GetHistoryForMiner = "GetHistoryForMiner";
            public const string GetLongTermHistory = "GetLongTermHistory";
            public const string GetDbMetadata = "GetDbMetadata";
            public const string ClearHistory = "ClearHistory";
            public const string GetRuleHistory = "GetRuleHistory";
            public const string ExecuteRule = "ExecuteRule";
            public const string RunMinerCommand = "RunMinerCommand";
            public const string RunDeviceCommand = "RunDeviceCommand";
            public const string RunBenchmark = "RunBenchmark";
            public const string UpgradeMiners = "UpgradeMiners";
            public const string CaptureScreen = "CaptureScreen";
            public const string GetServiceLog = "GetServiceLog";
            public const string SystemStatusReInitialize = "SystemStatusReInitialize";
            public const string UploadSoftware = "UploadSoftware";
            public const string ExecuteMinerAction = "ExecuteMinerAction";
            public const string ApplyExternalTemplate = "ApplyExternalTemplate";
            public const string ApplyManagedTemplate = "ApplyManagedTemplate";
            public const string ApplyProfile = "ApplyProfile";
            public const string GetClockingSettings = "GetClockingSettings";
            public const string SetClockingProfile = "SetClockingProfile";
            public const string SetClockingSettings = "SetClockingSettings";
            public const string RunBatchCommand = "RunBatchCommand";
            public const string StartNetworkScan = "StartNetworkScan";
            public const string StopNetworkScan = "StopNetworkScan";
            public const string StartIpReporter = "StartIpReporter";
            public const string StopIpReporter = "StopIpReporter";
            public const string GetFiles = "GetFiles";
            /// <summary>
            /// Upgrade, UpgradeService and UpgradeMiners are three separate strings, and only an
            /// exact match picks one of them.
            /// </summary>
            public const string Upgrade = "Upgrade";
            public const string TestHost = "TestHost";
            public const string TestExternalMiner = "TestExternalMiner";
            public const string UpdateBalance = "UpdateBalance";
            public const string UpdateCoins = "UpdateCoins";
            public const string UpdateOnlineServices = "UpdateOnlineServices";
            /// <summary>
            /// Each acknowledge and clear command has an All variant with its own distinct string.
            /// </summary>
            public const string AckNotifications = "AckNotifications";
            public const string AckAllNotifications = "AckAllNotifications";
            public const string ClearNotifications = "ClearNotifications";
            public const string ClearAllNotifications = "ClearAllNotifications";
            public const string SendMessage = "SendMessage";
            public const string VerifyCloudPassword = "VerifyCloudPassword";
            public const string GetSubscriptionInfo = "GetSubscriptionInfo";
            public const string RevalidateLicense = "RevalidateLicense";
            public const string ValidateRegistration = "ValidateRegistration";
        }

        /// <summary>
        /// Distributed service event names, several of which share their text with
        /// DistributedClientCommands or MinerCallbackEvents.
        /// </summary>
        public static class DistributedServiceEvents
        {
            public const string UpdateConfig = "UpdateConfig";
            public const string Disconnect = "Disconnect";
            public const string ConnectedClients = "ConnectedClients";
            public const string MinerControlStatus = "MinerControlStatus";
            public const string HostServiceStatus = "HostServiceStatus";
            public const string SystemMessage = "SystemMessage";
            public const string ReportBatchResult = "ReportBatchResult";
            public const string ReportNetworkScanResult = "ReportNetworkScanResult";
            /// <summary>
            /// ReportIpResult exists only in this group, next to the StartIpReporter and
            /// StopIpReporter client commands.
            /// </summary>
            public const string ReportIpResult = "ReportIpResult";
            public const string GeneralMessage = "GeneralMessage";
            public const string UpdateNotifications = "UpdateNotifications";
            public const string UpdateSystemOverview = "UpdateSystemOverview";
            public const string UpdateSystemDetails = "UpdateSystemDetails";
        }

        /// <summary>
        /// The first four strings equal the CcRequestType member names, so for example
        /// CcRequestType.ApiRequest.ToString() yields the ApiRequest text. TestService has no
        /// matching enum member.
        /// </summary>
        public static class AsicCloudCommands
        {
            public const string ApiRequest = "ApiRequest";
            public const string SshRequest = "SshRequest";
            public const string WebRequest = "WebRequest";
            public const string OperationRequest = "OperationRequest";
            public const string TestService = "TestService";
        }

        /// <summary>
        /// CloudStatusChanged is the only cloud event string defined.
        /// </summary>
        public static class CloudEvents
        {
            public const string CloudStatusChanged = "CloudStatusChanged";
        }

        /// <summary>
        /// Service command names. GetSystemStatus and RemoteWebRequest are the only two here with
        /// no twin in DistributedClientCommands.
        /// </summary>
        public static class ServiceCommands
        {
            public const string GetFiles = "GetFiles";
            public const string UploadSoftware = "UploadSoftware";
            public const string CaptureScreen = "CaptureScreen";
            public const string SystemStatusReInitialize = "SystemStatusReInitialize";
            public const string GetClockingSettings = "GetClockingSettings";
            public const string SetClockingSettings = "SetClockingSettings";
            public const string SetClockingProfile = "SetClockingProfile";
            public const string GetSystemStatus = "GetSystemStatus";
            public const string GetServiceLog = "GetServiceLog";
            public const string RemoteWebRequest = "RemoteWebRequest";
        }
        
        /// <summary>
        /// WebRequest has the same text as AsicCloudCommands.WebRequest, and TestService matches
        /// the TestService string in two other groups.
        /// </summary>
        public static class ServiceCallbackCommands
        { 
            public const string WebRequest = "WebRequest";
            public const string TestService = "TestService";
        }

        #endregion
    }
}
