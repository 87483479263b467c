/*
 * A predefined UserRule subtype that only clears IsUserDefinied; it adds no triggers, actions,
 * factory or upgrade logic.
 */
using System;

namespace CaldeRia.App.Shared.Rules.Predefined
{
    [Serializable]
    public class MultiEngineProfitSwitchingRule : UserRule
    {
        public MultiEngineProfitSwitchingRule()
        {
            IsUserDefinied = false;
        }

        public MultiEngineProfitSwitchingRule(MultiEngineProfitSwitchingRule copy)
            : base(copy)
        {
        }
    }
}
