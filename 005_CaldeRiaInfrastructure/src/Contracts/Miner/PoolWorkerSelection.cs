using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// A pool a managed miner is running on, with the worker name resolved when it was started.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class PoolWorkerSelection
    {
        public PoolWorkerSelection()
        {
        }

        public PoolWorkerSelection(int poolId, string worker)
        {
            PoolId = poolId;
            Worker = worker;
        }

        [DataMember]
        [ProtoMember(1)]
        public int PoolId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Worker { get; set; }
    }
}
