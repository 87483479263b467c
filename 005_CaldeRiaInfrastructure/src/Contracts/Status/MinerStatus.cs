using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Constants;
using CaldeRia.Infrastructure.Utils;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// Serialized with protobuf-net by explicit field numbers; the numbers are the wire contract,
    /// so an existing member must keep its number and a new member needs an unused one.
    /// </summary>
    [ProtoContract]
    public class MinerStatus
    {
        /// <summary>
        /// Defaults set here keep AsicSpecific and MinerErrorList non-null on a freshly built
        /// status, and mark it as having an average hash rate unless a reader clears the flag.
        /// </summary>
        public MinerStatus()
        {
            AsicSpecific = new AsicSpecificStatus();
            HasAvgHash = true;
            MinerErrorList = new List<MinerError>();
        }

        /// <summary>
        /// 上线秒数
        /// </summary>
        [ProtoMember(1)]
        public int SecondsSinceStart { get; set; }

        /// <summary>
        /// KHash 均值
        /// </summary>
        [ProtoMember(2)]
        public double KHashAvg { get; set; }

        /// <summary>
        /// KHash 5秒内均值
        /// </summary>
        [ProtoMember(3)]
        public double KHash5s { get; set; }

        /// <summary>
        /// 第二种算法计算出来的 KHash 5秒内均值
        /// </summary>
        [ProtoMember(4)]
        public double SecondKHash5s { get; set; }

        /// <summary>
        /// 发现众矿石数量
        /// </summary>
        [ProtoMember(5)]
        public int FoundBlocks { get; set; }

        /// <summary>
        /// 接受数量
        /// </summary>
        [ProtoMember(6)]
        public long Accepted { get; set; }

        /// <summary>
        /// 被拒绝数量
        /// </summary>
        [ProtoMember(7)]
        public long Rejected { get; set; }

        /// <summary>
        /// 硬件出错数量
        /// </summary>
        [ProtoMember(8)]
        public int HwErrors { get; set; }

        /// <summary>
        /// 抛弃数量
        /// </summary>
        [ProtoMember(10)]
        public long Discarded { get; set; }

        /// <summary>
        /// 陈旧数量
        /// </summary>
        [ProtoMember(11)]
        public int Stale { get; set; }

        /// <summary>
        /// 平均工作处理效率 = 总计工作份额数 / 挖矿用时（分钟）
        /// </summary>
        [ProtoMember(17)]
        public double WorkUtility { get; set; }

        /// <summary>
        /// 已接受的共享的累积难度，以来自网络的区块的难度衡量
        /// </summary>
        [ProtoMember(19)]
        public double DifficultyAccepted { get; set; }

        /// <summary>
        /// 被拒绝的共享的累积难度，以来自网络的区块的难度衡量
        /// </summary>
        [ProtoMember(20)]
        public double DifficultyRejected { get; set; }

        /// <summary>
        /// 已接受最大的一份共享的难度
        /// </summary>
        [ProtoMember(22)]
        public double BestShare { get; set; }

        /// <summary>
        /// 硬件出错率
        /// </summary>
        [ProtoMember(26)]
        public double HwErrorPercent { get; set; }

        /// <summary>
        /// 是否存在平均哈希算力
        /// </summary>
        [ProtoMember(27)]
        public bool HasAvgHash { get; set; }

        /// <summary>
        /// KHash 1分钟内均值
        /// </summary>
        [IgnoreDataMember]
        public double KHash1m { get; set; }

        /// <summary>
        /// KHash 5分钟内均值
        /// </summary>
        [IgnoreDataMember]
        public double KHash5m { get; set; }

        /// <summary>
        /// KHash 15分钟内均值
        /// </summary>
        [IgnoreDataMember]
        public double KHash15m { get; set; }

        /// <summary>
        /// 有效哈希算力
        /// </summary>
        public double KHashEffective => 0;

        /// <summary>
        /// Marked IgnoreDataMember and carrying no ProtoMember, so it is not written by the
        /// protobuf contract; a deserialized status gets only the empty instance the constructor
        /// creates.
        /// </summary>
        [IgnoreDataMember]
        public AsicSpecificStatus AsicSpecific { get; set; }

        /// <summary>
        /// If the incoming message has no entries, the list stays the empty one from the
        /// constructor rather than null.
        /// </summary>
        [ProtoMember(29)]
        public List<MinerError> MinerErrorList { get; set; }

        /// <summary>
        /// Field 30 follows 29; numbers between earlier members are skipped, so reuse none of them
        /// without checking the other side of the transfer.
        /// </summary>
        [ProtoMember(30)]
        public bool IsDualMining { get; set; }
    }
}
