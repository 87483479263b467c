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
    /// The wallet id fills the [ADDRESS] slot of the URL given to the constructor.
    /// </summary>
    public override double GetBalance(string walletId)
    {
        return GetDoubleValue(walletId);
    }
}
