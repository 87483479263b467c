/*
 * Fills an IP-to-MAC map from the ArpCache table on Refresh, which runs only when
 * refreshBlocker.TryPass succeeds, and FindMac answers from that map.
 */
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Network;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

internal sealed class ArpResolver
{
    ArpCache arpCache = new ArpCache();
    TimedBlocker refreshBlocker = new TimedBlocker(1);
    ConcurrentDictionary<string, string> macByIp = new ConcurrentDictionary<string, string>(); //ip -> mac
    /// <summary>
    /// Refresh cache
    /// </summary>
    public void Refresh()
    {
        if (refreshBlocker.TryPass())
        {
            try
            {
                // If GetTable throws, the exception is logged and the previous entries stay.
                var observedArp = arpCache.GetTable();
                // Clearing first drops addresses missing from the new table.
                macByIp.Clear();
                foreach (var entry in observedArp)
                    macByIp.TryAdd(entry.Key, entry.Value);
            }
            catch (Exception ex) { Logger.LogException(ex); }
        }
    }

    /// <summary>
    /// Returns cached MAC or null if missing.
    /// </summary>
    public string FindMac(string ip)
    {
        if (!string.IsNullOrEmpty(ip))
        {
            string mac;
            // An unknown IP leaves mac null, so null is returned.
            macByIp.TryGetValue(ip, out mac);
            return mac;
        }
        else
            return null;
    }

}
