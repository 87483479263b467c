/*
 * Stopped aliases Disconnected (0), and ApiAuthorized aliases Connected (1).
 */
namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [ProtoBuf.ProtoContract]
    public enum MinerApiState
    {
        [ProtoBuf.ProtoEnum]
        Disconnected = 0,
        [ProtoBuf.ProtoEnum]
        Connected = 1,
        Stopped = Disconnected,
        ApiAuthorized = Connected
    }
}
