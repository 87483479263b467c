/*
 * Download modes where Manual is 0 and therefore the default, and AutoSoftware is 1.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Software
{
    [Serializable]
    public enum SoftwareDownloadMode
    {
        Manual,
        AutoSoftware,
    }
}
