using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.App.Shared.SystemOverview
{
    public partial class SoftwareDefinitionUpdate
    {
        /// <summary>
        /// The updates a release brings: the software definitions themselves when the release is
        /// newer than the ones loaded; none for no release.
        /// </summary>
        protected virtual Task<List<SystemItemUpdate>> CheckForUpdates(SoftwareDefinitionRelease definition)
        {
            var updates = new List<SystemItemUpdate>();
            int current = SoftwareModelLoader.Instance.CurrentSoftwareVersion;
            if (definition != null && definition.Version > current)
            {
                updates.Add(new SystemItemUpdate("Software definitions", current.ToString(), definition.Version.ToString()));
            }
            return Task.FromResult(updates);
        }
    }
}
