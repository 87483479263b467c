/*
 * Wraps a list of AbSystem entries as a single protobuf-only message. The list is null until
 * assigned, because the constructor does not create it.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using System.Collections.Generic;

    using CaldeRia.Infrastructure.Contracts.Clocking;

    using ProtoBuf;

    [ProtoContract]
    public sealed class GpuClockingDto
    {
        private List<AbSystem> _systemList;

        public GpuClockingDto()
        {
        }

        [ProtoMember(1)]
        public List<AbSystem> SystemList
        {
            get { return _systemList; }
            set { _systemList = value; }
        }
    }
}
