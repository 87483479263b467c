/*
 * Protobuf contract that sends a list of AbCommand clocking settings to the host with id HostId.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class SetClockingSettingsDto
    {
        public SetClockingSettingsDto()
        {

        }

        [ProtoMember(1)]
        public int HostId { get; set; }

        [ProtoMember(2)]
        public List<AbCommand> CommandList { get; set; }
    }
}
