using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.Pools;

/// <summary>
/// An online profitability service: its type, web pages and the per-algorithm earnings it
/// publishes. Services with regions, worker-name rules, personal revenue or pool settings of
/// their own override those members; by default a service has none of them.
/// </summary>
public abstract class OnlineServiceBase : IOnlineServiceAdapter
{
    private readonly OnlineServiceType providerType;
    private readonly string webSite;
    private readonly string apiWebSite;

    protected OnlineServiceBase(OnlineServiceType providerType, string webSite, string apiWebSite)
    {
        this.providerType = providerType;
        this.webSite = webSite;
        this.apiWebSite = apiWebSite;
    }

    public abstract List<OnlineServiceEntry> GetServiceStats();

    public virtual string GetWebSite()
    {
        return webSite;
    }

    /// <summary>
    /// The page of the service's API; its web site when it names none.
    /// </summary>
    public virtual string GetApiWebSite()
    {
        return apiWebSite ?? webSite;
    }

    public virtual string GetApiInfo(string apiKey)
    {
        return null;
    }

    public OnlineServiceType GetProviderType()
    {
        return providerType;
    }

    /// <summary>
    /// Only services that report the user's own earnings give a figure; the others give none
    /// (CoinCalculator.NoValue), so a pool's revenue comes from its coin's figures.
    /// </summary>
    public virtual double GetMyRevenuePerDay(MinerBase miner, string algorithm, double hashRate)
    {
        return CoinCalculator.NoValue;
    }

    public virtual List<MiningRegion> GetRegions()
    {
        return new List<MiningRegion>();
    }

    public virtual MiningRegion GetDefaultRegion()
    {
        return MiningRegion.None;
    }

    public virtual void UpdateGeneratePoolProperties(GeneratePoolProperties properties, MiningRegion miningRegion, PoolService poolService)
    {
    }

    public virtual bool IsConfigurable()
    {
        return true;
    }

    public virtual string UpdateWorkerName(string worker)
    {
        return worker;
    }
}
