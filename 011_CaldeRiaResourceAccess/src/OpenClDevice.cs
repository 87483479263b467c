/*
 * Holds data for one OpenCL device: a vendor-level and a global index, the PCI bus ID, the
 * platform ID, the total memory size and the vendor. Each property reads and writes its own field
 * with no validation. The parameterless constructor sets nothing, so the integer fields start at
 * zero until a caller fills them.
 */
using CaldeRia.Infrastructure.Contracts.GPU;

namespace CaldeRia.ResourceAccess
{
    public class OpenClDevice
    {
        private int _vendorClIndex;
        private int _globalClIndex;
        private int _pciBusId;
        private int _platformId;
        private int _totalMemorySize;
        private GpuVendor _gpuVendor;

        public OpenClDevice()
        {
        }

        #region Properties
        public int VendorClIndex
        {
            get { return _vendorClIndex; }
            set { _vendorClIndex = value; }
        }

        public int GlobalClIndex
        {
            get { return _globalClIndex; }
            set { _globalClIndex = value; }
        }

        public int PciBusId
        {
            get { return _pciBusId; }
            set { _pciBusId = value; }
        }

        public int PlatformId
        {
            get { return _platformId; }
            set { _platformId = value; }
        }

        public int TotalMemorySize
        {
            get { return _totalMemorySize; }
            set { _totalMemorySize = value; }
        }

        public GpuVendor GpuVendor
        {
            get { return _gpuVendor; }
            set { _gpuVendor = value; }
        }
        #endregion Properties
    }
}
