/*
 * Fetches one coin's balance for a user from the AntPool account API. GetBalance builds signed
 * form fields with GetNameValue, posts them through Post and copies the confirmed and today's
 * rewards from the response's data object into a single BalanceUserStats. The constructor declares
 * both an API key and a secret key as required, and ApiKey2 acts as the signing secret. A blank
 * response or missing data object produces a stat flagged as failed instead of an exception.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    /// <summary>
    /// https://antpoolcn.zendesk.com/hc/zh-cn/articles/218454377-%5B%E9%A1%B9%E7%9B%AE%E6%96%B9API%5D-%E4%BA%92%E8%81%94%E6%8E%A5%E5%8F%A3
    /// </summary>
    public class AntPoolBalanceAdapter : PoolBalanceAdapterBase
    {
        public AntPoolBalanceAdapter() : base("antpool.com")
        {
            SetRequiresApiKey(true);
            SetRequiresApiSecretKey(true);
        }

        public override List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName,
            PoolBalance poolBalance)
        {
            var userStats = new List<BalanceUserStats>();
            // If the key, the secret or the coin name is empty, or the coin name contains the
            // excluded substring, the method returns an empty list, so the caller gets no stat at
            // all.
            if (!string.IsNullOrEmpty(poolBalanceUser.ApiKey) &&
                !string.IsNullOrEmpty(poolBalanceUser.ApiKey2) &&
                !string.IsNullOrEmpty(defaultCoinShortName) && !defaultCoinShortName.Contains("zcash"))
            {
                BalanceUserStats userStat = new BalanceUserStats(defaultCoinShortName, poolBalanceUser.Label,
                    defaultCoinShortName, null);

                // The coin is sent upper-cased, so "btc" becomes "BTC", while the stat keeps the
                // caller's original casing.
                string coinShortName = defaultCoinShortName.ToUpper();
                var nameValue = GetNameValue(poolBalanceUser, coinShortName);
                dynamic jsonObject1 = Post("https://pool.api.antpool.com/api/account.htm", nameValue);
                dynamic jsonObject = jsonObject1 != null
                    ? jsonObject1["data"]
                    : null;

                if (jsonObject != null)
                {
                    // A reward field missing from the data keeps the stat's default value and does
                    // not count as a failure.
                    if (jsonObject.confirmed_reward != null)
                        userStat.Balance = (double) jsonObject.confirmed_reward;
                    if (jsonObject.today_reward != null)
                        userStat.PayoutLastDay = (double) jsonObject.today_reward;
                }
                else
                {
                    userStat.IsFailure = true;
                }

                BalanceAdapterHelper.UpdateCoinName(defaultCoinShortName, userStat);
                userStats.Add(userStat);
            }

            return userStats;
        }

        private dynamic Post(string url, NameValueCollection nvc)
        {   
            var response = WebHelper.SafePostForm(url, nvc, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return JToken.Parse(response);
            }

            return null;
        }

        private NameValueCollection GetNameValue(BalanceUser poolBalanceUser, string coinShortName)
        {
            // The Unix time is multiplied by 1000 to give a millisecond nonce, and the signature
            // below must be built from this same value.
            string timestamp =
                Convert.ToString(Helper.ConvertToUnixTimestamp(DateTime.UtcNow) * 1000L);
            // The HMAC-SHA256 input is the user name, the key and the nonce joined in that order,
            // keyed with ApiKey2; the hex result is upper-cased before sending.
            var signature =
                GARVARO.Infrastructure.Crypto.HmacHelper.HashSHA256(poolBalanceUser.User + poolBalanceUser.ApiKey + timestamp,
                    poolBalanceUser.ApiKey2).ToUpper();
            return new NameValueCollection
            {
                {"key", poolBalanceUser.ApiKey},
                {"nonce", timestamp},
                {"signature", signature},
                {"coin", coinShortName}
            };
        }
    }
}
