/*
 * Serves shared application data to the dashboard and processes incoming miner updates. Pool, host
 * and device-profile lists are read from AppContext.Current, through the clone variant when the
 * instance was built for loading. Detected and managed miners are merged and looked up by id.
 * Control-state and status updates are written onto the matching miner: a status update also picks
 * the miner's assumed primary and secondary pool and coin. Each update then raises an event that
 * is re-posted onto the dashboard page's UI thread before handlers run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Control;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Visualization;
using System.Linq;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Behavior;

namespace CaldeRia.Components
{
    /// <summary>
    /// Every miner lookup goes through FindMiner, so an id found in the managed collection shadows
    /// the same id in the detected collection.
    /// </summary>
    internal sealed class CollectionsProvider : ICollectionsProvider
    {
        #region Fields

        /// <summary>
        /// Backing delegate for the control-state event, raised by UpdateMinerControlState with the
        /// miner id.
        /// </summary>
        private EventHandler<int> onMinerAdministrativeStateUpdated;

        /// <summary>
        /// Backing delegate for the status event, raised by UpdateMinerStatus with the miner id.
        /// </summary>
        private EventHandler<int> onMinerStatusUpdated;

        /// <summary>
        /// Fixed at construction and chooses, for every list property, between GetValueListClone
        /// and GetValueList.
        /// </summary>
        private bool isLoading;

        #endregion

        #region Properties

        #region ICollectionProvider Members

        /// <summary>
        /// Adds a handler without a lock. The current delegate is read, combined with the new
        /// handler, and swapped in only if the field still holds the snapshot. Otherwise
        /// CompareExchange returns the newer value and the loop retries with it, so a concurrent
        /// add or remove is not lost.
        /// </summary>
        public void AddMinerStateHandler(EventHandler<int> value)
        {
            EventHandler<int> obj = onMinerAdministrativeStateUpdated;
            EventHandler<int> obj2;
            do
            {
                obj2 = obj;
                EventHandler<int> value2 = (EventHandler<int>)Delegate.Combine(obj2, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.onMinerAdministrativeStateUpdated, value2, obj2);
            } while ((object)obj != (object)obj2);
        }

        /// <summary>
        /// Same retry loop as AddMinerStateHandler, using Delegate.Remove. Removing a handler that
        /// was never added leaves the delegate as it was.
        /// </summary>
        public void RemoveMinerStateHandler(EventHandler<int> value)
        {
            EventHandler<int> obj = onMinerAdministrativeStateUpdated;
            EventHandler<int> obj2;
            do
            {
                obj2 = obj;
                EventHandler<int> value2 = (EventHandler<int>)Delegate.Remove(obj2, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.onMinerAdministrativeStateUpdated, value2, obj2);
            } while ((object)obj != (object)obj2);
        }

        /// <summary>
        /// Same compare-and-swap loop as AddMinerStateHandler, applied to the status event.
        /// </summary>
        public void AddStatusUpdateHandler(EventHandler<int> value)
        {
            EventHandler<int> obj = onMinerStatusUpdated;
            EventHandler<int> obj2;
            do
            {
                obj2 = obj;
                EventHandler<int> value2 = (EventHandler<int>)Delegate.Combine(obj2, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.onMinerStatusUpdated, value2, obj2);
            } while ((object)obj != (object)obj2);
        }

        /// <summary>
        /// Same compare-and-swap loop as RemoveMinerStateHandler, applied to the status event.
        /// </summary>
        public void RemoveStatusUpdateHandler(EventHandler<int> value)
        {
            EventHandler<int> obj = onMinerStatusUpdated;
            EventHandler<int> obj2;
            do
            {
                obj2 = obj;
                EventHandler<int> value2 = (EventHandler<int>)Delegate.Remove(obj2, value);
                obj = System.Threading.Interlocked.CompareExchange(ref this.onMinerStatusUpdated, value2, obj2);
            } while ((object)obj != (object)obj2);
        }

        /// <summary>
        /// This property and the three that follow share one rule: while loading, the list comes
        /// from GetValueListClone; otherwise it comes from GetValueList.
        /// </summary>
        public List<SinglePool> SinglePoolList
        {
            get
            {
                if (this.isLoading)
                {
                    return AppContext.Current.SinglePoolCollection.GetValueListClone();
                }
                else
                {
                    return AppContext.Current.SinglePoolCollection.GetValueList();
                }
            }
        }

        public List<GroupPool> GroupPoolList
        {
            get
            {
                if (this.isLoading)
                {
                    return AppContext.Current.GroupPoolCollection.GetValueListClone();
                }
                else
                {
                    return AppContext.Current.GroupPoolCollection.GetValueList();
                }
            }
        }

        public List<CaldeRia.Infrastructure.Contracts.Hosts.Host> HostList
        {
            get
            {
                if (this.isLoading)
                {
                    return AppContext.Current.HostCollection.GetValueListClone();
                }
                else
                {
                    return AppContext.Current.HostCollection.GetValueList();
                }
            }
        }

        public List<CaldeRia.Infrastructure.Contracts.Devices.DeviceProfile> DeviceProfileList
        {
            get
            {
                if (this.isLoading)
                {
                    return AppContext.Current.DeviceProfileCollection.GetValueListClone();
                }
                else
                {
                    return AppContext.Current.DeviceProfileCollection.GetValueList();
                }
            }
        }

        /// <summary>
        /// Detected miners come first, then managed ones. Duplicates are not removed, and the list
        /// is not sorted.
        /// </summary>
        public List<MinerBase> GetAllMiners()
        {
            List<MinerBase> minerList = new List<MinerBase>(AppContext.Current.DetectedMinerCollection.GetValueList().Cast<MinerBase>().ToList());
            minerList.AddRange(AppContext.Current.ManagedMinerCollection.GetValueList().Cast<MinerBase>().ToList());
            return minerList;
        }

        public List<MinerBase> GetSortedMiners()
        {
            // Built from the clone lists, unlike GetAllMiners, before being sorted in place.
            List<MinerBase> minerList = new List<MinerBase>(AppContext.Current.DetectedMinerCollection.GetValueListClone().Cast<MinerBase>().ToList());
            minerList.AddRange(AppContext.Current.ManagedMinerCollection.GetValueListClone().Cast<MinerBase>().ToList());
            // A miner without a description sorts before a miner with one.
            minerList.Sort((one, two) =>
            {
                if (one.GetDescription() != null)
                    return one.GetDescription().CompareTo(two.GetDescription());
                else return two.GetDescription() == null ? 0 : -1;
            }
            );
            return minerList;
        }

        /// <summary>
        /// The managed collection is searched first and the detected collection only as a fallback.
        /// Null is returned when neither holds the id.
        /// </summary>
        public MinerBase FindMiner(int id)
        {
            MinerBase minerBase = AppContext.Current.ManagedMinerCollection.GetValueOrDefault(id);
            if (minerBase == null)
                minerBase = AppContext.Current.DetectedMinerCollection.GetValueOrDefault(id);
            return minerBase;
        }

        /// <summary>
        /// Does nothing for an unknown id, so no event is raised.
        /// </summary>
        public void UpdateMinerControlState(int minerId, MinerControlState minerControlState)
        {
            MinerBase minerBase = this.FindMiner(minerId);
            if (minerBase != null)
            {
                // A transition counts as the initial API state only if the miner already had a
                // ControlState. The first update a miner ever receives is never logged as initial
                // or as a switch.
                bool gotInitialApiState = false;
                if (minerBase.ControlState != null)
                {
                    // InterfaceConnectedTimeUtc equal to MinValue marks "not connected yet".
                    // Because a NotConnected update resets it below, the next Connected update is
                    // treated as initial again.
                    if (minerBase.ControlState.ApiState == MinerApiState.NotConnected || minerBase.InterfaceConnectedTimeUtc == DateTime.MinValue)
                    {
                        if (minerControlState.ApiState == MinerApiState.Connected)
                        {
                            minerBase.InterfaceConnectedTimeUtc = DateTime.UtcNow;

                            Logger.LogMessage(minerBase.ToString() + " gets initial API state");
                            // Reconnecting clears the manual-stop flag on managed miners only.
                            if (minerBase is ManagedMiner manMinerLocal)
                                manMinerLocal.IsManualStop = false;
                            gotInitialApiState = true;
                        }
                    }
                }
                // Logs an ordinary state change only when it was not already logged as the initial
                // connection.
                if (!gotInitialApiState && minerBase.ControlState != null && minerBase.ControlState.ApiState != minerControlState.ApiState)
                {
                    Logger.LogMessage(minerBase.ToString() + " switched from " + minerBase.ControlState.ApiState.ToString() + " to " + minerControlState.ApiState.ToString());
                }

                // Timestamps are touched only for NotConnected and Connected. Any other ApiState
                // leaves both times unchanged.
                if (minerControlState.ApiState == MinerApiState.NotConnected)
                {
                    minerBase.InterfaceConnectedTimeUtc = DateTime.MinValue;
                    // MinValue and MaxValue act as sentinels here. Only the first NotConnected
                    // update after a connection records the time, so repeated NotConnected reports
                    // keep the original disconnect moment.
                    if (minerBase.InterfaceDisconnectedTimeUtc == DateTime.MinValue || minerBase.InterfaceDisconnectedTimeUtc == DateTime.MaxValue)
                        minerBase.InterfaceDisconnectedTimeUtc = DateTime.UtcNow;
                }
                else if (minerControlState.ApiState == MinerApiState.Connected)
                {
                    // MaxValue here means "currently connected", which lets the next disconnect
                    // record a fresh time.
                    minerBase.InterfaceDisconnectedTimeUtc = DateTime.MaxValue;
                }
                // The new state is stored after the comparisons above, because they read the
                // previous ControlState.
                minerBase.ControlState = minerControlState;

                this.RaiseMinerAdministrativeStateUpdated(minerId);
            }
        }

        /// <summary>
        /// Called from any thread. Off the UI thread it posts a call to itself through the
        /// dashboard page's BeginInvoke and returns at once, so handlers run on the UI thread.
        /// </summary>
        private void RaiseMinerAdministrativeStateUpdated(int minerId)
        {
            try
            {
                if (AppContext.Current.DashboardPage.InvokeRequired)
                {
                    AppContext.Current.DashboardPage.BeginInvoke(new Action(delegate { this.RaiseMinerAdministrativeStateUpdated(minerId); }));
                    return;
                }

                // Exceptions thrown by handlers are caught below and logged rather than propagated
                // to the updater.
                if (onMinerAdministrativeStateUpdated != null)
                    onMinerAdministrativeStateUpdated(this, minerId);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "MinerAdministrativeStateUpdated failed: ");
            }
        }

        /// <summary>
        /// Unknown ids are ignored. For a known miner, the status is stored, the timestamp
        /// refreshed and the event raised even when statusUpdate or its lists are null. In that
        /// case the assumed pools and coins are left as they were.
        /// </summary>
        public void UpdateMinerStatus(int minerId, StatusUpdate statusUpdate)
        {
            MinerBase minerBase = this.FindMiner(minerId);
            if (minerBase != null)
            {
                if (statusUpdate != null && statusUpdate.CoinStatusList != null && statusUpdate.PoolStatusList != null)
                {
                    CoinBase primaryAssumeCoin = CoinBase.None;
                    CoinBase secondaryAssumeCoin = CoinBase.None;
                    SinglePool primaryAssumePool = null;
                    SinglePool secondaryAssumePool = null;
                    bool potentialMultiPoolHit = false;
                    int primaryPriority = -1;
                    int secondaryPriority = -1;

                    // Walks every reported pool, registers it, and keeps the best started pool as
                    // primary. On dual-mining engines it also keeps a secondary pool whose coin
                    // matches the sub-type's algorithm.
                    foreach (PoolStatus poolStatus in statusUpdate.PoolStatusList)
                    {
                        InternalPoolLogsKeeper internalPoolLogsKeeper = InternalPoolLogsKeeper.GetInternalPoolLogsKeeper(poolStatus, minerBase);
                        SinglePool singlePool = internalPoolLogsKeeper.GetSinglePool();

                        // A pool with no match yet becomes a new SinglePool. Its coin is guessed
                        // from the reported algorithm and it is added to the shared collection. A
                        // known pool instead gets this miner's runtime id recorded or overwritten.
                        if (singlePool == null)
                        {
                            singlePool = new SinglePool(poolStatus, minerId);
                            singlePool.Coin = AppContext.Current.CoinStore.WhichCoinUsesThisAlgorithm(poolStatus.CoinAlgorithm);
                            AppContext.Current.SinglePoolCollection.Add(singlePool);
                        }
                        else if (singlePool.PoolRuntimeIds.ContainsKey(minerId))
                        {
                            singlePool.PoolRuntimeIds[minerId] = poolStatus.RuntimeId;
                        }
                        else
                        {
                            singlePool.PoolRuntimeIds.Add(minerId, poolStatus.RuntimeId);
                        }

                        // True when a Claymore Ethereum engine reports an Equihash pool while the
                        // current primary is non-Equihash. This lets the Equihash pool take over
                        // as primary regardless of priority.
                        bool potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot;
                        if (EngineFactory.IsClaymoreEthereum(minerBase.EngineType) == true &&
                            singlePool?.Coin?.Algorithm == "Equihash" &&
                            primaryAssumePool != null &&
                            primaryAssumePool.Coin?.Algorithm != "Equihash")
                            potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot = true;
                        else
                            potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot = false;

                        // True when a dual-mine engine reports a non-Equihash pool while the
                        // current primary is Equihash. Such a pool may not replace the primary.
                        bool potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum;
                        if (EngineFactory.CanDualMine(minerBase.EngineType) == true &&
                            singlePool?.Coin?.Algorithm != "Equihash" &&
                            primaryAssumePool != null &&
                            primaryAssumePool.Coin?.Algorithm == "Equihash")
                            potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum = true;
                        else
                            potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum = false;

                        // A lower Priority number wins. For example, with started pools of
                        // priority 2, 0, 1, the first sets primaryPriority to 2, the second
                        // replaces it with 0, and the third (1 is not below 0) is ignored.
                        if (poolStatus.State == PoolState.Started && potentialSuggestionIsEquihashAndAssumePoolIsClaymoreEthereum == false)
                        {
                            // Under the Claymore override, primaryPriority takes the overriding
                            // pool's value even when it is higher, and later pools are compared
                            // against it.
                            if (primaryPriority == -1 || poolStatus.Priority < primaryPriority || potentialSuggestionIsClaymoreEthereumButAssumePoolIsNot == true)
                            {
                                primaryAssumePool = singlePool;
                                primaryAssumeCoin = singlePool.Coin ?? CoinBase.None;
                                primaryPriority = poolStatus.Priority;
                                potentialMultiPoolHit = internalPoolLogsKeeper.GetMultipleHitCapture();
                            }
                        }

                        // The secondary pool is considered only on dual-mine engines with a
                        // sub-type set. It is chosen independently of the primary, so the same
                        // pool can fill both roles.
                        if (EngineFactory.CanDualMine(minerBase.EngineType) == true &&
                            minerBase.EngineSubType != MinerEngineSubType.None &&
                            poolStatus.State == PoolState.Started)
                        {
                            if (secondaryPriority == -1 || poolStatus.Priority < secondaryPriority)
                            {
                                CoinBase coin = singlePool.Coin ?? CoinBase.None;
                                // Only a pool whose coin algorithm equals the sub-type's algorithm
                                // updates secondaryPriority. Non-matching pools never block later
                                // ones.
                                if (DualMining.SubTypeToAlgorithm(minerBase.EngineSubType) == coin.Algorithm)
                                {
                                    secondaryAssumePool = singlePool;
                                    secondaryAssumeCoin = coin;
                                    secondaryPriority = poolStatus.Priority;
                                }
                            }
                        }
                    }

                    // The multiple-hit flag belongs to whichever pool was chosen last as primary,
                    // or is false if none was started.
                    minerBase.PrimaryAssumePool = primaryAssumePool;
                    minerBase.IsPrimaryAssumePoolMultipleHits = potentialMultiPoolHit;
                    // A coin whose IsAny is false is stored as CoinBase.None.
                    minerBase.PrimaryAssumeCoin = (primaryAssumeCoin.IsAny == true) ? primaryAssumeCoin : CoinBase.None;

                    // LastKnownAlgorithm keeps its previous value whenever no primary coin is
                    // assumed.
                    if (minerBase.PrimaryAssumeCoin.Algorithm != "None")
                    {
                        minerBase.LastKnownAlgorithm = minerBase.PrimaryAssumeCoin.Algorithm;
                    }

                    minerBase.SecondaryAssumePool = secondaryAssumePool;
                    minerBase.SecondaryAssumeCoin = (secondaryAssumeCoin.IsAny == true) ? secondaryAssumeCoin : CoinBase.None;
                }

                // Stored even when null, and stamped with the current UTC time before listeners
                // are notified.
                minerBase.StatusUpdate = statusUpdate;
                minerBase.LastStatusUpdateUtc = DateTime.UtcNow;
                this.RaiseMinerStatusUpdated(minerId);
            }
        }

        /// <summary>
        /// Uses the same UI-thread re-posting and exception logging as
        /// RaiseMinerAdministrativeStateUpdated.
        /// </summary>
        private void RaiseMinerStatusUpdated(int minerId)
        {
            try
            {
                if (AppContext.Current.DashboardPage.InvokeRequired)
                {
                    AppContext.Current.DashboardPage.BeginInvoke(new Action(delegate { this.RaiseMinerStatusUpdated(minerId); }));
                    return;
                }

                if (onMinerStatusUpdated != null)
                    onMinerStatusUpdated(this, minerId);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "MinerStatusUpdated failed: ");
            }
        }

        /// <summary>
        /// Passes through to the application-wide coin store; no copy or caching happens here.
        /// </summary>
        public ICoinStore CoinStore
        {
            get { return AppContext.Current.CoinStore; }
        }

        #endregion

        /// <summary>
        /// isLoading cannot change afterwards, so an instance always uses one list mode.
        /// </summary>
        public CollectionsProvider(bool isLoading)
        {
            this.isLoading = isLoading;
        }



        #endregion

    }
}
