/*
 * Keeps ConfigData's auto pool list free of duplicate URLs, using urlHash as an in-memory mirror
 * of the URLs already listed. The constructor rebuilds the list once. Pools whose coin has a class
 * other than None claim their URL first, and the other non-null pools fill URLs not yet taken.
 * CleanAutoPoolMatch removes pools matching a status, and Add appends only unseen URLs. urlHash
 * and data.AutoPoolList have to change together, which is why TotalCleanup resets both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.App.Shared.Pools
{
    public class AutoPoolManager : IAutoPoolManager
    {
        HashSet<string> urlHash = new HashSet<string>();
        ConfigData data = ObjectContainer.Get<ConfigData>();

        public AutoPoolManager()
        {
            RefreshAutoPoolList();
        }

        private void RefreshAutoPoolList()
        {
            try
            {
                // The rebuild works from a snapshot so the config list can be cleared and refilled
                // without enumerating it.
                var initial = GetAutoPoolListCopy();
                urlHash.Clear();
                var initialCount = initial.Count;
                var result = new List<SinglePool>();

                Logger.LogMessage("AutoPool List Size before cleanup = " + initialCount.ToString());

                // In the first pass, if two pools share a URL and only the later one has a known
                // coin class, the later one is kept.
                foreach (var pool in initial)
                {
                    if (pool?.CoinRef != null && pool.CoinRef.Class != Infrastructure.Components.Currency.CoinClass.None)
                    {
                        var poolKey = GetPoolHashKey(pool);
                        if (!urlHash.Contains(poolKey))
                        {
                            urlHash.Add(poolKey);
                            result.Add(pool);
                        }
                    }
                }
                // The second pass keeps every non-null pool whose URL the first pass did not
                // claim, preserving the original order within each pass.
                foreach (var pool in initial)
                {
                    if (pool != null)
                    {
                        var poolKey = GetPoolHashKey(pool);
                        if (!urlHash.Contains(poolKey))
                        {
                            urlHash.Add(poolKey);
                            result.Add(pool);
                        }
                    }
                }
                data.AutoPoolList.Clear();
                data.AutoPoolList.AddRange(result);

                Logger.LogMessage("AutoPool List Size after cleanup = " + data.AutoPoolList.Count.ToString());
                // Saving happens only for large shrinks: 5000 down to 3900 removes 1100 and saves,
                // while 900 removed does not.
                if (initialCount - data.AutoPoolList.Count > 1000)
                {
                    ObjectContainer.Get<IApplContext>().SaveConfig();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, StringLookup.cfb(-1010770534), false, true);
            }
        }


        public void TotalCleanup()
        {
            Logger.LogMessage("AutoPool List Size before cleanup = " + data.AutoPoolList.Count.ToString());
            urlHash = new HashSet<string>();
            data.AutoPoolList = new List<SinglePool>();
        }

        public void CleanAutoPoolMatch(PoolStatus poolStatus, MinerBase preferMiner )
        {
            var copy = GetAutoPoolListCopy();
            bool doCleanup = false;

            // The cap is 20 removals per call. The loop stops early as soon as no pool in the
            // shrinking copy matches.
            for (int i = 0; i < 20; i++)
            {
                var r = PoolMatcher.MatchPoolStatus(copy, poolStatus, preferMiner, false);
                if (r.Pool == null)
                {
                    break;
                }
                copy.Remove(r.Pool);
                urlHash.Remove(GetPoolHashKey(r.Pool));
                doCleanup = true;
            }

            if (doCleanup)
            {
                // The list is replaced only if something was removed; the removed URLs are dropped
                // from urlHash, so Add accepts them later.
                data.AutoPoolList = copy;
            }
        }


        /// <summary>
        /// HashSet.Add returns false for a URL already present, so a duplicate is ignored without
        /// touching the list.
        /// </summary>
        public void Add(SinglePool pool)
        {
            var url = GetPoolHashKey(pool);
            if (urlHash.Add(url))
            {
                data.AutoPoolList.Add(pool);
            }
        }

        /// <summary>
        /// Only the URL counts, so pools that differ in other fields but share a URL are treated as
        /// duplicates.
        /// </summary>
        private string GetPoolHashKey(SinglePool pool)
        {
            return pool.Url;
        }

        /// <summary>
        /// The returned list is new, so callers can add or remove entries freely, but the pool
        /// objects are the same instances as in the config.
        /// </summary>
        public List<SinglePool> GetAutoPoolListCopy()
        {
            return new List<SinglePool>(data.AutoPoolList);
        }

    }
}
