/*
 * Carries a user's subscription details from a cloud request as plain settable properties, with no
 * checks linking related values such as SmsLeft to SmsQuota or MinersTotal to MinerLimit.
 */
using System;

namespace CaldeRia.Infrastructure.Cloud.SubscriptionModels
{
    public class SubscriptionInfo
    {
        public SubscriptionInfo()
        {
        }

        public string UserId { get; set; }
        public int Edition { get; set; }
        public int PlusCount { get; set; }
        public DateTime ValidUntilDate { get; set; }
        public bool AutoExtend { get; set; }
        public SubscriptionStatus Status { get; set; }
        public string SubscriptionUrl { get; set; }
        public int SmsQuota { get; set; }
        public int SmsLeft { get; set; }
        /// <summary>
        /// Unless assigned, this reads GeneralError, the enum's zero value.
        /// </summary>
        public CloudResult RequestResult { get; set; }
        public int MinersTotal { get; set; }
        public int MinerLimit { get; set; }
        public int TimesOverLimit { get; set; }
        public int SubAccountFactor { get; set; }
    }
}
