/*
 * Exposes miner-derived figures to progress field scripts: daily coin and BTC revenue, power
 * usage, pool status, MAC address, last API contact, dead devices, worker name, ASIC details and
 * temperatures. Each instance wraps one MinerBase, which may be null; Validate passes null. The
 * revenue and power methods return 0 unless the miner exists and has a valid status update.
 * Several other methods fall back on null-conditional access, while the MiningInfo and
 * AsicDetailsProvider calls receive the miner as is. The calculator, coin store and ASIC details
 * provider are static and shared by every instance.
 */
using CaldeRia.App.Shared.Coins.Calculators;
using CaldeRia.App.Shared.Intelligence.Scripting.Features;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.ScriptInterface.ProgressField;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Intelligence.ProgressField
{
    public class ProgressMiningHelper : IProgressMiningHelper
    {
        private MinerBase miner;
        /// <summary>
        /// Static fields are initialized once for the type, so coinStore is resolved from
        /// ObjectContainer when the class is first used.
        /// </summary>
        private static CoinCalculator coinCalculator = new CoinCalculator(false);
        private static ICoinStore coinStore = ObjectContainer.Get<ICoinStore>();
        private static AsicDetailsProvider asicDetailsProvider = new AsicDetailsProvider();

        public ProgressMiningHelper(MinerBase miner)
        {
            this.miner = miner;
        }

        /// <summary>
        /// Multiplies the calculator's coins per day for the current coin by the pool factor
        /// configured for PrimaryAssumePool, then rounds to 8 decimals.
        /// </summary>
        public double GetCoinsPerDay()
        {
            if (miner != null && miner.ValidateStatusUpdate(false))
            {
                return
                    Math.Round(
                        coinCalculator.GetCoinsPerDay(miner, coinStore.GetCoinByIdentifier(miner.GetCurrentCoinIdentifier())) * CoinCalculatorFactory.GetPoolFactorForCoinIfConfigured(miner.PrimaryAssumePool), 8);
            }

            return 0;
        }

        /// <summary>
        /// Looks up both the current and the secondary coin, so revenue from a secondary coin is
        /// included in the BTC figure; rounded to 8 decimals.
        /// </summary>
        public double GetBtcPerDay()
        {
            if (miner != null && miner.ValidateStatusUpdate(false))
            {
                CoinBase coin = coinStore.GetCoinByIdentifier(miner.GetCurrentCoinIdentifier());
                CoinBase secondaryCoin = coinStore.GetCoinByIdentifier(miner.GetSecondaryCoinIdentifier());
                return Math.Round(coinCalculator.RevenuePerDayBtc(miner, coin, secondaryCoin), 8);
            }

            return 0;
        }

        /// <summary>
        /// Builds a full-mode MinerPresentation on every call just to read PowerUsageValue from
        /// GetCoinInfo(true).
        /// </summary>
        public double GetPowerUsage()
        {
            if (miner != null && miner.ValidateStatusUpdate(false))
            {
                MinerPresentation minerDisplayInformation = new MinerPresentation(miner, null, TreeMode.Full);
                return minerDisplayInformation.GetCoinInfo(true).PowerUsageValue;
            }

            return 0;
        }

        public PoolStatus GetMainPoolStatus()
        {
            return MiningInfo.GetMainPoolStatus(this.miner);
        }

        /// <summary>
        /// Formats a number with FormatHelper's prefix formatting, for scripts that want compact
        /// values.
        /// </summary>
        public string FormatValue(double value)
        {
            return FormatHelper.FormatValueUsingPrefix2(value);
        }

        /// <summary>
        /// Yields an empty string when either the miner or its MacAddress is null.
        /// </summary>
        public string GetMacAddress()
        {
            return this.miner?.MacAddress ?? string.Empty;
        }

        public string GetLastRunning()
        {
            return MiningInfo.GetLastSuccessfulApi(this.miner);
        }

        public int GetLastRunningSeconds()
        {
            return MiningInfo.GetLastSuccessfulApiSeconds(this.miner);
        }

        /// <summary>
        /// Counts devices in the IdleNegative or Disabled state. For example, three devices of
        /// which one is Disabled and one is IdleNegative give 2. Returns 0 when the miner, status
        /// update or device list is null.
        /// </summary>
        public int GetDeadDeviceCount()
        {
            return this.miner?.StatusUpdate?.DeviceStatusList?.Count(d => 
                d.State == DeviceState.IdleNegative || d.State == DeviceState.Disabled) ?? 0;
        }

        /// <summary>
        /// Unlike GetMacAddress, this returns null rather than an empty string when there is no
        /// miner.
        /// </summary>
        public string GetLastKnownWorker()
        {
            return this.miner?.LastKnownWorker;
        }

        public string GetAsicDescription()
        {
            return MiningInfo.GetAsicDescription(this.miner);
        }

        /// <summary>
        /// Joins each device's PIC temperatures with commas and separates devices with " | ".
        /// Devices without PIC readings are skipped. For example, [60,62], no readings and [58]
        /// give "60,62 | 58". Returns an empty string when no device has readings.
        /// </summary>
        public string GetAllAntminerPicTemperatures()
        {
            string retVal = string.Empty;
            var devices = this.miner?.StatusUpdate?.DeviceStatusList;
            if (devices?.Count > 0)
            {
                List<string> deviceValues = new List<string>();
                foreach (var device in devices)
                {
                    List<int> temperaturesForDevice = new List<int>();
                    if (device.PicTemperatureList?.Count > 0)
                    {
                        foreach (int temperature in device.PicTemperatureList)
                        {
                            temperaturesForDevice.Add(temperature);
                        }
                    }

                    if (temperaturesForDevice.Count > 0)
                    {
                        deviceValues.Add(string.Join(",", temperaturesForDevice));
                    }
                }

                if (deviceValues.Count > 0)
                {
                    retVal = string.Join(" | ", deviceValues);
                }
            }

            return retVal;
        }

        /// <summary>
        /// index and position are passed straight to AsicDetailsProvider; range handling is left to
        /// it, and the same holds for the chip and PIC variants below.
        /// </summary>
        public int GetPcbTemperature(int index, int position)
        {
            return asicDetailsProvider.GetPcbTemperature(this.miner, index, position);
        }

        public int GetChipTemperature(int index, int position)
        {
            return asicDetailsProvider.GetChipTemperature(this.miner, index, position);
        }

        public int GetPicTemperature(int index, int position)
        {
            return asicDetailsProvider.GetPicTemperature(this.miner, index, position);
        }
    }
    }
