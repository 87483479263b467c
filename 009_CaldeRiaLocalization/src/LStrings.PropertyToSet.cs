namespace CaldeRia.Localization
{
    using System;
    using System.Resources;

    public partial class LStrings
    {
        /// <summary>
        ///   Looks up a localized string similar to Property filter.
        /// </summary>
        public static string PropertyFilter { get { return ResourceManager.GetString(l.av(-271807794), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Provider.
        /// </summary>
        public static string Provider { get { return ResourceManager.GetString(l.av(-271807789), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Your system has no graphics card installed. Do you still want to add all predefined miners?.
        /// </summary>
        public static string QuestionAddPredefinedNoGpu { get { return ResourceManager.GetString(l.av(-271807774), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to save the selected benchmarks?.
        /// </summary>
        public static string QuestionBenchmarkSaveSelected { get { return ResourceManager.GetString(l.av(-271807997), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to change the resolution?.
        /// </summary>
        public static string QuestionChangeDataCollectionResolution { get { return ResourceManager.GetString(l.av(-271807961), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Warning! Changing the data collection resolution will delete all the existing data. Do you want to proceed?.
        /// </summary>
        public static string QuestionChangeDataCollectionResolutionWarning { get { return ResourceManager.GetString(l.av(-271807920), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to enable performance mode now?.
        /// </summary>
        public static string QuestionEnablePerformanceMode { get { return ResourceManager.GetString(l.av(-271808124), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to enable remote proxy now?.
        /// </summary>
        public static string QuestionEnableRemoteProxy { get { return ResourceManager.GetString(l.av(-271808072), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to No GPUs are selected for mining. Do you want to proceed?.
        /// </summary>
        public static string QuestionGpuSelectionNoneSelected { get { return ResourceManager.GetString(l.av(-271808040), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all historical data?.
        /// </summary>
        public static string QuestionHistoryClearAll { get { return ResourceManager.GetString(l.av(-271808013), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove one day of historical data starting from .
        /// </summary>
        public static string QuestionHistoryClearOneDay { get { return ResourceManager.GetString(l.av(-271808227), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Want to learn more about all cloud services?.
        /// </summary>
        public static string QuestionLearnMoreAboutCloudServices { get { return ResourceManager.GetString(l.av(-271808206), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to You exceeded your license limit. Do you want to enable ASIC firmware support now?.
        /// </summary>
        public static string QuestionLicenseLimitAllowFirmware { get { return ResourceManager.GetString(l.av(-271808152), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to No suitable mining software could be automatically located on this computer. Would you like to specify the path to a mining software manually?.
        /// </summary>
        public static string QuestionNoMiningSoftwarePath { get { return ResourceManager.GetString(l.av(-271808384), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to How many days of historical data would you like to delete?.
        /// </summary>
        public static string QuestionParamHistoryClearDays { get { return ResourceManager.GetString(l.av(-271808345), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to reboot all selected systems?.
        /// </summary>
        public static string QuestionRebootAllSelected { get { return ResourceManager.GetString(l.av(-271808293), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to This request is not supported for this miner.
        ///
        ///Do you want to reboot this system?.
        /// </summary>
        public static string QuestionRebootAsicInfo { get { return ResourceManager.GetString(l.av(-271808261), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all items from heat map?.
        /// </summary>
        public static string QuestionRemoveAllItemsHeatMap { get { return ResourceManager.GetString(l.av(-271808508), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected hosts and miners from your account?.
        /// </summary>
        public static string QuestionRemoveCloudConnectedHosts { get { return ResourceManager.GetString(l.av(-271808456), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected cloud connected miners?.
        /// </summary>
        public static string QuestionRemoveCloudConnectedMiners { get { return ResourceManager.GetString(l.av(-271808432), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove the heat map?.
        /// </summary>
        public static string QuestionRemoveHeatMap { get { return ResourceManager.GetString(l.av(-271808631), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected column groups?.
        /// </summary>
        public static string QuestionRemoveSelectedGroups { get { return ResourceManager.GetString(l.av(-271808619), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all data for this host?.
        /// </summary>
        public static string QuestionRemoveSelectedHost { get { return ResourceManager.GetString(l.av(-271808568), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected items?.
        /// </summary>
        public static string QuestionRemoveSelectedItems { get { return ResourceManager.GetString(l.av(-271808535), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected miners?.
        /// </summary>
        public static string QuestionRemoveSelectedMiners { get { return ResourceManager.GetString(l.av(-271808753), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected pools?.
        /// </summary>
        public static string QuestionRemoveSelectedPools { get { return ResourceManager.GetString(l.av(-271808734), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove all selected security tokens?
        ///
        ///You will no longer be able to use them when this operation is completed..
        /// </summary>
        public static string QuestionRemoveSelectedTokens { get { return ResourceManager.GetString(l.av(-271808704), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to run diagnostics on selected items now?.
        /// </summary>
        public static string QuestionRunDiagnostics { get { return ResourceManager.GetString(l.av(-271808665), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to save the altered configuration properties?.
        /// </summary>
        public static string QuestionSaveAlteredSettings { get { return ResourceManager.GetString(l.av(-271808896), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to save changes to profile?.
        /// </summary>
        public static string QuestionSaveChangesProfile { get { return ResourceManager.GetString(l.av(-271808858), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Another save request is already active, would you like to retry?.
        /// </summary>
        public static string QuestionSaveRetry { get { return ResourceManager.GetString(l.av(-271808825), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Please select an item from the list on the left.
        ///
        ///Tip: You could also go back to the first step first by clicking the previous button..
        /// </summary>
        public static string QuestionSelectItemToLoad { get { return ResourceManager.GetString(l.av(-271808785), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Please select a custom template from the list on the left.
        ///
        ///Tip: You could also go back to the first step first by clicking the previous button..
        /// </summary>
        public static string QuestionSelectItemToRemove { get { return ResourceManager.GetString(l.av(-271809010), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to set a download path now to ensure that clients can retrieve uploaded updates?.
        /// </summary>
        public static string QuestionUploadSetPath { get { return ResourceManager.GetString(l.av(-271808977), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to specify download paths now for all locations required to use this profile?.
        /// </summary>
        public static string QuestionUploadSetProfitProfilePaths { get { return ResourceManager.GetString(l.av(-271808949), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Quota.
        /// </summary>
        public static string Quota { get { return ResourceManager.GetString(l.av(-271808927), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reason for not being included.
        /// </summary>
        public static string ReasonForNotBeingIncluded { get { return ResourceManager.GetString(l.av(-271808899), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot.
        /// </summary>
        public static string Reboot { get { return ResourceManager.GetString(l.av(-271809123), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot and show progress.
        /// </summary>
        public static string RebootAndShowProgress { get { return ResourceManager.GetString(l.av(-271809106), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot and show progress via the miners web page.
        /// </summary>
        public static string RebootAndShowProgressViaWeb { get { return ResourceManager.GetString(l.av(-271809078), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot, restart the mining process, only if the miner did not consider to be hashing for a predefined amount of time.
        /// </summary>
        public static string RebootMinersNotHashing { get { return ResourceManager.GetString(l.av(-271809048), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot and restart the mining process, only if the miner did not consider to be working for a predefined amount of time.
        /// </summary>
        public static string RebootMinersNotWorking { get { return ResourceManager.GetString(l.av(-271809035), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot system.
        /// </summary>
        public static string RebootSystem { get { return ResourceManager.GetString(l.av(-271809258), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot via ssh.
        /// </summary>
        public static string RebootViaSsh { get { return ResourceManager.GetString(l.av(-271809243), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reboot via miners web page.
        /// </summary>
        public static string RebootViaWeb { get { return ResourceManager.GetString(l.av(-271809208), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Displaying recent entries only.
        /// </summary>
        public static string RecentEntriesOnly { get { return ResourceManager.GetString(l.av(-271809185), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Recent payouts.
        /// </summary>
        public static string RecentPayouts { get { return ResourceManager.GetString(l.av(-271809177), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Some Antminer models are using a restricted API. Do you want to reconfigure these miners into unrestricted mode now?.
        /// </summary>
        public static string ReconfigureAntminersWithRestrictedApi { get { return ResourceManager.GetString(l.av(-271809397), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Recover lost license.
        /// </summary>
        public static string RecoverLostLicense { get { return ResourceManager.GetString(l.av(-271809369), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Red chip threshold.
        /// </summary>
        public static string RedChipThreshold { get { return ResourceManager.GetString(l.av(-271809332), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reduce network traffic.
        /// </summary>
        public static string ReduceNetworkTraffic { get { return ResourceManager.GetString(l.av(-271809321), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        public static string Refresh { get { return ResourceManager.GetString(l.av(-271809294), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Region.
        /// </summary>
        public static string Region { get { return ResourceManager.GetString(l.av(-271809524), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Asia.
        /// </summary>
        public static string RegionAsia { get { return ResourceManager.GetString(l.av(-271809511), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Brazil.
        /// </summary>
        public static string RegionBrazil { get { return ResourceManager.GetString(l.av(-271809490), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to China.
        /// </summary>
        public static string RegionChina { get { return ResourceManager.GetString(l.av(-271809475), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to EU - north.
        /// </summary>
        public static string RegionEuNorth { get { return ResourceManager.GetString(l.av(-271809469), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Europe.
        /// </summary>
        public static string RegionEurope { get { return ResourceManager.GetString(l.av(-271809449), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to EU - west.
        /// </summary>
        public static string RegionEuWest { get { return ResourceManager.GetString(l.av(-271809414), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to India.
        /// </summary>
        public static string RegionIndia { get { return ResourceManager.GetString(l.av(-271809655), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Japan.
        /// </summary>
        public static string RegionJapan { get { return ResourceManager.GetString(l.av(-271809633), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to USA.
        /// </summary>
        public static string RegionUsa { get { return ResourceManager.GetString(l.av(-271809619), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to USA - east.
        /// </summary>
        public static string RegionUsaEast { get { return ResourceManager.GetString(l.av(-271809603), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to USA - west.
        /// </summary>
        public static string RegionUsaWest { get { return ResourceManager.GetString(l.av(-271809599), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Registration.
        /// </summary>
        public static string Registration { get { return ResourceManager.GetString(l.av(-271809579), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Registration code.
        /// </summary>
        public static string RegistrationCode { get { return ResourceManager.GetString(l.av(-271809544), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reinitialize monitoring.
        /// </summary>
        public static string ReinitializeMonitoring { get { return ResourceManager.GetString(l.av(-271809789), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rejected.
        /// </summary>
        public static string Rejected { get { return ResourceManager.GetString(l.av(-271809748), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Release notes.
        /// </summary>
        public static string ReleaseNotes { get { return ResourceManager.GetString(l.av(-271809729), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to OS: {0}
        ///Version: {1}.
        /// </summary>
        public static string ReleaseNotesInfo { get { return ResourceManager.GetString(l.av(-271809726), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reload.
        /// </summary>
        public static string Reload { get { return ResourceManager.GetString(l.av(-271809707), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reload template.
        /// </summary>
        public static string ReloadTemplate { get { return ResourceManager.GetString(l.av(-271809690), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remember browser.
        /// </summary>
        public static string RememberBrowser { get { return ResourceManager.GetString(l.av(-271809909), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remember me.
        /// </summary>
        public static string RememberMe { get { return ResourceManager.GetString(l.av(-271809891), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Agent.
        /// </summary>
        public static string RemoteAgent { get { return ResourceManager.GetString(l.av(-271835959), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Agent for Linux.
        /// </summary>
        public static string RemoteAgentForLinux { get { return ResourceManager.GetString(l.av(-271809886), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Agent IP Address or hostname.
        /// </summary>
        public static string RemoteAgentIpAddressOrHostname { get { return ResourceManager.GetString(l.av(-271809848), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Agent Log File.
        /// </summary>
        public static string RemoteAgentLogFile { get { return ResourceManager.GetString(l.av(-271809811), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Agent Password.
        /// </summary>
        public static string RemoteAgentPassword { get { return ResourceManager.GetString(l.av(-271810038), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote File Browser.
        /// </summary>
        public static string RemoteFileBrowser { get { return ResourceManager.GetString(l.av(-271810032), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote host.
        /// </summary>
        public static string RemoteHost { get { return ResourceManager.GetString(l.av(-271809992), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Proxy.
        /// </summary>
        public static string RemoteProxy { get { return ResourceManager.GetString(l.av(-271809975), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remote Proxy filter.
        /// </summary>
        public static string RemoteProxyFilter { get { return ResourceManager.GetString(l.av(-271809953), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string Remove { get { return ResourceManager.GetString(l.av(-271809945), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove address.
        /// </summary>
        public static string RemoveAddress { get { return ResourceManager.GetString(l.av(-271809936), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove all.
        /// </summary>
        public static string RemoveAll { get { return ResourceManager.GetString(l.av(-271810172), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove all from heat map.
        /// </summary>
        public static string RemoveAllFromHeatMap { get { return ResourceManager.GetString(l.av(-271810156), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Removed.
        /// </summary>
        public static string Removed { get { return ResourceManager.GetString(l.av(-271810125), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove from heat map.
        /// </summary>
        public static string RemoveFromHeatMap { get { return ResourceManager.GetString(l.av(-271810099), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove Group.
        /// </summary>
        public static string RemoveGroup { get { return ResourceManager.GetString(l.av(-271810091), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove Miner.
        /// </summary>
        public static string RemoveMiner { get { return ResourceManager.GetString(l.av(-271810053), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove miners from group.
        /// </summary>
        public static string RemoveMinersFromGroup { get { return ResourceManager.GetString(l.av(-271810295), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove unreachable miners after.
        /// </summary>
        public static string RemoveUnreachableMinersAfter { get { return ResourceManager.GetString(l.av(-271810283), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove group.
        /// </summary>
        public static string RemoveVirtualMinerGroup { get { return ResourceManager.GetString(l.av(-271810232), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove worker name and password when exporting pools to Excel.
        /// </summary>
        public static string RemoveWorkerNameAndPasswordWhenExportingPools { get { return ResourceManager.GetString(l.av(-271810198), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Removing....
        /// </summary>
        public static string Removing { get { return ResourceManager.GetString(l.av(-271810402), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rename.
        /// </summary>
        public static string Rename { get { return ResourceManager.GetString(l.av(-271810391), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Request.
        /// </summary>
        public static string Request { get { return ResourceManager.GetString(l.av(-271810374), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Request the MAC address from external miners when receiving hostnames.
        /// </summary>
        public static string RequestMacAddressFromExternalMiners { get { return ResourceManager.GetString(l.av(-271810380), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Require API key.
        /// </summary>
        public static string RequireApiKey { get { return ResourceManager.GetString(l.av(-271810334), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Required api permission.
        /// </summary>
        public static string RequiredApiPermission { get { return ResourceManager.GetString(l.av(-271810314), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Requires.
        /// </summary>
        public static string Requires { get { return ResourceManager.GetString(l.av(-271810542), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Requires API key.
        /// </summary>
        public static string RequiresApiKey { get { return ResourceManager.GetString(l.av(-271810515), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Requires cloud services subscription.
        /// </summary>
        public static string RequiresCloudServicesSubscription { get { return ResourceManager.GetString(l.av(-271810506), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string Reset { get { return ResourceManager.GetString(l.av(-271810450), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reset all variables to factory defaults.
        /// </summary>
        public static string ResetAllVariables { get { return ResourceManager.GetString(l.av(-271810438), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Remove pool from failed and ignored state.
        /// </summary>
        public static string ResetFailedAndIgnoredPools { get { return ResourceManager.GetString(l.av(-271794302), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The selected pool could not be configured and is currently disabled. Use this button to make it available again..
        /// </summary>
        public static string ResetFailedPools { get { return ResourceManager.GetString(l.av(-271794269), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reset history.
        /// </summary>
        public static string ResetHistory { get { return ResourceManager.GetString(l.av(-271794230), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reset password.
        /// </summary>
        public static string ResetPassword { get { return ResourceManager.GetString(l.av(-271794215), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Resize.
        /// </summary>
        public static string Resize { get { return ResourceManager.GetString(l.av(-271794195), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Resolution.
        /// </summary>
        public static string Resolution { get { return ResourceManager.GetString(l.av(-271794178), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Response.
        /// </summary>
        public static string Response { get { return ResourceManager.GetString(l.av(-271794417), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Response time.
        /// </summary>
        public static string ResponseTime { get { return ResourceManager.GetString(l.av(-271794402), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restart.
        /// </summary>
        public static string Restart { get { return ResourceManager.GetString(l.av(-271794387), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restart attempts (if the mining process crashed).
        /// </summary>
        public static string RestartAttemptsOnProcessCrash { get { return ResourceManager.GetString(l.av(-271794369), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restart miner.
        /// </summary>
        public static string RestartMiner { get { return ResourceManager.GetString(l.av(-271794349), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restart mining process for changes to take effect.
        /// </summary>
        public static string RestartMiningProcessForChanges { get { return ResourceManager.GetString(l.av(-271794330), bh); } }

        public static string Restore { get { return ResourceManager.GetString(l.av(-271794533), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restore backup.
        /// </summary>
        public static string RestoreBackup { get { return ResourceManager.GetString(l.av(-271794539), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Restricted.
        /// </summary>
        public static string Restricted { get { return ResourceManager.GetString(l.av(-271794503), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to No operations allowed.
        /// </summary>
        public static string RestrictedNoOperationsAllowed { get { return ResourceManager.GetString(l.av(-271794482), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Result.
        /// </summary>
        public static string Result { get { return ResourceManager.GetString(l.av(-271794462), bh); } }

        public static string ResumeAllRules { get { return ResourceManager.GetString(l.av(-271794433), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Resume mining.
        /// </summary>
        public static string ResumeMining { get { return ResourceManager.GetString(l.av(-271794688), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Revenue.
        /// </summary>
        public static string Revenue { get { return ResourceManager.GetString(l.av(-271794665), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Revenue (profit profile).
        /// </summary>
        public static string RevenueCompareToProfile { get { return ResourceManager.GetString(l.av(-271794655), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Revenue per day.
        /// </summary>
        public static string RevenuePerDay { get { return ResourceManager.GetString(l.av(-271794621), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Revenue per month.
        /// </summary>
        public static string RevenuePerMonth { get { return ResourceManager.GetString(l.av(-271794601), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Reward.
        /// </summary>
        public static string Reward { get { return ResourceManager.GetString(l.av(-271794567), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Row&apos;.
        /// </summary>
        public static string Row { get { return ResourceManager.GetString(l.av(-271794806), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rows.
        /// </summary>
        public static string Rows { get { return ResourceManager.GetString(l.av(-271794816), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rpm.
        /// </summary>
        public static string Rpm { get { return ResourceManager.GetString(l.av(-271794785), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rule.
        /// </summary>
        public static string Rule { get { return ResourceManager.GetString(l.av(-271794795), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Found accepted shares.
        /// </summary>
        public static string RuleAcceptedShares { get { return ResourceManager.GetString(l.av(-271794784), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The rule checks if a miner is still hashing (= found new accepted share) within a configurable amount of time.  If the miner did not find any new shares, the rule will become satisfied..
        /// </summary>
        public static string RuleAcceptedSharesDetail { get { return ResourceManager.GetString(l.av(-271794743), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The miner did not find any new shares in the time specified in the rule, so the rule was satisfied.
        /// </summary>
        public static string RuleAcceptedSharesNotification { get { return ResourceManager.GetString(l.av(-271794712), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner encountered a dead device.
        /// </summary>
        public static string RuleDeadDevice { get { return ResourceManager.GetString(l.av(-271794931), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The rule checks if a miner encountered a dead device..
        /// </summary>
        public static string RuleDeadDeviceDetail { get { return ResourceManager.GetString(l.av(-271794922), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner encountered a dead device..
        /// </summary>
        public static string RuleDeadDeviceNotification { get { return ResourceManager.GetString(l.av(-271794883), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The rule checks if a miner encountered a temperature above the one specified in the rule..
        /// </summary>
        public static string RuleDeviceTemperatureDetail { get { return ResourceManager.GetString(l.av(-271794862), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner encountered a temperature above the one specified in the rule..
        /// </summary>
        public static string RuleDeviceTemperatureNotification { get { return ResourceManager.GetString(l.av(-271794832), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to History.
        /// </summary>
        public static string RuleHistory { get { return ResourceManager.GetString(l.av(-271795032), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner is not considered to be hashing.
        /// </summary>
        public static string RuleNotHashing { get { return ResourceManager.GetString(l.av(-271795010), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The rule checks if a miner is unreachable for a predefined amount of time.  If the miner was unreachable for too long, the rule will become satisfied.
        ///
        ///Most actions defined for this rule are canceled when the miner got online again..
        /// </summary>
        public static string RuleOfflineDetectionDetail { get { return ResourceManager.GetString(l.av(-271795005), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner is not reachable.
        /// </summary>
        public static string RuleOfflineDetectionNotification { get { return ResourceManager.GetString(l.av(-271794976), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Overheat protection.
        /// </summary>
        public static string RuleOverheatProtection { get { return ResourceManager.GetString(l.av(-271795173), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to The rule checks if a miner`s GPU temperature is above the red chip threshold to protect it from overheating..
        /// </summary>
        public static string RuleOverheatProtectionDetail { get { return ResourceManager.GetString(l.av(-271795164), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Miner is overheating. Red chip threshold: {0}%{1}.
        /// </summary>
        public static string RuleOverheatProtectionNotification { get { return ResourceManager.GetString(l.av(-271795109), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Rules.
        /// </summary>
        public static string Rules { get { return ResourceManager.GetString(l.av(-271795088), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to When all trigger conditions are met.
        /// </summary>
        public static string RulesWhereAllTriggerConditionsAreMet { get { return ResourceManager.GetString(l.av(-271795316), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run.
        /// </summary>
        public static string Run { get { return ResourceManager.GetString(l.av(-271795269), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run actions.
        /// </summary>
        public static string RunActions { get { return ResourceManager.GetString(l.av(-271795279), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run actions of another rule.
        /// </summary>
        public static string RunActionsOfAnotherRule { get { return ResourceManager.GetString(l.av(-271795258), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run again.
        /// </summary>
        public static string RunAgain { get { return ResourceManager.GetString(l.av(-271795232), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run executable.
        /// </summary>
        public static string RunExecutable { get { return ResourceManager.GetString(l.av(-271795213), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run mining process with administrator privileges.
        /// </summary>
        public static string RunMiningProcessWithAdministratorPrivileges { get { return ResourceManager.GetString(l.av(-271795449), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run profit switching logic now.
        /// </summary>
        public static string RunProfitSwitcherNow { get { return ResourceManager.GetString(l.av(-271795403), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Profit switching.
        /// </summary>
        public static string RunProfitSwitching { get { return ResourceManager.GetString(l.av(-271795376), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run rule after adding miner.
        /// </summary>
        public static string RunRuleAfterAddingMiner { get { return ResourceManager.GetString(l.av(-271795335), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run rule after removing miner.
        /// </summary>
        public static string RunRuleAfterRemovingMiner { get { return ResourceManager.GetString(l.av(-271795557), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Run ssh command.
        /// </summary>
        public static string RunSshCommands { get { return ResourceManager.GetString(l.av(-271795525), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Samples.
        /// </summary>
        public static string Samples { get { return ResourceManager.GetString(l.av(-271795508), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Saturday.
        /// </summary>
        public static string Saturday { get { return ResourceManager.GetString(l.av(-271795490), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string Save { get { return ResourceManager.GetString(l.av(-271795479), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save as.
        /// </summary>
        public static string SaveAs { get { return ResourceManager.GetString(l.av(-271795484), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save as a new group.
        /// </summary>
        public static string SaveAsANewClockingProfileGroup { get { return ResourceManager.GetString(l.av(-271795471), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save as default for miner.
        /// </summary>
        public static string SaveAsDefaultForMiner { get { return ResourceManager.GetString(l.av(-271795670), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save as default pools.
        /// </summary>
        public static string SaveAsDefaultPools { get { return ResourceManager.GetString(l.av(-271795658), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save as template.
        /// </summary>
        public static string SaveAsTemplate { get { return ResourceManager.GetString(l.av(-271795617), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save by replacing existing group.
        /// </summary>
        public static string SaveByReplacingExistingClockingProfileGroup { get { return ResourceManager.GetString(l.av(-271795616), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save hashrate.
        /// </summary>
        public static string SaveHashrate { get { return ResourceManager.GetString(l.av(-271795818), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save hashrate and power usage.
        /// </summary>
        public static string SaveHashrateAndPowerUsage { get { return ResourceManager.GetString(l.av(-271795803), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save report.
        /// </summary>
        public static string SaveReport { get { return ResourceManager.GetString(l.av(-271795771), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save to managed host...
        /// </summary>
        public static string SaveToManagedTemplate { get { return ResourceManager.GetString(l.av(-271795734), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save to profile.
        /// </summary>
        public static string SaveToProfile { get { return ResourceManager.GetString(l.av(-271795722), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Save to profit profile.
        /// </summary>
        public static string SaveToProfitProfile { get { return ResourceManager.GetString(l.av(-271795942), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Scan for new custom miners only.
        /// </summary>
        public static string ScanForNewMinersOnly { get { return ResourceManager.GetString(l.av(-271795936), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Scanning network.
        /// </summary>
        public static string Scanning { get { return ResourceManager.GetString(l.av(-271795889), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Scan range.
        /// </summary>
        public static string ScanRange { get { return ResourceManager.GetString(l.av(-271795874), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Scope.
        /// </summary>
        public static string Scope { get { return ResourceManager.GetString(l.av(-271795858), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string ScriptSuccess { get { return ResourceManager.GetString(l.av(-271795846), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string ScriptUserResultError { get { return ResourceManager.GetString(l.av(-271796082), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Search List of Miners.
        /// </summary>
        public static string SearchListOfMiners { get { return ResourceManager.GetString(l.av(-271796054), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Second.
        /// </summary>
        public static string Second { get { return ResourceManager.GetString(l.av(-271796045), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Secondary algorithm.
        /// </summary>
        public static string SecondaryAlgorithm { get { return ResourceManager.GetString(l.av(-271796020), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Secondary coin.
        /// </summary>
        public static string SecondaryCoin { get { return ResourceManager.GetString(l.av(-271796011), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Secondary pool.
        /// </summary>
        public static string SecondaryPool { get { return ResourceManager.GetString(l.av(-271795975), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Secondary scale.
        /// </summary>
        public static string SecondaryScale { get { return ResourceManager.GetString(l.av(-271796211), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Seconds to wait.
        /// </summary>
        public static string SecondsToWait { get { return ResourceManager.GetString(l.av(-271796202), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security.
        /// </summary>
        public static string Security { get { return ResourceManager.GetString(l.av(-271796166), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security code.
        /// </summary>
        public static string SecurityCode { get { return ResourceManager.GetString(l.av(-271796171), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security Settings.
        /// </summary>
        public static string SecuritySettings { get { return ResourceManager.GetString(l.av(-271796136), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security token.
        /// </summary>
        public static string SecurityToken { get { return ResourceManager.GetString(l.av(-271796125), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security tokens.
        /// </summary>
        public static string SecurityTokens { get { return ResourceManager.GetString(l.av(-271796105), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Security warning!.
        /// </summary>
        public static string SecurityWarning { get { return ResourceManager.GetString(l.av(-271796328), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string Select { get { return ResourceManager.GetString(l.av(-271796318), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select algorithms to benchmark.%0APress ALT + B in case the miner supports it while a benchmark is running..
        /// </summary>
        public static string SelectAlgorithmsToBenchmark { get { return ResourceManager.GetString(l.av(-271796289), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select all.
        /// </summary>
        public static string SelectAll { get { return ResourceManager.GetString(l.av(-271796259), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select all miners.
        /// </summary>
        public static string SelectAllMiners { get { return ResourceManager.GetString(l.av(-271796243), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select any coin.
        /// </summary>
        public static string SelectAnyCoin { get { return ResourceManager.GetString(l.av(-271796233), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select coin.
        /// </summary>
        public static string SelectCoin { get { return ResourceManager.GetString(l.av(-271796453), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select coins based on the miner`s algorithm.
        /// </summary>
        public static string SelectCoinsBasedOnTheMinerAlgorithm { get { return ResourceManager.GetString(l.av(-271796440), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Selected.
        /// </summary>
        public static string SelectedLower { get { return ResourceManager.GetString(l.av(-271796410), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Selected miners.
        /// </summary>
        public static string SelectedMiners { get { return ResourceManager.GetString(l.av(-271796374), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Selected version.
        /// </summary>
        public static string SelectedVersion { get { return ResourceManager.GetString(l.av(-271796353), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select exchanges.
        /// </summary>
        public static string SelectExchanges { get { return ResourceManager.GetString(l.av(-271796607), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select fields to export.
        /// </summary>
        public static string SelectFieldsToExport { get { return ResourceManager.GetString(l.av(-271796565), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select from list.
        /// </summary>
        public static string SelectFromList { get { return ResourceManager.GetString(l.av(-271796554), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select which GPUs should be used for mining.
        /// </summary>
        public static string SelectGpusToUseForMining { get { return ResourceManager.GetString(l.av(-271796517), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Selection.
        /// </summary>
        public static string Selection { get { return ResourceManager.GetString(l.av(-271796486), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select items.
        /// </summary>
        public static string SelectItems { get { return ResourceManager.GetString(l.av(-271796726), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select a managed host.
        /// </summary>
        public static string SelectManagedHost { get { return ResourceManager.GetString(l.av(-271796712), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select managed host where CaldeRia should scan for existing mining software.
        /// </summary>
        public static string SelectManagedHostFindPath { get { return ResourceManager.GetString(l.av(-271796704), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Only available for managed hosts without local service..
        /// </summary>
        public static string SelectManagedHostOnlyRemote { get { return ResourceManager.GetString(l.av(-271796672), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select managed host path selection.
        /// </summary>
        public static string SelectManagedHostPathSelection { get { return ResourceManager.GetString(l.av(-271796634), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to This managed host has no profit profile assigned to it.
        ///
        ///Please assign a profit profile first via the managed hosts edit template function..
        /// </summary>
        public static string SelectManagedHostProfitProfileNotLinked { get { return ResourceManager.GetString(l.av(-271796837), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to This managed host has no profit template assigned to it.
        ///
        ///Please assign a profit template first via the managed hosts edit template function..
        /// </summary>
        public static string SelectManagedHostProfitTemplateNotLinked { get { return ResourceManager.GetString(l.av(-271796811), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select miner in list.
        /// </summary>
        public static string SelectMinerInList { get { return ResourceManager.GetString(l.av(-271796764), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select miners and miner groups.
        /// </summary>
        public static string SelectMinersAndMinerGroups { get { return ResourceManager.GetString(l.av(-271796980), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select miner type.
        /// </summary>
        public static string SelectMinerType { get { return ResourceManager.GetString(l.av(-271796947), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select none.
        /// </summary>
        public static string SelectNone { get { return ResourceManager.GetString(l.av(-271796937), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select one or more pools.
        /// </summary>
        public static string SelectOneOrManyPools { get { return ResourceManager.GetString(l.av(-271796924), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select pool.
        /// </summary>
        public static string SelectPool { get { return ResourceManager.GetString(l.av(-271796893), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select pool group.
        /// </summary>
        public static string SelectPoolGroup { get { return ResourceManager.GetString(l.av(-271796880), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select pool groups.
        /// </summary>
        public static string SelectPoolGroups { get { return ResourceManager.GetString(l.av(-271797094), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select pool(s).
        /// </summary>
        public static string SelectPools { get { return ResourceManager.GetString(l.av(-271797075), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select pools to add.
        /// </summary>
        public static string SelectPoolsToAdd { get { return ResourceManager.GetString(l.av(-271797069), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select profit profile.
        /// </summary>
        public static string SelectProfitProfile { get { return ResourceManager.GetString(l.av(-271797030), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select properties to save.
        /// </summary>
        public static string SelectPropertiesToSave { get { return ResourceManager.GetString(l.av(-271797024), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Select version.
        /// </summary>
        public static string SelectVersion { get { return ResourceManager.GetString(l.av(-271797235), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to ;.
        /// </summary>
        public static string SemiColon { get { return ResourceManager.GetString(l.av(-271797231), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Send custom web request.
        /// </summary>
        public static string SendCustomWebRequest { get { return ResourceManager.GetString(l.av(-271797215), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Send email.
        /// </summary>
        public static string SendEmail { get { return ResourceManager.GetString(l.av(-271797172), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Sender email address.
        /// </summary>
        public static string SenderEmailAddress { get { return ResourceManager.GetString(l.av(-271797156), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Sender name.
        /// </summary>
        public static string SenderName { get { return ResourceManager.GetString(l.av(-271797147), bh); } }

        /// <summary>
        ///   Looks up a localized string similar to Send keystrokes.
        /// </summary>
        public static string SendKeystrokes { get { return ResourceManager.GetString(l.av(-271797366), bh); } }

        public static string SendMessage { get { return ResourceManager.GetString(l.av(-271797345), bh); } }

        public static string SendSms { get { return ResourceManager.GetString(l.av(-271797331), bh); } }

        public static string SendTelegram { get { return ResourceManager.GetString(l.av(-271797313), bh); } }

        public static string SendTelegramMessage { get { return ResourceManager.GetString(l.av(-271797310), bh); } }

        public static string SendTestMessage { get { return ResourceManager.GetString(l.av(-271797272), bh); } }

        public static string SendToCustomMacAddress { get { return ResourceManager.GetString(l.av(-271797262), bh); } }

        public static string SendToSelectedMiners { get { return ResourceManager.GetString(l.av(-271797473), bh); } }

        public static string SendWakeOnLan { get { return ResourceManager.GetString(l.av(-271797446), bh); } }

        public static string SendWebhookRequest { get { return ResourceManager.GetString(l.av(-271797426), bh); } }

        public static string SerialNumber { get { return ResourceManager.GetString(l.av(-271797417), bh); } }

        public static string Server { get { return ResourceManager.GetString(l.av(-271797382), bh); } }

        public static string ServerAddress { get { return ResourceManager.GetString(l.av(-271797385), bh); } }

        public static string ServerLogFile { get { return ResourceManager.GetString(l.av(-271797605), bh); } }

        public static string ServerURL { get { return ResourceManager.GetString(l.av(-271797585), bh); } }

        public static string Service { get { return ResourceManager.GetString(l.av(-271797569), bh); } }

        public static string ServiceOffline { get { return ResourceManager.GetString(l.av(-271797559), bh); } }

        public static string SessionExpired { get { return ResourceManager.GetString(l.av(-271797550), bh); } }

        public static string SetCustomConfigurationProperties { get { return ResourceManager.GetString(l.av(-271797529), bh); } }

        public static string SetElectricityPriceGlobal { get { return ResourceManager.GetString(l.av(-271797730), bh); } }

        public static string SetElectricityPriceProfile { get { return ResourceManager.GetString(l.av(-271797698), bh); } }
    }
}
