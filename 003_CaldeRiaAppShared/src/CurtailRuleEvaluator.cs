using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Intelligence.Scripting.Providers;
using CaldeRia.ScriptInterface;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.CurtailRules.Providers.Cpower;

/// <summary>
/// Decides from the external curtailment API whether a rule's curtailment is active right now.
/// </summary>
internal sealed class CpowerManager
{
    private WebDownloadProvider downloadProvider;

    /// <summary>
    /// Windows are cached for 30 seconds; the cache holds one list whichever rule's key was used to
    /// fetch it.
    /// </summary>
    private LazyCache<List<CpowerManager.CurtailWindow>> windowCache;

    public CpowerManager()
    {
        downloadProvider = new WebDownloadProvider();
        windowCache = new LazyCache<List<CpowerManager.CurtailWindow>>(TimeSpan.FromSeconds(30), null, false);
    }

    public CurtailState GetState(CurtailRule rule)
    {
        // Returns None when the rule has no API key, Inactive when no matching window applies, and
        // Active otherwise.
        CurtailState result = CurtailState.None;
        if (!string.IsNullOrEmpty(rule.ApiKey)) {
            result = CurtailState.Inactive;
            foreach (CpowerManager.CurtailWindow current in windowCache.Get(() => DownloadWindows(rule), false)) {
                // A window counts only while now is inside it, its amount is positive, and its
                // provider parameter matches the rule ignoring case.
                if (current.IsWithinWindow() && current.GetAmount() > 0 && string.Equals(current.GetProviderParameter(), rule.ProviderParameter, StringComparison.OrdinalIgnoreCase)) {
                    result = CurtailState.Active;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Any network or parse error yields an empty list, so the rule then evaluates as Inactive.
    /// </summary>
    private List<CpowerManager.CurtailWindow> DownloadWindows(CurtailRule rule)
    {
        List<CurtailWindow> windows = new List<CurtailWindow>();
        try {
            // The request has a 10000 millisecond timeout.
            string response = downloadProvider.GetStringEx(StringLookup.cfb(-1010752790), new Dictionary<string, string> {
                {
                    StringLookup.cfb(-1010752836),
                    rule.ApiKey
                }
            }, null, 10000);
            if (!string.IsNullOrEmpty(response)) {
                JObject root = JObject.Parse(response);
                if (root != null && root[StringLookup.cfb(-1010752861)] != null) {
                    IEnumerator<JToken> enumerator = ((IEnumerable<JToken>)root[StringLookup.cfb(-1010752861)]).GetEnumerator();
                    while (enumerator.MoveNext()) {
                        JObject entry = (JObject)enumerator.Current;
                        bool isSet = entry.Value<bool>(StringLookup.cfb(-1010752940));
                        bool isExcluded = entry.Value<bool>(StringLookup.cfb(-1010752955));
                        // Only entries that are set and not excluded produce windows.
                        if (isSet && !isExcluded && entry[StringLookup.cfb(-1010752912)] != null) {
                            IEnumerator<JToken> enumerator2 = ((IEnumerable<JToken>)entry[StringLookup.cfb(-1010752912)]).GetEnumerator();
                            while (enumerator2.MoveNext()) {
                                JObject item = (JObject)enumerator2.Current;
                                CurtailWindow window = new CurtailWindow();
                                // Every item under an entry gets that entry's start and end times;
                                // times are converted to UTC to match the UtcNow comparison.
                                window.SetStartTime(entry.Value<DateTime>(StringLookup.cfb(-1010752748)).ToUniversalTime());
                                window.SetEndTime(entry.Value<DateTime>(StringLookup.cfb(-1010752763)).ToUniversalTime());
                                window.SetProviderParameter(item.Value<string>(StringLookup.cfb(-1010761408)));
                                window.SetAmount(item.Value<double>(StringLookup.cfb(-1010752916)));
                                windows.Add(window);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception) {
        }
        return windows;
    }

    internal sealed class CurtailWindow
    {
        private DateTime startTime;

        private DateTime endTime;

        private string providerParameter;

        private double amount;

        public CurtailWindow()
        {
        }

        public DateTime GetStartTime()
        {
            return startTime;
        }

        public void SetStartTime(DateTime value)
        {
            startTime = value;
        }

        public DateTime GetEndTime()
        {
            return endTime;
        }

        public void SetEndTime(DateTime value)
        {
            endTime = value;
        }

        public string GetProviderParameter()
        {
            return providerParameter;
        }

        public void SetProviderParameter(string value)
        {
            providerParameter = value;
        }

        public double GetAmount()
        {
            return amount;
        }

        public void SetAmount(double value)
        {
            amount = value;
        }

        public bool IsWithinWindow()
        {
            // Both ends are inclusive.
            return DateTime.UtcNow >= GetStartTime() && DateTime.UtcNow <= GetEndTime();
        }
    }
}
