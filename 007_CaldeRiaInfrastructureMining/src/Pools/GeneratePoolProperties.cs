namespace CaldeRia.Infrastructure.Mining.Pools
{
    /// <summary>
    /// Values a pool is generated from; each online service adapter adjusts them for its region.
    /// </summary>
    public class GeneratePoolProperties
    {
        public string UrlTemplate { get; set; }

        public string WorkerTemplate { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Host part that stands in for the region placeholder of UrlTemplate.
        /// </summary>
        public string RegionReplacement { get; set; }
    }
}
