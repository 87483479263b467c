/*
 * Miner fields a lookup can match: IP, description, worker, group, or ASIC description.
 */
using System;

namespace CaldeRia.App.Shared.Settings.Types
{
    [Serializable]
    public enum FindByType
    {
        IpAddress = 0x00, 
        Description = 0x01, 
        WorkerName = 0x02, 
        GroupName = 0x03, 
        AsicDescription = 0x04,
    }
}
