using CaldeRia.Infrastructure.Constants;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// Field numbers are the wire contract, like MinerStatus; keep each member's number when
    /// renaming or reordering.
    /// </summary>
    [ProtoContract]
    public class PoolStatus : IPoolStatus
    {
        public PoolStatus()
        {
        }

        /// <summary>
        /// 池Id，这个Id为挖矿软件启动时的自生成Id
        /// </summary>
        [ProtoMember(1)]
        public int RuntimeId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [ProtoMember(2)]
        public PoolState State { get; set; }

        /// <summary>
        /// 池Url
        /// </summary>
        [ProtoMember(4)]
        public string Url { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        [ProtoMember(5)]
        public string User { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        [ProtoMember(6)]
        public int Priority { get; set; }

        /// <summary>
        /// 份
        /// </summary>
        [ProtoMember(7)]
        public int Quota { get; set; }

           /// <summary>
        /// 接受份额数
        /// </summary>
        [ProtoMember(12)]
        public long Accepted { get; set; }

        /// <summary>
        /// 拒绝份额数
        /// </summary>
        [ProtoMember(13)]
        public long Rejected { get; set; }

        /// <summary>
        /// 抛弃数量
        /// </summary>
        [ProtoMember(14)]
        public int Discarded { get; set; }

        /// <summary>
        /// 最近一次Share时间（Unix时间戳）
        /// </summary>
        [ProtoMember(18)]
        public int LastShareTime { get; set; }

        /// <summary>
        /// 当前难度
        /// </summary>
        [ProtoMember(20)]
        public string Diff { get; set; }

        /// <summary>
        /// 全局最佳Diff
        /// </summary>
        [ProtoMember(27)]
        public double BestShare { get; set; }

        /// <summary>
        /// 池的算法
        /// </summary>
        [ProtoMember(32)]
        public string CoinAlgorithm { get; set; }

        /// <summary>
        /// 池Id，来自于配置，数据库
        /// </summary>
        [ProtoMember(34)]
        public int PoolObjectId { get; set; }

        /// <summary>
        /// 混合矿池支持
        /// </summary>
        [ProtoMember(35)]
        public bool AsicBoost { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnabled()
        {
            // Any state other than Enabled, including Dead, makes this false.
            return State == PoolState.Enabled;
        }

        /// <summary>
        /// 是否死掉
        /// </summary>
        public bool IsDead()
        {
            // True only for Dead; a pool that is neither enabled nor dead gives false from both
            // checks.
            return State == PoolState.Dead;
        }

        /// <summary>
        /// Returns the stored value as is, with no ordering or range applied here.
        /// </summary>
        public int GetPriority()
        {
            return Priority;
        }
    }
}
