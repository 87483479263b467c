/*
 * Triggers miners whose mining statistic at a chosen past time compares true against a right-hand
 * side. That side is a fixed value, another statistic, or a percentage of the hashrate in the
 * miner's profit profile. Check first drops miners by uptime and application start, and drops them
 * when the requested readings could not exist yet. It then gets the value from GetPropertyValue
 * and the right-hand side from GetCompareValue, and applies OperationType to the two. An
 * accepted-to-accepted or rejected-to-rejected comparison at FiveSecsAgo must also pass against
 * the one-minute-ago reading. Passing miners get a mining info message, and lines for accepted
 * comparisons are gathered into a log that logBlocker throttles.
 */
using System;
using System.Text;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class CheckStatisticsTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Throttles the log write at the end of Check. TryPass decides whether a given call may
        /// write, and the blocker is constructed with 2.
        /// </summary>
        private readonly GARVARO.Infrastructure.TimedBlocker logBlocker = new GARVARO.Infrastructure.TimedBlocker(2);

        /// <summary>
        /// By default the trigger compares the 5-second hashrate. The 75 percent default matters
        /// only when CompareProfile is set.
        /// </summary>
        public CheckStatisticsTrigger()
        {
            ProfileHashratePercentage = 75;
            PropertyType = StatisticsPropertyType.KHash5s;
        }

        #region get/set

        public StatisticsPropertyType PropertyType { get; set; }

        /// <summary>
        /// The right-hand statistic. It is read only when CompareProperty is set and CompareProfile
        /// is not.
        /// </summary>
        public StatisticsPropertyType ComparePropertyType { get; set; }

        public TimePropertyType PropertyTimeType { get; set; }

        public TimePropertyType ComparePropertyTimeType { get; set; }

        public CompareOperationType OperationType { get; set; }

        /// <summary>
        /// The metric prefix for Value. It applies only to hashrate properties, where
        /// GetCompareValue scales it to kilo units.
        /// </summary>
        public MetricPrefix Metric { get; set; }

        /// <summary>
        /// The fixed threshold, kept as text and parsed by StringHelper.GetDoubleInput. Text that
        /// fails to parse makes the compare value -1.
        /// </summary>
        public string Value { get; set; }


        public bool CompareProperty { get; set; }

        /// <summary>
        /// Compare the hashrate to the profile hashrate
        /// </summary>
        public bool CompareProfile { get; set; }

        /// <summary>
        /// The percent of the profile hashrate used as the threshold; for example, 75 means three
        /// quarters of it.
        /// </summary>
        public int ProfileHashratePercentage { get; set; }

        #endregion

        #region RuleTriggerBase Members

        /// <summary>
        /// Follows the same precedence as GetCompareValue: profile first, then a compared
        /// statistic, then the fixed value.
        /// </summary>
        public override string GetDescription()
        {
            string retVal =
                StatisticsProperties.Instance.GetNameByType(PropertyType) + " " +
                TimeProperties.Instance.GetNameByType(PropertyTimeType) + " " +
                CompareOperationProperties.Instance.GetNameByType(OperationType);

            if (CompareProfile)
            {
                retVal += " (" + Loc.GetStringColonSpace("ProfileHashrate") + ProfileHashratePercentage + "%)";
            }
            else if (CompareProperty)
            {
                retVal += " " + StatisticsProperties.Instance.GetNameByType(ComparePropertyType) + " " + TimeProperties.Instance.GetNameByType(ComparePropertyTimeType) + " ";
            }
            else
            {
                retVal += " " + Value;
                if (IsHashrate())
                {
                    // Hashrate properties get a unit made of the metric prefix followed by H.
                    retVal += " " + NumberFormatHelper.GetMetricPrefix(Metric) + "H";
                }
            }

            return retVal;
        }


        public override object Clone()
        {
            return new CheckStatisticsTrigger
            {
                PropertyType = PropertyType,
                ComparePropertyType = ComparePropertyType,
                PropertyTimeType = PropertyTimeType,
                ComparePropertyTimeType = ComparePropertyTimeType,
                OperationType = OperationType,
                CompareProperty = CompareProperty,
                Metric = Metric,
                Value = Value,
                CompareProfile = CompareProfile,
                ProfileHashratePercentage = ProfileHashratePercentage,
            };
        }

        /// <summary>
        /// Returns a new list of the miners that pass. Each passing entry also gets a mining info
        /// message appended to its Messages.
        /// </summary>
        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var retVal = new TriggeredMinerList();

            var applContext = ObjectContainer.Get<IApplContext>();

            var logBuilder = new StringBuilder();
            foreach (var triggeredMiner in inputList)
            {
                var miner = triggeredMiner.Miner;
                if (!miner.IsUpAndRunningSomeTime())
                {
                    continue;
                }
                // This test does not depend on the miner, so a recent start skips every miner and
                // the result is empty.
                if (applContext.RecentlyStarted())
                {
                    continue;
                }

                int secondsAgo = GetSecondsAgo(PropertyTimeType);
                int compareSecondsAgo = GetSecondsAgo(ComparePropertyTimeType);

                // A reading older than the application's uptime or the miner's connection time (or
                // its time since start, with no connect time) would not exist yet, so the miner is
                // skipped.
                int connectSeconds = miner.SecondsSinceInterfaceConnect() == -1 ? miner.StatusUpdate.MinerStatus.SecondsSinceStart : miner.SecondsSinceInterfaceConnect();
                if (secondsAgo > applContext.SecondsSinceStart())
                {
                    continue;
                }
                if (secondsAgo > connectSeconds)
                {
                    continue;
                }

                // The comparison reading must meet the same age limits, but only when a second
                // statistic is actually compared.
                if (CompareProperty && !(compareSecondsAgo <= applContext.SecondsSinceStart() && compareSecondsAgo <= connectSeconds))
                {
                    continue;
                }

                double value = GetPropertyValue(miner, PropertyType, PropertyTimeType);
                double compareValue = GetCompareValue(miner);
                // Miners whose value fails OperationType against compareValue are dropped. An
                // unknown property type gives -1 on that side, and the -1 is compared as it
                // stands.
                if (!CompareOperationProperties.CompareOperation(OperationType, value, compareValue))
                {
                    continue;
                }
                bool triggers = false;
                bool isAcceptedIssue = PropertyType == StatisticsPropertyType.Accepted && ComparePropertyType == StatisticsPropertyType.Accepted;
                bool isRejectedIssue = PropertyType == StatisticsPropertyType.Rejected && ComparePropertyType == StatisticsPropertyType.Rejected;
                // Applies when accepted is compared with accepted, or rejected with rejected, the
                // left reading is FiveSecsAgo, and CompareProperty is set.
                bool checkPreviousReading = (isAcceptedIssue || isRejectedIssue) && PropertyTimeType == TimePropertyType.FiveSecsAgo && CompareProperty;
                if (checkPreviousReading)
                {
                    // The 5-second value must also compare true against the one-minute-ago
                    // reading. For example, with GreaterThanOrEquals, a reading of 120 passes
                    // against 60 but fails against 130.
                    if (CompareOperationProperties.CompareOperation(OperationType, value, GetPropertyValue(miner, PropertyType, TimePropertyType.OneMinAgo)))
                    {
                        triggers = true;
                    }
                    if (isAcceptedIssue)
                    {
                        // Accepted comparisons are logged even when the previous-reading check
                        // fails. Each line shows the miner, the value and the compare value.
                        logBuilder.AppendLine(miner + " " + value + " > " + compareValue);
                    }
                }
                else
                {
                    triggers = true;
                }
                if (!triggers)
                {
                    continue;
                }
                // The as casts give null or 0 when the primary pool is not of those types, and the
                // info text is built anyway.
                string algorithm = (miner.PrimaryAssumePool as PoolBase)?.GetAlgorithm();
                int poolId = (miner.PrimaryAssumePool as Configurable<PoolBase>)?.ID ?? 0;
                
                triggeredMiner.Messages.Add(MiningInfo.GetMiningInfoText(miner, null, algorithm, poolId));
                retVal.Add(triggeredMiner);
            }

            string log = logBuilder.ToString();
            // The log is written only when logBlocker lets it pass. Otherwise this call's lines
            // are dropped.
            if (!string.IsNullOrEmpty(log) && logBlocker.TryPass())
            {
                Logger.LogMessage(log);
            }

            return retVal;
        }

        #endregion

        #region Properties


        /// <summary>
        /// Only these three KHash kinds count as hashrates. Only they get a metric prefix, both in
        /// the description and in the fixed compare value.
        /// </summary>
        private bool IsHashrate()
        {
            return PropertyType == StatisticsPropertyType.KHash5s ||
                   PropertyType == StatisticsPropertyType.KHashAvg ||
                   PropertyType == StatisticsPropertyType.SecondKHash5s;
        }


        /// <summary>
        /// Picks the right-hand side in this order: CompareProfile, then the fixed Value when
        /// CompareProperty is off, then the compared statistic.
        /// </summary>
        private double GetCompareValue(MinerBase miner)
        {
            if (CompareProfile)
            {
                var profit = ObjectContainer.Get<CollectionManagers.IProfitProfileCM>().GetGenericProfile(miner.ProfitProfileId, miner.ProfitProfileType);
                string algorithm = miner.GetCurrentAlgorithm();
                // Stays 0 when there is no profit profile, no current algorithm or no algorithm
                // info. In that case the threshold is 0.
                double profitabilityHashrate = 0;
                
                if (profit != null && algorithm != null)
                {
                    AlgorithmInfo algInfo = ObjectContainer.Get<IAlgorithmManager>().GetCombinedAlgorithmInfo(algorithm, false);
                    if (algInfo != null)
                    {
                        // The combined algorithm info gives a fallback hashrate. The profile's own
                        // setting for the current algorithm replaces it when one exists.
                        profitabilityHashrate = algInfo.GetEffectiveHashrate() * NumberFormatHelper.UseMetricPrefix(algInfo.GetEffectiveMetric());
                        AlgorithmSettings algSettings = profit.AlgorithmSettingsList.Find(item => item.Algorithm == algorithm);
                        if (algSettings != null)
                        {
                            profitabilityHashrate = algSettings.HashrateValue * NumberFormatHelper.UseMetricPrefix(algSettings.Metric);
                        }
                    }
                }
                // The hashrate is scaled by the percentage and then divided by 1000 into kilo
                // units. For example, 2,000,000 at 75 percent gives 2,000,000 * 75 / 100 / 1000 =
                // 1500.
                return profitabilityHashrate * this.ProfileHashratePercentage / 100.0 / 1000.0;
            }
            if (!CompareProperty)
            {
                if (StringHelper.GetDoubleInput(Value, out double doubleValue))
                {
                    // Non-hashrate values are used unchanged. Hashrates are multiplied by the
                    // prefix factor divided by 1000, so they match the kilo readings.
                    return doubleValue * (IsHashrate() ? NumberFormatHelper.UseMetricPrefix(Metric) / 1000 : 1d); //convert to kilo
                }
                return -1;
            }

            return GetPropertyValue(miner, ComparePropertyType, ComparePropertyTimeType);
        }

        /// <summary>
        /// Maps a time choice to its age in seconds through the TimeProperty registered in
        /// TimeProperties.
        /// </summary>
        private int GetSecondsAgo(TimePropertyType timeType)
        {
            TimeProperty timeProperty = TimeProperties.Instance.GetByType(timeType) as TimeProperty;
            return timeProperty.Seconds;
        }

        /// <summary>
        /// Calls the MiningStats getter for the property at the age of timeType. A property type
        /// not listed here returns -1.
        /// </summary>
        private double GetPropertyValue(MinerBase miner, StatisticsPropertyType propertyType, TimePropertyType timeType)
        {
            int secondsAgo = GetSecondsAgo(timeType);
            if (propertyType == StatisticsPropertyType.KHash5s)
            {
                return MiningStats.GetKHash5s(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.KHashAvg)
            {
                return MiningStats.GetKHashAvg(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.SecondKHash5s)
            {
                return MiningStats.GetSecondKHash(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.Accepted)
            {
                return MiningStats.GetAccepted(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.AcceptedPercent)
            {
                return MiningStats.GetAcceptedPercent(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.Rejected)
            {
                return MiningStats.GetRejected(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.RejectedPercent)
            {
                return MiningStats.GetRejectedPercent(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.HWError)
            {
                return MiningStats.GetHwError(miner, secondsAgo);
            }
            if (propertyType == StatisticsPropertyType.HWErrorPercent)
            {
                return MiningStats.GetHwErrorPercent(miner, secondsAgo);
            }

            return -1;
        }

        #endregion
    }
}
