/*
 * Gives miner actions as bit flags that can be OR-combined into one value.
 */
using System;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    [Flags]
    public enum MinerCapabilities
    {
        /// <summary>
        /// Each value is a distinct power of two, so Stop | Start gives 10 and sets can be tested
        /// bitwise.
        /// </summary>
        None		=    0,
        Reboot      =    1,
        Stop        =    2,
        Restart     =    4,
        Start       =    8,
        Pool        =   16,
        PoolSwitch  =   32,
        PoolSave    =   64,
        PoolUserDefined = 128,
        Enable           = 256,
        Disable          = 512,
        Move             = 1024,
        Edit		     = 2048
    }
}
