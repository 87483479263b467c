using System;
using System.Collections.Generic;
using System.Dynamic;
using CaldeRia.Components.OnlineServices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Web;

internal sealed class RentalOnlineService : OnlineServiceBase
{
    /// <summary>
    /// Entries are cached for 15 seconds, so repeated LoadEntries calls within that window reuse
    /// one list.
    /// </summary>
    LazyCache<List<OnlineServiceEntry>> entriesCache = new LazyCache<List<OnlineServiceEntry>>(TimeSpan.FromSeconds(15));
    Dictionary<string, string> workerStatusPaths = new Dictionary<string, string>()
    {
        { "BitcoinGemMining", "/api/Worker/status?worker_name={0}" },
        { "BitcoinIreland", "/api/Worker/status?worker_name={0}" },
        { "HashFlareDashMulti", "/api/Worker/status?worker_name={0}" },
        { "HashFlareGbtMulti", "/api/Worker/status?worker_name={0}" },
        { "HashFlareBitcoin", "/api/Worker/status?worker_name={0}" },
        { "HashFlareLitecoin", "/api/Worker/status?worker_name={0}" },
        { "HashFlareNicehash", "/api/Worker/status?worker_name={0}" },
        { "MinetheGapPureBitcoin", "/api/Worker/status?worker_name={0}" },
        { "MinetheGapNiceHashBridge", "/api/Worker/status?worker_name={0}" }
    };
    private RentalStatistics rentalStatistics = new RentalStatistics();

    public RentalOnlineService() : base(OnlineServiceType.Rating, "Mining Rigs Data", null)
    {
    }

    public override List<OnlineServiceEntry> LoadEntries()
    {
        return entriesCache.Get(CreateEntries);
    }

    private List<OnlineServiceEntry> CreateEntries()
    {
        // Always empty, so this service offers no entries of its own.
        return new List<OnlineServiceEntry>();
    }

    private string PostWorkerStatus(string serviceName)
    {
        HttpRequestHelper requestHelper = new HttpRequestHelper();
        // Throws KeyNotFoundException for a service name not in workerStatusPaths. The {0}
        // placeholder is sent as is, with no worker name filled in.
        string data = "https://www.miningrigrentals.com" + workerStatusPaths[serviceName];
        return requestHelper.PerformPost("https://www.miningrigrentals.com/api/v1/orders", data);
    }

    private void UpdateRentalStatistics()
    {
        // One failing worker is logged and skipped, so the rest of the workers still get updated.
        foreach (string worker in rentalStatistics.ldb())
        {
            try
            {
                HttpRequestHelper requestHelper = new HttpRequestHelper();
                string data = "https://www.miningrigrentals.com/api/Worker/status?worker_name=" + worker;
                string response = requestHelper.PerformPost("https://www.miningrigrentals.com/api/v1/orders", data);
                if (!string.IsNullOrEmpty(response))
                {
                    dynamic json = JObject.Parse(response);
                    // A missing worker object or a success value of "false" leaves the worker's
                    // recorded rate unchanged.
                    if (json.worker != null && json.worker.success != "false")
                    {
                        // The cast throws if total_hashrate is missing or not numeric, and the
                        // catch below logs it.
                        rentalStatistics.ldc(worker, (double)json.worker.total_hashrate);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }

    public override double GetMinerRate(MinerBase miner, string coin, double value)
    {
        if (miner.PrimaryAssumePool != null && !string.IsNullOrEmpty(miner.PrimaryAssumePool.WorkerName))
        {
            // Only a separator after the first character counts: a name starting with "_" or with
            // no "_" gives 0. Example: "rig_1234" looks up "1234".
            int separatorIndex = miner.PrimaryAssumePool.WorkerName.LastIndexOf("_");
            if (separatorIndex > 0)
            {
                return rentalStatistics.lda(miner.PrimaryAssumePool.WorkerName.Substring(separatorIndex + 1));
            }
        }
        // 0 means no rental rate is known for this miner.
        return 0;
    }
}
