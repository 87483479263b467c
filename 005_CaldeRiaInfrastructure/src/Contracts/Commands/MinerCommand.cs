using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Contracts.Miner;
using Newtonsoft.Json;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    /// <summary>
    /// A command for one miner (MinerId, MinerType). In JSON the type is read from
    /// "commandType", which MinerCommandConverter uses to pick the subclass.
    /// </summary>
    [DataContract]
    [ProtoContract]
    [ProtoInclude(101, typeof(PoolCommand))]
    [ProtoInclude(102, typeof(DeviceCommand))]
    [ProtoInclude(103, typeof(BenchmarkCommand))]
    [KnownType(typeof(PoolCommand))]
    [KnownType(typeof(DeviceCommand))]
    [KnownType(typeof(BenchmarkCommand))]
    public class MinerCommand : CommandBase
    {
        public MinerCommand()
        {
        }

        public MinerCommand(MinerCommandType minerCommandType)
        {
            MinerCommandType = minerCommandType;
        }

        public MinerCommand(MinerCommandType minerCommandType, MinerBase miner) : this(minerCommandType)
        {
            Miner = miner;
            if (miner != null)
            {
                MinerId = miner.ID;
                MinerType = miner.Type;
            }
        }

        [DataMember(Name = "commandType")]
        [JsonProperty("commandType")]
        [ProtoMember(1)]
        public MinerCommandType MinerCommandType { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int MinerId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public MinerType MinerType { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string Parameter { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string Parameter2 { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool TriggeredByRule { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public bool IsUserInitiated { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public bool IsProfitSwitching { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public int ConnectionId { get; set; }

        /// <summary>
        /// The miner the command runs on, set where the command is executed.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public MinerBase Miner { get; set; }

        /// <summary>
        /// For a profit switch: the miner set-up to run instead of the miner's own.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public ManagedMiner InjectMiner { get; set; }

        public MinerCommand Clone()
        {
            return (MinerCommand)MemberwiseClone();
        }
    }
}
