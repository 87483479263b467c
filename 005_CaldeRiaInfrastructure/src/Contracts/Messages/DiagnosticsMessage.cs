/*
 * Carries diagnostic output text for one miner, identified by MinerId, as the MessageBase subtype
 * registered under protobuf include tag 611.
 */
using GARVARO.Infrastructure;
using ProtoBuf;
using System.Runtime.Serialization;
using CaldeRia.Localization;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    [DataContract]
    [ProtoContract]
    public class DiagnosticsMessage : MessageBase
    {
        /// <summary>
        /// Sets MessageType.Diagnostics. Output stays null until it is assigned.
        /// </summary>
        public DiagnosticsMessage()
        {
            MessageType = MessageType.Diagnostics;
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

        private string output;
        /// <summary>
        /// Output is a plain string with no length limit in this contract.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string Output
        {
            get
            {
                return output;
            }
            set
            {
                output = value;
            }
        }
    }
}
