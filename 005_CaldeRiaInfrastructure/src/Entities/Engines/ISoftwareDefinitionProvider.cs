/*
 * Supplies a software definition, per-algorithm engine settings, the managed software list and a
 * CUDA version string.
 */
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Software;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    public interface ISoftwareDefinitionProvider
    {
        SoftwareDefinition GetSoftwareDefinition();
        List<EngineAlgorithmSettings> GetEngineAlgorithmSettingsList();
        List<ManagedSoftware> GetManagedSoftwareList(bool useTransaction);
        /// <summary>
        /// The CUDA version comes back as a string, not as a parsed number.
        /// </summary>
        string GetCudaVersion();
    }
}
