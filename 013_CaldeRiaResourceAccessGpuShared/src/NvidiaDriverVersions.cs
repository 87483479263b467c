/*
 * Maps an NVIDIA driver version to a CUDA version string, using separate static Windows and Linux
 * tables of minimum driver versions. GetOldVersionWarning calls GetNvidiaCudaVersion, parses the
 * result and compares it with a threshold.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared;

using System;
using System.Collections.Generic;

public class NvidiaDriverVersions
{
    /// <summary>
    /// Rows must stay sorted by ascending driverMin, because each row covers drivers from its own
    /// minimum up to the next row's. Minor parts are integers, so (496, 04) is 496.4, and driver
    /// 496.13 lies above it.
    /// </summary>
    private static List<(string cudaVer, Version driverMin)> windowsVersions = new List<(string cudaVer, Version driverMin)>()
    {
        (cudaVer: "0", driverMin: new Version(0, 0)),
        (cudaVer: "8", driverMin: new Version(369, 30)),
        (cudaVer: "8.0", driverMin: new Version(385, 54)),
        (cudaVer: "9.0", driverMin: new Version(391, 29)),
        (cudaVer: "9.1", driverMin: new Version(397, 44)),
        (cudaVer: "10.0", driverMin: new Version(411, 31)),
        (cudaVer: "10.1", driverMin: new Version(418, 96)),
        (cudaVer: "10.2", driverMin: new Version(441, 22)),
        (cudaVer: "11.0", driverMin: new Version(451, 48)),
        (cudaVer: "11.1", driverMin: new Version(456, 38)),
        (cudaVer: "11.2", driverMin: new Version(460, 82)),
        (cudaVer: "11.3", driverMin: new Version(465, 89)),
        (cudaVer: "11.4", driverMin: new Version(471, 11)),
        (cudaVer: "11.5", driverMin: new Version(496, 04)),
        (cudaVer: "11.6", driverMin: new Version(511, 23)),
        (cudaVer: "11.7", driverMin: new Version(516, 01)),
        (cudaVer: "11.8", driverMin: new Version(520, 06)),
        (cudaVer: "12.0", driverMin: new Version(527, 41)),
        (cudaVer: "12.1", driverMin: new Version(531, 14)),
        (cudaVer: "12.2", driverMin: new Version(536, 25)),
        (cudaVer: "12.3", driverMin: new Version(545, 84)),
    };

    /// <summary>
    /// The Linux table follows the same ordering rule and is used when isWindows is false.
    /// </summary>
    private static List<(string cudaVer, Version driverMin)> linuxVersions = new List<(string cudaVer, Version driverMin)>()
    {
        (cudaVer: "0", driverMin: new Version(0, 0)),
        (cudaVer: "8", driverMin: new Version(367, 48)),
        (cudaVer: "8.0", driverMin: new Version(384, 81)),
        (cudaVer: "9.0", driverMin: new Version(390, 46)),
        (cudaVer: "9.1", driverMin: new Version(396, 26)),
        (cudaVer: "10.0", driverMin: new Version(410, 48)),
        (cudaVer: "10.1", driverMin: new Version(418, 39)),
        (cudaVer: "10.2", driverMin: new Version(440, 33)),
        (cudaVer: "11.0", driverMin: new Version(450, 51)),
        (cudaVer: "11.1", driverMin: new Version(455, 23)),
        (cudaVer: "11.2", driverMin: new Version(460, 27)),
        (cudaVer: "11.3", driverMin: new Version(465, 19)),
        (cudaVer: "11.4", driverMin: new Version(470, 42)),
        (cudaVer: "11.5", driverMin: new Version(495, 29)),
        (cudaVer: "11.6", driverMin: new Version(510, 39)),
        (cudaVer: "11.7", driverMin: new Version(515, 43)),
        (cudaVer: "11.8", driverMin: new Version(520, 61)),
        (cudaVer: "12.0", driverMin: new Version(525, 60)),
        (cudaVer: "12.1", driverMin: new Version(530, 30)),
        (cudaVer: "12.2", driverMin: new Version(535, 54)),
        (cudaVer: "12.3", driverMin: new Version(545, 23)),
    };

    /// <summary>
    /// Returns the CUDA string only when it parses and lies below warnIfCudaBelow; otherwise it
    /// returns null. For example, Windows driver 441.22 maps to 10.2, which is below 11.0, so the
    /// result is 10.2.
    /// </summary>
    public static string GetOldVersionWarning(Version nvidiaVersion, Version warnIfCudaBelow, bool isWindows)
    {
        var cudaNvidia = GetNvidiaCudaVersion(nvidiaVersion, isWindows);

        // Version.TryParse needs at least a major and a minor part, so the results 0, 8 and the
        // empty string all fail here and return null.
        if (Version.TryParse(cudaNvidia, out var cudaVersion))
        {
            if (cudaVersion < warnIfCudaBelow)
            {
                return cudaNvidia;
            }
        }

        return null;
    }

    public static string GetNvidiaCudaVersion(Version nvidiaVersion, bool isWindows = true)
    {
        // A major of zero skips the lookup. nvidiaVersion must not be null, because its Major is
        // read directly.
        if (nvidiaVersion.Major != 0)
        {
            List<(string cudaVer, Version driverMin)> cudaVersions;

            if (isWindows)
            {
                cudaVersions = windowsVersions;
            }
            else
            {
                cudaVersions = linuxVersions;
            }

            // Linear scan for the row whose range holds the version: Windows 460.89 is at least
            // 460.82 and below 465.89, so the result is 11.2.
            for (var i = 0; i < cudaVersions.Count; i++)
            {
                var current = cudaVersions[i];

                if (i + 1 < cudaVersions.Count)
                {
                    var next = cudaVersions[i + 1];

                    if (nvidiaVersion >= current.driverMin && nvidiaVersion < next.driverMin)
                    {
                        return current.cudaVer;
                    }
                }
                else
                {
                    // The last row has no upper bound, so a newer driver such as Windows 550.0
                    // maps to 12.3.
                    if (nvidiaVersion >= current.driverMin)
                    {
                        return current.cudaVer;
                    }
                }
            }
        }

        // Reached only when Major is zero, because the 0.0 first row catches every nonzero version
        // below the next row.
        return string.Empty;
    }
}
