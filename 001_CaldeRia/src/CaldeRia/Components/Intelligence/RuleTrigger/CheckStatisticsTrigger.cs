/*
 * Matches miners whose statistics over a chosen time window meet a comparison, either against a
 * fixed number or against another statistic over another window. Check first skips miners whose
 * data is too young or not yet settled. It then reads values from the full statistics context and
 * applies the configured operator. GetDescription turns the same settings into display text.
 */
using CaldeRia.Components.Intelligence.Providers;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Components.Intelligence.Properties;
using System;
using System.Collections.Generic;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class CheckStatisticsTrigger : RuleTriggerBase
    {
        public CheckStatisticsTrigger()
            : base()
        {
        }

        /// <summary>
        /// Statistic read for the left side of the comparison.
        /// </summary>
        public StatisticsPropertyType PropertyType { get; set; }

        /// <summary>
        /// Statistic for the right side, used only when CompareProperty is true.
        /// </summary>
        public StatisticsPropertyType ComparePropertyType { get; set; }

        public TimePropertyType PropertyTimeType { get; set; }

        public TimePropertyType ComparePropertyTimeType { get; set; }

        public CompareOperationType OperationType { get; set; }

        /// <summary>
        /// Fixed right-side value as text, used only when CompareProperty is false.
        /// </summary>
        public string Value { get; set; }

        public bool CompareProperty { get; set; }

        #region RuleTriggerBase Members

        /// <summary>
        /// Builds "statistic (window) operator " from the registry display names, then appends
        /// either the compared statistic with its window or the raw Value text.
        /// </summary>
        public override string GetDescription()
        {
            string plainDesc = PropertiesBase<StatisticsPropertyItem, StatisticsPropertyType, StatisticsPropertyRegistry>.GetInfo().GetInfoItem(PropertyType) + " (" + PropertiesBase<TimePropertyItem, TimePropertyType, TimePropertyRegistry>.GetInfo().GetInfoItem(PropertyTimeType) + ") " + PropertiesBase<CompareOperationItem, CompareOperationType, CompareOperationRegistry>.GetInfo().GetInfoItem(OperationType) + " ";
            if (CompareProperty)
            {
                plainDesc += PropertiesBase<StatisticsPropertyItem, StatisticsPropertyType, StatisticsPropertyRegistry>.GetInfo().GetInfoItem(ComparePropertyType) + " (" + PropertiesBase<TimePropertyItem, TimePropertyType, TimePropertyRegistry>.GetInfo().GetInfoItem(ComparePropertyTimeType) + ")";
            }
            else
            {
                plainDesc += Value;
            }

            return plainDesc;
        }

        /// <summary>
        /// Copies the seven trigger settings into a new trigger.
        /// </summary>
        public override object Clone()
        {
            return new CheckStatisticsTrigger()
            {
                PropertyType = this.PropertyType,
                ComparePropertyType = this.ComparePropertyType,
                PropertyTimeType = this.PropertyTimeType,
                ComparePropertyTimeType = this.ComparePropertyTimeType,
                OperationType = this.OperationType,
                CompareProperty = this.CompareProperty,
                Value = this.Value
            };
        }

        public override List<MinerBase> Check(List<MinerBase> minerList)
        {
            List<MinerBase> matchedMiners = new List<MinerBase>();
            foreach (MinerBase miner in minerList)
            {
                // Miners of type Both qualify whatever their working state, and other miners
                // qualify only while working.
                bool bothMinerTypeOrWorkingState = (miner.Type == MinerType.Both || miner.IsWorkingState);
                // A valid status update and more than 60 seconds since start are needed before any
                // statistic is used.
                if (miner.ValidateStatusUpdate() && miner.StatusUpdate.MinerStatus.SecondsSinceStart > 60 && bothMinerTypeOrWorkingState)
                {
                    // Needs more than 60 seconds since the interface connected. If no connect time
                    // is recorded (-1), it needs more than 120 seconds since start instead, so a
                    // miner started 100 seconds ago that never connected is skipped.
                    if (miner.SecondsSinceInterfaceConnect() > 60 || (miner.StatusUpdate.MinerStatus.SecondsSinceStart > 120 && miner.SecondsSinceInterfaceConnect() == -1))
                    {
                        // No miner matches while diagnostics are enabled.
                        if (!AppContext.Default.DiagnosticsEnabled())
                        {
                            int trueTimespan = GetSecondsAgo(PropertyTimeType);
                            // For example, a 300 second window on a miner connected 200 seconds
                            // ago is rejected below, however much history is kept.
                            int compTimespan = GetSecondsAgo(ComparePropertyTimeType);
                            var connectSeconds = miner.SecondsSinceInterfaceConnect() == -1 ? miner.StatusUpdate.MinerStatus.SecondsSinceStart : miner.SecondsSinceInterfaceConnect();
                            // The requested time window must lie within both the kept history and
                            // the time since connecting (or since start, with no connect time);
                            // otherwise the value would come from before the data began.
                            if (trueTimespan <= AppContext.Default.KHashTimespanRealthSeconds() && trueTimespan <= connectSeconds)
                            {
                                // The compare window is limited the same way, but only when a
                                // second statistic is compared, because a fixed Value needs no
                                // window.
                                if (!CompareProperty || (compTimespan <= AppContext.Default.KHashTimespanRealthSeconds() && compTimespan <= connectSeconds))
                                {
                                    double propValue = GetPropertyValue(miner, PropertyType, PropertyTimeType);
                                    // GetCompareValue gives -1 when Value is not a number, and
                                    // GetPropertyValue gives -1 for an unlisted statistic. The
                                    // comparison still runs with that value.
                                    double compValue = GetCompareValue(miner);
                                    if (CompareOperationRegistry.ExecuteOperation(OperationType, propValue, compValue))
                                    {
                                        // When accepted is compared with accepted, or rejected
                                        // with rejected, over the since-start window against
                                        // another statistic, the miner must also pass the same
                                        // operator between its since-start value and its value one
                                        // minute ago. If the operator tests equality, for
                                        // instance, a match means the count has not changed in the
                                        // last minute.
                                        bool comparingAcceptedAgainstAccepted = (PropertyType == StatisticsPropertyType.Accepted && ComparePropertyType == StatisticsPropertyType.Accepted);
                                        bool comparingRejectedAgainstRejected = (PropertyType == StatisticsPropertyType.Rejected && ComparePropertyType == StatisticsPropertyType.Rejected);
                                        if ((comparingAcceptedAgainstAccepted || comparingRejectedAgainstRejected) && PropertyTimeType == TimePropertyType.SinceStart && CompareProperty)
                                        {
                                            double currentAccShares = propValue;
                                            double currentAccSharesMinuteAgo = GetPropertyValue(miner, PropertyType, TimePropertyType.OneMinAgo);
                                            if (CompareOperationRegistry.ExecuteOperation(OperationType, currentAccShares, currentAccSharesMinuteAgo))
                                            {
                                                matchedMiners.Add(miner);
                                            }
                                        }
                                        else
                                        {
                                            matchedMiners.Add(miner);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return matchedMiners;
        }

        /// <summary>
        /// Parses Value as a double when comparing against a fixed number, and text that does not
        /// parse yields -1. Otherwise it reads the compare statistic over the compare window.
        /// </summary>
        private double GetCompareValue(MinerBase miner)
        {
            if (!CompareProperty)
            {
                double value;
                if (StringHelper.GetDoubleInput(Value, out value))
                {
                    return value;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return GetPropertyValue(miner, ComparePropertyType, ComparePropertyTimeType);
            }
        }

        /// <summary>
        /// Looks up the registry item for the time type and returns its length in seconds.
        /// </summary>
        private int GetSecondsAgo(TimePropertyType timeType)
        {
            return (PropertiesBase<TimePropertyItem, TimePropertyType, TimePropertyRegistry>.GetInfo().GetValue(timeType) as TimePropertyItem).GetNumSeconds();
        }

        /// <summary>
        /// Turns the window into seconds and reads the matching statistic for that span from the
        /// full statistics context. A statistic type that is not listed yields -1.
        /// </summary>
        private double GetPropertyValue(MinerBase miner, StatisticsPropertyType propertyType, TimePropertyType timeType)
        {
            int timeTypeSecondsAgo = GetSecondsAgo(timeType);

            if (propertyType == StatisticsPropertyType.KHash5s)
            {
                return Context.MinerStatFull.GetKHash5s(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.KHashAvg)
            {
                return Context.MinerStatFull.GetKHashAvg(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.Accepted)
            {
                return Context.MinerStatFull.GetAccepted(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.AcceptedPercent)
            {
                return Context.MinerStatFull.GetAcceptedPercent(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.Rejected)
            {
                return Context.MinerStatFull.GetRejected(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.RejectedPercent)
            {
                return Context.MinerStatFull.GetRejectedPercent(miner, timeTypeSecondsAgo);
            }
            else if (propertyType == StatisticsPropertyType.HWErrorPercent)
            {
                return Context.MinerStatFull.GetHwErrorPercent(miner, timeTypeSecondsAgo);
            }

            return -1;
        }

        #endregion
    }
}
