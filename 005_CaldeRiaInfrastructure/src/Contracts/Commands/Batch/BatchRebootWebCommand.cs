/*
 * Describes a batch web-reboot command that carries login credentials, target hardware and a
 * command method, and can be handled as ICommandCredentials. CloneFrom builds a fresh instance,
 * runs the inherited Copy on it, then copies these four members.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchRebootWebCommand : BatchMinerCommand, ICommandCredentials
    {
        /// <summary>
        /// ProtoMember tags 1 to 4 identify these members on the wire, so renumbering them stops
        /// data written earlier from being read correctly.
        /// </summary>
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
        public CommandMethodType CommandMethod { get; set; }

        public BatchRebootWebCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.RebootWeb;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchRebootWebCommand command = new BatchRebootWebCommand();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        /// <summary>
        /// Each member is assigned directly. Username and Password are immutable strings, so the
        /// clone cannot change the source through them.
        /// </summary>
        private void CopyFields(BatchRebootWebCommand from, BatchRebootWebCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.Hardware = from.Hardware;
            to.CommandMethod = from.CommandMethod;
        }
    }
}
