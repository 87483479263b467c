using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// ASIC level status of a miner, handed to the progress field scripts.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AsicStatus
    {
    }
}
