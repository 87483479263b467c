/*
 * Translates algorithm names reported by an API into local algorithm names, using a table that a
 * ServiceDataLoader loads. The table is loaded again whenever the system overview manager reports
 * updated details. One coin short name is answered with a fixed algorithm before the table is
 * consulted.
 */
using CaldeRia.Infrastructure.Mining.SystemDetails;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    public class YiimpAlgorithmMapping
    {
        /// <summary>
        /// Static, so the table is shared by every instance, and the latest load from any instance
        /// replaces it for all of them.
        /// </summary>
        private static Dictionary<string, string> mapping = new Dictionary<string, string>();
        private ServiceDataLoader<YiimpAlgorithms> yiimpAlgorithmsLoader = new ServiceDataLoader<YiimpAlgorithms>();

        public YiimpAlgorithmMapping()
        {
            var sysMgr = ObjectContainer.Get<ISystemOverviewManager>();
            yiimpAlgorithmsLoader.ProcessData += (o, data) =>
            {
                if (data.Mapping != null)
                {
                    // The table is only replaced when the loaded data carries a mapping, so a load
                    // without one keeps the previous table.
                    mapping = data.GetMappings();    
                }
            };

            yiimpAlgorithmsLoader.Init(EmbeddedStringResolver.LookupString(1883054606), typeof(YiimpAlgorithms), EmbeddedStringResolver.LookupString(1883054648), sysMgr?.DownloadedDetails?.YiimpAlgorithms, true);
            if (sysMgr != null)
            {
                // Without a system overview manager, no reload subscription is made.
                sysMgr.DetailsUpdated += SysMgrDetailsUpdated;    
            }
        }

        public bool TryGetValue(string apiName, string coinShortName, out string algorithm)
        {
            if (coinShortName == EmbeddedStringResolver.LookupString(1883046747))
            {
                algorithm = EmbeddedStringResolver.LookupString(1883054831);
                return true;
            }
            
            return mapping.TryGetValue(apiName, out algorithm);
        }

        private void SysMgrDetailsUpdated(object sender, EventArgs e)
        {
            yiimpAlgorithmsLoader.ConsiderLoad(ObjectContainer.Get<ISystemOverviewManager>()?.DownloadedDetails?.YiimpAlgorithms, null);
        }
    }
}
