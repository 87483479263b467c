/*
 * Declares what a profit profile exposes, namely its algorithm settings, type, ID and description,
 * together with enums for power modes, predefined hardware profile types and the level of
 * algorithm support.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.ProfitSwitching
{
    public interface IProfitProfile 
    {
        List<AlgorithmSettings> AlgorithmSettingsList { get; }
        ProfitProfileType Type  { get; }
        int ID { get; set; }
        string GetDescription();
    }

    public enum PowerMode
    {
        ActualStatic = 0,
        ActualLinear = 1,
        Linear = 2,
        Static = 3
    }

    public enum ProfitProfilePredefinedType
    {
        None = 0,
        Amd = 1,
        Nvidia = 2, 
        IntelCPU = 3,
        AmdCPU = 4,
        /// <summary>
        /// Undefined is an alias of None, so both names share the value 0 and compare equal.
        /// </summary>
        Undefined = None
    }

    public enum AlgorithmSupportType
    {
        None = 0,
        DualOnly = 1,
        Full = 2,
    }
}
