/*
 * Supplies online-service data for a miner. It returns a cached, always-empty service-stats list,
 * fetches a response per item listed by statsStore.cke through HTTP posts, and reports revenue per
 * day based on the worker name. UpdateBalances writes into statsStore through ckf, and
 * GetMyRevenuePerDay queries it through ckd.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;

internal sealed class OnlineServiceStatsProvider : OnlineServiceBase
{
	private LazyCache<List<OnlineServiceEntry>> serviceStatsCache;

	private Dictionary<string, string> requestKeys;

	private MiningStatsStore statsStore;

	public override List<OnlineServiceEntry> GetServiceStats()
	{
		// The cache builds its value with CreateServiceStats, which always yields an empty list.
		return serviceStatsCache.Get(CreateServiceStats, false);
	}

	private List<OnlineServiceEntry> CreateServiceStats()
	{
		return new List<OnlineServiceEntry>();
	}

	private string QueryService(string key)
	{
		new HttpRequestHelper();
		// An indexer lookup is used, so a key with no entry in requestKeys throws
		// KeyNotFoundException.
		return ConnectionAbstractionFactory.CreateWebFull(0, true, false).UploadString(StringLookup.cfb(-1010776428), StringLookup.cfb(-1010776409) + requestKeys[key]);
	}

	private void UpdateBalances()
	{
		foreach (string item in statsStore.cke())
		{
			// The try sits inside the loop, so a failing item is logged and the remaining items
			// are still processed.
			try
			{
				new HttpRequestHelper();
				string text = ConnectionAbstractionFactory.CreateWebFull(0, true, false).UploadString(StringLookup.cfb(-1010776428), StringLookup.cfb(-1010776497) + item);
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				dynamic d = JObject.Parse(text);
				// A value is stored only when the outer property exists and its inner field
				// differs from the compared lookup string.
				if (d[StringLookup.cfb(-1010580872)] != null && d[StringLookup.cfb(-1010580872)][StringLookup.cfb(-1010732604)] != StringLookup.cfb(-1010776457))
				{
					statsStore.ckf(item, (double)d[StringLookup.cfb(-1010580872)][StringLookup.cfb(-1010776551)]);
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, true, null, false, true);
			}
		}
	}

	public override double GetMyRevenuePerDay(MinerBase miner, string coin, double hashrate)
	{
		if (miner.PrimaryAssumePool != null)
		{
			if (!string.IsNullOrEmpty(miner.PrimaryAssumePool.WorkerName))
			{
				int num = miner.PrimaryAssumePool.WorkerName.LastIndexOf(StringLookup.cfb(-1010579050));
				// num > 0 requires the separator to be present and not at the start. A result of
				// -1 (absent) or 0 falls through to 0.0. The coin and hashrate arguments never
				// affect the result.
				if (num > 0)
				{
					return statsStore.ckd(miner.PrimaryAssumePool.WorkerName.Substring(num + 1));
				}
			}
		}
		return 0.0;
	}

	public override bool IsConfigurable()
	{
		return false;
	}
}
