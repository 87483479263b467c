using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// A named group that rules are sorted into.
    /// </summary>
    [Serializable]
    public class RuleGroup : Configurable<RuleGroup>
    {
        public RuleGroup()
        {
        }

        public RuleGroup(RuleGroup copy)
        {
            this.CopyFromClone(copy);
        }

        public string Description { get; set; }

        public override RuleGroup Clone()
        {
            return new RuleGroup(this);
        }

        public override void CopyFromClone(RuleGroup clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
        }

        public override string GetDescription()
        {
            return this.Description;
        }
    }
}
