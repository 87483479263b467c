/*
 * Describes a batch command that sets miner properties: credentials, target hardware, and a
 * frequency value with a SetFrequency flag beside it. CloneFrom runs the base class's Copy and
 * then this class's own Copy on a fresh instance.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchSetPropertiesCommand : BatchMinerCommand
    {
        [DataMember]
        [ProtoMember(1)]
        public string Username { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Password { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public AntminerHardware Hardware { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public bool SetFrequency { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int Frequency { get; set; }

        public BatchSetPropertiesCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.SetProperties;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchSetPropertiesCommand command = new BatchSetPropertiesCommand();
            // The base. prefix matters here. Without it, overload resolution picks this class's
            // own Copy, which shares the name and fits both arguments, so the base version would
            // never run.
            base.Copy(this, command);
            Copy(this, command);
            return command;
        }

        /// <summary>
        /// Takes the narrower BatchSetPropertiesCommand parameters and copies only the five fields
        /// declared in this class.
        /// </summary>
        protected void Copy(BatchSetPropertiesCommand from, BatchSetPropertiesCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.Hardware = from.Hardware;
            to.SetFrequency = from.SetFrequency;
            to.Frequency = from.Frequency;
        }
    }
}
