/*
 * Turns one miner's live state into display text for a miner tree view, covering the label, pool,
 * temperature, status, progress, speed and coin income. Each item wraps one miner and a TreeMode,
 * and the mode decides how much detail each builder emits (Full gives the longest text, Compact
 * and Tile shorter forms). Most builders first check ValidateStatusUpdate and return an empty
 * model when it fails, so callers get blank text rather than stale numbers. BuildFullDescription
 * chains the tree label, status text and the progress, speed and coin builders into one line.
 * Settings are read from PersistentConfig on every call, so changes show up on the next rebuild
 * without recreating the item.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Components;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.ProfitSwitching;
using CaldeRia.Entities.Presentation;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.Infrastructure.Mining.Currency;

internal sealed class MinerTreeItem
{
    /// <summary>
    /// The mode defaults to Full. The managed view of the miner is cached once here because several
    /// methods need ManagedMiner members.
    /// </summary>
    public MinerTreeItem(MinerBase miner, TreeMode mode = TreeMode.Full)
    {
        this.mMiner = miner;
        this.mMode = mode;
        // This stays null when the miner is not a ManagedMiner. Every use of mManagedMiner checks
        // it for null first.
        this.mManagedMiner = miner as ManagedMiner;
    }

    private MinerBase mMiner;
    private ManagedMiner mManagedMiner;
    private TreeMode mMode;
    /// <summary>
    /// This one static calculator is shared by every tree item and is used only for income figures
    /// and currency formatting.
    /// </summary>
    private static CoinProfitCalculator mProfitUiHelper = new CoinProfitCalculator();

    /// <summary>
    /// Looks up the status colour for managed miners. States with no entry keep the stopped colour
    /// that BuildStatusInfo sets as the default.
    /// </summary>
    private static Dictionary<MinerState, string> mMinerStateColors = new Dictionary<MinerState, string>()
    {
        { MinerState.IdleMonitoring, EtConstants.MinerRunningStatusColor},
        { MinerState.StartingMonitoring, EtConstants.MinerRunningStatusColor},
        { MinerState.RunningMonitoring, "Green"},
        { MinerState.StoppingMonitoring, EtConstants.MinerRunningStatusColor},
    };

    /// <summary>
    /// Replaces the enum name with a fixed label for the listed states only. Every other state
    /// shows its ToString() name.
    /// </summary>
    private static Dictionary<MinerState, string> mStoppedStateTexts = new Dictionary<MinerState, string>()
    {
        { MinerState.RunningMonitoring, "未运行"},
        { MinerState.StoppingMonitoring, "已暂停"},
    };

    /// <summary>
    /// Both keys are read directly with the indexer in BuildStatusInfo, so those two entries must
    /// stay in this map.
    /// </summary>
    private static Dictionary<MinerApiState, string> mApiStateColors = new Dictionary<MinerApiState, string>()
    {
        { MinerApiState.Connecting, EtConstants.MinerRunningStatusColor},
        { MinerApiState.Ok, "Green"}
    };

    public System.Drawing.Image GetIcon()
    {
        // Compact mode uses a separate, smaller icon set. Every other mode falls through to the
        // standard state icon.
        if (this.mMode == TreeMode.Compact)
        {
            return TreeIconProvider.GetMinerCompactState(this.mMiner);
        }

        return TreeIconProvider.GetMinerState(this.mMiner);
    }

    public string GetPoolDescription(bool blockAlias)
    {
        string pool = string.Empty;

        // A managed miner shows its static configured pool when aliases are blocked or when no
        // assumed pool has been detected. Otherwise the detected pool is shown. A non-managed
        // miner with blockAlias true matches neither branch and gets an empty string.
        if (this.mManagedMiner != null && (blockAlias || this.mMiner.PrimaryAssumePool == null))
        {
            pool = this.mManagedMiner.GetStaticPoolDescription(false);
        }
        else if (!blockAlias && this.mMiner.PrimaryAssumePool != null)
        {
            // When the assumed pool matched more than one configured pool, the bare URL is shown
            // instead of one pool's description, since a single description could be misleading.
            if (this.mMiner.IsPrimaryAssumePoolMultipleHits == true)
            {
                pool = PoolBase.UrlStripProtocol(this.mMiner.PrimaryAssumePool.GetUrl());
            }
            else
            {
                pool = this.mMiner.PrimaryAssumePool.GetDescription(false, false);
            }
        }
        return pool;
    }

    public string BuildTreeLabel(bool blockAlias)
    {
        var pool = GetPoolDescription(blockAlias);
        // For generic or user-defined engines, the current template replaces the pool text,
        // whatever blockAlias is.
        if (this.mManagedMiner != null && EngineFactory.IsGenericOrUserDefined(this.mManagedMiner.EngineType))
        {
            pool = this.mManagedMiner.CurrentTemplate;
        }

        if (this.mMode == TreeMode.Full)
        {
            // Only Full mode shows a placeholder for a missing pool. The other modes simply leave
            // the pool part out.
            if (string.IsNullOrEmpty(pool))
            {
                pool = "[未分配算力池]";
            }
            return "<bold>" + this.mMiner.GetDescription() + "</bold> - " + this.mMiner.GetHostDescription() + " - " + pool;
        }
        else if (mMode == TreeMode.Compact)
        {
            // In Compact mode, a pool of "p1" gives "<name>: (p1)". An empty pool leaves a
            // trailing ": ".
            if (!string.IsNullOrEmpty(pool))
            {
                pool = "(" + pool + ")";
            }
            return "<bold>" + this.mMiner.GetDescription() + "</bold>: " + pool;
        }
        else
        {
            if (!string.IsNullOrEmpty(pool))
            {
                pool = " - " + pool;
            }
            return "<bold>" + this.mMiner.GetDescription() + "</bold>: " + pool;
        }
    }

    public string BuildEngineLabel()
    {
        var pool = GetPoolDescription(true);
        if (string.IsNullOrEmpty(pool))
        {
            pool = "[未分配算力池]";
        }
        // The pool is always resolved with aliases blocked. If no engine info is found, the ?.
        // makes the engine-name segment empty instead of throwing.
        return "<bold>" + this.mMiner.GetDescription() + "</bold> - " + AppContext.Current.GetMinerMachine().GetEffectiveEngineInfo(this.mMiner.EngineType, false)?.Name + " - " + pool;
    }

    public string GetTemperatureText()
    {
        string display = string.Empty;

        // Max and Avg give a single number, and a value of zero or less is hidden. Any other mode
        // lists the temperatures of the individual devices.
        if (PersistentConfig<ConfigData>.Data.AppearanceSettings.TemperatureMode == TemperatureMode.Max)
        {
            // Chip temperature is used only when CheckDisplayChipTemperature allows it. Otherwise
            // the device-level reading is used.
            int params2 = this.CheckDisplayChipTemperature() ? this.mMiner.GetChipMaxTemperature() : this.mMiner.GetDeviceMaxTemperature();
            if (params2 > 0)
            {
                display = $"{params2}°C";
            }
        }
        else if (PersistentConfig<ConfigData>.Data.AppearanceSettings.TemperatureMode == TemperatureMode.Avg)
        {
            int params2 = this.CheckDisplayChipTemperature() ? this.GetAverageChipTemperature() : this.mMiner.GetDeviceAvgTemperature();
            if (params2 > 0)
            {
                display = $"{params2}°C";
            }
        }
        else if (this.mMiner.ValidateStatusUpdate())
        {
            var params2 = new List<string>();

            // The per-sensor list from the stats block is preferred. Device statuses are used only
            // when that list is missing or empty.
            if (this.mMiner.StatusUpdate.StatsStatus != null)
            {
                params2 = this.CheckDisplayChipTemperature() ? this.mMiner.StatusUpdate.StatsStatus.ChipTempList : this.mMiner.StatusUpdate.StatsStatus.TempList;
            }
            if (params2.Count == 0)
            {
                foreach (var data in this.mMiner.StatusUpdate.DeviceStatusList)
                {
                    params2.Add(this.mMiner.GetEffectiveDeviceTemperature(data).ToString());
                    // The device fallback stops after 15 readings to keep the label short. The
                    // stats-list path has no such limit.
                    if (params2.Count >= 15)
                    {
                        break;
                    }
                }
            }

            if (params2.Count > 0)
            {
                // Readings of 60, 62 and 65 give "60,62,65°C".
                display = string.Join(",", params2) + "°C";
            }
        }
        return display;
    }

    private bool CheckDisplayChipTemperature()
    {
        // The conditions are checked left to right and stop at the first false one.
        // ValidateStatusAndStatsUpdate must come before StatsStatus is dereferenced in the last
        // condition.
        if (PersistentConfig<ConfigData>.Data.AppearanceSettings.DisplayAntminerChipTemperature 
            && this.mMiner.Type == MinerType.Api 
            && this.mMiner.ValidateStatusAndStatsUpdate()
            && this.mMiner.StatusUpdate.StatsStatus.SupportChipTemperature())
        {
            return true;
        }
        return false;
    }

    public int GetAverageChipTemperature()
    {
        int val = 0;

        if (this.mMiner.ValidateStatusAndStatsUpdate() == true)
        {
            int total = 0;
            int counter = 0;

            // Entries that do not parse as integers, and values of zero or less, are skipped, so
            // they do not pull the average down.
            foreach (var turn in this.mMiner.StatusUpdate.StatsStatus.ChipTempList)
            {
                int temp;

                if (int.TryParse(turn, out temp))
                {
                    if (temp > 0)
                    {
                        total += temp;
                        counter++;
                    }
                }
            }
            if (counter > 0)
            {
                // This is integer division, which truncates the result. For example, "80", "83",
                // "n/a" and "0" give a total of 163 over a count of 2, which is 81. If no entry is
                // valid, the method returns 0, and GetTemperatureText hides 0.
                val = Convert.ToInt32(total / counter);
            }
        }
        return val;
    }

    public string GetStatusText(bool block)
    {
        var display = "<bold>{0}</bold> {1} {2}";
        var minerInfo = this.BuildStatusInfo();
        var state = minerInfo.CombinedDisplay;
        var temp = "";
        var status = minerInfo.FormattedStatusLine3;
        var tempDisplay = string.Empty;
        var temperature = this.GetTemperatureText();

        if (!string.IsNullOrEmpty(temperature))
        {
            temp = temperature;
            tempDisplay = "<bold> (" + temperature + ")</bold>";
        }

        // Compact and other non-Full modes show only the state and the bracketed temperature, with
        // any stale-host-version warning appended in red.
        if (this.mMode != TreeMode.Full)
        {
            var params2 = this.GetStaleVersionDisplay();

            if (!string.IsNullOrEmpty(params2))
            {
                tempDisplay += MarkupHelper.MakeRed(params2);
            }
            return state + " " + tempDisplay;
        }
        else
        {
            // In block mode the three slots are always present, and slots with no value are left
            // empty. Otherwise only the non-blank parts are joined with " - ".
            if (block)
            {
                return string.Format(display, state, temp, status);
            }
            else
            {
                var list = new List<string>();

                if (!string.IsNullOrWhiteSpace(state))
                {
                    list.Add(state);
                }
                if (!string.IsNullOrWhiteSpace(temp))
                {
                    list.Add(temp);
                }
                if (!string.IsNullOrWhiteSpace(status))
                {
                    list.Add(status);
                }
                return string.Join(" - ", list.ToArray());
            }
        }
    }

    public StatusInfoModel BuildStatusInfo()
    {
        var info = new StatusInfoModel();
        // The stopped colour and empty text are the defaults. They remain whenever none of the
        // branches below sets a value.
        var status = new MarkupItem() { Bold = true, PlainText = string.Empty, Color = EtConstants.MinerStoppedStatusColor };

        if (this.mMiner.Type == MinerType.Managed)
        {
            // Process state
            if (this.mMiner.ControlState != null)
            {
                if (mMinerStateColors.ContainsKey(this.mMiner.ControlState.State))
                {
                    status.Color = mMinerStateColors[this.mMiner.ControlState.State];
                }
                // This is the enum name, which the override map may replace for some states.
                status.PlainText = this.mMiner.ControlState.State.ToString();

                if (mStoppedStateTexts.ContainsKey(this.mMiner.ControlState.State))
                {
                    status.PlainText = mStoppedStateTexts[this.mMiner.ControlState.State];
                }
            }

            var managedMiner = this.mMiner as ManagedMiner;

            // Host state
            if (managedMiner.Host != null && managedMiner.Host.IsLocal == false)
            {
                // This runs after the process state has been set, so a remote host that is not
                // running overrides it with a host offline or host error label.
                this.TransformProxyHostServiceState(managedMiner.Host.ServiceStatus.State, status);
            }
        }
        else
        {
            // Api state
            if (this.mMiner.ControlState.ApiState == MinerApiState.Ok && this.mMiner.Enabled == true)
            {
                status.Color = mApiStateColors[MinerApiState.Ok];
                status.PlainText = "正在运行";
            }
            else if (this.mMiner.Type == MinerType.Api && this.mMiner.Enabled == false)
            {
                status.Color = EtConstants.MinerStoppedStatusColor;
                status.PlainText = "设置暂停";
            }
            else
            {
                status.Color = mApiStateColors[MinerApiState.Connecting];
                status.PlainText = "连接中";

                if (this.mMiner.ControlState.PingState == PingState.Fail)
                {
                    status.PlainText += "-错误";
                }
                else if (this.mMiner.ControlState.PingState == PingState.Timeout)
                {
                    status.PlainText += "-超时";
                }
            }

            var miner = this.mMiner as ExternalMiner;

            // Proxy state
            if (miner?.RemoteProxyHost != null && miner.RemoteProxyHost.IsLocal == false)
            {
                this.TransformProxyHostServiceState(miner.RemoteProxyHost.ServiceStatus.State, status);
            }
        }

        info.CombinedDisplay = status.GetFormatted();
        info.StatusDisplay = status.PlainText;

        var progress = this.GetRunningTimeItem();
        info.FormattedStatusLine3 = progress.GetFormatted();
        info.StatusLine3 = progress.PlainText;

        return info;
    }

    private void TransformProxyHostServiceState(ServiceState state, MarkupItem status)
    {
        // A Running state leaves the status unchanged. Stopped and every other non-running state
        // both switch to the stopped colour, each with its own label.
        if (state == ServiceState.Stopped)
        {
            status.Color = EtConstants.MinerStoppedStatusColor;
            status.PlainText = "主机离线";
        }
        else if (state != ServiceState.Running)
        {
            status.Color = EtConstants.MinerStoppedStatusColor;
            status.PlainText = "主机错误";
        }
    }

    private MarkupItem GetRunningTimeItem()
    {
        var item = new MarkupItem();

        item.PlainText = string.Empty;
        item.Color = EtConstants.MinerStoppedStatusColor;

        if (this.mMiner.Type == MinerType.Managed && this.mMiner.ControlState != null)
        {
            // Uptime is shown only when the API check passed and a status update exists. Otherwise
            // a miner in a working state shows a starting label. If neither holds, the text stays
            // empty.
            if (this.mMiner.ControlState.ApiState == MinerApiState.Ok && this.mMiner.ValidateStatusUpdate())
            {
                item.PlainText = new UptimeFormatter(this.mMiner.StatusUpdate.MinerStatus.SecondsSinceStart).DescribeString() + string.Empty;
                item.Color = "Green";
            }
            else if (this.mMiner.IsWorkingState)
            {
                item.PlainText = "正在启动";
            }

            // A stale remote host version is appended to the text and turns the whole item back to
            // the stopped colour, even when uptime was green.
            var versionStatus = this.GetStaleVersionDisplay();
            if (!string.IsNullOrEmpty(versionStatus))
            {
                item.PlainText += versionStatus;
                item.Color = EtConstants.MinerStoppedStatusColor;
            }
        }
        else if (this.mMiner.Type == MinerType.Api && this.mMiner.ValidateStatusUpdate())
        {
            // Api miners show uptime whenever a status update exists. They get no starting label
            // and no version check.
            item.PlainText = new UptimeFormatter(this.mMiner.StatusUpdate.MinerStatus.SecondsSinceStart).DescribeString() + string.Empty;
            item.Color = "Green";
        }
        return item;
    }

    private string GetStaleVersionDisplay()
    {
        string data = string.Empty;
        var handle = this.mMiner as ManagedMiner;

        // The Type test comes first so that handle, which the as-cast sets to null for non-managed
        // miners, is only dereferenced for managed miners.
        if (this.mMiner.Type == MinerType.Managed && handle.Host != null && handle.Host.IsLocal == false)
        {
            if (handle.Host.VersionState == GARVARO.Infrastructure.ReleaseManagement.VersionState.SoftwareStale)
            {
                data = "版本过低: 主机" + handle.Host.Version + ")";
            }
        }
        return data;
    }

    public ProgressInfoModel BuildProgressInfo()
    {
        var minerInfo = new ProgressInfoModel();
        var item = new ProgressFormatter();
        // Without a valid status update the model is returned empty, so all three lines and
        // CombinedDisplay stay null.
        if (!this.mMiner.ValidateStatusUpdate())
        {
            return minerInfo;
        }

        if (this.mMode != TreeMode.Full)
        {
            // Non-Full modes produce only one combined line. Depending on the setting, this is
            // either the custom small-line text or the fixed accepted/rejected/hardware-error
            // counters.
            if (PersistentConfig<ConfigData>.Data.CustomProgressField.UseSmallLine1)
            {
                minerInfo.CombinedDisplay = item.GetText(this.mMiner);
            }
            else
            {
                minerInfo.CombinedDisplay = "Acc: " + this.mMiner.StatusUpdate.MinerStatus.Accepted + " R: " + this.mMiner.StatusUpdate.MinerStatus.Rejected + " HW: " + this.mMiner.StatusUpdate.MinerStatus.HwErrors;
            }
            return minerInfo;
        }

        // Each of the three lines can be switched independently between the custom formatter text
        // and the default counter.
        if (PersistentConfig<ConfigData>.Data.CustomProgressField.UseLine1)
        {
            minerInfo.Line1 = item.GetText1(this.mMiner);
        }
        else
        {
            minerInfo.Line1 = "接受: " + this.mMiner.StatusUpdate.MinerStatus.Accepted;
        }

        if (PersistentConfig<ConfigData>.Data.CustomProgressField.UseLine2)
        {
            minerInfo.Line2 = item.GetText2(this.mMiner);
        }
        else
        {
            minerInfo.Line2 = "拒绝: " + this.mMiner.StatusUpdate.MinerStatus.Rejected;
        }

        if (PersistentConfig<ConfigData>.Data.CustomProgressField.UseLine3)
        {
            minerInfo.Line3 = item.GetText3(this.mMiner);
        }
        else
        {
            minerInfo.Line3 = "硬错误: " + this.mMiner.StatusUpdate.MinerStatus.HwErrors;
        }

        minerInfo.CombinedDisplay = minerInfo.Line1 + " - " + minerInfo.Line2 + " - " + minerInfo.Line3;
        return minerInfo;
    }

    public SpeedInfoModel BuildSpeedInfo()
    {
        SpeedInfoModel model = new SpeedInfoModel();
        if (!this.mMiner.ValidateStatusUpdate())
        {
            return model;
        }

        // The K-unit rates are multiplied by 1000 before formatting. HashrateValue keeps the
        // numeric 5-second rate, for example 12.5 becomes 12500.
        model.HashrateValue = Convert.ToInt64(this.mMiner.StatusUpdate.MinerStatus.KHash5s * 1000);
        model.Hashrate = HashrateFormatter.FillHashrateString(this.mMiner.StatusUpdate.MinerStatus.KHash5s * 1000);
        model.AvgHashrate = HashrateFormatter.FillHashrateString(this.mMiner.StatusUpdate.MinerStatus.KHashAvg * 1000);
        model.WorkUtility = GARVARO.Infrastructure.Utils.FormatHelper.FormatValueDec2(this.mMiner.StatusUpdate.MinerStatus.WorkUtility);
        model.LogInterval = this.mMiner.GetStatLogInterval();

        var hashrateMarkup = MarkupHelper.MakeBold(model.Hashrate);
        bool canShowAvg = EngineFactory.CanShowAverageHash(this.mMiner.EngineType);

        // The current rate is shown in red when it is less than half of a positive average. For
        // example, an average of 100 and a 5-second rate of 40 gives 80 < 100, so it is red.
        if (this.mMiner.StatusUpdate.MinerStatus.KHashAvg > 0 && this.mMiner.StatusUpdate.MinerStatus.KHash5s * 2 < this.mMiner.StatusUpdate.MinerStatus.KHashAvg)
        {
            hashrateMarkup = MarkupHelper.MakeRed(hashrateMarkup);
        }

        if (this.mMode != TreeMode.Full)
        {
            var dualHashrate = string.Empty;
            if (EngineFactory.CanDualMine(this.mMiner.EngineType))
            {
                dualHashrate = " 双币算力: " + HashrateFormatter.FillHashrateString(this.mMiner.StatusUpdate.MinerStatus.SecondKHash5s * 1000);
            }
            // The R: element is left as an empty markup placeholder for the view to fill in. The
            // dual-coin rate is added only for engines that can dual mine.
            model.CombinedDisplay = hashrateMarkup
                + (canShowAvg == true
                    ? " - A:" + model.AvgHashrate + " R:<text statisticsEffective></text>"
                    : string.Empty)
                    + dualHashrate;
            return model;
        }

        // Line2
        if (canShowAvg == true)
        {
            model.Line2 = "平均: " + model.AvgHashrate;
        }
        else if (EngineFactory.CanDualMine(this.mMiner.EngineType))
        {
            model.Line2 = "双币算力: " + HashrateFormatter.FillHashrateString(this.mMiner.StatusUpdate.MinerStatus.SecondKHash5s * 1000);
        }

        // Line3
        if (!string.IsNullOrEmpty(model.WorkUtility) && model.WorkUtility[0] != '0')
        {
            model.Line3 = "工作时效: " + model.WorkUtility + "/m";
        }

        // Missing lines are replaced with four spaces so the " - " separators keep their
        // positions.
        var params3 = model.Line2 != null ? model.Line2 : "    ";
        var params4 = model.Line3 != null ? model.Line3 : "    ";
        model.CombinedDisplay = this.mMiner.GetStatLogInterval() + ": " + hashrateMarkup + " - " + params3 + " - " + params4;
        return model;
    }

    public CoinBase GetCurrentCoin()
    {
        return AppContext.Current.GetCoinStore().FindByIdentifier(this.mMiner.GetCurrentCoinIdentifier());
    }

    public CoinBase GetSecondaryCoin()
    {
        return AppContext.Current.GetCoinStore().FindByIdentifier(this.mMiner.GetSecondaryCoinIdentifier());
    }

    public CoinInfoModel BuildCoinInfo(bool displayProfit)
    {
        CoinInfoModel model = new CoinInfoModel();

        // Without a valid status update no coin or income is shown, and CombinedDisplay stays
        // null.
        if (!this.mMiner.ValidateStatusUpdate())
        {
            return model;
        }

        var coin = this.GetCurrentCoin();
        var combinedCoin = this.GetSecondaryCoin();

        if (coin != null)
        {
            model.DisplayName = coin.GetDisplayName(true);
            model.RevenuePerDayValue = mProfitUiHelper.GetCoinProfit(this.mMiner, coin, combinedCoin);
            model.RevenuePerDay = mProfitUiHelper.FormatCurrency(model.RevenuePerDayValue, false);
            model.RevenuePerMonth = mProfitUiHelper.FormatMonthlyProfit(this.mMiner, coin, combinedCoin);

            // Profit is computed only when the caller asks for it, the display setting is on, and
            // a positive power cost is configured. Otherwise the profit fields stay empty and the
            // labels below leave them out.
            if (displayProfit && PersistentConfig<ConfigData>.Data.AppearanceSettings.DisplayProfit && PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.PowerCost > 0)
            {
                var profitProfile = AppContext.Current.GetProfileRepository().GetProfileById(this.mMiner.ProfitProfileId, this.mMiner.ProfitProfileType);
                var settings = ProfitProfile.GetEffectiveAlgorithmSettings(profitProfile, coin.Algorithm);
                if (settings.Power > 0)
                {
                    // Power in watts is converted to kWh per day and then priced. For example,
                    // 1500 W at a cost of 0.5 gives 1.5 × 24 × 0.5 = 18 per day.
                    double cost = ((double)settings.Power / 1000) * 24 * PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.PowerCost;
                    if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType == CurrencyType.BTC)
                    {
                        // When figures are shown in BTC, the cost is converted with the configured
                        // BTC value so that it uses the same unit as the revenue.
                        cost = cost / PersistentConfig<ConfigData>.Data.CoinSettings.SafeBtcValue();
                    }

                    model.ProfitPerDayValue = model.RevenuePerDayValue - cost;
                    // Negative profit is clamped to zero instead of being shown as a loss.
                    if (model.ProfitPerDayValue < 0)
                    {
                        model.ProfitPerDayValue = 0;
                    }
                    model.ProfitPerDay = mProfitUiHelper.FormatCurrency(model.ProfitPerDayValue, false);
                    // The monthly profit uses a fixed 30.3-day month. For example, a daily profit
                    // of 2 gives 60.6.
                    model.ProfitPerMonth = mProfitUiHelper.FormatCurrency(model.ProfitPerDayValue * 30.3, false);
                }
            }

            // The second coin is named only when it exists and IsAny is true.
            if (combinedCoin != null && combinedCoin.IsAny)
            {
                model.DisplayName += " + " + combinedCoin.GetDisplayName(true);
            }

            if (this.mMode == TreeMode.Full)
            {
                model.CombinedDisplay = "<bold>" + model.DisplayName + "</bold> - 日收入: " + model.RevenuePerDay + "</bold>: "
                    + (String.IsNullOrEmpty(model.ProfitPerDay) ? string.Empty : (" 利润: " + model.ProfitPerDay))
                    + " - 月收入: " + model.RevenuePerMonth
                    + (String.IsNullOrEmpty(model.ProfitPerMonth) ? string.Empty : (" 利润: " + model.ProfitPerMonth));
            }
            else if (this.mMode == TreeMode.Compact)
            {
                // Compact mode shows daily income and optional profit, and masks the monthly
                // figure. Tile mode also leaves out profit.
                model.CombinedDisplay = model.DisplayName + ": 日收入: " + model.RevenuePerDay + (String.IsNullOrEmpty(model.ProfitPerDay) ? string.Empty : (" 利润: " + model.ProfitPerDay)) + " 月收入: ****";
            }
            else if (this.mMode == TreeMode.Tile)
            {
                model.CombinedDisplay = model.DisplayName + ": 日收入: " + model.RevenuePerDay + " 月收入: ****";
            }
        }

        return model;
    }

    public string BuildFullDescription()
    {
        var line1 = this.BuildProgressInfo().CombinedDisplay;
        line1 = String.IsNullOrEmpty(line1) ? string.Empty : (" - " + line1);
        var line2 = this.BuildSpeedInfo().CombinedDisplay;
        line2 = String.IsNullOrEmpty(line2) ? string.Empty : (" - " + line2);
        // Coin text is requested with profit enabled. If it comes back empty, the coin's plain
        // display name is used below.
        var line3 = this.BuildCoinInfo(true).CombinedDisplay;

        // The coin is looked up without the status check that BuildCoinInfo uses, so the coin name
        // can still appear when no status update exists.
        var coin = AppContext.Current.GetCoinStore().FindByIdentifier(this.mMiner.GetCurrentCoinIdentifier());
        if (coin != null)
        {
            if (string.IsNullOrEmpty(line3))
            {
                line3 = coin.GetDisplayName(false);
            }
            line3 = "(" + CoinStore.CoinPreferredShortName(coin) + ": <italic>现有：" + line3 + "</italic>)";
        }
        line3 = String.IsNullOrEmpty(line3) ? string.Empty : " - " + line3;
        // GetStatusText(false) returns dash-joined non-blank parts in Full mode. Empty progress,
        // speed and coin parts add no separators.
        return this.BuildTreeLabel(false) + " - " + this.GetStatusText(false) + line1 + line2 + line3;
    }
}
