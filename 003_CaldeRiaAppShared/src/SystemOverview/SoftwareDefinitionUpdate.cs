/*
 * Keeps the installed software definitions in step with the downloaded system overview. When the
 * overview manager raises OverviewUpdated, UpdateNow picks the latest definition release for this
 * build's version and its dev and beta settings. It sets HasDefinition from whether
 * CheckForUpdates found item updates, and installs the release only when auto install is
 * configured. Installs from a downloaded URL or from zipped bytes both pass through the private
 * string overload, which deserializes the model and accepts it only if it is newer than the loaded
 * one and compatible with this build. CheckedDefinition is raised after checks and install
 * attempts, and SoftwareUpdated only when a definition was actually installed.
 */
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.SystemOverview
{
    public partial class SoftwareDefinitionUpdate : ISoftwareDefinitionUpdate
    {
        /// <summary>
        /// Reset to false at the start of each check and set to true when updates are found or a
        /// newer release version is seen. It is cleared again after a successful install.
        /// </summary>
        private bool hasDefinition;
        private EventHandler checkedDefinition;
        private EventHandler softwareUpdated;

        /// <summary>
        /// Version of the running assembly; a release whose RequiresVersion is above it is not
        /// installed.
        /// </summary>
        private readonly Version softwareVersionNumber = AssemblyHelper.GetVersion();

        /// <summary>
        /// Both are resolved from the container when the instance is created, so they must be
        /// registered before construction.
        /// </summary>
        private ISystemOverviewManager overviewManager = ObjectContainer.Get<ISystemOverviewManager>();
        private ConfigData config = ObjectContainer.Get<ConfigData>();

        public SoftwareDefinitionUpdate()
        {
            // Subscribed for the object's lifetime, so each overview refresh starts a new check
            // through UpdateNow.
            overviewManager.OverviewUpdated += OverviewManager_OverviewUpdated;
        }

        public bool HasDefinition
        {
            get { return hasDefinition; }
            set { hasDefinition = value; }
        }

        /// <summary>
        /// Derived classes can override this to force or suppress automatic installation during
        /// UpdateNow.
        /// </summary>
        protected virtual bool AutoUpdate
        {
            get
            {
                return config.AutoInstallSoftwareDefinitions;
            }
        }
        public event EventHandler CheckedDefinition
        {
            add
            {
                // Lock-free add that re-reads the delegate and retries the compare-exchange until
                // no other thread has replaced it in between, so concurrent subscriptions are not
                // lost.
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = checkedDefinition;
                    newHandler = (EventHandler)Delegate.Combine(handler, value);
                }
                while (Interlocked.CompareExchange(ref checkedDefinition, newHandler, handler) != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = checkedDefinition;
                    newHandler = (EventHandler)Delegate.Remove(handler, value);
                }
                while (Interlocked.CompareExchange(ref checkedDefinition, newHandler, handler) != handler);
            }
        }
        /// <summary>
        /// Uses the same compare-exchange pattern as CheckedDefinition.
        /// </summary>
        public event EventHandler SoftwareUpdated
        {
            add
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = softwareUpdated;
                    newHandler = (EventHandler)Delegate.Combine(handler, value);
                }
                while (Interlocked.CompareExchange(ref softwareUpdated, newHandler, handler) != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = softwareUpdated;
                    newHandler = (EventHandler)Delegate.Remove(handler, value);
                }
                while (Interlocked.CompareExchange(ref softwareUpdated, newHandler, handler) != handler);
            }
        }

        public virtual async Task<SoftwareDefinitionItemUpdate> CheckSoftwareUpdate(Version requireVersion, bool isDev, bool isBeta)
        {
            // The overview is refreshed first so the release is chosen from current data. If the
            // overview or its definition is missing, SoftwareDefinitionRelease is null and that
            // null is passed on to CheckForUpdates.
            await overviewManager.UpdateNow();

            SoftwareDefinitionItemUpdate itemUpdate = new SoftwareDefinitionItemUpdate();
            itemUpdate.SoftwareDefinitionRelease = overviewManager.DownloadedOverview?.SoftwareDefinition?.GetLatestDefinition(requireVersion, isDev, isBeta);

            var definition = itemUpdate.SoftwareDefinitionRelease;

            List<SystemItemUpdate> updates = await CheckForUpdates(definition);

            itemUpdate.SystemItemUpdates = updates;

            return itemUpdate;
        }

        public virtual async Task UpdateSoftware(SoftwareDefinitionRelease overview)
        {
            if (overview != null)
            {
                bool changedSoftware = false;
                // Release versions are integers compared with the loader's current one; for
                // example, release 42 against a loaded 40 sets HasDefinition.
                int version = SoftwareModelLoader.Instance.CurrentSoftwareVersion;
                HasDefinition = overview.Version > version;

                // An unparsable RequiresVersion, or one above this build (for example, requires
                // 5.2 while running 5.1), blocks installation and only logs a warning.
                if (!Version.TryParse(overview.RequiresVersion, out Version requiredVersion) || requiredVersion > softwareVersionNumber)
                {
                    Logger.LogWarning("Migrate new version to use installer migration: " + overview.RequiresVersion);
                }
                else if (HasDefinition)
                {
                    // Download new software package
                    Logger.LogInfo(string.Format("Configuring engines for version {0}", overview.Version));
                    string compilersString = await ContentDownloader.DownloadStringFile(overview.Url);

                    // Returns true only if the downloaded content itself passes the version
                    // checks, so the release metadata alone cannot cause an install.
                    changedSoftware = UpdateSoftware(compilersString);

                    // Raised whether or not the install succeeded, so listeners can refresh their
                    // state.
                    TriggerUpdate();

                    if (changedSoftware == true)
                    {
                        softwareUpdated?.Invoke(this, EventArgs.Empty);
                    }

                }

                if (changedSoftware)
                {
                    // we installed new version, no more need to check it
                    HasDefinition = false;
                    // Persisting the application context keeps the new zipped definition stored in
                    // the settings.
                    ObjectContainer.Get<IApplContext>().SaveForceUiThread();
                }
            }
        }

        /// <summary>
        /// Entry point for definition content supplied as zipped bytes. Null input is ignored, and
        /// any unzip or install failure is logged rather than thrown.
        /// </summary>
        public void UpdateSoftware(byte[] software)
        {
            if (software != null)
            {
                try
                {
                    string unzippedSoftware = CompressHelper.Unzip(software);
                    bool changedSoftware = UpdateSoftware(unzippedSoftware);

                    TriggerUpdate();

                    if (changedSoftware)
                    {
                        softwareUpdated?.Invoke(this, EventArgs.Empty);

                        // we installed new version, no more need to check it
                        HasDefinition = false;
                        ObjectContainer.Get<IApplContext>().SaveForceUiThread();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, false, "Failed to update the software definitions");
                }
            }
        }

        /// <summary>
        /// Returns false for empty input, invalid JSON, a null model, a version not newer than the
        /// loaded one, or an unparsable or too-high RequiresVersion. Exceptions are logged and also
        /// yield false.
        /// </summary>
        private bool UpdateSoftware(string compileString)
        {
            try
            {
                if (!string.IsNullOrEmpty(compileString))
                {
                    SoftwareModel autoUpdater = Newtonsoft.Json.JsonConvert.DeserializeObject<SoftwareModel>(compileString);
                    int version = SoftwareModelLoader.Instance.CurrentSoftwareVersion;

                    if (autoUpdater?.Version > version
                        && Version.TryParse(autoUpdater.RequiresVersion, out Version requiredVersion) && requiredVersion <= softwareVersionNumber)
                    {
                        Logger.LogMessage(string.Format("Configuring engines for version {0}", autoUpdater.Version));
                        // Both the definition file and the zipped settings copy are updated before
                        // Reload is called.
                        SaveCompileString(compileString, CaldeRia.Infrastructure.OldGlobalConfiguration.Current.SoftwareDefinitionFile);

                        config.MinerSettings.Software = CompressHelper.Zip(compileString);
                        SoftwareModelLoader.Instance.Reload();

                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Failed to update the software definitions");
            }

            return false;
        }

        private void SaveCompileString(string compileString, string name)
        {
            try
            {
                // Write failures are logged but not rethrown, so the caller still stores the
                // settings copy and reloads.
                File.WriteAllText(Path.Combine(SoftwareModelLoader.Instance.ConfigPath, name), compileString);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
            }

        }

        /// <summary>
        /// Because this handler is async void, exceptions would not reach the event raiser;
        /// UpdateNow catches its own exceptions instead.
        /// </summary>
        private async void OverviewManager_OverviewUpdated(object sender, EventArgs e)
        {
            await UpdateNow();
        }

        private async Task UpdateNow()
        {
            // Resetting first ensures that a failed or empty check leaves no stale flag behind.
            HasDefinition = false;

            try
            {
                // The running build's version serves as the required version, together with the
                // development setting and the beta preview flag.
                SoftwareDefinitionRelease definition = overviewManager.DownloadedOverview?.SoftwareDefinition?.GetLatestDefinition(
                    softwareVersionNumber,
                    config.MinerSettings.GlobalMinerSettings.UseDevelopmentVersion,
                    Singleton<CaldeRia.App.Shared.Application.SettingsProvider.CustomFeatures>.Instance.IsBetaPreview);

                if (definition == null)
                {
                    Logger.LogError(StringLookup.cfb(-1010764333), false);
                }
                else
                {
                    List<SystemItemUpdate> updates = await CheckForUpdates(definition);

                    // Here HasDefinition reflects whether item updates were found. UpdateSoftware
                    // then recomputes it from the release version number.
                    HasDefinition = updates.Count > 0;

                    if (HasDefinition)
                    {
                        Logger.LogMessage(string.Format(StringLookup.cfb(-1010764309), definition.Version));

                        if (AutoUpdate)
                        {
                            await UpdateSoftware(definition);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, StringLookup.cfb(-1010764353));
            }

            // Runs after success, a missing definition or an exception alike, so listeners always
            // learn that the check finished.
            TriggerUpdate();
        }

        /// <summary>
        /// Public so callers can notify listeners without running a check.
        /// </summary>
        public void TriggerUpdate()
        {
            checkedDefinition?.Invoke(this, EventArgs.Empty);
        }
    }
}
