/*
 * Downloads JSON statistics from an online service URL and turns each listed entry whose key
 * appears in the manager's effective algorithm map into an OnlineServiceEntry. FetchMinerEntries
 * and FetchPoolEntries follow the same path: fetch the map, download, parse with JObject.Parse,
 * check that a root member is not null, enumerate the entries, and convert their fields through
 * dynamic binding. The GetMember, ConvertValue and IsNotNull helpers build each runtime-binder
 * call site on first use and store it through a ref into a static field of MinerCallSites or
 * PoolCallSites, so later calls reuse it. Any exception is logged and whatever list has been built
 * so far is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Components;
using CaldeRia.App.Shared.OnlineServices;

internal sealed class OnlineServiceFetcher
{
	public List<OnlineServiceEntry> FetchMinerEntries(string url, string serviceName, OnlineServiceType serviceType, MetricPrefixSets prefixSets)
	{
		List<OnlineServiceEntry> list = new List<OnlineServiceEntry>();
		try
		{
			// The map translates the keys used by the service into algorithm names; entries whose
			// key is not in it are dropped below.
			Dictionary<string, string> dictionary = ObjectContainer.Get<IOnlineServiceManager>().GetEffectiveAlgorithmApiMap(OnlineServiceType.MinerStats, false);
			string @string = new WebDownloader(url, null).GetString(true);
			// A null or empty download skips parsing and yields an empty list.
			if (!string.IsNullOrEmpty(@string))
			{
				object root = JObject.Parse(@string);
				// The same name key is checked here and then descended into on the next line, so
				// the entries sit one level below this root member.
				if (IsNotNull(ref MinerCallSites.TruthCheckSite, ref MinerCallSites.NullCheckSite, GetMember(ref MinerCallSites.RootMemberSite, -1010732517, root)))
				{
					object entries = GetMember(ref MinerCallSites.EntriesMemberSite, -1010777376, GetMember(ref MinerCallSites.RootEntriesSite, -1010732517, root));
					foreach (object result in ConvertValue(ref MinerCallSites.EntriesConvertSite, CSharpBinderFlags.None, entries))
					{
						OnlineServiceEntry onlineServiceEntry = new OnlineServiceEntry(serviceName, serviceType);
						onlineServiceEntry.BtcPerMhsPerDay = ConvertValue(ref MinerCallSites.RateConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref MinerCallSites.EntryRateSite, -1010776551, result));
						double hashrate = ConvertValue(ref MinerCallSites.HashrateConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref MinerCallSites.EntryHashrateSite, -1010776669, result));
						// The key member is read twice through two separate call sites, once for
						// the lookup and once for the indexer, with the same name key.
						if (dictionary.ContainsKey(ConvertValue(ref MinerCallSites.KeyConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref MinerCallSites.EntryKeySite, -1010776105, result))))
						{
							onlineServiceEntry.Algorithm = dictionary[ConvertValue(ref MinerCallSites.AlgorithmKeyConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref MinerCallSites.EntryAlgorithmKeySite, -1010776105, result))];
							MetricPrefix num = prefixSets.GetMetricPrefix(onlineServiceEntry.Algorithm);
							// A Default prefix falls back to Mega, so the divisor below is never
							// taken from the Default prefix.
							if (num == MetricPrefix.Default)
							{
								num = MetricPrefix.Mega;
							}
							// The divisor is the prefix factor divided by 10^6, so a factor of
							// 10^9 would divide the rate by 1000 and a factor of 10^6 would leave
							// it unchanged.
							onlineServiceEntry.BtcPerMhsPerDay /= (double)NumberFormatHelper.UseMetricPrefix(num) / 1000.0 / 1000.0;
							list.Add(onlineServiceEntry);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			// The exception is swallowed after logging; the message is a looked-up prefix followed
			// by the service name.
			Logger.LogException(ex, false, StringLookup.cfb(-1010776737) + serviceName, false, true);
		}
		return list;
	}

	public List<OnlineServiceEntry> FetchPoolEntries(string url, string serviceName, OnlineServiceType serviceType)
	{
		List<OnlineServiceEntry> r = new List<OnlineServiceEntry>();
		try
		{
			Dictionary<string, string> dictionary = ObjectContainer.Get<IOnlineServiceManager>().GetEffectiveAlgorithmApiMap(OnlineServiceType.PoolStats, false);
			string @string = new WebDownloader(url, null).GetString(true);
			if (!string.IsNullOrEmpty(@string))
			{
				object root = JObject.Parse(@string);
				// Unlike the miner path, the checked root member is itself the enumerable of
				// entries.
				if (IsNotNull(ref PoolCallSites.TruthCheckSite, ref PoolCallSites.NullCheckSite, GetMember(ref PoolCallSites.RootMemberSite, -1010776706, root)))
				{
					object entries = GetMember(ref PoolCallSites.EntriesSite, -1010776706, root);
					foreach (object result in ConvertValue(ref PoolCallSites.EntriesConvertSite, CSharpBinderFlags.None, entries))
					{
						OnlineServiceEntry x = new OnlineServiceEntry(serviceName, serviceType);
						x.BtcPerMhsPerDay = ConvertValue(ref PoolCallSites.RateConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref PoolCallSites.EntryRateSite, -1010776726, result));
						double hashrate = ConvertValue(ref PoolCallSites.HashrateConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref PoolCallSites.EntryHashrateSite, -1010776734, result));
						if (dictionary.ContainsKey(ConvertValue(ref PoolCallSites.KeyConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref PoolCallSites.EntryKeySite, -1010776806, result))))
						{
							x.Algorithm = dictionary[ConvertValue(ref PoolCallSites.AlgorithmKeyConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref PoolCallSites.EntryAlgorithmKeySite, -1010776806, result))];
							// The pool rate is scaled by a fixed factor, so a value of 250 becomes
							// 2.5.
							x.BtcPerMhsPerDay /= 100.0;
							x.PoolHashrate = hashrate;
							x.Miners = ConvertValue(ref PoolCallSites.MinersConvertSite, CSharpBinderFlags.ConvertExplicit, GetMember(ref PoolCallSites.EntryMinersSite, -1010776814, result));
							// Only the pool path fills the hashrate and miner count and marks the
							// entry as carrying pool information.
							x.HasPoolInfo = true;
							r.Add(x);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex, false, StringLookup.cfb(-1010776737) + serviceName, false, true);
		}
		return r;
	}

	/// <summary>
	/// Reads the member named by StringLookup.cfb(nameKey) from a dynamic target. The binder is
	/// created only while the referenced field is null, and the name is fixed at that moment. Each
	/// field must therefore always be used with the same key, or it would keep reading the first
	/// name.
	/// </summary>
	private static object GetMember(ref CallSite<Func<CallSite, object, object>> site, int nameKey, object target)
	{
		if (site == null)
		{
			site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, StringLookup.cfb(nameKey), typeof(OnlineServiceFetcher), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
			}));
		}
		return site.Target(site, target);
	}

	/// <summary>
	/// Converts a dynamic value to T through a cached convert call site. The explicit flag lets
	/// JToken values use their explicit operators to double, string and int, while None gives the
	/// implicit conversion used for enumerating entries. The flags, like the target type, are fixed
	/// when the site is first created.
	/// </summary>
	private static T ConvertValue<T>(ref CallSite<Func<CallSite, object, T>> site, CSharpBinderFlags flags, object value)
	{
		if (site == null)
		{
			site = CallSite<Func<CallSite, object, T>>.Create(Binder.Convert(flags, typeof(T), typeof(OnlineServiceFetcher)));
		}
		return site.Target(site, value);
	}

	/// <summary>
	/// Evaluates the dynamic equivalent of value != null as a bool. The NotEqual site returns a
	/// dynamic result, which the IsTrue site then reduces to a bool. The second argument is marked
	/// Constant because it is always the literal null.
	/// </summary>
	private static bool IsNotNull(ref CallSite<Func<CallSite, object, bool>> truthSite, ref CallSite<Func<CallSite, object, object, object>> nullCheckSite, object value)
	{
		if (truthSite == null)
		{
			truthSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(OnlineServiceFetcher), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
			}));
		}
		if (nullCheckSite == null)
		{
			nullCheckSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.NotEqual, typeof(OnlineServiceFetcher), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant, null)
			}));
		}
		return truthSite.Target(truthSite, nullCheckSite.Target(nullCheckSite, value, null));
	}

	/// <summary>
	/// Holds the call sites for FetchPoolEntries, one per member access or conversion. They are
	/// kept apart from the miner sites so that each field stays tied to the single name or target
	/// type it was created with.
	/// </summary>
	private static class PoolCallSites
	{
		public static CallSite<Func<CallSite, object, object>> RootMemberSite;
		public static CallSite<Func<CallSite, object, object, object>> NullCheckSite;
		public static CallSite<Func<CallSite, object, bool>> TruthCheckSite;
		public static CallSite<Func<CallSite, object, object>> EntryRateSite;
		public static CallSite<Func<CallSite, object, double>> RateConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryHashrateSite;
		public static CallSite<Func<CallSite, object, double>> HashrateConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryKeySite;
		public static CallSite<Func<CallSite, object, string>> KeyConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryAlgorithmKeySite;
		public static CallSite<Func<CallSite, object, string>> AlgorithmKeyConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryMinersSite;
		public static CallSite<Func<CallSite, object, int>> MinersConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntriesSite;
		public static CallSite<Func<CallSite, object, IEnumerable>> EntriesConvertSite;
	}

	/// <summary>
	/// Holds the call sites for FetchMinerEntries. RootEntriesSite and EntriesMemberSite walk the
	/// two levels down to the entries, which the pool path does not need.
	/// </summary>
	private static class MinerCallSites
	{
		public static CallSite<Func<CallSite, object, object>> RootMemberSite;
		public static CallSite<Func<CallSite, object, object, object>> NullCheckSite;
		public static CallSite<Func<CallSite, object, bool>> TruthCheckSite;
		public static CallSite<Func<CallSite, object, object>> EntryRateSite;
		public static CallSite<Func<CallSite, object, double>> RateConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryHashrateSite;
		public static CallSite<Func<CallSite, object, double>> HashrateConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryKeySite;
		public static CallSite<Func<CallSite, object, string>> KeyConvertSite;
		public static CallSite<Func<CallSite, object, object>> EntryAlgorithmKeySite;
		public static CallSite<Func<CallSite, object, string>> AlgorithmKeyConvertSite;
		public static CallSite<Func<CallSite, object, object>> RootEntriesSite;
		public static CallSite<Func<CallSite, object, object>> EntriesMemberSite;
		public static CallSite<Func<CallSite, object, IEnumerable>> EntriesConvertSite;
	}
}
