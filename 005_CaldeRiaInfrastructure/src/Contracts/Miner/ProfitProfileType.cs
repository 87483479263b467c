/*
 * Single (0) or Group (1); Profile, ProfitProfile and Predefined all equal Single.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    [Serializable]    
    public enum ProfitProfileType
    {
        Single = 0,
        Group = 1,
        Profile = Single,
        ProfitProfile = Single,
        Predefined = Single,
    }
}
