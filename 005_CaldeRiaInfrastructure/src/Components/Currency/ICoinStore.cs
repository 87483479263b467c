/*
 * Contract for the coin catalogue. It looks coins up by name, name plus algorithm, identifier or
 * algorithm, and lists coins with their stats. It also reads and updates stats and properties,
 * deletes user-defined coins, checks the blacklist and gives image references. An event is raised
 * for property updates.
 */
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Components.Currency
{
    public interface ICoinStore
    {
        bool DeleteUserDefinedCoin(string shortName);
        CoinStats FastGetCoinStats(CoinBase coin);
        List<CoinAndStats> GetAllCoinsAndStats();
        CoinBase GetAnyCoinByName(string shortName);
        CoinBase GetCoinByIdentifier(CoinBase coin);
        /// <summary>
        /// This overload resolves from a CoinRef; the one above resolves from a full CoinBase.
        /// </summary>
        CoinBase GetCoinByIdentifier(CoinRef coinRef);
        CoinBase GetCoinByName(string shortName, string algorithm);
        CoinBase GetCoinByStringIdentifier(string dictIdentifier);
        List<Coin> GetCoinList(bool includeUserDefined, bool currentWorking);
        CoinStats GetCoinStats(CoinBase coin);
        Coin GetGenericCoinByAlgorithm(string alg);
        string GetImgSrcReference(CoinBase coin);
        CoinStats GetStats(CoinBase coin, bool refreshCoinReference = false);
        bool IsBlacklisted(string coinFullName);
        /// <summary>
        /// Carries the same CoinPropertyUpdate type that the void SetCoinProperties overload takes.
        /// </summary>
        event EventHandler<CoinPropertyUpdate> CoinPropertyUpdated;
        void SetCoinProperties(CoinPropertyUpdate coinPropUpdate);
        bool SetCoinProperties(string shortName, string name, string algorithm, CoinBase inputCoin, bool modifyOverrideStats);
        void UpdateOnlineCoinList(List<CoinStats> statsList);
        void UpdatePredefinedCoin(CoinBase coin);
        string GetCoinImageName(CoinBase coin, bool returnNullIfNotFound = false);
    }
}
