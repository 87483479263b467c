using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Pools;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.StatusProcessing
{
    /// <summary>
    /// Applies the statuses and control states the hosts send to the miners as they come, so none
    /// waits in a queue, stamping the times the miner's API connects and disconnects and working
    /// out from each status the pools and coins the miner is taken to mine on; an external miner's
    /// status is also counted by the licence manager, which disables the miners over the edition's
    /// limit.
    /// </summary>
    public class MinerStatusProcessing : IMinerStatusProcessing
    {
        public event EventHandler<int> ControlStateUpdated;
        public event EventHandler<int> StatusUpdated;

        public int GetCommandQueueSize()
        {
            return 0;
        }

        public void UpdateControlState(MinerBase miner, MinerControlState controlState)
        {
            // The first Connected after a disconnect, or before any connect time, stamps the
            // connect time and clears a managed miner's manual-stop flag.
            if (controlState.ApiState == MinerApiState.Connected && miner.ControlState != null
                && (miner.ControlState.ApiState == MinerApiState.Disconnected || miner.InterfaceConnectedTimeUtc == DateTime.MinValue))
            {
                miner.InterfaceConnectedTimeUtc = DateTime.UtcNow;
                if (miner is ManagedMiner managed)
                    managed.IsManualStop = false;
            }
            // The disconnect time is stamped on the first Disconnected after a connection;
            // Connected sets MaxValue as the "not disconnected" marker.
            if (controlState.ApiState == MinerApiState.Disconnected)
            {
                miner.InterfaceConnectedTimeUtc = DateTime.MinValue;
                if (miner.InterfaceDisconnectedTimeUtc == DateTime.MinValue || miner.InterfaceDisconnectedTimeUtc == DateTime.MaxValue)
                    miner.InterfaceDisconnectedTimeUtc = DateTime.UtcNow;
            }
            else if (controlState.ApiState == MinerApiState.Connected)
            {
                miner.InterfaceDisconnectedTimeUtc = DateTime.MaxValue;
            }
            miner.ControlState = controlState;
            ControlStateUpdated?.Invoke(this, miner.ID);
        }

        public void UpdateStatus(int minerId, StatusUpdate status)
        {
            var miner = ObjectContainer.Get<IMinerCollection>()?.GetById(minerId);
            if (miner == null)
            {
                return;
            }
            // Pool and coin assumptions are recomputed only when the update carries its pool list
            // (no coin list is reported any more). Otherwise the previous assumptions stay, while
            // the status and timestamp below are still replaced, even by a null update.
            if (status != null && status.PoolStatusList != null)
            {
                AssumePools(miner, status.PoolStatusList);
            }
            miner.StatusUpdate = status;
            miner.LastStatusUpdateUtc = DateTime.UtcNow;
            if (miner is ExternalMiner external)
            {
                ObjectContainer.Get<ILicenseManager>()?.ProcessExternalMinerStatus(external, status);
            }
            StatusUpdated?.Invoke(this, minerId);
        }

        private static void AssumePools(MinerBase miner, List<PoolStatus> poolStatusList)
        {
            CoinBase primaryAssumeCoin = CoinBase.None;
            CoinBase secondaryAssumeCoin = CoinBase.None;
            SinglePool primaryAssumePool = null;
            SinglePool secondaryAssumePool = null;
            bool potentialMultiPoolHit = false;
            int primaryPriority = -1;
            int secondaryPriority = -1;

            foreach (PoolStatus poolStatus in poolStatusList)
            {
                // Each reported pool is resolved to a shared SinglePool. An unknown pool is created
                // and added to the auto pools, with its coin guessed from the algorithm. A known
                // pool only gets this miner's runtime id set or overwritten.
                PoolMatchResult match = MatchPool(miner, poolStatus);
                SinglePool singlePool = match.Pool;

                if (singlePool == null)
                {
                    singlePool = new SinglePool(poolStatus, miner.ID);
                    singlePool.Coin = ObjectContainer.Get<ICoinStore>().GetGenericCoinByAlgorithm(poolStatus.CoinAlgorithm);
                    ObjectContainer.Get<IAutoPoolManager>().Add(singlePool);
                }
                else
                {
                    singlePool.PoolRuntimeIds[miner.ID] = poolStatus.RuntimeId;
                }

                // This flag lets a later Equihash pool displace an already chosen non-Equihash
                // primary for this engine type, even when its priority number is higher. It is only
                // raised once some primary exists.
                bool potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot =
                    EngineFactory.IsClaymoreEthereum(miner.EngineType) &&
                    singlePool.Coin?.Algorithm == "Equihash" &&
                    primaryAssumePool != null &&
                    primaryAssumePool.Coin?.Algorithm != "Equihash";

                // The reverse case: for a dual-mining engine, once an Equihash pool is primary, a
                // later non-Equihash pool is kept out of the primary slot entirely, whatever its
                // priority.
                bool potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum =
                    EngineFactory.CanDualMine(miner.EngineType) &&
                    singlePool.Coin?.Algorithm != "Equihash" &&
                    primaryAssumePool != null &&
                    primaryAssumePool.Coin?.Algorithm == "Equihash";

                // Only started (enabled) pools can become primary. A lower Priority value wins, and
                // -1 means nothing has been chosen yet, so the first started pool is always taken.
                if (poolStatus.IsEnabled() && !potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum)
                {
                    if (primaryPriority == -1 || poolStatus.Priority < primaryPriority || potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot)
                    {
                        primaryAssumePool = singlePool;
                        primaryAssumeCoin = singlePool.Coin ?? CoinBase.None;
                        primaryPriority = poolStatus.Priority;
                        // Taken from the same match as the chosen pool, so it always describes the
                        // current primary and never an earlier candidate.
                        potentialMultiPoolHit = match.MultipleHits;
                    }
                }

                // Secondary selection runs separately from primary selection, so one started pool
                // can fill both slots if its coin algorithm is the miner's dual algorithm.
                if (EngineFactory.CanDualMine(miner.EngineType) && miner.IsDualConf() && poolStatus.IsEnabled())
                {
                    if (secondaryPriority == -1 || poolStatus.Priority < secondaryPriority)
                    {
                        CoinBase coin = singlePool.Coin ?? CoinBase.None;
                        // A pool with no known coin is compared as CoinBase.None.
                        if (miner.DualAlgorithm == coin.Algorithm)
                        {
                            secondaryAssumePool = singlePool;
                            secondaryAssumeCoin = coin;
                            secondaryPriority = poolStatus.Priority;
                        }
                    }
                }
            }

            miner.PrimaryAssumePool = primaryAssumePool;
            miner.IsPrimaryAssumePoolMultipleHits = potentialMultiPoolHit;
            // A coin that is not IsAny is normalised to CoinBase.None, so consumers see a single
            // "no coin" value.
            miner.PrimaryAssumeCoin = primaryAssumeCoin.IsAny ? primaryAssumeCoin : CoinBase.None;

            // LastKnownAlgorithm is never cleared here. It keeps the last real algorithm across
            // updates where no primary coin was found (CoinBase.None has no algorithm).
            if (!string.IsNullOrEmpty(miner.PrimaryAssumeCoin.Algorithm))
            {
                miner.LastKnownAlgorithm = miner.PrimaryAssumeCoin.Algorithm;
            }

            miner.SecondaryAssumePool = secondaryAssumePool;
            miner.SecondaryAssumeCoin = secondaryAssumeCoin.IsAny ? secondaryAssumeCoin : CoinBase.None;
        }

        /// <summary>
        /// The pool a reported one stands for: first among a managed miner's configured pools, then
        /// the user's pools, both on URL and worker, then the auto pools, which are kept one per URL.
        /// </summary>
        private static PoolMatchResult MatchPool(MinerBase miner, PoolStatus poolStatus)
        {
            var configured = new List<SinglePool>();
            if (miner is ManagedMiner managed)
            {
                configured.AddRange(managed.Pool?.GetAllPoolsByPriority() ?? new List<SinglePool>());
                configured.AddRange(managed.SecondaryPool?.GetAllPoolsByPriority() ?? new List<SinglePool>());
            }
            PoolMatchResult match = PoolMatcher.MatchPoolStatus(configured, poolStatus, miner, true);
            if (match.Pool == null)
            {
                match = PoolMatcher.MatchPoolStatus(ObjectContainer.Get<ISinglePoolCM>().GetAll(), poolStatus, miner, true);
            }
            if (match.Pool == null)
            {
                match = PoolMatcher.MatchPoolStatus(ObjectContainer.Get<IAutoPoolManager>().GetAutoPoolListCopy(), poolStatus, miner, false);
            }
            return match;
        }
    }
}
