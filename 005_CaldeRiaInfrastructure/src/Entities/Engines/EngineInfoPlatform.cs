/*
 * Describes one platform's engine build (its executable, folders and a list of EngineInfoVersion
 * entries) and picks which entry to run. GetEngineInfoVersion scans the list once and collects
 * several candidates, then chooses among them in a fixed order. List order matters, because the
 * first entry is both the last-resort fallback and what GetHighestInfoVersion returns.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    public class EngineInfoPlatform
    {
        /// <summary>
        ///     Executable name, contains filename of the main excutable or bat, which will be used to run a miner.
        /// </summary>
        public string Executable { get; set; }

        public string InstancePath { get; set; }

        public string ExtractPath { get; set; }

        public List<EngineInfoVersion> Versions { get; set; }

        /// <summary>
        /// Returns the first entry without comparing versions, so it is the highest only if the
        /// list is kept in that order; returns null for a null or empty list.
        /// </summary>
        public EngineInfoVersion GetHighestInfoVersion()
        {
            if (!(Versions?.Count > 0))
                return null;
            return Versions[0];
        }

        /// <summary>
        ///     Gets highest compatible version
        /// </summary>
        public EngineInfoVersion GetEngineInfoVersion(EngineAlgorithmSettings engineSettings, string fallbackComputeVersion, bool fallbackToFirst = true)
        {
            // Candidates filled during the scan: the first compute match, the exact version match,
            // the highest compute version below the preferred one, and the first entry.
            EngineInfoVersion bestMatchVersion = null;
            EngineInfoVersion exactMatchVersion = null;
            EngineInfoVersion lowCuda = null;
            EngineInfoVersion firstVersion = null;
            if (Versions?.Count > 0)
            {
                firstVersion = Versions[0];
                var preferredPrefix = engineSettings.PreferredComputeVersion;
                //use default if none is given, since there is no algoSetting
                if (string.IsNullOrEmpty(preferredPrefix) && !string.IsNullOrEmpty(firstVersion.ComputeVersion))
                {
                    preferredPrefix = fallbackComputeVersion;
                }
                try
                {
                    // An empty or unparsable prefix leaves preferredVersion null, which makes the
                    // very first entry the best match and lets any entry match on version alone.
                    Version.TryParse(preferredPrefix, out Version preferredVersion);
                    foreach (var info in Versions)
                    {
                        if (bestMatchVersion == null)
                        {
                            // This is an exact string comparison, so "11" does not match "11.0";
                            // once a best match exists, lowCuda stops being updated.
                            if (preferredVersion == null ||
                                info.ComputeVersion == preferredPrefix)
                            {
                                bestMatchVersion = info;
                            }
                            else
                            {
                                //find nearest smaller compute version to fallback to.
                                if (info.GetComputeVersionData() != null &&
                                    preferredVersion > info.GetComputeVersionData())
                                {
                                    if (lowCuda == null ||
                                        lowCuda.GetComputeVersionData() < info.GetComputeVersionData())
                                    {
                                        lowCuda = info;
                                    }
                                }
                            }
                        }

                        // An entry that matches both the preferred version and the compute version
                        // wins outright and ends the scan.
                        if (info.Version == engineSettings.PreferredVersion &&
                            (preferredVersion == null ||
                             info.ComputeVersion == preferredPrefix))
                        {
                            exactMatchVersion = info;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and selection continues with whatever candidates were
                    // found before it.
                    Logger.LogException(ex, true, null);
                }
            }

            if (exactMatchVersion != null)
                return exactMatchVersion;
            // Example: with preferred compute 11.0 and entries (1.2, compute 10.2) then (1.1,
            // compute 11.0), lowCuda is 1.2 and the best match is 1.1. Since 1.1 < 1.2, the newer
            // build 1.2 with the lower compute version is returned.
            if (bestMatchVersion != null &&
                lowCuda != null &&
                Version.TryParse(bestMatchVersion.Version, out Version bestMatchVer) &&
                Version.TryParse(lowCuda.Version, out Version lowCudaVer) && 
                bestMatchVer < lowCudaVer)
                return lowCuda;
            if (bestMatchVersion != null)
                return bestMatchVersion;
            if (lowCuda != null)
                return lowCuda;
            if(fallbackToFirst)
                return firstVersion;
            return null;
        }
    }
}
