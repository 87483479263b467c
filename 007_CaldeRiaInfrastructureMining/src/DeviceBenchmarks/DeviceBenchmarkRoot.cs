/*
 * Top level of a benchmark file: the members inherited from SystemVersionBase plus the Algorithms
 * list, which is null until something assigns it.
 */
using CaldeRia.Infrastructure.Mining.SystemOverview;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.DeviceBenchmarks
{
    public class DeviceBenchmarkRoot : SystemVersionBase
    {
        private List<DeviceBenchmarkEntry> algorithms;

        public DeviceBenchmarkRoot()
        {

        }

        public List<DeviceBenchmarkEntry> Algorithms
        {
            get { return algorithms; }
            set { algorithms = value; }
        }
    }
}
