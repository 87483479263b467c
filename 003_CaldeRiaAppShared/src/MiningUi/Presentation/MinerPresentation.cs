/*
 * Turns one miner's live state into display text and view models for a miner tree or tile view:
 * descriptions, status lines, temperatures, share counts, hashrates and coin earnings. Every
 * getter reads the miner's current status update at call time, so results follow whatever data the
 * miner holds when called. The TreeMode fixed at construction picks the layout: Full builds
 * multi-line text, while Compact and Tile build shorter single-line forms. GetControlState builds
 * on GetStatus and GetTemperature. GetSpeed can take the CoinInfoModel from GetCoinInfo to add
 * power usage, so callers that want power shown build coin info first. Services, calculators and
 * lookup tables are static, so all instances share them.
 */
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Mining;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Shared.Security;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldeRia.App.Shared.Account;
using CaldeRia.Infrastructure.Contracts.System;
using BriraRex.IntelliCom;
using GARVARO.Infrastructure.GUI;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.MiningUi.DisplayProfiles;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.App.Shared.Intelligence.ProgressField;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Application.SettingsProvider;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.Branding.Theme;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class MinerPresentation
    {
        /// <summary>
        /// Miner being presented; every method reads its current fields, so nothing here is a
        /// snapshot.
        /// </summary>
        private MinerBase miner;
        /// <summary>
        /// The same miner cast to ManagedMiner, or null for any other kind; GetMultilineDescription
        /// uses it to detect the custom-engine case.
        /// </summary>
        private ManagedMiner managedMiner;

        /// <summary>
        /// GetCoinCalculator returns exchangeFilterCalculator when ExchangeFilterMode is Deviation
        /// and this one otherwise; GetSpeed always uses exchangeFilterCalculator for power
        /// efficiency.
        /// </summary>
        static CoinCalculator standardCalculator = new CoinCalculator(true);
        static CoinCalculator exchangeFilterCalculator = new CoinCalculator(false);
        /// <summary>
        /// Static services are resolved from ObjectContainer once, when the type is first used, and
        /// shared by every instance; registrations made after that point are not picked up here.
        /// </summary>
        static IProgressFieldManager progressManager = ObjectContainer.Get<IProgressFieldManager>();
        private TreeMode treeMode;

        static DisplayProfileManager AppearanceManager = new DisplayProfileManager();
        static ICoinStore CoinStore = ObjectContainer.Get<ICoinStore>();
        static readonly IAppSoftwareDefinitionManager appSoftwareDefinitionManager = ObjectContainer.Get<IAppSoftwareDefinitionManager>();
        static readonly ISecurityManager security = ObjectContainer.Get<ISecurityManager>();
        static readonly IProfitCalculator profitCalculator = ObjectContainer.Get<IProfitCalculator>();
        static readonly ConfigData config = ObjectContainer.Get<ConfigData>();

        /// <summary>
        /// Group passed to the security manager in GetCoinInfo to decide whether financial figures
        /// are hidden for this view.
        /// </summary>
        private UserGroup filterGroup;

        /// <summary>
        /// The mode defaults to Full; filterGroup is only used for the account-visibility check in
        /// GetCoinInfo.
        /// </summary>
        public MinerPresentation(MinerBase miner, UserGroup filterGroup, TreeMode mode = TreeMode.Full)
        {
            this.miner = miner;
            this.filterGroup = filterGroup;
            this.treeMode = mode;

            // The as-cast leaves managedMiner null for non-managed miners instead of throwing.
            managedMiner = miner as ManagedMiner;
        }

        /// <summary>
        /// States with no entry here, such as Standby, Failed and PendingActivation, keep the Muted
        /// default because GetStatus checks ContainsKey before reading.
        /// </summary>
        static Dictionary<MinerState, string> MinerStateColors = new Dictionary<MinerState, string>()
        {
            { MinerState.Inactive, Colors.Muted},
            { MinerState.Connecting, Colors.Muted},
            { MinerState.Connected, Colors.Blue},
            { MinerState.Mining, Colors.Muted},
            { MinerState.Disabled, Colors.Red},
        };

        /// <summary>
        /// Connecting shows the same text as Inactive; any state missing from this table falls back
        /// to its enum name in GetStatus. Loc.GetString runs once at type initialization, so the
        /// texts stay in the language active at that moment.
        /// </summary>
        static Dictionary<MinerState, string> MinerStateText = new Dictionary<MinerState, string>()
        {
            { MinerState.Inactive, Loc.GetString(StringValue.MinerStateInactive)},
            { MinerState.Connecting, Loc.GetString(StringValue.MinerStateInactive) },
            { MinerState.Connected, Loc.GetString(StringValue.NotMining) },
            { MinerState.Mining, Loc.GetString(StringValue.Mining) },
            { MinerState.Disabled, Loc.GetString(StringValue.Disabled) }
        };

        /// <summary>
        /// Both API states map to Muted; GetStatus indexes this table directly for non-local
        /// miners.
        /// </summary>
        static readonly Dictionary<MinerApiState, string> MinerApiStateColors = new Dictionary<MinerApiState, string>()
        {
            { MinerApiState.Disconnected, Colors.Muted},
            { MinerApiState.Connected, Colors.Muted}
        };

        /// <summary>
        /// Instance shortcut that applies the static overload to this presenter's miner.
        /// </summary>
        public string GetPoolDescription(bool preferStaticConfig)
        {
            return GetPoolDescription(miner, preferStaticConfig);
        }

        /// <summary>
        /// Chooses between the managed miner's static pool text and the pool the miner is assumed
        /// to use. A managed miner gets the static text when preferStaticConfig is true or no
        /// assumed pool exists. Any miner with an assumed pool and preferStaticConfig false gets
        /// that pool's URL. A non-managed miner with preferStaticConfig true, or with no assumed
        /// pool, gets an empty string.
        /// </summary>
        public static string GetPoolDescription(MinerBase miner, bool preferStaticConfig)
        {
            string text = string.Empty;

            ManagedMiner managedMiner = miner as ManagedMiner;

            if (managedMiner != null && (preferStaticConfig || miner.PrimaryAssumePool == null))
            {
                text = managedMiner.GetStaticPoolDescription(false);
            }
            else if (!preferStaticConfig && miner.PrimaryAssumePool != null)
            {
                // When the assumed pool is flagged as multiple hits, the URL is taken fresh from
                // the pool and run through UrlStripProtocol instead of using its cached display
                // URL.
                if (miner.IsPrimaryAssumePoolMultipleHits)
                {
                    text = PoolBase.UrlStripProtocol(miner.PrimaryAssumePool.GetUrl(), true);
                }
                else
                {
                    text = miner.PrimaryAssumePool.GetCachedDisplayUrl();
                }
            }

            return text;
        }

        /// <summary>
        /// Running miners sort by the pool they are using, and stopped miners sort by their static
        /// configuration.
        /// </summary>
        public static string GetSortablePoolDescription(MinerBase miner)
        {
            return GetPoolDescription(miner, !miner.IsRunningState);
        }

        /// <summary>
        /// A custom-engine managed miner shows its current template in place of the pool text. In
        /// Full mode the result is bold description, " at ", host, a newline and the pool text,
        /// with the StaticConfig string used when the pool text is empty. Other modes give one line
        /// with the pool text in parentheses. With an empty pool text that line ends in " at ".
        /// </summary>
        public string GetMultilineDescription(bool preferStaticConfig)
        {
            string poolDesc = GetPoolDescription(preferStaticConfig);

            if (managedMiner != null && managedMiner.EngineType == Infrastructure.Engines.Common.Supported.Types.Custom)
            {
                poolDesc = managedMiner.CurrentTemplate;
            }

            if (treeMode == TreeMode.Full)
            {
                if (string.IsNullOrEmpty(poolDesc))
                {
                    poolDesc = Loc.GetString(StringValue.StaticConfig);
                }

                return Colors.BoldOpen + this.miner.GetCachedDescription() + Colors.BoldClose + " at " + this.miner.GetHostDescription() + "\n" + poolDesc;
            }

            if (!string.IsNullOrEmpty(poolDesc))
            {
                poolDesc = "(" + poolDesc + ")";
            }
            return Colors.BoldOpen + this.miner.GetCachedDescription() + Colors.BoldClose + " at " + poolDesc;
        }

        /// <summary>
        /// Differs from GetMultilineDescription: it uses GetDescription rather than the cached
        /// description, shows the software name in place of the host, and always prefers static
        /// pool configuration.
        /// </summary>
        public string GetTemplateDescription()
        {
            string poolDesc = GetPoolDescription(true);

            if (string.IsNullOrEmpty(poolDesc))
            {
                poolDesc = Loc.GetString(StringValue.StaticConfig);
            }

            return Colors.BoldOpen + this.miner.GetDescription() + Colors.BoldClose + " at " + GetSoftware() + "\n" + poolDesc;
        }

        /// <summary>
        /// Only external miners get a second line naming their ASIC hardware; any other miner
        /// leaves it empty, so the text ends in a newline.
        /// </summary>
        public string GetExternalTemplateDescription()
        {
            string poolDesc = string.Empty;
            ExternalMiner externalMiner = miner as ExternalMiner;
            if (externalMiner != null)
            {
                poolDesc = Loc.GetStringColonSpace(StringValue.AsicHardware) + AsicHelper.GetAsicName(externalMiner.AsicHardware);
            }
            return Colors.BoldOpen + this.miner.GetDescription() + Colors.BoldClose + " at " + GetSoftware() + "\n" + poolDesc;
        }

        /// <summary>
        /// The null-conditional returns null when no effective engine info is found; string
        /// concatenation in the description methods turns that into empty text.
        /// </summary>
        public string GetSoftware()
        {
            return appSoftwareDefinitionManager.GetEffectiveEngineInfo(this.miner.EngineType, false, null)?.Name;
        }

        /// <summary>
        /// Returns empty text for disabled miners. The TemperatureMode setting picks one formatted
        /// maximum, one formatted average, or a per-device list. The list is only built when the
        /// status update has at least one device, so with any other mode and no devices the result
        /// stays empty.
        /// </summary>
        public string GetTemperature(bool formatTemperature)
        {
            string temperature = string.Empty;
            if (miner.Enabled)
            {
                bool canUseChipTemperature = IsDisplayChipTemperature();

                if (config.AppearanceSettings.TemperatureMode == TemperatureMode.Max)
                {
                    // Both MinAvgMax sources come from the miner; chip readings are used only when
                    // IsDisplayChipTemperature allows them.
                    int effectiveTemperature = canUseChipTemperature ? miner.GetChipTemperatures().Max : miner.GetDeviceTemperatures().Max;

                    temperature = AppearanceManager.FormatTemperature(canUseChipTemperature, effectiveTemperature, true, true, formatTemperature);
                }
                else if (config.AppearanceSettings.TemperatureMode == TemperatureMode.Avg)
                {
                    // The chip average comes from GetChipAvgTemperature, which skips readings of
                    // zero or below, while the device average comes from the miner's own device
                    // statistics.
                    int effectiveTemperature = canUseChipTemperature ? GetChipAvgTemperature() : miner.GetDeviceTemperatures().Avg;

                    temperature = AppearanceManager.FormatTemperature(canUseChipTemperature, effectiveTemperature, true, true, formatTemperature);
                }
                else if (miner.StatusUpdate?.DeviceStatusList?.Count > 0)
                {
                    temperature = this.GetAllTemperatures(canUseChipTemperature, formatTemperature);
                }
            }

            return temperature;
        }

        /// <summary>
        /// Returns empty text when no temperatures are collected; otherwise the appearance manager
        /// formats the whole list.
        /// </summary>
        public string GetAllTemperatures(bool canUseChipTemperature, bool formatTemperature = true)
        {
            string temperature = string.Empty;
            List<int> effectiveTemperatures = GetAllTemperaturesList(canUseChipTemperature);
            if (effectiveTemperatures.Count > 0)
            {
                temperature = AppearanceManager.FormatTemperatureList(canUseChipTemperature, effectiveTemperatures, formatTemperature);
            }
            return temperature;
        }

        /// <summary>
        /// Expects StatusUpdate and its DeviceStatusList to be set; GetTemperature checks for a
        /// non-empty device list before reaching this path.
        /// </summary>
        public List<int> GetAllTemperaturesList(bool canUseChipTemperature)
        {
            List<int> effectiveTemperatures = new List<int>();
            foreach (var deviceStatus in miner.StatusUpdate.DeviceStatusList)
            {
                // The choice is made per device, so one list can mix chip readings from devices
                // that support them with effective device readings from those that don't.
                if (canUseChipTemperature && deviceStatus.SupportsChipTemperature)
                {
                    // The int cast drops any fraction, so a reading of 71.8 becomes 71.
                    effectiveTemperatures.Add((int)deviceStatus.ChipTemperature);
                }
                else
                {
                    effectiveTemperatures.Add(miner.GetEffectiveDeviceTemperature(deviceStatus));
                }

                // The check runs after each add, so the list holds at most 32 entries unless the
                // all-device-temperatures feature is on; with 40 devices only the first 32 are
                // returned.
                if (effectiveTemperatures.Count >= 32 && !Singleton<CustomFeatures>.Instance.IsAllDeviceTemperatures)
                {
                    break;
                }
            }
            return effectiveTemperatures;
        }

        /// <summary>
        /// Follows the user's chip-temperature display setting. GetMaxChipTemperatureWithFallback
        /// below ignores that setting and uses chip readings whenever the hardware supports them.
        /// </summary>
        public int GetMaxTemperature()
        {
            if (!IsDisplayChipTemperature())
            {
                return GetMaxStandardTemperature();
            }
            return GetMaxChipTemperature();
        }

        public int GetMaxChipTemperatureWithFallback()
        {
            if (!HasDisplayChipTemperature())
            {
                return GetMaxStandardTemperature();
            }
            return GetMaxChipTemperature();
        }

        /// <summary>
        /// The maximum starts at 0, so a missing or empty device list, or readings that are all
        /// zero or below, yields 0.
        /// </summary>
        public int GetMaxStandardTemperature()
        {
            double max = 0;

            if (miner.StatusUpdate?.DeviceStatusList?.Count > 0)
            {
                foreach (var deviceStatus in miner.StatusUpdate.DeviceStatusList)
                {
                    double effectiveDeviceTemperature = miner.GetEffectiveDeviceTemperature(deviceStatus);
                    if (effectiveDeviceTemperature > max)
                    {
                        max = effectiveDeviceTemperature;
                    }
                }
            }

            return SafeConvert.ToInt32(max);
        }

        /// <summary>
        /// Only devices that report chip temperature count; if none do, the result is 0.
        /// </summary>
        private int GetMaxChipTemperature()
        {
            double max = 0;

            if (miner.StatusUpdate?.DeviceStatusList?.Count > 0)
            {
                foreach (var deviceStatus in miner.StatusUpdate.DeviceStatusList)
                {
                    if (deviceStatus.SupportsChipTemperature)
                    {
                        double effectiveDeviceTemperature = deviceStatus.ChipTemperature;
                        if (effectiveDeviceTemperature > max)
                        {
                            max = effectiveDeviceTemperature;
                        }
                    }
                }
            }

            return SafeConvert.ToInt32(max);
        }

        /// <summary>
        /// True only when the chip-temperature appearance setting is on and the miner's hardware
        /// supports chip readings.
        /// </summary>
        public bool IsDisplayChipTemperature()
        {
            if (config.AppearanceSettings.DisplayAntminerChipTemperature && HasDisplayChipTemperature())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hardware support alone, as decided by AsicHelper, without the user's display setting.
        /// </summary>
        public bool HasDisplayChipTemperature()
        {
            if (AsicHelper.SupportChipTemperature(this.miner))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 unless ValidateStatusAndStatsUpdate passes and at least one chip reading is
        /// above zero.
        /// </summary>
        public int GetChipAvgTemperature()
        {
            int effectiveTemperature = 0;

            if (miner.ValidateStatusAndStatsUpdate())
            {
                int totTemp = 0;
                int tempCount = 0;

                foreach (var deviceStatus in miner.StatusUpdate.DeviceStatusList)
                {
                    if (deviceStatus.ChipTemperature > 0)
                    {
                        // Each reading is truncated before it is added, and the division below is
                        // integer division. For readings 70.6, 71.9 and 0, the sum is 70 + 71 =
                        // 141 over a count of 2, which gives 70.
                        totTemp += (int)deviceStatus.ChipTemperature;
                        tempCount++;
                    }
                }
                if (tempCount > 0)
                {
                    effectiveTemperature = SafeConvert.ToInt32(totTemp / tempCount);
                }
            }
            return effectiveTemperature;
        }

        public string GetControlState(bool includeBlankLines = true)
        {
            var status = this.GetStatus(this.treeMode != TreeMode.Compact);
            string stateText = status.CombinedDisplay;

            string temperature = GetTemperature(true);

            string formattedTemperature;
            string formattedTemperatureExtra;
            if (!string.IsNullOrEmpty(temperature))
            {
                formattedTemperature = temperature;
                // The parenthesized form is only used by the non-Full single-line layout.
                formattedTemperatureExtra = "(" + temperature + ")";
            }
            else
            {
                formattedTemperature = string.Empty;
                formattedTemperatureExtra = string.Empty;
            }

            if (this.treeMode != TreeMode.Full)
            {
                string message = this.FormatServiceStateMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    // The message from FormatServiceStateMessage starts with a newline, so the red
                    // upgrade notice lands on its own line under the state.
                    formattedTemperatureExtra += string.Empty + message.MakeRed();
                }

                return stateText + formattedTemperatureExtra;
            }

            string formattedRuntime = status.FormattedStatusLine3;

            // With blank lines kept, the result is always three lines, even when some are empty,
            // which keeps rows aligned. Otherwise only non-blank parts are joined, using
            // Environment.NewLine rather than "\n".
            if (includeBlankLines)
            {
                return string.Format("{0}\n{1}\n{2}",
                    stateText,
                    formattedTemperature,
                    formattedRuntime);
            }
            else
            {
                List<string> texts = new List<string>();
                if (!string.IsNullOrWhiteSpace(stateText))
                {
                    texts.Add(stateText);
                }

                if (!string.IsNullOrWhiteSpace(formattedTemperature))
                {
                    texts.Add(formattedTemperature);
                }

                if (!string.IsNullOrWhiteSpace(formattedRuntime))
                {
                    texts.Add(formattedRuntime);
                }

                return string.Join(Environment.NewLine, texts.ToArray());
            }
        }

        public StatusInfoModel GetStatus(bool includeLine3)
        {
            StatusInfoModel statusInfo = new StatusInfoModel();
            MarkupItem statusLine2 = new MarkupItem();
            statusLine2.Bold = true;
            statusLine2.PlainText = string.Empty;
            statusLine2.Color = Colors.Muted;
            if (!miner.Enabled)
            {
                statusLine2.Color = Colors.Muted;
                statusLine2.PlainText = LocStr.Disabled;

                statusInfo.State = MinerStateModel.Disabled;
            }
            else if (miner.MissingLicense)
            {
                statusLine2.Color = Colors.Muted;
                statusLine2.PlainText = LocStr.NoLicense;

                statusInfo.State = MinerStateModel.NoLicense;
            }
            else if (miner.Type == MinerType.Local)
            {
                // A local miner without a control state keeps empty text and the Muted color, and
                // its model state is then set only by a failed service state.
                if (miner.ControlState != null)
                {
                    if (MinerStateColors.ContainsKey(miner.ControlState.State))
                    {
                        statusLine2.Color = MinerStateColors[miner.ControlState.State];
                    }

                    if (MinerStateText.ContainsKey(miner.ControlState.State))
                    {
                        statusLine2.PlainText = MinerStateText[miner.ControlState.State];
                    }
                    else
                    {
                        statusLine2.PlainText = miner.ControlState.State.ToString();
                    }
                }

                // Service failures return early and override the control state, so values like
                // Connecting or Mining only reach the model when the service state is Valid.
                this.PopulateStatusInfoModelState(this.miner.GetServiceState(), this.miner.ControlState, statusInfo);

                this.PopulateServiceMarkupColor(this.miner.GetServiceState(), statusLine2);
            }
            else
            {
                // This branch reads ControlState without a null check, so it assumes every
                // non-local miner has one.
                if (miner.ControlState.State == MinerState.Disabled)
                {
                    // A disabled external miner is shown as Paused in the Disabled color from
                    // MinerStateColors, which is red.
                    statusLine2.Color = MinerStateColors[MinerState.Disabled];
                    statusLine2.PlainText = LocStr.Paused;

                    statusInfo.State = MinerStateModel.Paused;
                }
                else if (miner.ControlState.ApiState == MinerApiState.Connected)
                {
                    statusLine2.Color = MinerApiStateColors[MinerApiState.Connected];
                    statusLine2.PlainText = LocStr.Mining;

                    statusInfo.State = MinerStateModel.Mining;
                }
                else
                {
                    statusLine2.Color = MinerApiStateColors[MinerApiState.Disconnected];
                    statusLine2.PlainText = LocStr.Disconnected;

                    statusInfo.State = MinerStateModel.Disconnected;

                    // The extra reason is appended after the Disconnected text: access denied wins
                    // over ping state, and a ping state other than Down or Up adds nothing.
                    if (miner.StatusUpdate != null && miner.StatusUpdate.AccessDenied)
                    {
                        statusLine2.PlainText += " (" + LocStr.ApiAccessDenied;

                        statusInfo.StateExtra = MinerStateExtraModel.AccessDenied;
                    }
                    else if (miner.ControlState.PingState == PingState.Down)
                    {
                        statusLine2.PlainText += " (" + LocStr.PingDown;
                        statusInfo.StateExtra = MinerStateExtraModel.PingDown;
                    }
                    else if (miner.ControlState.PingState == PingState.Up)
                    {
                        statusLine2.PlainText += " (" + LocStr.PingUp;
                        statusInfo.StateExtra = MinerStateExtraModel.PingUp;
                    }
                }

                // Passing a null control state means only service failures can change the model
                // state set just above.
                this.PopulateStatusInfoModelState(this.miner.GetServiceState(), null, statusInfo);
                this.PopulateServiceMarkupColor(this.miner.GetServiceState(), statusLine2);

                // The antivirus note is checked last, after the service text has been applied, so
                // it is never overwritten and it replaces any StateExtra set by the access or ping
                // checks.
                if (this.miner.StatusUpdate?.FirmwareStatus?.AntivirusScan != null && this.miner.StatusUpdate.FirmwareStatus.AntivirusScan.HasFound)
                {
                    statusLine2.PlainText += " (" + Loc.GetString(StringValue.AntivirusDetected);
                    statusInfo.StateExtra = MinerStateExtraModel.Virus;
                }
            }

            // CombinedDisplay carries the bold and color markup, while StatusDisplay keeps only
            // the plain text.
            statusInfo.CombinedDisplay = statusLine2.GetFormatted();
            statusInfo.StatusDisplay = statusLine2.PlainText;

            if (includeLine3)
            {
                Tuple<MarkupItem, int> statusLine3Tuple = this.GetStatusLine3();

                var statusLine3 = statusLine3Tuple.Item1;
                statusInfo.FormattedStatusLine3 = statusLine3.GetFormatted();
                statusInfo.StatusLine3 = statusLine3.PlainText;
                statusInfo.Line3Ex = this.GetStatusLine3Ex();

                statusInfo.SecondsSinceStart = statusLine3Tuple.Item2;
            }

            return statusInfo;
        }

        /// <summary>
        /// AuthenticationFailure is tested first because it is also not Valid; any other non-Valid
        /// state becomes ServiceOffline. With a valid service, Inactive and Connecting map to
        /// Connecting, PendingActivation maps to Disabled, and Disabled maps to Paused. Any state
        /// not listed leaves the model state as the caller set it.
        /// </summary>
        private void PopulateStatusInfoModelState(ServiceState serviceState, MinerControlState controlState, StatusInfoModel statusInfo)
        {
            if (serviceState == ServiceState.AuthenticationFailure)
            {
                statusInfo.State = MinerStateModel.AuthenticationFailure;
                return;
            }

            if (serviceState != ServiceState.Valid)
            {
                statusInfo.State = MinerStateModel.ServiceOffline;
                return;
            }

            if (controlState == null)
            {
                return;
            }

            switch (controlState.State)
            {
                case MinerState.Inactive:
                case MinerState.Connecting:
                    statusInfo.State = MinerStateModel.Connecting;
                    return;
                case MinerState.Connected:
                    statusInfo.State = MinerStateModel.Connected;
                    return;
                case MinerState.Mining:
                    statusInfo.State = MinerStateModel.Mining;
                    return;
                case MinerState.Standby:
                    statusInfo.State = MinerStateModel.Standby;
                    return;
                case MinerState.Failed:
                    statusInfo.State = MinerStateModel.Failed;
                    return;
                case MinerState.PendingActivation:
                    statusInfo.State = MinerStateModel.Disabled;
                    return;
                case MinerState.Disabled:
                    statusInfo.State = MinerStateModel.Paused;
                    return;
            }
        }

        /// <summary>
        /// Replaces the status text outright, discarding the state text built earlier, whenever the
        /// service is not Valid; a Valid service leaves the markup untouched.
        /// </summary>
        private void PopulateServiceMarkupColor(ServiceState serviceState, MarkupItem serviceMarkup)
        {
            if (serviceState == ServiceState.AuthenticationFailure)
            {
                serviceMarkup.Color = Colors.Red;
                serviceMarkup.PlainText = LocStr.ErrorAuthenticationFailure;
                return;
            }

            if (serviceState != ServiceState.Valid)
            {
                serviceMarkup.Color = Colors.Red;
                serviceMarkup.PlainText = LocStr.ServiceOffline;
            }
        }

        /// <summary>
        /// Returns the third status line together with the uptime in seconds. A pending
        /// interface-upgrade message takes precedence and is shown in red. Otherwise the line shows
        /// uptime in blue for a local miner with a connected API and a valid status, "interface
        /// offline" for a local miner in a working state without that, or uptime for an external
        /// miner with a valid status.
        /// </summary>
        private Tuple<MarkupItem, int> GetStatusLine3()
        {
            int secondsSinceStart = 0;

            MarkupItem statusLine3 = new MarkupItem();
            statusLine3.PlainText = string.Empty;
            statusLine3.Color = Colors.Muted;

            bool isLocalMining = this.miner.Type == MinerType.Local && this.miner.ControlState != null && this.miner.ControlState.ApiState == MinerApiState.Connected;
            if (this.miner.ValidateStatusUpdate(false) && (this.miner.Type == MinerType.External || isLocalMining))
            {
                // Seconds stay 0 unless the status is valid and the miner is external or is a
                // local miner with a connected API.
                secondsSinceStart = this.miner.StatusUpdate.MinerStatus.SecondsSinceStart;
            }

            string upgradeMessage = this.GetInterfaceUpgradeMessage();
            if (!string.IsNullOrEmpty(upgradeMessage))
            {
                statusLine3.PlainText += upgradeMessage;
                statusLine3.Color = Colors.Red;
            }
            else if (this.miner.Type == MinerType.Local && this.miner.ControlState != null)
            {
                if (isLocalMining && this.miner.ValidateStatusUpdate(false))
                {
                    statusLine3.PlainText = new Uptime(secondsSinceStart).ShortFormat;
                    statusLine3.Color = Colors.Blue;
                }
                else
                {
                    if (this.miner.IsWorkingState)
                    {
                        statusLine3.PlainText = LocStr.InterfaceOffline;
                    }
                }
            }
            else if (this.miner.Type == MinerType.External)
            {
                if (this.miner.ValidateStatusUpdate(false))
                {
                    statusLine3.PlainText = new Uptime(secondsSinceStart).ShortFormat;
                    statusLine3.Color = Colors.Blue;
                }
            }

            return new Tuple<MarkupItem, int>(statusLine3, secondsSinceStart);
        }

        /// <summary>
        /// Mirrors GetStatusLine3 but returns a localized key with arguments, or null when there is
        /// nothing to show. Seconds are dropped: 93784 seconds gives 1 day, 2 hours and 3 minutes,
        /// using the with-days key. 3725 seconds gives the arguments "1" and "2" for hours and
        /// minutes.
        /// </summary>
        private LinePropertyModel GetStatusLine3Ex()
        {
            int secondsSinceStart = 0;

            bool isLocalMining = this.miner.Type == MinerType.Local && this.miner.ControlState != null && this.miner.ControlState.ApiState == MinerApiState.Connected;
            if (this.miner.ValidateStatusUpdate(false) && (this.miner.Type == MinerType.External || isLocalMining))
            {
                secondsSinceStart = this.miner.StatusUpdate.MinerStatus.SecondsSinceStart;
            }

            string upgradeMessage = this.GetInterfaceUpgradeMessage();
            if (!string.IsNullOrEmpty(upgradeMessage))
            {
                return new LinePropertyModel(StringValue.InterfaceNotUpToDate, upgradeMessage);
            }
            else if (this.miner.Type == MinerType.Local && this.miner.ControlState != null)
            {
                if (isLocalMining && this.miner.ValidateStatusUpdate(false))
                {
                    TimeSpan span = TimeSpan.FromSeconds(secondsSinceStart);
                    if (span.Days > 0)
                    {
                        return new LinePropertyModel(StringValue.SecondsSinceStartWithDays, span.Days.ToString(), span.Hours.ToString(), span.Minutes.ToString());
                    }
                    return new LinePropertyModel(StringValue.SecondsSinceStart, span.Hours.ToString(), span.Minutes.ToString());
                }
                else
                {
                    if (this.miner.IsWorkingState)
                    {
                        return new LinePropertyModel(StringValue.InterfaceOffline, null);
                    }
                }
            }
            else if (this.miner.Type == MinerType.External)
            {
                if (this.miner.ValidateStatusUpdate(false))
                {
                    TimeSpan ts = TimeSpan.FromSeconds(secondsSinceStart);
                    if (ts.Days > 0)
                    {
                        return new LinePropertyModel(StringValue.SecondsSinceStartWithDays, ts.Days.ToString(), ts.Hours.ToString(), ts.Minutes.ToString());
                    }
                    return new LinePropertyModel(StringValue.SecondsSinceStart, ts.Hours.ToString(), ts.Minutes.ToString());
                }
            }

            return null;
        }

        /// <summary>
        /// Returns empty text when no upgrade is pending; otherwise a newline followed by the
        /// localized not-up-to-date text with the host version as its parameter.
        /// </summary>
        private string FormatServiceStateMessage()
        {
            string message = this.GetInterfaceUpgradeMessage();
            if (!string.IsNullOrEmpty(message))
            {
                message = "\n" + Loc.GetStringParam(StringValue.InterfaceNotUpToDate, message);
            }

            return message;
        }

        /// <summary>
        /// Local miners use their managed host and any other miner uses the external miner's remote
        /// proxy host. An as-cast that fails leaves the host null, which produces no message. A
        /// message only appears for a non-local host whose VersionState is LatestKnown, and it is
        /// that host's version string.
        /// </summary>
        private string GetInterfaceUpgradeMessage()
        {
            string message = string.Empty;
            Infrastructure.Contracts.Hosts.Host host;
            if (this.miner.Type == MinerType.Local)
            {
                host = (this.miner as ManagedMiner)?.Host;
            }
            else
            {
                host = (this.miner as ExternalMiner)?.RemoteProxyHost;
            }

            if (host != null && !host.IsLocal && host.VersionState == GARVARO.Infrastructure.ReleaseManagement.VersionState.LatestKnown)
            {
                message = host.Version;
            }

            return message;
        }

        /// <summary>
        /// Returns an empty model when the status update is invalid, unless the always-progress
        /// feature is on. Share counts fall back to 0 through the null-conditional chain. Outside
        /// Full mode only CombinedDisplay is filled; Full mode fills the three lines, the compact
        /// line and their combination.
        /// </summary>
        public ProgressInfoModel GetProgress(bool canIncludeFormattedInfo = true)
        {
            ProgressInfoModel progress = new ProgressInfoModel();

            bool hasData = this.miner.ValidateStatusUpdate(false);
            if (!hasData && !Singleton<CustomFeatures>.Instance.IsAlwaysProgress)
            {
                return progress;
            }

            progress.AcceptedValue = this.miner.StatusUpdate?.MinerStatus?.Accepted ?? 0;
            progress.RejectedValue = this.miner.StatusUpdate?.MinerStatus?.Rejected ?? 0;
            progress.HwErrorsValue = this.miner.StatusUpdate?.MinerStatus?.HwErrors ?? 0;

            // Clearing hasData suppresses the built-in share texts, which also covers an invalid
            // status let through by the always-progress feature. Custom lines from the
            // progress-field manager are still produced.
            if (!canIncludeFormattedInfo)
            {
                hasData = false;
            }

            if (this.treeMode != TreeMode.Full)
            {
                if (config.CustomProgressField.UseSmallLine1)
                {
                    progress.CombinedDisplay = progressManager.GetSmallLine1(this.miner);
                }
                else if (hasData)
                {
                    // With 120 accepted, 3 rejected and 0 hardware errors, this gives "S:120 R:3
                    // HW:0".
                    progress.CombinedDisplay = "S:" + this.miner.StatusUpdate.MinerStatus.Accepted + " R:" +
                                               this.miner.StatusUpdate.MinerStatus.Rejected + " HW:" +
                                               this.miner.StatusUpdate.MinerStatus.HwErrors;
                }
            }
            else
            {
                if (config.CustomProgressField.UseLine1)
                {
                    progress.IsCustomLine1 = true;
                    progress.Line1 = progressManager.GetLine1(this.miner);
                }
                else if (hasData)
                {
                    progress.Line1 = LocStr.AcceptedCS + this.miner.StatusUpdate.MinerStatus.Accepted;
                }

                // The compact custom line is carried even in Full mode whenever it is configured;
                // otherwise it is null.
                progress.LineCompact = config.CustomProgressField.UseSmallLine1 ? progressManager.GetSmallLine1(this.miner) : null;

                if (config.CustomProgressField.UseLine2)
                {
                    progress.IsCustomLine2 = true;
                    progress.Line2 = progressManager.GetLine2(this.miner);
                }
                else if (hasData)
                {
                    progress.Line2 = LocStr.RejectedCS + this.miner.StatusUpdate.MinerStatus.Rejected;
                }

                if (config.CustomProgressField.UseLine3)
                {
                    progress.IsCustomLine3 = true;
                    progress.Line3 = progressManager.GetLine3(this.miner);
                }
                else if (hasData)
                {
                    progress.Line3 = LocStr.HWErrorsCS + this.miner.StatusUpdate.MinerStatus.HwErrors;
                }

                if (canIncludeFormattedInfo)
                {
                    // Null lines concatenate as empty text, so this always gives three
                    // newline-separated lines.
                    progress.CombinedDisplay = progress.Line1 + "\n" + progress.Line2 + "\n" + progress.Line3;
                }
            }

            return progress;
        }

        /// <summary>
        /// Ideal hashrate and power come from the profile before any data check, so they are filled
        /// even when the method returns early. Without a valid status update, and unless the engine
        /// is treated as generic for its API on a local miner, nothing else is set. Status rates
        /// are multiplied by 1000 before they are stored or formatted.
        /// </summary>
        public SpeedInfoModel GetSpeed(CoinInfoModel coinInfo = null, bool canIncludeFormattedInfo = true, bool isWebApp = false)
        {
            SpeedInfoModel speed = new SpeedInfoModel();

            HashRate idealHashRate = ProfileIdeal.GetProfileIdeal(this.miner);
            if (idealHashRate != null)
            {
                speed.IdealHashrateValue = idealHashRate.Hashrate;
                speed.IdealPowerValue = idealHashRate.PowerUsage;
            }

            bool hasData = this.miner.ValidateStatusUpdate(false);
            bool isFoundingHash = this.IsFoundingHash();
            if (!hasData && !isFoundingHash)
            {
                return speed;
            }

            double hashRate = this.miner.StatusUpdate?.MinerStatus?.KHash5s ?? default(double);
            double secondaryHashRate = this.miner.StatusUpdate?.MinerStatus?.SecondKHash5s ?? default(double);
            double avgHash = this.miner.StatusUpdate?.MinerStatus?.KHashAvg ?? default(double);
            bool hasAvgHash = this.miner.StatusUpdate?.MinerStatus?.HasAvgHash ?? false;

            // Each rate is stored only while its scaled value stays below Int64.MaxValue, rounded
            // to two places; otherwise the field keeps its default. A rate of 2.5 becomes 2500.
            if (hashRate * 1000 < Int64.MaxValue)
            {
                speed.HashrateValue = Math.Round(hashRate * 1000, 2);
            }

            if (secondaryHashRate * 1000 < Int64.MaxValue)
            {
                speed.SecondaryHashrateValue = Math.Round(secondaryHashRate * 1000, 2);
            }

            if (avgHash * 1000 < Int64.MaxValue)
            {
                speed.AvgHashrateValue = Math.Round(avgHash * 1000, 2);
            }

            speed.SupportAvgHashrate = EngineFactory.CanShowAverageHash(this.miner.EngineType);

            if (isWebApp)
            {
                // replicate the desktop behaviour of only showing the avg when there's no dual mining 

                if (speed.SupportAvgHashrate && hasAvgHash)
                {
                    // The average is shown when the engine supports it and the status reports one;
                    // dual-mining secondary hashrate is only the alternative.
                    speed.Line2Ex = new LinePropertyModel(StringValue.AvgLower, NumberFormatHelper.FormatHashRate(avgHash * 1000));
                }
                else if (MiningHelper.IsDisplayDualMining(this.miner))
                {
                    string secondaryDisplay = NumberFormatHelper.FormatHashRate(secondaryHashRate * 1000);
                    speed.Line2Ex = new LinePropertyModel(StringValue.Secondary, secondaryDisplay);
                }

                if (coinInfo != null && coinInfo.PowerUsageValue > 0)
                {
                    // Power is truncated to whole watts, so 1375.6 becomes 1375 followed by a grey
                    // "W". It goes in Line2Ex when that is still empty, and in Line3Ex otherwise.
                    string powerString = ((int)coinInfo.PowerUsageValue) + Colors.GreyOpen + "W" + Colors.GreyClose;

                    LinePropertyModel powerModel = new LinePropertyModel(StringValue.PowerWithParameter, new string[] { powerString });
                    if (speed.Line2Ex == null)
                    {
                        speed.Line2Ex = powerModel;
                    }
                    else
                    {
                        speed.Line3Ex = powerModel;
                    }
                }
            }

            if (canIncludeFormattedInfo)
            {
                speed.Hashrate = NumberFormatHelper.FormatHashRate(hashRate * 1000);
                speed.SecondaryHashrate = NumberFormatHelper.FormatHashRate(secondaryHashRate * 1000);
                speed.AvgHashrate = NumberFormatHelper.FormatHashRate(avgHash * 1000);

                string currentSpeedWithFormat = speed.Hashrate.MakeBold();
                // The current speed turns red when it is under half of a positive average: with an
                // average of 100, a current 40 turns red (80 < 100) while 60 does not (120).
                if (avgHash > 0 && hashRate * 2 < avgHash)
                {
                    currentSpeedWithFormat = currentSpeedWithFormat.MakeRed();
                }

                string powerUsage = string.Empty;
                if (coinInfo != null && coinInfo.PowerUsageValue > 0)
                {
                    powerUsage = ((int)coinInfo.PowerUsageValue) + Colors.GreyOpen + "W" + Colors.GreyClose;

                    if (config.AppearanceSettings.DisplayPowerEfficiency)
                    {
                        // Efficiency always uses exchangeFilterCalculator, whatever the exchange
                        // filter mode is.
                        powerUsage += " " + exchangeFilterCalculator.GetPowerEfficiency(hashRate * 1000, coinInfo.PowerUsageValue);
                    }
                }

                // The single-line form appends the grey average whenever the engine supports
                // averages, even if the status reports none, then the secondary rate when dual
                // mining is displayed, then power.
                if (this.treeMode != TreeMode.Full)
                {
                    speed.CombinedDisplay = currentSpeedWithFormat +
                                            (speed.SupportAvgHashrate
                                                ? Colors.GreyOpen + speed.AvgHashrate + " " + LocStr.AvgLower + Colors.GreyClose
                                                : string.Empty);

                    if (MiningHelper.IsDisplayDualMining(this.miner))
                    {
                        speed.CombinedDisplay += " " + NumberFormatHelper.FormatHashRate(secondaryHashRate * 1000);
                    }

                    if (coinInfo != null && coinInfo.PowerUsageValue > 0)
                    {
                        speed.CombinedDisplay += " " + powerUsage;
                    }
                }
                else
                {
                    if (speed.SupportAvgHashrate & hasAvgHash)
                    {
                        speed.Line2 = string.Format(LocStr.ParamAvg, speed.AvgHashrate);
                    }
                    else if (MiningHelper.IsDisplayDualMining(this.miner))
                    {
                        string secondaryDisplay = NumberFormatHelper.FormatHashRate(secondaryHashRate * 1000);
                        speed.Line2 = string.Format(LocStr.ParamSecondary, secondaryDisplay);
                    }

                    if (coinInfo != null && coinInfo.PowerUsageValue > 0)
                    {
                        string powerLine = string.Format(LocStr.ParamPower, powerUsage);
                        if (speed.Line2 == null)
                        {
                            speed.Line2 = powerLine;
                        }
                        else
                        {
                            speed.Line3 = powerLine;
                        }
                    }

                    // Missing lines become a single space so the combined text always keeps three
                    // rows.
                    string line2 = speed.Line2 != null ? speed.Line2 : " ";
                    string line3 = speed.Line3 != null ? speed.Line3 : " ";
                    speed.CombinedDisplay = currentSpeedWithFormat + "\n" + line2 + "\n" + line3;
                }
            }

            return speed;
        }

        /// <summary>
        /// Both coin lookups resolve the miner's current identifiers through the shared coin store
        /// and may return null, which GetCoinInfo checks for the primary coin.
        /// </summary>
        public CoinBase GetPrimaryCoin()
        {
            return CoinStore.GetCoinByIdentifier(this.miner.GetCurrentCoinIdentifier());
        }

        public CoinBase GetSecondaryCoin()
        {
            return CoinStore.GetCoinByIdentifier(this.miner.GetSecondaryCoinIdentifier());
        }

        private CoinCalculator GetCoinCalculator()
        {
            if (config.CoinSettings.ExchangeFilterMode == ExchangeFilterMode.Deviation)
            {
                return exchangeFilterCalculator;
            }
            else
            {
                return standardCalculator;
            }
        }

        /// <summary>
        /// True for a local miner whose engine the software definitions treat as generic for its
        /// API; this lets GetSpeed and GetCoinInfo go on without a valid status update.
        /// </summary>
        private bool IsFoundingHash()
        {
            return this.miner.Type == MinerType.Local && appSoftwareDefinitionManager.IsGenericForApi(this.miner.EngineType);
        }

        /// <summary>
        /// Uses the same data gate as GetSpeed. With a primary coin it fills revenue, profit,
        /// power, names and the mode-specific combined text. Without one it only fills power usage.
        /// </summary>
        public CoinInfoModel GetCoinInfo(bool canIncludeFormattedInfo = true)
        {
            CoinInfoModel coinInfo = new CoinInfoModel();

            bool hasRunningData = this.miner.ValidateStatusUpdate(false);
            bool isFondingHash = this.IsFoundingHash();
            if (!hasRunningData && !isFondingHash)
            {
                return coinInfo;
            }

            CoinBase primaryCoin = this.GetPrimaryCoin();
            CoinBase secondaryCoin = this.GetSecondaryCoin();

            if (primaryCoin != null)
            {
                CoinCalculator coinCalculator = GetCoinCalculator();

                // Revenue is computed in BTC first, and the display-currency value and strings are
                // derived from that BTC figure; monthly values come from FromPerDayToPerMonth.
                coinInfo.RevenuePerDayValueBtc = coinCalculator.RevenuePerDayBtc(this.miner, primaryCoin, secondaryCoin);
                coinInfo.RevenuePerDayValue = coinCalculator.ConvertToDisplayCurrency(coinInfo.RevenuePerDayValueBtc);
                if (canIncludeFormattedInfo)
                {
                    coinInfo.RevenuePerDay = coinCalculator.FormatAsDisplayCurrency(coinInfo.RevenuePerDayValueBtc);
                    coinInfo.RevenuePerMonth = coinCalculator.FormatAsDisplayCurrency(coinCalculator.FromPerDayToPerMonth(coinInfo.RevenuePerDayValueBtc));
                }

                coinInfo.Algorithm = primaryCoin.Algorithm;
                coinInfo.CoinClass = PerformanceEnum<CoinClass>.GetString((int)primaryCoin.Class);

                RevenueProfitPair profitDetails = profitCalculator.ProfitPerDayBtc(coinInfo.RevenuePerDayValueBtc, this.miner, primaryCoin.Algorithm, true, true);
                // A NaN profit leaves every profit field at its default, so the combined text
                // below skips the profit parts.
                if (!double.IsNaN(profitDetails.Profit))
                {
                    coinInfo.ProfitPerDayValueBtc = profitDetails.Profit;
                    coinInfo.ProfitPerDayValue = coinCalculator.ConvertToDisplayCurrency(coinInfo.ProfitPerDayValueBtc);
                    if (canIncludeFormattedInfo)
                    {
                        coinInfo.ProfitPerDay = coinCalculator.FormatAsDisplayCurrency(coinInfo.ProfitPerDayValueBtc);
                        coinInfo.ProfitPerMonth = coinCalculator.FormatAsDisplayCurrency(coinCalculator.FromPerDayToPerMonth(coinInfo.ProfitPerDayValueBtc));
                    }
                }

                // HideFinancial runs after revenue and profit are filled. The power usage and coin
                // names assigned after it are set regardless of access.
                if (!security.HasAccess(SecureFeatureType.AccountVisibility, this.filterGroup))
                {
                    coinInfo.HideFinancial();
                }

                coinInfo.PowerUsageValue = profitDetails.PowerUsage;

                coinInfo.IsActualPowerUsage = profitDetails.IsActualPowerUsage;

                coinInfo.ShortName = primaryCoin.ShortName;
                coinInfo.DisplayName = primaryCoin.GetDisplayName(true, true);

                if (canIncludeFormattedInfo)
                {
                    // The secondary coin is appended to the name only in the formatted path and
                    // only when its IsAny flag is true.
                    if (secondaryCoin != null && secondaryCoin.IsAny)
                    {
                        coinInfo.DisplayName += " + " + secondaryCoin.GetDisplayName(true, true);
                    }

                    // Full mode gives a per-day line and a per-month line, each with profit
                    // appended when DisplayProfit is on and a profit string exists. Compact gives
                    // one per-day line that can include profit, and Tile gives one per-day line
                    // without profit.
                    if (this.treeMode == TreeMode.Full)
                    {
                        coinInfo.CombinedDisplay = Colors.BoldOpen +
                                                   coinInfo.DisplayName +
                                                   Colors.BoldClose + " " + LocStr.PerDayCS + Colors.BoldOpen +
                                                   coinInfo.RevenuePerDay +
                                                   Colors.BoldClose +
                                                   (config.AppearanceSettings.DisplayProfit && !string.IsNullOrEmpty(coinInfo.ProfitPerDay) ? Colors.BoldClose + " / " + coinInfo.ProfitPerDay : string.Empty) +
                                                   "\n" + LocStr.PerMonthCS + coinInfo.RevenuePerMonth +
                                                   (config.AppearanceSettings.DisplayProfit && !string.IsNullOrEmpty(coinInfo.ProfitPerMonth) ? Colors.BoldClose + " / " + coinInfo.ProfitPerMonth : string.Empty);
                    }
                    else if (this.treeMode == TreeMode.Compact)
                    {
                        coinInfo.CombinedDisplay = coinInfo.DisplayName + " " + coinInfo.RevenuePerDay + (config.AppearanceSettings.DisplayProfit && !string.IsNullOrEmpty(coinInfo.ProfitPerDay) ? Colors.BoldClose + " / " + coinInfo.ProfitPerDay : string.Empty) + Colors.BoldClose + " " + LocStr.DayLower;
                    }
                    else if (this.treeMode == TreeMode.Tile)
                    {
                        coinInfo.CombinedDisplay = coinInfo.DisplayName + " " + coinInfo.RevenuePerDay + Colors.BoldClose + " " + LocStr.DayLower;
                    }
                }
            }
            else
            {
                // With no primary coin, profit is computed from zero revenue and a null algorithm,
                // and only its power usage is kept.
                RevenueProfitPair profitDetails = profitCalculator.ProfitPerDayBtc(0, this.miner, null, false, true);
                coinInfo.PowerUsageValue = profitDetails.PowerUsage;
            }

            return coinInfo;
        }

        /// <summary>
        /// Returns the min, avg, max, for temperatures.
        /// </summary>
        public MinAvgMax GetMinAvgMaxTemperatures()
        {
            // Unlike IsDisplayChipTemperature, this checks only the user setting and not hardware
            // support. It falls back to device temperatures when chip data is null or has no
            // samples.
            MinAvgMax result = null;
            if (config.AppearanceSettings.DisplayAntminerChipTemperature)
            {
                result = this.miner.GetChipTemperatures();
            }

            if (result == null || result.SampleCount == 0)
            {
                result = this.miner.GetDeviceTemperatures();
            }

            return result;
        }

        /// <summary>
        /// Returns the min,avg,max chip temperatures with a fallback if they are not available.
        /// </summary>
        public MinAvgMax GetChipTemperaturesWithFallback()
        {
            // Here the fallback is decided by hardware support alone, without the user's
            // chip-temperature setting.
            if (!HasDisplayChipTemperature())
            {
                return this.miner.GetDeviceTemperatures();
            }

            return this.miner.GetChipTemperatures();
        }
    }
}
