/*
 * Compatibility modes None 0, Full 1, Api 2 and CommandLine 3; Native is an alias of None.
 */
using System;

namespace CaldeRia.Infrastructure.Contracts.Software
{
    [Serializable]
    public enum ManagedCompatibilityMode
    {
        None,
        Full,
        Api,
        CommandLine,
        Native = None,
    }
}
