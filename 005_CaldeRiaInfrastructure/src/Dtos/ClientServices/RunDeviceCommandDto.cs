/*
 * Protobuf contract for a device command on one miner: the device names, the command type and an
 * optional value.
 */
using System.Collections.Generic;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Commands;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class RunDeviceCommandDto
    {
        public RunDeviceCommandDto()
        {

        }

        [ProtoMember(1)]
        public int MinerId { get; set; }

        [ProtoMember(2)]
        public List<string> Devices { get; set; }

        [ProtoMember(3)]
        public DeviceCommandType DeviceCommandType { get; set; }

        /// <summary>
        /// The nullable int lets "no value" differ from 0, and a null Value is not written to the
        /// wire.
        /// </summary>
        [ProtoMember(4)]
        public int? Value { get; set; }
    }
}
