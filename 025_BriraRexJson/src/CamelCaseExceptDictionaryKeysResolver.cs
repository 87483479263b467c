/*
 * Camel-cases object property names but leaves dictionary keys exactly as stored.
 */
using Newtonsoft.Json.Serialization;
using System;

namespace BriraRex.Json
{
    public class CamelCaseExceptDictionaryKeysResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
            // The identity function replaces the camel-casing the base resolver applies to keys,
            // so key "UserId" stays "UserId" rather than becoming "userId".
            contract.DictionaryKeyResolver = ((string propertyName) => propertyName);
            return contract;
        }
    }
}
