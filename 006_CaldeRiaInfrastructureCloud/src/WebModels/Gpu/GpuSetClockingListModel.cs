/*
 * Wraps a list of clocking changes. Properties stays null until assigned.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Gpu
{
    public class GpuSetClockingListModel
    {
        public GpuSetClockingListModel()
        {
        }

        public List<GpuSetClockingModel> Properties { get; set; }
    }
}
