/*
 * Fetches one pool user's confirmed balance, unconfirmed amount and last-day payout from a pool's
 * JSON API and returns them in a list of at most one stats entry. An empty user name yields an
 * empty list, and a null response yields an entry marked as failed.
 */
using System.Threading;

using CaldeRia.Infrastructure.Components.PoolBalances;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class IceminingBalanceAdapter : PoolBalanceAdapterBase
    {
        public IceminingBalanceAdapter() : base(@"iceming.cloud")
        { }

        public override System.Collections.Generic.List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            var ret = new System.Collections.Generic.List<BalanceUserStats>();
            // Users without a name are skipped, so the returned list stays empty.
            if (!string.IsNullOrEmpty(poolBalanceUser.User))
            {
                var stats = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);
                // Pauses one second before every request this adapter makes.
                Thread.Sleep(1000);
                var json = BalanceAdapterHelper.GetJson(string.Format(@"http://www.iceming.cloud/api.php?page=api&action=getuserstatus&address={0}",
                    poolBalanceUser.User), null);
                if (json != null)
                {
                    // Each field is copied only when the response contains it, so absent fields
                    // keep whatever the stats constructor set.
                    if ((json.confirmed_balance != null))
                    {
                        stats.Balance = (double) json.confirmed_balance;
                    }
                    
                    if ((json.unconfirmed_balance != null))
                    {
                        stats.Pending = (double) json.unconfirmed_balance;
                    }

                    if ((json.payout_last_day != null))
                    {
                        stats.PayoutLastDay = (double) json.payout_last_day;
                    }
                    
                    // The reported currency goes to the helper along with the stats, which may
                    // replace the default coin short name.
                    BalanceAdapterHelper.UpdateCoinShortName((string) json.currency, stats);
                }
                else
                {
                    // A null response still produces an entry, flagged as a failure rather than
                    // dropped.
                    stats.IsFailure = true;
                }
          
                ret.Add(stats);
            }
      
            return ret;
        }
    }
}
