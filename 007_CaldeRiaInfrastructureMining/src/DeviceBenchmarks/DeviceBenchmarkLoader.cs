/*
 * Loads a DeviceBenchmarkRoot for one of two CPU families. Each call builds a new
 * ServiceDataLoader, initialises it with a JSON path, the target type and an XML file name, and
 * returns its LatestData.
 */
using CaldeRia.Infrastructure.Mining.SystemOverview;

namespace CaldeRia.Infrastructure.Mining.DeviceBenchmarks
{
    public class DeviceBenchmarkLoader
    {
        public DeviceBenchmarkLoader()
        {

        }

        public static DeviceBenchmarkRoot LoadIntelCpu()
        {
            // A fresh loader per call means nothing loaded here is kept between calls.
            ServiceDataLoader<DeviceBenchmarkRoot> ServiceDataLoader 
                = new ServiceDataLoader<DeviceBenchmarkRoot>();
            ServiceDataLoader.Init(@"devices\cpu\intel\intelcpu.json", typeof(DeviceBenchmarkRoot), "intelcpu.xml", null, false);
            return ServiceDataLoader.LatestData;
        }

        public static DeviceBenchmarkRoot LoadAmdRyzenCpu()
        {
            ServiceDataLoader<DeviceBenchmarkRoot> ServiceDataLoader
                = new ServiceDataLoader<DeviceBenchmarkRoot>();
            ServiceDataLoader.Init(@"devices\cpu\ryzen_benchmarks.json", typeof(DeviceBenchmarkRoot), "amdcpu.xml", null, false);
            return ServiceDataLoader.LatestData;
        }
    }
}
