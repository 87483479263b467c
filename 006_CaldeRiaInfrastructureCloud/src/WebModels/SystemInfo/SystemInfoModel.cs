/*
 * Lists a system's GPUs; the list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.SystemInfo
{
    public class SystemInfoModel
    {
        public SystemInfoModel()
        {
        }

        public List<GpuStatusModel> GpuStatusList { get; set; }
    }
}
