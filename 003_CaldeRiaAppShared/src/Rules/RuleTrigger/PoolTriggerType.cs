/*
 * Ways a rule trigger matches pools; the enum is serializable, so keep the numbers stable.
 */
using System;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public enum PoolTriggerType
    {
        AnyPoolContains = 0,
        CurrentPoolContains = 1,
        NoPoolContains = 2,
        AnyPoolMissing = 3
    }
}
