/*
 * Carries one miner's id and type together with two string payloads, Api and Web, as a MessageBase
 * subtype registered under protobuf include tag 614.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    [DataContract]
    [ProtoContract]
    public class ApiReportMessage : MessageBase
    {
        /// <summary>
        /// Sets the MessageType discriminator. Because MessageType is a serialized base member, the
        /// value also travels with the message.
        /// </summary>
        public ApiReportMessage()
        {
            MessageType = MessageType.ApiReport;
        }

        private int minerId;
        /// <summary>
        /// Tags 1 to 4 belong to this subtype's own nested protobuf message, so they do not collide
        /// with MessageBase's tags 1 and 2.
        /// </summary>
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

        private MinerType minerType;
        [DataMember]
        [ProtoMember(2)]
        public MinerType MinerType
        {
            get
            {
                return minerType;
            }
            set
            {
                minerType = value;
            }
        }

        private string api;
        [DataMember]
        [ProtoMember(3)]
        public string Api
        {
            get
            {
                return api;
            }
            set
            {
                api = value;
            }
        }

        private string web;
        [DataMember]
        [ProtoMember(4)]
        public string Web
        {
            get
            {
                return web;
            }
            set
            {
                web = value;
            }
        }
    }
}
