/*
 * Collects per-server mining balances for one user from a pool's JSON API and turns them into
 * balance statistics. GetUserBalances fetches the miner's server list and makes one
 * BalanceUserStats per server. Where serverCoinNames resolves the server to a coin known to the
 * ICoinStore, it fills in the coin names and calls GetPayoutLastDay, which makes a second request
 * to the payout endpoint for that server. The name table is the only state, and it is read-only
 * after construction.
 */
using CaldeRia.Components;
using CaldeRia.Components.PoolBalances;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

/// <summary>
/// Balance provider whose results depend on the static server-to-coin table below plus two HTTP
/// endpoints queried per call.
/// </summary>
internal sealed class BalanceFetcher : PoolBalanceProviderBase
{
    /// <summary>
    /// Maps server names as the API reports them to a coin name for ICoinStore.GetAnyCoinByName.
    /// Keys use the default case-sensitive comparer, so several casings are listed. The collection
    /// initializer calls Add, so a repeated key throws ArgumentException when an instance is
    /// created.
    /// </summary>
    private Dictionary<string, string> serverCoinNames = new Dictionary<string, string>()
    {
        {"Bpool", "Bpool"},

        {"BS/SHA256", "Блюскай совместно"},
        {"Bpool.io", "Bpool"},

        {"FairPool", "fairpool"},
        {"FairPoolTest", "fairpool"},
        {"FairPool.xyz", "fairpool"},

        {"MinerSpool", "MinerSpool"},

        {"Maxhash", "MaxHash"},
        {"maxhash.io", "MaxHash"},
        {"maxhash", "MaxHash"},
        {"maxhash-us", "MaxHash"},
        {"maxhash-eu", "MaxHash"},
        {"maxhash-au", "MaxHash"},
        {"MaxHash", "MaxHash"},

        {"[btc.ss.poolin.com]PPS[$0.0500]", "Poolin.com"},
        {"[btc.poolin.com]PPS+[$0.0242]", "Poolin.com"},
        {"[btc.ss.poolin.com]PPS+[$0.0500]", "Poolin.com"},
        {"[btc.poolin.com]PPLNS", "Poolin.com"},
        {"[btc.ss.poolin.com]PPS[$0.0242]", "Poolin.com"},
        {"[btc.poolin.com]PPS[$0.0242]", "Poolin.com"},
        {"[btc.ss.poolin.com]PPS+[$0.0242]", "Poolin.com"},
        {"[btc.ss.poolin.com]PPLNS", "Poolin.com"},
        {"[btc.poolin.com]PPS[$0.0500]", "Poolin.com"},
        {"[btc.poolin.com]PPS+BCH[$0.0242]", "Poolin.com"},
        {"[btc.poolin.com]PPS[$0.0540]", "Poolin.com"},
        {"[btc.poolin.com]PPS+", "Poolin.com"},

        {"Poolin.com", "Poolin.com"},

        {"Yiimp.ccminer.org/algo/lyra2v2", "Zpool"},
        {"Yiimp.ccminer.org/algo/drop", "Zpool"},
        {"Yiimp.ccminer.org/algo/c11", "Zpool"},
        {"Yiimp.ccminer.org/algo/m7m", "Zpool"},
        {"Yiimp.ccminer.org/algo/lyra2", "Zpool"},
        {"Yiimp.ccminer.org/algo/bitcore", "Zpool"},
        {"Yiimp.ccminer.org/algo/nist5", "Zpool"},
        {"Yiimp.ccminer.org/algo/x11", "Zpool"},
        {"Yiimp.ccminer.org/algo/scrypt", "Zpool"},
        {"Yiimp.ccminer.org/algo/myr-gr", "Zpool"},
        {"Yiimp.ccminer.org/algo/hex", "Zpool"},
        {"Yiimp.ccminer.org/algo/x17", "Zpool"},
        {"Yiimp.ccminer.org/algo/quark", "Zpool"},
        {"Yiimp.ccminer.org/algo/phi", "Zpool"},
        {"Yiimp.ccminer.org/algo/qubit", "Zpool"},
        {"Yiimp.ccminer.org/algo/allium", "Zpool"},
        {"Yiimp.ccminer.org/algo/neoscrypt", "Zpool"},
        {"Yiimp.ccminer.org/algo/skein", "Zpool"},
        {"Yiimp.ccminer.org/algo/timetravel", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Newbie Zone", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash]Soloking", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash]GDCC Host", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash]Ahashpool", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Solo High Diff", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Solo Diff 32", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash]Treble's Mining Co", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Backup (Lm2)", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Snark", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash]BleepinComputer", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Newbie Zone Testpool", "Zpool"},
        {"[yiimp.ccminer.org/algo/equihash] Backup", "Zpool"},
        {"yiimp.ccminer.org/algo/groestl", "Zpool"},
        {"yiimp.ccminer.org/algo/keccak", "Zpool"},
        {"yiimp.ccminer.org/algo/blake", "Zpool"},
        {"yiimp.ccminer.org/algo/sha256", "Zpool"},
        {"yiimp.ccminer.org/algo/whirlpoolx", "Zpool"},
        {"yiimp.ccminer.org/algo/luffa", "Zpool"},
        {"yiimp.ccminer.org/algo/skunk", "Zpool"},
        {"yiimp.ccminer.org/algo/bastion", "Zpool"},
        {"yiimp.ccminer.org/algo/sia", "Zpool"},
        {"yiimp.ccminer.org/algo/sib", "Zpool"},
        {"yiimp.ccminer.org/algo/renesis", "Zpool"},
        {"yiimp.ccminer.org/algo/bmw512", "Zpool"},
        {"yiimp.ccminer.org/algo/scryptn2", "Zpool"},
        {"yiimp.ccminer.org/algo/blake2b", "Zpool"},
        {"yiimp.ccminer.org/algo/c16", "Zpool"},
        {"yiimp.ccminer.org/algo/cryptonightv7", "Zpool"},
        {"yiimp.ccminer.org/algo/equihash", "Zpool"},
        {"Yiimp.ccminer.org/algo/argon2", "Zpool"},

        {"yiimp.ccminer.org/algo/cryptonight", "Zpool"},
        {"yiimp.ccminer.org/algo/cryptonaut", "Zpool"},
        {"yiimp.ccminer.org/algo/x16r", "Zpool"},
        {"yiimp.ccminer.org/algo/vitalium", "Zpool"},
        {"yiimp.ccminer.org/algo/bcd", "Zpool"},
        {"yiimp.ccminer.org/algo/odocrypt", "Zpool"},
        {"yiimp.ccminer.org/algo/argon2d500", "Zpool"},
        {"yiimp.ccminer.org/algo/hsr", "Zpool"},
        {"yiimp.ccminer.org/algo/x17r", "Zpool"},
        {"yiimp.ccminer.org/algo/ethash", "Zpool"},

        {"jpool-eu2", "jpool"},
        {"jpool-asia", "jpool"},
        {"jpool-asia2", "jpool"},
        {"jpool-eu", "jpool"},

        {"[ss]Pool2-eu3.nanopool.org", "Nanopool"},
        {"[ss]Pool2-asia1.nanopool.org", "Nanopool"},
        {"[ss]Pool2-asia2.nanopool.org", "Nanopool"},
        {"Pool2-cn2.nanopool.org", "Nanopool"},
        {"[ss]Pool2-de1.nanopool.org", "Nanopool"},
        {"Pool2-asia2.nanopool.org", "Nanopool"},
        {"[ss]Pool2-cn2.nanopool.org", "Nanopool"},
        {"[ss]Pool2-us1.nanopool.org", "Nanopool"},
        {"Pool2-eu3.nanopool.org", "Nanopool"},
        {"Pool2-asia1.nanopool.org", "Nanopool"},
        {"[ss]Pool2-eu2.nanopool.org", "Nanopool"},
        {"[ss]Pool2-eu1.nanopool.org", "Nanopool"},
        {"Pool2-us1.nanopool.org", "Nanopool"},
        {"Pool2-ru1.nanopool.org", "Nanopool"},
        {"Pool2-eu2.nanopool.org", "Nanopool"},
        {"Pool2-eu1.nanopool.org", "Nanopool"},
        {"[ss]Pool2-hk1.nanopool.org", "Nanopool"},
        {"Pool2-jp1.nanopool.org", "Nanopool"},
        {"Pool2-hk1.nanopool.org", "Nanopool"},
        {"Pool2-ca1.nanopool.org", "Nanopool"},
        {"[ss]Pool2-jp1.nanopool.org", "Nanopool"},
        {"Pool2-de1.nanopool.org", "Nanopool"},
        {"[ss]Pool2-ru1.nanopool.org", "Nanopool"},
        {"pool2.nanopool.org", "Nanopool"},
        {"XMC", "Nanopool"},
        {"BTG", "Nanopool"},
        {"EGAZ", "Nanopool"},
        {"FOCUS", "Nanopool"},
        {"GO", "Nanopool"},
        {"ETC", "Nanopool"},
        {"VIC", "Nanopool"},
        {"ARG", "Nanopool"},
        {"LYNX", "Nanopool"},
        {"BITZ", "Nanopool"},
        {"CRB", "Nanopool"},
        {"UBIQ", "Nanopool"},
        {"STR", "Nanopool"},
        {"HUSH", "Nanopool"},
        {"XMR", "Nanopool"},
        {"ZCL", "Nanopool"},
        {"ETH", "Nanopool"},
        {"CLO", "Nanopool"}
    };
    /// <summary>
    /// Passes OnlineServiceType.BalancesExt to the base provider; no other setup is needed.
    /// </summary>
    public BalanceFetcher() : base(OnlineServiceType.BalancesExt)
    {
    }

    /// <summary>
    /// Returns one entry per server in the response, including servers with no coin match; a null
    /// response yields an empty list.
    /// </summary>
    public override List<BalanceUserStats> GetUserBalances(BalanceUser user, string group)
    {
        List<BalanceUserStats> result = new List<BalanceUserStats>();

        // The response is dynamic, so a missing member such as minerserverinfo or data throws at
        // runtime; nothing in this method catches it, so the exception reaches the caller.
        dynamic response = BalanceAdapterHelper.GetJson(string.Format("https://api.minerpool.org/minerinfo?miner={0}", user.User));

        if (response != null)
        {
            foreach (dynamic server in response.minerserverinfo.data)
            {
                string serverName = server.SERVER_NAME;
                // UNPAID and CONVERTED are converted to double through dynamic binding; a value
                // that cannot be converted throws here.
                double unpaid = server.UNPAID;
                double converted = server.CONVERTED;

                BalanceUserStats stats = new BalanceUserStats(serverName, user.Label, group);

                // The server name is looked up as given, else lower-cased. The original server name
                // is still used for the stats entry and the payout query.
                string serverKey = serverCoinNames.ContainsKey(serverName) ? serverName : serverName.ToLower();
                // Example: "MAXHASH-EU" is not a key, so "maxhash-eu" is tried, which maps to
                // "MaxHash". "Maxhash" matches as given.
                if (serverCoinNames.ContainsKey(serverKey))
                {
                    CoinBase coin = ObjectContainer.Get<ICoinStore>().GetAnyCoinByName(serverCoinNames[serverKey]);

                    // An unknown coin leaves CoinShortName, Name and PayoutLastDay at their
                    // defaults, and no payout request is made.
                    if (coin != null)
                    {
                        stats.CoinShortName = coin.ShortName;
                        stats.Name = coin.Name;
                        // Costs one extra HTTP request per matched server.
                        stats.PayoutLastDay = GetPayoutLastDay(user.User, serverName);
                    }
                }

                // Set for every server, matched or not, e.g. unpaid 0.5 plus converted 0.25 gives
                // 0.75.
                stats.Balance = unpaid + converted;

                result.Add(stats);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the PAYMENT of the last qualifying item in response order, not a sum; it returns 0
    /// when nothing qualifies or the response is null.
    /// </summary>
    private double GetPayoutLastDay(string user, string serverName)
    {
        double payoutAmount = 0;

        try
        {
            // The placeholders are swapped in the format string: {1} is the user and {0} is the
            // server name.
            dynamic response = BalanceAdapterHelper.GetJson(string.Format("https://api.minerpool.org/payout?miner={1}&server={0}", serverName, user));

            if (response != null)
            {
                foreach (dynamic payout in response.payouts.data.items)
                {
                    string payoutId = payout.ID;
                    string timeReceived = payout.TIME_RECV;
                    DateTime received;

                    // An item qualifies only if its ID is non-null and contains a space, and
                    // TIME_RECV parses exactly as "yyyy-MM-d H:m:s". That format needs a two-digit
                    // month but allows single-digit day, hour, minute and second. The parsed time
                    // plus 24 hours must also be later than DateTime.UtcNow.
                    if (payoutId != null && payoutId.Contains(" ") && DateTime.TryParseExact(timeReceived, "yyyy-MM-d H:m:s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out received) && received.AddHours(24) > DateTime.UtcNow)
                    {
                        // Overwrites rather than adds, so matching payments of 0.1 then 0.2 give
                        // 0.2.
                        payoutAmount = payout.PAYMENT;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged. If a later item throws after an earlier one matched, the
            // earlier PAYMENT is still returned.
            Logger.LogException(ex);
        }

        return payoutAmount;
    }
}
