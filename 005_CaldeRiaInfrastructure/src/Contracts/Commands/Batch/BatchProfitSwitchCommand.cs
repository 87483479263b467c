/*
 * Describes a batch profit-switch command that carries an ordered list of pool identifiers, and
 * clones itself by running the inherited Copy and then duplicating that list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchProfitSwitchCommand : BatchMinerCommand
    {
        [DataMember]
        [ProtoMember(1)]
        public List<string> PoolOrderList { get; set; } = new List<string>();

        public BatchProfitSwitchCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.ProfitSwitch;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchProfitSwitchCommand command = new BatchProfitSwitchCommand();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        private void CopyFields(BatchProfitSwitchCommand from, BatchProfitSwitchCommand to)
        {
            // A new list is built so the clone and the source never share one list. A null
            // PoolOrderList would make this List constructor throw ArgumentNullException.
            to.PoolOrderList = new List<string>(from.PoolOrderList);
        }
    }
}
