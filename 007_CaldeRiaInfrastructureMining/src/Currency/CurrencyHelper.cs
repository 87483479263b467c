/*
 * Keeps one static table from CurrencyType to a Currency built from localized name and description
 * strings plus two flags, and answers lookups against it. All four methods read the same
 * dictionary. GetAll hands out that instance rather than a copy, so an entry a caller adds or
 * removes changes what Get, UseDecimals and the name list return afterwards. Missing types are
 * handled differently: Get throws, while UseDecimals answers true.
 */
using System.Collections.Generic;
using CaldeRia.Localization;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    public static class CurrencyHelper
    {
        /// <summary>
        /// The two booleans go to the Currency constructor in this order; UseDecimals reads one of
        /// them, so JPY, IDR and VND are the only entries whose value differs in the second flag.
        /// Several entries share a description string with another currency.
        /// </summary>
        private static Dictionary<CurrencyType, Currency> _dictCurrencyInfo = new Dictionary<CurrencyType, Currency>()
        {
            { CurrencyType.AUD, new Currency(Strings.AUD, Strings.AUD_Description, true, true)},
            { CurrencyType.BRL, new Currency(Strings.BRL, Strings.BRL_Description, true, true)},
            { CurrencyType.BTC, new Currency(Strings.BTC, Strings.BTC_Description, false, true)},
            { CurrencyType.CAD, new Currency(Strings.CAD, Strings.AUD_Description, true, true)},
            { CurrencyType.CHF, new Currency(Strings.CHF, Strings.CHF_Description, false, true)},
            { CurrencyType.CNY, new Currency(Strings.CNY, Strings.CNY_Description, true, true)},
            { CurrencyType.CZK, new Currency(Strings.CZK, Strings.CZK_Description, false, true)},
            { CurrencyType.DKK, new Currency(Strings.DKK, Strings.NOK_Description,false, true)},
            { CurrencyType.EUR, new Currency(Strings.EUR, Strings.EUR_Description,true, true)},
            { CurrencyType.GBP, new Currency(Strings.GBP, Strings.GBP_Description, true, true)},
            { CurrencyType.HKD, new Currency(Strings.HKD, Strings.HKD_Description, true, true)},
            { CurrencyType.IDR, new Currency(Strings.IDR, Strings.IDR_Description, true, false)},
            { CurrencyType.INR, new Currency(Strings.INR, Strings.INR_Description, true, true)},
            { CurrencyType.JPY, new Currency(Strings.JPY, Strings.CNY_Description, true, false)},
            { CurrencyType.KRW, new Currency(Strings.KRW, Strings.KRW_Description, true, true)},
            { CurrencyType.MXN, new Currency(Strings.MXN, Strings.AUD_Description, true, true)},
            { CurrencyType.MYR, new Currency(Strings.MYR, Strings.MYR_Description, true, true)},
            { CurrencyType.NZD, new Currency(Strings.NZD, Strings.NZD_Description, true, true)},
            { CurrencyType.NOK, new Currency(Strings.NOK, Strings.NOK_Description,false, true)},
            { CurrencyType.PLN, new Currency(Strings.PLN, Strings.PLN_Description, false, true)},
            { CurrencyType.PHP, new Currency(Strings.PHP, Strings.PHP_Description, true, true)},
            { CurrencyType.RUB, new Currency(Strings.RUB, Strings.RUB_Description, true, true)},
            { CurrencyType.SEK, new Currency(Strings.SEK, Strings.NOK_Description,false, true)},
            { CurrencyType.SGD, new Currency(Strings.SGD, Strings.SGD_Description, true, true)},
            { CurrencyType.THB, new Currency(Strings.THB, Strings.THB_Description, true, true)},
            { CurrencyType.TRY, new Currency(Strings.TRY, Strings.TRY_Description, true, true)},
            { CurrencyType.USD, new Currency(Strings.USD, Strings.AUD_Description, true, true)},
            { CurrencyType.VND, new Currency(Strings.VND, Strings.VND_Description, false, false)},
            { CurrencyType.ZAR, new Currency(Strings.ZAR, Strings.ZAR_Description, true, true)},
        };

        /// <summary>
        /// The caller receives the shared table itself, and changes made through it are seen by
        /// every other method here.
        /// </summary>
        public static Dictionary<CurrencyType, Currency> GetAll()
        {
            return _dictCurrencyInfo;
        }

        public static Currency Get(CurrencyType type)
        {
            // The indexer throws KeyNotFoundException for a type with no entry, for example a
            // CurrencyType value cast from an integer outside the table.
            return _dictCurrencyInfo[type];
        }

        public static bool UseDecimals(CurrencyType type)
        {
            // True is the answer for any type without an entry, so a missing currency yields true
            // instead of an exception.
            bool useDecimals = true;
            Currency cur;
            if (_dictCurrencyInfo.TryGetValue(type, out cur))
            {
                // For a listed type the stored entry decides, so the flags in the table above
                // govern the result.
                useDecimals = cur.UseDecimals;
            }
            return useDecimals;
        }

        /// <summary>
        /// Names come from the enum's ToString, for example "AUD", not from the localized Strings
        /// values, so they do not change with the language.
        /// </summary>
        public static List<string> GetCurrencyNameListWithoutBtc()
        {
            List<string> lst = new List<string>();
            foreach (KeyValuePair<CurrencyType, Currency> kv in _dictCurrencyInfo)
            {
                // Only the BTC key is skipped, so the table as initialised gives 28 names from its
                // 29 entries.
                if (kv.Key != CurrencyType.BTC)
                    lst.Add(kv.Key.ToString());
            }
            return lst;
        }
    }
}
