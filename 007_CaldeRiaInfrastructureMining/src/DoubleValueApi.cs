using CaldeRia.Infrastructure.Mining.BlockExplorer;

/// <summary>
/// Provides API access to a block explorer returning the plain balance value
/// </summary>
sealed class DoubleValueApi : BlockExplorerApiBase
{
    public DoubleValueApi(string url) : base(url)
    {
    }

    /// <summary>
    /// The URL given to the constructor is not used; the request address is fixed and the wallet id
    /// is appended.
    /// </summary>
    public override double GetBalance(string walletId)
    {
        return GetDoubleValue("https://chainz.cryptoid.info/exp/api.dws?q=addressbalance/" + walletId);
    }
}
