/*
 * Maps miner type strings reported by the API to KnownHardware values and display names. The
 * static constructor reads the embedded ASICs.json once and builds a prefix list and a name table.
 * Entries whose KnownHardware text does not parse as an enum member are skipped. The prefix list
 * is sorted longest first, so the first match in GetKnownHardware is the most specific one. If
 * loading throws, the error is logged and lookups fall back to None or to the enum's own string.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components.Asic
{
    /// <summary>
    /// See: https://en.bitcoin.it/wiki/List_of_ASICs  
    /// </summary>
    public static class AsicHardwareProvider
    {
        /// <summary>
        /// Sorted with the longest DetectString first so the most specific match is found first.
        /// </summary>
        static List<HardwareMapping> _DetectList = new List<HardwareMapping>();

        /// <summary>
        /// Holds the first entry seen for each KnownHardware, built as vendor ShortName plus miner
        /// Name, e.g. "X" and "Y 1" give "X Y 1".
        /// </summary>
        static Dictionary<KnownHardware, string> _DisplayNames = new Dictionary<KnownHardware, string>();

        static AsicHardwareProvider()
        {
            try
            {
                var _Hardwares = JsonConvert.DeserializeObject<AsicHardwareListing>(AssemblyHelper.LoadTextResource(typeof(AsicHardwareProvider), "ASICs.json"));

                // Covers JSON that deserializes to null, such as a resource containing the literal
                // null.
                if (_Hardwares != null)
                {
                    foreach (var vendor in _Hardwares.Hardware)
                    {
                        foreach (var miner in vendor.Miners)
                        {
                            if (!string.IsNullOrEmpty(miner.KnownHardware))
                            {
                                KnownHardware knownHardware;
                                // Enum.TryParse here is case-sensitive, so the JSON text must
                                // match the member name exactly.
                                if (System.Enum.TryParse(miner.KnownHardware, out knownHardware))
                                {
                                    if (miner.Matching != null)
                                    {
                                        foreach (var detect in miner.Matching)
                                        {
                                            _DetectList.Add(new HardwareMapping { Hardware = knownHardware, DetectString = detect });
                                        }
                                    }

                                    if (!_DisplayNames.ContainsKey(knownHardware))
                                    {
                                        _DisplayNames.Add(knownHardware, vendor.ShortName + " " + miner.Name);
                                    }
                                }

                            }
                        }
                    }
                }

                // Sorts by descending length. With prefixes "AB" and "ABC", "ABC" comes first.
                // Order among equal lengths is not guaranteed.
                _DetectList.Sort((a, b) => b.DetectString.Length.CompareTo(a.DetectString.Length));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Failed to deserialize ASICs.json from embedded resource", false, true);
            }
        }

        /// <summary>
        /// String from the hardware provided from API.
        /// </summary>
        public static KnownHardware GetKnownHardware(string minerType)
        {
            KnownHardware retval = KnownHardware.None;
            // Null or empty input returns None without searching.
            if (!string.IsNullOrEmpty(minerType))
            {
                // Uses a case-insensitive prefix test. For input "abcd", the sorted list hits
                // "ABC" before "AB".
                var detect = _DetectList.Find(mapping => minerType.StartsWith(mapping.DetectString, StringComparison.OrdinalIgnoreCase));
                if (detect != null)
                {
                    retval = detect.Hardware;
                }
            }
            return retval;
        }

        public static string GetDisplayName(KnownHardware knownHardware)
        {
            string result;
            if (_DisplayNames.TryGetValue(knownHardware, out result))
            {
                return result;
            }
            else
            {
                // Used when no JSON entry supplied a name, including after a failed load.
                return PerformanceEnum<KnownHardware>.GetString((int)knownHardware);
            }
        }
    }
}
