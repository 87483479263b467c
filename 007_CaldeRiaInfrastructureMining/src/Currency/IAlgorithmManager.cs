/*
 * Contract for resolving algorithm names, a coin's algorithm string and combined algorithm info,
 * for listing combined entries, and for checking a user-defined fast flag.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Settings;
using System.Collections.Generic;



namespace CaldeRia.Infrastructure.Mining.Currency
{
    public interface IAlgorithmManager
    {
        /// <summary>
        /// useTransaction defaults to true here and in GetCombinedAlgorithmInfo, but callers of
        /// GetCoinAlgorithmString must pass it.
        /// </summary>
        string GetAlgorithmName(string algorithm, bool useTransaction = true);

        string GetCoinAlgorithmString(CoinBase coin, bool useTransaction);

        AlgorithmInfo GetCombinedAlgorithmInfo(string algorithm, bool useTransaction = true);

        List<AlgorithmInfo> GetCombinedList(bool onlyEnabled);

        bool IsUserDefinedFast(string algorithm);

    }
}
