/*
 * All is 0, so an unset field selects All; SelectedList is 1.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.GPU
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public enum MinerGpuSelectionType
    {
        [ProtoBuf.ProtoEnum]
        All = 0,
        [ProtoBuf.ProtoEnum]
        SelectedList = 1
    }
}
