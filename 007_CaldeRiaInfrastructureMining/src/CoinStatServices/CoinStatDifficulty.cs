/*
 * Selects which difficulty figure coin statistics use: the default, the current one, or one of
 * several time spans.
 */
using System;


namespace CaldeRia.Infrastructure.Mining.CoinStatServices
{
    [Serializable]
    public enum CoinStatDifficulty
    {
        Default, 
        Current,
        Hours3,
        Hours6,
        Hours24,
        Day3, 
        Day7
    }
}
