/*
 * A single asynchronous UpdateCloudMiners call that returns a bare Task.
 */
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.Cloud.CloudConnect
{
    public interface ICloudMinerManager
    {
        Task UpdateCloudMiners();
    }
}
