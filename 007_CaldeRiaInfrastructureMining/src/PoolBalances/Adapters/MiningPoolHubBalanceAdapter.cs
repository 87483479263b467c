/*
 * Reads one user's per-coin balances from a pool service that returns JSON, and turns them into
 * BalanceUserStats records. The constructor only sets the provider name and the API-key
 * requirement, so GetBalance holds all the work. GetBalance sends one request for every coin
 * balance. For each coin it finds in the Coins table, it also calls GetPayoutLastDay, which sends
 * a second request for that coin's recent credits. Each record's balance is the confirmed amount
 * plus the unconfirmed amount.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
	/// <summary>
	/// Adapter with no shared state between calls apart from the fixed Coins table, so each
	/// GetBalance call starts fresh.
	/// </summary>
	public class MiningPoolHubBalanceAdapter : PoolBalanceAdapterBase
	{
		#region Private Fields

		/// <summary>
		/// Maps a reported coin name to the name written into the stats. GetBalance lowercases the
		/// reported name before the lookup, so only lowercase keys can match. Several keys map to
		/// the same value.
		/// </summary>
		private Dictionary<string, string> Coins = new Dictionary<string, string>()
        {
            {EmbeddedStringResolver.LookupString(1883056141), EmbeddedStringResolver.LookupString(1883056135)},
            {EmbeddedStringResolver.LookupString(1883054118), EmbeddedStringResolver.LookupString(1883047576)},
            {EmbeddedStringResolver.LookupString(1883057875), EmbeddedStringResolver.LookupString(1883046711)},
            {EmbeddedStringResolver.LookupString(1883060190), EmbeddedStringResolver.LookupString(1883046747)},
            {EmbeddedStringResolver.LookupString(1883060173), EmbeddedStringResolver.LookupString(1883046232)},
            {EmbeddedStringResolver.LookupString(1883054326), EmbeddedStringResolver.LookupString(1883047414)},
            {EmbeddedStringResolver.LookupString(1883060199), EmbeddedStringResolver.LookupString(1883046611)},
            {EmbeddedStringResolver.LookupString(1883060126), EmbeddedStringResolver.LookupString(1883046611)},
            {EmbeddedStringResolver.LookupString(1883060107), EmbeddedStringResolver.LookupString(1883046611)},
            {EmbeddedStringResolver.LookupString(1883060132), EmbeddedStringResolver.LookupString(1883059794)},
            {EmbeddedStringResolver.LookupString(1883057806), EmbeddedStringResolver.LookupString(1883046978)},
            {EmbeddedStringResolver.LookupString(1883059800), EmbeddedStringResolver.LookupString(1883046962)},
            {EmbeddedStringResolver.LookupString(1883059827), EmbeddedStringResolver.LookupString(1883059813)},
            {EmbeddedStringResolver.LookupString(1883056918), EmbeddedStringResolver.LookupString(1883056992)},
            {EmbeddedStringResolver.LookupString(1883056467), EmbeddedStringResolver.LookupString(1883056812)},
            {EmbeddedStringResolver.LookupString(1883059819), EmbeddedStringResolver.LookupString(1883059718)},
            {EmbeddedStringResolver.LookupString(1883059725), EmbeddedStringResolver.LookupString(1883059775)},
            {EmbeddedStringResolver.LookupString(1883056961), EmbeddedStringResolver.LookupString(1883056987)},
            {EmbeddedStringResolver.LookupString(1883054279), EmbeddedStringResolver.LookupString(1883047240)},
            {EmbeddedStringResolver.LookupString(1883056149), EmbeddedStringResolver.LookupString(1883056239)},
            {EmbeddedStringResolver.LookupString(1883056644), EmbeddedStringResolver.LookupString(1883056657)},
            {EmbeddedStringResolver.LookupString(1883059749), EmbeddedStringResolver.LookupString(1883059926)},
            {EmbeddedStringResolver.LookupString(1883059932), EmbeddedStringResolver.LookupString(1883059919)},
            {EmbeddedStringResolver.LookupString(1883059955), EmbeddedStringResolver.LookupString(1883056501)},
            {EmbeddedStringResolver.LookupString(1883059944), EmbeddedStringResolver.LookupString(1883056501)},
            {EmbeddedStringResolver.LookupString(1883059843), EmbeddedStringResolver.LookupString(1883056501)},
            {EmbeddedStringResolver.LookupString(1883059897), EmbeddedStringResolver.LookupString(1883046395)},
            {EmbeddedStringResolver.LookupString(1883059881), EmbeddedStringResolver.LookupString(1883046823)},
            {EmbeddedStringResolver.LookupString(1883056163), EmbeddedStringResolver.LookupString(1883056191)},
            {EmbeddedStringResolver.LookupString(1883059547), EmbeddedStringResolver.LookupString(1883046556)},
            {EmbeddedStringResolver.LookupString(1883056695), EmbeddedStringResolver.LookupString(1883049293)},
            {EmbeddedStringResolver.LookupString(1883057893), EmbeddedStringResolver.LookupString(1883047069)},
            {EmbeddedStringResolver.LookupString(1883057897), EmbeddedStringResolver.LookupString(1883057816)},
            {EmbeddedStringResolver.LookupString(1883059574), EmbeddedStringResolver.LookupString(1883049608)},
            {EmbeddedStringResolver.LookupString(1883059578), EmbeddedStringResolver.LookupString(1883046158)}
        };
		#endregion

		#region Constructors

		/// <summary>
		/// Passes the service type to the base class, then sets the display name and marks the
		/// adapter as needing an API key.
		/// </summary>
		public MiningPoolHubBalanceAdapter() : base(OnlineServiceType.BalanceMiningPoolHub)
		{
			#region Code

			this.ProviderName = EmbeddedStringResolver.LookupString(1883055157);
			this.SetRequiresApiKey(true);

			#endregion
		}

		#endregion
		#region Public Methods
		
		/// <summary>
		/// Returns one stats entry for each coin in the response. If no key is usable or the
		/// request returns null, the list is empty. This method has no try/catch, so any exception
		/// from the request or from reading the response reaches the caller.
		/// </summary>
		public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
		{
			#region Variable Declaration

			string coin;
            BalanceUserStats stats;
			string apiKey = poolBalanceUser.ApiKey;
			// An empty ApiKey falls back to the User field, so a user can put the key in either
			// field.
			if (String.IsNullOrEmpty(apiKey))
			{
				apiKey = poolBalanceUser.User;
			}
			// Neither field holds a key, so no request is sent.
			if (String.IsNullOrEmpty(apiKey))
			{
				return new List<BalanceUserStats>();
			}
            List<BalanceUserStats> balanceStats = new List<BalanceUserStats>();

            #region Code

            var json = BalanceAdapterHelper.GetJson(String.Format(EmbeddedStringResolver.LookupString(1883059564), apiKey));
            if (json != null)
            {
                foreach (var current in json.getuserallbalances.data)
                {
                    coin = current.coin;
                    double confirmed = current.confirmed;
                    double unconfirmed = current.unconfirmed;
                    // The raw coin name is used for both name fields at first. Coins missing from
                    // the table keep that name and get no payout request.
                    stats = new BalanceUserStats(coin, poolBalanceUser.Label, coin);

                    if (this.Coins.ContainsKey(coin.ToLower()))
                    {
                        // If the helper reports that it did not apply the mapped name, the mapped
                        // value is written as the short name directly.
                        if (!BalanceAdapterHelper.UpdateCoinName(this.Coins[coin.ToLower()], stats))
                        {
                            stats.CoinShortName = this.Coins[coin.ToLower()];
                        }
                        // Sends one extra request for each mapped coin, so a response with many
                        // known coins costs many requests.
                        stats.PayoutLastDay = GetPayoutLastDay(apiKey, coin);
                    }

                    // Pending funds count toward the total, so 0.5 confirmed and 0.2 unconfirmed
                    // give a balance of 0.7.
                    stats.Balance = (confirmed + unconfirmed);
                    balanceStats.Add(stats);
                }
            }
            #endregion Code

            #endregion Variable Declaration

            return balanceStats;
		}

		#endregion
		#region Private Methods
		/// <summary>
		/// Called with the same key that GetBalance used, passed in as userId. Returns 0 when
		/// nothing qualifies or when anything fails.
		/// </summary>
		private double GetPayoutLastDay(string userId, string coin)
		{
			#region Variable Declaration

			double payout = 0;

			#region Code

			try
			{

				var json = BalanceAdapterHelper.GetJson(String.Format(EmbeddedStringResolver.LookupString(1883059689), coin, userId));
				if (json != null)
				{
					// Each qualifying credit overwrites payout rather than adding to it. If
					// credits of 0.1 and then 0.3 both qualify, the result is 0.3.
					foreach (var exchange in json.getdashboarddata.data.recent_credits)
					{
						string note = exchange.coin;
						string createdDate = exchange.created_at;
                        // A credit counts only if its coin text contains the marker, its date
                        // parses in the exact format as UTC, and it is less than 24 hours old.
                        // Entries with a null coin or an unparsable date are skipped.
                        if (note != null && note.Contains(EmbeddedStringResolver.LookupString(1883059204)) && DateTime.TryParseExact(createdDate, EmbeddedStringResolver.LookupString(1883059208), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime date) && date.AddHours(24) > DateTime.UtcNow)
                        {
							payout = exchange.amount;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Logs the failure and returns whatever payout held at that point, so an error
				// before any match yields 0.
				Logger.LogException(ex, false, null, false, true);
			}

			#endregion Code

			#endregion Variable Declaration

			return payout;
		}
		#endregion
	}
}
