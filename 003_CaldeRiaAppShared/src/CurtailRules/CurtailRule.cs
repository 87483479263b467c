using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.CurtailRules
{
    /// <summary>
    /// A demand-response account: the key of the curtailment provider's API and the site parameter whose curtailment windows apply.
    /// </summary>
    [Serializable]
    public class CurtailRule : Configurable<CurtailRule>
    {
        public CurtailRule()
        {
        }

        public CurtailRule(CurtailRule copy)
        {
            this.CopyFromClone(copy);
        }

        public string ApiKey { get; set; }

        public string ProviderParameter { get; set; }

        public override CurtailRule Clone()
        {
            return new CurtailRule(this);
        }

        public override void CopyFromClone(CurtailRule clone)
        {
            base.CopyFromClone(clone);
            this.ApiKey = clone.ApiKey;
            this.ProviderParameter = clone.ProviderParameter;
        }
    }
}
