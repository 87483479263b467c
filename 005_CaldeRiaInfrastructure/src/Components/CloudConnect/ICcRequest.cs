namespace CaldeRia.Infrastructure.Components.CloudConnect
{
    /// <summary>
    /// A request relayed to a miner through Cloud Connect.
    /// </summary>
    public interface ICcRequest
    {
    }
}
