/*
 * Describes a user's subscription state along with the CloudResult of the request that produced
 * it, as a protobuf-only message. The state covers edition, plus count, expiry date, auto-extend
 * flag, status, URL, SMS quota and remaining count, miner totals and limits, and a sub-account
 * factor. Every property is a plain field wrapper, so all meaning comes from the code that fills
 * and reads it.
 */
namespace CaldeRia.Infrastructure.Contracts.SubscriptionModels
{
    using global::System;

    using ProtoBuf;

    /// <summary>
    /// Only ProtoContract is present, so unlike SystemStatus this type takes no part in
    /// DataContract serialization.
    /// </summary>
    [ProtoContract()]
    public class SubscriptionInfo
    {
        /// <summary>
        /// The constructor sets nothing, so all fields start at language defaults: null strings and
        /// RequestResult, zero ints and false for AutoExtend.
        /// </summary>
        private string _userId;
        private int _edition;
        private int _plusCount;
        private DateTime _validUntilDate;
        private bool _autoExtend;
        private SubscriptionStatus _status;
        private string _subscriptionUrl;
        private int _smsQuota;
        private int _smsLeft;
        private CloudResult _requestResult;
        private int _minersTotal;
        private int _minerLimit;
        private int _timesOverLimit;
        private int _subAccountFactor;

        public SubscriptionInfo()
        {
        }

        /// <summary>
        /// Tags run from 1 to 14 with no gaps. The tag is each member's identity on the wire, so
        /// renumbering breaks messages already stored or sent.
        /// </summary>
        [ProtoMember(1)]
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [ProtoMember(2)]
        public int Edition
        {
            get { return _edition; }
            set { _edition = value; }
        }

        [ProtoMember(3)]
        public int PlusCount
        {
            get { return _plusCount; }
            set { _plusCount = value; }
        }

        /// <summary>
        /// Until assigned this is DateTime.MinValue, so a comparison against the current date
        /// treats an unset value as already past.
        /// </summary>
        [ProtoMember(4)]
        public DateTime ValidUntilDate
        {
            get { return _validUntilDate; }
            set { _validUntilDate = value; }
        }

        [ProtoMember(5)]
        public bool AutoExtend
        {
            get { return _autoExtend; }
            set { _autoExtend = value; }
        }

        [ProtoMember(6)]
        public SubscriptionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        [ProtoMember(7)]
        public string SubscriptionUrl
        {
            get { return _subscriptionUrl; }
            set { _subscriptionUrl = value; }
        }

        [ProtoMember(8)]
        public int SmsQuota
        {
            get { return _smsQuota; }
            set { _smsQuota = value; }
        }

        [ProtoMember(9)]
        public int SmsLeft
        {
            get { return _smsLeft; }
            set { _smsLeft = value; }
        }

        [ProtoMember(10)]
        public CloudResult RequestResult
        {
            get { return _requestResult; }
            set { _requestResult = value; }
        }

        [ProtoMember(11)]
        public int MinersTotal
        {
            get { return _minersTotal; }
            set { _minersTotal = value; }
        }

        [ProtoMember(12)]
        public int MinerLimit
        {
            get { return _minerLimit; }
            set { _minerLimit = value; }
        }

        [ProtoMember(13)]
        public int TimesOverLimit
        {
            get { return _timesOverLimit; }
            set { _timesOverLimit = value; }
        }

        [ProtoMember(14)]
        public int SubAccountFactor
        {
            get { return _subAccountFactor; }
            set { _subAccountFactor = value; }
        }
    }
}
