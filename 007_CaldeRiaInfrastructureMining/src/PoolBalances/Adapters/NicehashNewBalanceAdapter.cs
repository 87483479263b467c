/*
 * Reads a Nicehash balance for one configured user and picks one of two remote APIs by the form of
 * the user string. A user containing a dash takes the v2 route. The server time is fetched first
 * and passed, along with the two keys, to NicehashCryptoHelper, and the available BTC payment
 * amount becomes the balance. Any other user is treated as an address on the older stats endpoint,
 * where current plus pending form the balance.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class NicehashNewBalanceAdapter : PoolBalanceAdapterBase
    {
        public NicehashNewBalanceAdapter() : base(Intelligence.OnlineServiceType.PoolBalanceNicehashNew)
        {
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            List<BalanceUserStats> bal = new List<BalanceUserStats>();
            // A null or empty user yields an empty list rather than a failed entry.
            if (!string.IsNullOrEmpty(poolBalanceUser.User))
            {
                BalanceUserStats bus = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);
                if (poolBalanceUser.User.Contains("-"))
                {
                    using WebClient wc = new WebClient();
                    // The request timestamp comes from the server clock, not the local one. An
                    // empty reply skips the v2 call and flags failure.
                    string timeStr = wc.DownloadString("https://api2.nicehash.com/api/v2/time");
                    if (!string.IsNullOrEmpty(timeStr))
                    {
                        dynamic time = JObject.Parse(timeStr);
                        long timeLong = time.serverTime;
                        string usr = poolBalanceUser.User;
                        string apiKey = poolBalanceUser.ApiKey;
                        string apiKey2 = poolBalanceUser.ApiKey2;
                        var cryptoHelper = new NicehashCryptoHelper("https://api2.nicehash.com", usr, apiKey, apiKey2);
                        dynamic dash = JObject.Parse(cryptoHelper.Get("/main/api/v2/mining/rigs2", true, timeLong.ToString()));
                        bus.Balance = (double)dash.btcPaymentData.available;
                    }
                    else
                        bus.IsFailure = true;
                }
                else
                {
                    dynamic dash = BalanceAdapterHelper.GetJson($"https://api.nicehash.com/api?method=stats.provider.ex&addr={poolBalanceUser.User}");
                    if (dash != null)
                    {
                        double current = (double)dash.current;
                        double pending = (double)dash.pending;

                        // For example, current 0.002 and pending 0.0005 give a balance of 0.0025.
                        bus.Balance = current + pending;
                    }
                    else
                    {
                        // A null response still adds the entry to the list, only marked as failed.
                        bus.IsFailure = true;
                    }
                }
                bal.Add(bus);
            }
            return bal;
        }
    }
}
