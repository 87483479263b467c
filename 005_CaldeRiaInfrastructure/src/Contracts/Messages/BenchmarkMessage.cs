/*
 * Carries benchmark figures for one miner: a primary hashrate, a dual hashrate, an integer power
 * usage and a partial-update flag. It is a MessageBase subtype registered under protobuf include
 * tag 610.
 */
using GARVARO.Infrastructure;
using ProtoBuf;
using System.Runtime.Serialization;
using CaldeRia.Localization;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    [DataContract]
    [ProtoContract]
    public class BenchmarkMessage : MessageBase
    {
        /// <summary>
        /// Sets MessageType.Benchmark. The ProtoInclude and KnownType entries on MessageBase are
        /// what let a deserializer working with the base type recreate this class.
        /// </summary>
        public BenchmarkMessage()
        {
            MessageType = MessageType.Benchmark;
        }

        private int minerId;
        [DataMember]
        [ProtoMember(1)]
        public int MinerId
        {
            get
            {
                return minerId;
            }
            set
            {
                minerId = value;
            }
        }

        private double hashrate;
        /// <summary>
        /// Neither hashrate nor the power usage is checked, so zero, negative or any other value
        /// passes through exactly as set.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public double Hashrate
        {
            get
            {
                return hashrate;
            }
            set
            {
                hashrate = value;
            }
        }

        private double dualHashrate;
        [DataMember]
        [ProtoMember(3)]
        public double DualHashrate
        {
            get
            {
                return dualHashrate;
            }
            set
            {
                dualHashrate = value;
            }
        }

        private int powerUsage;
        [DataMember]
        [ProtoMember(4)]
        public int PowerUsage
        {
            get
            {
                return powerUsage;
            }
            set
            {
                powerUsage = value;
            }
        }

        private bool isPartialUpdate;
        /// <summary>
        /// Only the flag itself travels. No field here is made optional by it, so receivers get
        /// every field regardless of its value.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public bool IsPartialUpdate
        {
            get
            {
                return isPartialUpdate;
            }
            set
            {
                isPartialUpdate = value;
            }
        }
    }
}
