/*
 * Actions a rule applies to a variable, identified by the values 0 to 3.
 */
using System;

namespace CaldeRia.App.Shared.Rules
{
    [Flags]
    public enum RuleVariableAction
    {
        IncrementOne = 0x00,
        DecrementOne = 0x01,
        SetValue = 0x02,
        ResetAll = 0x03,
    }
}
