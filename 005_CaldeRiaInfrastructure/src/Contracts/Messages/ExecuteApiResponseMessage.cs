/*
 * Carries a Response string for one miner, identified by both MinerId and MinerType, as the
 * MessageBase subtype registered under protobuf include tag 615.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    [DataContract]
    [ProtoContract]
    public class ExecuteApiResponseMessage : MessageBase
    {
        /// <summary>
        /// The constructor is the only place this class assigns the discriminator, so instances
        /// built with an object initializer still get ExecuteApiResponse.
        /// </summary>
        public ExecuteApiResponseMessage()
        {
            MessageType = MessageType.ExecuteApiResponse;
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

        private string response;
        /// <summary>
        /// Response is carried as given; a null or empty value is sent unchanged.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public string Response
        {
            get
            {
                return response;
            }
            set
            {
                response = value;
            }
        }
    }
}
