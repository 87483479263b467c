/*
 * Holds an immutable pair of memory and core clock speeds, with memory given first in the
 * constructor.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuSpeedValue
    {
        private readonly int _MemorySpeed, _CoreSpeed;

        public GpuSpeedValue(int memorySpeed, int coreSpeed)
        {
            _MemorySpeed = memorySpeed;
            _CoreSpeed = coreSpeed;
        }

        public int MemorySpeed => _MemorySpeed;

        public int CoreSpeed => _CoreSpeed;
    }
}
