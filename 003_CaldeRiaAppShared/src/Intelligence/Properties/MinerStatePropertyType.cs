/*
 * Miner state kinds. Four Disconnected members separate plain disconnection from API denial and
 * from ping down or up.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum MinerStatePropertyType
    {
        Disconnected,
        DisconnectedApiDenied,
        DisconnectedPingDown,
        DisconnectedPingUp,
        ConnectedApi,
        MiningInterfaceOffline,
        Paused
    }
}
