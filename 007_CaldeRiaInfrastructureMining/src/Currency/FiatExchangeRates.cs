/*
 * Stores a rate per CurrencyType as a serializable dictionary, and Clone copies the pairs of any
 * such dictionary into a new instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    [Serializable]
    public class FiatExchangeRates : SerializableDictionary<CurrencyType, Double>
    {
        public FiatExchangeRates()
        {

        }

        public static FiatExchangeRates Clone(SerializableDictionary<CurrencyType, Double> clone)
        {
            FiatExchangeRates clonedCollection = new FiatExchangeRates();

            // A null source gives an empty collection rather than null.
            if (null != clone)
            {
                foreach (var element in clone)
                {
                    clonedCollection.TryAdd(element.Key, element.Value);
                }
            }
            return clonedCollection;
        }
    }
}
