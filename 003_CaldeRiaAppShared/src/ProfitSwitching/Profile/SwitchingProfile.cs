using System;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.ProfitSwitching.Profile
{
    /// <summary>
    /// Which online pool services profit switching may use, with the region and worker name of
    /// each, or one custom pool instead of them.
    /// </summary>
    [Serializable]
    public class SwitchingProfile : ConfigVersion
    {
        /// <summary>
        /// Flags: one bit per online service that may be switched to.
        /// </summary>
        public OnlineServiceType EnabledPools;

        public bool UseCustom;
        public int CustomPoolId = -1;
        public PoolType CustomPoolType;

        public string NicehashRegion = string.Empty;
        public string GranatGasRegion = string.Empty;
        public string MiningPoolHubRegion = string.Empty;

        public string NicehashWorker = string.Empty;
        public string ZpoolWorker = string.Empty;
        public string MiningPoolHubWorker = string.Empty;
        public string GranatGasWorker = string.Empty;
        public string HashRefineryWorker = string.Empty;
        public string AHashPoolWorker = string.Empty;
        public string ZergPoolWorker = string.Empty;
        public string MiningDutchWorker = string.Empty;

        /// <summary>
        /// Copies every field of this class (not those of a subclass) from the given profile.
        /// </summary>
        public void CopyFrom(SwitchingProfile from)
        {
            this.EnabledPools = from.EnabledPools;
            this.UseCustom = from.UseCustom;
            this.CustomPoolId = from.CustomPoolId;
            this.CustomPoolType = from.CustomPoolType;
            this.NicehashRegion = from.NicehashRegion;
            this.GranatGasRegion = from.GranatGasRegion;
            this.MiningPoolHubRegion = from.MiningPoolHubRegion;
            this.NicehashWorker = from.NicehashWorker;
            this.ZpoolWorker = from.ZpoolWorker;
            this.MiningPoolHubWorker = from.MiningPoolHubWorker;
            this.GranatGasWorker = from.GranatGasWorker;
            this.HashRefineryWorker = from.HashRefineryWorker;
            this.AHashPoolWorker = from.AHashPoolWorker;
            this.ZergPoolWorker = from.ZergPoolWorker;
            this.MiningDutchWorker = from.MiningDutchWorker;
        }

        /// <summary>
        /// Brings a profile stored by an older version up to date: a null region or worker read
        /// from an old file becomes empty.
        /// </summary>
        public void UpgradeTo70()
        {
            this.NicehashRegion = this.NicehashRegion ?? string.Empty;
            this.GranatGasRegion = this.GranatGasRegion ?? string.Empty;
            this.MiningPoolHubRegion = this.MiningPoolHubRegion ?? string.Empty;
            this.NicehashWorker = this.NicehashWorker ?? string.Empty;
            this.ZpoolWorker = this.ZpoolWorker ?? string.Empty;
            this.MiningPoolHubWorker = this.MiningPoolHubWorker ?? string.Empty;
            this.GranatGasWorker = this.GranatGasWorker ?? string.Empty;
            this.HashRefineryWorker = this.HashRefineryWorker ?? string.Empty;
            this.AHashPoolWorker = this.AHashPoolWorker ?? string.Empty;
            this.ZergPoolWorker = this.ZergPoolWorker ?? string.Empty;
            this.MiningDutchWorker = this.MiningDutchWorker ?? string.Empty;
        }
    }
}
