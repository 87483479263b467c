/*
 * Carries only the audit record, the force-save flag and the miner, pool, host and clocking
 * collections, with the same field names and types as the matching fields of ConfigDataDto. Like
 * that class, it is a set of public fields with no behaviour, and ForceSave stays false unless it
 * is set.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.ResourceAccess.Data.Audit;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;

namespace CaldeRia.App.Shared.Application.Config
{
    public sealed class ConfigMinerDto
    {
        public AuditRecord AuditRecord;

        public bool ForceSave;

        public CollectionUpdate<ManagedMiner> ManagedMinerList;

        public CollectionUpdate<ExternalMiner> ExternalMinerList;

        public CollectionUpdate<SinglePool> SinglePoolList;

        public CollectionUpdate<GroupPool> GroupPoolList;

        public CollectionUpdate<Host> HostList;

        public CollectionUpdate<ClockingProfile> ClockingProfileList;

        public CollectionUpdate<ClockingGroup> ClockingGroupList;
    }
}
