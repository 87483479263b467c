/*
 * Mapping kinds numbered 0 to 4, with aliases sharing those numbers, such as BusID equal to
 * PciBusId (3). Only binary and protobuf markers apply, so the numbers are the stored form.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public enum ClockingMappingType
    {
        [ProtoBuf.ProtoEnum]
        Id = 0,
        [ProtoBuf.ProtoEnum]
        Name = 1,
        [ProtoBuf.ProtoEnum]
        NameExact = 2,
        [ProtoBuf.ProtoEnum]
        PciBusId = 3,
        [ProtoBuf.ProtoEnum]
        Subvendor = 4,
        NvidiaIndex = Id,
        AnyTokenFound = Name,
        GpuModel = NameExact,
        BusID = PciBusId,
        SubVendorName = Subvendor
    }
}
