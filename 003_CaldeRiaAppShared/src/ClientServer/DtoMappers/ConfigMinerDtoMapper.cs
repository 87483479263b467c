using CaldeRia.App.Shared.Application.Config;

namespace CaldeRia.App.Shared.ClientServer.DtoMappers
{
    /// <summary>
    /// The miner part of a change set: miners, pools, hosts and clocking.
    /// </summary>
    public static class ConfigMinerDtoMapper
    {
        public static ConfigMinerDto Create(ConfigDataDto config)
        {
            return new ConfigMinerDto
            {
                AuditRecord = config.AuditRecord,
                ForceSave = config.ForceSave,
                ManagedMinerList = config.ManagedMinerList,
                ExternalMinerList = config.ExternalMinerList,
                SinglePoolList = config.SinglePoolList,
                GroupPoolList = config.GroupPoolList,
                HostList = config.HostList,
                ClockingProfileList = config.ClockingProfileList,
                ClockingGroupList = config.ClockingGroupList
            };
        }
    }
}
