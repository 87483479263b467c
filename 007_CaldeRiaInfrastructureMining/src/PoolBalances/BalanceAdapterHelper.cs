/*
 * Fetches a pool's per-user balance JSON and maps it into BalanceUserStats, matching the reported
 * currency against the registered coin store. GetYiimpStats downloads through GetJson, which
 * passes the raw text to GetJsonString. The parsed result is read dynamically, so absent fields
 * keep their defaults. The Update methods copy a FindCoin match onto an entry.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances
{
	public class BalanceAdapterHelper
	{
		public static List<BalanceUserStats> GetYiimpStats(string apiUrl, BalanceUser poolBalanceUser, string defaultCoinShortName, string userAgent = null)
		{
			List<BalanceUserStats> list = new List<BalanceUserStats>();
			// An empty user yields an empty list, so callers get either zero entries or exactly
			// one.
			if (!string.IsNullOrEmpty(poolBalanceUser.User))
			{
				BalanceUserStats entry = new BalanceUserStats(poolBalanceUser, defaultCoinShortName);
				// The user is inserted into apiUrl with string.Format, so the template must carry
				// the placeholder.
				dynamic jsonString = BalanceAdapterHelper.GetJson(string.Format(apiUrl, poolBalanceUser.User), userAgent);
				if (jsonString != null)
				{
					if (jsonString.confirmed != null)
					{
						entry.Balance = (double)jsonString.confirmed;
					}
					if (jsonString.unconfirmed != null)
					{
						entry.Pending = (double)jsonString.unconfirmed;
					}
					if (jsonString.paid24h != null)
					{
						entry.PayoutLastDay = (double)jsonString.paid24h;
					}
					UpdateCoinShortName((string)jsonString.currency, entry);
				}
				else
				{
					// A null result from empty or whitespace content marks the entry failed, but
					// the entry is still returned.
					entry.IsFailure = true;
				}
				list.Add(entry);
			}
			return list;
		}

		public static dynamic GetJson(string url, string userAgent = null)
		{
			return BalanceAdapterHelper.GetJsonString(new WebDownloader(url, userAgent).GetString(true));
		}

		public static dynamic GetJsonString(string content)
		{
			if (!string.IsNullOrWhiteSpace(content))
			{
				JToken jToken = JToken.Parse(content);
				// An array is reduced to its first element, and an empty array becomes an empty
				// object, so field reads give nulls rather than a null result.
				if (jToken.Type == JTokenType.Array)
				{
					if (!jToken.HasValues)
					{
						return new JObject();
					}
					return (jToken as JArray)[0];
				}
				return jToken;
			}
			return null;
		}

		internal static CoinBase FindCoin(string coinName)
		{
			ICoinStore coinStore = ObjectContainer.Get<ICoinStore>();
			if (coinStore != null)
			{
				return coinStore.GetAnyCoinByName(coinName);
			}
			return null;
		}

		public static bool UpdateCoinName(string coinName, BalanceUserStats entry)
		{
			CoinBase coinBase = BalanceAdapterHelper.FindCoin(coinName);
			// With no coin store or no match, the entry is left untouched.
			if (coinBase == null)
			{
				return false;
			}
			entry.CoinShortName = coinBase.ShortName;
			entry.Name = coinBase.Name;
			return true;
		}

		public static bool UpdateCoinShortName(string coinName, BalanceUserStats entry)
		{
			CoinBase coinBase = BalanceAdapterHelper.FindCoin(coinName);
			if (coinBase == null)
			{
				return false;
			}
			entry.CoinShortName = coinBase.ShortName;
			return true;
		}

		public BalanceAdapterHelper()
		{
		}
	}
}
