using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// The miner's recent console output. TextData holds the zipped text when IsText is set.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ConsoleStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public bool IsText { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public byte[] TextData { get; set; }
    }
}
