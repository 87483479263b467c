/*
 * Declares AmfProfileTypeS9Dual with only Unknown (-1) and Disabled (0), so it has no TH levels.
 * Any other integer cast to it is undefined.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using GARVARO.Infrastructure.General;
using GARVARO.Infrastructure.Financial;
using CaldeRia.Infrastructure.Algo;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9
{
    [DataContract]
    [Serializable]
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public enum AmfProfileTypeS9Dual
    {
        [EnumMember]
        Unknown = -1,

        [EnumMember]
        Disabled = 0,     
    }
}
