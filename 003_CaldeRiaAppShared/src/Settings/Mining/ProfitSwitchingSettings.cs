/*
 * Profit-switching options built on SwitchingProfile: intervals, thresholds, power cost, profit
 * profiles and groups, per-service user URLs, and the chosen pool providers. Clone creates a new
 * instance, fills it through the base CopyFrom, then copies the URLs and two flags on top. Three
 * methods compare a clone with the current object: CompareToClone checks the widest set of fields,
 * CompareToCloneForceRestart checks URLs, regions, payout choice and workers, and
 * CompareToCloneWorkers checks the worker values that both of the others include.
 */
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.ProfitSwitching.Pools;
using CaldeRia.Infrastructure.Mining.Pools;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings.Mining
{
    [Serializable]
    public class ProfitSwitchingSettings : SwitchingProfile
    {
        #region Properties

        /// <summary>
        /// Interval starts at 30 and EnableManaged starts false.
        /// </summary>
        public int Interval = 30;
        public bool EnableManaged;

        public bool PredefinedVisible;
        public double PowerCost;

        /// <summary>
        /// The profit threshold switch starts false and ProfitThresholdPercent starts at 1.
        /// </summary>
        public bool UseProfitThreshold;
        public bool IgnoreFailedPools;

        public int ProfitThresholdPercent = 1;

        public List<ProfitProfile> ProfitProfileList = new List<ProfitProfile>();
        public List<ProfitGroup> ProfitGroupList = new List<ProfitGroup>();

        /// <summary>
        /// Each default user URL is read through StringLookup.cxm. Clone copies every one of them,
        /// and both broader comparisons check every one of them.
        /// </summary>
        public string NicehashUserUrl = StringLookup.cxm(-1533272143);
        public string ZpoolUserUrl = StringLookup.cxm(-1533272180);
        public string GranatGasUserUrl = StringLookup.cxm(-1533272253);
        public string HashRefineryUserUrl = StringLookup.cxm(-1533272293);
        public string AHashPoolUserUrl = StringLookup.cxm(-1533272364);
        public string MiningPoolHubUserUrl = StringLookup.cxm(-1533272402);

        public string ZergPoolAlgoUserUrl = StringLookup.cxm(-1533272496);
        public string MiningDutchAlgoUserUrl = StringLookup.cxm(-1533272533);
        public bool SelectBtcPayout = true;
        /// <summary>
        /// IgnoreFailedPoolsTime starts at 300 and RequiredAcceptTime at 8; SwitchingInterval,
        /// documented below, starts at 180.
        /// </summary>
        public int IgnoreFailedPoolsTime = 300;
        public int RequiredAcceptTime = 8;

        /// <summary>
        /// Seconds between two profit decisions.
        /// </summary>
        public int SwitchingInterval = 180;
        public bool IgnoreOnFailedRestarts;

        /// <summary>
        /// Pool provider chosen for each online service, at most one per service type.
        /// </summary>
        public List<PredefinedPoolProvider> PoolProviderList = new List<PredefinedPoolProvider>();

        #endregion Properties

        #region Clone

        /// <summary>
        /// Apart from what CopyFrom sets, only the fields assigned here are copied. Any other field
        /// of this class, such as Interval or ProfitProfileList, keeps its initializer value in the
        /// clone unless CopyFrom sets it.
        /// </summary>
        public ProfitSwitchingSettings Clone()
        {
            ProfitSwitchingSettings clone = new ProfitSwitchingSettings();

            // CopyFrom runs first, so the assignments below overwrite anything it wrote to the
            // same fields.
            clone.CopyFrom(this);

            clone.NicehashUserUrl = this.NicehashUserUrl;
            clone.ZpoolUserUrl = this.ZpoolUserUrl;
            clone.GranatGasUserUrl = this.GranatGasUserUrl;
            clone.HashRefineryUserUrl = this.HashRefineryUserUrl;
            clone.MiningPoolHubUserUrl = this.MiningPoolHubUserUrl;
            clone.AHashPoolUserUrl = this.AHashPoolUserUrl;
            clone.ZergPoolAlgoUserUrl = this.ZergPoolAlgoUserUrl;
            clone.MiningDutchAlgoUserUrl = this.MiningDutchAlgoUserUrl;

            clone.EnableManaged = this.EnableManaged;

            clone.SelectBtcPayout = this.SelectBtcPayout;

            return clone;
        }

        /// <summary>
        /// True when none of the listed values differs: enabled pools, the custom choice, pool id
        /// and pool type, each user URL and region, EnableManaged, SelectBtcPayout, and every
        /// worker through CompareToCloneWorkers. Fields not listed, such as Interval or PowerCost,
        /// never change the result.
        /// </summary>
        public bool CompareToClone(ProfitSwitchingSettings clone)
        {
            return clone.EnabledPools == this.EnabledPools && clone.UseCustom == this.UseCustom
                && clone.NicehashUserUrl == this.NicehashUserUrl && clone.NicehashRegion == this.NicehashRegion
                && clone.ZpoolUserUrl == this.ZpoolUserUrl
                && clone.GranatGasUserUrl == this.GranatGasUserUrl && clone.GranatGasRegion == this.GranatGasRegion
                && clone.HashRefineryUserUrl == this.HashRefineryUserUrl
                && clone.MiningPoolHubUserUrl == this.MiningPoolHubUserUrl && clone.MiningPoolHubRegion == this.MiningPoolHubRegion
                && clone.AHashPoolUserUrl == this.AHashPoolUserUrl
                && clone.ZergPoolAlgoUserUrl == this.ZergPoolAlgoUserUrl
                && clone.MiningDutchAlgoUserUrl == this.MiningDutchAlgoUserUrl
                && clone.CustomPoolId == this.CustomPoolId && clone.CustomPoolType == this.CustomPoolType
                && clone.EnableManaged == this.EnableManaged
                && clone.SelectBtcPayout == this.SelectBtcPayout && this.CompareToCloneWorkers(clone);
        }

        /// <summary>
        /// A narrower check than CompareToClone: it leaves out EnabledPools, UseCustom,
        /// CustomPoolId, CustomPoolType and EnableManaged. For example, a change to EnableManaged
        /// alone makes CompareToClone return false while this method still returns true.
        /// </summary>
        public bool CompareToCloneForceRestart(ProfitSwitchingSettings clone)
        {
            return clone.NicehashUserUrl == this.NicehashUserUrl && clone.NicehashRegion == this.NicehashRegion
                && clone.ZpoolUserUrl == this.ZpoolUserUrl
                && clone.GranatGasUserUrl == this.GranatGasUserUrl && clone.GranatGasRegion == this.GranatGasRegion
                && clone.HashRefineryUserUrl == this.HashRefineryUserUrl
                && clone.MiningPoolHubUserUrl == this.MiningPoolHubUserUrl && clone.MiningPoolHubRegion == this.MiningPoolHubRegion
                && clone.AHashPoolUserUrl == this.AHashPoolUserUrl
                && clone.ZergPoolAlgoUserUrl == this.ZergPoolAlgoUserUrl
                && clone.MiningDutchAlgoUserUrl == this.MiningDutchAlgoUserUrl
                && clone.SelectBtcPayout == this.SelectBtcPayout && this.CompareToCloneWorkers(clone);
        }

        /// <summary>
        /// Compares all eight worker values, one per pool service, with ==. Both other comparisons
        /// include this check, so a change to any worker makes either of them return false.
        /// </summary>
        public bool CompareToCloneWorkers(ProfitSwitchingSettings clone)
        {
            return clone.NicehashWorker == this.NicehashWorker && clone.ZpoolWorker == this.ZpoolWorker && clone.MiningPoolHubWorker == this.MiningPoolHubWorker && clone.GranatGasWorker == this.GranatGasWorker && clone.HashRefineryWorker == this.HashRefineryWorker && clone.AHashPoolWorker == this.AHashPoolWorker && clone.ZergPoolWorker == this.ZergPoolWorker && clone.MiningDutchWorker == this.MiningDutchWorker;
        }

        #endregion Clone
    }
}
