using CaldeRia.Infrastructure.Contracts.GPU;

namespace CaldeRia.Infrastructure.Engines.Common.Prepare
{
    /// <summary>
    /// What a mining software needs from the GPU selection: which vendors it counts, which kind
    /// of id it takes and how the ids are joined on its command line.
    /// </summary>
    public class GpuSelect
    {
        public GpuVendor VendorFlags { get; set; }

        public GpuIdType IdType { get; set; }

        public string IdSeparator { get; set; }

        /// <summary>
        /// When no GPU is selected, all GPUs are listed instead of none.
        /// </summary>
        public bool IncludeAllIfNoneSelected { get; set; }

        /// <summary>
        /// The command-line option the id string follows.
        /// </summary>
        public string Argument { get; set; }
    }
}
