/*
 * Translates one ApiIntegration snapshot, read from a mining program's API, into the service's
 * StatusUpdate model: miner totals, config counts, per-device rows and pool rows. UpdateStatus
 * drives the whole flow. It converts the miner status, builds device statuses in report order,
 * optionally replaces totals with sums over devices, fills uptime from the active miner store when
 * the API reported zero, and then picks a pool path. A managed miner gets pool rows built from its
 * own virtual pool list and priorities, unless the integration asks for the API pool list or the
 * engine is API-compatible only; all other miners take the API's pool list as reported. Hashrates
 * are divided by 1000 and rounded to five decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Integration;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.SimpleApi;
using CaldeRia.Service.Core.Miner.Controller;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;

internal sealed class ApiStatusManager : IApiIntegrationManager
{
	/// <summary>
	/// minerBase and originalEngineType may both be null. isManagedProfitMiner is computed once
	/// here and stays false without a miner; it later enables stricter pool trimming.
	/// </summary>
	public ApiStatusManager(ApiIntegration response, MinerBase minerBase, string originalEngineType = null)
	{
		this.start = minerBase;
		this.response = response;
		this.originalEngineType = originalEngineType;
		if (minerBase != null)
		{
			this.isManagedProfitMiner = minerBase.IsManagedProfitMiner();
		}
	}

	/// <summary>
	/// The description comes from the API-reported text if present, then the default engine name
	/// for the running miner's engine type, then the one for originalEngineType; with none
	/// available it keeps its default. Device counts stay at their defaults when the API gave no
	/// device list.
	/// </summary>
	public ConfigStatus GetConfig()
	{
		ConfigStatus configStatus = new ConfigStatus();

		if (!string.IsNullOrEmpty(this.response.MinerDescription))
		{
			configStatus.MinerDescription = this.response.MinerDescription;
		}
		else if (this.start != null)
		{
			configStatus.MinerDescription = Singleton<EngineInfoFactory>.Instance.GetDefaultEngineInfo(this.start.EngineType).Name;
		}
		else if (this.originalEngineType != null)
		{
			configStatus.MinerDescription = Singleton<EngineInfoFactory>.Instance.GetDefaultEngineInfo(this.originalEngineType).Name;
		}

		if (this.response?.DeviceList != null)
		{
			configStatus.AscCount = this.response.DeviceList.FindAll((DeviceStatusApi bv) => bv.Type == DeviceType.Asic).Count;
			// OverrideGpuCount, when set, wins over counting Gpu-typed devices; an override of 4
			// reports 4 even if the list holds two GPU entries.
			configStatus.GpuCount = this.response.OverrideGpuCount != null
				? this.response.OverrideGpuCount.Value
				: this.response.DeviceList.FindAll((DeviceStatusApi bv) => bv.Type == DeviceType.Gpu).Count;
			configStatus.CpuCount = this.response.DeviceList.FindAll((DeviceStatusApi bv) => bv.Type == DeviceType.Cpu).Count;
		}
		return configStatus;
	}

	/// <summary>
	/// The order matters: devices are converted before the optional summing steps, and MinerStatus
	/// is built before those steps overwrite its totals.
	/// </summary>
	public void UpdateStatus(ref StatusUpdate data)
	{
		data.MinerStatus = this.UpdateFromMinerStatusApi(this.response.MinerStatus);
		data.ConfigStatus = this.GetConfig();
		data.DeviceStatusList = new List<DeviceStatus>();
		foreach (DeviceStatusApi deviceStatusApi in this.response.DeviceList)
		{
			DeviceStatus deviceStatus = this.ConvertToDeviceStatus(deviceStatusApi);
			deviceStatus.DeviceMapStrategy = this.response.DeviceMapStrategy;
			// Each ID is the zero-based position in the reported device list, so IDs only match
			// the same physical device while the API keeps its device order.
			deviceStatus.ID = data.DeviceStatusList.Count;
			data.DeviceStatusList.Add(deviceStatus);
		}
		// When flagged, device sums replace the API totals. The secondary 5s rate counts only
		// devices that reported a secondary rate, and no secondary average is summed.
		if (this.response.CalculateTotalHashratesFromDevices)
		{
			double num = 0.0;
			double num2 = 0.0;
			double num3 = 0.0;
			foreach (DeviceStatus deviceStatus2 in data.DeviceStatusList)
			{
				num += deviceStatus2.KHash5s;
				num2 += deviceStatus2.KHashAvg;
				if (deviceStatus2.HasSecondaryHash)
				{
					num3 += deviceStatus2.SecondaryKHash5s;
				}
			}
			data.MinerStatus.KHash5s = num;
			data.MinerStatus.KHashAvg = num2;
			data.MinerStatus.SecondKHash5s = num3;
		}
		if (this.response.CalculateTotalSharesFromDevices)
		{
			int num4 = 0;
			int num5 = 0;
			foreach (DeviceStatus deviceStatus3 in data.DeviceStatusList)
			{
				num4 += deviceStatus3.Accepted;
				num5 += deviceStatus3.Rejected;
			}
			// Shares are summed as int and only then widened to long.
			data.MinerStatus.Accepted = (long)num4;
			data.MinerStatus.Rejected = (long)num5;
		}
		if (this.response.CalculateTotalHwErrorsFromDevices)
		{
			int num6 = 0;
			foreach (DeviceStatus deviceStatus4 in data.DeviceStatusList)
			{
				num6 += deviceStatus4.HwErrors;
			}
			data.MinerStatus.HwErrors = num6;
		}
		// Zero is read as "not reported"; the fallback reads the active miner store and is still 0
		// for non-managed miners.
		if (data.MinerStatus.SecondsSinceStart == 0)
		{
			data.MinerStatus.SecondsSinceStart = this.GetSecondsSinceStart();
		}

		bool isApiCompatibleOnly = ObjectContainer.Get<IServiceSoftwareDefinitionManager>().IsApiCompatibleOnly(this.start.EngineType);

		if (this.start is ManagedMiner && !this.response.UseApiPoolListForManaged && !isApiCompatibleOnly)
		{
			ManagedMiner managedMiner = (ManagedMiner)this.start;
			data.PoolStatusList = this.ProcessPoolListForManagedMiner(managedMiner, data, this.response);
		}
		else
		{
			data.PoolStatusList = this.ProcessPoolListForUnmanagedMiner(this.start, this.response);
		}

		// This only ever sets the flag to true; otherwise the value from UpdateFromMinerStatusApi
		// stays.
		if (this.response.IsDualMining)
		{
			data.MinerStatus.IsDualMining = true;
		}
	}

	/// <summary>
	/// Pool rows come from the miner's configured LimitedVirtualPoolList, not from the API. Each
	/// row starts as ReportedAsWorking, with RuntimeId equal to its list index and worker and pool
	/// id taken from the running worker at that same index.
	/// </summary>
	private List<PoolStatus> ProcessPoolListForManagedMiner(ManagedMiner miner, StatusUpdate context, ApiIntegration apiIntegration)
	{
		List<PoolStatus> list = new List<PoolStatus>();
		ActiveMiner activeMiner = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetByMinerId(this.start.ID);

		var dual = activeMiner?.SecondaryAlgorithm;

		for (int i = 0; i < miner.LimitedVirtualPoolList.Count; i++)
		{
			SinglePool singlePool = miner.LimitedVirtualPoolList[i];
			PoolStatus poolStatus = new PoolStatus();
			poolStatus.RuntimeId = i;
			poolStatus.Url = singlePool.Url;
			poolStatus.CoinAlgorithm = singlePool.GetAlgorithm();
			poolStatus.User = GetWorkerName(miner, singlePool, i);
			poolStatus.PoolObjectId = GetPoolId(miner, i);
			poolStatus.State = PoolState.ReportedAsWorking;
			list.Add(poolStatus);
		}
		// GetLimitedPriorities yields pool indexes in priority order, and num counts the
		// priorities actually given out; an out-of-range index is skipped without using one up.
		// Example: indexes [2,0,1] over three pools give pool 2 priority 0 and the miner-wide
		// shares, and pools 0 and 1 priorities 1 and 2, marked not working on a single-pool,
		// non-dual integration.
		int num = 0;
		foreach (int num2 in miner.GetLimitedPriorities())
		{
			if (list.Count > num2)
			{
				PoolStatus poolStatus2 = list[num2];
				if (num == 0)
				{
					poolStatus2.Accepted = context.MinerStatus.Accepted;
					poolStatus2.Rejected = context.MinerStatus.Rejected;
				}
				else if (!apiIntegration.SupportsMultiplePools && !apiIntegration.IsDualMining)
				{
					poolStatus2.State = PoolState.ReportedAsNotWorking;
				}
				poolStatus2.Priority = num;
				num++;
			}
		}

		// dual mining
		if (apiIntegration.IsDualMining)
		{
			// A pool whose algorithm is "normal" is primary. Any other pool is dual when the
			// active miner has no recorded secondary algorithm or matches it, and primary
			// otherwise, so with no secondary algorithm every non-"normal" pool lands in the dual
			// group.
			var primaryPools = new List<PoolStatus>();
			var dualPools = new List<PoolStatus>();
			foreach (var p in list)
			{
				if (p.CoinAlgorithm == "normal")
				{
					primaryPools.Add(p);
					continue;
				}
				if (string.IsNullOrEmpty(dual) || p.CoinAlgorithm == dual)
				{
					dualPools.Add(p);
					continue;
				}
				primaryPools.Add(p);
			}
			list.Clear();
			// Each boundary is the lowest priority in its group, or 0 when the group is empty. For
			// a managed-profit miner whose integration supports a single pool, each group keeps
			// only its best-priority pools.
			var highBoundary = primaryPools.Count > 0 ? primaryPools.Min(x => x.Priority) : 0;
			var dualBoundary = dualPools.Count > 0 ? dualPools.Min(x => x.Priority) : 0;
			if (isManagedProfitMiner && !apiIntegration.SupportsMultiplePools)
			{
				primaryPools.RemoveAll(x => x.Priority > highBoundary);
				dualPools.RemoveAll(x => x.Priority > dualBoundary);
			}
			// The top pool of each group takes its share counts from the API's first primary or
			// dual pool, replacing the miner-wide totals set above. The rebuilt list holds primary
			// pools first, then dual ones.
			if (primaryPools.Count > 0)
			{
				var firstPrimaryPool = apiIntegration.GetFirstPrimaryPool();
				if (firstPrimaryPool != null)
				{
					var topPrimaryPool = primaryPools.OrderBy(x => x.Priority).First();
					topPrimaryPool.Accepted = firstPrimaryPool.Accepted;
					topPrimaryPool.Rejected = firstPrimaryPool.Rejected;
				}
			}
			if (dualPools.Count > 0)
			{
				var firstDualPool = apiIntegration.GetFirstDualPool();
				if (firstDualPool != null)
				{
					var topDualPool = dualPools.OrderBy(x => x.Priority).First();
					topDualPool.Accepted = firstDualPool.Accepted;
					topDualPool.Rejected = firstDualPool.Rejected;
				}
			}
			list.AddRange(primaryPools);
			list.AddRange(dualPools);
		}
		else if (isManagedProfitMiner && !apiIntegration.SupportsMultiplePools && !apiIntegration.IsDualMining)
		{
			// for managed miners filter pools that miner don't support (if any are reported)
			list.RemoveAll(x => x.Priority > 0);
		}

		return list;
	}

	/// <summary>
	/// The API pool list is mapped one-to-one, and RuntimeId and Priority both equal the report
	/// position, so the first reported pool counts as top priority. Disabled pools are marked not
	/// working.
	/// </summary>
	private List<PoolStatus> ProcessPoolListForUnmanagedMiner(MinerBase miner, ApiIntegration response)
	{
		List<PoolStatus> list = new List<PoolStatus>();
		foreach (PoolStatusApi poolStatusApi in response.PoolList)
		{
			PoolStatus poolStatus = new PoolStatus();
			poolStatus.Url = poolStatusApi.Url;
			poolStatus.User = poolStatusApi.Worker;
			poolStatus.CoinAlgorithm = poolStatusApi.Algorithm;
			poolStatus.State = (poolStatusApi.IsEnabled ? PoolState.ReportedAsWorking : PoolState.ReportedAsNotWorking);
			poolStatus.Accepted = poolStatusApi.Accepted;
			poolStatus.Rejected = poolStatusApi.Rejected;
			poolStatus.RuntimeId = list.Count;
			poolStatus.Priority = list.Count;
			list.Add(poolStatus);
		}
		return list;
	}

	/// <summary>
	/// HasSecondaryHash is set only when a secondary rate exists, which the device summing in
	/// UpdateStatus relies on. A missing average falls back to the current rate.
	/// </summary>
	private DeviceStatus ConvertToDeviceStatus(DeviceStatusApi status)
	{
		DeviceStatus deviceStatus = new DeviceStatus(status.SupportProgress);
		deviceStatus.Accepted = status.Accepted;
		deviceStatus.FanPercent = status.FanPercent;
		deviceStatus.FanSpeed = status.FanSpeed;
		deviceStatus.GpuActivity = status.GpuActivity;
		deviceStatus.GpuClock = status.GpuClock;
		deviceStatus.GpuVoltage = status.GpuVoltage;
		deviceStatus.HwErrors = status.HwErrors;
		deviceStatus.KHash5s = this.ConvertToKHashs(status.HashrateCurrent);
		if (status.SecondaryHashrateCurrent != null)
		{
			deviceStatus.HasSecondaryHash = true;
			deviceStatus.SecondaryKHash5s = this.ConvertToKHashs(status.SecondaryHashrateCurrent.Value);
		}
		deviceStatus.MemoryClock = status.MemoryClock;
		deviceStatus.Name = status.Name;
		deviceStatus.Powertune = status.Powertune;
		deviceStatus.PowerUsage = status.PowerUsage;
		deviceStatus.Intensity = status.Intensity;
		deviceStatus.Rejected = status.Rejected;
		deviceStatus.State = status.State;
		deviceStatus.Temperature = (double)status.Temperature;
		deviceStatus.MemoryTemperature = status.MemoryTemperature;
		deviceStatus.Type = status.Type;
		deviceStatus.PciBusId = status.PciBusId;
		deviceStatus.MiningSoftwareDeviceId = status.MiningSoftwareDeviceId;
		deviceStatus.KHashAvg = this.ConvertToKHashs((status.HashrateAvg != null) ? status.HashrateAvg.Value : status.HashrateCurrent);
		return deviceStatus;
	}

	/// <summary>
	/// A missing average uses the current hashrate, and a missing secondary current rate becomes 0.
	/// </summary>
	private MinerStatus UpdateFromMinerStatusApi(MinerStatusApi api)
	{
		return new MinerStatus
		{
			Accepted = api.Accepted,
			HwErrors = api.HwErrors,
			KHash5s = this.ConvertToKHashs(api.HashrateCurrent),
			Rejected = api.Rejected,
			SecondsSinceStart = api.SecondsSinceStart,
			KHashAvg = this.ConvertToKHashs((api.HashrateAvg != null) ? api.HashrateAvg.Value : api.HashrateCurrent),
			SecondKHash5s = this.ConvertToKHashs((api.SecondaryHashrateCurrent != null) ? api.SecondaryHashrateCurrent.Value : 0.0),
		};
	}

	/// <summary>
	/// For example, 123456.789 becomes 123.45679.
	/// </summary>
	private double ConvertToKHashs(double hashrate)
	{
		return Math.Round(hashrate / 1000.0, 5);
	}

	/// <summary>
	/// Only managed miners consult the active miner store; without a store, or for any other miner,
	/// this returns 0.
	/// </summary>
	private int GetSecondsSinceStart()
	{
		int num = 0;
		if (this.start is ManagedMiner)
		{
			ServiceData data = PersistentConfig<ServiceData>.Data;
			if (((data?.ActiveMinerStore) != null))
			{
				num = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetSecondsSinceStart(this.start.ID);
			}
		}
		return num;
	}

	/// <summary>
	/// A missing running worker list, or one shorter than the index, falls back to the pool's
	/// effective worker name; GetPoolId follows the same rule and falls back to 0.
	/// </summary>
	public static string GetWorkerName(ManagedMiner miner, SinglePool pool, int runningWorkerIndex)
	{
		if (miner.RunningWorkerList == null || miner.RunningWorkerList.Count <= runningWorkerIndex)
		{
			return pool.GetEffectiveWorkerName(miner);
		}
		return miner.RunningWorkerList[runningWorkerIndex].Worker;
	}

	public static int GetPoolId(ManagedMiner miner, int runningWorkerIndex)
	{
		if (miner.RunningWorkerList == null || miner.RunningWorkerList.Count <= runningWorkerIndex)
		{
			return 0;
		}
		return miner.RunningWorkerList[runningWorkerIndex].PoolId;
	}

	/// <summary>
	/// Holds the miner this status belongs to; it may be null.
	/// </summary>
	private MinerBase start;

	private ApiIntegration response;

	private string originalEngineType;

	private bool isManagedProfitMiner;
}
