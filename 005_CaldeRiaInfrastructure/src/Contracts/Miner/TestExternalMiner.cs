using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// A request to a host's service to test an external miner, sent under the TestExternalMiner
    /// command; nothing in the program reads its members yet.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class TestExternalMiner
    {
    }

    /// <summary>
    /// The service's answer to a TestExternalMiner request.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class TestExternalMinerResult
    {
    }
}
