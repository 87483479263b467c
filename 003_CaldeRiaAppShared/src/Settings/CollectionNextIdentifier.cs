using System;

namespace CaldeRia.App.Shared.Settings
{
    /// <summary>
    /// Next free identifier of each stored collection. A collection manager starts from its value
    /// and writes back the highest identifier it handed out when it commits.
    /// </summary>
    [Serializable]
    public sealed class CollectionNextIdentifier
    {
        public int AlgorithmId;
        public int ClockingGroupId;
        public int ClockingProfileId;
        public int CurtailRuleId;
        public int DisplayProfileId;
        public int ExchangeBalanceId;
        public int ExchangeId;
        public int ExternalMinerId;
        public int ExternalTemplateId;
        public int GroupPoolId;
        public int HostId;
        public int PredefinedRuleId;
        public int ProfitGroupId;
        public int ProfitProfileId;
        public int RuleGroupId;
        public int ManagedMinerId;
        public int ManagedTemplateId;
        public int MinerGroupId;
        public int MinerTagId;
        public int PoolBalanceId;
        public int PredefinedPoolServiceId;
        public int SinglePoolId;
        public int UserAccountId;
        public int UserCoinId;
        public int UserGroupId;
        public int UserRuleId;
        public int WalletId;
    }
}
