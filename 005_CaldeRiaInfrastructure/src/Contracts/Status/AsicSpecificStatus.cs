using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// Vendor specific part of a miner status.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class AsicSpecificStatus
    {
        public WhatsminerStatus Whatsminer { get; set; }
    }
}
