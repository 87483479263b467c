using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CaldeRia.Components.ProfitSwitching.Pools;
using GARVARO.Infrastructure;

namespace CaldeRia.ResourceAccess.Data.Log
{
    /// <summary>
    /// Appends each ranking to ProfitSwitching.log in the local data folder: the time, the stage,
    /// and the pools in order with their profit.
    /// </summary>
    public class SwitchReporter
    {
        private static readonly object sync = new object();

        public void AppendHistoryEntry(string stage, List<PoolProfit> pools, bool includeProfit)
        {
            string line = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture) + " " + stage + ": " +
                string.Join("; ", pools.Select(p => p.Pool.GetDescription() + (includeProfit ? " " + p.Profit.ToString("G6", CultureInfo.InvariantCulture) + " BTC/day" : string.Empty)));
            try
            {
                lock (sync)
                {
                    File.AppendAllText(Path.Combine(ObjectContainer.Get<IStorageManager>().GetLocalDataPath(), "ProfitSwitching.log"), line + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "SwitchReporter");
            }
        }
    }
}
