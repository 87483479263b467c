using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A host (the service that runs managed miners) as the web sends it to be added or changed.
    /// </summary>
    public class HostModelProvider : HostModel, IReconstructor<Host>
    {
        public void ReconstructTo(ref Host obj)
        {
            obj.Description = Description;
            obj.Hostname = Hostname;
            obj.ProtocolVersion = (ProtocolVersion)ProtocolVersion;
            obj.IsRemoteProxy = IsRemoteProxy;
        }
    }
}
