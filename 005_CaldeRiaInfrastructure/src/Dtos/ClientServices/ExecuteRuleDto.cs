/*
 * Carries a rule id, a miner group description and a miner list as one protobuf-only message.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using ProtoBuf;

    [ProtoContract()]
    public sealed class ExecuteRuleDto
    {
        /// <summary>
        /// The constructor sets nothing, so RuleId defaults to 0 and both references start null. A
        /// missing id is indistinguishable from rule 0.
        /// </summary>
        private int _ruleId;
        private string _minerGroupDescription;
        private ListIdentityDto _minerList;

        public ExecuteRuleDto()
        {
        }

        [ProtoMember(1)]
        public int RuleId
        {
            get { return _ruleId; }
            set { _ruleId = value; }
        }

        [ProtoMember(2)]
        public string MinerGroupDescription
        {
            get { return _minerGroupDescription; }
            set { _minerGroupDescription = value; }
        }

        [ProtoMember(3)]
        public ListIdentityDto MinerList
        {
            get { return _minerList; }
            set { _minerList = value; }
        }
    }
}
