/*
 * Fetches one miner's balance from the Mining Dutch pool API and returns it as a one-item list of
 * stats, or an empty list. The coin comes from the user's label when it matches a known symbol,
 * otherwise from the supplied default symbol. That symbol maps to the pool path used in the
 * request URL. A null JSON response marks the stat as failed rather than throwing.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
	public class MiningDutchBalanceAdapter : PoolBalanceAdapterBase
	{
		/// <summary>
		/// Maps upper-case coin symbols to the pool path segment in the request URL. Lookups are
		/// case-sensitive, which is why the label is upper-cased before the lookup.
		/// </summary>
		private Dictionary<string, string> cryptoDictionary = new Dictionary<string, string>() {
					{ "XMR", "monero" },
					{ "IXC", "ixcoin/dsf46sdgfd" },
					{ "LTC", "litecoin" },
					{ "KMD", "komodo" },
					{ "XVC", "xvc" },
					{ "FTC", "feathercoin" },
					{ "BLK", "blackcoin" },
					{ "YOC", "yocoin" },
					{ "IOP", "iop" },
					{ "GEO", "geo" },
					{ "ETH", "ethereum" },
					{ "PPC", "ppcoin" },
					{ "ERC", "europecoin" },
					{ "UIS", "unitus" },
					{ "ITC", "itc" },
					{ "FLO", "flo" },
					{ "EXP", "exponential" },
					{ "MEC", "megacoin" },
					{ "MAX", "maxcoin" },
					{ "UNO", "unobtanium" },
					{ "BST", "boststock" },
					{ "NVC", "novacoin" },
					{ "DOT", "dotcoin" },
					{ "THC", "thc" },
					{ "RDD", "reddcoin" },
					{ "QBK", "qbk" },
					{ "BQC", "bqc" },
					{ "XC", "xcurrency" },
					{ "UDC", "udc" },
					{ "BRC", "brickcoin" },
					{ "CURE", "cure" },
					{ "MNX", "monetaverde" },
					{ "EXG", "exgcoin" },
					{ "INKX", "inkx" },
					{ "NMC", "namecoin" },
					{ "DASH", "darkcoin" },
					{ "XPM", "primecoin" },
					{ "FRC", "freicoin" },
					{ "NRB", "nerdcoin" },
					{ "USC", "uscoin" },
					{ "GLD", "goldcoin" },
					{ "CAT", "catcoin" },
					{ "BTC", "bitcoin" },
					{ "DVC", "dvcoin" },
					{ "DOGE", "dogecoin" },
					{ "STR", "stor" }
				};

		public MiningDutchBalanceAdapter()
			: base(OnlineServiceType.MiningDutch)
		{

		}

		public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
		{
			List<BalanceUserStats> result = new List<BalanceUserStats>();

			// The label wins over the default: a label of "ltc" becomes "LTC" and selects path
			// "litecoin". If neither the label nor the default matches a key, nothing is fetched
			// and the empty list is returned.
			if (!string.IsNullOrEmpty(poolBalanceUser.Label) && cryptoDictionary.TryGetValue(poolBalanceUser.Label.ToUpper(), out string path))
				defaultCoinShortName = poolBalanceUser.Label.ToUpper();
			else if (string.IsNullOrEmpty(defaultCoinShortName) || !cryptoDictionary.TryGetValue(defaultCoinShortName, out path))
				return result;

			// An empty user name yields an empty list even when the coin resolved.
			if (!string.IsNullOrEmpty(poolBalanceUser.User))
			{
				BalanceUserStats stat = new BalanceUserStats(defaultCoinShortName, poolBalanceUser.Label, defaultCoinShortName);
				string url = string.Format("http://api.mining-dutch.nl/v1/pools/{0}/miners/{1}", path, poolBalanceUser.User);
				if (!string.IsNullOrEmpty(url))
				{
					dynamic jsonResult = BalanceAdapterHelper.GetJson(string.Format(url, "stats"));
					if (jsonResult != null)
					{
						stat.Balance = jsonResult.stats[EmbeddedStringResolver.LookupString(1883048284)].balance;
					}
					else
					{
						stat.IsFailure = true;
					}
				}
				// Runs for failed stats too, so every returned stat gets its coin name updated.
				BalanceAdapterHelper.UpdateCoinName(defaultCoinShortName, stat);
				result.Add(stat);
			}

			return result;
		}
	}
}
