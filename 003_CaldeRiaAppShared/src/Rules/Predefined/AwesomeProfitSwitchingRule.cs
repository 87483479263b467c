/*
 * A predefined UserRule subtype that only clears IsUserDefinied; it adds no triggers, actions,
 * factory or upgrade logic.
 */
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class AwesomeProfitSwitchingRule : UserRule
    {
        public AwesomeProfitSwitchingRule()
        {
            IsUserDefinied = false;
        }

        public AwesomeProfitSwitchingRule(AwesomeProfitSwitchingRule copy)
            : base(copy)
        {
        }
    }
}
