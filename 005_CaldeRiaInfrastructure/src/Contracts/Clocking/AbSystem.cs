using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
  [Serializable, DataContract, ProtoContract]
  public class AbSystem
  {
    /// <summary>
    /// The list starts empty, so callers can add GPUs without checking for null.
    /// </summary>
    public AbSystem()
    {
      GpuList = new List<AbGpu>();
    }

    [DataMember, ProtoMember(1)]
    public List<AbGpu> GpuList { get; set; }

    [DataMember, ProtoMember(2)]
    public int HostId { get; set; }
  }
}
