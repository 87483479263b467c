/*
 * Describes a batch SSH command: login credentials, a custom hostname, the command text, and a
 * flag for sending that text as one command. CloneFrom creates a fresh instance, applies the
 * inherited Copy, then copies these five members.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchSshCommand : BatchMinerCommand
    {
        [DataMember]
        [ProtoMember(1)]
        public string Username { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Password { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string CustomHostname { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string Commands { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public bool AsSingleCommand { get; set; }

        public BatchSshCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.Ssh;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchSshCommand command = new BatchSshCommand();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        /// <summary>
        /// Every member here is a string or a bool, so plain assignment gives the clone values that
        /// later edits to the source cannot reach.
        /// </summary>
        private void CopyFields(BatchSshCommand from, BatchSshCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.CustomHostname = from.CustomHostname;
            to.Commands = from.Commands;
            to.AsSingleCommand = from.AsSingleCommand;
        }
    }
}
