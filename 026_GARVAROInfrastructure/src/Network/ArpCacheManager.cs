/*
 * Keeps a thread-safe copy of the ARP table from ArpCache and answers MAC lookups by IP address
 * text from that copy. PossibleRun refreshes the copy only when its TimedBlocker lets the call
 * pass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GARVARO.Infrastructure.Network
{
    public class ArpCacheManager : Singleton<ArpCacheManager>
    {
        static readonly string MAC_DELIMITER = ResourceStrings.GetString(-280873338);
        static readonly string WAKE_ON_LAN_DELIMITER = ResourceStrings.GetString(-280874285);

        public ArpCacheManager()
        {
        }

        ArpCache _cache = new ArpCache();
        TimedBlocker _updateBlocker = new TimedBlocker(1, 0);

        ConcurrentDictionary<string, string> _table = new ConcurrentDictionary<string, string>();

        public void PossibleRun()
        {
            if (_updateBlocker.TryPass())
            {
                try
                {
                    var systemArpTable = _cache.GetTable();
                    // The old table is dropped before refilling, so addresses that have gone from
                    // the system table disappear here too.
                    _table.Clear();
                    
                    foreach (var pair in systemArpTable)
                    {
                        string data = pair.Value;
                        data = data.Replace(MAC_DELIMITER, string.Empty).Replace(WAKE_ON_LAN_DELIMITER, string.Empty);

                        // Only values that are exactly 12 characters once both delimiters are
                        // stripped are kept. They are rebuilt as six two-character groups joined
                        // by MAC_DELIMITER, so 12 characters give 6 groups and 5 delimiters.
                        if (data.Length == 12)
                        {
                            data = string.Concat(data[0], data[1], MAC_DELIMITER, data[2], data[3], MAC_DELIMITER, data[4], data[5], MAC_DELIMITER, data[6], data[7], MAC_DELIMITER, data[8], data[9], MAC_DELIMITER, data[10], data[11]);
                            _table.TryAdd(pair.Key, data);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, null);
                }
            }
        }

        public string GetMacForIp(string ip)
        {
            if (!string.IsNullOrEmpty(ip))
            {
                _table.TryGetValue(ip, out var res);
                // res is null when the address is not in the table.
                return res;
            }

            return null;
        }
    }
}
