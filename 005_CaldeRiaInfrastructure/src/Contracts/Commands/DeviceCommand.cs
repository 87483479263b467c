using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    /// <summary>
    /// A device operation (DeviceCommandType); Parameter holds the device and, where the
    /// operation takes one, the value ("device,value").
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DeviceCommand : MinerCommand
    {
        public DeviceCommand() : base(MinerCommandType.DeviceCommand)
        {
        }

        public DeviceCommand(DeviceCommandType deviceCommandType, string parameter) : this()
        {
            DeviceCommandType = deviceCommandType;
            Parameter = parameter;
        }

        [DataMember]
        [ProtoMember(1)]
        public DeviceCommandType DeviceCommandType { get; set; }
    }
}
