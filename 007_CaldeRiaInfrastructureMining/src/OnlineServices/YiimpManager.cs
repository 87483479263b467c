/*
 * Builds the list of pool services from the raw JSON that the API data provider returns for four
 * Yiimp service types. GenerateFromApiData turns each JSON entry into a PoolServiceBasic whose URL
 * is a base address plus the entry's port. A reported algorithm name is resolved through
 * YiimpAlgorithmMapping first and then through a lookup built from the algorithm provider's list.
 * Entries that resolve to no algorithm are dropped.
 */
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Components.Algorithm;
using CaldeRia.Infrastructure.Contracts.Settings;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    public class YiimpManager
    {
        private IAlgorithmProvider algorithmProvider;
        private IApiDataProvider apiDataProvider;
        private YiimpAlgorithmMapping yiimpAlgorithmMapping;

        public YiimpManager(IAlgorithmProvider algorithmProvider, IApiDataProvider apiDataProvider)
        {
            this.algorithmProvider = algorithmProvider;
            this.apiDataProvider = apiDataProvider;
            yiimpAlgorithmMapping = new YiimpAlgorithmMapping();
           
        }

        internal List<PoolServiceBasic> GetYiimpServices()
        {
            var services = new List<PoolServiceBasic>();
            // The four types are queried in this order and their services are concatenated; a type
            // with no data adds nothing.
            services.AddRange(GetServicesFromYiimpType(EmbeddedStringResolver.LookupString(1883054739), OnlineServiceType.YiimpShortUrls));
            services.AddRange(GetServicesFromYiimpType(EmbeddedStringResolver.LookupString(1883054722), OnlineServiceType.YiimpLongUrls));
            services.AddRange(GetServicesFromYiimpType(EmbeddedStringResolver.LookupString(1883054769), OnlineServiceType.YiimpExport));
            services.AddRange(GetServicesFromYiimpType(EmbeddedStringResolver.LookupString(1883054763), OnlineServiceType.YiimpWebService));
            return services;
        }

        private List<PoolServiceBasic> GetServicesFromYiimpType(string urlBaseWithoutPort, OnlineServiceType onlineServiceType)
        {
            var services = new List<PoolServiceBasic>();
            string apiData = apiDataProvider.GetData(onlineServiceType);

            // Null or empty API data gives an empty list without any parsing.
            if (!string.IsNullOrEmpty(apiData))
            {
                services = GenerateFromApiData(apiData, urlBaseWithoutPort, onlineServiceType);
            }
            return services;
        }

        /// <summary>
        /// Shape of each value in the API's JSON object; only the name and port are read, and other
        /// JSON fields are ignored during deserialization.
        /// </summary>
        public class AlgoEntry
        {
            public string Name { get; set; }
            public int Port { get; set; }
        }

       
        public List<PoolServiceBasic> GenerateFromApiData(string apiData, string urlBaseWithoutPort, OnlineServiceType onlineServiceType)
        {
            var services = new List<PoolServiceBasic>();
            try
            {
                // Lookup from lowercased names to algorithm. Each provider item adds its name, its
                // name with a fixed substring removed, and its own algorithm; the ContainsKey
                // checks keep the first item that claims a key and stop Add from throwing on
                // duplicates.
                var dict = new Dictionary<string, string>();
                foreach (var item in algorithmProvider.GetList())
                {
                    if (!string.IsNullOrEmpty(item.Name) && !dict.ContainsKey(item.Name.ToLower()))
                    {
                        dict.Add(item.Name.ToLower(), item.Algorithm);    
                    }

                    var named = item.Name?.Replace(EmbeddedStringResolver.LookupString(1883054404), string.Empty);
                    if (!string.IsNullOrEmpty(named) && !dict.ContainsKey(named.ToLower()))
                    {
                        dict.Add(named.ToLower(), item.Algorithm);
                    }

                    
                    if (!string.IsNullOrEmpty(item.Algorithm) && !dict.ContainsKey(item.Algorithm.ToLower()))
                    {
                        dict.Add(item.Algorithm.ToLower(), item.Algorithm);    
                    }
                }

                // The JSON must be an object whose property values are AlgoEntry objects; the
                // property keys themselves are not used.
                var dynamicJson = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, AlgoEntry>>(apiData);
                
                foreach (var item in dynamicJson)
                {
                    string algo = null;
                    // Lowercased to match the keys of dict; an entry without a Name throws here
                    // and ends the loop.
                    string name = item.Value.Name.ToLower();
                    //try to load from mapping first. if not found in mapping, use simple replace name
                    if (!yiimpAlgorithmMapping.TryGetValue(name, null, out algo))
                    {
                        if (!dict.TryGetValue(name, out algo))
                        {
                            // As a last try, a fixed substring is stripped from the reported name
                            // before a second lookup; if that also misses, algo stays null and the
                            // entry is skipped.
                            dict.TryGetValue(name.Replace(EmbeddedStringResolver.LookupString(1883054412), string.Empty), out algo);    
                        }
                    }


                    if (!string.IsNullOrEmpty(algo))
                    {
                        var port = item.Value.Port;

                        string personalization = null;
                        if (Equals(onlineServiceType, OnlineServiceType.YiimpShortUrls) || Equals(onlineServiceType, OnlineServiceType.YiimpLongUrls))
                        {
                            if (IsPersonalizationAlgorithm(algo))
                            {
                                personalization = EmbeddedStringResolver.LookupString(1883054452);
                            }
                        }


                        // The reported name is used as both AlgorithmUrl and AlgorithmApi. For
                        // example, port 4233 gives urlBaseWithoutPort, a fixed separator string
                        // and "4233" joined together. ExcludeFromProfitSwitching is true only for
                        // one specific resolved algorithm.
                        services.Add(new PoolServiceBasic(urlBaseWithoutPort + EmbeddedStringResolver.LookupString(1883054459) + port.ToString(), onlineServiceType, algo, name, name, (algo == EmbeddedStringResolver.LookupString(1883054435)), personalization));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed JSON, is logged, and the services collected
                // before it are still returned.
                Logger.LogException(ex, true, null, false, true);
            }
            return services;
        }

        public bool IsPersonalizationAlgorithm(string algo)
        {
            // True only for seven fixed algorithm names; one of them is also the algorithm that
            // YiimpAlgorithmMapping.TryGetValue returns for its special coin.
            return algo == EmbeddedStringResolver.LookupString(1883054356) || algo == EmbeddedStringResolver.LookupString(1883054336) || algo == EmbeddedStringResolver.LookupString(1883054396) || algo == EmbeddedStringResolver.LookupString(1883054379) || algo == EmbeddedStringResolver.LookupString(1883054535) || algo == EmbeddedStringResolver.LookupString(1883054581) || algo == EmbeddedStringResolver.LookupString(1883054831);
        }

        /// <summary>
        /// Consults only YiimpAlgorithmMapping, not the provider-based lookup that
        /// GenerateFromApiData also uses, and returns null when the mapping has no entry.
        /// </summary>
        public string GetAlgorithmMapping(string apiAlgoName)
        {
            string algo;
            if (yiimpAlgorithmMapping.TryGetValue(apiAlgoName, null, out algo))
            {
                return algo;    
            }

            return null;
        }
    }
}
