/*
 * Tracks, per miner ID, pool URLs that should not be mined, in two sets. The first set holds pools
 * blocked automatically, either when a profit miner stalls or when it repeatedly fails to restart.
 * The second set holds pools added explicitly, each with its own duration. Automatic blocks come
 * from DetectStalledProfitMiners and from the process-failure event subscribed in the constructor,
 * and both take the pool from the miner's latest profit decision. Entries are never removed one by
 * one; they expire by time through PoolEntry.IsActive. GetIgnoredPoolsList merges the active
 * entries of both sets, and ClearBlockedPools empties both sets for one miner.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

/// <summary>
/// Keep track of pools we don't want to mine on.
/// </summary>
internal sealed class MinerPoolBlocker
{
    /// <summary>
    /// Holds a lower-cased pool URL and the UTC time it was last set; a duration of zero or less
    /// means the configured failed-pool time applies instead.
    /// </summary>
    private sealed class PoolEntry
    {
        /// <summary>
        /// Shared by every entry, so a change to IgnoreFailedPoolsTime also changes when existing
        /// entries without their own duration expire.
        /// </summary>
        private static ConfigData configData = ObjectContainer.Get<ConfigData>();

        private string url;
        private int timeMinutes;

        public PoolEntry(string url)
        {
            SetUrl(url);
            // Starts the expiry window at construction, so a new entry is active at once.
            Touch();
        }

        public PoolEntry(string url, int timeMinutes)
        {
            SetUrl(url);
            SetDurationMinutes(timeMinutes);
            Touch();
        }

        public string GetUrl()
        {
            return url;
        }

        public void SetUrl(string value)
        {
            url = value;
        }

        private DateTime LastSet { get; set; }

        public int GetDurationMinutes()
        {
            return timeMinutes;
        }

        public void SetDurationMinutes(int value)
        {
            timeMinutes = value;
        }

        /// <summary>
        /// Worked example: duration 30 and LastSet 10:00 gives an entry that is active until just
        /// before 10:30, since the comparison is strict.
        /// </summary>
        public bool IsActive()
        {
            if (GetDurationMinutes() > 0)
            {
                return LastSet.AddMinutes(GetDurationMinutes()) > DateTime.UtcNow;
            }
            else
            {
                return LastSet.AddMinutes(configData.ProfitSwitchingSettings.IgnoreFailedPoolsTime) > DateTime.UtcNow;
            }
        }

        public void Touch()
        {
            LastSet = DateTime.UtcNow;
        }
    }

    private ProfitHistoryStore historyCM;
    /// <summary>
    /// Failed-pool entries by miner ID, created without a duration. Each list is locked while read
    /// or changed.
    /// </summary>
    private readonly ConcurrentDictionary<int, List<PoolEntry>> failedMiningPoolDict = new ConcurrentDictionary<int, List<PoolEntry>>();
    /// <summary>
    /// Explicitly added entries by miner ID, each with the duration given to AddIgnoredPool.
    /// </summary>
    private readonly ConcurrentDictionary<int, List<PoolEntry>> ignoredMiningPoolsDict = new ConcurrentDictionary<int, List<PoolEntry>>();
    private IManagedMinerCM managedMinerCM = ObjectContainer.Get<IManagedMinerCM>();
    private ISecurityManager securityManager = ObjectContainer.Get<ISecurityManager>();
    private ConfigData configData = ObjectContainer.Get<ConfigData>();

    public MinerPoolBlocker(ProfitHistoryStore d)
    {
        historyCM = d;
        ObjectContainer.Get<IServiceAdapterEvents>().ProcessNotRunningMultipleFailuresEvent += OnProcessNotRunningMultipleFailuresEvent;
    }

    private void OnProcessNotRunningMultipleFailuresEvent(object sender, int minerId)
    {
        // Acts only for profit miners when restart-failure blocking is enabled. It blocks the
        // current pool, then starts the miner again through a command facade that carries the
        // audit system identity.
        if (configData.ProfitSwitchingSettings.IgnoreOnFailedRestarts)
        {
            ManagedMiner minerConfig = managedMinerCM.GetById(minerId);
            if (minerConfig != null && minerConfig.IsProfitMiner)
            {
                IgnoreCurrentMiningPool(minerConfig, "process not running - multiple fails");
                IMinerCmdFacade cmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, false, false, securityManager.AuditSystem);
                cmdFacade.Start(cmdFacade.ByMiner(minerConfig));
            }
        }
    }

    public bool DetectStalledProfitMiners()
    {
        bool found = false;
        try
        {
            // Iterates over a copy, so changes to the managed miner collection during the loop do
            // not disturb it.
            foreach (ManagedMiner mc in new List<ManagedMiner>(managedMinerCM.GetAll().ToList()))
            {
                if (mc.IsProfitMiner && !mc.IsDiagnostics && IgnoreMiningPools(mc))
                {
                    // Multiplied by 60 and compared with SecondsSinceStart. For example, a
                    // RequiredAcceptTime of 5 gives 300, so the miner must have run more than 315
                    // seconds; the same value is the offset of the earlier accepted-share sample.
                    int settingsTimeMinutes = 60 * configData.ProfitSwitchingSettings.RequiredAcceptTime;
                    if (mc.IsStartedState && mc.StatusUpdate != null && mc.StatusUpdate.MinerStatus != null && mc.StatusUpdate.MinerStatus.SecondsSinceStart > (settingsTimeMinutes + 15))
                    {
                        int acceptedNow = Convert.ToInt32(MiningStats.GetAccepted(mc, 0));
                        int acceptedPrevious = Convert.ToInt32(MiningStats.GetAccepted(mc, (settingsTimeMinutes)));
                        if (acceptedNow == acceptedPrevious) //no increase
                        {
                            // Stays true once any miner's pool was newly blocked, even if a later
                            // miner's pool was already blocked.
                            found |= IgnoreCurrentMiningPool(mc, "no accepted increase (prev:" + acceptedNow + ",now:" + acceptedPrevious + ") in " + mc.StatusUpdate.MinerStatus.SecondsSinceStart);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, and the method returns whatever found had
            // reached.
            Logger.LogException(ex, false, nameof(DetectStalledProfitMiners), false, true);
        }

        return found;
    }

    private bool IgnoreCurrentMiningPool(ManagedMiner mc, string reason)
    {
        bool success = false;
        // Uses the most recent history entry and the first pool in its profit list. A null pool
        // gives a null URL, which IgnoreMiningPool skips, returning false.
        List<ProfitHistory> historyList = historyCM.GetHistory(mc.ID);
        if (historyList != null && historyList.Count > 0)
        {
            ProfitHistory history = historyList[historyList.Count - 1];
            //now ignore that pool
            if (history.ProfitDecision.PoolProfitList.Count > 0)
            {
                string miningPoolSimpleUrl = history.ProfitDecision.PoolProfitList[0].Pool?.Url;
                success = IgnoreMiningPool(mc, reason, miningPoolSimpleUrl);
            }
        }

        return success;
    }

    private bool IgnoreMiningPool(ManagedMiner managedMiner, string ignoreReason, string poolSimpleUrl)
    {
        string poolSimpleUrlLower = poolSimpleUrl;
        bool result = false;
        // Lower-cased so that every lookup and stored URL compares without regard to case.
        poolSimpleUrlLower = poolSimpleUrlLower?.ToLower();
        if (poolSimpleUrlLower != null)
        {
            //check if it's already ignored
            if (!IsPoolIgnored(managedMiner, poolSimpleUrlLower))
            {
                result = true;
                Logger.LogMessage(managedMiner + " ignoring mining pool:" + poolSimpleUrlLower + " because:" + ignoreReason);
            }

            // Adds the entry or refreshes it every time, so blocking an already active pool again
            // extends its window. The lock guards the shared list instance that the update
            // delegate mutates.
            failedMiningPoolDict.AddOrUpdate(managedMiner.ID, new List<PoolEntry>() { new PoolEntry(poolSimpleUrlLower) }, (key, list) =>
                {
                    lock (list)
                    {
                        var found = list.Find(x => x.GetUrl() == poolSimpleUrlLower);
                        if (found == null) list.Add(new PoolEntry(poolSimpleUrlLower));
                        else found.Touch(); //refresh it
                    }
                    return list;
                }
            );
        }

        return result;
    }

    private bool IsPoolIgnored(ManagedMiner managedMiner, string poolToCheck)
    {
        string poolToCheckLower = poolToCheck;
        poolToCheckLower = poolToCheckLower.ToLower();

        List<PoolEntry> list;
        // True here only means a list exists for this miner, not that this pool is blocked.
        bool isIgnored = failedMiningPoolDict.TryGetValue(managedMiner.ID, out list);
        if (isIgnored)
        {
            PoolEntry found;
            lock (list)
            {
                found = list.Find(x => x.GetUrl() == poolToCheckLower);
            }
            if (found != null)
            {
                // An entry that was found but has expired reports the pool as not ignored.
                return found.IsActive();
            }
        }

        return false;
    }

    /// <summary>
    /// Empties the lists but keeps them in the dictionaries, so later additions append to the same
    /// list objects.
    /// </summary>
    public void ClearBlockedPools(ManagedMiner mc)
    {
        List<PoolEntry> list;
        if (failedMiningPoolDict.TryGetValue(mc.ID, out list))
        {
            if (list != null)
            {
                Logger.LogMessage(mc + " clearing ignore failed mining pools");
                lock (list)
                {
                    list.Clear();
                }
            }
        }

        List<PoolEntry> listCustom;
        if (ignoredMiningPoolsDict.TryGetValue(mc.ID, out listCustom))
        {
            if (listCustom != null)
            {
                Logger.LogMessage(mc + " clearing custom ignore mining pools");
                listCustom.Clear();
            }
        }
    }

    /// <summary>
    /// A null URL is ignored. Adding the same URL again restarts its window and replaces its
    /// duration; a duration of zero or less makes the entry follow the configured failed-pool time.
    /// </summary>
    public void AddIgnoredPool(ManagedMiner mc, string poolSimpleUrl, int timeMinutes)
    {
        //store dictionary per managed miner
        string url = poolSimpleUrl;
        url = url?.ToLower();
        if (url != null)
        {
            ignoredMiningPoolsDict.AddOrUpdate(mc.ID, new List<PoolEntry>() { new PoolEntry(url, timeMinutes) }, (key, list) =>
                {
                    var found = list.Find(x => x.GetUrl() == url);
                    if (found == null) list.Add(new PoolEntry(url, timeMinutes));
                    else
                    {
                        found.Touch(); //refresh it
                        found.SetDurationMinutes(timeMinutes);
                    }

                    return list;
                }
            );
        }
    }

    public string GetIgnoredPoolsText(ManagedMiner mc)
    {
        return string.Join(", ", GetIgnoredPoolsList(mc));
    }

    /// <summary>
    /// Failed-pool entries count only if either failed-pool setting is on and the miner's profile
    /// allows ignoring pools. Explicit entries count regardless of either. The set removes URLs
    /// that appear in both sets before sorting.
    /// </summary>
    public List<string> GetIgnoredPoolsList(ManagedMiner mc)
    {
        HashSet<string> names = new HashSet<string>(); //collect here all ignored minig pools
        //check failed mining
        if (configData.ProfitSwitchingSettings.IgnoreFailedPools || configData.ProfitSwitchingSettings.IgnoreOnFailedRestarts)
        {
            if (IgnoreMiningPools(mc))
            {
                List<PoolEntry> failedList;
                if (failedMiningPoolDict.TryGetValue(mc.ID, out failedList))
                {
                    lock (failedList)
                    {
                        foreach (PoolEntry ignoredMiningPool in failedList)
                        {
                            if (ignoredMiningPool.IsActive())
                            {
                                names.Add(ignoredMiningPool.GetUrl());
                            }
                        }
                    }
                }
            }
        }

        //check custom ignored mining pools
        List<PoolEntry> list;
        if (ignoredMiningPoolsDict.TryGetValue(mc.ID, out list))
        {
            foreach (PoolEntry ignoredMiningPool in list)
            {
                if (ignoredMiningPool.IsActive())
                {
                    names.Add(ignoredMiningPool.GetUrl());
                }
            }
        }

        List<string> result = new List<string>(names);
        result.Sort();
        return result;
    }

    /// <summary>
    /// When no effective profile is found, ignoring pools is treated as enabled.
    /// </summary>
    private bool IgnoreMiningPools(ManagedMiner mc)
    {
        ProfitProfile effectiveProfile = ObjectContainer.Get<IProfitProfileCM>().GetEffectiveProfile(mc.ProfitProfileId, mc.ProfitProfileType);
        return effectiveProfile == null || effectiveProfile.EnableIgnorePools;
    }
}
