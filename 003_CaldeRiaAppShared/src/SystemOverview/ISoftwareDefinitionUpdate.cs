/*
 * Declares software definition updating: a HasDefinition flag, check and update events, updating
 * from a release or from raw bytes, checking against a required version with dev and beta
 * switches, and a trigger.
 */
using CaldeRia.Infrastructure.Entities.Engines;
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.SystemOverview
{
    public interface ISoftwareDefinitionUpdate
    {
        bool HasDefinition { get; set; }

        event EventHandler CheckedDefinition;
        event EventHandler SoftwareUpdated; 

        Task UpdateSoftware(SoftwareDefinitionRelease overview);
        void UpdateSoftware(byte[] software);

        Task<SoftwareDefinitionItemUpdate> CheckSoftwareUpdate(Version requireVersion, bool isDev, bool isBeta);
        void TriggerUpdate();
    }
}
